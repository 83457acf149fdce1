/*
 * Drives a dodge-and-burn dialog by reflection on a grey 30x30 image, then renders the token it
 * produces. Stroke gives the dialog its effect and a cloned token holding the test's values, then
 * calls the form's load handler. For each point it resets the map and calls DodgeBurn, and it
 * finally runs the OK handler before rendering. The tests check the new value of the brush centre
 * per channel and tone range. They also check that pixels away from the stroke or outside the
 * selection keep their grey, and that the dialog hands its token back.
 */
using System;
using System.Drawing;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P143QualeRexTests
    {
        private const string Name = "TR's Dodge and Burn";
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private static readonly ColorBgra Grey = ColorBgra.FromBgra(100, 100, 100, 255);

        // Opens the dialog on a grey 30x30 image with the token's values, makes one brush stroke at each point, presses OK
        // and renders its token over the image with the selection given.
        private static Surface Stroke(Rectangle? selection, string[] values, params Point[] points)
        {
            Surface src = TestHost.Image(30, 30, (x, y) => Grey);
            Effect effect = TestHost.Loader.CreateEffect(Name);
            EffectHost.SetEnvironment(effect, src, selection, ColorBgra.Black, ColorBgra.White);
            using (EffectConfigDialog dialog = effect.CreateConfigDialog())
            {
                // The dialog receives the effect, whose environment holds the source and the
                // selection, before its load handler is invoked.
                dialog.Effect = effect;
                // The values are set on a clone, which is handed over through the EffectToken
                // setter.
                EffectConfigToken token = (EffectConfigToken)dialog.EffectToken.Clone();
                foreach (string a in values) EffectHost.SetValue(token, a.Split('=')[0], a.Split('=')[1]);
                dialog.EffectToken = token;
                Type t = dialog.GetType();
                t.GetMethod("EffectPluginConfigDialog_Load", Private).Invoke(dialog, new object[] { null, EventArgs.Empty });
                foreach (Point p in points)
                {
                    // resetmap is invoked before each DodgeBurn call, which takes the point and
                    // the number 10.
                    t.GetMethod("resetmap", Private).Invoke(dialog, null);
                    t.GetMethod("DodgeBurn").Invoke(dialog, new object[] { p, 10 });
                }
                // buttonOK_Click is what stores the strokes in the token that the render below
                // reads.
                t.GetMethod("buttonOK_Click", Private).Invoke(dialog, new object[] { null, EventArgs.Empty });
                return EffectHost.Render(effect, dialog.EffectToken, src);
            }
        }

        [Fact]
        public void DodgeLiftsTheBrushCentreToTheMidtoneMaskAndLeavesTheRest()
        {
            // Midtones, exposure 5: each checked channel becomes c + 0.05 (100 -> 112.75); red unchecked stays.
            Surface dst = Stroke(null, new[] { "cdRed=false" }, new Point(15, 15));
            Assert.InRange(dst[15, 15].G, 112, 113);
            Assert.Equal(dst[15, 15].G, dst[15, 15].B);
            Assert.Equal(100, dst[15, 15].R);
            // (15,26) lies 11 pixels below the stroke and keeps its grey.
            Assert.Equal(Grey, dst[15, 26]);
            Assert.Equal(Grey, dst[0, 0]);
        }

        [Fact]
        public void BurnOnShadowsDarkensAndTheLastRowAndColumnAreReached()
        {
            // Shadows, burn, exposure 5: c * 0.85 + 0.10 = 0.4333 -> 110.5 for 100; the stroke at the corner reaches (29,29).
            Surface dst = Stroke(null, new[] { "DnB=false", "Shader=2" }, new Point(29, 29));
            Assert.InRange(dst[29, 29].R, 110, 111);
            // (18,18) is 11 pixels from the corner stroke on each axis and stays grey.
            Assert.Equal(Grey, dst[18, 18]);
        }

        [Fact]
        public void TheEditedPictureIsDrawnOnlyInsideTheSelection()
        {
            Surface dst = Stroke(new Rectangle(0, 0, 15, 30), new string[0], new Point(15, 15));
            // The stroke at (15,15) changes column 14, which is inside the selection, while column
            // 15, just outside it, keeps its grey.
            Assert.InRange(dst[14, 15].R, 110, 112);
            Assert.Equal(Grey, dst[15, 15]);
        }

        [Fact]
        public void DialogGivesItsTokenBack()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect(Name).CreateConfigDialog())
            {
                EffectConfigToken token = (EffectConfigToken)dialog.EffectToken.Clone();
                foreach (string a in new[] { "DnB=false", "Shader=2", "Sizing=40", "Exposed=12", "cdGreen=false" })
                    EffectHost.SetValue(token, a.Split('=')[0], a.Split('=')[1]);
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                object Field(string name) => dialog.EffectToken.GetType().GetField(name).GetValue(dialog.EffectToken);
                // Each field must hold the value it was set to, and cdRed, which was never
                // changed, stays true.
                Assert.Equal(false, Field("DnB"));
                Assert.Equal(2, Field("Shader"));
                Assert.Equal(40, Field("Sizing"));
                Assert.Equal(12, Field("Exposed"));
                Assert.Equal(false, Field("cdGreen"));
                Assert.Equal(true, Field("cdRed"));
                // Only OK saves.
                Assert.Equal(false, Field("Save"));
            }
        }
    }
}
