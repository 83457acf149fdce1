// Stand-in for CodeArtEng.DspToolbox.Filters' FirstOrderLowPassFilter: a one-pole (RC) IIR low-pass
// filter. Its output state carries over from one ProcessSignal call to the next.
using System;

namespace CodeArtEng.DspToolbox.Filters
{
    public class FirstOrderLowPassFilter
    {
        private double last;

        public FirstOrderLowPassFilter(double cutoffFrequency) { CutoffFrequency = cutoffFrequency; }

        /// <summary>The -3 dB frequency in Hertz.</summary>
        public double CutoffFrequency { get; }

        /// <summary>y[n] = y[n-1] + a (x[n] - y[n-1]), a = dt / (RC + dt), RC = 1 / (2 pi fc).</summary>
        public DiscreteTimeSignal ProcessSignal(DiscreteTimeSignal input)
        {
            double dt = input.SamplingInterval;
            double a = dt / (1.0 / (2 * Math.PI * CutoffFrequency) + dt);
            DiscreteTimeSignal output = new DiscreteTimeSignal(input.SamplingRate);
            foreach (double x in input)
            {
                last += a * (x - last);
                output.Add(last);
            }
            return output;
        }
    }
}
