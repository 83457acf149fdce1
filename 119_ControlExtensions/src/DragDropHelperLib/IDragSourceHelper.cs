/*
 * Exposes a shell COM drag-source helper to managed code, which sets up a drag image from a
 * ShDragImage bitmap description or from a window handle and point.
 */
using System;
using System.Runtime.InteropServices;

namespace DragDropHelperLib
{
	[ComImport]
	[ComVisible(true)]
	[Guid("DE5BF786-477A-11D2-839D-00C04FD918D0")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public  interface IDragSourceHelper
	{
		/// <summary>
		/// Keep the methods in this order, because an IUnknown-based interface maps methods to
		/// vtable slots by position.
		/// </summary>
		void InitializeFromBitmap([In, MarshalAs(UnmanagedType.Struct)] ref ShDragImage dragImage, [In, MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.ComTypes.IDataObject dataObject);

		void InitializeFromWindow([In] IntPtr hwnd, [In] ref Win32Point pt, [In, MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.ComTypes.IDataObject dataObject);
	}
}
