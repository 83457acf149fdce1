using System.Drawing;

namespace Taltario
{
    /// <summary>
    /// Hands the finished picture from the dialog (Form1, on OK) to the effect (LesEffets).
    /// </summary>
    public static class CaptureImage
    {
        public static Image ImageFinal;
    }
}
