/*
 * Turns each pixel into a brightened, higher-contrast gray and keeps its alpha. OnRender handles
 * its share of the render rectangles, Render visits each pixel of a rectangle, and ToTrix400 maps
 * each source pixel to the matching destination pixel.
 */
using System;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;

namespace renverel.pain.net.test
{
    public class Trix400Effect : PropertyBasedEffect
    {
        public static string StaticName => "Tri-x 400";
        
        public Trix400Effect() : base(StaticName, null, null, EffectFlags.None)
        {
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            // With no properties, the effect has no user settings.
            return new PropertyCollection(new Property[0]);
        }

        protected override void OnRender(Rectangle[] renderRects, int startIndex, int length)
        {
            // Only the slice from startIndex to startIndex + length of renderRects is handled in
            // this call.
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, renderRects[i]);
            }
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Bottom and Right are exclusive, so the loops cover exactly the rectangle.
            for (var y = rect.Top; y < rect.Bottom; ++y)
            {
                for (var x = rect.Left; x < rect.Right; ++x)
                {
                    var origianlPixel = src[x, y];
                    dst[x, y] = ToTrix400(origianlPixel);
                }
            }
        }

        private static ColorBgra ToTrix400(ColorBgra orgPixel)
        {
            // Squaring 1.2 gives 1.44, which stretches values away from the midpoint 0.5.
            var contrast = Math.Pow(1.2, 2);

            // The weights sum to 1, so gray stays within 0..255, and the next line truncates it to
            // a whole value.
            var gray = 0.2126 * orgPixel.R + 0.4152 * orgPixel.G + 0.3722 * orgPixel.B;

            double newColorB = (byte)gray, newColorG = (byte)gray, newColorR = (byte)gray;

            // For example, gray 128 becomes 128.2 and then 178 after the +50, while black becomes
            // -56.1 and then -6.1, which is clamped to 0.
            newColorB = (((newColorB / 255.0 - 0.5) * contrast) + 0.5) * 255.0;
            newColorG = (((newColorG / 255.0 - 0.5) * contrast) + 0.5) * 255.0;
            newColorR = (((newColorR / 255.0 - 0.5) * contrast) + 0.5) * 255.0;

            newColorB += 50.0;
            newColorG += 50.0;
            newColorR += 50.0;

            // Clamping is needed before the byte casts because a cast does not clamp.
            if (newColorB > 255.0) newColorB = 255.0; else if (newColorB < 0.0) newColorB = 0.0;
            if (newColorG > 255.0) newColorG = 255.0; else if (newColorG < 0.0) newColorG = 0.0;
            if (newColorR > 255.0) newColorR = 255.0; else if (newColorR < 0.0) newColorR = 0.0;

            // All three channels are equal, so the output is gray.
            return new ColorBgra
            {
                B = (byte)newColorB,
                G = (byte)newColorG,
                R = (byte)newColorR,
                A = orgPixel.A
            };
        }
    }
}
