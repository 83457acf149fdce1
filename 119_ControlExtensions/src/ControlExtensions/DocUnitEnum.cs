/*
 * Document measurement units numbered from zero in declaration order, with Pixel as the default.
 */
namespace ControlExtensions {
	public enum DocUnitEnum {
		Pixel = 0,
		Inch,
		Centimeter,
		Millimeter,
		Percent
	}
}
