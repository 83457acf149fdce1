/*
 * Scaling directions numbered 0 to 2 in declaration order, with In as the default.
 */
namespace Effects {
	public enum AutoScaleType {
		In,
		Off,
		Out
	}
}
