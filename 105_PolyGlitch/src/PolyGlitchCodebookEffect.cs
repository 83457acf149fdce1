/*
 * Registers a Paint.NET effect with no settings that scrambles pixel colours by AES-encrypting the
 * raw source pixel bytes in ECB mode under a freshly generated key. OnRender passes each region of
 * interest to Render. Render copies the encrypted bytes for that rectangle into the destination,
 * then restores the source alpha so that only colour channels change. ECB encrypts each 16-byte
 * block on its own, so identical runs of source pixels give identical output blocks, and the
 * picture's large-scale structure stays visible.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using PolyGlitch.Effects.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using PropertyNames = PaintDotNet.IndirectUI.ControlInfoPropertyNames;
using PolyGlitch.Effects;

namespace PolyGlitch
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Codebook")]
    public class PolyGlitchCodebookEffect : PropertyBasedEffect
    {
        #region EffectBoilerplate
        public static Image StaticIcon { get { return Resources.icon_codebook; } }
        public static string StaticName { get { return "Codebook"; } }
        public static string SubmenuName { get { return "PolyGlitch"; } }
        public PolyGlitchCodebookEffect() : base(StaticName, StaticIcon, SubmenuName, EffectFlags.None) { }
        #endregion

        #region Property Boilerplate
        /// <summary>
        /// The property list is empty, so the effect has no user-adjustable settings.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            return new PropertyCollection(props);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[PropertyNames.WindowTitle].Value = "Codebook";
            base.OnCustomizeConfigUIWindowProperties(props);
        }
        #endregion

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            //Guard
            if (length == 0) { return; }

            // Handles only the rectangles from startIndex to startIndex + length - 1 of the rois
            // array passed in.
            for (int i = startIndex; i < startIndex + length; i++)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Encrypts the whole source surface on every call, but writes it and restores alpha only inside rect.
        /// </summary>
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Modulation is accomplished through encryption of the source pixel bytes.
            // The alpha channel of the source is then restored within the rectangle.
            using (Aes aes = Aes.Create())
            {
                // A new 128-bit key is generated on every Render call, so each rectangle is
                // scrambled under its own key.
                aes.KeySize = 128;
                aes.Mode = CipherMode.ECB;
                aes.GenerateKey();

                byte[] encrypted = null;

                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    // Height times Stride covers every row, including any bytes past the last
                    // pixel, because Stride is the row length in bytes.
                    int numBytes = src.Size.Height * src.Stride;
                    byte[] Ins = new byte[numBytes];
                    Marshal.Copy(src.Scan0.Pointer, Ins, 0, numBytes);

                    using (var msIn = new MemoryStream(Ins))
                    using (var csEncrypt = new CryptoStream(msIn, encryptor, CryptoStreamMode.Read))
                    using (var msOut = new MemoryStream())
                    {
                        // Aes.Create defaults to PKCS7 padding, so the output is a multiple of 16
                        // bytes and at least numBytes long. The copies below read only offsets
                        // inside the first numBytes.
                        csEncrypt.CopyTo(msOut);
                        encrypted = msOut.ToArray();
                    }
                }


                // Only the bytes inside rect are written, so other tiles of the destination are left alone.
                for (int y = rect.Top; y < rect.Bottom; ++y)
                {
                    // The encrypted buffer mirrors the source layout, so its offset uses the
                    // source stride; the destination offset uses its own stride.
                    int srcOffset = y * src.Stride + rect.Left * ColorBgra.SizeOf;
                    int dstOffset = y * dst.Stride + rect.Left * ColorBgra.SizeOf;
                    Marshal.Copy(encrypted, srcOffset, IntPtr.Add(dst.Scan0.Pointer, dstOffset), rect.Width * ColorBgra.SizeOf);
                }


            }

            // dst now holds encrypted bytes in every channel, alpha included. This pass rebuilds
            // each pixel from the encrypted R, G and B plus the original source alpha. A cancel
            // between rows leaves later rows with encrypted alpha.
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                if (IsCancelRequested) { return; }
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                        dst[x, y] = new ColorBgra() { A = src[x, y].A, R = dst[x, y].R, G = dst[x, y].G, B = dst[x, y].B };
                }
            }
        }
    }
}
