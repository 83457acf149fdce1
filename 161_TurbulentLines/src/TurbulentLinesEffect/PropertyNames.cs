/*
 * Names the effect's settings, used as property keys when the settings are defined, labelled in
 * the dialog and read back before rendering.
 */
namespace TurbulentLinesEffect
{
	partial class TurbulentLinesFx
	{
		public enum PropertyNames
		{
			LineDistance,
			LineAngle,
			LineTransitionChoice,
			LineTransitionInvert,
			TurbulenceAmplitude,
			TurbulencePeriod,
			ReseedButton,
			ForegroundColor,
			BackgroundColor,
			AlphaBackground,
		            InfoButton
		}
	}
}
