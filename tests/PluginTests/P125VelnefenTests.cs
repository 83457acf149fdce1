using System;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P125VelnefenTests
    {
        private static readonly RectangleF Box = new RectangleF(2, 2, 4, 4);

        // Renders with the dialog's default token, its text tool reset (the dialog restores the last
        // settings) and given the values; " " draws no glyph.
        private static Surface Render(Surface src, bool render, bool watermark, params object[] tool)
        {
            Effect effect = TestHost.Loader.CreateEffect("Text Pro");
            EffectHost.SetEnvironment(effect, src, null, ColorBgra.Black, ColorBgra.White);
            EffectConfigToken token = EffectHost.CreateDefaultToken(effect);
            object textTool = Get(token, "textTool");
            textTool.GetType().GetMethod("Init").Invoke(textTool, null);
            Set(textTool, "Text", " ");
            for (int i = 0; i < tool.Length; i += 2) Set(textTool, (string)tool[i], tool[i + 1]);
            Set(token, "Render", render);
            Set(token, "Watermark", watermark);
            Set(token, "TextRect", Box);
            return EffectHost.Render(effect, token, src);
        }

        [Fact]
        public void OpaqueTextReplacesColourInsideTheBoxOnly()
        {
            Surface src = TestHost.Gradient();
            Surface dst = Render(src, true, false, "Background", true, "BackgroundColor", Color.FromArgb(200, 10, 0));
            Assert.Equal(ColorBgra.FromBgra(0, 10, 200, 255), dst[3, 3]);
            Assert.Equal(src[1, 1], dst[1, 1]);
            Assert.Equal(src[6, 6], dst[6, 6]);
        }

        [Fact]
        public void HalfOpacityBlendsByTextAlpha()
        {
            Surface src = TestHost.Gradient();
            ColorBgra d = Render(src, true, false, "Background", true, "BackgroundColor", Color.FromArgb(200, 10, 0), "Opacity", 50)[3, 3];
            Assert.InRange(d.R, (127.5 * src[3, 3].R + 127.5 * 200) / 255 - 1, (127.5 * src[3, 3].R + 127.5 * 200) / 255 + 1);
            Assert.InRange(d.G, (127.5 * src[3, 3].G + 127.5 * 10) / 255 - 1, (127.5 * src[3, 3].G + 127.5 * 10) / 255 + 1);
            Assert.Equal(255, d.A);
        }

        [Fact]
        public void NothingIsDrawnUntilOkSetsRender()
        {
            Surface src = TestHost.Gradient();
            Surface dst = Render(src, false, true, "Background", true);
            Assert.Equal(src[3, 3], dst[3, 3]);
            Assert.Equal(src[0, 0], dst[0, 0]);
        }

        [Fact]
        public void UnregisteredDialogKeepsTheWatermark()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect("Text Pro").CreateConfigDialog())
                Assert.Equal(0, (int)Get(dialog, "regCode"));
            Surface white = TestHost.Image(64, 32, (x, y) => ColorBgra.White);
            Surface marked = Render(white, true, true);
            Surface plain = Render(white, true, false);
            bool any = false;
            for (int y = 0; y < 32; y++)
                for (int x = 0; x < 64; x++)
                {
                    any |= marked[x, y] != ColorBgra.White;
                    Assert.Equal(ColorBgra.White, plain[x, y]);
                }
            Assert.True(any);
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
                string saved = (string)tool.GetType().GetMethod("Save").Invoke(tool, null);
                object copy = Activator.CreateInstance(tool.GetType());
                copy.GetType().GetMethod("Open", new[] { typeof(string) }).Invoke(copy, new object[] { saved });
                Assert.Equal(saved, copy.GetType().GetMethod("Save").Invoke(copy, null));
                Assert.Equal(true, Get(copy, "Outline"));
                Assert.Equal(-7, Get(copy, "ShadowX"));
            }
        }

        private static object Get(object o, string name) => o.GetType().GetField(name).GetValue(o);
        private static void Set(object o, string name, object value) => o.GetType().GetField(name).SetValue(o, value);
    }
}
