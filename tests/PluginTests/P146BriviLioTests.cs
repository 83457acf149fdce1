/*
 * Tests for the Filaments effect, loaded by name and rendered through EffectHost. Straight builds
 * a token whose fixed settings make the filaments run along one row, and SetNodes replaces its
 * Epicenter points through reflection; the tests then check the colours on and off that row, a
 * blend mode, recolouring when a render does not reset, and how an older pass stops. PassClass
 * reaches static pass state in the plugin's assembly. That state is shared by every test, so the
 * one that changes LastPass puts it back to 0 in a finally block.
 */
using System;
using System.Drawing;
using System.Linq;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P146BriviLioTests
    {
        /// <summary>
        /// FromBgra takes blue first, so 0,255,255 is opaque yellow: the filament end colour the
        /// tests expect. Black is the base colour.
        /// </summary>
        private static readonly ColorBgra Yellow = ColorBgra.FromBgra(0, 255, 255, 255);
        private static readonly ColorBgra Black = ColorBgra.FromBgra(0, 0, 0, 255);

        // Straight filaments: three nodes on row 10.5 of a 40x20 image, no diffusion, one curvature, no fragments.
        private static EffectConfigToken Straight(Effect effect, Surface src, params string[] values)
        {
            // The environment is a source with no selection, black primary and white secondary,
            // and it is set before the default token is made.
            EffectHost.SetEnvironment(effect, src, null, ColorBgra.Black, ColorBgra.White);
            EffectConfigToken token = EffectHost.CreateDefaultToken(effect);
            // Fixed settings come first and the caller's values after, so a caller's key overrides
            // a default because SetValue runs in that order; each string is split at '=' into a
            // field name and a value.
            foreach (string a in new[] { "Spread=0", "Variations=0.5", "Variations2=1", "Fragment=0", "Looped=false", "FilCount=20", "Intensity=500" }.Concat(values))
                EffectHost.SetValue(token, a.Split('=')[0], a.Split('=')[1]);
            // 0.525 of the 20-pixel height is row 10.5, and x 0.1, 0.5 and 0.9 of 40 are 4, 20 and
            // 36.
            SetNodes(token, 0.525f);
            return token;
        }

        /// <summary>
        /// Epicenter is a public field, not a property, so GetField is used, and the whole
        /// three-point array is replaced.
        /// </summary>
        private static void SetNodes(EffectConfigToken token, float y) =>
            token.GetType().GetField("Epicenter").SetValue(token, new[] { new PointF(0.1f, y), new PointF(0.5f, y), new PointF(0.9f, y) });

        /// <summary>
        /// The type is looked up each time the property is read; First throws if no assembly with
        /// that name is loaded.
        /// </summary>
        private static Type PassClass => TestHost.Loader.Assemblies.First(a => a.GetName().Name == "079_MarkupRenderer").GetType("RalveLia.passClass");

        [Fact]
        public void FilamentsReachTheEndColourOnTheBaseColour()
        {
            Surface src = TestHost.Gradient(40, 20);
            Effect effect = TestHost.Loader.CreateEffect("Filaments");
            Surface dst = EffectHost.Render(effect, Straight(effect, src), src);
            Assert.Equal(Yellow, dst[20, 10]);
            // Row 5 lies off the filament row, and x 2 lies left of the first node at x 4, so both
            // keep the base colour.
            Assert.Equal(Black, dst[20, 5]);
            Assert.Equal(Black, dst[2, 10]);
        }

        [Fact]
        public void ScreenLeavesTheImageWhereNoFilamentRuns()
        {
            Surface src = TestHost.Gradient(40, 20);
            Effect effect = TestHost.Loader.CreateEffect("Filaments");
            Surface dst = EffectHost.Render(effect, Straight(effect, src, "BlendIndex=12"), src);
            Assert.Equal(src[20, 5], dst[20, 5]);
            // Screen with a channel of 255 gives 255, and with 0 gives the other layer unchanged:
            // over yellow, blue comes from the source and green and red become 255.
            Assert.Equal(ColorBgra.FromBgra(src[20, 10].B, 255, 255, 255), dst[20, 10]);
        }

        [Fact]
        public void WithoutResetOrAfterStopTheLastFilamentsAreRecoloured()
        {
            Surface src = TestHost.Gradient(40, 20);
            Effect effect = TestHost.Loader.CreateEffect("Filaments");
            // This first render leaves the filaments that the next two renders are compared with.
            EffectHost.Render(effect, Straight(effect, src), src);
            EffectConfigToken moved = Straight(effect, src, "reset=false", "EColor=#0000FF");
            SetNodes(moved, 0.25f);
            Surface dst = EffectHost.Render(effect, moved, src);
            // The nodes moved to row 5, yet row 10 turns blue (255,0,0 in BGRA) and row 5 stays
            // black, so the old filaments are recoloured rather than redrawn.
            Assert.Equal(ColorBgra.FromBgra(255, 0, 0, 255), dst[20, 10]);
            Assert.Equal(Black, dst[20, 5]);
            EffectConfigToken stopped = Straight(effect, src, "Stop=0", "reset=true");
            SetNodes(stopped, 0.25f);
            Assert.Equal(Yellow, EffectHost.Render(effect, stopped, src)[20, 10]);
        }

        [Fact]
        public void ANewerPassEndsTheRenderAndTheProgressIsFull()
        {
            Surface src = TestHost.Gradient(40, 20);
            Effect effect = TestHost.Loader.CreateEffect("Filaments");
            // LastPass 6 is newer than this render's Stop 5, and the test expects black on the
            // filament row, progress at 100 and Block cleared.
            PassClass.GetProperty("LastPass").SetValue(null, 6);
            try
            {
                Surface dst = EffectHost.Render(effect, Straight(effect, src, "Stop=5"), src);
                Assert.Equal(Black, dst[20, 10]);
                // The literal is a long because the boxed value is compared with Equals, which
                // fails between a long and an int.
                Assert.Equal(100L, PassClass.GetProperty("ThreadID").GetValue(null));
                Assert.Equal(false, PassClass.GetProperty("Block").GetValue(null));
            }
            finally { PassClass.GetProperty("LastPass").SetValue(null, 0); }
        }

        [Fact]
        public void DialogGivesItsTokenBack()
        {
            Effect effect = TestHost.Loader.CreateEffect("Filaments");
            EffectHost.SetEnvironment(effect, TestHost.Gradient(), null, ColorBgra.Black, ColorBgra.White);
            using (EffectConfigDialog dialog = effect.CreateConfigDialog())
            {
                dialog.Effect = effect;
                EffectConfigToken token = (EffectConfigToken)dialog.EffectToken.Clone();
                foreach (string a in new[] { "FilCount=1234", "BlendIndex=12", "Thickness=2", "Looped=false", "Intensity=2000", "Diffusion=25", "SColor=#102030" })
                    EffectHost.SetValue(token, a.Split('=')[0], a.Split('=')[1]);
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                token = dialog.EffectToken;
                object Field(string name) => token.GetType().GetField(name).GetValue(token);
                Assert.Equal(1234, Field("FilCount"));
                Assert.Equal(12, Field("BlendIndex"));
                Assert.Equal(2, Field("Thickness"));
                Assert.Equal(false, Field("Looped"));
                Assert.Equal(2000, Field("Intensity"));
                Assert.Equal(25, Field("Diffusion"));
                Assert.Equal(Color.FromArgb(0x10, 0x20, 0x30).ToArgb(), ((Color)Field("SColor")).ToArgb());
                // Stop comes back as the current static LastPass, not a value set on the token.
                Assert.Equal(PassClass.GetProperty("LastPass").GetValue(null), Field("Stop"));
            }
        }
    }
}
