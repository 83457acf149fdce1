/*
 * Adjustment effect that rewrites each pixel by running the token's channel modifications in
 * order. OnRender copies the source unchanged when no modification has visible effects; otherwise
 * DoRender wraps each source pixel in a Pixel, folds every modification over it with Apply, and
 * writes the result back as a ColorBgra. Each modification computes one value in GetModifiedValue
 * from source channels, constants and an operation, then stores it in its target channel, so later
 * modifications read channels written by earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;

namespace ModifyChannelsEffect
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Modify Channels")]
    [EffectCategory(PaintDotNet.Effects.EffectCategory.Adjustment)]
    public class ModifyChannelsEffectPlugin
        : Effect<ModifyChannelsEffectConfigToken>
    {
        public static new string StaticName
        {
            get
            {
                return "Modify Channels";
            }
        }

        public static new Image StaticIcon
        {
            get
            {
                // Loads the embedded icon resource as a new Bitmap on every read.
                return new Bitmap(typeof(ModifyChannelsEffectPlugin), "Resources.icon.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return null;
            }
        }

        public ModifyChannelsEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        public override EffectConfigDialog CreateConfigDialog()
        {
            var bitmap = new Bitmap(StaticIcon);
            var icon = Icon.FromHandle(bitmap.GetHicon());
            var dialog = new ModifyChannelsEffectConfigDialog();
            dialog.Icon = icon;
            // The designer layout hides the icon, so it is switched on here after the icon is
            // built from a copy of the static image.
            dialog.ShowIcon = true;
            return dialog;
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0)
            {
                return;
            }

            var modifications = Token.Modifications;
            // Checked once per call; when it is false every rectangle is copied straight from
            // source to destination.
            var anyHasEffect = modifications.Any(m => m.HasVisibleEffects);
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                DoRender(modifications, DstArgs.Surface, SrcArgs.Surface, rois[i], anyHasEffect);
            }
        }

        private void DoRender(IReadOnlyCollection<ChannelModification> modifications, Surface dst, Surface src, Rectangle rect, bool apply)
        {
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // Cancellation is checked once per row, so a cancelled render leaves the rest of
                // the rectangle unwritten.
                if (this.IsCancelRequested)
                {
                    return;
                }

                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    if (apply)
                    {
                        var c = src[x, y];
                        var pxl = new Pixel(c);
                        // Aggregate threads the same Pixel instance through each modification in
                        // list order; Apply changes it and returns it.
                        var pxl2 = modifications.Aggregate(pxl, Apply);
                        var c2 = pxl2.ToColorBgra();
                        dst[x, y] = c2;
                    }
                    else
                    {
                        dst[x, y] = src[x, y];
                    }
                }
            }
        }

        private Pixel Apply(Pixel src, ChannelModification mod)
        {
            // Disabled and identity modifications leave the pixel as it is.
            if (!mod.Enabled || mod.IsIdentity)
            {
                return src;
            }

            var val = GetModifiedValue(src, mod);
            var t = mod.TargetChannel;
            switch (t)
            {
                case TargetChannel.Red:
                    src.Red = ClampToInt(val);
                    break;
                case TargetChannel.Green:
                    src.Green = ClampToInt(val);
                    break;
                case TargetChannel.Blue:
                    src.Blue = ClampToInt(val);
                    break;
                case TargetChannel.Alpha:
                    src.Alpha = ClampToInt(val);
                    break;
                case TargetChannel.Grayscale:
                    // Grayscale writes one rounded value to red, green and blue, leaving alpha as
                    // it is.
                    var grayVal = ClampToInt(val);
                    src.Red = grayVal;
                    src.Green = grayVal;
                    src.Blue = grayVal;
                    break;
                case TargetChannel.Temp1:
                    // Temp channels keep the unrounded double, so fractional values carry on to
                    // later modifications.
                    src.Temp1 = val;
                    break;
                case TargetChannel.Temp2:
                    src.Temp2 = val;
                    break;
            }
            return src;
        }

        private static double GetModifiedValue(Pixel src, ChannelModification mod)
        {
            int v1 = mod.ConstValue1;
            int v2 = mod.ConstValue2;
            // Both source channels are read up front, even when the operation type uses only the
            // first.
            double src1 = GetValueFromChannel(src, mod.SourceChannel1);
            double src2 = GetValueFromChannel(src, mod.SourceChannel2);
            switch (mod.TargetChannelOperationType)
            {
                case TargetChannelOperationType.Constant:
                    return v1;
                case TargetChannelOperationType.Unary:
                    // Unary passes only the first source; the second operand and both constants
                    // are zero.
                    return ModifyValueByOperation(mod.TargetChannelOperation, src1, default(double), default(double), default(double));
                case TargetChannelOperationType.Binary:
                    // Binary runs each source through its own operation with its own constant,
                    // then combines the two results with the target operation, which still
                    // receives both constants.
                    src1 = ModifyValueByOperation(mod.SourceChannel1Operation, src1, v1);
                    src2 = ModifyValueByOperation(mod.SourceChannel2Operation, src2, v2);
                    return ModifyValueByOperation(mod.TargetChannelOperation, src1, src2, v1, v2);
                case TargetChannelOperationType.Ternary:
                    // Ternary skips the per-source operations and hands both sources and both
                    // constants to the target operation.
                    return ModifyValueByOperation(mod.TargetChannelOperation, src1, src2, v1, v2);
                default:
                    throw new System.ArgumentException("mod");
            }
        }

        private static double ModifyValueByOperation(SourceChannelOperation operation, double src, double val)
        {
            // Converts by numeric value into TargetChannelOperation; the constant goes in as val1
            // and the second operand is zero, so Minimum, Maximum and the arithmetic operations
            // work against 0.
            return ModifyValueByOperation((TargetChannelOperation)operation, src, default(double), val, default(double));
        }

        private static double ModifyValueByOperation(TargetChannelOperation operation, double src1, double src2, double val1, double val2)
        {
            switch (operation)
            {
                case TargetChannelOperation.Constant:
                    return val1;
                case TargetChannelOperation.Identity:
                    return src1;
                case TargetChannelOperation.Invert:
                    return 255 - src1;
                case TargetChannelOperation.Absolute:
                    return Math.Abs(src1);
                case TargetChannelOperation.Minimum:
                    return Math.Min(src1, src2);
                case TargetChannelOperation.Maximum:
                    return Math.Max(src1, src2);
                case TargetChannelOperation.Add:
                    return src1 + src2;
                case TargetChannelOperation.Subtract:
                    return src1 - src2;
                case TargetChannelOperation.Multiply:
                    return src1 * src2;
                case TargetChannelOperation.Divide:
                    // Any divisor below 1e-8, negatives included, returns val2 instead. Example:
                    // src1 100 with src2 0 and val2 255 gives 255; with src2 4 it gives 25.
                    return src2 < 0.00000001 ? val2 : src1 / src2;
                case TargetChannelOperation.Clamp:
                    // val1 is the lower bound and val2 the upper. Example: val1 50 and val2 200
                    // turn 220 into 200 and 10 into 50.
                    return Math.Max(Math.Min(src1, val2), val1);
                case TargetChannelOperation.LowerThreshold:
                    // Values below val1 are replaced by val2; UpperThreshold does the same for
                    // values above val1.
                    return src1 < val1 ? val2 : src1;
                case TargetChannelOperation.UpperThreshold:
                    return src1 > val1 ? val2 : src1;
                default:
                    throw new System.ArgumentException("operation");
            }
        }

        private static double GetValueFromChannel(Pixel src, SourceChannel sourceChannel)
        {
            switch (sourceChannel)
            {
                case SourceChannel.Red:
                    // Red through Alpha are the current values, which earlier modifications may
                    // have changed; the Source channels are the pixel's original bytes.
                    return src.Red;
                case SourceChannel.Green:
                    return src.Green;
                case SourceChannel.Blue:
                    return src.Blue;
                case SourceChannel.Alpha:
                    return src.Alpha;
                case SourceChannel.SourceRed:
                    return src.SourceRed;
                case SourceChannel.SourceGreen:
                    return src.SourceGreen;
                case SourceChannel.SourceBlue:
                    return src.SourceBlue;
                case SourceChannel.SourceAlpha:
                    return src.SourceAlpha;
                case SourceChannel.Temp1:
                    return src.Temp1;
                case SourceChannel.Temp2:
                    return src.Temp2;
                case SourceChannel.Average:
                    // Mean of the current red, green and blue. Example: 10, 20 and 31 give 20.33.
                    return ((src.Red + src.Green + src.Blue) / 3.0);
                default:
                    throw new System.ArgumentException("sourceChannel");
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static int ClampToInt(double value)
        {
            // Rounds halves away from zero, so 2.5 becomes 3 and -2.5 becomes -3, then limits the
            // result to the int range; the byte range is left to ToColorBgra.
            value = Math.Round(value, System.MidpointRounding.AwayFromZero);
            if (value < int.MinValue)
            {
                return int.MinValue;
            }
            else if (value > int.MaxValue)
            {
                return int.MaxValue;
            }
            else
            {
                return (int)value;
            }
        }
    }
}
