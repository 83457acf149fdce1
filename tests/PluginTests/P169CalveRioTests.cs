/*
 * Renders "Линии или полоски (PrivaVex)" on 10x10 grey images. The tests check horizontal lines
 * painted by thickness and gap, squares shaded by a left-to-right gradient, and rings round the
 * centre that clear only alpha.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P169CalveRioTests
    {
        /// <summary>
        /// This grey differs from both the red primary and white secondary used below, so untouched
        /// pixels show.
        /// </summary>
        private static readonly ColorBgra Grey = ColorBgra.FromBgra(70, 60, 50, 255);

        private static Surface Lines(params string[] values) =>
            TestHost.Run("Линии или полоски (PrivaVex)", TestHost.Image(10, 10, (x, y) => Grey), null, ColorBgra.FromBgra(0, 0, 255, 255), ColorBgra.White, values);

        [Fact]
        public void HorizontalLinesPaintThicknessRowsOfEachPeriodInThePrimaryColour()
        {
            // Thickness 2 and gap 3 make a period of 5: rows 0, 1, 5 and 6 are painted, while rows
            // 2, 4 and 7 keep the grey.
            Surface dst = Lines("Amount1=2", "Amount2=3");
            foreach (int y in new[] { 0, 1, 5, 6 }) Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 255), dst[9, y]);
            foreach (int y in new[] { 2, 4, 7 }) Assert.Equal(Grey, dst[9, y]);
        }

        [Fact]
        public void SquaresTakeAGradientFromLeftToRightOfTheSelection()
        {
            Surface dst = TestHost.Run("Линии или полоски (PrivaVex)", TestHost.Image(10, 10, (x, y) => Grey), null, ColorBgra.Black, ColorBgra.White,
                "Amount3=Amount3Option4", "Amount4=Amount4Option4");
            Assert.Equal(ColorBgra.FromBgra(0, 0, 0, 255), dst[0, 0]);
            // Column 4 of 10 is 0.4 of the way from black to white: 0.4 * 255 = 102.
            Assert.Equal(ColorBgra.FromBgra(102, 102, 102, 255), dst[4, 0]);   // 4/10 of the way
            Assert.Equal(Grey, dst[4, 1]);   // squares need both the column and the row in a band
            Assert.Equal(Grey, dst[1, 0]);
        }

        [Fact]
        public void TransparentRingsAroundTheCentreClearOnlyAlpha()
        {
            // Centre (5, 5), thickness 1, gap 2, period 3. Distances 0 and 3 are cleared and
            // distance 1 is kept, and the cleared pixels keep their colour channels.
            Surface dst = Lines("Amount1=1", "Amount2=2", "Amount3=Amount3Option5", "Amount4=Amount4Option2");
            Assert.Equal(ColorBgra.FromBgra(70, 60, 50, 0), dst[5, 5]);
            Assert.Equal(0, dst[8, 5].A);
            Assert.Equal(0, dst[5, 2].A);
            Assert.Equal(Grey, dst[6, 5]);
        }
    }
}
