using System;
using System.Collections.Generic;

using CodeArtEng.DspToolbox;
using CodeArtEng.DspToolbox.Filters;

namespace PolyGlitch.DSP
{
    /// <summary>
    /// Provides an API for creating quadrature amplitude modulated signals.
    /// </summary>
    static class QAMMultiplexer
    {
        /// <summary>
        /// Adds two signals together to create a quadrature amplitude modulated signal.
        /// </summary>
        /// <param name="si">The in-phase (cosine-wave driven) signal.</param>
        /// <param name="sq">The quadrature-phase (sine-wave driven) signal.</param>
        /// <param name="freq">The carrier freqency in Hertz (Hz) for the multiplex signal. The sampling rate of <paramref name="si"/> and <paramref name="sq"/> must be at least half this frequency.</param>
        /// <param name="startTime">The start time, in seconds, of the discrete time signal.</param>
        /// <returns>A new <see cref="DiscreteTimeSignal"/> containing the modulated signal.</returns>
        public static DiscreteTimeSignal Multiplex(
            DiscreteTimeSignal si, DiscreteTimeSignal sq, double freq, double startTime)
        {
            // si and sq must share a sampling rate, and sq must hold at least si.Count samples
            // because the output length follows si.
            if (si.SamplingRate != sq.SamplingRate)
                throw new ArgumentException("Input signals must have the same sampling rate.");
            if (si.SamplingRate < (freq / 2))
                throw new ArgumentOutOfRangeException("Input signal sampling rate must be at least twice the carrier frequency.", null as Exception);

            double[] outSignal = new double[si.Count];

            for (int i = 0; i < si.Count; ++i)
            {
                // Time is measured from startTime so a block can continue the carrier phase of a
                // previous one. At 4 samples per second and a 1 Hz carrier, the cosine runs 1, 0,
                // -1, 0.
                var time = startTime + (i * si.SamplingInterval);
                outSignal[i] = (si[i] * Math.Cos(2 * Math.PI * freq * time) + sq[i] * Math.Sin(2 * Math.PI * freq * time));
            }

            var outputSignal = new DiscreteTimeSignal(si.SamplingRate);
            outputSignal.AddRange(outSignal);

            return outputSignal;
        }

        /// <summary>
        /// Splits a multiplexed signal into its two constituent signals.
        /// </summary>
        /// <param name="signal">The signal to split.</param>
        /// <param name="freqI">The carrier frequency (in Hertz) of the in-phase signal. This should be the same as the frequency sent to <see cref="Multiplex"/> when building this signal.</param>
        /// <param name="freqQ">The carrier frequency (in Hertz) of the quadrature-phase signal. This should be the same as the frequency sent to <see cref="Multiplex"/> when building this signal.</param>
        /// <param name="phaseOffsetI">The phase offset, in radians, of the in-phase carrier.</param>
        /// <param name="phaseOffsetQ">The phase offset, in radians, of the quadrature-phase carrier.</param>
        /// <param name="startTime">The start time, in seconds, of the discrete time signal.</param>
        /// <returns>The in-phase and quadrature-phase signals.</returns>
        public static Tuple<DiscreteTimeSignal, DiscreteTimeSignal> Demultiplex(
            DiscreteTimeSignal signal, double freqI, double freqQ, double phaseOffsetI, double phaseOffsetQ, double startTime)
        {
            DiscreteTimeSignal outSignalI = new DiscreteTimeSignal(signal.SamplingRate);
            DiscreteTimeSignal outSignalQ = new DiscreteTimeSignal(signal.SamplingRate);

            // The signals are zero-filled to full length so the loop can assign by index.
            outSignalI.AddRange(new double[signal.Count]);
            outSignalQ.AddRange(new double[signal.Count]);

            // New filters are made on every call, so no filter state carries over between signals.
            var filterI = new FirstOrderLowPassFilter(freqI * 0.5);
            var filterQ = new FirstOrderLowPassFilter(freqQ * 0.5);

            for (int i = 0; i < signal.Count; ++i)
            {
                var time = startTime + (i * signal.SamplingInterval);
                // Multiplying by the carrier turns cos² into (1 + cos 2ωt) / 2. Doubling restores
                // full amplitude, and the low-pass filter, cut off at half the carrier, damps the
                // 2ω term.
                outSignalI[i] = (signal[i] * Math.Cos(phaseOffsetI + 2 * Math.PI * freqI * time)) * 2;
                outSignalQ[i] = (signal[i] * Math.Sin(phaseOffsetQ + 2 * Math.PI * freqQ * time)) * 2;
            }

            outSignalI = filterI.ProcessSignal(outSignalI);
            outSignalQ = filterQ.ProcessSignal(outSignalQ);

            return new Tuple<DiscreteTimeSignal, DiscreteTimeSignal>(
                outSignalI,
                outSignalQ
            );
        }
    }
}
