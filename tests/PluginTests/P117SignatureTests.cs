/*
 * Tests "Signature stamp" on a 200x100 white image with red as primary and blue as secondary. The
 * output is judged by the bounding box of its non-white pixels. Amount2 carries the text or an
 * image path, Amount15 asks for an image, Amount7 picks the placement and Amount1 selects a
 * personal signature.
 */
using System.Drawing;
using System.IO;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P117SignatureTests
    {
        private static readonly ColorBgra Red = ColorBgra.FromBgra(0, 0, 255, 255), Blue = ColorBgra.FromBgra(255, 0, 0, 255);

        private static Surface Run(params string[] values) =>
            TestHost.Run("Signature stamp", TestHost.Image(200, 100, (x, y) => ColorBgra.White), null, Red, Blue, values);

        // Bounding box of the pixels that are not white: left, top, right, bottom.
        private static Rectangle Ink(Surface s)
        {
            // The bounds start inverted, so the first non-white pixel sets all four. An all-white
            // surface leaves a rectangle with negative size.
            int l = s.Width, t = s.Height, r = -1, b = -1;
            for (int y = 0; y < s.Height; y++)
                for (int x = 0; x < s.Width; x++)
                    if (s[x, y] != ColorBgra.White) { l = System.Math.Min(l, x); t = System.Math.Min(t, y); r = System.Math.Max(r, x); b = System.Math.Max(b, y); }
            // Right and bottom are the last inked indices, so the width is one less than the pixel
            // count: 10 px from 95 to 104 gives a width of 9.
            return Rectangle.FromLTRB(l, t, r, b);
        }

        [Fact]
        public void TextGoesBottomRightInThePrimaryColourOverASecondaryTrail()
        {
            Surface dst = Run("Amount2=Hello");
            Rectangle ink = Ink(dst);
            Assert.True(ink.Left > 100 && ink.Top > 60 && ink.Right <= 199);
            bool red = false, trail = false;
            for (int y = ink.Top; y <= ink.Bottom; y++)
                for (int x = ink.Left; x <= ink.Right; x++)
                {
                    red |= dst[x, y] == Red;
                    // A trail pixel has full blue and equal red and green below 255, as when blue
                    // is laid over white.
                    trail |= dst[x, y].B == 255 && dst[x, y].R == dst[x, y].G && dst[x, y].R < 255;
                }
            Assert.True(red && trail);
        }

        [Fact]
        public void AnImagePathStampsThePictureAtItsPlace()
        {
            // A fixed name in the temp folder, so each run overwrites the same file.
            string png = Path.Combine(Path.GetTempPath(), "p117stamp.png");
            using (Bitmap b = new Bitmap(10, 6))
            {
                using (Graphics g = Graphics.FromImage(b)) g.Clear(Color.Lime);
                b.Save(png);
            }
            Surface dst = Run("Amount15=true", "Amount2=" + png, "Amount7=Amount7Option9");
            // Amount7Option9 centres the 10x6 picture at (95, 47). It spans x 95..104 and y
            // 47..52, which gives width 9 and height 5.
            Assert.Equal(new Rectangle(95, 47, 9, 5), Ink(dst));   // (200 - 10) / 2, (100 - 6) / 2
            Assert.Equal(ColorBgra.FromBgra(0, 255, 0, 255), dst[100, 50]);
        }

        [Fact]
        public void AMissingImageIsWrittenAsTextAndPersonalSignatureNeedsNoText()
        {
            Rectangle missing = Ink(Run("Amount15=true", "Amount2=/nonexistent/p117.png", "Amount7=Amount7Option1"));
            // A path that cannot be loaded is drawn as text, which runs more than 100 px wide from
            // near the top left under Option1.
            Assert.True(missing.Left < 20 && missing.Top < 30 && missing.Width > 100);
            Rectangle personal = Ink(Run("Amount1=true"));
            // Amount1 alone, with no Amount2 text, still puts ink in the lower right.
            Assert.True(personal.Left > 50 && personal.Top > 60);
        }
    }
}
