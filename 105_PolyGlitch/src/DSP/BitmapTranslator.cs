using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using CodeArtEng.DspToolbox;

namespace PolyGlitch.DSP
{
    /// <summary>
    /// Contains methods for digitizing bitmaps (i.e., converting images into one or more digital signals).
    /// </summary>
    public static class BitmapTranslator
    {
        /// <summary>
        /// Converts the specified channel of an image into a <see cref="DiscreteTimeSignal"/>.
        /// </summary>
        /// <param name="bmp">The <see cref="Bitmap"/> to convert.</param>
        /// <param name="channelNumber">The channel to convert into a signal.</param>
        /// <param name="sampleRate">The sample rate of the generated signal.</param>
        /// <returns>A new <see cref="DiscreteTimeSignal"/>.</returns>
        public static DiscreteTimeSignal SignalFromChannel(Bitmap bmp, int channelNumber, int sampleRate)
        {
            return SignalsFromChannel(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height), new int[] { channelNumber }, sampleRate).First();
        }

        /// <summary>
        /// Converts the three colour channels of an image into three <see cref="DiscreteTimeSignal"/>s.
        /// </summary>
        /// <param name="bmp">The <see cref="Bitmap"/> to convert.</param>
        /// <param name="sampleRate">The sample rate of the generated signals.</param>
        /// <returns>A tuple of three new <see cref="DiscreteTimeSignal"/>s.</returns>
        public static Tuple<DiscreteTimeSignal, DiscreteTimeSignal, DiscreteTimeSignal> SignalsFromRGB(Bitmap bmp, int sampleRate)
        {
            List<DiscreteTimeSignal> signals = SignalsFromChannel(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height), new[] { 0, 1, 2 }, sampleRate);

            return new Tuple<DiscreteTimeSignal, DiscreteTimeSignal, DiscreteTimeSignal>(signals[0], signals[1], signals[2]);
        }

        /// <summary>
        /// Returns one signal per requested channel, in the order given, with each sample scaled
        /// from 0..255 to 0.0..1.0, so 255 becomes 1.0. An empty channel list returns an empty list
        /// without locking the bitmap.
        /// </summary>
        public static List<DiscreteTimeSignal> SignalsFromChannel(Bitmap bmp, Rectangle rect, int[] channelNumbers, int sampleRate)
        {
            if (bmp == null) throw new ArgumentNullException("bmp");
            if (channelNumbers == null) throw new ArgumentNullException("channelNumbers");

            if (channelNumbers.Length == 0) return new List<DiscreteTimeSignal>();
            if (channelNumbers.Length > 3) throw new ArgumentOutOfRangeException("channelNumbers", "Too many channels.");
            if (channelNumbers.Any(n => n < 0 || n > 2)) throw new ArgumentOutOfRangeException("channelNumbers", "Channel numbers must be 0, 1, or 2");

            // Allocate the output signals.
            List<DiscreteTimeSignal> outputSignals = new List<DiscreteTimeSignal>();

            // Iterate through the image and append each channel to the output signal array.
            BitmapData bmpData = null;
            byte[] data = null;

            try
            {
                // In Format24bppRgb memory each pixel is stored as blue, green, red, so channel 0
                // reads blue. rect must lie within the bitmap.
                bmpData = bmp.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                var rowBytes = rect.Width * 3;
                var byteCount = (rect.Width * rect.Height * 3);
                data = new byte[byteCount];
                // Rows are copied one at a time because Stride is padded to a multiple of 4 bytes:
                // a width of 5 needs 15 bytes but has a stride of 16. The copied data is packed
                // with no padding.
                for (int row = 0; row < rect.Height; ++row)
                    Marshal.Copy(bmpData.Scan0 + row * bmpData.Stride, data, row * rowBytes, rowBytes);
            }
            finally
            {
                if (bmpData != null) bmp.UnlockBits(bmpData);
            }

            for (int c = 0; c < channelNumbers.Length; ++c)
            {
                outputSignals.Add(new DiscreteTimeSignal(sampleRate));
            }

            if (outputSignals.Count == 1)
            {
                // With a single channel, reading starts at that channel's byte offset and steps
                // one pixel at a time.
                for (int i = channelNumbers[0]; i < data.Length; i += 3)
                    outputSignals[0].Add(data[i] / 255.0);
            }
            else
            {
                for (int i = 0; i < data.Length; ++i)
                {
                    // A repeated channel number matches only its first position, so the later
                    // duplicate's signal stays empty.
                    var signalIndex = Array.IndexOf(channelNumbers, i % 3);
                    if (signalIndex == -1) continue;

                    outputSignals[signalIndex].Add(data[i] / 255.0);
                }
            }
            // Return.
            return outputSignals;
        }
    }
}
