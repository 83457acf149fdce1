/*
 * Renders "Polaroid Frame" on plain green images and checks the frame edges, the photo area and
 * the caption by sampling pixels. Frame uses a 100x120 image with no selection, black as the first
 * colour and white as the second, followed by the test's values. The layout comment above Green
 * gives the positions that are sampled. The cases are the default white frame with a caption,
 * swapped colours with a sepia undeveloped photo, and a frame centred on a selection away from the
 * origin.
 */
using System;
using System.Drawing.Text;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P104PolaroidFrameTests
    {
        // Size 60 on 100x120: frame x 17..83, y 20..100; photo strictly inside x 21..79, y 24..84; caption from y 86.
        private static readonly ColorBgra Green = ColorBgra.FromBgr(0, 200, 0);
        private static Surface Frame(params string[] values) =>
            TestHost.Run("Polaroid Frame", TestHost.Image(100, 120, (x, y) => Green), null, ColorBgra.Black, ColorBgra.White, values);

        [Fact]
        public void FrameInSecondaryColourAroundTheDevelopedPhotoWithTheCaptionBelow()
        {
            // The font is given as an index into the installed families, and is -1 if DejaVu Sans
            // is missing.
            int font = Array.FindIndex(new InstalledFontCollection().Families, f => f.Name == "DejaVu Sans");
            Surface dst = Frame("Amount1=60", "Amount7=IIII", "Amount5=" + font);
            Assert.Equal(ColorBgra.White, dst[17, 20]);
            Assert.Equal(ColorBgra.White, dst[83, 100]);
            Assert.Equal(Green, dst[16, 20]);
            Assert.Equal(Green, dst[84, 100]);
            // At row 50, x 21 is still the frame's inner edge and x 22 is already photo, which
            // stays the green source.
            Assert.Equal(ColorBgra.White, dst[21, 50]);
            Assert.Equal(Green, dst[22, 50]);
            bool caption = false;
            // At least one dark pixel from the black caption text must appear in rows 86..100
            // within the photo's columns.
            for (int y = 86; y <= 100; y++)
                for (int x = 21; x < 80; x++) caption |= dst[x, y].R < 100;
            Assert.True(caption);
        }

        [Fact]
        public void SwappedColoursFrameInPrimaryAndUndevelopedPhotoIsSepia()
        {
            Surface dst = Frame("Amount1=60", "Amount3=true", "Amount4=false");
            Assert.Equal(ColorBgra.Black, dst[17, 20]);
            // With the photo undeveloped, its middle is a flat sepia of B 59, G 81, R 132 instead
            // of the green source.
            Assert.Equal(ColorBgra.FromBgr(59, 81, 132), dst[50, 50]);
            Assert.Equal(ColorBgra.Black, dst[21, 50]);
        }

        [Fact]
        public void FrameCentresOnASelectionAwayFromTheOriginAndTheCaptionStaysInside()
        {
            // Selection 80,30 100x120: centre (130, 90), so the frame spans x 97..163, y 50..130.
            Surface dst = TestHost.Run("Polaroid Frame", TestHost.Image(200, 160, (x, y) => Green), new System.Drawing.Rectangle(80, 30, 100, 120),
                ColorBgra.Black, ColorBgra.White, "Amount1=60", "Amount6=30", "Amount7=IIII");
            Assert.Equal(ColorBgra.White, dst[97, 50]);
            Assert.Equal(ColorBgra.White, dst[163, 130]);
            Assert.Equal(Green, dst[96, 50]);
            // Every row from just below the frame down to 149, across the selection's width, stays
            // green, so the caption is not drawn outside the frame.
            for (int y = 131; y < 150; y++)
                for (int x = 80; x < 180; x++) Assert.Equal(Green, dst[x, y]);
        }
    }
}
