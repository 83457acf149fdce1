/*
 * Applies a first-order low-pass filter to the image as if its pixels were a signal. Each region's
 * colour values become three sample sequences, one per channel, and each sequence is filtered with
 * a cutoff taken from the Frequency setting. The filtered samples are written back pixel by pixel
 * in row order. OnSetRenderInfo must run before rendering so the field holds the chosen frequency.
 * The effect is flagged SingleThreaded.
 */
using PolyGlitch.ColourSpaces;
using PolyGlitch.DSP;
using PolyGlitch.Effects.Properties;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;
using PaintDotNet.Rendering;
using CodeArtEng.DspToolbox;
using CodeArtEng.DspToolbox.Filters;
using PolyGlitch.Effects;
namespace PolyGlitch
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Low Pass")]
    public class PolyGlitchLowPassPlugin : PropertyBasedEffect
    {
        #region UI Initialization
        public static Image StaticIcon
        {
            get
            {
                return null;
            }
        }
        public static string StaticName
        {
            get
            {
                return "Low Pass";
            }
        }

        public static string SubmenuName
        {
            get
            {
                return "PolyGlitch";
            }
        }
        public PolyGlitchLowPassPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable | EffectFlags.SingleThreaded)
        {
        }
        public enum PropertyNames
        {
            Frequency
        }
        /// <summary>
        /// Mirrors the property default of 300, read as kilohertz; OnSetRenderInfo replaces it
        /// before each render.
        /// </summary>
        private double Frequency = 300.0f;
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);


            configUI.SetPropertyControlValue(PropertyNames.Frequency, ControlInfoPropertyNames.DisplayName, "Frequency (KHz)");
            return configUI;
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>
             {
                 new DoubleProperty(PropertyNames.Frequency, 300.0f, 4, 800)
             };
            return new PropertyCollection(props);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {

            props[ControlInfoPropertyNames.WindowTitle].Value = StaticName;
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        #endregion

        #region Rendering

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {

            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {

            // Copies the chosen frequency into the field that Render reads, before the base class
            // stores the token.
            this.Frequency = newToken.GetProperty<DoubleProperty>(PropertyNames.Frequency).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            RenderArgs srcArgs = SrcArgs;
            RenderArgs dstArgs = DstArgs;


            // Only the pixels inside rect are converted, so each region is filtered on its own,
            // and a new filter is built for every region.
            List<DiscreteTimeSignal> channels = SurfaceTranslator.SignalsFromRGB(srcArgs.Surface, rect, 1600000);

            // The UI value is in kilohertz, so it is multiplied by 1000: the default 300 becomes a
            // 300000 Hz cutoff.
            FirstOrderLowPassFilter rFilt = new FirstOrderLowPassFilter(Frequency * 1000);

            DiscreteTimeSignal red = rFilt.ProcessSignal(channels[0]);
            DiscreteTimeSignal green = rFilt.ProcessSignal(channels[1]);
            DiscreteTimeSignal blue = rFilt.ProcessSignal(channels[2]);


            // index advances in the same row-major order as these loops, so sample n is written to
            // pixel (rect.Left + n % width, rect.Top + n / width).
            int index = 0;
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                if (IsCancelRequested) return;
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    // Samples are scaled by 255, clamped, then truncated by the cast: 0.5 gives
                    // 127.5 and becomes 127, while 1.2 gives 306 and becomes 255.
                    byte rSample = (byte)PaintDotNet.DoubleExtensions.Clamp(red[index] * 255, 0, 255);
                    byte gSample = (byte)PaintDotNet.DoubleExtensions.Clamp(green[index] * 255, 0, 255);
                    byte bSample = (byte)PaintDotNet.DoubleExtensions.Clamp(blue[index] * 255, 0, 255);
                    // FromBgr takes blue first, so channel 0 ends up in the red byte. The source
                    // alpha is never read.
                    dst[x, y] = ColorBgra.FromBgr(bSample, gSample, rSample);
                    index++;
                }
            }
        }
        #endregion
    }
}
