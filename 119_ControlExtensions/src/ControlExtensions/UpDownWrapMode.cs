/*
 * Wrap mode choices numbered in declaration order, with None as the default value.
 */
namespace ControlExtensions {
	public enum UpDownWrapMode {
		None = 0,
		UseOpposite,
		UseIncrement
	}
}
