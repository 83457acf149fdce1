/*
 * Copies each region from source to destination, then drags pixels sideways. A set number of times
 * it picks a random pixel in the region and repeats that pixel's colour over a random run of
 * pixels to its right. All render calls share one seeded generator behind a lock, because the
 * effect is not flagged SingleThreaded and regions may render at the same time. OnSetRenderInfo
 * copies the four settings into fields before rendering and keeps the magnitude range ordered so
 * the generator's calls stay valid.
 */
using PolyGlitch.Effects.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;
using PaintDotNet.Rendering;
using CodeArtEng.DspToolbox;
using PolyGlitch.DSP;
using PolyGlitch.Effects;
namespace PolyGlitch
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Pixel Drag")]
    public class PolyGlitchPixelDragPlugin : PropertyBasedEffect
    {
        #region UI Initialization
        public static Image StaticIcon
        {
            get
            {
                return Effects.Properties.Resources.icon_pixel_drag;
            }
        }
        public static string StaticName
        {
            get
            {
                return "Pixel Drag";
            }
        }

        public static string SubmenuName
        {
            get
            {
                return "PolyGlitch";
            }
        }
        /// <summary>
        /// Guards _rng and _lastSeed, which concurrent Render calls share.
        /// </summary>
        private readonly object _rngLock = new object();
        private Random _rng = null;
        private int _lastSeed = 1;
        /// <summary>
        /// Returns a value from min up to but not including max, as Random.Next does, and returns
        /// min when the two are equal. A new generator is made only when none exists or Seed has
        /// changed. With an unchanged seed the sequence carries on across regions and renders
        /// instead of restarting.
        /// </summary>
        private int GetRandom(int min, int max)
        {
            lock (_rngLock)
            {
                if (_rng == null || _lastSeed != Seed)
                {
                    _lastSeed = Seed;
                    _rng = new Random(Seed);
                }
                return _rng.Next(min, max);
            }
        }
        public PolyGlitchPixelDragPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }
        public enum PropertyNames
        {

            Seed,
            Count,
            MagnitudeMin,
            MagnitudeMax

        }
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Seed, ControlInfoPropertyNames.DisplayName, "Seed");
            configUI.SetPropertyControlValue(PropertyNames.Count, ControlInfoPropertyNames.DisplayName, "Count");
            configUI.SetPropertyControlValue(PropertyNames.MagnitudeMin, ControlInfoPropertyNames.DisplayName, "Magnitude Min");
            configUI.SetPropertyControlValue(PropertyNames.MagnitudeMax, ControlInfoPropertyNames.DisplayName, "Magnitude Max");
            return configUI;
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>
             {
                 new Int32Property(PropertyNames.Seed, 1, 1, 65535),
                 new Int32Property(PropertyNames.Count, 50, 1, 500),
                 new Int32Property(PropertyNames.MagnitudeMin, 4, 1, 256),
                 new Int32Property(PropertyNames.MagnitudeMax, 16, 1, 256)
             }; ;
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
            this.Seed = newToken.GetProperty<Int32Property>(PropertyNames.Seed).Value;
            this.Count = newToken.GetProperty<Int32Property>(PropertyNames.Count).Value;
            this.MagnitudeMin = newToken.GetProperty<Int32Property>(PropertyNames.MagnitudeMin).Value;
            this.MagnitudeMax = newToken.GetProperty<Int32Property>(PropertyNames.MagnitudeMax).Value;

            // Random.Next throws when min exceeds max, so an inverted range is collapsed. Min 20
            // with Max 10 becomes 10 and 10, and the corrected minimum is written back into the
            // token.
            if( MagnitudeMax < MagnitudeMin)
            {
                MagnitudeMin = MagnitudeMax;
                newToken.SetPropertyValue(PropertyNames.MagnitudeMin, MagnitudeMin);
            }
                base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Defaults match the property defaults and are replaced in OnSetRenderInfo.
        /// </summary>
        private int Seed = 1;
        private int Count = 50;
        private int MagnitudeMin = 4, MagnitudeMax = 16;
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            Rectangle selection = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            int centerX = (((selection.Right - selection.Left) / 2));
            int centerX2 = selection.Left;
            int centerY = (((selection.Bottom - selection.Top) / 2));
            int centerY2 = selection.Top;

            // Draw the actual source data first
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // Cancellation is checked only while copying rows; the drag loop below has no
                // check and runs all Count iterations.
                if (IsCancelRequested) return;
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    ColorBgra srcPixel = src[x, y];

                    dst[x, y] = srcPixel;
                }
            }

            int randomX, randomY;
            // The copy has to finish before this loop, because each drag overwrites pixels already
            // copied into dst.
            for (int i = 0; i < Count; i++)
            {
                // Both coordinates fall inside rect, because the upper bounds are exclusive.
                randomX = GetRandom(rect.Left, rect.Right);
                randomY = GetRandom(rect.Top, rect.Bottom);

                // Draw a row from the original data starting at the random coords
                int magnitude = GetRandom(MagnitudeMin, MagnitudeMax);
                // The run length ranges from MagnitudeMin to MagnitudeMax - 1, so the defaults 4
                // and 16 give runs of 4 to 15 pixels. Each run starts on the picked pixel itself.
                for (int xSection = 0; xSection < magnitude; xSection++)
                {
                    // Runs stop at the region's right edge: a pick at rect.Right - 3 with
                    // magnitude 10 writes only 3 pixels.
                    if (randomX + xSection < rect.Right)
                        dst[randomX + xSection, randomY] = src[randomX, randomY];
                }
            }
        }
        #endregion
    }
}
