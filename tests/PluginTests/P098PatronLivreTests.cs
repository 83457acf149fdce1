using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P098PatronLivreTests
    {
        [Fact]
        public void RenderCopiesTheImageOnceAndStopsTheOtherBands()
        {
            // Without a press of "Sauve Patron" no save dialog opens; the first band copies the selection
            // and signals the host to stop, so the fold scan could only run once.
            Surface src = TestHost.Gradient(8, 8);
            Effect effect = TestHost.Loader.CreateEffect("CalculPatron");
            EffectHost.SetEnvironment(effect, src, new Rectangle(2, 1, 5, 6), ColorBgra.Black, ColorBgra.White);
            Surface dst = EffectHost.Render(effect, EffectHost.CreateDefaultToken(effect), src);
            Assert.True(effect.IsCancelRequested);
            Assert.Equal(src[2, 1], dst[2, 1]);
            Assert.Equal(src[6, 6], dst[6, 6]);
            Assert.Equal(src[0, 7], dst[0, 7]);
        }
    }
}
