/*
 * Renders Nebulous on a 9 x 9 black image and checks colours at the centre pixel (4, 4) and the
 * pattern's symmetry. It also reads the help text from the effect's window properties.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using Xunit;

namespace PluginTests
{
    public class P087NebulousTests
    {
        private static Surface Run(params string[] values) => TestHost.Run("Nebulous", TestHost.Image(9, 9, (x, y) => ColorBgra.Black), values);

        [Fact]
        public void CentredPatternStartsAtPhaseZeroAndMirrorsLeftToRight()
        {
            Surface dst = Run();
            // r = 0, angle 0: 128 + 127 sin 0 (written to blue), 128 + 127 cos 0, 128 - 127 sin 0.
            Assert.Equal(ColorBgra.FromBgr(128, 255, 128), dst[4, 4]);
            // Column x is compared with column 8 − x for x from 0 to 3, which is a mirror about
            // the centre column. The next check shows there is no matching mirror from top to
            // bottom.
            for (int y = 0; y < 9; y++)
                for (int x = 0; x < 4; x++) Assert.Equal(dst[8 - x, y], dst[x, y]);
            Assert.NotEqual(dst[0, 0], dst[0, 8]);
        }

        [Fact]
        public void ColourAngleShiftsThePhaseAndGreyLevelsKeepOnlyTheCosine()
        {
            // At 90 degrees blue is 128 + 127 = 255, green 128 + 127 cos 90 = 128, and red 128 −
            // 127 = 1. Grey levels put 128 + 127 cos 0 = 255 into every channel.
            Assert.Equal(ColorBgra.FromBgr(255, 128, 1), Run("ClrAngle=90")[4, 4]);
            Assert.Equal(ColorBgra.FromBgr(255, 255, 255), Run("GrayLvl=true")[4, 4]);
        }

        [Fact]
        public void HelpTextCarriesTheAssemblyDescription()
        {
            PropertyBasedEffect effect = (PropertyBasedEffect)TestHost.Loader.CreateEffect("Nebulous");
            string help = (string)effect.CreateWindowProperties()[ControlInfoPropertyNames.WindowHelpContent].Value;
            Assert.Contains("Procedural swirl texture", help);
        }
    }
}
