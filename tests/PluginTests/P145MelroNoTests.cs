using System;
using System.Drawing;
using System.IO;
using Microsoft.Win32;
using PaintDotNet;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P145MelroNoTests
    {
        [Fact]
        public void ExportSelectionSavesTheSelectionOnceAsPngAndTheImageStays()
        {
            // A 5x33 selection of an 8x40 picture is three bands; the first exports it, the later ones return at once,
            // so the save dialog is answered once. It opens in the folder the last export used: a new empty one here
            // (Mono's save dialog can deadlock when answered while it makes thumbnails of the pictures it lists).
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey("MellaTia")) key.SetValue("ExportSelectionPath", dir);
                Surface src = TestHost.Gradient(8, 40);
                Surface dst = TestHost.AnswerSaveDialog(Path.Combine(dir, "selection.png"), () =>
                    TestHost.Run("TR's Export Selection", src, new Rectangle(1, 2, 5, 33), ColorBgra.Black, ColorBgra.White));
                Surface png = EffectHost.LoadImage(Path.Combine(dir, "selection.png"));
                Assert.Equal(new Size(5, 33), png.Size);
                for (int y = 0; y < 33; y++)
                    for (int x = 0; x < 5; x++) Assert.Equal(src[x + 1, y + 2], png[x, y]);
                for (int y = 0; y < 40; y++)
                    for (int x = 0; x < 8; x++) Assert.Equal(src[x, y], dst[x, y]);
            }
            finally { Directory.Delete(dir, true); }
        }
    }
}
