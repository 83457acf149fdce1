using System;
using System.Drawing;
using System.IO;
using System.Linq;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P050WelsaBexTests
    {
        private const string Name = "VallaRex Intensity Warp";

        // 8x8, black left of x = 4, white from it: the centre is (4, 4).
        private static Surface HalfBlack() => TestHost.Image(8, 8, (x, y) => x < 4 ? ColorBgra.Black : ColorBgra.White);

        [Fact]
        public void DarkPixelsTakeTheColourMirroredThroughTheCentreAndFlipShadeSwapsThat()
        {
            // Black samples (8 - x, 8 - y), which is white; white samples itself.
            Surface warped = TestHost.Run(Name, HalfBlack(), "DtailAmnt=0");
            Assert.All(Enumerable.Range(0, 8), x => Assert.Equal(ColorBgra.White, warped[x, 3]));
            // Flipped, white samples the mirror: only x = 4 mirrors onto white.
            Surface flipped = TestHost.Run(Name, HalfBlack(), "DtailAmnt=0", "FlipShade=true");
            Assert.Equal(new[] { 0, 0, 0, 0, 255, 0, 0, 0 }, Enumerable.Range(0, 8).Select(x => (int)flipped[x, 3].R));
            // At full detail the sample is shaded by the pixel's own intensity: black stays black.
            Assert.Equal(ColorBgra.Black, TestHost.Run(Name, HalfBlack(), "DtailAmnt=1")[0, 3]);
        }

        [Fact]
        public void AStretchedTextureFileIsSampledAndAMissingOneLeavesThePicture()
        {
            string path = Path.GetTempFileName() + ".png";
            using (Bitmap texture = new Bitmap(8, 8))
            {
                using (Graphics g = Graphics.FromImage(texture)) g.Clear(Color.FromArgb(10, 200, 30));
                texture.Save(path);
            }
            // No warp and no shading: each pixel takes the texture at its own place.
            Surface textured = TestHost.Run(Name, HalfBlack(), "CtrlAmnt=0", "DtailAmnt=0", "SelIdx=9", "texPath=" + path);
            File.Delete(path);
            Assert.Equal(ColorBgra.FromBgr(30, 200, 10), textured[1, 6]);
            Surface missing = TestHost.Run(Name, HalfBlack(), "CtrlAmnt=0", "DtailAmnt=0", "SelIdx=9", "texPath=" + path);
            Assert.Equal(ColorBgra.Black, missing[1, 6]);
            Assert.Equal(ColorBgra.White, missing[6, 1]);
        }

        [Fact]
        public void TheDialogGivesBackTheTokenItWasGiven()
        {
            string[] values = { "CtrlAmnt=0.25", "DtailAmnt=0.75", "FlipShade=true", "SelIdx=8", "radIdx=2", "ColorMain=#80112233", "ColorHigh=#445566", "ColorShade=#778899", "texPath=/tmp/t.png", "ZoomAmnt=2.5" };
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect(Name).CreateConfigDialog())
            {
                EffectConfigToken token = dialog.EffectToken;
                foreach (string v in values) EffectHost.SetValue(token, v.Split('=')[0], v.Split('=')[1]);
                token.GetType().GetField("Shift").SetValue(token, new PointF(-0.5f, 0.25f));
                dialog.EffectToken = token;
                EffectConfigToken clobbered = (EffectConfigToken)Activator.CreateInstance(token.GetType());
                foreach (var f in token.GetType().GetFields()) f.SetValue(token, f.GetValue(clobbered));
                dialog.FinishTokenUpdate();
                foreach (string v in values) Assert.Equal(EffectHost.Parse(Field(token, v.Split('=')[0]).GetType(), v.Split('=')[1]), Field(token, v.Split('=')[0]));
                Assert.Equal(new PointF(-0.5f, 0.25f), Field(token, "Shift"));
            }
        }

        private static object Field(object token, string name) => token.GetType().GetField(name).GetValue(token);

        [Fact]
        public void ShiftMovesTheMirrorCentre()
        {
            // Shift X -0.5 moves the mirror by a quarter of the width: black x samples 6 - x, so x = 3 samples black.
            Surface shifted = TestHost.Run(Name, HalfBlack(), "DtailAmnt=0", "Shift=-0.5,0");
            Assert.Equal(ColorBgra.Black, shifted[3, 3]);
            Assert.Equal(ColorBgra.White, shifted[2, 3]);
        }
    }
}
