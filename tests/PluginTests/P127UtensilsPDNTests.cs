/*
 * Tests the texture merger, which reads heights from the 24 colour bits of the layer and of a PNG
 * image on the clipboard, combines them by the chosen merge method, and enables controls by rule.
 * PutOnClipboard saves the image as a PNG and sets it from a new single-threaded apartment thread,
 * as Windows Forms clipboard calls require. It joins that thread, so the data is in place before
 * the effect runs.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using Xunit;

namespace PluginTests
{
    public class P127UtensilsPDNTests
    {
        // Heights are the 24 colour bits: the window's are x + 256y, the clipboard's 0x01000A everywhere.
        private static Surface Window() => TestHost.Image(4, 3, (x, y) => ColorBgra.FromBgra((byte)x, (byte)y, 0, 255));

        private static void PutOnClipboard(Surface image)
        {
            MemoryStream png = new MemoryStream();
            image.CreateAliasedBitmap().Save(png, ImageFormat.Png);
            // Passing true asks the clipboard to keep the data after this thread exits.
            Thread t = new Thread(() => { DataObject d = new DataObject(); d.SetData("PNG", false, png); Clipboard.SetDataObject(d, true); });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
        }

        [Fact]
        public void AddMergesClipboardHeightsIntoWindowHeights()
        {
            PutOnClipboard(TestHost.Image(4, 3, (x, y) => ColorBgra.FromBgra(10, 0, 1, 255)));
            Surface dst = TestHost.Run("Texture Merger", Window());
            // At (3,2) the window's height is 3 + 256 * 2 = 0x203 and the clipboard's is 0x01000A;
            // their sum, 0x01020D, is red 1, green 2, blue 13.
            Assert.Equal(ColorBgra.FromBgra(13, 2, 1, 255), dst[3, 2]);
            // Maximum (merge method 3) keeps the higher clipboard height.
            Assert.Equal(ColorBgra.FromBgra(10, 0, 1, 255), TestHost.Run("Texture Merger", Window(), "12=3")[3, 2]);
        }

        [Fact]
        public void AddPastTheTopOfTheRangeKeepsTheTopHeightAndAlpha()
        {
            PutOnClipboard(TestHost.Image(4, 3, (x, y) => ColorBgra.FromBgra(0, 1, 0, 255)));
            Surface dst = TestHost.Run("Texture Merger", TestHost.Image(4, 3, (x, y) => ColorBgra.FromBgra(240, 255, 255, 255)));
            Assert.Equal(ColorBgra.White, dst[1, 1]); // 0xFFFFF0 + 0x100 clamps to 0xFFFFFF, opaque
        }

        [Fact]
        public void ControlRulesFollowCheckBoxAndListValues()
        {
            // Properties are named by control ID: 23 Antialias, 24 its quality, 12 merge method, 5 mapping method.
            PropertyCollection props = ((PropertyBasedEffect)TestHost.Loader.CreateEffect("Texture Merger")).CreatePropertyCollection();
            Assert.True(props["24"].ReadOnly);
            // Turning Antialias (23) on makes its quality (24) editable, and merge method 7 makes
            // the mapping method (5) read-only.
            props["23"].Value = true;
            Assert.False(props["24"].ReadOnly);
            Assert.False(props["5"].ReadOnly);
            props["12"].Value = 7;
            Assert.True(props["5"].ReadOnly);
        }
    }
}
