/*
 * A Paint.NET effect that applies one of seven per-pixel colour changes chosen from a list, with a
 * 0–255 slider setting its strength. OnCreatePropertyCollection declares the two settings and
 * OnCreateConfigUI labels them. OnSetRenderInfo copies the current values into fields, which
 * OnRender then passes over each region of interest pixel by pixel through Render.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.Collections.Generic;
using System.Drawing;

namespace velvaRio
{
    /// <summary>
    /// Ties the effect to the support-info class above for author, version and site details.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "bririvik")]
    public class velvaRioPlugin
        : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Основные цветовые эффекты";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(velvaRioPlugin), "ico_basic.png");
            }
        }

        /// <summary>
        /// The Configurable flag makes Paint.NET show the settings dialog before rendering.
        /// </summary>
        public velvaRioPlugin()
            : base(StaticName, StaticIcon, "Color", EffectFlags.Configurable)
        {
        }

        public enum PropertyNames
        {
            Amount1,
            Amount2
        }

        /// <summary>
        /// Declaration order matters: OnSetRenderInfo turns the chosen option into its ordinal 0–6,
        /// and Render matches those numbers.
        /// </summary>
        public enum Amount1Options
        {
            Amount1Option1,
            Amount1Option2,
            Amount1Option3,
            Amount1Option4,
            Amount1Option5,
            Amount1Option6,
            Amount1Option7
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            props.Add(StaticListChoiceProperty.CreateForEnum<Amount1Options>(PropertyNames.Amount1, Amount1Options.Amount1Option1, false));
            // Slider defaults to 0 and is limited to 0–255, which keeps every mode's arithmetic
            // within small integers.
            props.Add(new Int32Property(PropertyNames.Amount2, 0, 0, 255));
            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Тип эффекта");
            // Each enum value gets a display label, in the same order the Render branches use.
            PropertyControlInfo Amount1Control = configUI.FindControlForPropertyName(PropertyNames.Amount1);
            Amount1Control.SetValueDisplayName(Amount1Options.Amount1Option1, "Осветление");
            Amount1Control.SetValueDisplayName(Amount1Options.Amount1Option2, "Затемнение");
            Amount1Control.SetValueDisplayName(Amount1Options.Amount1Option3, "Изменение яркости");
            Amount1Control.SetValueDisplayName(Amount1Options.Amount1Option4, "Инвертировать цвета");
            Amount1Control.SetValueDisplayName(Amount1Options.Amount1Option5, "Оттенки серого");
            Amount1Control.SetValueDisplayName(Amount1Options.Amount1Option6, "Огрубление");
            Amount1Control.SetValueDisplayName(Amount1Options.Amount1Option7, "Установка порога");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Шкала настройки");

            return configUI;
        }

        /// <summary>
        /// Written by OnSetRenderInfo and only read by Render, so a render always uses the last
        /// token's values.
        /// </summary>
        private byte Amount1;
        private int Amount2;

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // The list value is the boxed enum; casting to int then byte gives its ordinal, e.g.
            // Amount1Option4 becomes 3.
            Amount1 = (byte)(int)(newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount1)).Value;
            Amount2 = (newToken.GetProperty<Int32Property>(PropertyNames.Amount2)).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "http://plugins.example - Основные цветовые эффекты - учебный скрипт";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// Handles only rois[startIndex] through rois[startIndex + length - 1]; other slices may go
        /// to other calls.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    // p is a copy of the source pixel, so its alpha passes through unchanged to
                    // dst.
                    ColorBgra p = src[x, y];
                    int R = p.R;
                    int G = p.G;
                    int B = p.B;
                    // A holds the slider value, not the alpha channel.
                    int A = Amount2;
                    if (Amount1 == 0)
                    {
                        // Mode 0 adds the slider value, e.g. R=200, A=100 gives 300, clamped to
                        // 255 below.
                        R += A;
                        G += A;
                        B += A;
                    }
                    if (Amount1 == 1)
                    {
                        R -= A;
                        G -= A;
                        B -= A;
                    }
                    if (Amount1 == 2)
                    {
                        // Mode 2 multiplies by the slider: A=0 turns the pixel black, A=2 turns
                        // R=100 into 200.
                        R *= A;
                        G *= A;
                        B *= A;
                    }
                    if (Amount1 == 3)
                    {
                        // Mode 3 inverts and ignores the slider.
                        R = 255 - R;
                        G = 255 - G;
                        B = 255 - B;
                    }
                    if (Amount1 == 4)
                    {
                        // Mode 4 uses the integer mean, e.g. (30+60+90)/3 = 60 on all three
                        // channels.
                        R = (R + G + B) / 3;
                        G = R;
                        B = R;
                    }
                    // A=0 is skipped to avoid division by zero. Each channel drops its remainder,
                    // e.g. 200 - 200 % 64 = 192.
                    if (Amount1 == 5 && A != 0)
                    {
                        R = R - R % A;
                        G = G - G % A;
                        B = B - B % A;
                    }
                    if (Amount1 == 6)
                    { 
                        // Mode 6 pushes channels near either end to the extreme, e.g. A=50 sends
                        // 30 to 0 and 220 (above 205) to 255, leaving 50–205 as is.
                        if (R < A) R = 0; 
                        if (R > 255 - A) R = 255; 
                        if (G < A) G = 0; 
                        if (G > 255 - A) G = 255; 
                        if (B < A) B = 0; 
                        if (B > 255 - A) B = 255;
                    }
                    // Clamping brings the results of modes 0–2 back into 0–255 before storing.
                    p.R = Int32Util.ClampToByte(R);
                    p.G = Int32Util.ClampToByte(G);
                    p.B = Int32Util.ClampToByte(B);
                    dst[x, y] = p;
                }
            }
        }
    }
}
