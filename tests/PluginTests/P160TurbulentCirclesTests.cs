/*
 * Renders "Turbulent Circles" on 41x41 black images with turbulence off and line distance 16, so
 * each pixel's colour depends only on its distance from the centre. The tests check ring colours
 * at chosen distances for every transition wave, for an offset selection, and for an inverted wave
 * over a transparent background.
 */
using System.Linq;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P160TurbulentCirclesTests
    {
        private const string Name = "Turbulent Circles";

        // 41x41: the rings centre on (20, 20); distance 16 and no turbulence give ring value r / 16.
        private static Surface Rings(ColorBgra primary, ColorBgra secondary, params string[] values) =>
            TestHost.Run(Name, TestHost.Image(41, 41, (x, y) => ColorBgra.Black), null, primary, secondary,
                new[] { "LineDistance=16", "TurbulenceAmplitude=0" }.Concat(values).ToArray());

        [Fact]
        public void SquareWaveDrawsRingsOfBothColoursRoundTheCentre()
        {
            Surface dst = Rings(ColorBgra.Red, ColorBgra.Blue, "LineTransitionChoice=4");
            // Centre (ring value 0) takes the primary colour.
            Assert.Equal(ColorBgra.Red, dst[20, 20]);
            // Distance 8 gives ring value 0.5, where the square wave flips to the secondary
            // colour.
            Assert.Equal(ColorBgra.Blue, dst[28, 20]);
            Assert.Equal(ColorBgra.Blue, dst[12, 20]);
            Assert.Equal(ColorBgra.Blue, dst[20, 28]);
            // Distance 16 gives value 1, a full period, so the primary comes back.
            Assert.Equal(ColorBgra.Red, dst[36, 20]);
        }

        [Fact]
        public void RingsCentreOnAnOffsetSelection()
        {
            // The right half (x 20..40) is selected: the rings centre on (30, 20).
            Surface dst = TestHost.Run(Name, TestHost.Image(41, 41, (x, y) => ColorBgra.Black), new System.Drawing.Rectangle(20, 0, 21, 41),
                ColorBgra.Red, ColorBgra.Blue, "LineDistance=16", "TurbulenceAmplitude=0", "LineTransitionChoice=4");
            // Same distances as before, now measured from (30, 20).
            Assert.Equal(ColorBgra.Red, dst[30, 20]);
            Assert.Equal(ColorBgra.Blue, dst[30, 28]);
            Assert.Equal(ColorBgra.Red, dst[30, 36]);
        }

        [Theory]
        [InlineData(0, 180)] // |sin(pi/4)|
        [InlineData(1, 127)] // triangle 0.5
        [InlineData(2, 127)] // sine 0.5
        [InlineData(3, 191)] // sawtooth 0.75
        [InlineData(4, 255)] // square 1
        public void EachTransitionWaveAQuarterPeriodOut(int choice, int grey)
        {
            Surface dst = Rings(ColorBgra.Black, ColorBgra.White, "LineTransitionChoice=" + choice);
            // dst[24, 20] is 4 from the centre, value 0.25. Grey is 255 times the wave and
            // truncated, for example 0.5 * 255 = 127.5 gives 127 and 0.75 * 255 = 191.25 gives
            // 191.
            Assert.Equal(ColorBgra.FromBgr((byte)grey, (byte)grey, (byte)grey), dst[24, 20]);
        }

        [Fact]
        public void InvertedTransparentBackgroundKeepsThePrimaryColour()
        {
            Surface dst = Rings(ColorBgra.Red, ColorBgra.Blue, "LineTransitionInvert=true", "AlphaBackground=true");
            // Colour stays red everywhere and only alpha moves: 0 at the centre, 180 at distance 4
            // (as |sin(pi/4)| above), 255 at distance 8.
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 0), dst[20, 20]);
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 180), dst[24, 20]);
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 255), dst[28, 20]);
        }
    }
}
