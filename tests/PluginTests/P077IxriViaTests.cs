/*
 * Tests the Local stats denoising effect on a 24 x 8 image made of two flat halves plus a
 * repeating noise pattern. Noise is measured as the standard deviation of red over a region inside
 * the left half, and the step between the halves must survive. The tests also compare a
 * dialog-driven render with a direct run, and check that Weight 0 and ShowOriginal copy the
 * source.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PaintDotNet;
using Xunit;

namespace PluginTests
{
    public class P077IxriViaTests
    {
        const string Name = "Local stats denoising";

        // Two flat halves (60 | 190) with fixed noise of +-20.
        static Surface Noisy() => TestHost.Image(24, 8, (x, y) =>
        {
            // The noise term ((7x + 13y) mod 9 - 4) * 5 spans -20..+20. For example, (0, 0) gives
            // 60 - 20 = 40 and (1, 0) gives 60 + 15 = 75.
            byte v = (byte)((x < 12 ? 60 : 190) + ((x * 7 + y * 13) % 9 - 4) * 5);
            return ColorBgra.FromBgr(v, v, v);
        });

        // The progress bar hangs under the first open form, as the host's main window.
        static Surface Run(Surface src, params string[] values)
        {
            // A visible Form exists for the whole run and is disposed right after the result is
            // returned.
            using (Form main = new Form())
            {
                main.Show();
                return TestHost.Run(Name, src, values);
            }
        }

        /// <summary>
        /// Columns 2..9 and rows 0..7 all lie in the left half. The aggregate keeps count, sum and
        /// sum of squares, then returns sqrt(mean of squares - square of mean).
        /// </summary>
        static double Spread(Surface s) => Enumerable.Range(2, 8).SelectMany(x => Enumerable.Range(0, 8).Select(y => (double)s[x, y].R)).Aggregate(new double[3], (a, v) => { a[0]++; a[1] += v; a[2] += v * v; return a; }, a => Math.Sqrt(a[2] / a[0] - a[1] * a[1] / a[0] / a[0]));

        [Fact]
        public void SigmaZeroTakesTheSmoothedStatsLoweringNoiseAndKeepingTheStep()
        {
            Surface src = Noisy(), dst = Run(src, "Sigma=0");
            Assert.True(Spread(dst) < Spread(src) / 2);
            for (int y = 0; y < 8; y++)
            {
                Assert.InRange(dst[8, y].R, 50, 75);
                Assert.InRange(dst[15, y].R, 170, 200);
                // Columns 8 and 15 must stay near 60 and 190, so the edge at column 12 is not
                // smoothed away. R must equal B, so grey stays grey.
                Assert.Equal(dst[8, y].R, dst[8, y].B);
            }
        }

        // The previews and the render after OK share one source, so OK reuses what the last preview computed.
        [Fact]
        public void SigmaZeroSetInTheDialogGivesWhatRunGives()
        {
            Surface src = Noisy(), run = Run(src, "Sigma=0");
            Surface dst = TestHost.Dialog(Name, src, dialog =>
            {
                dialog.Show();
                // DoEvents lets the shown dialog handle its pending messages before the Sigma
                // control is changed.
                Application.DoEvents();
                ((NumericUpDown)dialog.Controls.Find("Sigma", true)[0]).Value = 0;
                dialog.Close();
                return true;
            });
            for (int y = 0; y < 8; y++)
                for (int x = 0; x < 24; x++) Assert.Equal(run[x, y], dst[x, y]);
        }

        [Fact]
        public void ZeroWeightAndShowOriginalCopyTheSource()
        {
            Surface src = Noisy();
            foreach (Surface dst in new[] { Run(src, "Weight=0"), Run(src, "ShowOriginal=true") })
                for (int y = 0; y < 8; y++)
                    for (int x = 0; x < 24; x++)
                        Assert.Equal(src[x, y], dst[x, y]);
        }
    }
}
