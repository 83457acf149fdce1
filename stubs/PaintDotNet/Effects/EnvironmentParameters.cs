// Stand-in for the host's EffectEnvironmentParameters: colours, brush width, source surface and selection.
using System.Drawing;

namespace PaintDotNet.Effects
{
    public sealed class EffectEnvironmentParameters
    {
        private readonly PdnRegion selection;

        public EffectEnvironmentParameters(ColorBgra primaryColor, ColorBgra secondaryColor, float brushWidth, PdnRegion selection, Surface sourceSurface)
        {
            PrimaryColor = primaryColor;
            SecondaryColor = secondaryColor;
            BrushWidth = brushWidth;
            this.selection = selection;
            SourceSurface = sourceSurface;
        }

        public static EffectEnvironmentParameters DefaultParameters => new EffectEnvironmentParameters(ColorBgra.Black, ColorBgra.White, 2.0f, null, null);

        public ColorBgra PrimaryColor { get; }
        public ColorBgra SecondaryColor { get; }
        public float BrushWidth { get; }
        public Surface SourceSurface { get; }

        /// <summary>The selection; with nothing selected, the whole of boundingRect.</summary>
        public PdnRegion GetSelection(Rectangle boundingRect)
        {
            if (selection == null) return new PdnRegion(boundingRect);
            PdnRegion r = selection.Clone();
            r.Intersect(boundingRect);
            return r;
        }
    }
}
