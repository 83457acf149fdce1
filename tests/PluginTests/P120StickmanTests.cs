using System;
using System.Collections;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P120StickmanTests
    {
        private static readonly ColorBgra Red = ColorBgra.FromBgra(0, 0, 255, 255);

        private static IList List(EffectConfigToken token, string name) => (IList)token.GetType().GetField(name).GetValue(token);

        // A figure in the token as the dialog leaves it: joints, and bones built on them (bone 0 gives the head's radius).
        private static void Pose(EffectConfigToken token, params float[] xy)
        {
            System.Reflection.Assembly asm = token.GetType().Assembly;
            IList joints = List(token, "t_JointList"), bones = List(token, "t_BoneList");
            for (int i = 0; i < xy.Length; i += 2)
                joints.Add(Activator.CreateInstance(asm.GetType("Stickman.Vertex"), new PointF(xy[i], xy[i + 1])));
            for (int i = 1; i < joints.Count; i++)
                bones.Add(Activator.CreateInstance(asm.GetType("Stickman.Connector"), i - 1, i, joints));
        }

        private static Surface Render(Action<EffectConfigToken> pose, Rectangle? selection = null)
        {
            Surface src = TestHost.Image(40, 70, (x, y) => ColorBgra.White);
            Effect effect = TestHost.Loader.CreateEffect("StickMan");
            EffectHost.SetEnvironment(effect, src, selection, Red, ColorBgra.White);
            EffectConfigToken token = EffectHost.CreateDefaultToken(effect);
            pose(token);
            return EffectHost.Render(effect, token, src);
        }

        [Fact]
        public void HeadIsACircleAboutJointZeroAndBonesAreLinesInThePrimaryColour()
        {
            // Head at (20,20) with radius 10 (the length of bone 0), then a spine down to (20,60).
            Surface dst = Render(t => Pose(t, 20, 20, 20, 30, 20, 60));
            Assert.Equal(Red, dst[20, 45]);
            Assert.Equal(Red, dst[10, 20]);
            Assert.Equal(Red, dst[29, 20]);
            Assert.Equal(Red, dst[20, 10]);
            Assert.Equal(0, dst[20, 20].A);   // the drawing replaces the layer: the rest is transparent
            Assert.Equal(0, dst[5, 65].A);
        }

        [Fact]
        public void InASelectionTheFigureStaysAtItsCanvasPlace()
        {
            // The right half is selected; the spine runs down x = 30, which lies past the selection's width.
            Surface dst = Render(t => Pose(t, 30, 20, 30, 30, 30, 60), new Rectangle(20, 0, 20, 70));
            Assert.Equal(Red, dst[30, 45]);
            Assert.Equal(Red, dst[39, 20]);
            Assert.Equal(0, dst[25, 65].A);
            Assert.Equal(ColorBgra.White, dst[5, 45]);   // outside the selection the source stays
        }

        [Fact]
        public void WithoutAFigureTheLayerIsCleared()
        {
            Surface dst = Render(t => { });
            Assert.Equal(0, dst[20, 45].A);
            Assert.Equal(0, dst[0, 0].A);
        }

        [Fact]
        public void DialogGivesTokenBack()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect("StickMan").CreateConfigDialog())
            {
                EffectConfigToken token = dialog.EffectToken;
                // Ghosting off as the dialog starts (the ghost box's sound is a Windows file path).
                EffectHost.SetValue(token, "t_showGhost", "false");
                Pose(token, 5, 6, 7, 8, 9, 10);
                dialog.EffectToken = token;
                List(token, "t_JointList").Clear();
                List(token, "t_BoneList").Clear();
                dialog.FinishTokenUpdate();
                IList joints = List(token, "t_JointList"), bones = List(token, "t_BoneList");
                Assert.Equal(3, joints.Count);
                Assert.Equal(new PointF(9, 10), (PointF)joints[2].GetType().GetField("loc").GetValue(joints[2]));
                Assert.Equal(2, bones.Count);
                Assert.Equal(2, bones[1].GetType().GetField("To").GetValue(bones[1]));
            }
        }
    }
}
