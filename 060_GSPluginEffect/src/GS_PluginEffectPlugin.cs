using System.Collections.Generic;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace GS_PluginEffect
{
    // This next line configures Paint.NET to call the OnCreateSupportInfo override
    // to create the plugin support info. This way, Paint.NET can read and display
    // information about your plugin in the Effects list without having to load and
    // run your plugin's code.
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Simple Green Screen")]

    public class GS_PluginEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get { return "Simple Green Screen"; }
        }

        public static Image StaticIcon
        {
            get { return new Bitmap(typeof(GS_PluginEffectPlugin), "GS_Logo.png"); }
        }

        public enum PropertyNames
        {
            Amount1,
            Amount2
        }

        /// <summary>
        /// The order matters: OnSetRenderInfo turns the chosen value into its index, and Render
        /// treats 0 as green and anything else as blue.
        /// </summary>
        public enum Amount1Options
        {
            Amount1Option1,
            Amount1Option2
        }

        public GS_PluginEffectPlugin()
            : base(GS_PluginEffectPlugin.StaticName, GS_PluginEffectPlugin.StaticIcon, SubmenuNames.Photo, EffectFlags.Configurable)
        {
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount1Options>(GS_PluginEffectPlugin.PropertyNames.Amount1, 0, false));
            // The default is 40 and the range is 0 to 100. Render divides by this value only when
            // it is above zero.
            props.Add(new Int32Property(GS_PluginEffectPlugin.PropertyNames.Amount2, 40, 0, 100));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(GS_PluginEffectPlugin.PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Screen color");
            configUI.SetPropertyControlType(GS_PluginEffectPlugin.PropertyNames.Amount1, PropertyControlType.RadioButton);
            PropertyControlInfo Amount1Control = configUI.FindControlForPropertyName(GS_PluginEffectPlugin.PropertyNames.Amount1);
            Amount1Control.SetValueDisplayName(Amount1Options.Amount1Option1, "Green");
            Amount1Control.SetValueDisplayName(Amount1Options.Amount1Option2, "Blue");
            configUI.SetPropertyControlValue(GS_PluginEffectPlugin.PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Tolerance");
            return configUI;
        }

        private byte Amount1 = 0; // switching
        private int Amount2 = 40;
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // The enum value is cast to its index, 0 for green and 1 for blue. The fields are set
            // before rendering starts and are only read during rendering.
            Amount1 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(GS_PluginEffectPlugin.PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<Int32Property>(GS_PluginEffectPlugin.PropertyNames.Amount2).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }


        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Simple Green Screen";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // With no rectangles there is nothing to do.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Only alpha changes; the RGB values are copied unchanged from src to dst.
        /// </summary>
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            ColorBgra col;
            int red;
            int green;
            int blue;
            int m;
            int a;
            int difference;

            // Green screen branch. It returns before the blue branch, so each pixel goes through
            // only one of the two loops.
            if (Amount1 == 0)
            {
                for (int y = rect.Top; y < rect.Bottom; ++y)
                {
                    // Check to see if the operation has been cancelled
                    if (IsCancelRequested)
                    {
                        return;
                    }
                    for (int x = rect.Left; x < rect.Right; ++x)
                    {
                        col = src[x, y];

                        red = col.R;
                        green = col.G;
                        blue = col.B;

                        if (red > blue) m = red;
                        else m = blue; //Because we want to find the 2nd biggest of the three channels.

                        // If either other channel is larger, the pixel stays fully opaque.
                        if (green < m) a = 255;
                        else
                        {
                            // When green equals m, the difference is 0. With tolerance 0 that
                            // means alpha 0; otherwise alpha is 255.
                            difference = green - m;//we need to find out what the difference is between the two numbers to compare against the tolerance. 
                            // With tolerance 0 this always holds, so the division below never sees
                            // zero.
                            if (difference >= Amount2) a = 0; //compare the difference to the tolerance, if its bigger we cut the green out completely.
                            else //with the tolerance we calculate the value for alpha.
                            {
                                float difference1 = (float)difference;
                                float tolerance1 = (float)Amount2;
                                // Alpha falls linearly as the difference grows. For example, with
                                // tolerance 40 and difference 20: 255 * (1 - 0.5) = 127.5, which
                                // is truncated to 127.
                                float temporary = 255f * (1f - (difference1 / tolerance1));
                                // The value stays between 1 and 255 because the difference is
                                // below the tolerance here.
                                a = (int)temporary;
                            }
                        }
                        col.A = (byte)a; //set the alpha, off we go to the next pixel
                        dst[x, y] = col;
                    }
                }
                return;
            }

            // Blue screen branch. It mirrors the green branch with the roles of green and blue
            // swapped.
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // Check to see if the operation has been cancelled
                if (IsCancelRequested)
                {
                    return;
                }
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    col = src[x, y]; 

                    red = col.R;
                    green = col.G;
                    blue = col.B;

                    // m is the larger of red and green, the channels that blue must beat.
                    if (red > green) m = red;
                    else m = green; //Because we want to find the 2nd biggest of the three channels.

                    if (blue < m) a = 255;
                    else
                    {
                        difference = blue - m;//we need to find out what the difference is between the two numbers to compare against the tolerance. 
                        // With tolerance 0 this always holds when blue is at least m.
                        if (difference >= Amount2) a = 0; //compare the difference to the tolerance, if its bigger we cut the blue out completely.
                        else //with the tolerance we calculate the value for alpha.
                        {
                            float difference1 = (float)difference;
                            float tolerance1 = (float)Amount2;
                            // The same linear falloff as the green branch. For example, with
                            // tolerance 40 and difference 10: 255 * 0.75 = 191.25, which becomes
                            // 191.
                            float temporary = 255f * (1f - (difference1 / tolerance1));
                            a = (int)temporary;
                        }
                    }
                    col.A = (byte)a; //set the alpha, off we go to the next pixel
                    dst[x, y] = col;
                }
            }
        }
    }
}
