/*
 * Tests the "CreaLogoV1" effect from the Taltario assembly. When the token's Save is true, the
 * render draws the static bitmap CaptureImage.ImageFinal over a cleared layer; otherwise it keeps
 * the source. The dialog is driven by calling its non-public load and button handlers through
 * reflection. The static bitmap is set straight from the test, and it stays in place for later
 * runs in the same process.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P111TaltarioTests
    {
        /// <summary>
        /// Looks up a type by name in the effect's own assembly under the Taltario namespace.
        /// </summary>
        private static Type PartType(string name) => TestHost.Loader.CreateEffect("CreaLogoV1").GetType().Assembly.GetType("Taltario." + name);

        [Fact]
        public void SaveDrawsFinalImageOverClearedLayer()
        {
            var final = new Bitmap(2, 1);
            final.SetPixel(0, 0, Color.Red);
            // The field is static, so every later render in this process sees this 2x1 bitmap.
            PartType("CaptureImage").GetField("ImageFinal").SetValue(null, final);
            Surface src = TestHost.Gradient(3, 2);
            Surface dst = TestHost.Run("CreaLogoV1", src, "Save=true");
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 255), dst[0, 0]);
            // Pixel (1, 0) of the bitmap was never set and comes out with alpha 0. (2, 1) lies
            // outside the bitmap and is cleared too.
            Assert.Equal(0, dst[1, 0].A);
            Assert.Equal(0, dst[2, 1].A);
            // Without Save=true, the same source pixel passes through unchanged.
            Assert.Equal(src[2, 1], TestHost.Run("CreaLogoV1", src)[2, 1]);
        }

        [Fact]
        public void DialogTokenSaveOnlyAfterOk()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect("CreaLogoV1").CreateConfigDialog())
            {
                EffectConfigToken token = dialog.EffectToken;
                EffectHost.SetValue(token, "Save", "true");
                dialog.EffectToken = token;
                // FinishTokenUpdate rebuilds the token from the dialog, and Save comes back false
                // even though it was set to true.
                dialog.FinishTokenUpdate();
                Assert.Equal(false, dialog.EffectToken.GetType().GetProperty("Save").GetValue(dialog.EffectToken));
            }
        }

        // The job as the dialog runs it (its Load, as shown by the host): a full block typed, Add puts
        // it on the canvas in black at (10, 10), 48 pt, OK hands the picture over; the render lays it
        // on the layer, the rest of the image kept.
        [Fact]
        public void TypedTextAddedAndOkIsDrawnOnTheImage()
        {
            Surface src = TestHost.Image(120, 90, (x, y) => ColorBgra.White);
            Effect effect = TestHost.Loader.CreateEffect("CreaLogoV1");
            // Gives the effect its source surface and colours before the dialog is built, because
            // the dialog draws from them.
            EffectHost.SetEnvironment(effect, src, null, ColorBgra.Black, ColorBgra.White);
            EffectConfigToken token;
            using (EffectConfigDialog dialog = effect.CreateConfigDialog())
            {
                dialog.Effect = effect;
                dialog.EffectSourceSurface = src;
                // The form is never shown, so its load handler is called by hand to set the dialog
                // up.
                Call(dialog, "Form1_Load", dialog, EventArgs.Empty);
                ((TextBox)dialog.GetType().GetProperty("TextBox1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).Text = "\u2588";
                // Button1_Click is the Add step, and Button3_Click is the OK step named in the
                // comment above.
                Call(dialog, "Button1_Click", dialog, EventArgs.Empty);
                Call(dialog, "Button3_Click", dialog, EventArgs.Empty);
                token = dialog.EffectToken;
            }
            Surface dst = EffectHost.Render(effect, token, src);
            int black = 0;
            for (int y = 0; y < 90; y++)
                for (int x = 0; x < 120; x++)
                {
                    // Everything left of or above (9, 9) and right of x = 70 must stay white,
                    // which bounds where the text may land.
                    if (x < 9 || y < 9 || x > 70) Assert.Equal(ColorBgra.White, dst[x, y]);
                    if (dst[x, y] == ColorBgra.Black) black++;
                }
            // The failure message shows the count of black pixels found.
            Assert.True(black > 2000, black.ToString());
        }

        /// <summary>
        /// Only looks among non-public instance methods, so it fails on public ones.
        /// </summary>
        private static void Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
    }
}
