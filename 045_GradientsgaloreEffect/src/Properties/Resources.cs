/*
 * Returns the effect's bitmap by its resource name, read from the embedded resource set through a
 * single shared resource manager.
 */
using System.Drawing;
using System.Resources;

namespace GradientsGalore.Properties
{
    /// <summary>The effect's resources (Resources.resx).</summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("GradientsGalore.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap GradientsGalore => (Bitmap)resourceManager.GetObject("GradientsGalore");
    }
}
