/*
 * Builds a Paint.NET effect that sorts the pixels of each row by a chosen key: intensity, an HSL
 * component, or one colour channel. OnSetRenderInfo stores the selected SortMode in Mode. For
 * every row of every rectangle, Render copies the source pixels into a list, sorts it with the
 * comparison from GetComparer and writes the result back from left to right. Sorting is confined
 * to a rectangle's own span of the row, so a row split across rectangles is ordered piece by
 * piece. The effect is registered as single-threaded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using PolyGlitch.Effects.Properties;
using PolyGlitch.Helpers;
using PolyGlitch.Effects;

namespace PolyGlitch
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Literal Sort")]
    public class PolyGlitchLiteralSortPlugin : PropertyBasedEffect
    {
        public static Image StaticIcon
        {
            get { return Resources.icon_literal_sort; }
        }

        public static string StaticName
        {
            get { return "Literal Sort"; }
        }

        public static string SubmenuName
        {
            get { return "PolyGlitch"; }
        }

        public enum PropertyNames
        {
            Mode,
        }

        /// <summary>
        /// The declaration order differs from the dialog order; this causes no mismatch because the
        /// dialog stores the enum objects themselves.
        /// </summary>
        public enum SortMode
        {
            Intensity,
            Luminosity,
            Saturation,
            Hue,
            Red,
            Green,
            Blue,
        }

        /// <summary>
        /// Selected key, read by GetComparer on every row.
        /// </summary>
        public SortMode Mode = SortMode.Intensity;

        public PolyGlitchLiteralSortPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable | EffectFlags.SingleThreaded)
        {
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(PropertyNames.Mode, ControlInfoPropertyNames.DisplayName, "Mode");
            return configUI;
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            // The dialog lists Hue second, so default index 1 selects Hue rather than Intensity.
            List<Property> props = new List<Property> 
            {
                new StaticListChoiceProperty(PropertyNames.Mode, new object[] { SortMode.Intensity, SortMode.Hue, SortMode.Saturation, SortMode.Luminosity, SortMode.Red, SortMode.Green, SortMode.Blue }, 1),
            };
            return new PropertyCollection(props);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "Literal Sort";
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
            // Value is the SortMode object chosen from the list, so the cast restores it directly.
            Mode = (SortMode)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Mode).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                if (IsCancelRequested) return;
                // A fresh list per row holds only this rectangle's part of the row, from rect.Left
                // to rect.Right - 1.
                List<ColorBgra> colors = new List<ColorBgra>();
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    colors.Add(src[x,y]);
                }
                // List.Sort is not stable, so pixels with equal keys may end up in any order among
                // themselves. Keys ascend from left to right.
                colors.Sort(GetComparer());
                // j walks the sorted list while x walks the row, so colors[0] lands at rect.Left.
                int j = 0;
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    dst[x, y] = colors[j];
                    ++j;
                }
            }
        }

        /// <summary>
        /// Returns an ascending comparison for the current Mode: 0 for equal keys, -1 when the
        /// first key is smaller, 1 otherwise. The HSL modes convert both pixels with
        /// ColourHelpers.RGB2HSL on every comparison and then compare a single component.
        /// </summary>
        Comparison<ColorBgra> GetComparer()
        {
            switch (Mode)
            {
                case SortMode.Intensity:
                    // Intensity comes from ColorBgra.GetIntensity, a weighted mix of the three
                    // colour channels.
                    return delegate(ColorBgra a, ColorBgra b)
                    {
                        double al = a.GetIntensity();
                        double bl = b.GetIntensity();
                        if (al == bl) return 0;
                        return al < bl ? -1 : 1;
                    };
                case SortMode.Luminosity:
                    return delegate(ColorBgra a, ColorBgra b)
                    {
                        HSLColor ahsl = ColourHelpers.RGB2HSL(a.R, a.G, a.B);
                        HSLColor bhsl = ColourHelpers.RGB2HSL(b.R, b.G, b.B);
                        double al = ahsl.L;
                        double bl = bhsl.L;
                        if (al == bl) return 0;
                        return al < bl ? -1 : 1;
                    };
                case SortMode.Saturation:
                    return delegate(ColorBgra a, ColorBgra b)
                    {
                        HSLColor ahsl = ColourHelpers.RGB2HSL(a.R, a.G, a.B);
                        HSLColor bhsl = ColourHelpers.RGB2HSL(b.R, b.G, b.B);
                        double al = ahsl.S;
                        double bl = bhsl.S;
                        if (al == bl) return 0;
                        return al < bl ? -1 : 1;
                    };
                case SortMode.Hue:
                    return delegate(ColorBgra a, ColorBgra b)
                    {
                        HSLColor ahsl = ColourHelpers.RGB2HSL(a.R, a.G, a.B);
                        HSLColor bhsl = ColourHelpers.RGB2HSL(b.R, b.G, b.B);
                        double al = ahsl.H;
                        double bl = bhsl.H;
                        if (al == bl) return 0;
                        return al < bl ? -1 : 1;
                    };                    
                // The channel modes compare the raw byte values, 0 to 255, directly.
                case SortMode.Red:
                    return delegate(ColorBgra a, ColorBgra b)
                    {
                        if (a.R == b.R) return 0;
                        return a.R < b.R ? -1 : 1;
                    };
                case SortMode.Green:
                    return delegate(ColorBgra a, ColorBgra b)
                    {
                        if (a.G == b.G) return 0;
                        return a.G < b.G ? -1 : 1;
                    };
                case SortMode.Blue:
                    return delegate(ColorBgra a, ColorBgra b)
                    {
                        if (a.B == b.B) return 0;
                        return a.B < b.B ? -1 : 1;
                    };
                default:
                    // A Mode outside the seven names has no comparison and ends the render with an
                    // exception.
                    throw new InvalidOperationException("Invalid mode.");
            }
        }
    }

}
