/*
 * Loads the bitmap named Icon from the assembly's WhichSymbolPlus.Properties.Resources resources;
 * each read of Icon calls GetObject again.
 */
using System.Drawing;
using System.Resources;

namespace WhichSymbolPlus.Properties
{
    /// <summary>The effect's resources (Resources.resx).</summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("WhichSymbolPlus.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap Icon => (Bitmap)resourceManager.GetObject("Icon");
    }
}
