/*
 * Runs the Flourish effect on a 100 by 100 white image, with red as primary and white as
 * secondary, and then checks single pixels for red or white. These checks pin where the stroke
 * lands with the default settings, with Amount2 changed, and with the Amount11/Amount12 pair set.
 */
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P053FlourishTests
    {
        private static readonly ColorBgra Red = ColorBgra.FromBgr(0, 0, 255), White = ColorBgra.White;

        /// <summary>
        /// Every test starts from the same all-white canvas, so any red pixel found afterwards was
        /// drawn by the effect. The values are name=value settings passed on to TestHost.Run with
        /// no selection rectangle.
        /// </summary>
        private static Surface Run(params string[] values) =>
            TestHost.Run("Flourish", TestHost.Image(100, 100, (x, y) => White), null, Red, White, values);

        [Fact]
        public void AtAngle0TheStrokeRunsLeftAndRightFromTheStartPointFiveEachSideWide()
        {
            // Both arms leave (50, 50) horizontally; half-width 5 at the transition point (the start).
            Surface dst = Run();
            // Rows 46 to 54 must be red while rows 43 and 57 stay white, which brackets each edge
            // of the stroke between those rows at x = 50.
            for (int y = 46; y <= 54; y++) Assert.Equal(Red, dst[50, y]);
            Assert.Equal(White, dst[50, 43]);
            Assert.Equal(White, dst[50, 57]);
            Assert.Equal(Red, dst[30, 50]);
            Assert.Equal(Red, dst[70, 50]);
            Assert.Equal(White, dst[0, 0]);
        }

        [Fact]
        public void NoFillLeavesOnlyThePrimaryOutline()
        {
            // The centre pixel turning white while rows 45 and 55 stay red shows the inside is
            // left unfilled and only the outline is drawn.
            Surface dst = Run("Amount11=Amount11Option3", "Amount12=1");
            Assert.Equal(White, dst[50, 50]);
            Assert.Equal(Red, dst[50, 45]);
            Assert.Equal(Red, dst[50, 55]);
        }

        [Fact]
        public void Angle90TurnsTheStrokeUpright()
        {
            Surface dst = Run("Amount2=90");
            Assert.Equal(Red, dst[50, 30]);
            Assert.Equal(Red, dst[50, 70]);
            Assert.Equal(White, dst[30, 50]);
        }
    }
}
