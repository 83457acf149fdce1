/*
 * Draws Organigram on a white 160 x 120 canvas, with red as the line colour and blue as the fill.
 * The tests check where the spoke and bubble land, how rotation turns them, and how the square and
 * diamond shapes differ.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P093OrganigramTests
    {
        private static Surface Draw(params string[] values)
        {
            // The four fixed settings come first and the caller's settings follow, so "Amount1=50"
            // in the rotation test comes after "Amount1=60".
            string[] all = new string[values.Length + 4];
            new[] { "Amount1=60", "Amount2=1", "Amount3=20", "Amount4=20" }.CopyTo(all, 0);
            values.CopyTo(all, 4);
            return TestHost.Run("Organigram", TestHost.Image(160, 120, (x, y) => ColorBgra.White), null, ColorBgra.Red, ColorBgra.Blue, all);
        }

        [Fact]
        public void OneSpokeRunsRightFromTheCentreInLineColourToABubbleInFillColour()
        {
            Surface dst = Draw();
            Assert.Equal(ColorBgra.Blue, dst[80, 60]);
            // The centre (80, 60) and the bubble at 140 are filled blue, the spoke at 110 is red,
            // and 10 px above the spoke stays white.
            Assert.Equal(ColorBgra.Red, dst[110, 60]);
            Assert.Equal(ColorBgra.Blue, dst[140, 60]);
            Assert.Equal(ColorBgra.White, dst[110, 50]);
        }

        [Fact]
        public void PositiveRotationTurnsTheSpokeCounterclockwise()
        {
            Surface dst = Draw("Amount1=50", "Amount6=90");
            // After a 90-degree rotation the spoke points up: the bubble sits at y 10, 50 px above
            // the centre, the line at y 35, and nothing is drawn to the right.
            Assert.Equal(ColorBgra.Blue, dst[80, 10]);
            Assert.Equal(ColorBgra.Red, dst[80, 35]);
            Assert.Equal(ColorBgra.White, dst[130, 60]);
        }

        [Fact]
        public void DiamondIsTheSquareTurnedByFortyFiveDegrees()
        {
            // The square's corner (62, 42) lies outside the diamond; its top edge's middle (80, 42) inside both.
            Surface square = Draw("Amount5=Amount5Option3"), diamond = Draw("Amount5=Amount5Option5");
            Assert.Equal(ColorBgra.Blue, square[62, 42]);
            Assert.Equal(ColorBgra.White, diamond[62, 42]);
            Assert.Equal(ColorBgra.Blue, diamond[80, 42]);
        }
    }
}
