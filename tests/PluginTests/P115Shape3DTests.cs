/*
 * Tests "Shape3D", which maps the source image onto a sphere or, with obj=2, a box. With
 * lighting=false the texture colours come through unshaded. Two further tests check how a new
 * token takes its defaults from stored settings and that the dialog returns the values it was
 * given. Fields of the internal token and settings types are read through reflection.
 */
using System;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P115Shape3DTests
    {
        private static readonly ColorBgra Red = ColorBgra.FromBgra(40, 40, 200, 255), Gray = ColorBgra.FromBgra(128, 128, 128, 255),
            Blue = ColorBgra.FromBgra(200, 40, 40, 255);

        // Red, gray and blue bands across the image, so each part of the texture is known.
        private static Surface Bands() => TestHost.Image(64, 64, (x, y) => x < 24 ? Red : x < 40 ? Gray : Blue);

        [Fact]
        public void SphereShowsTextureCentreOnClearBackground()
        {
            Surface dst = TestHost.Run("Shape3D", Bands(), "lighting=false");
            // The corners are outside the shape and are left as default(ColorBgra), which is all
            // zero.
            Assert.Equal(default(ColorBgra), dst[0, 0]);
            Assert.Equal(default(ColorBgra), dst[63, 63]);
            Assert.Equal(Gray, dst[32, 32]);
            // Alpha is mirrored about the vertical centre line, so the sphere's outline is
            // left-right symmetric.
            for (int x = 0; x < 32; x++) Assert.Equal(dst[x, 32].A, dst[63 - x, 32].A);
        }

        [Fact]
        public void BoxFrontFaceMapsWholeImage()
        {
            Surface dst = TestHost.Run("Shape3D", Bands(), "lighting=false", "obj=2");
            Assert.Equal(Red, dst[8, 32]);
            Assert.Equal(Gray, dst[32, 32]);
            Assert.Equal(Blue, dst[55, 32]);
            // Columns 1 and 62 lie just outside the box face and are transparent.
            Assert.Equal(0, dst[1, 32].A);
            Assert.Equal(0, dst[62, 32].A);
        }

        [Fact]
        public void LightFromTheLeftBrightensTheLeftSide()
        {
            // A plain gray source means any difference between the two sides comes from the
            // default lighting alone.
            Surface dst = TestHost.Run("Shape3D", TestHost.Image(64, 64, (x, y) => Gray));
            Assert.True(dst[16, 32].R > dst[48, 32].R);
            Assert.Equal(255, dst[48, 32].A);
        }

        [Fact]
        public void NewTokenReplacesOutOfRangeStoredDefault()
        {
            Effect effect = TestHost.Loader.CreateEffect("Shape3D");
            // The Default settings object is shared, so the test changes it and puts the old value
            // back in finally to keep other tests unaffected.
            object settings = effect.GetType().Assembly.GetType("Shape3D.Properties.Shape3D_DefaultData").GetProperty("Default").GetValue(null);
            var alpha = settings.GetType().GetProperty("Transparency_AlphaChannel");
            object old = alpha.GetValue(settings);
            try
            {
                alpha.SetValue(settings, 300);
                // A stored 300 is out of range, and a new token uses 208 instead. The stored 100
                // below is taken as it is.
                Assert.Equal(208, Field(NewToken(effect), "alpha_base"));
                alpha.SetValue(settings, 100);
                Assert.Equal(100, Field(NewToken(effect), "alpha_base"));
            }
            finally { alpha.SetValue(settings, old); }
        }

        [Fact]
        public void DialogGivesTokenBack()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect("Shape3D").CreateConfigDialog())
            {
                EffectConfigToken token = dialog.EffectToken;
                EffectHost.SetValue(token, "obj", "2");
                EffectHost.SetValue(token, "aa_on", "true");
                EffectHost.SetValue(token, "rotate_angle_1", "45");
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                // Each string comes back typed: obj as int 2, aa_on as bool and rotate_angle_1 as
                // float 45.
                Assert.Equal(2, Field(dialog.EffectToken, "obj"));
                Assert.Equal(true, Field(dialog.EffectToken, "aa_on"));
                Assert.Equal(45f, Field(dialog.EffectToken, "rotate_angle_1"));
            }
        }

        /// <summary>
        /// Builds the token with its parameterless constructor, which is where the stored defaults
        /// are read.
        /// </summary>
        private static object NewToken(Effect effect) => Activator.CreateInstance(effect.GetType().Assembly.GetType("Shape3D.EffectPluginConfigToken"));

        /// <summary>
        /// Reads public instance fields only.
        /// </summary>
        private static object Field(object token, string name) => token.GetType().GetField(name).GetValue(token);
    }
}
