using System.Threading;
using System.Windows.Forms;
using PaintDotNet;
using PdnHost;
using Xunit;

namespace PluginTests
{
    /// <summary>Tests that put an image on the clipboard run one after another.</summary>
    [CollectionDefinition("Clipboard", DisableParallelization = true)]
    public class ClipboardCollection { }

    [Collection("Clipboard")]
    public class P030ClipWarpTests
    {
        // Grey 10x: the tone falls to the left, so each pixel samples the clipboard image further right.
        private static Surface Source() => TestHost.Image(20, 20, (x, y) => ColorBgra.FromBgr((byte)(10 * x), (byte)(10 * x), (byte)(10 * x)));
        private static Surface Clip() => TestHost.Image(20, 20, (x, y) => ColorBgra.FromBgr(50, (byte)(12 * y), (byte)(12 * x)));

        private static void ClearClipboard()
        {
            Thread t = new Thread(Clipboard.Clear);
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
        }

        [Fact]
        public void WithoutAClipboardImageTheSourceIsCopied()
        {
            ClearClipboard();
            Surface src = Source();
            Assert.Equal(src[5, 5], TestHost.Run("Clipwarp", src)[5, 5]);
        }

        [Fact]
        public void ClipboardImageIsWarpedByTheToneGradient()
        {
            EffectHost.CopyToClipboard(Clip());
            Surface dst = TestHost.Run("Clipwarp", Source());
            // Shift 0.0392 * 100 * (1 - 0.196) * 2 = 6.3 px: 0.7 of column 11 and 0.3 of column 12.
            Assert.Equal(ColorBgra.FromBgr(50, 60, 135), dst[5, 5]);
            Assert.Equal(ColorBgra.FromBgr(50, 0, 60), dst[5, 0]); // the top row has no gradient
        }

        [Fact]
        public void ClampHoldsSamplesAtTheFarEdge()
        {
            EffectHost.CopyToClipboard(Clip());
            Surface dst = TestHost.Run("Clipwarp", Source(), "EdgeBehaviour=Clamp", "OverallDisplacement=1000");
            Assert.Equal(ColorBgra.FromBgr(50, 60, 228), dst[5, 5]);
            Assert.Equal(ColorBgra.FromBgr(50, 60, 228), dst[8, 5]);
        }
    }
}
