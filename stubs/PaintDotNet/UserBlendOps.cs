// Stand-in for the host's pixel blend operations: a binary pixel op, and the layer blend modes
// (UserBlendOps), each a per-channel blend function composited with both pixels' alpha.
using System;

namespace PaintDotNet
{
    /// <summary>Combines two pixels into one.</summary>
    public abstract class BinaryPixelOp
    {
        public abstract ColorBgra Apply(ColorBgra lhs, ColorBgra rhs);
    }

    /// <summary>A layer blend mode: rhs (the upper layer) over lhs (the lower one).</summary>
    public abstract class UserBlendOp : BinaryPixelOp
    {
        /// <summary>The blended value of one channel, lower value a, upper value b (0..255).</summary>
        protected abstract int BlendChannel(int a, int b);

        /// <summary>Source-over compositing where both are covered: the result alpha is
        /// sa + da - sa*da, and each channel mixes lower, upper and the blended value by coverage.</summary>
        public override ColorBgra Apply(ColorBgra lhs, ColorBgra rhs)
        {
            int da = lhs.A, sa = rhs.A;
            int both = sa * da, lowOnly = (255 - sa) * da, upOnly = (255 - da) * sa;
            int total = sa * 255 + lowOnly;
            if (total == 0) return ColorBgra.TransparentBlack;
            int Mix(int a, int b) => (lowOnly * a + upOnly * b + both * BlendChannel(a, b) + total / 2) / total;
            return ColorBgra.FromBgra((byte)Mix(lhs.B, rhs.B), (byte)Mix(lhs.G, rhs.G), (byte)Mix(lhs.R, rhs.R), (byte)((total + 127) / 255));
        }
    }

    public static class UserBlendOps
    {
        private static readonly Type[] blendOps =
        {
            typeof(NormalBlendOp), typeof(MultiplyBlendOp), typeof(AdditiveBlendOp), typeof(ColorBurnBlendOp),
            typeof(ColorDodgeBlendOp), typeof(ReflectBlendOp), typeof(GlowBlendOp), typeof(OverlayBlendOp),
            typeof(DifferenceBlendOp), typeof(NegationBlendOp), typeof(LightenBlendOp), typeof(DarkenBlendOp),
            typeof(ScreenBlendOp), typeof(XorBlendOp)
        };

        /// <summary>The blend mode types, in the order of the host's layer blend list.</summary>
        public static Type[] GetBlendOps() => (Type[])blendOps.Clone();

        public static UserBlendOp CreateBlendOp(Type opType) => (UserBlendOp)Activator.CreateInstance(opType);

        public sealed class NormalBlendOp : UserBlendOp
        {
            private static readonly NormalBlendOp instance = new NormalBlendOp();
            protected override int BlendChannel(int a, int b) => b;
            /// <summary>rhs over lhs, as Apply does, without making an op first.</summary>
            public static ColorBgra ApplyStatic(ColorBgra lhs, ColorBgra rhs) => instance.Apply(lhs, rhs);
        }
        public sealed class MultiplyBlendOp : UserBlendOp { protected override int BlendChannel(int a, int b) => (a * b + 127) / 255; }
        public sealed class AdditiveBlendOp : UserBlendOp { protected override int BlendChannel(int a, int b) => Math.Min(255, a + b); }
        public sealed class ColorBurnBlendOp : UserBlendOp { protected override int BlendChannel(int a, int b) => a == 255 ? 255 : b == 0 ? 0 : Math.Max(0, 255 - (255 - a) * 255 / b); }
        public sealed class ColorDodgeBlendOp : UserBlendOp { protected override int BlendChannel(int a, int b) => a == 0 ? 0 : b == 255 ? 255 : Math.Min(255, a * 255 / (255 - b)); }
        public sealed class ReflectBlendOp : UserBlendOp { protected override int BlendChannel(int a, int b) => b == 255 ? 255 : Math.Min(255, a * a / (255 - b)); }
        public sealed class GlowBlendOp : UserBlendOp { protected override int BlendChannel(int a, int b) => a == 255 ? 255 : Math.Min(255, b * b / (255 - a)); }
        public sealed class OverlayBlendOp : UserBlendOp { protected override int BlendChannel(int a, int b) => a < 128 ? (2 * a * b + 127) / 255 : 255 - (2 * (255 - a) * (255 - b) + 127) / 255; }
        public sealed class DifferenceBlendOp : UserBlendOp { protected override int BlendChannel(int a, int b) => Math.Abs(a - b); }
        public sealed class NegationBlendOp : UserBlendOp { protected override int BlendChannel(int a, int b) => 255 - Math.Abs(255 - a - b); }
        public sealed class LightenBlendOp : UserBlendOp { protected override int BlendChannel(int a, int b) => Math.Max(a, b); }
        public sealed class DarkenBlendOp : UserBlendOp { protected override int BlendChannel(int a, int b) => Math.Min(a, b); }
        public sealed class ScreenBlendOp : UserBlendOp { protected override int BlendChannel(int a, int b) => 255 - ((255 - a) * (255 - b) + 127) / 255; }
        public sealed class XorBlendOp : UserBlendOp { protected override int BlendChannel(int a, int b) => a ^ b; }
    }
}
