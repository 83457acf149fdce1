/*
 * Turns each pixel into a gray level built from the ratio between the brightness of the image
 * sampled at a small offset and the pixel's own brightness. That ratio is squared, stretched and
 * clipped, and the source alpha is kept. OnCreatePropertyCollection defines five settings and
 * OnCreateConfigUI labels them. OnSetRenderInfo copies the chosen values into fields, and OnRender
 * then calls Render for each region, which reads those fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using PaintDotNet.Rendering;

namespace ValbeBex
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="ObbeRen")]
    public class ValbeBexPlugin
        : PropertyBasedEffect
    {
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5
        }

        /// <summary>
        /// Working copies of the five settings. The initializers match the property defaults, and
        /// OnSetRenderInfo overwrites all of them before rendering.
        /// </summary>
        int Amount1 = 210;
        int Amount2 = 0;
        int Amount3 = 222;
        double Amount4 = 0.5;
        double Amount5 = 45;

        public static string StaticName
        {
            get
            {
                return "ObbeRen";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(ValbeBexPlugin), "icon.png");
            }
        }

        public ValbeBexPlugin()
            : base(StaticName, StaticIcon, SubmenuNames.Artistic, EffectFlags.Configurable)
        {

        }
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Amount1 is capped at 225, so the divisor 255 minus Amount1 in Render is always at
            // least 30.
            props.Add(new Int32Property(PropertyNames.Amount1, 210, 0, 225));
            props.Add(new Int32Property(PropertyNames.Amount2, 0, 0, 255));
            props.Add(new Int32Property(PropertyNames.Amount3, 222, 129, 255));
            props.Add(new DoubleProperty(PropertyNames.Amount4, 0.5, 0.1, 10));
            props.Add(new DoubleProperty(PropertyNames.Amount5, 45, -180, 180));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Contrast");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Clip Lo");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Clip Hi");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Distance");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Angle");
            configUI.SetPropertyControlType(PropertyNames.Amount5, PropertyControlType.AngleChooser);

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount1)).Value;
            Amount2 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount2)).Value;
            Amount3 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount3)).Value;
            Amount4 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount4)).Value;
            Amount5 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount5)).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Add help button to effect UI
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "ObbeRen- v1.2";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            // Handles only the entries of rois from startIndex, for length entries.
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        void Render(Surface dst, Surface src, Rectangle rect)
        {
            ColorBgra pixel2;
            Color QAColor;
            double dstbrightness;
            double srcbrightness;

            // Offset of the sampled pixel: Amount4 along the direction Amount5, in degrees. With
            // the defaults 0.5 and 45, both parts are about 0.354. The x part is named distance
            // and the y part angle.
            float distance = (float)(Amount4 * Math.Cos(Amount5*Math.PI/180));
            float angle = (float)(Amount4 * Math.Sin(Amount5*Math.PI/180));

            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                // Cancellation is checked once per row.
                if (IsCancelRequested) return;

                for (int x = rect.Left; x < rect.Right; x++)
                {
                    // Sampling is bilinear and wraps at the image edges, so fractional offsets and
                    // border pixels still get a value.
                    pixel2 = src.GetBilinearSampleWrapped(x + distance, y + angle);
                    QAColor = pixel2.ToColor();
                    dstbrightness = QAColor.GetBrightness();

                    // pixel2 is reassigned here so that the alpha written at the end comes from
                    // the unshifted source pixel.
                    pixel2 = src[x,y];
                    QAColor = pixel2.ToColor();
                    srcbrightness = QAColor.GetBrightness();

                    // A black source pixel gives 0 instead of a division by zero. For example,
                    // shifted brightness 0.6 over source brightness 0.5 gives 1.2, which squares
                    // to 1.44, and 1.44 times 255 is 367.2, clamped to 255.
                    srcbrightness = srcbrightness == 0? 0: dstbrightness / srcbrightness;
                    srcbrightness *= srcbrightness;

                    srcbrightness *= 255;
                    srcbrightness = srcbrightness > 255? 255: srcbrightness;

                    // Stretches the range from Amount1 to 255 onto 0 to 255. With Amount1 at 210,
                    // a value of 255 becomes 45*255/45 = 255. Anything at or below 210 becomes 0:
                    // a ratio of 0.9 gives 206.55, so 0.
                    double factor = 255 - Amount1;
                    srcbrightness -= Amount1;
                    srcbrightness = srcbrightness < 0? 0: srcbrightness;

                    srcbrightness *= 255;
                    srcbrightness /= factor;

                    // Values under Clip Lo become black and values over Clip Hi become white. The
                    // result never exceeds 255, so the byte cast keeps it.
                    srcbrightness = srcbrightness < Amount2? 0: srcbrightness > Amount3? 255: srcbrightness;

                    dst[x,y] = ColorBgra.FromBgra((byte)srcbrightness, (byte)srcbrightness, (byte)srcbrightness, pixel2.A);
                }
            }
        }
    }
}
