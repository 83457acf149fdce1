// Stand-in for the host's ColorBgra: a 32-bit BGRA pixel, laid out B, G, R, A in memory.
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace PaintDotNet
{
    [Serializable]
    [StructLayout(LayoutKind.Explicit)]
    public struct ColorBgra
    {
        [FieldOffset(0)] public byte B;
        [FieldOffset(1)] public byte G;
        [FieldOffset(2)] public byte R;
        [FieldOffset(3)] public byte A;
        [NonSerialized] [FieldOffset(0)] public uint Bgra;

        public const int BlueChannel = 0, GreenChannel = 1, RedChannel = 2, AlphaChannel = 3;
        public const int SizeOf = 4;

        public byte this[int channel]
        {
            get { switch (channel) { case 0: return B; case 1: return G; case 2: return R; case 3: return A; default: throw new ArgumentOutOfRangeException(nameof(channel)); } }
            set { switch (channel) { case 0: B = value; break; case 1: G = value; break; case 2: R = value; break; case 3: A = value; break; default: throw new ArgumentOutOfRangeException(nameof(channel)); } }
        }

        public static ColorBgra FromBgra(byte b, byte g, byte r, byte a)
        {
            ColorBgra c = new ColorBgra();
            c.B = b; c.G = g; c.R = r; c.A = a;
            return c;
        }

        public static ColorBgra FromBgr(byte b, byte g, byte r) => FromBgra(b, g, r, 255);
        public static ColorBgra FromUInt32(uint bgra) { ColorBgra c = new ColorBgra(); c.Bgra = bgra; return c; }
        /// <summary>
        /// Any int is accepted here and its top byte is replaced by 255, whereas Paint.NET's
        /// ColorBgra throws ArgumentOutOfRangeException for values outside 0..0xFFFFFF.
        /// </summary>
        public static ColorBgra FromOpaqueInt32(int bgr) => FromUInt32((uint)bgr | 0xff000000);
        /// <summary>
        /// This stub keeps the low 24 bits whatever the alpha is, whereas Paint.NET's ColorBgra
        /// throws InvalidOperationException when A is not 255.
        /// </summary>
        public int ToOpaqueInt32() => (int)(Bgra & 0x00ffffff);
        public static int ToOpaqueInt32(ColorBgra color) => color.ToOpaqueInt32();

        public static ColorBgra FromBgraClamped(int b, int g, int r, int a) => FromBgra(Int32Util.ClampToByte(b), Int32Util.ClampToByte(g), Int32Util.ClampToByte(r), Int32Util.ClampToByte(a));
        public static ColorBgra FromBgraClamped(float b, float g, float r, float a) => FromBgraClamped((int)Math.Round(b), (int)Math.Round(g), (int)Math.Round(r), (int)Math.Round(a));


        public static ColorBgra FromColor(Color c) => FromBgra(c.B, c.G, c.R, c.A);
        public Color ToColor() => Color.FromArgb(A, R, G, B);

        public static implicit operator Color(ColorBgra c) => c.ToColor();
        public static implicit operator ColorBgra(Color c) => FromColor(c);
        /// <summary>The packed value, B in the low byte (so (byte)color is its blue).</summary>
        public static explicit operator uint(ColorBgra c) => c.Bgra;

        public ColorBgra NewAlpha(byte newA) => FromBgra(B, G, R, newA);
        public ColorBgra NewRed(byte v) => FromBgra(B, G, v, A);
        public ColorBgra NewGreen(byte v) => FromBgra(B, v, R, A);
        public ColorBgra NewBlue(byte v) => FromBgra(v, G, R, A);

        /// <summary>Luma (Rec. 601 weights), 0..1.</summary>
        public double GetIntensity() => ((0.114 * B) + (0.587 * G) + (0.299 * R)) / 255.0;
        public byte GetIntensityByte() => (byte)((7471 * B + 38470 * G + 19595 * R) >> 16);

        public static ColorBgra Lerp(ColorBgra from, ColorBgra to, float frac)
        {
            return FromBgraClamped(from.B + frac * (to.B - from.B), from.G + frac * (to.G - from.G),
                from.R + frac * (to.R - from.R), from.A + frac * (to.A - from.A));
        }

        public static ColorBgra Lerp(ColorBgra from, ColorBgra to, double frac) => Lerp(from, to, (float)frac);

        /// <summary>Alpha-weighted average of the colours; alpha is the plain average.</summary>
        public static ColorBgra Blend(ColorBgra[] colors)
        {
            unsafe { fixed (ColorBgra* p = colors) return Blend(p, colors.Length); }
        }

        public static unsafe ColorBgra Blend(ColorBgra* colors, int count)
        {
            if (count <= 0) return TransparentBlack;
            long a = 0, b = 0, g = 0, r = 0;
            for (int i = 0; i < count; i++)
            {
                ColorBgra c = colors[i];
                a += c.A; b += c.B * c.A; g += c.G * c.A; r += c.R * c.A;
            }
            if (a == 0) return TransparentBlack;
            return FromBgra((byte)((b + a / 2) / a), (byte)((g + a / 2) / a), (byte)((r + a / 2) / a), (byte)((a + count / 2) / count));
        }

        public override bool Equals(object obj) => obj is ColorBgra c && c.Bgra == Bgra;
        public override int GetHashCode() => (int)Bgra;
        public static bool operator ==(ColorBgra a, ColorBgra b) => a.Bgra == b.Bgra;
        public static bool operator !=(ColorBgra a, ColorBgra b) => a.Bgra != b.Bgra;
        public override string ToString() => $"B: {B}, G: {G}, R: {R}, A: {A}";

        public static ColorBgra Transparent => FromBgra(255, 255, 255, 0);
        public static ColorBgra TransparentBlack => FromBgra(0, 0, 0, 0);
        public static ColorBgra Black => FromBgr(0, 0, 0);
        public static ColorBgra White => FromBgr(255, 255, 255);
        public static ColorBgra Red => FromBgr(0, 0, 255);
        public static ColorBgra Green => FromBgr(0, 128, 0);
        public static ColorBgra Blue => FromBgr(255, 0, 0);
        public static ColorBgra Yellow => FromBgr(0, 255, 255);
        public static ColorBgra Aqua => FromBgr(255, 255, 0);
        public static ColorBgra Gray => FromBgr(128, 128, 128);
        public static ColorBgra LightGray => FromBgr(211, 211, 211);
        public static ColorBgra LightSlateGray => FromBgr(153, 136, 119);
        public static ColorBgra Gold => FromBgr(0, 215, 255);
        public static ColorBgra AliceBlue => FromBgr(255, 248, 240);
    }
}
