/*
 * Runs the tesserae effect on a 96 x 96 gradient whose colour encodes each pixel's position, then
 * checks where cement lines fall and what colour each tile takes. Run fixes red as the primary
 * (cement) colour and white as the secondary, then passes the named option values. Near allows a
 * summed RGB difference of up to 6, so a tile only has to match the source near the sampled point.
 */
using System;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P123TesseraeTests
    {
        private static readonly ColorBgra Red = ColorBgra.FromBgra(0, 0, 255, 255);

        // R grows to the right, G downwards.
        private static Surface Src() => TestHost.Image(96, 96, (x, y) => ColorBgra.FromBgra(128, (byte)(y * 255 / 95), (byte)(x * 255 / 95), 255));

        private static Surface Run(params string[] values) => TestHost.Run("Tesserae", Src(), null, Red, ColorBgra.White, values);

        private static void Near(ColorBgra expected, ColorBgra actual)
        {
            Assert.InRange(Math.Abs(expected.R - actual.R) + Math.Abs(expected.G - actual.G) + Math.Abs(expected.B - actual.B), 0, 6);
        }

        [Fact]
        public void RegularTilesTakeTheColourAtTheirMiddleBetweenCementLines()
        {
            // 4 x 4 tiles, no irregularity: grid lines every 24 px drawn 2 px wide in the cement colour (primary).
            Surface dst = Run("Amount2=4", "Amount3=4", "Amount5=0", "Amount6=2");
            // 96 / 4 = 24, so column 24 is a vertical cement line and row 48 a horizontal one,
            // while (12,12) and (36,60) are tile middles.
            Assert.Equal(Red, dst[24, 10]);
            Assert.Equal(Red, dst[10, 48]);
            Near(Src()[12, 12], dst[12, 12]);
            Near(Src()[36, 60], dst[36, 60]);
        }

        [Fact]
        public void ASmallPictureGetsItsTilesToo()
        {
            // 40 x 40: a quarter of a side (10) is below the default of 12 tiles.
            Surface src = TestHost.Image(40, 40, (x, y) => ColorBgra.FromBgra(128, (byte)(y * 6), (byte)(x * 6), 255));
            Surface dst = TestHost.Run("Tesserae", src, null, Red, ColorBgra.White, "Amount2=4", "Amount3=4", "Amount5=0", "Amount6=2");
            Assert.Equal(Red, dst[10, 5]);
            Assert.Equal(Red, dst[25, 20]);
            Assert.NotEqual(Red, dst[5, 5]);
        }

        [Fact]
        public void WithoutCementTheTileEdgesAreTintedTowardsTheCementColour()
        {
            Surface dst = Run("Amount2=4", "Amount3=4", "Amount5=0", "Amount6=0");
            Assert.NotEqual(Red, dst[24, 10]);
            Near(Src()[12, 12], dst[12, 12]);
            // Row 0 is a tile's top edge: against the tile middle it must gain more than 20 red
            // and lose more than 10 blue, a shift towards the red cement.
            Assert.True(dst[12, 0].R > dst[12, 12].R + 20 && dst[12, 0].B < dst[12, 12].B - 10);
        }

        [Fact]
        public void SizeModeCountsPixelsNotTiles()
        {
            Surface dst = Run("Amount1=true", "Amount2=16", "Amount3=16", "Amount5=0", "Amount6=2");
            // With Amount1 set, 16 is a tile size in pixels, so lines fall at 16 and 32 but not at
            // 24.
            Assert.Equal(Red, dst[16, 10]);
            Assert.Equal(Red, dst[32, 10]);
            Assert.NotEqual(Red, dst[24, 10]);
        }
    }
}
