/*
 * Loads named bitmaps from the assembly's embedded resource set through one shared
 * ResourceManager. Each property fetches and casts its image again on every read, returning
 * whatever is stored under that exact key.
 */
using System.Drawing;
using System.Resources;

namespace Lens
{
    /// <summary>The camera makers' logos and the clock picture (LensResource.resx).</summary>
    internal static class LensResource
    {
        /// <summary>
        /// The base name must match the embedded resource's namespace-qualified name, or every
        /// lookup fails to find its image.
        /// </summary>
        private static readonly ResourceManager resourceManager = new ResourceManager("Lens.LensResource", typeof(LensResource).Assembly);

        internal static Bitmap SAMSUNG => (Bitmap)resourceManager.GetObject("SAMSUNG");
        internal static Bitmap Fujifilm => (Bitmap)resourceManager.GetObject("Fujifilm");
        internal static Bitmap Nikon => (Bitmap)resourceManager.GetObject("Nikon");
        internal static Bitmap LG => (Bitmap)resourceManager.GetObject("LG");
        internal static Bitmap APPLE => (Bitmap)resourceManager.GetObject("APPLE");
        internal static Bitmap Canon => (Bitmap)resourceManager.GetObject("Canon");
        internal static Bitmap OLYMPUS => (Bitmap)resourceManager.GetObject("OLYMPUS");
        internal static Bitmap TIME => (Bitmap)resourceManager.GetObject("TIME");
    }
}
