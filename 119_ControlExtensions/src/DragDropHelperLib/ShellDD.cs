/*
 * Forwards Windows Forms drag events and drag-source setup to the shell drag-image helper through
 * its COM interfaces. Each call creates a new DragDropHelper and casts it to the target or source
 * interface. The target methods pass the event's pointer position and effect, and are called from
 * the matching enter, over, leave and drop events.
 */
using System;

using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using System.Windows.Forms;
using System.Runtime.InteropServices.ComTypes;

namespace DragDropHelperLib
{
	public class DropTargetHelper
	{
		public static void DragEnter(DragEventArgs e)
		{
			Win32Point mp = new Win32Point(e.X,e.Y);
			IDropTargetHelper dth = (IDropTargetHelper)new DragDropHelper();
			// The window handle is passed as zero. e.Data must also implement the COM IDataObject,
			// or the cast throws.
			dth.DragEnter(IntPtr.Zero,(System.Runtime.InteropServices.ComTypes.IDataObject)e.Data,ref mp,(int)e.Effect);
		}
		public static void DragOver(DragEventArgs e)
		{
			Win32Point mp = new Win32Point(e.X,e.Y);
			IDropTargetHelper dth = (IDropTargetHelper)new DragDropHelper();
			dth.DragOver(ref mp,(int)e.Effect);
		}
		public static void DragLeave()
		{
			IDropTargetHelper dth = (IDropTargetHelper)new DragDropHelper();
			dth.DragLeave();
		}
		public static void DragDrop(DragEventArgs e)
		{
			Win32Point mp = new Win32Point(e.X,e.Y);
			IDropTargetHelper dth = (IDropTargetHelper)new DragDropHelper();
			dth.Drop((System.Runtime.InteropServices.ComTypes.IDataObject)e.Data,ref mp,(int)e.Effect);
		}
	}

	public class DragSourceHelper
	{
		public static void Source(ShDragImage shdi,System.Windows.Forms.DataObject data)
		{
			IDragSourceHelper dth = (IDragSourceHelper)new DragDropHelper();
			// shdi describes the drag image and is passed by reference together with the data
			// object being dragged.
			dth.InitializeFromBitmap(ref shdi,data);
		}
	}
}
