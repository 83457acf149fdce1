/*
 * Converts between RGB bytes and hue, saturation and lightness using the sextant formulation, and
 * carries HSL triples in HSLColor. HSL2RGB takes hue as a fraction of a full turn, while RGB2HSL
 * returns hue in sextant units. Saturation and lightness lie in 0..1 in both directions.
 */
using System;
using System.Linq;
using System.Drawing;

namespace PolyGlitch.Helpers
{
    public struct HSLColor
    {
        public float H;
        public float S;
        public float L;

        public HSLColor(float h, float s, float l)
        {
            this.H = h;
            this.S = s;
            this.L = l;
        }
    }
    class ColourHelpers
    {
        /// <summary>
        /// Builds r, g, b in 0..1 from the peak v and the floor m = 2l - v, and picks the hue
        /// sextant from h * 6. Example with h = 0, sl = 1, l = 0.5: v = 1, m = 0, sextant 0, fract
        /// 0, giving r = 1, g = 0, b = 0, returned as (255, 0, 0).
        /// </summary>
        public static Color HSL2RGB(double h, double sl, double l)
        {
            double v;
            double r, g, b;

            r = l;   // default to gray
            g = l;
            b = l;
            if (l <= 0.5)
            {
                v = (l * (1.0 + sl));
            }
            else
            {
                v = (l + sl - l * sl);
            }
            // When v is zero the gray default stands, and skipping the block avoids dividing by v
            // in sv.
            if (v > 0)
            {
                double m;
                double sv;
                int sextant;
                double fract, vsf, mid1, mid2;

                m = l + l - v;
                sv = (v - m) / v;
                h *= 6.0;
                sextant = (int)h;
                fract = h - sextant;
                vsf = v * sv * fract;
                mid1 = m + vsf;
                mid2 = v - vsf;
                // An h of 1.0 or more gives sextant 6 or higher, which no case matches, so r, g
                // and b keep the gray value l.
                switch (sextant)
                {
                    case 0:
                        r = v;
                        g = mid1;
                        b = m;
                        break;
                    case 1:
                        r = mid2;
                        g = v;
                        b = m;
                        break;
                    case 2:
                        r = m;
                        g = v;
                        b = mid1;
                        break;
                    case 3:
                        r = m;
                        g = mid2;
                        b = v;
                        break;
                    case 4:
                        r = mid1;
                        g = m;
                        b = v;
                        break;
                    case 5:
                        r = v;
                        g = m;
                        b = mid2;
                        break;
                }
            }

            // Convert.ToByte rounds to nearest and throws OverflowException outside 0..255, so
            // each component must stay within 0..1.
            byte red = Convert.ToByte(r * 255.0f);
            byte green = Convert.ToByte(g * 255.0f);
            byte blue = Convert.ToByte(b * 255.0f);

            return Color.FromArgb(red, green, blue);
        }

        /// <summary>
        /// Hue comes out in sextant units from -1 to 5 and is negative when red is largest and blue
        /// exceeds green. Example (255, 0, 0): max 1, min 0, delta 1, l = 0.5, s = 1 / (2 - 1 - 0)
        /// = 1, h = 0.
        /// </summary>
        public static HSLColor RGB2HSL(byte R, byte G, byte B)
        {
            float r, g, b, max, min, delta, h = 0, s = 0, l;
            r = (float)R / 255;
            g = (float)G / 255;
            b = (float)B / 255;
            min = Math.Min(Math.Min(r, g), b);
            max = Math.Max(Math.Max(r, g), b);
            delta = max - min;
            h = 0;
            s = 0;
            l = (float)((max + min) / 2.0);
            // Equal components are gray, so hue and saturation stay 0; this also avoids dividing
            // by a zero delta.
            if (delta == 0)
            {
                h = 0;
                s = 0.0f;
            }
            else
            {
                if (l < .50)
                {
                    s = (float)(delta / (max + min));
                }
                else
                {
                    s = (float)(delta / (2 - max - min));
                }
                if (r == max) { h = (g - b) / delta; }
                else if (g == max) { h = 2f + (b - r) / delta; }
                else if (b == max) { h = 4f + (r - g) / delta; }
            }

            return new HSLColor(h, s, l);
        }
    }
}
