/*
 * Tests for TR's Smudger. One sets up the dialog, calls its private load, mouse and OK handlers
 * through reflection to record a stroke, then renders the token the dialog returns. The others
 * check that nothing is drawn without OK and that the dialog round trip never keeps Save.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P156SolroTiaTests
    {
        private const string Name = "TR's Smudger";
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Finds a private instance method by name and calls it with the given arguments.
        /// </summary>
        private static void Call(object o, string method, params object[] args) => o.GetType().GetMethod(method, Private).Invoke(o, args);

        [Fact]
        public void OkPastesTheStrokeThatCarriesColourAlong()
        {
            // Grey 200 left of x = 10, grey 100 from there on.
            Surface src = TestHost.Image(20, 9, (x, y) => x < 10 ? ColorBgra.FromBgra(200, 200, 200, 255) : ColorBgra.FromBgra(100, 100, 100, 255));
            Effect effect = TestHost.Loader.CreateEffect(Name);
            EffectHost.SetEnvironment(effect, src, null, ColorBgra.Black, ColorBgra.White);
            EffectConfigToken token;
            using (EffectConfigDialog dialog = effect.CreateConfigDialog())
            {
                dialog.Effect = effect;
                // The effect and source surface are set on the dialog before Load is called.
                dialog.EffectSourceSurface = src;
                token = (EffectConfigToken)dialog.EffectToken.Clone();
                EffectHost.SetValue(token, "Width", "7");
                dialog.EffectToken = token;
                Call(dialog, "CalveRoDialog_Load", null, EventArgs.Empty);
                // A stroke from (9,4) to (11,4): at its second step, (10,4) gets 0.75 of itself, 0.25
                // of the colour picked up one pixel back, plus gamma: 75 + 50 + 0.4, cut to 125.
                Call(dialog, "PreViewBMP_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 9, 4, 0));
                Call(dialog, "PreViewBMP_MouseMove", null, new MouseEventArgs(MouseButtons.Left, 1, 11, 4, 0));
                Call(dialog, "OkButton_Click", null, EventArgs.Empty);
                token = dialog.EffectToken;
            }
            Surface dst = EffectHost.Render(effect, token, src);
            Assert.Equal(ColorBgra.FromBgra(125, 125, 125, 255), dst[10, 4]);
            // The stroke's end and start keep their colours, and row 0 lies outside the stroke.
            Assert.Equal(ColorBgra.FromBgra(100, 100, 100, 255), dst[11, 4]);
            Assert.Equal(ColorBgra.FromBgra(200, 200, 200, 255), dst[9, 4]);
            Assert.Equal(ColorBgra.FromBgra(100, 100, 100, 255), dst[10, 0]);
        }

        [Fact]
        public void WithoutOkTheLayerStays()
        {
            Surface src = TestHost.Gradient();
            // With no dialog and no stroke, the gradient pixel is unchanged.
            Assert.Equal(src[6, 2], TestHost.Run(Name, src)[6, 2]);
        }

        [Fact]
        public void DialogGivesItsTokenBackButNeverSave()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect(Name).CreateConfigDialog())
            {
                EffectConfigToken token = (EffectConfigToken)dialog.EffectToken.Clone();
                foreach (string a in new[] { "Save=true", "Width=42", "Strength=0.5", "Gamma=0.125" })
                    EffectHost.SetValue(token, a.Split('=')[0], a.Split('=')[1]);
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                Type t = token.GetType();
                // Strength and Gamma are compared as boxed doubles, so the literals must be
                // doubles, and Save must come back false.
                Assert.Equal(new object[] { false, 42, 0.5, 0.125 }, new[] { "Save", "Width", "Strength", "Gamma" }.Select(n => t.GetProperty(n).GetValue(token)));
            }
        }
    }
}
