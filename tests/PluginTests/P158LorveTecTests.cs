/*
 * Exercises "SplineMaster" from the 158_LorveTec assembly. The first test loads the dialog, swaps
 * its private Nodes for a flat two-point spline, calls the save handler and renders the line the
 * token carries. The other tests check that a default run keeps the layer and that the nested
 * SplineFileBinder lets BinaryFormatter read point lists and name arrays but throws on a Uri. They
 * also check how MyUtils inserts, removes and rotates nodes, and that token values survive
 * FinishTokenUpdate except Save.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P158LorveTecTests
    {
        private const string Name = "SplineMaster";
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private static readonly ColorBgra Grey = ColorBgra.FromBgra(128, 128, 128, 255);
        /// <summary>
        /// Finds a type under namespace LorveTec in the loaded assembly named 158_LorveTec; First
        /// throws if that assembly is not loaded.
        /// </summary>
        private static Type Part(string name) => TestHost.Loader.Assemblies.First(a => a.GetName().Name == "158_LorveTec").GetType("LorveTec." + name);

        [Fact]
        public void OkPastesTheSplineTheDialogDrew()
        {
            Surface src = TestHost.Image(60, 40, (x, y) => Grey);
            Effect effect = TestHost.Loader.CreateEffect(Name);
            // A null selection means the whole 60x40 image.
            EffectHost.SetEnvironment(effect, src, null, ColorBgra.Black, ColorBgra.White);
            EffectConfigToken token;
            using (EffectConfigDialog dialog = effect.CreateConfigDialog())
            {
                dialog.Effect = effect;
                // Effect and source surface are both set before the Load handler is invoked.
                dialog.EffectSourceSurface = src;
                Type t = dialog.GetType();
                t.GetMethod("EffectPluginConfigDialog_Load", Private).Invoke(dialog, new object[] { null, EventArgs.Empty });
                // Two nodes on row 20 from x 5 to x 55, so the asserts expect black on row 20 only
                // and nothing left of x 5.
                t.GetField("Nodes", Private).SetValue(dialog, new[] { new Point(5, 20), new Point(55, 20) });
                t.GetMethod("savebutton_Click", Private).Invoke(dialog, new object[] { null, EventArgs.Empty });
                token = dialog.EffectToken;
            }
            Assert.Equal(true, token.GetType().GetProperty("Save").GetValue(token));
            Surface dst = EffectHost.Render(effect, token, src);
            // Rows 19 and 21 stay grey, so the line drawn along row 20 is one pixel thick.
            Assert.Equal(ColorBgra.FromBgra(0, 0, 0, 255), dst[30, 20]);
            Assert.Equal(Grey, dst[30, 19]);
            Assert.Equal(Grey, dst[30, 21]);
            Assert.Equal(Grey, dst[4, 20]);
        }

        [Fact]
        public void WithoutOkTheLayerStays()
        {
            Surface src = TestHost.Gradient();
            Surface dst = TestHost.Run(Name, src);
            Assert.Equal(src[3, 5], dst[3, 5]);
        }

        [Fact]
        public void SplineFilesReadBackOnlyPointsAndNames()
        {
            // The binder is a non-public nested type, so it is created through Activator with
            // nonPublic true.
            Type binder = Part("EffectPluginConfigDialog").GetNestedType("SplineFileBinder", BindingFlags.NonPublic);
            MemoryStream file = new MemoryStream();
            BinaryFormatter writer = new BinaryFormatter();
            // Two records go into one stream and are read back in the same order by the
            // binder-guarded reader.
            writer.Serialize(file, new ArrayList { new[] { new Point(1, 2), new Point(3, 4) } });
            writer.Serialize(file, new[] { "Spline1" });
            file.Position = 0;
            BinaryFormatter reader = new BinaryFormatter { Binder = (SerializationBinder)Activator.CreateInstance(binder, true) };
            Assert.Equal(new Point(3, 4), ((Point[])((ArrayList)reader.Deserialize(file))[0])[1]);
            Assert.Equal("Spline1", ((string[])reader.Deserialize(file))[0]);
            // A fresh stream holding a Uri; the binder rejects that type and Deserialize throws
            // SerializationException.
            file = new MemoryStream();
            writer.Serialize(file, new Uri("http://plugins.example/"));
            file.Position = 0;
            Assert.Throws<SerializationException>(() => reader.Deserialize(file));
        }

        [Fact]
        public void NodeEditsInsertAfterRemoveAtAndRotateUpward()
        {
            Type u = Part("MyUtils");
            Point a = new Point(0, 0), b = new Point(1, 0), c = new Point(2, 0), p = new Point(9, 9);
            Point[] nodes = { a, b, c };
            // InsertP puts p after the given index: index 0 gives {a, p, b, c}.
            Assert.Equal(new[] { a, p, b, c }, (Point[])u.GetMethod("InsertP").Invoke(null, new object[] { nodes, 0, p }));
            // At index 2, the last node, InsertP returns the very same array (Assert.Same), not a
            // copy with p added.
            Assert.Same(nodes, u.GetMethod("InsertP").Invoke(null, new object[] { nodes, 2, p }));
            // RemoveP drops the node at index 1.
            Assert.Equal(new[] { a, c }, (Point[])u.GetMethod("RemoveP").Invoke(null, new object[] { nodes, 1 }));
            // A quarter turn of (10, 0) about the origin gives (0, -10); with y growing downward,
            // that point is straight up.
            Point[] turned = (Point[])u.GetMethod("RotateArray").Invoke(null, new object[] { new[] { new Point(10, 0) }, Point.Empty, 0.0, Math.PI / 2 });
            Assert.Equal(new Point(0, -10), turned[0]);
        }

        [Fact]
        public void DialogGivesItsTokenBackButNeverSave()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect(Name).CreateConfigDialog())
            {
                EffectConfigToken token = (EffectConfigToken)dialog.EffectToken.Clone();
                // Each "Name=value" string is split at '=' into property name and text value;
                // fillPanel takes a hex colour.
                foreach (string a in new[] { "Save=true", "ShowHandles=false", "lineWidth=4", "Tension=120", "Opaque=90", "SCap=2", "LStyle=3", "ECap=1", "fillPanel=#102030" })
                    EffectHost.SetValue(token, a.Split('=')[0], a.Split('=')[1]);
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                Type t = token.GetType();
                // Assert.Equal compares the sequences element by element, so the ints must come
                // back boxed as int. Save was set true and reads false.
                Assert.Equal(new object[] { false, false, 4, 120, 90, 2, 3, 1 },
                    new[] { "Save", "ShowHandles", "lineWidth", "Tension", "Opaque", "SCap", "LStyle", "ECap" }.Select(n => t.GetProperty(n).GetValue(token)));
                Assert.Equal(Color.FromArgb(0x10, 0x20, 0x30).ToArgb(), ((Color)t.GetProperty("fillPanel").GetValue(token)).ToArgb());
            }
        }
    }
}
