/*
 * Tests render text with the RotateText effect on a 100 x 100 white image, with red as the primary
 * colour. Each result is judged by the bounding box of its non-white pixels: where the text sits
 * at angle 0, how it turns at 90 degrees about the centre of the image or of the selection, and
 * how far apart its lines are.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P112RotateTextTests
    {
        private const string Name = "RotateText (Текст под углом)";
        private static readonly ColorBgra Red = ColorBgra.FromBgra(0, 0, 255, 255);

        // Bounding box of the pixels that are not white: left, top, right, bottom (-1 when none).
        private static int[] Ink(Surface s)
        {
            // Left and top start at the width and height and right and bottom at -1, so an image
            // with no ink returns those starting values.
            int[] b = { s.Width, s.Height, -1, -1 };
            for (int y = 0; y < s.Height; y++)
                for (int x = 0; x < s.Width; x++)
                    if (s[x, y] != ColorBgra.White)
                    {
                        b[0] = System.Math.Min(b[0], x); b[1] = System.Math.Min(b[1], y);
                        b[2] = System.Math.Max(b[2], x); b[3] = System.Math.Max(b[3], y);
                    }
            return b;
        }

        private static Surface Run(params string[] values) =>
            TestHost.Run(Name, TestHost.Image(100, 100, (x, y) => ColorBgra.White), null, Red, ColorBgra.White, values);

        [Fact]
        public void UnrotatedTextStartsAtTheCentreInThePrimaryColour()
        {
            Surface dst = Run("Amount1=Hi", "Amount15=0", "Amount14=-1,-1");
            int[] ink = Ink(dst);
            Assert.True(ink[0] < 10 && ink[1] < 20 && ink[2] < 50 && ink[3] < 35);
            // Only some pixel on the box's middle row has to be exactly the primary red.
            Assert.Contains(Red, Row(dst, (ink[1] + ink[3]) / 2));
        }

        private static System.Collections.Generic.IEnumerable<ColorBgra> Row(Surface s, int y)
        {
            for (int x = 0; x < s.Width; x++) yield return s[x, y];
        }

        [Fact]
        public void PositiveAngleTurnsTheTextUpwardAboutTheCentre()
        {
            int[] ink = Ink(Run("Amount1=Hi", "Amount15=90"));
            // At 90 degrees the ink must lie right of x 50 and wholly above y 50, with its top
            // within 30 px of the image top.
            Assert.True(ink[0] >= 50 && ink[3] < 50 && ink[1] < 30);
        }

        [Fact]
        public void TheTextTurnsAboutTheCentreOfASelectionAwayFromTheOrigin()
        {
            // The selection's centre (70, 70) lies 20 px right of and below the image's: the turned text moves with it.
            int[] whole = Ink(Run("Amount1=Hi", "Amount15=90"));
            int[] ink = Ink(TestHost.Run(Name, TestHost.Image(100, 100, (x, y) => ColorBgra.White), new System.Drawing.Rectangle(40, 40, 60, 60), Red, ColorBgra.White, "Amount1=Hi", "Amount15=90"));
            // A 60 x 60 selection at (40, 40) has its centre at (70, 70), which is (50, 50) moved
            // 20 px on each axis, so the left and bottom edges both move by 20.
            Assert.Equal(whole[0] + 20, ink[0]);
            Assert.Equal(whole[3] + 20, ink[3]);
        }

        [Fact]
        public void LinesSitLineHeightPlusSpacingApart()
        {
            int[] tight = Ink(Run("Amount3=Hi", "Amount15=0", "Amount14=-1,-1"));
            int[] two = Ink(Run("Amount3=Hi", "Amount15=0", "Amount14=-1,-1", "Amount11=10"));
            Assert.Equal(tight[1] + 10, two[1]);
            Assert.Equal(tight[0], two[0]);
        }

        [Fact]
        public void LinesWithNoExtraSpacingDoNotOverlap()
        {
            // The size is in points: "Hg" at 20 pt is more than 20 px tall, so a 20 px pitch would overlap the lines.
            const string Font = "Amount9=[FontFamily: Name=DejaVu Sans]";
            int[] one = Ink(Run("Amount1=Hg", "Amount15=0", "Amount14=-1,-1", Font));
            int[] two = Ink(Run("Amount3=Hg", "Amount15=0", "Amount14=-1,-1", Font));
            // The text set through Amount3 must start below the point where the same text set
            // through Amount1 ends.
            Assert.True(two[1] > one[3]);
        }
    }
}
