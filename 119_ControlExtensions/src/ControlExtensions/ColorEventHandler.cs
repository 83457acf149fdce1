/*
 * Declares the handler signature for events that pass a ColorEventArgs payload.
 */
namespace ControlExtensions
{
	public delegate void ColorEventHandler(object sender, ColorEventArgs e);
}
