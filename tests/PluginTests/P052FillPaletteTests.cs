/*
 * Tests "Fill from Palette" against the host's current palette. Tiles are laid out in a 16x6 grid,
 * row by row, or down six columns when Vertic is set. The repeat option tiles the grid across the
 * image.
 */
using System.Collections.Generic;
using PaintDotNet;
using PaintDotNet.AppModel;
using Xunit;

namespace PluginTests
{
    public class P052FillPaletteTests
    {
        /// <summary>
        /// This is read once and shared; the tests index it as 96 entries.
        /// </summary>
        private static readonly IReadOnlyList<ColorBgra> Palette = HostServices.Instance.GetService<IPalettesService>().CurrentPalette;

        [Fact]
        public void SelectionIsA16By6GridOfTheCurrentPaletteRowByRow()
        {
            Surface dst = TestHost.Run("Fill from Palette", TestHost.Gradient(32, 12));
            for (int row = 0; row < 6; row++)
                for (int col = 0; col < 16; col++) Assert.Equal(Palette[row * 16 + col], dst[2 * col + 1, 2 * row + 1]);
        }

        [Fact]
        public void VerticalWayRunsThePaletteDownSixColumnsRepeatedAcross()
        {
            // 24 x 16, repeated twice across: tiles 2 x 1; index = (column % 6) * 16 + row.
            Surface dst = TestHost.Run("Fill from Palette", TestHost.Gradient(24, 16), "Vertic=true", "repeatX=2");
            Assert.Equal(Palette[3], dst[0, 3]);
            // x = 14 is tile column 7, and 7 % 6 = 1, so the index is 16 + 3.
            Assert.Equal(Palette[16 + 3], dst[14, 3]);
            // x = 23 is tile column 11, and 11 % 6 = 5, so with row 15 the index is 5 * 16 + 15.
            Assert.Equal(Palette[5 * 16 + 15], dst[23, 15]);
        }
    }
}
