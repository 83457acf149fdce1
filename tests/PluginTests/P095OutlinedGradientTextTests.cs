using System;
using System.Drawing.Text;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P095OutlinedGradientTextTests
    {
        private static Surface Draw(params string[] values)
        {
            // The font is passed as an index into the installed families; if DejaVu Sans is not
            // installed, FindIndex yields -1 and that value is passed.
            int font = Array.FindIndex(new InstalledFontCollection().Families, f => f.Name == "DejaVu Sans");
            // The two fixed values take slots 0 and 1, and the caller's values follow from slot 2.
            string[] all = new string[values.Length + 2];
            new[] { "Amount1=I", "Amount2=" + font }.CopyTo(all, 0);
            values.CopyTo(all, 2);
            return TestHost.Run("Outlined / Gradient text", TestHost.Image(200, 160, (x, y) => ColorBgra.White), null, ColorBgra.Red, ColorBgra.Blue, all);
        }

        [Fact]
        public void SolidTextIsFilledAndOutlinedAroundTheSelectionCentre()
        {
            // The letter I: its stem about the centre (100, 80), the outline on both sides of it.
            Surface dst = Draw();
            Assert.Equal(ColorBgra.Blue, dst[100, 80]);
            // 7 px either side of the stem lies on the red outline, and 12 px out is past it, so
            // the white background shows.
            foreach (int d in new[] { -7, 7 }) Assert.Equal(ColorBgra.Red, dst[100 + d, 80]);
            foreach (int d in new[] { -12, 12 }) Assert.Equal(ColorBgra.White, dst[100 + d, 80]);
        }

        [Fact]
        public void LocationMinusOneCentresTheTextOnTheTopLeftCorner()
        {
            // With location -1,-1 the text sits at the top-left corner, so fill shows near (2, 10)
            // and the image centre stays white.
            Surface dst = Draw("Amount10=-1,-1");
            Assert.Equal(ColorBgra.Blue, dst[2, 10]);
            Assert.Equal(ColorBgra.White, dst[100, 80]);
        }

        [Fact]
        public void VerticalGradientBlendsFillIntoSecondaryFillDownTheTextBox()
        {
            Surface dst = Draw("Amount4=0", "Amount7=Amount7Option2", "Amount8=#00FF00");
            Assert.True(dst[100, 50].B > 190 && dst[100, 110].G > 190);
            // Blue and green summing to 255 at the top, middle and bottom rows shows each pixel is
            // a mix of the two fills, near half and half at row 80.
            foreach (int y in new[] { 50, 80, 110 }) Assert.Equal(255, dst[100, y].B + dst[100, y].G);
            Assert.InRange(dst[100, 80].G - dst[100, 80].B, -10, 10);
        }
    }
}
