/*
 * Declares a two-value enum choosing between sharp and smooth font smoothing.
 */
using System.Windows.Forms;

namespace SystemLayer
{
    public enum FontSmoothing
    {
        Sharp,
        Smooth
    }
}
