using System.Drawing;
using System.Resources;

namespace PaperKaleidocycles
{
    /// <summary>The menu icon and the template textures (Resource.resx).</summary>
    internal static class Resource
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("PaperKaleidocycles.Resource", typeof(Resource).Assembly);

        internal static Bitmap EffectMenuBitmap => (Bitmap)resourceManager.GetObject("EffectMenuBitmap");
        internal static Bitmap Smileys_yellow => (Bitmap)resourceManager.GetObject("Smileys_yellow");
        internal static Bitmap Seasons => (Bitmap)resourceManager.GetObject("Seasons");
        internal static Bitmap metal_plate_1 => (Bitmap)resourceManager.GetObject("metal_plate_1");
        internal static Bitmap metal_plate_2 => (Bitmap)resourceManager.GetObject("metal_plate_2");
        internal static Bitmap fabric_1 => (Bitmap)resourceManager.GetObject("fabric_1");
        internal static Bitmap fabric_2 => (Bitmap)resourceManager.GetObject("fabric_2");
        internal static Bitmap paper_1 => (Bitmap)resourceManager.GetObject("paper_1");
        internal static Bitmap paper_4 => (Bitmap)resourceManager.GetObject("paper_4");
        internal static Bitmap glass_bead => (Bitmap)resourceManager.GetObject("glass_bead");
        internal static Bitmap gold_bead => (Bitmap)resourceManager.GetObject("gold_bead");
        internal static Bitmap escher54 => (Bitmap)resourceManager.GetObject("escher54");
        internal static Bitmap escher56 => (Bitmap)resourceManager.GetObject("escher56");
    }
}
