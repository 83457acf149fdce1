// Stand-in for the host's layer blend modes and the composition op each one gives (the UserBlendOps, with an opacity).
using System;

namespace PaintDotNet
{
    /// <summary>The layer blend modes, in the order of UserBlendOps.GetBlendOps().</summary>
    public enum LayerBlendMode
    {
        Normal, Multiply, Additive, ColorBurn, ColorDodge, Reflect, Glow, Overlay, Difference, Negation, Lighten, Darken, Screen, Xor
    }

    public static class LayerBlendModeUtil
    {
        /// <summary>The op that composites an upper pixel (rhs), its alpha scaled by opacity, over a lower one (lhs) in the mode.</summary>
        public static BinaryPixelOp CreateCompositionOp(LayerBlendMode blendMode, byte opacity)
        {
            Type[] ops = UserBlendOps.GetBlendOps();
            if ((int)blendMode < 0 || (int)blendMode >= ops.Length) throw new ArgumentOutOfRangeException(nameof(blendMode));
            UserBlendOp op = UserBlendOps.CreateBlendOp(ops[(int)blendMode]);
            return opacity == 255 ? (BinaryPixelOp)op : new OpacityOp(op, opacity);
        }

        private sealed class OpacityOp : BinaryPixelOp
        {
            private readonly UserBlendOp op;
            private readonly byte opacity;

            public OpacityOp(UserBlendOp op, byte opacity) { this.op = op; this.opacity = opacity; }

            public override ColorBgra Apply(ColorBgra lhs, ColorBgra rhs) => op.Apply(lhs, rhs.NewAlpha((byte)((rhs.A * opacity + 127) / 255)));
        }
    }
}
