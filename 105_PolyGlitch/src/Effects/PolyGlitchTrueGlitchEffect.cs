/*
 * Glitches the image by saving the entire source surface as a JPEG in memory, XORing a sparse,
 * fixed set of bytes in that encoded data, and decoding the damaged stream back into the
 * destination. There are no settings and no randomness, so the same source always produces the
 * same altered bytes. The effect is flagged SingleThreaded, and each render call encodes and
 * writes the whole image rather than only the region it was given.
 */
using PolyGlitch.ColourSpaces;
using PolyGlitch.Effects.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;
using PaintDotNet.Rendering;

namespace PolyGlitch.Effects
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "True Glitch")]
    public class PolyGlitchTrueGlitchEffect : PropertyBasedEffect
    {
        public static Image StaticIcon
        {
            get
            {
                return null;
            }
        }
        public static string StaticName
        {
            get
            {
                return "True Glitch";
            }
        }

        public static string SubmenuName
        {
            get
            {
                return "PolyGlitch";
            }
        }
        public PolyGlitchTrueGlitchEffect()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.SingleThreaded)
        {
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>
              {
            };

            return new PropertyCollection(props);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {

            props[ControlInfoPropertyNames.WindowTitle].Value = "True Glitch";


            base.OnCustomizeConfigUIWindowProperties(props);
        }
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {

            if (length == 0) return;

            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {


            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            Rectangle selection = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            int centerX = (((selection.Right - selection.Left) / 2));
            int centerX2 = selection.Left;
            int centerY = (((selection.Bottom - selection.Top) / 2));
            int centerY2 = selection.Top;
            // The source surface is wrapped as a GDI+ bitmap so it can be handed to the JPEG
            // encoder.
            using (Bitmap bmp = src.CreateAliasedBitmap())
            {
                byte[] data;
                using (MemoryStream stream = new MemoryStream())
                {
                    bmp.Save(stream, ImageFormat.Jpeg);
                    data = stream.ToArray();
                }
                // Only bytes past index 400 whose index is a multiple of 2000 are changed, and
                // each is XORed with its index mod 256. Byte 2000 is XORed with 208, byte 4000
                // with 160, and the leading bytes are left untouched.
                for (int i = 0; i < data.Length; ++i)
                {
                    if (i > 400)
                    {
                        if (i % 2000 == 0)
                        {
                            data[i] = (byte)((data[i]) ^ (i % 256));
                        }
                    }
                }

                using (MemoryStream stream2 = new MemoryStream(data))
                {
                    // The decoded bitmap is copied onto dst only after decoding succeeds. If the
                    // altered bytes cannot be decoded, FromStream throws before dst is touched.
                    using (Bitmap bmp2 = (Bitmap)System.Drawing.Bitmap.FromStream(stream2))
                    {
                        dst.CopyFromGdipBitmap(bmp2, true);
                    }
                }
            }
        }

    }
}
