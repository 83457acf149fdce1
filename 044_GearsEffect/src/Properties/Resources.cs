/*
 * Gives typed access to the effect's icon bitmap, fetched by name through one resource manager
 * that the class creates once.
 */
using System.Drawing;
using System.Resources;

namespace Gears.Properties
{
    /// <summary>The effect's resources (Resources.resx).</summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("Gears.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap GearsIcon => (Bitmap)resourceManager.GetObject("GearsIcon");
    }
}
