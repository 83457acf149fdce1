using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P111TaltarioTests
    {
        private static Type PartType(string name) => TestHost.Loader.CreateEffect("CreaLogoV1").GetType().Assembly.GetType("Taltario." + name);

        private static object Annotater(string text, params (string, object)[] values)
        {
            object a = Activator.CreateInstance(PartType("gAnnotater"));
            Set(a, "Text", text);
            Set(a, "Font", new Font(FontFamily.GenericSansSerif, 15f));
            Set(a, "Location", new PointF(5f, 5f));
            foreach (var (name, value) in values) Set(a, name, value);
            return a;
        }

        private static void Set(object o, string name, object value)
        {
            var p = o.GetType().GetProperty(name);
            p.SetValue(o, value is int i && p.PropertyType.IsEnum ? Enum.ToObject(p.PropertyType, i) : value);
        }

        private static RectangleF Bounds(object a)
        {
            using (var path = (GraphicsPath)a.GetType().GetMethod("GetPath").Invoke(a, null)) return path.GetBounds();
        }

        [Fact]
        public void SaveDrawsFinalImageOverClearedLayer()
        {
            var final = new Bitmap(2, 1);
            final.SetPixel(0, 0, Color.Red);
            PartType("CaptureImage").GetField("ImageFinal").SetValue(null, final);
            Surface src = TestHost.Gradient(3, 2);
            Surface dst = TestHost.Run("CreaLogoV1", src, "Save=true");
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 255), dst[0, 0]);
            Assert.Equal(0, dst[1, 0].A);
            Assert.Equal(0, dst[2, 1].A);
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
                dialog.FinishTokenUpdate();
                Assert.Equal(false, dialog.EffectToken.GetType().GetProperty("Save").GetValue(dialog.EffectToken));
            }
        }

        [Fact]
        public void ArchWarpLiftsTheMiddleAndKeepsTheEnds()
        {
            RectangleF flat = Bounds(Annotater("\u2588"));
            RectangleF arch = Bounds(Annotater("\u2588", ("TextType", 5), ("WarpType", 0), ("WarpStrength", 100)));
            Assert.Equal(flat.Bottom, arch.Bottom, 1);
            Assert.InRange(flat.Top - arch.Top, 0.95f * flat.Height, flat.Height);
        }

        [Fact]
        public void GradientFillRunsFromFirstToLastStop()
        {
            object a = Annotater("\u2588", ("QuelEffet", 2), ("LeCompte", 2), ("SensDegrades", 0));
            a.GetType().GetMethod("set__mescoules").Invoke(a, new object[] { 0, Color.Red });
            a.GetType().GetMethod("set__mescoules").Invoke(a, new object[] { 1, Color.Blue });
            Rectangle b = Rectangle.Round(Bounds(a));
            using (var bmp = new Bitmap(40, 40))
            {
                using (Graphics g = Graphics.FromImage(bmp)) a.GetType().GetMethod("Draw").Invoke(a, new object[] { g });
                Color left = bmp.GetPixel(b.Left + 1, b.Top + b.Height / 2), right = bmp.GetPixel(b.Right - 2, b.Top + b.Height / 2);
                Assert.True(left.R > 200 && left.B < 60, left.ToString());
                Assert.True(right.B > 200 && right.R < 60, right.ToString());
                Assert.Equal(0, bmp.GetPixel(b.Right + 2, b.Top + b.Height / 2).A);
            }
        }
    }
}
