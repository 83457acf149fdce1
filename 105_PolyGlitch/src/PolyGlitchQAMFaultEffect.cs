using CodeArtEng.DspToolbox;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PolyGlitch.DSP;
using PolyGlitch.Effects.Forms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PolyGlitch.Effects;

namespace PolyGlitch
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "QAM Fault")]
    public class PolyGlitchQAMFaultEffect : Effect
    {
        #region EffectBoilerplate
        public static Image StaticIcon { get { return null; } }
        public static string StaticName { get { return "QAM Fault"; } }
        public static string SubmenuName { get { return "PolyGlitch"; } }
        public PolyGlitchQAMFaultEffect() : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable) { }
        #endregion

        #region Config Dialog Creation
        /// <summary>
        /// Paint.NET offers this dialog because the effect is constructed with
        /// EffectFlags.Configurable.
        /// </summary>
        public override EffectConfigDialog CreateConfigDialog()
        {
            return new QAMFaultConfigDialog();
        }
        #endregion

        #region Rendering Functions
        /// <summary>
        /// rois, startIndex and length serve only the empty check. Any call with at least one
        /// rectangle renders the whole surface.
        /// </summary>
        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
            //Guard
            if (length == 0) { return; }

            Render(parameters as QAMFaultConfigToken, dstArgs, srcArgs);
        }

        private void Render(QAMFaultConfigToken qparam, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Holds channel A's index, then channel B's. Position cIdx in this array pairs with
            // outChannels[cIdx] below.
            int[] chanIdxA = { qparam.ChannelIndexA, qparam.ChannelIndexB};
            int sampleFrequencyHz = 1000000;
            // The loops below read four consecutive samples per pixel: the k-th pixel visited in
            // row-major order uses samples 4k to 4k + 3.
            List<DiscreteTimeSignal> inputChannels = SurfaceTranslator.SignalsFromRGB(
                srcArgs.Surface, srcArgs.Bounds, sampleFrequencyHz, 4);

            // When both indexes are equal, inA and inB are the same signal object.
            DiscreteTimeSignal inA = inputChannels[chanIdxA[0]];
            DiscreteTimeSignal inB = inputChannels[chanIdxA[1]];
            DiscreteTimeSignal multiplexOut = QAMMultiplexer.Multiplex(inA, inB, qparam.MultiplexCarrierFrequency, 0);
            var demultiplexOut = QAMMultiplexer.Demultiplex(multiplexOut, qparam.DemultiplexCarrierFrequencyI, qparam.DemultiplexCarrierFrequencyQ,0,0,0);

            // Only the demultiplexed pair is read after this point.
            inA.Clear();
            inB.Clear();
            multiplexOut.Clear();

            // Item1 pairs with channel A and Item2 with channel B.
            var outChannels = new DiscreteTimeSignal[2] { demultiplexOut.Item1, demultiplexOut.Item2 };
            // Index 0 writes red, 1 green, 2 blue, as the token numbers the channels. FromBgr takes no alpha, so the source pixel's
            // alpha is not carried through.
            Func<ColorBgra, byte, ColorBgra>[] channelSetters = new Func<ColorBgra, byte, ColorBgra>[] // Lambdas for Setting channels
            {
                        (c, v) => ColorBgra.FromBgr(c.B, c.G, v),
                        (c, v) => ColorBgra.FromBgr(c.B, v, c.R),
                        (c, v) => ColorBgra.FromBgr(v, c.G, c.R)
            };

            Surface sSurface = srcArgs.Surface;
            Surface dSurface = dstArgs.Surface;
            int sampleIdx = 0;

            for (int j = sSurface.Bounds.Top; j < sSurface.Bounds.Bottom; j++)
            {
                // Cancellation is checked once per row, and returning leaves the remaining
                // destination rows unwritten.
                if (IsCancelRequested) { return; }
                if (chanIdxA[0] != chanIdxA[1])
                {
                    for (int x = sSurface.Bounds.Left; x < sSurface.Bounds.Right; x++)
                    {
                        ColorBgra pixel = sSurface[x, j];

                        for (int cIdx = 0; cIdx < chanIdxA.Length; cIdx++)
                        {
                            int chanIdx = chanIdxA[cIdx];
                            // Example: samples 0.5, 0.5, 0.6 and 0.6 average 0.55, and 0.55 × 255
                            // = 140.25, which floors to 140 for that channel. Clamp(0, 255) pulls
                            // out-of-range results to the byte limits before the cast.
                            double average = new double[4] { outChannels[cIdx][sampleIdx], outChannels[cIdx][sampleIdx+1], outChannels[cIdx][sampleIdx + 2], outChannels[cIdx][sampleIdx + 3] }.Average();
                            pixel = channelSetters[chanIdx](pixel, (byte)System.Math.Floor(average * 255).Clamp(0, 255));
                        }
                        dSurface[x, j] = pixel;
                        // sampleIdx is never reset between rows, so it tracks the pixel's position
                        // across the whole image.
                        sampleIdx += 4;
                    }
                }
                else
                {
                    for (int x = sSurface.Bounds.Left; x < sSurface.Bounds.Right; x++)
                    {
                        ColorBgra pixel = sSurface[x, j];
                        // Average QAM modulation for 2x the sample width
                        // Since we can only use one channel, there will be twice as many samples (stored on output channels 0 and 1)
                        double average = new double[8] { outChannels[0][sampleIdx], outChannels[0][sampleIdx + 1], outChannels[0][sampleIdx + 2], outChannels[0][sampleIdx + 3],
                            outChannels[1][sampleIdx], outChannels[1][sampleIdx + 1], outChannels[1][sampleIdx + 2], outChannels[1][sampleIdx + 3]    }.Average();
                        // Example: first-output samples averaging 0.4 and second-output samples
                        // averaging 0.6 give 0.5, and 0.5 × 255 = 127.5, which floors to 127. Only
                        // channel A's setter runs on this path.
                        double avVal = System.Math.Floor(average * 255); // Convert from [0,1] to [0,255]
                        // Setting the channel directly. Clamp it or we might get a runtime error which we don't want.
                        pixel = channelSetters[chanIdxA[0]](pixel, (byte)(avVal.Clamp(0, 255)));
                        dSurface[x, j] = pixel;
                        sampleIdx += 4;
                    }
                }
            }
        }
        #endregion
    }
}
