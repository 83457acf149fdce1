// Stand-in for CodeArtEng.DspToolbox's DiscreteTimeSignal: a list of samples taken at a fixed rate.
using System.Collections.Generic;

namespace CodeArtEng.DspToolbox
{
    public class DiscreteTimeSignal : List<double>
    {
        public DiscreteTimeSignal(double samplingRate) { SamplingRate = samplingRate; }

        /// <summary>Samples per second.</summary>
        public double SamplingRate { get; }

        /// <summary>Seconds between two samples.</summary>
        public double SamplingInterval => 1.0 / SamplingRate;
    }
}
