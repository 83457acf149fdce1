/*
 * Implements a Paint.NET effect that softens the edges of opaque shapes against transparent pixels
 * inside the current selection. OnSetRenderInfo copies the three slider values from the config
 * token into fields, then OnRender passes each region of interest to Render, which walks its
 * pixels within the selection. A pixel counts as an edge when it or one of its four direct
 * neighbours is fully transparent, and such pixels get their colour and alpha rebuilt by
 * getAveragePixel from the non-transparent pixels in a square window around them. Reads come only
 * from the source surface, so pixels already rewritten never affect later edge tests or averages.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using PaintDotNet;
using PaintDotNet.Rendering;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.Threading;
using AntiAliasbydorvotroEffect;
using PaintDotNet.PropertySystem;

namespace AntiAliasbydorvotroEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "dorvotro";
            }
        }

        public string Copyright
        {
            get
            {
                // Takes the first AssemblyCopyrightAttribute on the assembly, so indexing [0]
                // requires that attribute to be declared.
                return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                return this.GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://www.getpaint.net/redirect/plugins.html");
            }
        }
    }

    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Anti-Alias by dorvotro")]
    public class AntiAliasbydorvotroEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Anti-Alias by dorvotro";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                return null;
            }
        }

        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3
        }

        /// <summary>
        /// Render-time copies of the property values, overwritten by OnSetRenderInfo before
        /// rendering; the initial values match the property defaults.
        /// </summary>
        private int Amount1 = 5;
        private int Amount2 = 980;
        private int Amount3;

        public AntiAliasbydorvotroEffectPlugin()
            : base(StaticName, StaticIcon, "Object", EffectFlags.Configurable)
        {

        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Amount1 sets the averaging window size (5 to 50), Amount2 scales the rebuilt alpha
            // (0 to 1000), and Amount3 is a 0 or 1 switch tested in getAveragePixel.
            props.Add(new Int32Property(PropertyNames.Amount1, 5, 5, 50));
            props.Add(new Int32Property(PropertyNames.Amount2, 980, 0, 1000));
            props.Add(new Int32Property(PropertyNames.Amount3, 0, 0, 1));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Amount");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Strength");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Soft Outline                          None");

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Copies the values into fields here so that OnRender, which may run for many regions,
            // reads plain ints instead of the token.
            Amount1 = (int)newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            Amount2 = (int)newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            Amount3 = (int)newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Anti-Alias by dorvotro (EER Remix)";

            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // Nothing to render for an empty batch of regions.
            if (length == 0)
                return;

            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        void Render(Surface dst, Surface src, Rectangle rect)
        {
            // The region gives the exact selection shape for the per-pixel membership test, while
            // its integer bounding rectangle is what the neighbour lookups clamp against.
            PdnRegion selRegion = EnvironmentParameters.GetSelection(src.Bounds);
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            ColorBgra CurrentPixel;

            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    // Pixels outside the selection are never written, so dst keeps whatever it
                    // already holds there.
                    if (selRegion.IsVisible(x, y))
                    {
                        CurrentPixel = src[x, y];

                        if (isAtEdge(x, y, src, selection))
                        {
                            CurrentPixel = getAveragePixel(x, y, src, selection);
                        }

                        dst[x, y] = CurrentPixel;
                    }
                }
            }
        }

        private bool isAtEdge(int x, int y, Surface src, Rectangle selection)
        {
            // Holds the four direct neighbours plus the pixel itself; any one with zero alpha
            // marks the pixel as an edge.
            ColorBgra[] Pixel = new ColorBgra[5];

            // Pulls the centre one pixel inside the selection bounds so all four neighbours stay
            // inside them, e.g. with Left = 0 a pixel at x = 0 is tested as if at x = 1.
            if (x <= selection.Left)
            {
                x = selection.Left + 1;
            }

            if (y <= selection.Top)
            {
                y = selection.Top + 1;
            }

            if (x >= selection.Right - 1)
            {
                x = selection.Right - 2;
            }

            if (y >= selection.Bottom - 1)
            {
                y = selection.Bottom - 2;
            }

            Pixel[0] = src[x, y - 1];
            Pixel[1] = src[x - 1, y];
            Pixel[2] = src[x + 1, y];
            Pixel[3] = src[x, y + 1];
            Pixel[4] = src[x, y];

            for (int i = 0; i < Pixel.Length; i++)
            {
                ColorBgra PixelParse = Pixel[i];

                if (PixelParse.A == 0)
                {
                    return true;
                }
            }

            return false;
        }

        private ColorBgra getAveragePixel(int x, int y, Surface src, Rectangle selection)
        {
            // Converts Amount1 into a window radius with integer division: Amount1 = 5 gives i =
            // 1, a 3x3 window and 8 samples; Amount1 = 50 gives i = 24, a 49x49 window and 2400
            // samples.
            int i = ((int)Amount1 / 2) - 1;
            int width = i * 2 + 1;
            int count = width * width - 1;
            int c = 0;

            ColorBgra[] Pixel = new ColorBgra[count];

            for (int ax = -i; ax <= i; ax++)
            {
                for (int ay = -i; ay <= i; ay++)
                {
                    // Skips the centre pixel, which is why count is width squared minus one and c
                    // ends exactly at count.
                    if (ax != 0 || ay != 0)
                    {
                        int tempX = x + ax;
                        int tempY = y + ay;

                        // Pulls sample coordinates inward from the selection edges; with Left = 0,
                        // Right = 100 and i = 1, x values are kept within 1 to 97.
                        if (tempX <= selection.Left + (i - 1))
                        {
                            tempX = selection.Left + i;
                        }

                        if (tempY <= selection.Top + (i - 1))
                        {
                            tempY = selection.Top + i;
                        }

                        if (tempX >= selection.Right - (i + 1))
                        {
                            tempX = selection.Right - (i + 2);
                        }

                        if (tempY >= selection.Bottom - (i + 1))
                        {
                            tempY = selection.Bottom - (i + 2);
                        }

                        // A final clamp to the selection's bounding rectangle keeps every read
                        // inside it even when the inward pull above overshoots in a small
                        // selection.
                        Pixel[c] = src[Math.Max(selection.Left, Math.Min(tempX, selection.Right - 1)), Math.Max(selection.Top, Math.Min(tempY, selection.Bottom - 1))];
                        c++;
                    }
                }
            }

            ColorBgra result = src[x, y];

            float resultR = 0;
            float resultG = 0;
            float resultB = 0;
            float resultA = 0;
            float max = 0;
            float counts = 0;

            for (int a = 0; a < count; a++)
            {
                ColorBgra pixelParse = Pixel[a];

                // Fully transparent samples add nothing, so colour is averaged only over visible
                // neighbours while max tracks the strongest neighbour alpha.
                if (pixelParse.A > 0)
                {
                    resultR += (float)pixelParse.R;
                    resultG += (float)pixelParse.G;
                    resultB += (float)pixelParse.B;
                    resultA += (float)pixelParse.A;

                    if (pixelParse.A > max)
                    {
                        max = pixelParse.A;
                    }
                    counts++;
                }
            }

            // With Amount3 at 0 and at least one fully opaque neighbour, the extra count divides
            // colour by one more and also raises the alpha ramp below by one step.
            if (Amount3 == 0 && max == 255)
            {
                counts++;
            }

            resultR /= (float)counts;
            resultG /= (float)counts;
            resultB /= (float)counts;

            if (counts > 1)
            {
                // Alpha grows with the number of visible neighbours; with Amount2 = 980 the
                // divisor is (1000 - 980) / 5 = 4, so counts = 4 gives 2 / 4 * max, half the
                // strongest alpha, and counts = 6 reaches max.
                resultA = ((float)((counts - 2) / ((1000 - Amount2) / 5)) * max);

                // Caps alpha at the strongest neighbour alpha so the rebuilt pixel is never more
                // opaque than its surroundings.
                if (resultA > max)
                {
                    resultA = max;
                }
            }
            else
            {
                // With one or no visible neighbour the pixel becomes fully transparent.
                resultA = 0;
            }

            // The float-to-byte casts truncate the averages, e.g. 127.9 becomes 127.
            result.R = (byte)resultR;
            result.G = (byte)resultG;
            result.B=(byte)resultB;
            result.A = (byte)resultA;

            return result;
        }
    }
}
