/*
 * Runs ClipDisplace on a 20x20 vertical grey ramp, with the clipboard first cleared or set through
 * the host's copy call to a flat 4x4 white, red or transparent image. The clipboard tone sets how
 * far each pixel moves. Other settings add shading, choose the alpha source and reflect instead of
 * clamp at the edges. The Clipboard collection keeps these tests from running in parallel with the
 * other clipboard tests.
 */
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using PaintDotNet;
using PdnHost;
using Xunit;

namespace PluginTests
{
    [Collection("Clipboard")]
    public class P029ClipDisplaceTests
    {
        // Grey 10y; a displacement of 50% of 20 px moves a full tone step (765 from the neutral 383) by 10 px upwards.
        private static Surface Source() => TestHost.Image(20, 20, (x, y) => ColorBgra.FromBgr((byte)(10 * y), (byte)(10 * y), (byte)(10 * y)));
        private static Surface Flat(ColorBgra c) => TestHost.Image(4, 4, (x, y) => c);
        private static ColorBgra Grey(int v) => ColorBgra.FromBgr((byte)v, (byte)v, (byte)v);

        [Fact]
        public void WithoutAClipboardImageTheLayerIsDisplacedByItsOwnTones()
        {
            // Clipboard calls need a single-threaded apartment, so the clearing runs on its own
            // STA thread and is joined before the effect runs.
            Thread t = new Thread(Clipboard.Clear);
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
            Surface dst = TestHost.Run("ClipDisplace", Source(), "Amount1=50");
            Assert.Equal(Grey(141), dst[3, 15]); // tone 450: 0.88 px up
            Assert.Equal(Grey(80), dst[3, 5]);   // tone 150: 3.05 px down
        }

        [Fact]
        public void WhiteClipboardShiftsUpClampedOrReflectedAtTheEdge()
        {
            EffectHost.CopyToClipboard(Flat(ColorBgra.White));
            Surface dst = TestHost.Run("ClipDisplace", Source(), "Amount1=50");
            // With white on the clipboard each pixel shows the row 5 above it: rows 10 and 15 get
            // greys 50 and 100. Row 2 reaches row -3, so it gets row 0 when clamped and row 3 when
            // reflected.
            Assert.Equal(Grey(50), dst[3, 10]);
            Assert.Equal(Grey(100), dst[3, 15]);
            Assert.Equal(Grey(0), dst[3, 2]);
            Assert.Equal(Grey(30), TestHost.Run("ClipDisplace", Source(), "Amount1=50", "Amount8=true")[3, 2]);
        }

        [Fact]
        public void ShadingBlendsTheClipboardToneAndNegativeSwapsLayers()
        {
            EffectHost.CopyToClipboard(Flat(ColorBgra.Red));
            // At shading 100 the red clipboard tone fully covers the displaced pixel.
            Assert.Equal(ColorBgra.Red, TestHost.Run("ClipDisplace", Source(), "Amount5=Amount5Option1", "Amount6=100")[3, 10]);
            // Swapped: the displaced grey 102 at 60% over the opaque red.
            Assert.Equal(ColorBgra.FromBgr(61, 61, 163), TestHost.Run("ClipDisplace", Source(), "Amount5=Amount5Option1", "Amount6=-60")[3, 10]);
        }

        [Fact]
        public void TransparentClipboardPixelsDoNotMoveAndCanGiveTheAlpha()
        {
            EffectHost.CopyToClipboard(Flat(ColorBgra.TransparentBlack));
            Surface dst = TestHost.Run("ClipDisplace", Source(), "Amount1=50", "Amount7=Amount7Option7");
            Assert.Equal(ColorBgra.FromBgra(100, 100, 100, 0), dst[3, 10]);
        }

        [Fact]
        public void ReflectFoldsAtTheCanvasEdgesNotAtTheSelectionSize()
        {
            // Bottom half selected: white moves 5 px up, so (3,15) samples row 10, inside the canvas.
            EffectHost.CopyToClipboard(Flat(ColorBgra.White));
            Surface dst = TestHost.Run("ClipDisplace", Source(), new Rectangle(0, 10, 20, 10), ColorBgra.Black, ColorBgra.White, "Amount1=50", "Amount8=true");
            Assert.Equal(Grey(100), dst[3, 15]);
        }
    }
}
