/*
 * Runs a brush-stroke effect on a 30x12 image that is red on the left and blue on the right, and
 * counts colour that crosses the middle. Strokes must carry red rightward at direction 0 and blue
 * leftward at 181. A one-row selection must leave every other row untouched, and Keep must leave
 * the whole image unchanged. The dialog must give back the token it was given.
 */
using System.Linq;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P139QuaviDorTests
    {
        private const string Name = "KL's Brush Strokes";
        private static Surface RedBlue() => TestHost.Image(30, 12, (x, y) => x < 15 ? ColorBgra.FromBgr(0, 0, 255) : ColorBgra.FromBgr(255, 0, 0));

        [Theory]
        [InlineData("0", true)]     // strokes drawn three widths right of where they start
        [InlineData("181", false)]  // above 180: rows bottom-up, strokes turned half a turn
        public void StrokesCarryEachColourAlongTheDirection(string direction, bool rightward)
        {
            Surface dst = TestHost.Run(Name, RedBlue(), "Direction=" + direction);
            int redIntoBlue = 0, blueIntoRed = 0;
            // Index i walks all 360 pixels row by row: x = i % 30 and y = i / 30.
            for (int i = 0; i < 360; i++)
            {
                ColorBgra c = dst[i % 30, i / 30];
                if (i % 30 >= 15 && c.R > c.B) redIntoBlue++;
                if (i % 30 < 15 && c.B > c.R) blueIntoRed++;
            }
            // More than 40 crossed pixels one way and fewer than 10 the other tell the stroke
            // direction apart.
            Assert.True((rightward ? redIntoBlue : blueIntoRed) > 40);
            Assert.True((rightward ? blueIntoRed : redIntoBlue) < 10);
        }

        [Fact]
        public void AReversedOneRowSelectionPaintsOnlyThatRow()
        {
            // Above 180 the rows run bottom-up; the walk ends after the selection's top row.
            Surface src = RedBlue();
            Surface dst = TestHost.Run(Name, src, new System.Drawing.Rectangle(0, 5, 30, 1), ColorBgra.Black, ColorBgra.White, "Direction=181");
            // Every pixel outside row 5 must equal the source, and some pixel in the red half of
            // row 5 must have turned mostly blue.
            Assert.True(Enumerable.Range(0, 360).All(i => i / 30 == 5 || dst[i % 30, i / 30] == src[i % 30, i / 30]));
            Assert.Contains(Enumerable.Range(0, 15), x => dst[x, 5].B > dst[x, 5].R);
        }

        [Fact]
        public void KeepPaintsNoStrokes()
        {
            Surface src = RedBlue();
            Surface dst = TestHost.Run(Name, src, "Keep=true");
            Assert.True(Enumerable.Range(0, 360).All(i => dst[i % 30, i / 30] == src[i % 30, i / 30]));
        }

        [Fact]
        public void TheDialogGivesBackTheTokenItWasGiven()
        {
            string[] values = { "BrushWidth=7.5", "Complexity=12", "Direction=200", "Variance=1.25", "Bristles=4", "Keep=true", "Gloss=true" };
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect(Name).CreateConfigDialog())
            {
                EffectConfigToken token = dialog.EffectToken;
                foreach (string v in values) EffectHost.SetValue(token, v.Split('=')[0], v.Split('=')[1]);
                // The token's properties are overwritten after the dialog has taken it.
                // FinishTokenUpdate must write the dialog's values back into the token, so each
                // property returns to the value it was set to first.
                dialog.EffectToken = token;
                foreach (string v in new[] { "BrushWidth=1", "Complexity=1", "Direction=0", "Variance=0", "Bristles=1", "Keep=false", "Gloss=false" })
                    EffectHost.SetValue(token, v.Split('=')[0], v.Split('=')[1]);
                dialog.FinishTokenUpdate();
                foreach (string v in values)
                {
                    object value = token.GetType().GetProperty(v.Split('=')[0]).GetValue(token);
                    Assert.Equal(EffectHost.Parse(value.GetType(), v.Split('=')[1]), value);
                }
            }
        }
    }
}
