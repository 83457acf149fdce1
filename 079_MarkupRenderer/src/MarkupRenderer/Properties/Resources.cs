/*
 * Loads the effect's icon by name from the assembly's resources. Each read of Icon1 calls
 * GetObject again, and this class keeps no cache.
 */
using System.Drawing;
using System.Resources;

namespace MarkupRenderer.Properties
{
    /// <summary>The effect's resources (Resources.resx).</summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("MarkupRenderer.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap Icon1 => (Bitmap)resourceManager.GetObject("Icon1");
    }
}
