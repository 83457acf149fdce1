/*
 * A width and height pair laid out sequentially so it marshals as two consecutive ints.
 */
using System.Runtime.InteropServices;

namespace DragDropHelperLib
{
	[StructLayout(LayoutKind.Sequential)]
	public struct Win32Size
	{
		public int cx;
		public int cy;
	}
}
