using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    // The export itself goes through a SaveFileDialog, which an unattended test can't answer.
    public class P145MelroNoTests
    {
        [Fact]
        public void OnceCancelIsSignalledNoTileExportsAndTheImageStays()
        {
            // The first tile signals cancel before it shows the dialog; every later tile then
            // returns at once, so the dialog comes up once per run.
            Surface src = TestHost.Gradient();
            Effect effect = TestHost.Loader.CreateEffect("TR's Export Selection");
            EffectHost.SetEnvironment(effect, src, null, ColorBgra.Black, ColorBgra.White);
            effect.IsCancelRequested = true;
            Surface dst = EffectHost.Render(effect, EffectHost.CreateDefaultToken(effect), src);
            for (int i = 0; i < 64; i++) Assert.Equal(src[i % 8, i / 8], dst[i % 8, i / 8]);
        }
    }
}
