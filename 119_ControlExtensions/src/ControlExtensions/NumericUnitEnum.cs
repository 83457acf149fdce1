/*
 * Numeric unit option bits; None is zero and the two bits can combine.
 */
namespace ControlExtensions {
	public enum NumericUnitEnum {
		None = 0x0000,
		ShowInToolTip = 0x0001,
		UseMultiplier = 0x0002
	}
}
