/*
 * Renders "Turbulent Lines" on 41x41 black images with turbulence off and distance 16, so colour
 * depends only on distance d from the centre across the line angle. The tests check where
 * square-wave stripes fall at angle 0 and 90, and how alpha fades over a transparent background.
 */
using System.Linq;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P161TurbulentLinesTests
    {
        private const string Name = "Turbulent Lines";

        // 41x41: the lines centre on (20, 20); distance 16 and no turbulence give line value d / 16.
        private static Surface Lines(ColorBgra primary, ColorBgra secondary, params string[] values) =>
            TestHost.Run(Name, TestHost.Image(41, 41, (x, y) => ColorBgra.Black), null, primary, secondary,
                new[] { "LineDistance=16", "TurbulenceAmplitude=0" }.Concat(values).ToArray());

        [Fact]
        public void SquareWaveStripesRunAcrossTheAngle()
        {
            Surface flat = Lines(ColorBgra.Red, ColorBgra.Blue, "LineTransitionChoice=4");
            // At angle 0 the left and right ends of each row match, so the stripes are horizontal
            // bands.
            for (int y = 0; y < 41; y++) Assert.Equal(flat[0, y], flat[40, y]);
            // d = 0 gives primary, d = 8 (0.5) secondary, d = 16 (1) primary again.
            Assert.Equal(ColorBgra.Red, flat[5, 20]);
            Assert.Equal(ColorBgra.Blue, flat[5, 28]);
            Assert.Equal(ColorBgra.Blue, flat[5, 12]);
            Assert.Equal(ColorBgra.Red, flat[5, 36]);
            // LineAngle 90 turns the bands upright, so column 28 is blue at both the top and
            // bottom rows.
            Surface upright = Lines(ColorBgra.Red, ColorBgra.Blue, "LineTransitionChoice=4", "LineAngle=90");
            Assert.Equal(ColorBgra.Blue, upright[28, 0]);
            Assert.Equal(ColorBgra.Blue, upright[28, 40]);
            Assert.Equal(ColorBgra.Red, upright[36, 5]);
        }

        [Fact]
        public void TransparentBackgroundFadesThePrimaryColourByTheWave()
        {
            Surface dst = Lines(ColorBgra.Red, ColorBgra.Blue, "AlphaBackground=true");
            // Alpha falls from 255 at d 0 to 0 at d 8 while the colour stays red.
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 255), dst[3, 20]);
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 74), dst[3, 24]); // 255 (1 - sin(pi/4))
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 0), dst[3, 28]);
        }
    }
}
