/*
 * Tests reach the Koch_Snowflake types by reflection and draw one 90 px segment into a bitmap.
 * They check where one subdivision pass puts the peak, that a second draw gives the same figure,
 * that Restore reverses Compensate, and how Begin, Insert, End and Backward move along the list of
 * segments.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Xunit;

namespace PluginTests
{
    public class P073KochSnowflakeTests
    {
        /// <summary>
        /// Each loaded assembly is asked for the type by its full name and the first hit is used;
        /// First throws when no assembly holds it.
        /// </summary>
        private static Type KochType(string name) => TestHost.Loader.Assemblies.Select(a => a.GetType("Koch_Snowflake." + name)).First(t => t != null);

        /// <summary>One segment (0,0)-(90,0), one subdivision pass, drawn 1 px wide at offset (10, 100).</summary>
        private static Bitmap Draw(double drawAngle)
        {
            Type fractal = KochType("Fractal");
            object f = Activator.CreateInstance(fractal, new PointF(0, 0), new PointF(90, 0));
            fractal.GetMethod("inComplexity").Invoke(f, new object[] { drawAngle });
            Bitmap b = new Bitmap(110, 200);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.White);
                fractal.GetMethod("drawFractal").Invoke(f, new object[] { g, Pens.Black, 10.0, 100.0, 1.0 });
            }
            return b;
        }

        [Fact]
        public void OutwardPassRaisesAnEquilateralPeakOverTheMiddleThird()
        {
            using (Bitmap b = Draw(0))
            {
                // Drawn at offset 10, the segment spans x 10..100: the first third is 10..40, and
                // the middle third, 40..70, holds x 55.
                Assert.Equal(Color.Black.ToArgb(), b.GetPixel(25, 100).ToArgb());  // first third kept
                Assert.Equal(Color.White.ToArgb(), b.GetPixel(55, 100).ToArgb());  // middle third replaced
                Assert.Equal(Color.Black.ToArgb(), b.GetPixel(55, 74).ToArgb());   // peak at 100 - 30 * sin 60
                Assert.Equal(Color.White.ToArgb(), b.GetPixel(55, 126).ToArgb());
            }
        }

        [Fact]
        public void InwardPassPutsThePeakOnTheOtherSide()
        {
            // An angle of π puts the apex the same 26 px away on the far side of the line, at y
            // 126.
            using (Bitmap b = Draw(Math.PI))
            {
                Assert.Equal(Color.Black.ToArgb(), b.GetPixel(55, 126).ToArgb());
                Assert.Equal(Color.White.ToArgb(), b.GetPixel(55, 74).ToArgb());
            }
        }

        [Fact]
        public void DrawingTwiceDrawsTheSameFigure()
        {
            Type fractal = KochType("Fractal");
            object f = Activator.CreateInstance(fractal, new PointF(0, 0), new PointF(90, 0));
            using (Bitmap b = new Bitmap(110, 200))
            using (Graphics g = Graphics.FromImage(b))
            {
                // No subdivision is asked for, so after both passes the plain segment should still
                // lie along y 100.
                for (int i = 0; i < 2; i++)
                {
                    g.Clear(Color.White);
                    fractal.GetMethod("drawFractal").Invoke(f, new object[] { g, Pens.Black, 10.0, 100.0, 1.0 });
                }
                Assert.Equal(Color.Black.ToArgb(), b.GetPixel(25, 100).ToArgb());
            }
        }

        [Fact]
        public void RestoreUndoesCompensate()
        {
            Type line = KochType("Line");
            // The two leading arguments are passed as null; only the end points (3, 4) and (5, 6)
            // matter here.
            object l = Activator.CreateInstance(line, null, null, new PointF(3, 4), new PointF(5, 6));
            // Compensate and Restore get the same three values, so A must come back to exactly (3,
            // 4); any drift in the floats fails the equality.
            line.GetMethod("Compensate").Invoke(l, new object[] { 10.0, 20.0, 2.0 });
            line.GetMethod("Restore").Invoke(l, new object[] { 10.0, 20.0, 2.0 });
            Assert.Equal(new PointF(3, 4), line.GetProperty("A").GetValue(l));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BackwardFromTheTailReachesASegmentInsertedBeforeIt(bool pointOverload)
        {
            Type fractal = KochType("Fractal");
            // A 10 px segment and an appended one make a list of two; after Begin, Insert and End,
            // one Backward step is expected to land on the inserted segment, which starts at (5,
            // 5).
            object f = Activator.CreateInstance(fractal, new PointF(0, 0), new PointF(10, 0));
            fractal.GetMethod("Append", new[] { typeof(PointF), typeof(PointF) }).Invoke(f, new object[] { new PointF(10, 0), new PointF(20, 0) });
            fractal.GetMethod("Begin").Invoke(f, null);
            if (pointOverload)
                fractal.GetMethod("Insert", new[] { typeof(PointF), typeof(PointF) }).Invoke(f, new object[] { new PointF(5, 5), new PointF(6, 6) });
            else
                fractal.GetMethod("Insert", new[] { typeof(float), typeof(float), typeof(float), typeof(float) }).Invoke(f, new object[] { 5f, 5f, 6f, 6f });
            fractal.GetMethod("End").Invoke(f, null);
            fractal.GetMethod("Backward").Invoke(f, null);
            object current = fractal.GetField("current_line", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
            Assert.Equal(new PointF(5, 5), current.GetType().GetProperty("A").GetValue(current));
        }
    }
}
