// Stand-in for the host's PdnBaseForm: a Form with the host's glass settings. There is no glass here,
// so glass is never effectively enabled; the window/client size conversions are real.
using System.Drawing;
using System.Windows.Forms;

namespace PaintDotNet
{
    public class PdnBaseForm : Form
    {
        /// <summary>Whether the form asks for glass; recorded only, since no glass is drawn here.</summary>
        public bool IsGlassDesired { get; set; }

        /// <summary>Glass is never available here.</summary>
        public bool IsGlassEffectivelyEnabled => false;

        /// <summary>The glass margins the form asks for; recorded only.</summary>
        public Padding GlassInset { get; set; }

        public bool AutoHandleGlassRelatedOptimizations { get; set; }

        /// <summary>Whether the form takes the host theme's back colour; recorded only, since there is no theme here.</summary>
        public bool UseAppThemeBackColor { get; set; }

        /// <summary>Whether the form fades while it is not the active window (a host option); recorded only.</summary>
        public bool EnableInstanceOpacity { get; set; }

        /// <summary>The window size that gives the client size, by the form's present frame.</summary>
        public Size ClientSizeToWindowSize(Size clientSize)
        {
            Size frame = Size - ClientSize;
            return clientSize + frame;
        }

        /// <summary>The client size a window of that size has, by the form's present frame.</summary>
        public Size WindowSizeToClientSize(Size windowSize)
        {
            Size frame = Size - ClientSize;
            return windowSize - frame;
        }
    }
}
