/*
 * Shifts each row of a region sideways by an amount that follows a logistic curve down the region,
 * so the shift grows from the top row to the bottom row. Amount scales the shift, and a negative
 * Amount turns it negative. Shifted positions wrap within the region's width and are read back
 * from the source with bilinear sampling. OnSetRenderInfo copies Amount from the token before
 * rendering.
 */
using PolyGlitch.Effects.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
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
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Sigmoid Shifter")]
    public class PolyGlitchSigmoidShifterPlugin : PropertyBasedEffect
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
                return "Sigmoid Shifter";
            }
        }

        public static string SubmenuName
        {
            get
            {
                return "PolyGlitch";
            }
        }
        public PolyGlitchSigmoidShifterPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable | EffectFlags.SingleThreaded)
        {
        }
        public enum PropertyNames
        {
            Amount,
        }
        private double Amount = 0;
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount, ControlInfoPropertyNames.DisplayName, "Amount");
            return configUI;
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>
             {
                 new DoubleProperty(PropertyNames.Amount, 0, -10, 10)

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

            this.Amount = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {

            Rectangle selection = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            int centerX = (((selection.Right - selection.Left) / 2));
            int centerX2 = selection.Left;
            int centerY = (((selection.Bottom - selection.Top) / 2));
            int centerY2 = selection.Top;
            // y counts rows from the region's top, so each region gets its own curve based on its
            // own height and width.
            for (int y = 0; y < rect.Height; ++y)
            {
                if (IsCancelRequested) return;
                // Maps rows onto roughly -1 to 1: in a region 100 rows tall, row 0 gives -1, row
                // 50 gives 0 and row 99 gives 0.98.
                double scaleY = (y - rect.Height / 2.0) / (rect.Height / 2.0);
                // The logistic value runs from about 0.27 at the top to about 0.73 at the bottom
                // and is scaled by the region width. At the middle row of a 100-pixel-wide region
                // with Amount 1, the shift is 50.
                double sigmoid = (1 / (1 + Math.Pow(Math.E, -scaleY))) * rect.Width;
                sigmoid *= Amount;
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    // The remainder wraps the shifted position within the width: with Left 0,
                    // width 100 and shift 50, x = 60 reads from 10. C# keeps the sign of a
                    // negative remainder, so a shift of -50 at x = 10 gives -40.
                    float offset = (float)(rect.Left + (x + sigmoid - rect.Left) % (rect.Right - rect.Left));
                    // A negative position is mirrored, so -40 becomes 40.
                    if (offset < 0)
                        offset = -offset;
                    // Sampling at a fractional x blends neighbouring source pixels, because the
                    // shift is usually not a whole number.
                    dst[x, y + rect.Top] = src.GetBilinearSample(offset, (float)(y + rect.Top));
                }
            }
        }

        #endregion
    }
}
