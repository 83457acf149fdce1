using System;
using System.Runtime.InteropServices;

namespace DragDropHelperLib
{
	/// <summary>
	/// Shell drop-target helper; method order must match the COM vtable.
	/// </summary>
	[ComImport]
	[Guid("4657278B-411B-11D2-839A-00C04FD918D0")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IDropTargetHelper
	{
		void DragEnter([In] IntPtr hwndTarget, [In, MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.ComTypes.IDataObject dataObject, [In] ref Win32Point pt, [In] int effect);
		void DragLeave();
		void DragOver([In] ref Win32Point pt, [In] int effect);
		void Drop([In, MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.ComTypes.IDataObject dataObject, [In] ref Win32Point pt, [In] int effect);
		void Show([In] bool show);
	}

	/// <summary>
	/// The shell's drag-and-drop helper object, which implements both helper interfaces.
	/// </summary>
	[ComImport]
	[Guid("4657278A-411B-11D2-839A-00C04FD918D0")]
	public class DragDropHelper
	{
	}
}
