using System.Drawing;
using System.IO;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P048ListOfPalettesTests
    {
        private static readonly ColorBgra Back = ColorBgra.FromBgr(10, 20, 30);

        [Fact]
        public void WithNoPaletteFolderTheImageIsOnlyTheBackColour()
        {
            // The code looks for the palettes folder under the user files folder, which does not exist here.
            Surface dst = TestHost.Run("List of Palettes", TestHost.Gradient(40, 20), null, ColorBgra.Black, Back);
            for (int y = 0; y < 20; y += 5)
                for (int x = 0; x < 40; x += 7) Assert.Equal(Back, dst[x, y]);
        }

        [Fact]
        public void APaletteFileGivesA16By6GridOfItsAarrggbbColoursInABorderedBox()
        {
            string file = Path.Combine(Path.GetTempPath(), "p048-" + Path.GetRandomFileName() + ".txt");
            File.WriteAllLines(file, new[] { "; comment", "FFFF0000", "FF00FF00", "not-hex!" });
            try
            {
                Surface src = TestHost.Image(200, 120, (x, y) => ColorBgra.White), dst = src.Clone();
                Effect e = TestHost.Loader.CreateEffect("List of Palettes");
                EffectHost.SetEnvironment(e, src, null, ColorBgra.Black, Back);
                EffectConfigToken token = EffectHost.CreateDefaultToken(e);
                using (RenderArgs dstArgs = new RenderArgs(dst))
                using (RenderArgs srcArgs = new RenderArgs(src))
                {
                    e.SetRenderInfo(token, dstArgs, srcArgs);
                    e.GetType().GetMethod("ProcessFile").Invoke(e, new object[] { file });
                    e.Render(token, dstArgs, srcArgs, new[] { src.Bounds }, 0, 1);
                }
                // Box at (0, 0) with 10 px cells from (10, 10); border in the primary colour.
                Assert.Equal(ColorBgra.Black, dst[0, 50]);
                Assert.Equal(ColorBgra.Black, dst[9, 50]);
                Assert.Equal(ColorBgra.FromBgr(0, 0, 255), dst[15, 15]);
                Assert.Equal(ColorBgra.FromBgr(0, 255, 0), dst[25, 15]);
                Assert.Equal(ColorBgra.FromBgr(0, 0, 255), dst[31, 11]);
                Assert.Equal(Back, dst[39, 15]);
                Assert.Equal(Color.LightGray.ToArgb(), dst[41, 11].ToColor().ToArgb());
                Assert.Equal(Back, dst[195, 115]);
            }
            finally { File.Delete(file); }
        }
    }
}
