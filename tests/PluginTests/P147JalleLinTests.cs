/*
 * Tests for FreeWarp. Two render tokens that describe a drag from PreWarp to Warp with radius
 * MinWarp. One calls the dialog's private mouse handlers through reflection and reads the token
 * they leave. One runs the dialog through TestHost.Dialog and presses OK.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using Xunit;

namespace PluginTests
{
    public class P147JalleLinTests
    {
        // R = 6x, G = 6y; 40x40, so the fractions 0.25 and 0.5 land on pixels 11 and 21 (size times fraction, plus 1).
        private static Surface Ramp() => TestHost.Image(40, 40, (x, y) => ColorBgra.FromBgra(100, (byte)(6 * y), (byte)(6 * x), 255));

        [Fact]
        public void DragEndSamplesDragStartFadingToNothingAtTheRadius()
        {
            Surface src = Ramp();
            // PreWarp (0.25,0.5) falls on pixel (11,21) and Warp (0.5,0.5) on (21,21): a 10-pixel
            // shift with radius 10.
            Surface dst = TestHost.Run("FreeWarp", src, "LMouse=true", "PreWarp=0.25,0.5", "Warp=0.5,0.5", "MinWarp=10");
            Assert.Equal(src[11, 21], dst[21, 21]);
            // Half way out (5 of radius 10) the shift is halved: x 21 samples 16.
            Assert.Equal(src[16, 26], dst[21, 26]);
            // (21,39) is 18 pixels from the drag end, beyond the radius, so it keeps its colour,
            // as does the far corner.
            Assert.Equal(src[21, 39], dst[21, 39]);
            Assert.Equal(src[0, 0], dst[0, 0]);
        }

        [Fact]
        public void AClickWithoutDragWritesNothing()
        {
            Surface src = Ramp();
            // The start equals the end, so the shift is zero and every pixel must match.
            Surface dst = TestHost.Run("FreeWarp", src, "LMouse=true", "PreWarp=0.5,0.5", "Warp=0.5,0.5", "MinWarp=10");
            for (int y = 0; y < 40; y++)
                for (int x = 0; x < 40; x++) Assert.Equal(src[x, y], dst[x, y]);
        }

        [Fact]
        public void DialogDragGivesPreviewFractionsAndAReloadedTokenReplaysNoAction()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect("FreeWarp").CreateConfigDialog())
            {
                // The handlers are private instance methods called with a null sender; every event
                // uses y 167 and the left button.
                Action<string, int> mouse = (handler, x) => dialog.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(dialog, new object[] { null, new MouseEventArgs(MouseButtons.Left, 1, x, 167, 0) });
                mouse("PreViewBMP_MouseDown", 102);
                mouse("PreViewBMP_MouseUp", 204);
                dynamic token = dialog.EffectToken;
                Assert.True(token.LMouse);
                // The expected fractions are x over 409: 102 gives about 0.2494 and 204 about
                // 0.4988.
                Assert.Equal(102 / 409.0, (double)token.PreWarp.First, 6);
                Assert.Equal(204 / 409.0, (double)token.Warp.First, 6);
                Assert.Equal(0.5, (double)token.Warp.Second, 6);
                // LMouse, Save and CancelUI all come back false after the round trip, while
                // MinWarp keeps 120.
                token.Save = true; token.CancelUI = true; token.MinWarp = 120.0;
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                dynamic back = dialog.EffectToken;
                Assert.False(back.LMouse || back.Save || back.CancelUI);
                Assert.Equal(120.0, (double)back.MinWarp);
            }
        }

        [Fact]
        public void ADragInTheDialogThenOkWarpsThePicture()
        {
            // The host's live preview renders each token the dialog finishes into one destination; OK renders last.
            Surface src = Ramp();
            Surface dst = TestHost.Dialog("FreeWarp", src, dialog =>
            {
                // new[] { null, e } is an object array because e is typed object.
                Action<string, object> call = (handler, e) => dialog.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new[] { null, e });
                call("PreViewBMP_MouseDown", new MouseEventArgs(MouseButtons.Left, 1, 102, 167, 0));
                call("PreViewBMP_MouseUp", new MouseEventArgs(MouseButtons.Left, 1, 204, 167, 0));
                call("buttonOK_Click", EventArgs.Empty);
                // The lambda reports whether the OK handler left the dialog with DialogResult.OK.
                return dialog.DialogResult == DialogResult.OK;
            });
            // The drag end (x 21) samples near the drag start (x 11): red 6x falls from 126 to about 66.
            Assert.InRange(dst[21, 21].R, 60, 72);
            // The drag is horizontal along row 21, so green (6y) stays the source's.
            Assert.Equal(src[21, 21].G, dst[21, 21].G);
        }
    }
}
