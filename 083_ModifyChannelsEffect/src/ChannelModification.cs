/*
 * Describes one channel rule: a target channel, the operation that produces it, and up to two
 * source channels, each with its own operation and an integer setting. Switch-based properties
 * classify the stored enums on every read into value ranges and operation arities.
 * TargetChannelOperationValueRange combines the two source-side ranges to pick the range of the
 * result. Any enum value a switch does not list raises ArgumentException. IsIdentity and
 * HasVisibleEffects decide whether a rule has any visible outcome, CloneT copies a rule, and
 * GetIdentity builds a pass-through one.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Windows.Forms;

namespace ModifyChannelsEffect
{
    /// <summary>
    /// The only state is plain auto-properties, and every classification property is recomputed
    /// from them on each read, so changing a channel or an operation changes every derived range
    /// and type with no refresh step.
    /// </summary>
    public class ChannelModification
    {
        /// <summary>
        /// Temp1 and Temp2 are scratch targets here, and HasVisibleEffects treats writes to them as
        /// never visible.
        /// </summary>
        public TargetChannel TargetChannel { get; set; }

        /// <summary>
        /// The two temporary targets hold doubles, while the colour channels and Grayscale hold
        /// integers. Any other value, including an undefined number cast into the enum, throws
        /// ArgumentException.
        /// </summary>
        public TargetChannelValueRange TargetChannelValueRange
        {
            get
            {
                switch (this.TargetChannel)
                {
                    case TargetChannel.Temp1:
                    case TargetChannel.Temp2:
                        return TargetChannelValueRange.Double;
                    case TargetChannel.Red:
                    case TargetChannel.Green:
                    case TargetChannel.Blue:
                    case TargetChannel.Alpha:
                    case TargetChannel.Grayscale:
                        return TargetChannelValueRange.Int;
                    default:
                        throw new ArgumentException("TargetChannel");
                }
            }
        }

        public TargetChannelOperation TargetChannelOperation { get; set; }

        /// <summary>
        /// Groups the target operation by arity: Constant uses no source, Identity, Invert and
        /// Absolute are unary, the min/max and arithmetic operations are binary, and Clamp plus the
        /// two thresholds are classed as ternary.
        /// </summary>
        public TargetChannelOperationType TargetChannelOperationType
        {
            get
            {
                switch (this.TargetChannelOperation)
                {
                    case TargetChannelOperation.Constant:
                        return TargetChannelOperationType.Constant;
                    case TargetChannelOperation.Identity:
                    case TargetChannelOperation.Invert:
                    case TargetChannelOperation.Absolute:
                        return TargetChannelOperationType.Unary;
                    case TargetChannelOperation.Minimum:
                    case TargetChannelOperation.Maximum:
                    case TargetChannelOperation.Add:
                    case TargetChannelOperation.Subtract:
                    case TargetChannelOperation.Multiply:
                    case TargetChannelOperation.Divide:
                        return TargetChannelOperationType.Binary;
                    case TargetChannelOperation.Clamp:
                    case TargetChannelOperation.LowerThreshold:
                    case TargetChannelOperation.UpperThreshold:
                        return TargetChannelOperationType.Ternary;
                    default:
                        throw new ArgumentException("TargetChannelOperation");
                }
            }
        }

        /// <summary>
        /// Works out the range of the value the target operation produces from the ranges its
        /// inputs produce.
        /// </summary>
        public OperationValueRange TargetChannelOperationValueRange
        {
            get
            {
                // Both source ranges are read before the switch. An unrecognised source operation,
                // or an unrecognised source channel under Identity, Invert or Absolute, therefore
                // throws here even for target operations such as Constant that never use that
                // source.
                OperationValueRange leftSourceOperationValueRange = this.SourceChannel1OperationValueRange;
                OperationValueRange rightSourceOperationValueRange = this.SourceChannel2OperationValueRange;

                switch (this.TargetChannelOperation)
                {
                    case TargetChannelOperation.Constant:
                    case TargetChannelOperation.Clamp:
                    case TargetChannelOperation.LowerThreshold:
                    case TargetChannelOperation.UpperThreshold:
                        return OperationValueRange.Byte;
                    case TargetChannelOperation.Identity:
                        // The cast converts by underlying number, so this result only means
                        // something while both enums keep matching numeric values for their
                        // members. It uses the raw channel range, not
                        // SourceChannel1OperationValueRange, so the first source's own operation
                        // is not taken into account.
                        return (OperationValueRange)this.SourceChannel1ValueRange;
                    case TargetChannelOperation.Invert:
                    case TargetChannelOperation.Absolute:
                        // Branches on the channel range's underlying value: zero keeps Byte, and
                        // any other range widens to Double.
                        if ((byte)this.SourceChannel1ValueRange == 0)
                        {
                            return OperationValueRange.Byte;
                        }
                        else
                        {
                            return OperationValueRange.Double;
                        }
                    case TargetChannelOperation.Minimum:
                    case TargetChannelOperation.Maximum:
                        // The widest input wins, with Double ahead of Int and Int ahead of Byte.
                        // For example, a Byte left source and an Int right source give Int, and a
                        // Double on either side gives Double.
                        if (leftSourceOperationValueRange == OperationValueRange.Double || rightSourceOperationValueRange == OperationValueRange.Double)
                        {
                            return OperationValueRange.Double;
                        }
                        else if (leftSourceOperationValueRange == OperationValueRange.Int || rightSourceOperationValueRange == OperationValueRange.Int)
                        {
                            return OperationValueRange.Int;
                        }
                        else
                        {
                            return OperationValueRange.Byte;
                        }
                    case TargetChannelOperation.Add:
                    case TargetChannelOperation.Subtract:
                    case TargetChannelOperation.Multiply:
                        // This compares the underlying numbers of both source ranges instead of
                        // named members. Only two zero-valued ranges give Int, and any other
                        // combination is widened to Double.
                        if ((byte)leftSourceOperationValueRange == 0 && (byte)rightSourceOperationValueRange == 0)
                        {
                            return OperationValueRange.Int;
                        }
                        else
                        {
                            return OperationValueRange.Double;
                        }
                    case TargetChannelOperation.Divide:
                        // Division yields Double whatever the input ranges are.
                        return OperationValueRange.Double;
                    default:
                        throw new ArgumentException("TargetChannelOperation");
                }
            }
        }

        /// <summary>
        /// Integer setting stored beside the first source. Within this class only CloneT reads it,
        /// and a new instance starts it at 0.
        /// </summary>
        public int ConstValue1 { get; set; }

        /// <summary>
        /// First operand. It is the only source that IsIdentity compares against the target, and
        /// the one GetIdentity derives from the target.
        /// </summary>
        public SourceChannel SourceChannel1 { get; set; }

        /// <summary>
        /// SourceRed, SourceGreen, SourceBlue and SourceAlpha are Byte, the temporaries and Average
        /// are Double, and Red, Green, Blue and Alpha are Int. Unlisted values throw with
        /// SourceChannel1 as the message.
        /// </summary>
        public SourceChannelValueRange SourceChannel1ValueRange
        {
            get
            {
                switch (this.SourceChannel1)
                {
                    case SourceChannel.SourceRed:
                    case SourceChannel.SourceGreen:
                    case SourceChannel.SourceBlue:
                    case SourceChannel.SourceAlpha:
                        return SourceChannelValueRange.Byte;
                    case SourceChannel.Temp1:
                    case SourceChannel.Temp2:
                    case SourceChannel.Average:
                        return SourceChannelValueRange.Double;
                    case SourceChannel.Red:
                    case SourceChannel.Green:
                    case SourceChannel.Blue:
                    case SourceChannel.Alpha:
                        return SourceChannelValueRange.Int;
                    default:
                        throw new ArgumentException("SourceChannel1");
                }
            }
        }

        public SourceChannelOperation SourceChannel1Operation { get; set; }

        /// <summary>
        /// Source operations come only in constant and unary forms, and any other value of the enum
        /// throws.
        /// </summary>
        public SourceChannelOperationType SourceChannel1OperationType
        {
            get
            {
                switch (this.SourceChannel1Operation)
                {
                    case SourceChannelOperation.Constant:
                        return SourceChannelOperationType.Constant;
                    case SourceChannelOperation.Identity:
                    case SourceChannelOperation.Invert:
                    case SourceChannelOperation.Absolute:
                        return SourceChannelOperationType.Unary;
                    default:
                        throw new ArgumentException("SourceChannel1Operation");
                }
            }
        }

        /// <summary>
        /// Range of the first source after its own operation is applied; it is private because it
        /// only feeds TargetChannelOperationValueRange. Constant gives Byte, Identity passes the
        /// channel range through a numeric cast, and Invert and Absolute keep Byte only for a
        /// zero-valued channel range, otherwise Double.
        /// </summary>
        private OperationValueRange SourceChannel1OperationValueRange
        {
            get
            {
                switch (this.SourceChannel1Operation)
                {
                    case SourceChannelOperation.Constant:
                        return OperationValueRange.Byte;
                    case SourceChannelOperation.Identity:
                        return (OperationValueRange)this.SourceChannel1ValueRange;
                    case SourceChannelOperation.Invert:
                    case SourceChannelOperation.Absolute:
                        if ((byte)this.SourceChannel1ValueRange == 0)
                        {
                            return OperationValueRange.Byte;
                        }
                        else
                        {
                            return OperationValueRange.Double;
                        }
                    default:
                        throw new ArgumentException("SourceChannel1Operation");
                }
            }
        }

        /// <summary>
        /// Integer setting paired with SourceChannel2. Like ConstValue1, it is only copied by
        /// CloneT within this class.
        /// </summary>
        public int ConstValue2 { get; set; }

        public SourceChannel SourceChannel2 { get; set; }

        /// <summary>
        /// Same classification as SourceChannel1ValueRange, applied to the second operand. The
        /// exception message names SourceChannel2, so the failing operand can be told apart.
        /// </summary>
        public SourceChannelValueRange SourceChannel2ValueRange
        {
            get
            {
                switch (this.SourceChannel2)
                {
                    case SourceChannel.SourceRed:
                    case SourceChannel.SourceGreen:
                    case SourceChannel.SourceBlue:
                    case SourceChannel.SourceAlpha:
                        return SourceChannelValueRange.Byte;
                    case SourceChannel.Temp1:
                    case SourceChannel.Temp2:
                    case SourceChannel.Average:
                        return SourceChannelValueRange.Double;
                    case SourceChannel.Red:
                    case SourceChannel.Green:
                    case SourceChannel.Blue:
                    case SourceChannel.Alpha:
                        return SourceChannelValueRange.Int;
                    default:
                        throw new ArgumentException("SourceChannel2");
                }
            }
        }

        public SourceChannelOperation SourceChannel2Operation { get; set; }

        /// <summary>
        /// Mirrors SourceChannel1OperationType for the second operand.
        /// </summary>
        public SourceChannelOperationType SourceChannel2OperationType
        {
            get
            {
                switch (this.SourceChannel2Operation)
                {
                    case SourceChannelOperation.Constant:
                        return SourceChannelOperationType.Constant;
                    case SourceChannelOperation.Identity:
                    case SourceChannelOperation.Invert:
                    case SourceChannelOperation.Absolute:
                        return SourceChannelOperationType.Unary;
                    default:
                        throw new ArgumentException("SourceChannel2Operation");
                }
            }
        }

        /// <summary>
        /// Mirrors SourceChannel1OperationValueRange for the second operand.
        /// TargetChannelOperationValueRange reads it unconditionally, so its exceptions surface
        /// there even for unary target operations.
        /// </summary>
        private OperationValueRange SourceChannel2OperationValueRange
        {
            get
            {
                switch (this.SourceChannel2Operation)
                {
                    case SourceChannelOperation.Constant:
                        return OperationValueRange.Byte;
                    case SourceChannelOperation.Identity:
                        return (OperationValueRange)this.SourceChannel2ValueRange;
                    case SourceChannelOperation.Invert:
                    case SourceChannelOperation.Absolute:
                        if ((byte)this.SourceChannel2ValueRange == 0)
                        {
                            return OperationValueRange.Byte;
                        }
                        else
                        {
                            return OperationValueRange.Double;
                        }
                    default:
                        throw new ArgumentException("SourceChannel2Operation");
                }
            }
        }

        /// <summary>
        /// No range or type property consults this flag. Only HasVisibleEffects and CloneT read it,
        /// and GetIdentity leaves it at its default of false.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// True when the target copies SourceChannel1 into itself. The channels are different enum
        /// types, so they are compared by underlying byte value: target Red matches source Red only
        /// if both enums give Red the same number. The source operation is not checked.
        /// </summary>
        public bool IsIdentity
        {
            get
            {
                return
                    (this.TargetChannelOperation == TargetChannelOperation.Identity) &&
                    ((byte)this.TargetChannel == (byte)this.SourceChannel1);
            }
        }

        public bool HasVisibleEffects
        {
            get
            {
                // Writes to Temp1 or Temp2 count as invisible whatever Enabled says.
                if (this.TargetChannel == TargetChannel.Temp1 || this.TargetChannel == TargetChannel.Temp2)
                {
                    return false;
                }
                else
                {
                    // A disabled rule, or one that IsIdentity reports as copying a channel onto
                    // itself, changes nothing visible.
                    return this.Enabled && !this.IsIdentity;
                }
            }
        }

        /// <summary>
        /// Copies all nine stored settings into a new instance. The derived properties need no
        /// copying because they are recomputed from these.
        /// </summary>
        public ChannelModification CloneT()
        {
            return new ChannelModification
            {
                TargetChannel = this.TargetChannel,
                TargetChannelOperation = this.TargetChannelOperation,
                SourceChannel1 = this.SourceChannel1,
                SourceChannel1Operation = this.SourceChannel1Operation,
                ConstValue1 = this.ConstValue1,
                SourceChannel2 = this.SourceChannel2,
                SourceChannel2Operation = this.SourceChannel2Operation,
                ConstValue2 = this.ConstValue2,
                Enabled = this.Enabled
            };
        }

        /// <summary>
        /// Builds a pass-through rule for the requested target channel.
        /// </summary>
        public static ChannelModification GetIdentity(TargetChannel preferredTargetChannel)
        {
            // The cast converts by number, and Enum.IsDefined then checks that the number names a
            // SourceChannel member. If it does not, both target and source fall back to Red, so
            // such a target yields a Red-to-Red rule.
            SourceChannel preferredSourceChannel = (SourceChannel)preferredTargetChannel;
            if (!Enum.IsDefined(typeof(SourceChannel), preferredSourceChannel))
            {
                preferredTargetChannel = TargetChannel.Red;
                preferredSourceChannel = SourceChannel.Red;
            }

            // Both sources get the same channel with Identity operations, so their derived ranges
            // agree. Enabled and both constants keep their defaults of false and 0, so
            // HasVisibleEffects stays false until the rule is enabled.
            return new ChannelModification
            {
                TargetChannel = preferredTargetChannel,
                TargetChannelOperation = TargetChannelOperation.Identity,
                SourceChannel1 = preferredSourceChannel,
                SourceChannel2 = preferredSourceChannel,
                SourceChannel1Operation = SourceChannelOperation.Identity,
                SourceChannel2Operation = SourceChannelOperation.Identity
            };
        }
    }
}
