/*
 * Tests the "Planetoid" effect with every layer except the ocean hidden by default, so the output
 * depends only on the ocean colour, the light and the sphere's shape. Run puts the OceanOnly
 * values first and the test's own values after them. The tests cover the flat map, the sphere's
 * transparency and symmetry, a selection away from the origin, and the configuration dialog
 * returning its token's fields. Set and Get reach those fields by name through reflection.
 */
using System.Drawing;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using Xunit;

namespace PluginTests
{
    public class P101PlanetoidTests
    {
        private static readonly string[] OceanOnly = { "token_hideShallow=true", "token_hideLand=true", "token_hideLowCloud=true", "token_hideHighCloud=true" };

        private static Surface Run(Surface src, params string[] values)
        {
            string[] all = new string[OceanOnly.Length + values.Length];
            OceanOnly.CopyTo(all, 0);
            values.CopyTo(all, OceanOnly.Length);
            return TestHost.Run("Planetoid", src, all);
        }

        [Fact]
        public void FlatMapShowsTheOceanColourOrTheLayerWhenEveryLayerIsHidden()
        {
            Surface src = TestHost.Gradient(6, 5);
            // With 3D rendering off, the flat map is filled with the ocean colour. Hiding the
            // ocean as well lets the source pixels show through unchanged at both corners.
            Assert.Equal(ColorBgra.FromBgra(255, 28, 39, 255), Run(src, "token_render3D=false")[3, 2]);
            Surface hidden = Run(src, "token_render3D=false", "token_hideOcean=true");
            Assert.Equal(src[0, 0], hidden[0, 0]);
            Assert.Equal(src[5, 4], hidden[5, 4]);
        }

        [Fact]
        public void SphereIsOpaqueInsideTransparentOutsideAndSymmetricUnderAnOverheadLight()
        {
            // A blank 41x41 surface centres the sphere on (20, 20). With LightTilt 0, pixels
            // mirrored through the centre, left and right or above and below, must match.
            Surface dst = Run(new Surface(41, 41), "token_LightTilt=0");
            Assert.Equal(0, dst[0, 0].A);
            Assert.Equal(255, dst[20, 20].A);
            Assert.Equal(dst[10, 20], dst[30, 20]);
            Assert.Equal(dst[20, 8], dst[20, 32]);
            // The light only scales the value: the ocean's hue stays, blue above red above green.
            Assert.True(dst[20, 20].B > dst[20, 20].R && dst[20, 20].R > dst[20, 20].G);
        }

        [Fact]
        public void ASelectionAwayFromTheOriginGetsTheSameSphere()
        {
            Surface at = Run(new Surface(41, 41));
            // The same 41x41 area placed at (20, 30) inside an 81x81 image must give the first
            // run's pixels exactly, shifted by the selection's corner.
            Surface away = TestHost.Run("Planetoid", new Surface(81, 81), new Rectangle(20, 30, 41, 41), ColorBgra.Black, ColorBgra.White, OceanOnly);
            for (int y = 0; y < 41; y++)
                for (int x = 0; x < 41; x++) Assert.Equal(at[x, y], away[x + 20, y + 30]);
        }

        [Fact]
        public void DialogGivesTokenBack()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect("Planetoid").CreateConfigDialog())
            {
                EffectConfigToken token = dialog.EffectToken;
                Set(token, "token_hideLand", true);
                Set(token, "token_LandColor", Color.FromArgb(255, 1, 2, 3));
                Set(token, "token_shallowOpacity", 200);
                Set(token, "token_highcloudPersistence", 7);
                Set(token, "token_LightFocus", -30.0);
                Set(token, "token_LightTilt", 80.0);
                Set(token, "token_LensFocalLength", 120.0);
                Set(token, "token_AALevel", 3);
                dialog.EffectToken = token;
                // This 0 goes into the token the dialog already holds. FinishTokenUpdate then
                // writes the controls back, and they still show the 3 assigned above, so 3 is
                // expected afterwards.
                Set(dialog.EffectToken, "token_AALevel", 0);
                dialog.FinishTokenUpdate();
                Assert.Equal(true, Get(dialog.EffectToken, "token_hideLand"));
                Assert.Equal(Color.FromArgb(255, 1, 2, 3).ToArgb(), ((Color)Get(dialog.EffectToken, "token_LandColor")).ToArgb());
                Assert.Equal(200, Get(dialog.EffectToken, "token_shallowOpacity"));
                Assert.Equal(7, Get(dialog.EffectToken, "token_highcloudPersistence"));
                Assert.Equal(-30.0, Get(dialog.EffectToken, "token_LightFocus"));
                Assert.Equal(80.0, Get(dialog.EffectToken, "token_LightTilt"));
                Assert.Equal(120.0, Get(dialog.EffectToken, "token_LensFocalLength"));
                Assert.Equal(3, Get(dialog.EffectToken, "token_AALevel"));
            }
        }

        /// <summary>
        /// GetField returns null for a name that doesn't exist, so a misspelt field name fails with
        /// a NullReferenceException, not with a failed assertion.
        /// </summary>
        private static void Set(object token, string name, object value) => token.GetType().GetField(name).SetValue(token, value);
        private static object Get(object token, string name) => token.GetType().GetField(name).GetValue(token);
    }
}
