/*
 * Tests for Kestrel's SelfEeZ, which pastes a bitmap read from a fixed temp path. SaveFrame writes
 * a 4x2 BMP there before each test. The tests check pasting at the origin and deleting the file
 * afterwards, stretching to fill the layer, leaving both layer and file alone without Save, that
 * the dialog drops Save, and that no devices are listed without a driver.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P155ElraNixTests
    {
        private const string Name = "Kestrel's SelfEeZ";
        /// <summary>
        /// Every test writes and reads this one path.
        /// </summary>
        private static readonly string Frame = Path.Combine(Path.GetTempPath(), "RalveMex.bmp");
        private static readonly ColorBgra Grey = ColorBgra.FromBgra(128, 128, 128, 255);

        // The frame the webcam would have saved: 4x2, left half red, right half blue.
        private static void SaveFrame()
        {
            // A 24bpp bitmap has no alpha, so the pasted pixels are compared as opaque.
            using (Bitmap b = new Bitmap(4, 2, PixelFormat.Format24bppRgb))
            {
                for (int y = 0; y < 2; y++)
                    for (int x = 0; x < 4; x++) b.SetPixel(x, y, x < 2 ? Color.Red : Color.Blue);
                b.Save(Frame, ImageFormat.Bmp);
            }
        }

        [Fact]
        public void CapturedFrameIsPastedAtTheOriginOnceAndDeleted()
        {
            SaveFrame();
            Surface dst = TestHost.Run(Name, TestHost.Image(8, 6, (x, y) => Grey), "Save=true");
            // BGRA order: (1,1) falls in the red left half and (3,1) in the blue right half; (4,0)
            // and (0,2) lie past the 4x2 frame and stay grey.
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 255), dst[1, 1]);
            Assert.Equal(ColorBgra.FromBgra(255, 0, 0, 255), dst[3, 1]);
            Assert.Equal(Grey, dst[4, 0]);
            Assert.Equal(Grey, dst[0, 2]);
            Assert.False(File.Exists(Frame));
        }

        [Fact]
        public void StretchedFrameFillsTheLayer()
        {
            SaveFrame();
            Surface dst = TestHost.Run(Name, TestHost.Image(8, 6, (x, y) => Grey), "Save=true", "Stretch=true");
            // Stretching 4x2 onto 8x6 doubles x, so x 2 samples source x 1 (red) and x 5 samples
            // 2.5 (blue).
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 255), dst[2, 3]);
            Assert.Equal(ColorBgra.FromBgra(255, 0, 0, 255), dst[5, 3]);
        }

        [Fact]
        public void WithoutACaptureNothingIsDrawnAndTheFrameIsKept()
        {
            SaveFrame();
            Surface dst = TestHost.Run(Name, TestHost.Image(8, 6, (x, y) => Grey));
            Assert.Equal(Grey, dst[1, 1]);
            Assert.True(File.Exists(Frame));
            // The effect kept the file here, so the test deletes it itself.
            File.Delete(Frame);
        }

        [Fact]
        public void DialogKeepsStretchButSaveOnlyComesFromACapture()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect(Name).CreateConfigDialog())
            {
                EffectConfigToken token = (EffectConfigToken)dialog.EffectToken.Clone();
                EffectHost.SetValue(token, "Save", "true");
                EffectHost.SetValue(token, "Stretch", "true");
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                Assert.Equal(true, token.GetType().GetProperty("Stretch").GetValue(dialog.EffectToken));
                // Save was set true but comes back false, while Stretch keeps true.
                Assert.Equal(false, token.GetType().GetProperty("Save").GetValue(dialog.EffectToken));
            }
        }

        [Fact]
        public void WithNoCaptureDriverTheDialogListsNoDevices()
        {
            // The dialog reads the device list through avicap32 when it shows; here there is no driver.
            System.Type selfeez = TestHost.Loader.CreateEffect(Name).GetType().Assembly.GetType("ElraNix.Selfeez");
            // The static method is given IntPtr.Zero as its only argument and must return an empty
            // array.
            Assert.Empty((string[])selfeez.GetMethod("GetVideoDevices").Invoke(null, new object[] { System.IntPtr.Zero }));
        }
    }
}
