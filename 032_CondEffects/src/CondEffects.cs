/*
 * Walks each rectangle of interest pixel by pixel. Each source pixel is tested against the token's
 * colour condition. If it passes, or conditions are off, it goes through the six named adjustments
 * in order before being written to the destination. Failing pixels are copied unchanged.
 * Adjustments compose, so adj1's output feeds adj2 and so on, and the order chosen in the dialog
 * changes the result. Adjust compares the token's strings exactly with its case labels.
 */
using System;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;

namespace CondEffects
{
    /// <summary>
    /// Conditional Effects: applies up to six adjustments, in order, to the pixels whose colour
    /// passes the HSV or RGB condition (every pixel when conditions are off).
    /// </summary>
    public class CondEffectsEffect : Effect
    {
        public CondEffectsEffect()
            : base("Conditional Effects", null, EffectFlags.Configurable)
        {
        }

        public override EffectConfigDialog CreateConfigDialog()
        {
            return new CondEffectsDialog();
        }

        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
            CondEffectsToken token = (CondEffectsToken)parameters;
            // Collected so each pixel applies them in slot order; a null or "None" slot falls to
            // Adjust's default and changes nothing.
            string[] adjs = { token.adj1, token.adj2, token.adj3, token.adj4, token.adj5, token.adj6 };
            Surface dst = dstArgs.Surface;
            Surface src = srcArgs.Surface;

            // Only rois[startIndex] through rois[startIndex + length - 1] are rendered, so one
            // call handles just its share of the rectangles.
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Rectangle rect = rois[i];
                for (int y = rect.Top; y < rect.Bottom; ++y)
                {
                    for (int x = rect.Left; x < rect.Right; ++x)
                    {
                        // Reads from src and writes to dst, so the condition always sees the pixel
                        // as it was before this pass.
                        ColorBgra c = src[x, y];
                        if (!token.UseCond || PassesCondition(token, c))
                        {
                            foreach (string adj in adjs)
                            {
                                c = Adjust(adj, c);
                            }
                        }
                        dst[x, y] = c;
                    }
                }
            }
        }

        /// <summary>
        /// True when the colour lies in every range of the token's mode ("HSV", else RGB).
        /// </summary>
        private static bool PassesCondition(CondEffectsToken token, ColorBgra c)
        {
            // Any mode other than exactly "HSV", null included, tests the RGB ranges.
            if (token.mode == "HSV")
            {
                HsvColor hsv = new RgbColor(c.R, c.G, c.B).ToHsv();
                return InRange(hsv.Hue, token.LHueRange, token.UHueRange)
                    && InRange(hsv.Saturation, token.LSatRange, token.USatRange)
                    && InRange(hsv.Value, token.LValueRange, token.UValueRange);
            }
            return InRange(c.R, token.LRed, token.URed)
                && InRange(c.G, token.LGreen, token.UGreen)
                && InRange(c.B, token.LBlue, token.UBlue);
        }

        /// <summary>
        /// Wrapped range: with from above to, the range runs from "from" up to the top and from
        /// the bottom up to "to".
        /// </summary>
        private static bool InRange(double v, double from, double to)
        {
            if (from <= to)
            {
                return v >= from && v <= to;
            }
            // Wrapped case, e.g. hue 330 to 30: 350 passes by v >= from, 10 passes by v <= to, and
            // 180 fails both.
            return v >= from || v <= to;
        }

        /// <summary>
        /// One adjustment by its display text in the dialog's lists; "None" and unknown text leave
        /// the colour as it is. Alpha is kept.
        /// </summary>
        private static ColorBgra Adjust(string adj, ColorBgra c)
        {
            byte r = c.R, g = c.G, b = c.B, a = c.A;
            switch (adj)
            {
                // Arguments run blue, green, red, alpha, so each channel becomes 255 minus itself;
                // e.g. R200 G10 B0 becomes R55 G245 B255.
                case "Invert": return ColorBgra.FromBgra((byte)(255 - b), (byte)(255 - g), (byte)(255 - r), a);
                case "Invert Red": return c.NewRed((byte)(255 - r));
                case "Invert Green": return c.NewGreen((byte)(255 - g));
                case "Invert Blue": return c.NewBlue((byte)(255 - b));
                case "Invert HSV": return AdjustHsv(c, true, true, true);
                case "Invert Hue": return AdjustHsv(c, true, false, false);
                case "Invert Saturation": return AdjustHsv(c, false, true, false);
                case "Invert Value": return AdjustHsv(c, false, false, true);
                case "Red only": return ColorBgra.FromBgra(0, 0, r, a);
                case "Green only": return ColorBgra.FromBgra(0, g, 0, a);
                case "Blue only": return ColorBgra.FromBgra(b, 0, 0, a);
                case "Exclude Red": return c.NewRed(0);
                case "Exclude Green": return c.NewGreen(0);
                case "Exclude Blue": return c.NewBlue(0);
                // Because FromBgra takes blue first, the new red, green and blue are the old
                // green, red and blue: R10 G20 B30 becomes R20 G10 B30.
                case "RGB -> GRB": return ColorBgra.FromBgra(b, r, g, a);
                case "RGB -> GBR": return ColorBgra.FromBgra(r, b, g, a);
                case "RGB -> BGR": return ColorBgra.FromBgra(r, g, b, a);
                case "RGB -> BRG": return ColorBgra.FromBgra(g, r, b, a);
                case "RGB -> RBG": return ColorBgra.FromBgra(g, b, r, a);
                case "RGB -> RRR": return ColorBgra.FromBgra(r, r, r, a);
                case "RGB -> GGG": return ColorBgra.FromBgra(g, g, g, a);
                case "RGB -> BBB": return ColorBgra.FromBgra(b, b, b, a);
                case "Red only, greyscaled": return Grey(ColorBgra.FromBgra(0, 0, r, a));
                case "Green only, greyscaled": return Grey(ColorBgra.FromBgra(0, g, 0, a));
                case "Blue only, greyscaled": return Grey(ColorBgra.FromBgra(b, 0, 0, a));
                case "Greyscale": return Grey(c);
                case "Sepia":
                    // Each output channel mixes all three inputs and can exceed 255, e.g. for
                    // white the red sum is 255 × 1.351 ≈ 344.5, so FromBgraClamped limits it to
                    // the byte range.
                    return ColorBgra.FromBgraClamped(
                        0.272f * r + 0.534f * g + 0.131f * b,
                        0.349f * r + 0.686f * g + 0.168f * b,
                        0.393f * r + 0.769f * g + 0.189f * b,
                        a);
                default: return c;
            }
        }

        private static ColorBgra Grey(ColorBgra c)
        {
            byte i = c.GetIntensityByte();
            return ColorBgra.FromBgra(i, i, i, c.A);
        }

        private static ColorBgra AdjustHsv(ColorBgra c, bool hue, bool sat, bool val)
        {
            HsvColor hsv = new RgbColor(c.R, c.G, c.B).ToHsv();
            // Hue turns halfway round the wheel, e.g. 300 becomes 120; saturation and value are
            // mirrored within 0..100.
            if (hue) hsv.Hue = (hsv.Hue + 180) % 360;
            if (sat) hsv.Saturation = 100 - hsv.Saturation;
            if (val) hsv.Value = 100 - hsv.Value;
            RgbColor rgb = hsv.ToRgb();
            // Alpha comes from the input pixel, since the HSV round trip carries only colour.
            return ColorBgra.FromBgra((byte)rgb.Blue, (byte)rgb.Green, (byte)rgb.Red, c.A);
        }
    }
}
