/*
 * Builds a Paint.NET effect that replaces each pixel with a running combination of itself and
 * earlier pixels along its row or column. The framework builds the settings from
 * OnCreatePropertyCollection and the dialog from OnCreateConfigUI. It passes the chosen values to
 * OnSetRenderInfo, which stores them in private fields, then calls OnRender for batches of
 * rectangles. Render reads only the source surface and writes only the destination, so no sample
 * it takes from a neighbouring pixel has already been changed by this pass. Pixels too close to
 * the start of the row or column are copied unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using PolyGlitch.Effects.Properties;
using PolyGlitch.Effects;

namespace PolyGlitch
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Cumulative Math")]
    public class PolyGlitchCumulativeMathPlugin : PropertyBasedEffect
    {
        public static Image StaticIcon
        {
            get { return Resources.icon_cumulative_math; }
        }

        public static string StaticName
        {
            get { return "Cumulative Math"; }
        }

        public static string SubmenuName
        {
            get { return "PolyGlitch"; }
        }

        public enum PropertyNames
        {
            Operation,
            Amount,
            Step,
            Horizontal,
        }

        /// <summary>
        /// Render switches on these three names and the dialog offers them in this order; nothing
        /// else reads the numbers assigned to them.
        /// </summary>
        public enum OperationType
        {
            Add = 1,
            Or = 3,
            Xor = 4,
        }

        /// <summary>
        /// Settings for the current render, overwritten from the token in OnSetRenderInfo; the
        /// initial values match the property defaults.
        /// </summary>
        private OperationType Operation = OperationType.Add;
        private int Amount = 1;
        private int Step = 1;
        private bool Horizontal = true;

        public PolyGlitchCumulativeMathPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(PropertyNames.Operation, ControlInfoPropertyNames.DisplayName, "Operation");
            configUI.SetPropertyControlValue(PropertyNames.Amount, ControlInfoPropertyNames.DisplayName, "Amount");
            configUI.SetPropertyControlValue(PropertyNames.Step, ControlInfoPropertyNames.DisplayName, "Step");
            // The checkbox shows its Description as its label, and the empty DisplayName leaves no
            // separate caption above it.
            configUI.SetPropertyControlValue(PropertyNames.Horizontal, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Horizontal, ControlInfoPropertyNames.Description, "Horizontal");
            return configUI;
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            // Amount (1 to 512) is how many earlier samples join the pixel itself, and Step (1 to
            // 256) is the distance between samples; index 0 makes Add the default operation.
            List<Property> props = new List<Property> 
            {
                new StaticListChoiceProperty(PropertyNames.Operation, new object[] { OperationType.Add, OperationType.Or, OperationType.Xor }, 0),
                new Int32Property(PropertyNames.Amount, 1, 1, 512),
                new Int32Property(PropertyNames.Step, 1, 1, 256),
                new BooleanProperty(PropertyNames.Horizontal, true),
            };
            return new PropertyCollection(props);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "Cumulative Math";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch returns at once; otherwise each rectangle from startIndex through
            // startIndex + length - 1 is rendered in turn.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // The list choice's Value is the enum object that was offered, so the cast recovers
            // the selected OperationType.
            Operation = (OperationType)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Operation).Value;
            Amount = newToken.GetProperty<Int32Property>(PropertyNames.Amount).Value;
            Step = newToken.GetProperty<Int32Property>(PropertyNames.Step).Value;
            Horizontal = newToken.GetProperty<BooleanProperty>(PropertyNames.Horizontal).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // Cancellation is checked once per row, so a cancelled render leaves the rest of
                // this rectangle unwritten.
                if (IsCancelRequested) return;
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    ColorBgra col = src[x, y];
                    if (Horizontal)
                    {
                        // The farthest sample is at x - Amount*Step, so requiring x above
                        // Amount*Step keeps every read at column 1 or beyond. For example, Amount
                        // 2 and Step 3 need x > 6, and x = 10 reads columns 10, 7 and 4. Other
                        // pixels keep their source colour.
                        if (x > Amount * Step)
                        {
                            uint val = 0;
                            // Amount + 1 iterations: the pixel itself at i = 0 plus Amount earlier
                            // samples.
                            for (int i = 0; i < Amount + 1; ++i)
                            {
                                switch (Operation)
                                {
                                    case OperationType.Add:
                                        // The sum is taken on the packed 32-bit BGRA value, so a
                                        // carry out of one channel spills into the next, and
                                        // overflow wraps in the default unchecked context. Because
                                        // + binds tighter than |, alpha is forced to 255 after
                                        // each addition.
                                        val = val + src[x - i * Step, y].Bgra | 0xff000000;
                                        break;
                                    case OperationType.Or:
                                        // OR only ever sets bits, so colours drift toward white as
                                        // more samples are combined; alpha is again forced to 255.
                                        val |= src[x - i * Step, y].Bgra | 0xff000000;
                                        break;
                                    case OperationType.Xor:
                                        // ^ binds tighter than |, so the XOR is taken first and
                                        // the alpha byte is then set to 255.
                                        val = val ^ src[x - i * Step, y].Bgra | 0xff000000;
                                        break;
                                    default:
                                        // An operation outside the three names leaves val at 0,
                                        // which becomes fully transparent black.
                                        val = 0;
                                        break;
                                }
                            }
                            col.Bgra = val;
                        }
                    }
                    else
                    {
                        // Same rule down the column: y must exceed Amount*Step so that the topmost
                        // sample, at y - Amount*Step, stays at row 1 or below.
                        if (y > Amount * Step)
                        {
                            uint val = 0;
                            for (int i = 0; i < Amount + 1; ++i)
                            {
                                switch (Operation)
                                {
                                    case OperationType.Add:
                                        val = val + src[x, y - i * Step].Bgra | 0xff000000;
                                        break;
                                    case OperationType.Or:
                                        val |= src[x, y - i * Step].Bgra | 0xff000000;
                                        break;
                                    case OperationType.Xor:
                                        val = val ^ src[x, y - i * Step].Bgra | 0xff000000;
                                        break;
                                    default:
                                        val = 0;
                                        break;
                                }
                            }
                            col.Bgra = val;
                        }
                    }
                    // Writes either the combined value or the untouched source pixel.
                    dst[x, y] = col;
                }
            }
        }
    }
}
