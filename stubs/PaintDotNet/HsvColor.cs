// Stand-in for the host's integer HSV colour (Hue 0..360, Saturation and Value 0..100) and RgbColor.
using System;
using System.Drawing;

namespace PaintDotNet
{
    [Serializable]
    public struct HsvColor
    {
        public int Hue;
        public int Saturation;
        public int Value;

        public HsvColor(int hue, int saturation, int value)
        {
            Hue = hue; Saturation = saturation; Value = value;
        }

        public static HsvColor FromColor(Color c) => new RgbColor(c.R, c.G, c.B).ToHsv();

        public Color ToColor()
        {
            RgbColor rgb = ToRgb();
            return Color.FromArgb(rgb.Red, rgb.Green, rgb.Blue);
        }

        public RgbColor ToRgb()
        {
            double h = (Hue % 360 + 360) % 360 / 60.0, s = Saturation / 100.0, v = Value / 100.0;
            double r, g, b;
            if (s == 0) { r = g = b = v; }
            else
            {
                int sector = (int)Math.Floor(h);
                double f = h - sector, p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
                switch (sector)
                {
                    case 0: r = v; g = t; b = p; break;
                    case 1: r = q; g = v; b = p; break;
                    case 2: r = p; g = v; b = t; break;
                    case 3: r = p; g = q; b = v; break;
                    case 4: r = t; g = p; b = v; break;
                    default: r = v; g = p; b = q; break;
                }
            }
            return new RgbColor((int)Math.Round(r * 255), (int)Math.Round(g * 255), (int)Math.Round(b * 255));
        }

        public override string ToString() => $"({Hue}, {Saturation}, {Value})";

        public static bool operator ==(HsvColor a, HsvColor b) => a.Hue == b.Hue && a.Saturation == b.Saturation && a.Value == b.Value;
        public static bool operator !=(HsvColor a, HsvColor b) => !(a == b);
        public override bool Equals(object obj) => obj is HsvColor other && this == other;
        public override int GetHashCode() => (Hue * 101 + Saturation) * 101 + Value;
    }

    [Serializable]
    public struct RgbColor
    {
        public int Red;
        public int Green;
        public int Blue;

        public RgbColor(int r, int g, int b)
        {
            Red = r; Green = g; Blue = b;
        }

        public Color ToColor() => Color.FromArgb(Red, Green, Blue);

        public HsvColor ToHsv()
        {
            double r = Red / 255.0, g = Green / 255.0, b = Blue / 255.0;
            double max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b)), delta = max - min;
            double h = 0, s = max == 0 ? 0 : delta / max, v = max;
            if (delta != 0)
            {
                if (r == max) h = (g - b) / delta;
                else if (g == max) h = 2 + (b - r) / delta;
                else h = 4 + (r - g) / delta;
                h *= 60;
                if (h < 0) h += 360;
            }
            return new HsvColor((int)Math.Round(h), (int)Math.Round(s * 100), (int)Math.Round(v * 100));
        }
    }
}
