/*
 * Builds a Paint.NET effect that strips rows down to a single colour channel in a repeating
 * pattern, giving a scanline look. The three checkbox settings travel through the token into the
 * Red, Green and Blue fields in OnSetRenderInfo. Render then copies source to destination pixel by
 * pixel, zeroing channels on the selected rows. Rows that match no enabled channel pass through
 * unchanged, and alpha is never altered.
 */
using System.Collections.Generic;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using PolyGlitch.Effects.Properties;
using PolyGlitch.Effects;

namespace PolyGlitch
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Interlace Lines")]
    public class PolyGlitchInterlaceLinesEffect : PropertyBasedEffect
    {
        public static Image StaticIcon
        {
            get { return Resources.icon_interlace;}
        }

        public static string StaticName
        {
            get { return "Interlace Lines"; }
        }

        public static string SubmenuName
        {
            get { return "PolyGlitch"; }
        }

        public enum PropertyNames
        {
            Red,
            Green,
            Blue,
        }

        /// <summary>
        /// Current checkbox states, overwritten from the token before each render.
        /// </summary>
        private bool Red = true;
        private bool Green = true;
        private bool Blue = true;

        public PolyGlitchInterlaceLinesEffect()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            // Each checkbox shows its Description as its label; the empty DisplayName removes the
            // caption above it.
            configUI.SetPropertyControlValue(PropertyNames.Red, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Red, ControlInfoPropertyNames.Description, "Red");
            configUI.SetPropertyControlValue(PropertyNames.Green, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Green, ControlInfoPropertyNames.Description, "Green");
            configUI.SetPropertyControlValue(PropertyNames.Blue, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Blue, ControlInfoPropertyNames.Description, "Blue");
            return configUI;
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>
            {
                new BooleanProperty(PropertyNames.Red, true),
                new BooleanProperty(PropertyNames.Green, true),
                new BooleanProperty(PropertyNames.Blue, true),
            };
            return new PropertyCollection(props);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "Interlace Lines";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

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
            Red = newToken.GetProperty<BooleanProperty>(PropertyNames.Red).Value;
            Green = newToken.GetProperty<BooleanProperty>(PropertyNames.Green).Value;
            Blue = newToken.GetProperty<BooleanProperty>(PropertyNames.Blue).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // y is the surface row, not a row counted within rect, so the stripes line up across
            // rectangles.
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // Cancellation is checked once per row, so a cancelled render leaves the remaining
                // rows of this rectangle unwritten.
                if (IsCancelRequested) return;
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    ColorBgra col = src[x, y];

                    // br counts the enabled channels, and the pattern repeats every br + 1 rows,
                    // so one row in each cycle is left alone. With no channel enabled, br is 0 and
                    // none of the tests below run.
                    int br = (Red ? 1 : 0) + (Green ? 1 : 0) + (Blue ? 1 : 0);

                    if (Red)
                    {
                        // Red takes rows where y is a multiple of br + 1. With all three enabled
                        // the period is 4: row 0 keeps only red, row 3 only green, row 2 only
                        // blue, and row 1 is unchanged.
                        if (y % (br + 1) == 0)
                        {
                            col.G = 0;
                            col.B = 0;
                        }
                    }
                    if (Green)
                    {
                        // Green takes the last row of each cycle. With only green enabled the
                        // period is 2, so odd rows keep only green, whereas red alone takes even
                        // rows.
                        if ((y + 1) % (br + 1) == 0)
                        {
                            col.R = 0;
                            col.B = 0;
                        }
                    }
                    if (Blue)
                    {
                        // Blue takes the row two before the end of each cycle. In every
                        // combination of enabled channels its rows differ from the red and green
                        // rows, so no row has two rules applied.
                        if ((y + 2) % (br + 1) == 0)
                        {
                            col.R = 0;
                            col.G = 0;
                        }
                    }

                    dst[x, y] = col;
                }
            }
        }
    }
}
