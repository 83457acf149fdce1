/*
 * Exposes the grid effect's bitmap, looked up by name in the embedded resources through one static
 * resource manager.
 */
using System.Drawing;
using System.Resources;

namespace CompoGrids.Properties
{
    /// <summary>The effect's resources (Resources.resx).</summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("CompoGrids.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap CompoGrids => (Bitmap)resourceManager.GetObject("CompoGrids");
    }
}
