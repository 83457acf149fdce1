/*
 * Zoom modes numbered 0 to 2, plus Toggle at -1 outside that range.
 */
namespace ControlExtensions {
	public enum DocZoomEnum {
		Basic = 0,
		Scaled,
		Calibrated,
		Toggle = -1
	}
}
