/*
 * Returns the one bitmap stored under the key reset, fetched from the embedded resource set by a
 * shared ResourceManager on each read.
 */
using System.Drawing;
using System.Resources;

namespace PaintDotNet.Effects.Properties
{
    /// <summary>The dialog's shared images (Resources.resx).</summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("PaintDotNet.Effects.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap reset => (Bitmap)resourceManager.GetObject("reset");
    }
}
