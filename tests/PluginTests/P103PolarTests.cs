using System;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P103PolarTests
    {
        private const string Name = "Polar transformation";
        private static readonly Surface Halves = TestHost.Image(32, 32, (x, y) => x < 16 ? ColorBgra.Red : ColorBgra.Blue);

        [Fact]
        public void PolarToRectangularTurnsColumnsIntoAnglesAndRowsIntoRadii()
        {
            // Column x looks at angle 2πx/32: columns 8..24 face the left (red) half.
            Surface dst = TestHost.Run(Name, Halves);
            Assert.Equal(ColorBgra.Red, dst[16, 12]);
            Assert.Equal(ColorBgra.Blue, dst[3, 12]);
            Assert.Equal(ColorBgra.Blue, dst[28, 12]);
            // A cone (20 per pixel from the centre): row y is radius y/2, whatever the column.
            Surface cone = TestHost.Image(32, 32, (x, y) => ColorBgra.FromBgra(0, 0, (byte)Math.Min(255, 20 * Math.Sqrt((x - 16) * (x - 16) + (y - 16) * (y - 16))), 255));
            Surface rect = TestHost.Run(Name, cone);
            for (int x = 0; x < 32; x += 5) Assert.InRange(rect[x, 10].R, 93, 100);
        }

        [Fact]
        public void AngleShiftsTheColumnsByAQuarterTurn()
        {
            Surface dst = TestHost.Run(Name, Halves, "Angle=90");
            Assert.Equal(ColorBgra.Red, dst[8, 12]);
            Assert.Equal(ColorBgra.Blue, dst[24, 12]);
        }

        [Fact]
        public void RectangularToPolarMakesRowsIntoRingsAndRepeatsTheLastRowOutside()
        {
            Surface rows = TestHost.Image(32, 32, (x, y) => ColorBgra.FromBgra(0, 0, (byte)(8 * y), 255));
            Surface dst = TestHost.Run(Name, rows, "Choice=R2P");
            Assert.InRange(dst[16, 16].R, 0, 16);     // the centre is row 0
            Assert.InRange(dst[24, 16].R, 120, 140);  // 8 px out is row 16
            Assert.Equal(248, dst[0, 0].R);           // past the last row
        }
    }
}
