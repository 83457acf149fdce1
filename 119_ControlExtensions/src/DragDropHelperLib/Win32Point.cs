using System.Runtime.InteropServices;

namespace DragDropHelperLib
{
	/// <summary>
	/// Sequential layout matches the native POINT structure of two 32-bit integers.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct Win32Point
	{
		public int x;
		public int y;

		public Win32Point(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}
}
