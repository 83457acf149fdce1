/*
 * Tests "Spirit Level", which turns the image about its centre by Angle. AutoScale (Off, In, Out)
 * scales the turned picture, and PadAreas (None, Primary, Keep, Mirror) fills the areas it leaves
 * uncovered. The tests also call the static SpiritLevelToken.CalcScale and round-trip a token
 * through the dialog. The last test drives the dialog's non-public load, mouse and OK handlers by
 * reflection, so that a line drawn over the picture sets the angle. Its view options are saved to
 * the registry, and the test removes that key only if it created it.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P119ControlExtensionsTests
    {
        private static readonly ColorBgra Red = ColorBgra.FromBgr(0, 0, 255), Blue = ColorBgra.FromBgr(255, 0, 0);

        // Left half red, right half blue: a half turn about the centre (20,15) swaps the halves.
        private static Surface Halves() => TestHost.Image(40, 30, (x, y) => x < 20 ? Red : Blue);

        [Theory]
        [InlineData("None", 0x00000000u)]
        [InlineData("Primary", 0xFF00FF00u)]
        [InlineData("Keep", 0xFFFF0000u)]    // the unrotated pixel (red)
        [InlineData("Mirror", 0xFF0000FFu)]  // folded back onto column 37.5 (blue)
        public void HalfTurnSwapsHalvesAndPadsUncoveredColumn(string pad, uint column0) // column0 as 0xAARRGGBB
        {
            Surface dst = TestHost.Run("Spirit Level", Halves(), null, ColorBgra.FromBgr(0, 255, 0), ColorBgra.White,
                "Angle=180", "AutoScale=Off", "PadAreas=" + pad);
            // After the half turn, the left half shows the blue from the right.
            Assert.Equal(Blue, dst[5, 10]);
            Assert.Equal(Red, dst[35, 10]);
            Assert.Equal(ColorBgra.FromUInt32(column0), dst[0, 10]);
        }

        [Fact]
        public void ZeroAngleCopiesPixelsUnblurred()
        {
            Surface src = TestHost.Gradient(9, 7);
            // The default token has angle 0, and the output matches the source exactly, with no
            // resampling blur.
            Surface dst = TestHost.Run("Spirit Level", src);
            for (int y = 0; y < 7; y++)
                for (int x = 0; x < 9; x++) Assert.Equal(src[x, y], dst[x, y]);
        }

        [Fact]
        public void AutoScaleInReachesTheEdgeOutLeavesCornersPadded()
        {
            // At 45 degrees on a square the scale is sqrt(2): the corner (0,0) samples the middle of the top edge.
            Surface src = TestHost.Gradient(40, 40);
            // GetBilinearSample at (20.5, 0.5) is the centre of pixel (20, 0) in the middle of the
            // top edge.
            Assert.Equal(src.GetBilinearSample(20.5f, 0.5f), TestHost.Run("Spirit Level", src, "Angle=45", "AutoScale=In")[0, 0]);
            // Out shrinks the turned picture, so the corner is left uncovered and padded with the
            // primary green, while the centre pixel is unchanged.
            Surface dst = TestHost.Run("Spirit Level", src, null, ColorBgra.FromBgr(0, 255, 0), ColorBgra.White, "Angle=45", "AutoScale=Out", "PadAreas=Primary");
            Assert.Equal(ColorBgra.FromBgr(0, 255, 0), dst[0, 0]);
            Assert.Equal(src.GetBilinearSample(20.5f, 20.5f), dst[20, 20]);
        }

        [Fact]
        public void CalcScaleIsOneAtZeroAndSqrt2AtHalfRightAngle()
        {
            Type token = TestHost.Loader.CreateEffect("Spirit Level").GetType().Assembly.GetType("Effects.SpiritLevelToken");
            // CalcScale is a static method that takes an angle in degrees and a Size and returns a
            // double.
            Func<double, double> calc = a => (double)token.GetMethod("CalcScale").Invoke(null, new object[] { a, new System.Drawing.Size(100, 100) });
            Assert.Equal(1, calc(0), 9);
            Assert.Equal(Math.Sqrt(2), calc(45), 9);
            // The scale is the same for -45 as for 45.
            Assert.Equal(Math.Sqrt(2), calc(-45), 9);
        }

        [Fact]
        public void DialogGivesTokenBackWithoutALine()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect("Spirit Level").CreateConfigDialog())
            {
                EffectConfigToken token = dialog.EffectToken;
                EffectHost.SetValue(token, "AutoScale", "Out");
                EffectHost.SetValue(token, "PadAreas", "Keep");
                EffectHost.SetValue(token, "Angle", "5");
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                Assert.Equal("Out", Field(dialog.EffectToken, "AutoScale").ToString());
                Assert.Equal("Keep", Field(dialog.EffectToken, "PadAreas").ToString());
                // Angle comes back 0 although 5 was set, because no guide line was drawn in this
                // dialog.
                Assert.Equal(0.0, Field(dialog.EffectToken, "Angle"));
            }
        }

        // The dialog as the host shows it (its Load), a guide dragged along a line that falls one pixel
        // in four through the centre, then OK: the token takes the line's angle, atan(1/4), and the
        // render turns the picture by it about the centre, so the line lies level along row 32.
        [Fact]
        public void ALineDrawnAlongATiltGivesItsAngleAndTheRenderLevelsIt()
        {
            // A black band 3 px thick, measured through pixel centres, along y = 32 + (x - 32) /
            // 4, passing through (32, 32).
            Surface src = TestHost.Image(64, 64, (x, y) => Math.Abs(y + 0.5 - (32 + (x + 0.5 - 32) / 4)) < 1.5 ? ColorBgra.Black : ColorBgra.White);
            Effect effect = TestHost.Loader.CreateEffect("Spirit Level");
            EffectHost.SetEnvironment(effect, src, null, ColorBgra.Black, ColorBgra.White);
            const string options = @"Software\Paint.NET\OptionBasedEffects\SpiritLevelEffect"; // the view options closing saves
            bool hadOptions;
            // Records whether the key existed before, so that only a key this test created is
            // deleted afterwards.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(options)) hadOptions = key != null;
            EffectConfigToken token;
            using (EffectConfigDialog dialog = effect.CreateConfigDialog())
            {
                dialog.Effect = effect;
                dialog.EffectSourceSurface = src;
                Call(dialog, "OnLoad", EventArgs.Empty);
                object viewer = Private(dialog, "_viewer");
                // Converts a document point into the viewer's coordinates and rounds it to the
                // integer position a mouse event needs.
                Func<float, float, MouseEventArgs> at = (x, y) =>
                {
                    PointF p = (PointF)viewer.GetType().GetMethod("DocPointToView").Invoke(viewer, new object[] { new PointF(x, y) });
                    return new MouseEventArgs(MouseButtons.Left, 1, (int)Math.Round(p.X), (int)Math.Round(p.Y), 0);
                };
                // Both points lie on the band: 32 + (8 - 32) / 4 = 26 and 32 + (56 - 32) / 4 = 38,
                // a slope of 12 / 48 = 1/4.
                Call(dialog, "viewer_MouseDown", viewer, at(8, 26));
                Call(dialog, "viewer_MouseUp", viewer, at(56, 38));
                // OK goes through the command handler with the OK button as sender, which sets
                // DialogResult.
                Call(Private(dialog, "_AppCommands"), "HandleClick", Private(dialog, "okButton"), EventArgs.Empty);
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                token = dialog.EffectToken;
            }
            // With false as the second argument, DeleteSubKeyTree does not throw when the key is
            // missing.
            if (!hadOptions) Registry.CurrentUser.DeleteSubKeyTree(options, false);
            // atan(0.25) is about 14.04 degrees, checked to one decimal place.
            Assert.Equal(Math.Atan(0.25) * 180 / Math.PI, (double)Field(token, "Angle"), 1);
            Surface dst = EffectHost.Render(effect, token, src);
            foreach (int x in new[] { 12, 22, 42, 52 })
            {
                // After the turn, row 32 is dark at each sampled x, while rows 27 and 37, 5 px
                // away, are light.
                Assert.True(dst[x, 32].R < 100, x + ": " + dst[x, 32]);
                Assert.True(dst[x, 27].R > 200 && dst[x, 37].R > 200, x + ": " + dst[x, 27] + dst[x, 37]);
            }
            // In the source, (52, 32) is white because the band there is near row 38, so the dark
            // pixel in the output comes from the rotation.
            Assert.True(src[52, 32].R > 200);
        }

        private static object Private(object o, string name) => o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        private static void Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        private static object Field(object token, string name) => token.GetType().GetField(name).GetValue(token);
    }
}
