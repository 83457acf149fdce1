/*
 * Loads the bevel icon by name from the assembly's resources. Each read of BevelObjectIcon calls
 * GetObject again, and this class keeps no cache.
 */
using System.Drawing;
using System.Resources;

namespace ObjectBevel.Properties
{
    /// <summary>The effect's resources (Resources.resx).</summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("ObjectBevel.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap BevelObjectIcon => (Bitmap)resourceManager.GetObject("BevelObjectIcon");
    }
}
