/*
 * Converts colours between RGB with 0–255 channels and HSL, with hue truncated to whole degrees
 * and saturation and lightness as fractions from 0 to 1. The Color overloads wrap the in-place
 * methods, each of which reads one object and fills the other. Hue2RGB supplies every channel of
 * the HSL-to-RGB direction.
 */
using System;
using System.Drawing;

namespace Velnefen
{
    public class ColorConverter
    {
        #region RGB2HSL

        public static HSL RGB2HSL( Color c )
        {
            RGB rgb = new RGB( c.R, c.G, c.B );
            HSL hsl = new HSL( );
            RGB2HSL( rgb, hsl );
            return hsl;
        }

        #endregion

        #region HSL2RGB

        public static Color HSL2RGB( HSL hsl )
        {
            RGB rgb = new RGB( );
            HSL2RGB( hsl, rgb );
            return Color.FromArgb( ( int ) ( rgb.Red ), ( int ) ( rgb.Green ), ( int ) ( rgb.Blue ) );
        }

        #endregion

        #region RGB2HSL

        public static void RGB2HSL( RGB rgb, HSL hsl )
        {
            double R = ( rgb.Red / 255.0 );
            double G = ( rgb.Green / 255.0 );
            double B = ( rgb.Blue / 255.0 );
            double m = Math.Min( Math.Min( R, G ), B );
            double v = Math.Max( Math.Max( R, G ), B );
            double vm = v - m;

            hsl.L = ( ( v + m ) / 2.0 );
            // Equal channels mean a grey, so hue and saturation are set to 0; returning here also
            // avoids dividing by a zero vm below.
            if ( vm == 0.0 )
            {
                hsl.H = 0.0;
                hsl.S = 0.0;
                return;
            }
            hsl.S = ( hsl.L < 0.5 ) ? ( vm / ( v + m ) ) : ( vm / ( 2.0 - v - m ) );

            // Pure red (255,0,0) gives v = 1, m = 0, L = 0.5, S = 1, r2 = 0.5 and g2 = b2 = 2/3,
            // so hue = b2 - g2 = 0.
            double r2 = ( ( ( v - R ) / 6.0 ) + ( vm / 2.0 ) ) / vm;
            double g2 = ( ( ( v - G ) / 6.0 ) + ( vm / 2.0 ) ) / vm;
            double b2 = ( ( ( v - B ) / 6.0 ) + ( vm / 2.0 ) ) / vm;
            double hue;
            if ( R == v )
            {
                hue = b2 - g2;
            }
            else if ( G == v )
            {
                hue = ( 1.0 / 3.0 ) + r2 - b2;
            }
            else
            {
                hue = ( 2.0 / 3.0 ) + g2 - r2;
            }
            if ( hue < 0.0 ) hue += 1.0;
            if ( hue > 1.0 ) hue -= 1.0;

            hsl.H = ( int ) ( hue * 360.0 );
        }

        #endregion

        #region HSL2RGB

        public static void HSL2RGB( HSL hsl, RGB rgb )
        {
            // With zero saturation the colour is a grey, and all three channels are lightness
            // scaled to 0–255 and truncated.
            if ( hsl.S == 0 )
            {
                rgb.Red = rgb.Green = rgb.Blue = ( byte ) ( hsl.L * 255.0 );
            }
            else
            {
                double v1, v2;
                double hue = ( double ) hsl.H / 360.0;

                v2 = ( hsl.L < 0.5 ) ? ( hsl.L * ( 1.0 + hsl.S ) ) : ( ( hsl.L + hsl.S ) - ( hsl.L * hsl.S ) );
                v1 = hsl.L * 2.0 - v2;

                // The three channels sample Hue2RGB a third of a turn apart. For H = 0, S = 1 and
                // L = 0.5, v2 = 1 and v1 = 0, which gives red 255 and green and blue 0.
                rgb.Red = ( byte ) ( 255.0 * Hue2RGB( v1, v2, hue + ( 1.0 / 3.0 ) ) );
                rgb.Green = ( byte ) ( 255.0 * Hue2RGB( v1, v2, hue ) );
                rgb.Blue = ( byte ) ( 255.0 * Hue2RGB( v1, v2, hue - ( 1.0 / 3.0 ) ) );
            }
        }

        /// <summary>
        /// After wrapping vH into 0–1, the curve rises from v1 to v2 over the first sixth and holds
        /// v2 until one half. It then falls back to v1 by two thirds and stays at v1 after that.
        /// </summary>
        private static double Hue2RGB( double v1, double v2, double vH )
        {
            if ( vH < 0.0f ) vH += 1.0f;
            if ( vH > 1.0f ) vH -= 1.0f;
            if ( ( 6.0 * vH ) < 1.0 ) return ( v1 + ( v2 - v1 ) * 6.0 * vH );
            if ( ( 2.0 * vH ) < 1.0 ) return ( v2 );
            if ( ( 3.0 * vH ) < 2.0 ) return v1 + ( v2 - v1 ) * ( ( 2.0 / 3.0 ) - vH ) * 6.0;
            return v1;
        }
        
        #endregion
    }
}
