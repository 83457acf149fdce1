using System;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P068ImageInTextTests
    {
        private static readonly ColorBgra Red = ColorBgra.FromBgr(30, 30, 200);
        private static Surface Src() => TestHost.Image(300, 300, (x, y) => Red);

        private static string Font()
        {
            // Reads the font choices from the effect's own property collection, so the index
            // matches its list.
            object[] fonts = ((StaticListChoiceProperty)((PropertyBasedEffect)TestHost.Loader.CreateEffect("ImageInText")).CreatePropertyCollection()["Amount3"]).ValueChoices;
            // Falls back to index 0 when DejaVu Sans is not in the list, since FindIndex returns
            // -1 there.
            return "Amount3=" + Math.Max(0, Array.FindIndex(fonts, f => ((FontFamily)f).Name == "DejaVu Sans"));
        }

        [Fact]
        public void TextIsCutOutOfTheImageAndInvertKeepsTheImageOnlyInsideTheText()
        {
            Surface cut = TestHost.Run("ImageInText", Src(), "Amount1=I", Font());
            Surface inside = TestHost.Run("ImageInText", Src(), "Amount1=I", Font(), "Amount9=true");
            // A centred capital I: its stem covers the middle column, not the corners or x = 100.
            Assert.Equal(Red.NewAlpha(0), cut[150, 150]);
            Assert.Equal(Red, cut[5, 5]);
            Assert.Equal(Red, cut[100, 150]);
            Assert.Equal(Red, inside[150, 120]);
            Assert.Equal(Red.NewAlpha(0), inside[295, 295]);
            // With Amount9 set, pixels outside the letter lose their alpha, including x = 100
            // beside the stem.
            Assert.Equal(Red.NewAlpha(0), inside[100, 150]);
        }

        [Fact]
        public void OffsetMovesTheTextByAFractionOfTheSelectionAndRendersAlikeEachTime()
        {
            Effect e = TestHost.Loader.CreateEffect("ImageInText");
            Surface src = Src();
            EffectHost.SetEnvironment(e, src, null, ColorBgra.Black, ColorBgra.White);
            EffectConfigToken token = EffectHost.CreateDefaultToken(e);
            // Amount8 0.2,0 moves the text by 0.2 of the 300-pixel width, 60 pixels to the right,
            // so the stem moves from x = 150 to x = 210.
            EffectHost.SetValues(token, new[] { "Amount1=I", Font(), "Amount9=true", "Amount8=0.2,0" });
            // Both renders reuse the same effect instance and token.
            Surface first = EffectHost.Render(e, token, src), second = EffectHost.Render(e, token, src);
            Assert.Equal(255, first[210, 150].A);
            Assert.Equal(0, first[150, 150].A);
            // Every third pixel of row 150 must match between the two renders.
            for (int x = 0; x < 300; x += 3) Assert.Equal(first[x, 150], second[x, 150]);
        }
    }
}
