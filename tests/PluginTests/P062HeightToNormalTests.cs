/*
 * Builds 6 by 6 height fields with the height in the green channel and runs "Height Field to
 * Normal Map". Flat fields must give blue 255 with red and green 128, and edge pixels must tilt
 * away from a border that counts as high. Mirrored slopes must give red channels that sum to 255,
 * and the dialog must return the Scale it was given.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P062HeightToNormalTests
    {
        private const string Name = "Height Field to Normal Map";

        /// <summary>
        /// g gives each pixel's height, stored as green; alpha defaults to 255.
        /// </summary>
        private static Surface Heights(System.Func<int, int, int> g, byte alpha = 255) => TestHost.Image(6, 6, (x, y) => ColorBgra.FromBgra(0, (byte)g(x, y), 0, alpha));

        [Fact]
        public void AFlatFieldPointsStraightUpAndTheBorderCountsAsHighest()
        {
            Surface s = TestHost.Run(Name, Heights((x, y) => 100, 200));
            // The source alpha of 200 passes through to the normal unchanged.
            Assert.Equal(ColorBgra.FromBgra(255, 128, 128, 200), s[3, 3]);
            Assert.True(s[0, 3].R > 128 && s[0, 3].G == 128); // tilted away from the wall on the left
            Assert.True(s[3, 0].G > 128 && s[3, 0].R == 128); // and from the one above
            // With Scale 0 every height, the border's too, is 0: flat everywhere.
            Assert.Equal(ColorBgra.FromBgra(255, 128, 128, 200), TestHost.Run(Name, Heights((x, y) => 100, 200), "Scale=0")[0, 0]);
        }

        [Fact]
        public void MirroredSlopesGiveMirroredNormals()
        {
            Surface up = TestHost.Run(Name, Heights((x, y) => 10 * x));
            Surface down = TestHost.Run(Name, Heights((x, y) => 10 * (5 - x)));
            Assert.Equal(ColorBgra.FromBgr(222, 128, 42), up[2, 2]);
            // Column 3 of the falling slope mirrors column 2 of the rising one about x = 2.5, so
            // the two reds reflect about 127.5.
            Assert.Equal(255, up[2, 2].R + down[3, 2].R);
            // Blue depends only on the steepness, so it matches between the mirrored slopes.
            Assert.Equal(up[2, 2].B, down[3, 2].B);
        }

        [Fact]
        public void TheDialogGivesBackTheScaleItWasGiven()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect(Name).CreateConfigDialog())
            {
                EffectConfigToken token = dialog.EffectToken;
                EffectHost.SetValue(token, "Scale", "2.5");
                dialog.EffectToken = token;
                // Changing the token after handing it to the dialog must not reach the result,
                // because FinishTokenUpdate writes Scale back from the dialog.
                EffectHost.SetValue(token, "Scale", "1");
                dialog.FinishTokenUpdate();
                Assert.Equal(2.5f, token.GetType().GetField("Scale").GetValue(token));
            }
        }
    }
}
