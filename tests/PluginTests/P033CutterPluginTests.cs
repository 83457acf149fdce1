/*
 * Tests Cutter mostly through reflection. The effect is run once to check that it leaves pixels
 * unchanged. The other tests build the plugin's MarkupPainter with an en-US LanguageSelector over
 * a bitmap aliased to a test surface and call its slice, move, save and markup methods by name.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P033CutterPluginTests
    {
        // The dialog's painter, made as the dialog makes it, over a 20x10 image whose pixel (x, y) is (R=10x, G=20y).
        private static object Painter(int width = 20, int height = 10)
        {
            Type effect = TestHost.Loader.CreateEffect("Cutter").GetType();
            object language = Activator.CreateInstance(effect.Assembly.GetType("CutterPlugin.LanguageSelector"), "en-US");
            Bitmap source = TestHost.Image(width, height, (x, y) => ColorBgra.FromBgr(0, (byte)(20 * y), (byte)(10 * x))).CreateAliasedBitmap();
            return Activator.CreateInstance(effect.Assembly.GetType("CutterPlugin.MarkupPainter"), source, language);
        }

        /// <summary>
        /// Finds the public method matching the runtime types of the arguments and invokes it; a
        /// null argument would throw in GetType.
        /// </summary>
        private static object Call(object o, string name, params object[] args) =>
            o.GetType().GetMethod(name, args.Select(a => a.GetType()).ToArray()).Invoke(o, args);

        /// <summary>
        /// A slice is a drag from StartSlice to EndSlice. The rectangle EndSlice returns is passed
        /// to AddUserPiece and returned to the caller.
        /// </summary>
        private static object Slice(object painter, int x0, int y0, int x1, int y1)
        {
            Call(painter, "StartSlice", new Point(x0, y0));
            object r = Call(painter, "EndSlice", new Point(x1, y1));
            Call(painter, "AddUserPiece", r);
            return r;
        }

        [Fact]
        public void EffectLeavesTheImageAsItIs()
        {
            Surface src = TestHost.Gradient(4, 3);
            Surface dst = TestHost.Run("Cutter", src);
            Assert.Equal(src[3, 2], dst[3, 2]);
        }

        [Fact]
        public void SaveResultWritesTheSlicesAndATableThatJoinsThem()
        {
            object painter = Painter();
            // Dragging from 12,8 back to 4,2 still gives the normalised rectangle 4,2 8x6.
            Assert.Equal(new Rectangle(4, 2, 8, 6), Slice(painter, 12, 8, 4, 2));
            Slice(painter, 10, 5, 18, 9); // overlaps the first: refused
            string dir = Path.Combine(Path.GetTempPath(), "p033" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Call(painter, "SaveResult", Path.Combine(dir, "page.html"));

            // One accepted slice yields five PNGs: page_1 is the 20x2 strip above it, page_2 the
            // 4x8 strip to its left and page_3 the slice itself.
            Assert.Equal(5, Directory.GetFiles(dir, "page_*.png").Length);
            string html = File.ReadAllText(Path.Combine(dir, "page.html"));
            Assert.Contains("<td colspan=\"3\" rowspan=\"1\"><img src=\"page_1.png\" width=\"20\" height=\"2\"", html);
            Assert.Contains("<td colspan=\"1\" rowspan=\"2\"><img src=\"page_2.png\" width=\"4\" height=\"8\"", html);
            using (Bitmap user = new Bitmap(Path.Combine(dir, "page_3.png")))
            {
                Assert.Equal(new Size(8, 6), user.Size);
                // Slice pixel 0,0 is source pixel 4,2, so red is 10 * 4 = 40 and green 20 * 2 =
                // 40.
                Assert.Equal(Color.FromArgb(255, 40, 40, 0), user.GetPixel(0, 0));
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void MoveSnapsToGridLines()
        {
            object painter = Painter(60, 40);
            Slice(painter, 4, 2, 12, 8);
            Call(painter, "StartMove", new Point(5, 3));
            // Moved by 45 the right edge is at 57, within 8 of the image's edge 60, so it snaps there.
            Call(painter, "MoveUserPiece", Call(painter, "EndMove", new Point(50, 3)));
            // The piece keeps its 8x6 size, and x moves to 52 so its right edge meets 60; y stays
            // 2 since the drag was level.
            Assert.Equal(new Rectangle(52, 2, 8, 6), painter.GetType().GetProperty("LastSelected").GetValue(painter));
        }

        [Fact]
        public void MarkupLoadsBackOnlyForTheSameImageSize()
        {
            string file = Path.GetTempFileName();
            object painter = Painter();
            Slice(painter, 4, 2, 12, 8);
            Call(painter, "SaveMarkup", file);

            // Markup saved from a 20x10 painter is refused over a 21x10 image and accepted by a
            // fresh 20x10 one, which then reports the slice as last selected.
            Assert.False((bool)Call(Painter(21, 10), "LoadMarkup", file));
            object other = Painter();
            Assert.True((bool)Call(other, "LoadMarkup", file));
            Assert.Equal(new Rectangle(4, 2, 8, 6), other.GetType().GetProperty("LastSelected").GetValue(other));
            File.Delete(file);
        }
    }
}
