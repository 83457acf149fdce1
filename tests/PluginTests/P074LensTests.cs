/*
 * Tests the Lens Distortion Correction effect using a one-row ramp whose red value reveals which
 * column each output pixel was sampled from. The theory recomputes the expected source column from
 * the radial polynomial for one amount at a time. The other tests drive the config dialog and
 * token by reflection: one checks how a token given k = 2 and an Image2 is rendered, the other
 * that the dialog hands back the values it was given.
 */
using System;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P074LensTests
    {
        private const string Name = "Lens Distortion Correction";

        // One row, R = x / 2: the centre is x = 200, so R tells the column a pixel was sampled from.
        private static Surface Row() => TestHost.Image(401, 1, (x, y) => ColorBgra.FromBgra(0, 0, (byte)(x / 2), 255));

        [Fact]
        public void ZeroAmountsLeaveTheImage()
        {
            // With every amount at its default, the effect must copy a 9 x 7 gradient unchanged.
            Surface src = TestHost.Gradient(9, 7);
            Surface dst = TestHost.Run(Name, src);
            for (int y = 0; y < 7; y++)
                for (int x = 0; x < 9; x++) Assert.Equal(src[x, y], dst[x, y]);
        }

        [Theory]
        [InlineData("amount3=20", 100)]
        [InlineData("amount2=20", -190)]
        [InlineData("amount4=10", 150)]
        public void APixelSamplesAlongItsRayScaledByThePolynomial(string amount, int dx)
        {
            // The dialog's scales: b0 = 0.9915879 + v/50000, b1 = 0.000756336 + v/60000, b2 = -0.00000383 - v/700000 (0 when v is 0).
            int v = int.Parse(amount.Split('=')[1]);
            // Worked example for amount3=20 at dx 100: b1 = 0.000756336 + 20/60000 ≈ 0.0010897, so
            // the factor is 1 + 0.10897. The source column is then about 310.9, so R is about 155
            // where the input had 150.
            double b0 = amount.StartsWith("amount2") ? 0.99158790588378 + v / 50000f : 1;
            double b1 = amount.StartsWith("amount3") ? 0.00075633612424 + v / 60000f : 0;
            double b2 = amount.StartsWith("amount4") ? -0.00000383034311 - v / 700000f : 0;
            double r = Math.Abs(dx);
            double from = 200 + dx * (b0 + b1 * r + b2 * r * r);
            Surface dst = TestHost.Run(Name, Row(), amount);
            Assert.InRange(dst[200 + dx, 0].R, from / 2 - 1, from / 2 + 1);
            // The output must differ from the input at that column, so an untouched image cannot
            // pass the range check. The centre column keeps R 100 because r is 0 there.
            Assert.NotEqual(Row()[200 + dx, 0].R, dst[200 + dx, 0].R);
            Assert.Equal(100, dst[200, 0].R);
        }

        [Fact]
        public void WhileControlsMoveOnlyTheLoadedPhotoIsCorrected()
        {
            Effect effect = TestHost.Loader.CreateEffect(Name);
            Surface src = Row();
            EffectHost.SetEnvironment(effect, src, null, ColorBgra.Black, ColorBgra.White);
            EffectConfigToken token = EffectHost.CreateDefaultToken(effect);
            using (EffectConfigDialog dialog = effect.CreateConfigDialog())
            {
                EffectHost.SetValue(token, "amount3", "20");
                EffectHost.SetValue(token, "k", "2");
                // Image2 is a public token field, filled here with a second copy of the ramp. With
                // k set to 2, the render must leave src unchanged at column 300.
                token.GetType().GetField("Image2").SetValue(token, Row());
                Surface dst = EffectHost.Render(effect, token, src);
                Assert.Equal(src[300, 0], dst[300, 0]);
                // ake is a static field read from the dialog type, and ohohoh a static field of
                // the effect type. ake must match a plain amount3=20 run at column 300, and ohohoh
                // must be true after the render.
                Surface preview = (Surface)dialog.GetType().GetField("ake").GetValue(null);
                Assert.Equal(TestHost.Run(Name, Row(), "amount3=20")[300, 0], preview[300, 0]);
                Assert.Equal(true, effect.GetType().GetField("ohohoh").GetValue(null));
            }
        }

        [Fact]
        public void DialogGivesItsTokenBack()
        {
            Effect effect = TestHost.Loader.CreateEffect(Name);
            EffectHost.SetEnvironment(effect, Row(), null, ColorBgra.Black, ColorBgra.White);
            using (EffectConfigDialog dialog = effect.CreateConfigDialog())
            {
                dialog.Effect = effect;
                // The token is cloned so the edits below do not touch the dialog's own instance
                // before it is assigned back. Amounts 2..5 are set to 3..6.
                EffectConfigToken token = (EffectConfigToken)dialog.EffectToken.Clone();
                for (int i = 2; i <= 5; i++) EffectHost.SetValue(token, "amount" + i, (i + 1).ToString());
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                for (int i = 2; i <= 5; i++) Assert.Equal(i + 1, dialog.EffectToken.GetType().GetField("amount" + i).GetValue(dialog.EffectToken));
                // A moved control marks the token as a preview (k 2).
                Assert.Equal(2, dialog.EffectToken.GetType().GetField("k").GetValue(dialog.EffectToken));
            }
        }
    }
}
