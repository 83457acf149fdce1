/*
 * Tests a set of glitch effects, each run by name through the host on small surfaces whose pixel
 * values let the source of each output pixel be traced. G is the default gradient, Flat gives a
 * single colour with an optional alpha, and Bgr builds opaque colours in blue, green, red order.
 * The raw-file tests write temporary files and delete them after the run. The True Glitch test
 * rebuilds its expected image by saving, flipping and decoding JPEG bytes, then compares whole
 * surfaces.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using PaintDotNet;
using PaintDotNet.Effects;
using PdnHost;
using Xunit;

namespace PluginTests
{
    public class P105PolyGlitchTests
    {
        private static readonly Surface G = TestHost.Gradient(); // R = 20x, G = 30y, B = 7(x+y)
        private static Surface Flat(int w, int h, byte a = 255) => TestHost.Image(w, h, (x, y) => ColorBgra.FromBgra(200, 150, 100, a));
        private static ColorBgra Bgr(int b, int g, int r) => ColorBgra.FromBgr((byte)b, (byte)g, (byte)r);

        [Fact]
        public void RowShifterShiftsEachRowFurtherAndWraps()
        {
            // Amount 2 shifts row y left by 2(y + 1) px with wrap: row 0 reads from x + 2, row 1
            // from x + 4, and row 7 by 16.
            Surface d = TestHost.Run("Row Shifter", G, "Amount=2");
            Assert.Equal(G[2, 0], d[0, 0]);
            Assert.Equal(G[4, 1], d[0, 1]);
            Assert.Equal(G[7, 7], d[7, 7]); // (7 + 16) % 8
        }

        [Fact]
        public void QuadraticLooperSquaresTheScaledX()
        {
            // With only the squared term, column x reads from column 8(x/8)², rounded down, so 4.5
            // becomes 4.
            Surface d = TestHost.Run("Quadratic Looper", G, "XC2=1", "XC1=0");
            Assert.Equal(G[2, 0], d[4, 0]); // 0.5² * 8
            Assert.Equal(G[4, 3], d[6, 3]); // 0.75² * 8 = 4.5
        }

        [Fact]
        public void QuadFlipTurnsEach2x2BlockAndLeavesAnOddColumn()
        {
            // On a 3x2 source the 2x2 block is turned: top-left takes bottom-right and top-right
            // takes bottom-left, while column 2 has no partner and is copied.
            Surface s = TestHost.Gradient(3, 2), d = TestHost.Run("Quad Flip", s);
            Assert.Equal(s[1, 1], d[0, 0]);
            Assert.Equal(s[0, 1], d[1, 0]);
            Assert.Equal(s[2, 0], d[2, 0]);
        }

        [Fact]
        public void RenderRawFileReadsWholeRowsAfterTheOffsetAndNoFileLeavesTheImage()
        {
            string file = Path.GetTempFileName();
            // One leading byte is followed by four copies of an 8-byte pair of pixels, 33 bytes in
            // all; Offset=1 skips the leading byte.
            File.WriteAllBytes(file, new byte[] { 9 }.Concat(Enumerable.Repeat(new byte[] { 10, 20, 30, 255, 50, 60, 70, 255 }, 4).SelectMany(b => b)).ToArray());
            // PixelFormat=3 reads 4 bytes per pixel in blue, green, red, alpha order, so bytes 10,
            // 20, 30 come out as Bgr(10, 20, 30); pixel 5 at (1, 1) is the second of a pair.
            Surface s = Flat(4, 4), d = TestHost.Run("Render Raw File", s, "FileName=" + file, "PixelFormat=3", "Offset=1");
            File.Delete(file);
            Assert.Equal(Bgr(10, 20, 30), d[0, 0]);
            Assert.Equal(Bgr(50, 60, 70), d[1, 1]);
            Assert.Equal(0, d[0, 2].A); // 32 bytes fill two rows of four; the rest is transparent
            // A file name that doesn't exist leaves the source pixel as it was.
            Assert.Equal(s[0, 2], TestHost.Run("Render Raw File", s, "FileName=/nonexistent")[0, 2]);
        }

        [Fact]
        public void RenderRawFilePutsEach24BitRowOfAnOddWidthOnItsOwnRow()
        {
            // 5 pixels of 3 bytes make 15-byte rows, which the bitmap pads to 16.
            string file = Path.GetTempFileName();
            // File pixel i has blue 10(i % 5), green 50(i / 5) and red 200: 5 pixels by 4 rows in
            // 60 unpadded bytes, each 15 of which must land on its own row.
            File.WriteAllBytes(file, Enumerable.Range(0, 4 * 5).SelectMany(i => new byte[] { (byte)(10 * (i % 5)), (byte)(50 * (i / 5)), 200 }).ToArray());
            Surface d = TestHost.Run("Render Raw File", Flat(5, 4), "FileName=" + file, "PixelFormat=2");
            File.Delete(file);
            for (int y = 0; y < 4; y++)
                for (int x = 0; x < 5; x++) Assert.Equal(Bgr(10 * x, 50 * y, 200), d[x, y]);
        }

        [Fact]
        public void CodebookEncryptsIdenticalBlocksAlikeAndKeepsAlpha()
        {
            // Flat 16x2 with alpha 90: equal 16-byte groups of pixels encrypt alike, but the four
            // pixels inside one group differ from each other.
            Surface d = TestHost.Run("Codebook", Flat(16, 2, 90));
            Assert.Equal(d[0, 0], d[4, 0]); // ECB: four equal pixels, one 16-byte block
            Assert.Equal(d[0, 0], d[8, 1]);
            Assert.NotEqual(d[0, 0], d[1, 0]);
            Assert.All(new[] { d[0, 0], d[13, 1] }, c => Assert.Equal(90, c.A));
        }

        [Fact]
        public void CodebookKeepsEachBandsOwnEncryptionAndAlpha()
        {
            // Each call encrypts the whole surface with a fresh key and writes only the 16-row band it renders.
            Surface d = TestHost.Run("Codebook", Flat(64, 48, 255));
            for (int y = 0; y < 48; y++)
                for (int x = 0; x < 64; x++) Assert.Equal(255, d[x, y].A);
            Assert.Equal(d[0, 0], d[60, 15]); // one 16-byte block holds four pixels
            // Rows 16 and 32 start new bands, each encrypted with its own key, so equal source
            // blocks no longer match across those band edges.
            Assert.NotEqual(d[0, 15], d[0, 16]);
            Assert.NotEqual(d[0, 16], d[0, 32]);
        }

        [Fact]
        public void CumulativeMathAddsOrXorsPixelsBackAlongTheLine()
        {
            // By default each channel at (2, 0) adds the pixel one column back: red 40 + 20 = 60
            // and blue 14 + 7 = 21.
            Surface d = TestHost.Run("Cumulative Math", G);
            Assert.Equal(G[1, 0], d[1, 0]); // x <= Amount * Step is copied
            Assert.Equal(Bgr(21, 0, 60), d[2, 0]);
            // Operation 2, run vertically, XORs with the pixel one row up: at (3, 2) blue 35 ^ 28,
            // green 60 ^ 30 and red 60 ^ 60 = 0.
            Assert.Equal(Bgr(35 ^ 28, 60 ^ 30, 0), TestHost.Run("Cumulative Math", G, "Operation=2", "Horizontal=false")[3, 2]);
        }

        [Fact]
        public void InterlaceLinesKeepsOneChannelPerRowInTurn()
        {
            // Column 3 has red 60, green 30y and blue 7(3 + y). Row 0 keeps only red, row 1 is
            // left whole, row 2 keeps only blue and row 3 only green.
            Surface d = TestHost.Run("Interlace Lines", G);
            Assert.Equal(Bgr(0, 0, 60), d[3, 0]);
            Assert.Equal(G[3, 1], d[3, 1]);
            Assert.Equal(Bgr(35, 0, 0), d[3, 2]);
            Assert.Equal(Bgr(0, 90, 0), d[3, 3]);
        }

        [Fact]
        public void LiteralSortSortsEachRowByRed()
        {
            // Red falls as 250 − 40x while green and blue follow other orders, so a sort by red
            // ascending reverses the row, and only a red sort does.
            Surface s = TestHost.Image(6, 1, (x, y) => Bgr(x * 97 % 256, 40 * x, 250 - 40 * x));
            Surface d = TestHost.Run("Literal Sort", s, "Mode=4");
            for (int x = 0; x < 6; x++) Assert.Equal(s[5 - x, 0], d[x, 0]);
        }

        [Fact]
        public void LowPassRisesFromRestAndSettles()
        {
            Surface d = TestHost.Run("Low Pass", TestHost.Image(8, 1, (x, y) => ColorBgra.White));
            Assert.Equal(137, d[0, 0].R); // a = dt / (RC + dt) = 0.5409 at 300 kHz, 1.6 MHz
            // 255 × 0.5409 truncates to 137; each later pixel moves closer to white, and the
            // eighth reaches at least 253.
            Assert.True(d[1, 0].R > 137 && d[7, 0].R >= 253);
        }

        [Fact]
        public void LumisortSmearsABrightPixelRightByItsIntensity()
        {
            // The white pixel at x 2 is smeared right up to x 6 but not to 7, and nothing moves
            // left of it.
            Surface d = TestHost.Run("Lumisort", TestHost.Image(8, 1, (x, y) => x == 2 ? ColorBgra.White : ColorBgra.Black));
            Assert.Equal(ColorBgra.White, d[6, 0]);
            Assert.Equal(ColorBgra.Black, d[7, 0]);
            Assert.Equal(ColorBgra.Black, d[1, 0]);
        }

        [Fact]
        public void PixelDragDrawsStreaksOfOneSourcePixelAndMendsMinAboveMax()
        {
            Surface s = TestHost.Image(8, 4, (x, y) => Bgr(0, 0, 30 * x));
            // With one streak of length 8, x0 is the first changed column in a row, and every
            // pixel from x0 − 1 to the end equals the source at x0 − 1. FirstOrDefault gives 0 for
            // an unchanged row, which is skipped.
            Surface d = TestHost.Run("Pixel Drag", s, "Count=1", "MagnitudeMin=8", "MagnitudeMax=8");
            int changed = 0;
            for (int y = 0; y < 4; y++)
            {
                int x0 = Enumerable.Range(0, 8).FirstOrDefault(x => d[x, y] != s[x, y]);
                if (x0 == 0) continue;
                changed++;
                for (int x = x0 - 1; x < 8; x++) Assert.Equal(s[x0 - 1, y], d[x, y]);
            }
            Assert.Equal(1, changed);
            // With the minimum above the maximum the run still completes, and at most two of the
            // 32 pixels change.
            d = TestHost.Run("Pixel Drag", s, "Count=1", "MagnitudeMin=20", "MagnitudeMax=3");
            Assert.InRange(Enumerable.Range(0, 32).Count(i => d[i % 8, i / 8] != s[i % 8, i / 8]), 0, 2);
        }

        [Fact]
        public void QAMFaultRewritesOnlyTheChosenChannelsAndRefusesACarrierPastNyquist()
        {
            Surface s = Flat(16, 2);
            Surface d = TestHost.Run("QAM Fault", s); // G and B
            // Only green and blue are rewritten, so row 1 keeps red 100 everywhere.
            Assert.All(Enumerable.Range(0, 16), x => Assert.Equal(100, d[x, 1].R));
            Assert.Contains(Enumerable.Range(0, 16), x => d[x, 0].G != 150);
            Assert.Contains(Enumerable.Range(0, 16), x => d[x, 0].B != 200);
            // With both channels set to R, row 1 keeps blue 200 and green 150, and red changes
            // somewhere in row 0.
            d = TestHost.Run("QAM Fault", s, "ChannelA=R", "ChannelB=R");
            Assert.All(Enumerable.Range(0, 16), x => Assert.Equal(Bgr(200, 150, d[x, 1].R), d[x, 1]));
            Assert.Contains(Enumerable.Range(0, 16), x => d[x, 0].R != 100);
            // A multiplex carrier of 3,000,000 is refused with ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => TestHost.Run("QAM Fault", s, "MultiplexCarrierFrequency=3000000"));
        }

        [Fact]
        public void QAMFaultClampsWhiteInsteadOfWrapping()
        {
            // Demodulated white overshoots 1.0 in places: it must clamp to 255, not wrap to near 0.
            Surface d = TestHost.Run("QAM Fault", TestHost.Image(16, 2, (x, y) => ColorBgra.White));
            Assert.All(Enumerable.Range(0, 32), i => Assert.True(d[i % 16, i / 16].G > 100 && d[i % 16, i / 16].B > 100));
        }

        [Fact]
        public void QAMFaultDialogGivesItsTokenBack()
        {
            using (EffectConfigDialog dialog = TestHost.Loader.CreateEffect("QAM Fault").CreateConfigDialog())
            {
                // The clone is changed and assigned back through the setter. ChannelB and
                // MultiplexCarrierFrequency must keep their defaults, B and 80000, through the
                // round trip.
                EffectConfigToken token = (EffectConfigToken)dialog.EffectToken.Clone();
                EffectHost.SetValue(token, "ChannelA", "R");
                EffectHost.SetValue(token, "DemultiplexCarrierFrequencyQ", "1234");
                dialog.EffectToken = token;
                dialog.FinishTokenUpdate();
                object t = dialog.EffectToken;
                Func<string, string> get = p => t.GetType().GetProperty(p).GetValue(t).ToString();
                Assert.Equal(new[] { "R", "B", "80000", "1234" }, new[] { "ChannelA", "ChannelB", "MultiplexCarrierFrequency", "DemultiplexCarrierFrequencyQ" }.Select(get));
            }
        }

        [Fact]
        public void SigmoidShifterShiftsTheMiddleRowOfEachBandByHalfTheWidth()
        {
            Surface s = TestHost.Image(8, 20, (x, y) => Bgr(y, 0, 30 * x));
            // Amount 1 shifts a band's middle row by half the width, 4 px: row 8 in the first
            // 16-row band and row 18 in the band of rows 16..19.
            Surface d = TestHost.Run("Sigmoid Shifter", s, "Amount=1");
            Assert.Equal(s[4, 8], d[0, 8]);
            Assert.Equal(s[5, 18], d[1, 18]); // second band, rows 16..19
        }

        [Fact]
        public void SpiralTransformLaysPixelsInReadingOrderAroundTheCentre()
        {
            // Each pixel's red is 10 times its reading-order place plus one, so every pixel is
            // distinct. The centre stays, s[0,0] moves above it, s[1,0] to the top-right, and
            // s[1,2] to the top-left.
            Surface s = TestHost.Image(3, 3, (x, y) => Bgr(0, 0, 10 * (3 * y + x + 1)));
            Surface d = TestHost.Run("Spiral Transform", s);
            Assert.Equal(s[1, 1], d[1, 1]);
            Assert.Equal(s[0, 0], d[1, 0]);
            Assert.Equal(s[1, 0], d[2, 0]);
            Assert.Equal(s[1, 2], d[0, 0]);
        }

        [Fact]
        public void SpiralTransformCentresOnASelectionAwayFromTheOrigin()
        {
            Surface s = TestHost.Image(5, 5, (x, y) => Bgr(0, 10 * y, 10 * x));
            // The mapping is the same as on the 3x3 surface, moved by the selection's corner (2,
            // 2); for example s[2,2] lands above the centre (3, 3).
            Surface d = TestHost.Run("Spiral Transform", s, new System.Drawing.Rectangle(2, 2, 3, 3), ColorBgra.Black, ColorBgra.White);
            Assert.Equal(s[2, 2], d[3, 2]);
            Assert.Equal(s[3, 2], d[4, 2]);
            Assert.Equal(s[3, 4], d[2, 2]);
        }

        [Fact]
        public void StepSliceDragsTheTopRightAndTheBottomLeft()
        {
            // Red is 10x and green 50y, so each expected pixel names its source column and row.
            Surface s = TestHost.Image(20, 4, (x, y) => Bgr(0, 50 * y, 10 * x));
            Surface d = TestHost.Run("Step Slice", s);
            Assert.Equal(s[8, 0], d[17, 0]); // line 40% = 8, distance 10, midpoint row 2
            Assert.Equal(s[18, 0], d[18, 0]);
            Assert.Equal(s[12, 3], d[3, 3]); // line 60% = 12, dragged left
            Assert.Equal(s[2, 3], d[2, 3]);
        }

        [Fact]
        public void ThreeDisplaceMovesRedByOffsetTimesIntensityClamped()
        {
            Surface d = TestHost.Run("3Displace", G, "OffsetRed=100,0");
            // Only red moves: green 210 and blue 98 are those of (7, 7) itself, while red comes
            // from column 0, which has red 0.
            Assert.Equal(Bgr(98, 210, 0), d[7, 7]); // 7 - 69 clamps to column 0
        }

        [Fact]
        public void ThreeDisplaceReadsAcrossTheHostsBands()
        {
            // Red comes from 10 x intensity rows up, also where that row lies in the band above.
            Surface s = TestHost.Image(4, 64, (x, y) => ColorBgra.FromBgr(255, 255, (byte)(4 * y))), d = TestHost.Run("3Displace", s, "OffsetRed=0,10");
            for (int y = 0; y < 64; y++) Assert.Equal(s[0, Math.Max(0, y - (int)(10 * s[0, y].GetIntensity()))].R, d[0, y].R);
        }

        [Fact]
        public void YuvConversionsMapWhiteAndBlackAndBack()
        {
            Surface s = TestHost.Image(2, 1, (x, y) => x == 0 ? ColorBgra.White : ColorBgra.Black);
            Surface yuv = TestHost.Run("Convert RGB to YUV", s);
            // White maps to 235 in green and black to 16, with 128 in blue and red for both; the
            // reverse conversion restores both colours exactly.
            Assert.Equal(Bgr(128, 235, 128), yuv[0, 0]);
            Assert.Equal(Bgr(128, 16, 128), yuv[1, 0]);
            Surface back = TestHost.Run("Convert YUV to RGB", yuv);
            Assert.Equal(ColorBgra.White, back[0, 0]);
            Assert.Equal(ColorBgra.Black, back[1, 0]);
        }

        [Fact]
        public void TrueGlitchXorsEvery2000thByteOfItsJpegWithItsPlace()
        {
            // The source is written as JPEG; past byte 400 each byte i with i % 2000 == 0 is XORed with i % 256
            // (2000 with 208, 4000 with 160, ...), and the stream is read back. This checkerboard's JPEG is over 2000 bytes.
            Surface s = TestHost.Image(64, 64, (x, y) => (x / 4 + y / 4) % 2 == 0 ? ColorBgra.White : ColorBgra.Black);
            Surface d = TestHost.Run("True Glitch", s);
            Func<bool, Surface> jpeg = flip =>
            {
                MemoryStream m = new MemoryStream();
                using (Bitmap b = s.CreateAliasedBitmap()) b.Save(m, ImageFormat.Jpeg);
                byte[] data = m.ToArray();
                // The loop starts at 2000, so no flipped byte comes before byte 400.
                for (int i = 2000; flip && i < data.Length; i += 2000) data[i] ^= (byte)(i % 256);
                using (Bitmap b = new Bitmap(new MemoryStream(data))) return Surface.CopyFromBitmap(b);
            };
            Surface clean = jpeg(false), glitched = jpeg(true);
            int[] all = Enumerable.Range(0, 64 * 64).ToArray();
            // The clean decode only shows that the flips change some green by more than 60; the
            // effect's output must equal the glitched decode pixel for pixel.
            Assert.Contains(all, i => Math.Abs(glitched[i % 64, i / 64].G - clean[i % 64, i / 64].G) > 60); // the flips show
            Assert.All(all, i => Assert.Equal(glitched[i % 64, i / 64], d[i % 64, i / 64]));
        }

        [Fact]
        public void CodebookKeepsToTheSelection()
        {
            // Codebook writes only the selection of the destination.
            Surface src = TestHost.Gradient(12, 12);
            // The selection covers columns and rows 4..7. Every pixel outside it is compared with
            // the source, and one pixel inside must differ.
            Surface d = TestHost.Run("Codebook", src, new System.Drawing.Rectangle(4, 4, 4, 4), ColorBgra.Black, ColorBgra.White);
            for (int y = 0; y < 12; y++)
                for (int x = 0; x < 12; x++)
                    if (x < 4 || y < 4 || x >= 8 || y >= 8) Assert.Equal(src[x, y], d[x, y]);
            Assert.NotEqual(src[5, 5], d[5, 5]);
        }
    }
}
