/*
 * Drives the text effect through reflection on its token, its text-tool object and private dialog
 * members. Render builds a default token and resets the tool with Init. It sets a blank text so
 * only the background and opacity show, applies the given field/value pairs and draws into Box.
 * Other tests run the dialog's load and OK handlers, round-trip the token and the tool's Save/Open
 * string, and check that the host refuses to clear the watermark flag. Get, Set and Call reach
 * public fields and non-public instance methods by name.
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
    public class P125VelnefenTests
    {
        /// <summary>
        /// Box covers pixels 2..5 on both axes: (3,3) is inside it, while (1,1) and (6,6) are
        /// outside.
        /// </summary>
        private static readonly RectangleF Box = new RectangleF(2, 2, 4, 4);

        // Renders with the dialog's default token, its text tool reset (the dialog restores the last
        // settings) and given the values; " " draws no glyph.
        private static Surface Render(Surface src, bool render, params object[] tool)
        {
            Effect effect = TestHost.Loader.CreateEffect("Text Pro");
            EffectHost.SetEnvironment(effect, src, null, ColorBgra.Black, ColorBgra.White);
            EffectConfigToken token = EffectHost.CreateDefaultToken(effect);
            object textTool = Get(token, "textTool");
            textTool.GetType().GetMethod("Init").Invoke(textTool, null);
            Set(textTool, "Text", " ");
            // tool holds alternating names and values, so its length must be even; a name that is
            // not a public field makes GetField return null, and the Set call then throws.
            for (int i = 0; i < tool.Length; i += 2) Set(textTool, (string)tool[i], tool[i + 1]);
            Set(token, "Render", render);
            Set(token, "TextRect", Box);
            return EffectHost.Render(effect, token, src);
        }

        [Fact]
        public void OpaqueTextReplacesColourInsideTheBoxOnly()
        {
            Surface src = TestHost.Gradient();
            Surface dst = Render(src, true, "Background", true, "BackgroundColor", Color.FromArgb(200, 10, 0));
            // Color.FromArgb(200, 10, 0) is red 200, green 10 and blue 0, which FromBgra lists in
            // reverse as 0, 10, 200.
            Assert.Equal(ColorBgra.FromBgra(0, 10, 200, 255), dst[3, 3]);
            Assert.Equal(src[1, 1], dst[1, 1]);
            Assert.Equal(src[6, 6], dst[6, 6]);
        }

        [Fact]
        public void HalfOpacityBlendsByTextAlpha()
        {
            Surface src = TestHost.Gradient();
            ColorBgra d = Render(src, true, "Background", true, "BackgroundColor", Color.FromArgb(200, 10, 0), "Opacity", 50)[3, 3];
            // Opacity 50 gives a text alpha of 127.5 out of 255, so each channel must be (127.5 *
            // source + 127.5 * fill) / 255 within 1; for example, a source red of 100 expects
            // about 150.
            Assert.InRange(d.R, (127.5 * src[3, 3].R + 127.5 * 200) / 255 - 1, (127.5 * src[3, 3].R + 127.5 * 200) / 255 + 1);
            Assert.InRange(d.G, (127.5 * src[3, 3].G + 127.5 * 10) / 255 - 1, (127.5 * src[3, 3].G + 127.5 * 10) / 255 + 1);
            Assert.Equal(255, d.A);
        }

        [Fact]
        public void NothingIsDrawnUntilOkSetsRender()
        {
            Surface src = TestHost.Gradient();
            Surface dst = Render(src, false, "Background", true);
            Assert.Equal(src[3, 3], dst[3, 3]);
            Assert.Equal(src[0, 0], dst[0, 0]);
        }

        // The dialog as the host shows it (its Load), text " " (no glyph), then what OK runs. With no
        // key OK writes Watermark = regCode < 2, and the render draws the faint black mark, its first
        // row 20 px down. OK stores the text and tool in the part's settings: they are put back after.
        [Fact]
        public void OkWithNoKeyMarksTheRender()
        {
            Surface white = TestHost.Image(64, 32, (x, y) => ColorBgra.White);
            Effect effect = TestHost.Loader.CreateEffect("Text Pro");
            EffectHost.SetEnvironment(effect, white, null, ColorBgra.Black, ColorBgra.White);
            const string key = @"HKEY_CURRENT_USER\SOFTWARE\Pribero\Text Pro 2.0";
            // The registry values that the OK handler overwrites are read first, as null where
            // absent, so they can be written back or deleted once the dialog closes.
            object[] kept = { Registry.GetValue(key, "Text", null), Registry.GetValue(key, "TextTool", null) };
            EffectConfigToken token;
            int regCode;
            using (EffectConfigDialog dialog = effect.CreateConfigDialog())
            {
                dialog.Effect = effect;
                object tool = Get(dialog, "textTool");
                tool.GetType().GetMethod("Init").Invoke(tool, null);
                // The load handler runs first, as the host would run it, and the text box is set
                // afterwards, so the blank text is what OK reads.
                Call(dialog, "TextForm_Load", dialog, EventArgs.Empty);
                ((TextBox)dialog.GetType().GetField("txtText", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).Text = " ";
                Call(dialog, "okButton_Click", dialog, EventArgs.Empty);
                token = dialog.EffectToken;
                regCode = (int)Get(dialog, "regCode");
            }
            // Settings are restored before any assert, so a failing assert cannot leave this
            // test's text behind; DeleteValue with false ignores a value that does not exist.
            using (RegistryKey settings = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Pribero\Text Pro 2.0", true))
                for (int i = 0; i < 2; i++)
                    if (kept[i] == null) settings.DeleteValue(i == 0 ? "Text" : "TextTool", false);
                    else settings.SetValue(i == 0 ? "Text" : "TextTool", kept[i]);
            Assert.Equal(0, regCode);
            Assert.True((bool)Get(token, "Watermark"));
            Surface dst = EffectHost.Render(effect, token, white);
            int marked = 0;
            for (int y = 0; y < 32; y++)
                for (int x = 0; x < 64; x++)
                {
                    ColorBgra c = dst[x, y];
                    // Rows above 20 must stay pure white; below them, every changed pixel must be
                    // a grey with equal channels of at least 230, the faint mark.
                    if (y < 20) Assert.Equal(ColorBgra.White, c);
                    else if (c != ColorBgra.White) { marked++; Assert.True(c.R == c.G && c.G == c.B && c.R >= 255 - 25, c.ToString()); }
                }
            Assert.True(marked > 10);
        }

        [Fact]
        public void DialogGivesTokenBack()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect("Text Pro").CreateConfigDialog())
            {
                EffectConfigToken token = dialog.EffectToken;
                Set(token, "TextRect", Box);
                Set(Get(token, "textTool"), "Text", "Hi");
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                Assert.Equal(Box, Get(dialog.EffectToken, "TextRect"));
                Assert.Equal("Hi", Get(Get(dialog.EffectToken, "textTool"), "Text"));
            }
        }

        [Fact]
        public void ToolSettingsSurviveSaveAndOpen()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect("Text Pro").CreateConfigDialog())
            {
                object tool = Get(dialog.EffectToken, "textTool");
                Set(tool, "Outline", true);
                Set(tool, "UseGradient", true);
                Set(tool, "ShadowX", -7);
                Set(tool, "ForeColor", Color.FromArgb(12, 34, 56));
                // Save turns the tool into a string, and a fresh instance opened from that string
                // must save back to the same string, so every field the string holds round-trips.
                string saved = (string)tool.GetType().GetMethod("Save").Invoke(tool, null);
                object copy = Activator.CreateInstance(tool.GetType());
                copy.GetType().GetMethod("Open", new[] { typeof(string) }).Invoke(copy, new object[] { saved });
                Assert.Equal(saved, copy.GetType().GetMethod("Save").Invoke(copy, null));
                Assert.Equal(true, Get(copy, "Outline"));
                Assert.Equal(-7, Get(copy, "ShadowX"));
            }
        }

        [Fact]
        public void RunCannotTurnTheWatermarkOff()
        {
            // Only the part's registration check decides the watermark: the host's setter refuses it.
            Effect effect = TestHost.Loader.CreateEffect("Text Pro");
            EffectHost.SetEnvironment(effect, TestHost.Gradient(), null, ColorBgra.Black, ColorBgra.White);
            EffectConfigToken token = EffectHost.CreateDefaultToken(effect);
            // SetValues must throw on the Watermark entry even though Render comes first in the
            // same call, and the field must stay true.
            ArgumentException e = Assert.Throws<ArgumentException>(() => EffectHost.SetValues(token, new[] { "Render=true", "Watermark=false" }));
            Assert.Contains("registration check", e.Message);
            Assert.True((bool)Get(token, "Watermark"));
        }

        /// <summary>
        /// GetField finds only public fields; a missing name returns null, and the following
        /// GetValue then throws a NullReferenceException.
        /// </summary>
        private static object Get(object o, string name) => o.GetType().GetField(name).GetValue(o);
        private static void Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        private static void Set(object o, string name, object value) => o.GetType().GetField(name).SetValue(o, value);
    }
}
