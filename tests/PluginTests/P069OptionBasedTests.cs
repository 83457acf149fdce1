/*
 * Tests the EMF/WMF loader end to end. Two small vector pictures are built byte by byte in memory,
 * and one of them is also gzip-compressed. Each is written to a temporary file and opened through
 * the host's main window. A Windows Forms timer polls for the load dialog and hands it to a
 * per-test callback, which accepts it, cancels it, or changes its DPI before accepting. The tests
 * then check colours on either side of the boundary between the two halves, the doubled size at
 * 192 dpi, the exception on cancel, and that the main window still paints while the loader runs.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using PaintDotNet;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P069OptionBasedTests
    {
        // 100x50 px at 96 dpi, no pen: red over x 0..50, blue over x 50..100.
        private static byte[] Emf()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            // The header is written as 22 ints. The int that lands at byte offset 48 is written as
            // 0 and patched at the end.
            int[] header = { 1, 88, 0, 0, 99, 49, 0, 0, 2645, 1322, 0x464D4520, 0x10000, 0, 9, 3, 0, 0, 0, 960, 480, 254, 127 };
            foreach (int v in header) w.Write(v);
            w.Write(37); w.Write(12); w.Write(unchecked((int)0x80000008)); // select NULL_PEN
            for (int i = 0; i < 2; i++)
            {
                // There are two passes, one per half: i = 0 covers x 0..50 and i = 1 covers x
                // 50..100. Each brush is created under handle i + 1 and selected, then used for
                // one four-point polygon whose corner coordinates are written as 16-bit values.
                int x0 = 50 * i, x1 = x0 + 50;
                w.Write(39); w.Write(24); w.Write(i + 1); w.Write(0); w.Write(i == 0 ? 0x0000FF : 0xFF0000); w.Write(0); // solid brush
                w.Write(37); w.Write(12); w.Write(i + 1);
                w.Write(86); w.Write(44); w.Write(x0); w.Write(0); w.Write(x1); w.Write(50); w.Write(4); // POLYGON16
                foreach (int p in new[] { x0, 0, x1, 0, x1, 50, x0, 50 }) w.Write((short)p);
            }
            w.Write(14); w.Write(20); w.Write(0); w.Write(16); w.Write(20); // EOF
            byte[] f = ms.ToArray();
            // Overwrites the placeholder int at byte offset 48 with the finished length, which is
            // only known once every record has been written.
            BitConverter.GetBytes(f.Length).CopyTo(f, 48);
            return f;
        }

        // Placeable WMF, 100x50 at 96 dpi: null pen, red rectangle over x 0..50, blue over 50..100.
        private static byte[] Wmf()
        {
            short[] words = {
                unchecked((short)0xCDD7), unchecked((short)0x9AC6), 0, 0, 0, 100, 50, 96, 0, 0, 0,
                1, 9, 0x300, 72, 0, 2, 8, 0, 0,
                4, 0, 0x0103, 1,  8, 0, 0x02FA, 5, 0, 0, 0, 0,  4, 0, 0x012D, 0,
                7, 0, 0x02FC, 0, 0xFF, 0, 0,  4, 0, 0x012D, 1,  7, 0, 0x041B, 50, 50, 0, 0,  4, 0, 0x01F0, 1,
                7, 0, 0x02FC, 0, 0, 0xFF, 0,  4, 0, 0x012D, 1,  7, 0, 0x041B, 50, 100, 0, 50,  4, 0, 0x01F0, 1,
                3, 0, 0 };
            short sum = 0;
            // XOR of the first ten 16-bit words, stored as the eleventh. It must be recomputed
            // whenever any of those ten words changes.
            for (int i = 0; i < 10; i++) sum ^= words[i];
            words[10] = sum;
            // BitConverter writes each short as two bytes in machine order, which is little-endian
            // on x86 and x64.
            return words.SelectMany(BitConverter.GetBytes).ToArray();
        }

        private static byte[] Gzip(byte[] data)
        {
            MemoryStream ms = new MemoryStream();
            // leaveOpen is true so ms survives disposing gz. Disposing gz before ToArray flushes
            // the compressed tail; reading ms inside the using block would give a truncated
            // stream.
            using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress, true)) gz.Write(data, 0, data.Length);
            return ms.ToArray();
        }

        /// <summary>Opens the file from the host's main window; `answer` works the load dialog once it shows.</summary>
        private static Surface Open(string ext, byte[] file, Action<Form> answer)
        {
            // The extension is appended so that the file-type lookup sees it. The same path is
            // deleted in finally whether the load succeeds or throws.
            string path = Path.GetTempFileName() + ext;
            File.WriteAllBytes(path, file);
            // A WinForms timer ticks on the UI thread's message loop, so it keeps firing while the
            // modal load dialog pumps messages. It is stopped before answer runs, so the dialog is
            // answered once.
            Timer timer = new Timer { Interval = 20 };
            timer.Tick += (s, e) =>
            {
                // The dialog is matched by its type's simple name and must also be visible, which
                // skips forms that exist but are not shown yet.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "EmfWmfDialog" && f.Visible);
                if (dialog != null) { timer.Stop(); answer(dialog); }
            };
            timer.Start();
            // MainWindow.Run executes the open inside the host's main window and returns its
            // Surface. An exception from the load, such as the one on cancel, passes out after
            // finally has cleaned up.
            try { return MainWindow.Run(() => EffectHost.Open(TestHost.Loader.FindFileType(path, false), path)); }
            finally { timer.Dispose(); File.Delete(path); }
        }

        /// <summary>
        /// Accepts the dialog by clicking whatever button it registers as its AcceptButton.
        /// </summary>
        private static void Ok(Form dialog) => dialog.AcceptButton.PerformClick();

        /// <summary>
        /// Depth-first search of the control tree by type name. The control itself is returned if
        /// it matches; otherwise the first matching child subtree wins, and null is returned when
        /// nothing matches.
        /// </summary>
        private static Control Find(Control c, string typeName) =>
            c.GetType().Name == typeName ? c : c.Controls.Cast<Control>().Select(k => Find(k, typeName)).FirstOrDefault(k => k != null);

        [Fact]
        public void EmfLoadsAtItsOwnDpiAndAtADoubledOne()
        {
            Surface s96 = Open(".emf", Emf(), Ok);
            Surface s192 = Open(".emf", Emf(), d =>
            {
                Control dpi = Find(d, "OptionDoubleVectorEditBox");
                // SetValues is invoked by reflection with 192 for both axes, twice the file's 96
                // dpi, so every size and coordinate should double.
                dpi.GetType().GetMethod("SetValues").Invoke(dpi, new object[] { 192.0, 192.0 });
                Ok(d);
            });

            // At 96 dpi the colour boundary lies between columns 49 and 50. At 192 dpi it moves to
            // between 99 and 100, and row 25 becomes row 50.
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 255), s96[49, 25]);
            Assert.Equal(ColorBgra.FromBgra(255, 0, 0, 255), s96[50, 25]);
            Assert.Equal(0, s96[s96.Width - 1, s96.Height - 1].A); // transparent background outside the drawing
            Assert.Equal(2 * s96.Width, s192.Width);
            Assert.Equal(2 * s96.Height, s192.Height);
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 255), s192[99, 50]);
            Assert.Equal(ColorBgra.FromBgra(255, 0, 0, 255), s192[100, 50]);
        }

        [Fact]
        public void GzippedWmfLoads()
        {
            // The .wmz extension routes the file through gzip. The WMF bounds of 100 x 50 at 96
            // units per inch give a 100 x 50 surface, red at the top-left and blue at the
            // bottom-right.
            Surface s = Open(".wmz", Gzip(Wmf()), Ok);
            Assert.Equal(100, s.Width);
            Assert.Equal(50, s.Height);
            Assert.Equal(ColorBgra.FromBgra(0, 0, 255, 255), s[0, 0]);
            Assert.Equal(ColorBgra.FromBgra(255, 0, 0, 255), s[99, 49]);
        }

        [Fact]
        public void CancellingTheDialogCancelsTheLoad()
        {
            // Clicking the dialog's CancelButton must abort the open with
            // OperationCanceledException instead of returning a surface.
            Assert.Throws<OperationCanceledException>(() => Open(".emf", Emf(), d => d.CancelButton.PerformClick()));
        }

        [Fact]
        public void TheMainWindowIsPaintedWhileAFileOpens()
        {
            // Copies one screen pixel at (20, 20) inside the main form while Run is active. It
            // must equal SystemColors.Control.
            int seen = MainWindow.Run(() =>
            {
                Form main = Application.OpenForms["MainForm"];
                using (System.Drawing.Bitmap b = new System.Drawing.Bitmap(1, 1))
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b))
                {
                    g.CopyFromScreen(main.PointToScreen(new System.Drawing.Point(20, 20)), System.Drawing.Point.Empty, new System.Drawing.Size(1, 1));
                    return b.GetPixel(0, 0).ToArgb();
                }
            });
            Assert.Equal(System.Drawing.SystemColors.Control.ToArgb(), seen);
        }
    }
}
