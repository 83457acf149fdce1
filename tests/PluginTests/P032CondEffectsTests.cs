/*
 * Tests run the "Conditional Effects" effect through TestHost on a three-pixel strip and check
 * which pixels a hue or RGB range picks and what the listed adjustments do to them. The dialog
 * tests set values on a clone of the dialog's token, assign a further clone back, call
 * FinishTokenUpdate and then compare the fields by reflection.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P032CondEffectsTests
    {
        /// <summary>
        /// FromBgr takes blue first, so the pixels are red (hue 0), blue (hue 240) and an orange of
        /// red 200, green 100, blue 50.
        /// </summary>
        private static readonly Surface Src = TestHost.Image(3, 1, (x, y) =>
            x == 0 ? ColorBgra.FromBgr(0, 0, 255) : x == 1 ? ColorBgra.FromBgr(255, 0, 0) : ColorBgra.FromBgr(50, 100, 200));

        [Fact]
        public void WrappedHueRangeAppliesAdjustmentsInOrder()
        {
            // Hue 300..130 wraps through 0: red (0) passes, blue (240) does not, orange (20) passes.
            Surface dst = TestHost.Run("Conditional Effects", Src, "mode=HSV", "LHueRange=300", "UHueRange=130", "adj1=Invert", "adj2=RGB -> GBR");
            // Orange inverts to red 55, green 155, blue 205, and the channel map moves green into
            // red, blue into green and red into blue, giving 155, 205, 55.
            Assert.Equal(ColorBgra.FromBgr(0, 255, 255), dst[0, 0]);
            Assert.Equal(Src[1, 0], dst[1, 0]);
            Assert.Equal(ColorBgra.FromBgr(55, 205, 155), dst[2, 0]);
        }

        [Fact]
        public void RgbRangeSelectsAndUseCondOffAppliesEverywhere()
        {
            Surface dst = TestHost.Run("Conditional Effects", Src, "mode=RGB", "LRed=150", "URed=255", "adj1=Red only, greyscaled");
            // Blue has red 0, outside 150..255, so it stays as it was; the greys 76 and 59 come
            // from red 255 and 200, each close to 0.3 of it, cut down.
            Assert.Equal(ColorBgra.FromBgr(76, 76, 76), dst[0, 0]);
            Assert.Equal(Src[1, 0], dst[1, 0]);
            Assert.Equal(ColorBgra.FromBgr(59, 59, 59), dst[2, 0]);

            // With UseCond false, sepia reaches the blue pixel too, though the red range leaves it
            // out.
            dst = TestHost.Run("Conditional Effects", Src, "mode=RGB", "LRed=150", "URed=255", "UseCond=false", "adj1=Sepia");
            Assert.Equal(ColorBgra.FromBgr(33, 43, 48), dst[1, 0]);
        }

        [Fact]
        public void DialogGivesTheTokenBack()
        {
            // The values include LRed above URed and a hue range that wraps past 0; the dialog
            // must hand them back just as set.
            string[] values = { "mode=RGB", "LRed=200", "URed=50", "LGreen=7", "UBlue=99", "LHueRange=300", "UHueRange=30",
                "USatRange=40", "LValueRange=10", "adj1=Sepia", "adj3=Invert Hue", "adj6=RGB -> BBB" };
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect("Conditional Effects").CreateConfigDialog())
            {
                EffectConfigToken token = (EffectConfigToken)dialog.EffectToken.Clone();
                foreach (string v in values) EffectHost.SetValue(token, v.Split('=')[0], v.Split('=')[1]);
                dialog.EffectToken = (EffectConfigToken)token.Clone();
                dialog.FinishTokenUpdate();
                // Every public field is compared, and a field still null on the token is expected
                // back from the dialog as an empty string.
                foreach (var f in token.GetType().GetFields())
                    Assert.Equal(f.GetValue(token) ?? "", f.GetValue(dialog.EffectToken));
            }
        }

        [Fact]
        public void DialogKeepsConditionsOffFromTheToken()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect("Conditional Effects").CreateConfigDialog())
            {
                EffectConfigToken token = (EffectConfigToken)dialog.EffectToken.Clone();
                EffectHost.SetValue(token, "UseCond", "false");
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                Assert.False((bool)token.GetType().GetField("UseCond").GetValue(dialog.EffectToken));
            }
        }
    }
}
