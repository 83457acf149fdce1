/*
 * Tests the markup renderer effect, whose drawing depends on state left by its dialog. One test
 * fills in text, font and size on the dialog's token, invokes the private OK handler by
 * reflection, then runs the effect separately. Another clears the static dosave field and expects
 * no change. The last checks that the dialog returns the token values it was given.
 */
using System;
using System.Drawing;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P079MarkupRendererTests
    {
        private const string Name = "Alex Carter's Markup Renderer";
        private static readonly ColorBgra Grey = ColorBgra.FromBgra(200, 200, 200, 255);

        [Fact]
        public void OkDrawsTheTextIntoTheSelectionOnly()
        {
            Surface src = TestHost.Image(40, 30, (x, y) => Grey);
            // Selected pixels span x 10..21 and y 5..19. Column 9, column 22, row 4 and row 20 lie
            // just outside and must stay grey.
            Rectangle selection = new Rectangle(10, 5, 12, 15);
            Effect effect = TestHost.Loader.CreateEffect(Name);
            EffectHost.SetEnvironment(effect, src, selection, ColorBgra.FromBgra(0, 0, 255, 255), ColorBgra.White);
            using (EffectConfigDialog dialog = effect.CreateConfigDialog())
            {
                dialog.Effect = effect;
                EffectConfigToken token = dialog.EffectToken;
                EffectHost.SetValue(token, "UserText", "HI");
                EffectHost.SetValue(token, "FontName", FontFamily.GenericSansSerif.Name);
                EffectHost.SetValue(token, "FontSize", "9");
                dialog.EffectToken = token;
                // buttonOK_Click is private, so it is reached through reflection with a null
                // sender. The later run depends on what this click leaves behind.
                dialog.GetType().GetMethod("buttonOK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty });
            }
            // This run passes black as the primary colour, yet the stem checked below must be red,
            // the primary set before OK was clicked.
            Surface dst = TestHost.Run(Name, src, selection, ColorBgra.Black, ColorBgra.White);
            // The H's left stem in red, from the selection's corner; the I wraps and the selection clips it.
            int redInStem = 0;
            // Column 12 crosses the H's left stem. A pixel counts as red when R > 150 and G < 100,
            // and 5 to 12 such pixels among the 15 selected rows are accepted.
            for (int y = 5; y < 20; y++) if (dst[12, y].R > 150 && dst[12, y].G < 100) redInStem++;
            Assert.InRange(redInStem, 5, 12);
            // (20, 18) lies inside the selection yet must stay grey.
            Assert.Equal(Grey, dst[20, 18]);
            for (int x = 0; x < 40; x++) { Assert.Equal(Grey, dst[x, 4]); Assert.Equal(Grey, dst[x, 20]); }
            for (int y = 0; y < 30; y++) { Assert.Equal(Grey, dst[9, y]); Assert.Equal(Grey, dst[22, y]); }
        }

        [Fact]
        public void WithoutOkNothingIsDrawn()
        {
            Effect effect = TestHost.Loader.CreateEffect(Name);
            // dosave is a public static field, so setting it to false on the effect's type affects
            // the run that follows. With it false, every pixel in the 8 x 8 area checked must be
            // unchanged.
            effect.GetType().GetField("dosave").SetValue(null, false);
            Surface src = TestHost.Gradient();
            Surface dst = TestHost.Run(Name, src);
            for (int y = 0; y < 8; y++)
                for (int x = 0; x < 8; x++) Assert.Equal(src[x, y], dst[x, y]);
        }

        [Fact]
        public void DialogGivesItsTokenBack()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect(Name).CreateConfigDialog())
            {
                EffectConfigToken token = dialog.EffectToken;
                // The text must keep its CRLF, and FontSize, set from the string "31", must come
                // back as the int 31.
                EffectHost.SetValue(token, "UserText", "a\r\nb");
                EffectHost.SetValue(token, "FontName", "Serif");
                EffectHost.SetValue(token, "FontSize", "31");
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                Assert.Equal("a\r\nb", Field(dialog.EffectToken, "UserText"));
                Assert.Equal("Serif", Field(dialog.EffectToken, "FontName"));
                Assert.Equal(31, Field(dialog.EffectToken, "FontSize"));
            }
        }

        private static object Field(object token, string name) => token.GetType().GetField(name).GetValue(token);
    }
}
