/*
 * Padding choices numbered 0 to 4 in declaration order, with None as the default value.
 */
namespace Effects {
	public enum PadAreasType {
		None,
		Primary,
		Secondary,
		Keep,
		Mirror
	}
}
