/*
 * Runs Image Distortion with the width and height sliders at 50, so sample positions are not
 * scaled, and checks where pixels are taken from. The default arch shifts columns vertically by
 * the square of their distance from the centre, and Vertical shifts rows instead. Zoom halves
 * distances to the centre, including inside an offset selection, and BulgePillow gives the same
 * result in both directions. One test hands a token to the dialog and reads its Items dictionary
 * back after FinishTokenUpdate.
 */
using System.Collections.Generic;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P067ImageDistortionTests
    {
        // Width and height 50 keep the scale (sample = pixel before the shape's shift) on a 64x64 image.
        private static readonly string[] Unscaled = { "WidthSlider=50", "HeightSlider=50" };

        // Colour by column only, so a vertical shift keeps it while the sample stays on the image.
        private static Surface Columns() => TestHost.Image(64, 64, (x, y) => ColorBgra.FromBgra(0, 0, (byte)(4 * x), 255));

        /// <summary>
        /// Every run gets the two unscaled sliders ahead of the test's own settings.
        /// </summary>
        private static Surface Run(Surface src, params string[] values)
        {
            List<string> all = new List<string>(Unscaled);
            all.AddRange(values);
            return TestHost.Run("Image Distortion", src, all.ToArray());
        }

        [Fact]
        public void ArchShiftsColumnsByTheSquareOfTheirDistanceFromTheCentre()
        {
            // Column 0: x2 = -1, shift 0.33 * 32 * pi = 33.2 rows up; the centre column stays.
            Surface src = Columns();
            Surface dst = Run(src);
            // The centre column is not shifted, so it matches the source pixel.
            Assert.Equal(src[32, 5], dst[32, 5]);
            // Colour depends only on the column, so a sample that moved vertically but stays on
            // the image still matches the source.
            Assert.Equal(src[0, 40], dst[0, 40]);
            // Row 20 of column 0 samples 33.2 rows away, at 20 - 33.2 = -13.2, off the top edge,
            // and comes out transparent.
            Assert.Equal(0, dst[0, 20].A);
            // A negative intensity bends the other way.
            Surface flipped = Run(src, "IntensitySlider=-0.33");
            // Bent the other way, row 40 samples 40 + 33.2 = 73.2, past row 63, while row 20 still
            // lands on the image.
            Assert.Equal(src[0, 20], flipped[0, 20]);
            Assert.Equal(0, flipped[0, 40].A);
        }

        [Fact]
        public void VerticalArchShiftsRowsInstead()
        {
            Surface src = TestHost.Image(64, 64, (x, y) => ColorBgra.FromBgra(0, (byte)(4 * y), 0, 255));
            Surface dst = Run(src, "RadioBtnList=Vertical");
            // The colour here depends only on the row, so the unshifted pixel at row 0 of column
            // 40 matches the source.
            Assert.Equal(src[40, 0], dst[40, 0]);
            Assert.Equal(0, dst[20, 0].A);
        }

        [Fact]
        public void ZoomHalvesTheDistanceToTheCentre()
        {
            // Intensity 0.5: the sample is x - 0.5 * 32 * (x - 32) / 32 = (x + 32) / 2.
            Surface src = TestHost.Gradient(64, 64);
            Surface dst = Run(src, "DistortionList=Zoom", "IntensitySlider=0.5");
            // At (0, 0) the sample is (0 + 32) / 2 = 16 on both axes.
            Assert.Equal(src[16, 16], dst[0, 0]);
            // (62 + 32) / 2 = 47 across and (30 + 32) / 2 = 31 down.
            Assert.Equal(src[47, 31], dst[62, 30]);
        }

        [Fact]
        public void BulgePillowIgnoresTheDirection()
        {
            Surface src = TestHost.Gradient(64, 64);
            Surface h = Run(src, "DistortionList=BulgePillow", "IntensitySlider=0.8");
            Surface v = Run(src, "DistortionList=BulgePillow", "IntensitySlider=0.8", "RadioBtnList=Vertical");
            // Compares every seventh pixel on both axes.
            for (int y = 0; y < 64; y += 7)
                for (int x = 0; x < 64; x += 7) Assert.Equal(h[x, y], v[x, y]);
        }

        [Fact]
        public void DialogGivesItsTokenBack()
        {
            Effect effect = TestHost.Loader.CreateEffect("Image Distortion");
            using (EffectConfigDialog dialog = effect.CreateConfigDialog())
            {
                // Works on a clone, so the dialog's own token is not touched by SetValue before it
                // is handed over.
                EffectConfigToken token = (EffectConfigToken)dialog.EffectToken.Clone();
                EffectHost.SetValue(token, "DistortionList", "Wave");
                EffectHost.SetValue(token, "CurvatureSlider", "7.5");
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                // The settings are read by reflection through the token's public Items property.
                IDictionary<string, object> items = (IDictionary<string, object>)dialog.EffectToken.GetType().GetProperty("Items").GetValue(dialog.EffectToken);
                Assert.Equal("Wave", items["DistortionList"].ToString());
                // CurvatureSlider holds a double, so the boxed value compares equal to 7.5.
                Assert.Equal(7.5, items["CurvatureSlider"]);
            }
        }

        [Fact]
        public void ZoomIsScaledToASelectionAwayFromTheOrigin()
        {
            // Selection x 32..95: centre 64, half width 32, so column 32 samples (32 + 64) / 2 = 48.
            Surface src = TestHost.Gradient(96, 64);
            Surface dst = TestHost.Run("Image Distortion", src, new Rectangle(32, 0, 64, 64), ColorBgra.Black, ColorBgra.White,
                "WidthSlider=50", "HeightSlider=50", "DistortionList=Zoom", "IntensitySlider=0.5");
            // In row 0 the vertical centre is 32, so the sample row is (0 + 32) / 2 = 16, and
            // column 32 samples column 48.
            Assert.Equal(src[48, 16], dst[32, 0]);
        }
    }
}
