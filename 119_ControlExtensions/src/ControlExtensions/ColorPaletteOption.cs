/*
 * Palette option bits; each member is a distinct power of two, so members combine with bitwise OR.
 */
namespace ControlExtensions
{
	public enum ColorPaletteOption
	{
		None = 0,
		OtherColor = 0x0001,
		OpenFocused = 0x0002,
		HotFocus = 0x0004
	}
}
