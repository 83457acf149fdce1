/*
 * Covers the "What Is It" effect. Rendering is expected to copy the source unchanged. The static
 * FileSignatures.FileFormatFromSignature names a temp file's format from its bytes, and the dialog
 * shows that format in a label. Identify writes the bytes to a temp file, calls the method by
 * reflection and uses its out index to choose among the format's short names.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P162EffectsTests
    {
        [Fact]
        public void RenderLeavesThePictureAsItIs()
        {
            Surface src = TestHost.Gradient(6, 5);
            Surface dst = TestHost.Run("What Is It", src);
            for (int y = 0; y < 5; y++)
                for (int x = 0; x < 6; x++) Assert.Equal(src[x, y], dst[x, y]);
        }

        private static string TempFile(byte[] bytes)
        {
            // GetTempFileName creates the file; every caller deletes it in finally.
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, bytes);
            return path;
        }

        /// <summary>
        /// The head bytes come first, then each char of ascii cast to a byte, so \x escapes become
        /// raw bytes.
        /// </summary>
        private static byte[] Bytes(string ascii, params byte[] head) => head.Concat(ascii.Select(c => (byte)c)).ToArray();

        // The short name of the format the signature finds (the one of the matching pattern), or null.
        private static string Identify(byte[] bytes)
        {
            Type signatures = TestHost.Loader.CreateEffect("What Is It").GetType().Assembly.GetType("Effects.FileSignatures");
            string path = TempFile(bytes);
            try
            {
                // The second slot holds the out index; Invoke writes the method's value back into
                // the array.
                object[] args = { path, 0 };
                object format = signatures.GetMethod("FileFormatFromSignature").Invoke(null, args);
                // No format must come with index -1.
                if (format == null) { Assert.Equal(-1, args[1]); return null; }
                // ShortName is an array, and the out index picks the name of the pattern that
                // matched.
                return ((string[])format.GetType().GetProperty("ShortName").GetValue(format))[(int)args[1]];
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void SignaturesDecideTheFormatNotTheName()
        {
            Assert.Equal("PNG", Identify(Bytes("....", 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A)));
            Assert.Equal("JPEG-Flat", Identify(Bytes("....", 0xFF, 0xD8, 0xFF, 0xDB)));             // second pattern
            Assert.Equal("WebP", Identify(Bytes("RIFF\0\0\0\0WEBPVP8 ")));                          // before plain RIFF
            Assert.Equal("RIFF-Container", Identify(Bytes("RIFF\0\0\0\0AVI LIST")));
            Assert.Equal("ZIP-Container", Identify(Bytes("PK\x03\x04\x14\0\0\0\x08\0")));
            Assert.Equal("TGA-V2", Identify(Bytes("\0\0\x02\0\0\0\0\0TRUEVISION-XFILE.\0")));      // footer read from the end
            // Two bytes match no signature.
            Assert.Null(Identify(Bytes("hi")));
        }

        [Fact]
        public void DialogShowsTheFormatAndGivesTokenBack()
        {
            string path = TempFile(Bytes("GIF89a\x01\0\x01\0"));
            try
            {
                using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect("What Is It").CreateConfigDialog())
                {
                    EffectConfigToken token = dialog.EffectToken;
                    EffectHost.SetValue(token, "FileName", path);
                    dialog.EffectToken = token;
                    dialog.FinishTokenUpdate();
                    // FileName is a public field on the token, read from the token the dialog
                    // returns.
                    Assert.Equal(path, token.GetType().GetField("FileName").GetValue(dialog.EffectToken));
                    // Some label must read "Format: GIF…(.gif)" once the token is applied.
                    Assert.Contains(dialog.Controls.OfType<Label>(), l => l.Text.StartsWith("Format: GIF") && l.Text.EndsWith("(.gif)"));
                }
            }
            finally { File.Delete(path); }
        }
    }
}
