/*
 * The sequential layout must match the native structure field for field, so the field order cannot
 * change.
 */
using System;
using System.Runtime.InteropServices;

namespace DragDropHelperLib
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct ShDragImage
	{
		public Win32Size sizeDragImage;
		public Win32Point ptOffset;
		public IntPtr hbmpDragImage;
		public int crColorKey;
	}
}
