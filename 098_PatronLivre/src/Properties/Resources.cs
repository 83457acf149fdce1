using System.Drawing;
using System.Resources;

namespace PatronLivreEffect.Properties
{
    /// <summary>The effect's resources (Resources.resx).</summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("PatronLivreEffect.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap EffectPluginIcon => (Bitmap)resourceManager.GetObject("EffectPluginIcon");
    }
}
