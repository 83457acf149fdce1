/*
 * Draws Hilbert curves onto a 32 by 32 white image and checks pixels along the expected path. At
 * depth 1 the curve is a U in the primary colour; at depth 2 the first sub-curve is drawn in the
 * default black. With UsePalet set, each segment takes the next colour from the current palette,
 * which is read from the host's palette service.
 */
using System.Collections.Generic;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.AppModel;
using Xunit;

namespace PluginTests
{
    public class P063HilbertCurveTests
    {
        private const string Name = "Hilbert filling curve texture";
        private static Surface White() => TestHost.Image(32, 32, (x, y) => ColorBgra.White);

        [Fact]
        public void DepthOneIsAUOpenAtTheTopCentredWithTheFixedCellSizeInThePrimaryColour()
        {
            // Side 10 * (2^1 - 1) centred in 32: from (11, 11) down to (11, 21), right to (21, 21), up to (21, 11).
            Surface dst = TestHost.Run(Name, White(), null, ColorBgra.Blue, ColorBgra.White, "Depth=1", "SizeCell=10", "BrushW=1");
            // These are corners and segment midpoints of the U.
            foreach (Point p in new[] { new Point(11, 11), new Point(11, 16), new Point(16, 21), new Point(21, 21), new Point(21, 11) })
                Assert.Equal(ColorBgra.Blue, dst[p.X, p.Y]);
            // (16, 11) lies in the open top of the U and (16, 16) inside it, so both stay white.
            Assert.Equal(ColorBgra.White, dst[16, 11]);
            Assert.Equal(ColorBgra.White, dst[16, 16]);
        }

        [Fact]
        public void DepthTwoStartsWithTheMirroredSubCurve()
        {
            // The first sub-curve goes right first: (10, 10) to (14, 10), down to (14, 14), back to (10, 14).
            Surface dst = TestHost.Run(Name, White(), "Depth=2", "SizeCell=4", "BrushW=1");
            // (12, 10) is on the top edge and (14, 12) on the right side. (10, 12) on the left
            // must stay empty because the sub-curve opens there.
            Assert.Equal(ColorBgra.Black, dst[12, 10]);
            Assert.Equal(ColorBgra.Black, dst[14, 12]);
            Assert.Equal(ColorBgra.White, dst[10, 12]);
        }

        [Fact]
        public void WithThePaletteEachSegmentTakesTheNextPaletteColour()
        {
            // Reads the same palette the effect draws from through the host's palette service.
            IReadOnlyList<ColorBgra> palette = HostServices.Instance.GetService<IPalettesService>().CurrentPalette;
            Surface dst = TestHost.Run(Name, White(), "Depth=1", "SizeCell=10", "BrushW=1", "UsePalet=true");
            // (11, 16) is on the first segment, the left side going down.
            Assert.Equal(palette[0], dst[11, 16]);
            Assert.Equal(palette[1], dst[16, 21]);
            // (21, 15) is on the third segment, the right side going up.
            Assert.Equal(palette[2], dst[21, 15]);
        }
    }
}
