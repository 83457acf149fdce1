/*
 * Renders a fixed text of seven vertical bars with each distortion shape and measures the ink.
 * Bars finds the centre of every run of inked columns, and Span gives the first and last inked row
 * of one column. Each test compares the height and vertical position of the middle bar with those
 * of an end bar. A last test passes a token through the effect's dialog and reads back its Items
 * dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P124TextDistortionTests
    {
        private const int Mid = 80;

        // Seven bold upright bars ("I"), 60 px, no guide, centred on a white 240x160 image.
        private static Surface Run(string shape, double intensity) =>
            TestHost.Run("Text Distortion", TestHost.Image(240, 160, (x, y) => ColorBgra.White),
                "TextString=IIIIIII", "TextSize=60", "FontNameAndStyle.FontStyle=1", "ViewGuide.ViewBounds=false", "DistortionButton.Distort=" + shape, "DistortIntensity=" + intensity);

        /// <summary>
        /// A pixel with red below 200 counts as ink: the white background has red 255, and the
        /// default text colour checked below has red 51.
        /// </summary>
        private static bool Ink(ColorBgra c) => c.R < 200;

        // Centre x of each bar: a run of columns that hold ink.
        private static List<int> Bars(Surface s)
        {
            List<int> centres = new List<int>();
            bool InkIn(int x) => Enumerable.Range(0, s.Height).Any(y => Ink(s[x, y]));
            for (int x = 0; x < s.Width; x++)
            {
                if (!InkIn(x)) continue;
                int start = x;
                while (x < s.Width && InkIn(x)) x++;
                // The inner loop leaves x one past the run, so the run spans start to x - 1; for
                // example, columns 50..59 give centre 54. The outer increment then skips that
                // column, which InkIn has already shown to be blank.
                centres.Add((start + x - 1) / 2);
            }
            return centres;
        }

        // First and last inked row of column x.
        private static (int top, int bottom) Span(Surface s, int x)
        {
            int[] rows = Enumerable.Range(0, s.Height).Where(y => Ink(s[x, y])).ToArray();
            // First and Last throw on a column with no ink, so x must be a bar column.
            return (rows.First(), rows.Last());
        }

        [Fact]
        public void BulgeStretchesTheMiddleBarsBothWays()
        {
            Surface s = Run("0", 1);
            List<int> bars = Bars(s);
            Assert.Equal(7, bars.Count);
            var edge = Span(s, bars[0]);
            var centre = Span(s, bars[3]);
            Assert.Equal(ColorBgra.FromBgra(255, 102, 51, 255), s[bars[3], Mid]); // the default colour, opaque
            // The middle bar must be more than 1.5 times as tall as the end bar, and top + bottom,
            // twice its midpoint, must be within 3 of the end bar's.
            Assert.True(centre.bottom - centre.top > 1.5 * (edge.bottom - edge.top));
            Assert.InRange((centre.top + centre.bottom) - (edge.top + edge.bottom), -3, 3); // symmetric about the same middle
        }

        [Fact]
        public void ArchesMoveTheMiddleAndKeepTheThickness()
        {
            foreach (var (shape, sign) in new[] { ("3", 1), ("4", -1) })
            {
                Surface s = Run(shape, 0.5);
                List<int> bars = Bars(s);
                Assert.Equal(7, bars.Count);
                var edge = Span(s, bars[0]);
                var centre = Span(s, bars[3]);
                Assert.InRange((centre.bottom - centre.top) - (edge.bottom - edge.top), -2, 2);
                // Shape 3 must put the middle bar's top more than 8 px below the end bar's top,
                // and shape 4 more than 8 px above it, while the thickness stays within 2 px.
                Assert.True(sign * (centre.top - edge.top) > 8, shape); // lower arch down, upper arch up
            }
        }

        [Fact]
        public void HeightStretchesTheEndColumnsLikeTheRest()
        {
            Surface s = Run("19", 0.5);
            List<int> bars = Bars(s);
            int first = Enumerable.Range(0, s.Width).First(x => Enumerable.Range(0, s.Height).Any(y => Ink(s[x, y])));
            var centre = Span(s, bars[3]);
            Assert.True(centre.bottom - centre.top > 80);
            Assert.Equal(centre, Span(s, first));
        }

        [Fact]
        public void DialogGivesItsTokenBack()
        {
            Effect effect = TestHost.Loader.CreateEffect("Text Distortion");
            EffectHost.SetEnvironment(effect, TestHost.Gradient(), null, ColorBgra.Black, ColorBgra.White);
            using (EffectConfigDialog dialog = effect.CreateConfigDialog())
            {
                EffectConfigToken token = (EffectConfigToken)dialog.EffectToken.Clone();
                EffectHost.SetValue(token, "DistortionButton.Distort", "6");
                EffectHost.SetValue(token, "FontNameAndStyle.FontStyle", "3");
                EffectHost.SetValue(token, "TextColor", "#102030");
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                IDictionary<string, object> items = (IDictionary<string, object>)dialog.EffectToken.GetType().GetProperty("Items").GetValue(dialog.EffectToken);
                Assert.Equal((byte)6, items["DistortionButton.Distort"]);
                Assert.Equal(3, items["FontNameAndStyle.FontStyle"]);
                Assert.Equal("Arial", items["FontNameAndStyle.FontName"]);
                Assert.Equal(unchecked((int)0xFF102030), items["TextColor"]);
            }
        }
    }
}
