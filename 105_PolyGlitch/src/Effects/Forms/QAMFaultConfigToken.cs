/*
 * Holds the settings for a Paint.NET effect: two colour channels, defaulting to G and B, and three
 * carrier frequencies, all defaulting to 80000. ChannelIndexA and ChannelIndexB turn each chosen
 * channel into 0, 1 or 2 for R, G or B. Clone goes through the copy constructor, which copies all
 * five settings.
 */
using System;
using PaintDotNet.Effects;

namespace PolyGlitch.Effects.Forms {
    public class QAMFaultConfigToken : EffectConfigToken {

        public QAMChannel ChannelA { get; set; }
        public QAMChannel ChannelB { get; set; }
        public int MultiplexCarrierFrequency { get; set; }
        public int DemultiplexCarrierFrequencyI { get; set; }
        public int DemultiplexCarrierFrequencyQ { get; set; }

        public int ChannelIndexA {
            get {
                return GetChannelIndex(ChannelA);
            }
        }

        public int ChannelIndexB {
            get {
                return GetChannelIndex(ChannelB);
            }
        }

        /// <summary>
        /// Any QAMChannel value other than R, G or B throws NotImplementedException, so reading
        /// ChannelIndexA or ChannelIndexB throws if that channel holds such a value.
        /// </summary>
        private int GetChannelIndex(QAMChannel channel) {
            switch (channel) {
                case QAMChannel.R:
                    return 0;
                case QAMChannel.G:
                    return 1;
                case QAMChannel.B:
                    return 2;
                default:
                    throw new NotImplementedException();
            }
        }

        public QAMFaultConfigToken() {
            ChannelA = QAMChannel.G;
            ChannelB = QAMChannel.B;
            MultiplexCarrierFrequency = 80000;
            DemultiplexCarrierFrequencyI = 80000;
            DemultiplexCarrierFrequencyQ = 80000;
        }

        /// <summary>
        /// toCopy must not be null, since its properties are read directly.
        /// </summary>
        public QAMFaultConfigToken(QAMFaultConfigToken toCopy) {
            ChannelA = toCopy.ChannelA;
            ChannelB = toCopy.ChannelB;
            MultiplexCarrierFrequency = toCopy.MultiplexCarrierFrequency;
            DemultiplexCarrierFrequencyI = toCopy.DemultiplexCarrierFrequencyI;
            DemultiplexCarrierFrequencyQ = toCopy.DemultiplexCarrierFrequencyQ;
        }

        public override object Clone() {
            return new QAMFaultConfigToken(this);
        }
    }
}
