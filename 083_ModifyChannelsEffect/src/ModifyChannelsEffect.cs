/*
 * Defines shared byte codes for channels, channel operations and value ranges, plus enums that
 * expose subsets of those codes for reading (source) and writing (target). Each channel, operation
 * and value-range enum member is assigned from the matching constant, so casting it to byte gives
 * the shared code: (byte)TargetChannel.Grayscale is Channels.Grayscale, 11. Source enums include
 * the Source* channels and Average but no Grayscale; target enums add Grayscale and the binary and
 * ternary operations.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ModifyChannelsEffect
{
    /// <summary>
    /// Codes 0 to 3 appear in both operation enums; codes 4 to 12 appear only in
    /// TargetChannelOperation.
    /// </summary>
    internal static class ChannelOperations
    {
        public const byte Constant = 0;
        public const byte Identity = 1;
        public const byte Invert = 2;
        public const byte Absolute = 3;
        public const byte Minimum = 4;
        public const byte Maximum = 5;
        public const byte Add = 6;
        public const byte Subtract = 7;
        public const byte Multiply = 8;
        public const byte Divide = 9;
        public const byte Clamp = 10;
        public const byte LowerThreshold = 11;
        public const byte UpperThreshold = 12;
    }

    /// <summary>
    /// Codes 0 to 5 appear in both SourceChannel and TargetChannel, 6 to 10 only in SourceChannel,
    /// and 11 only in TargetChannel.
    /// </summary>
    internal static class Channels
    {
        public const byte Red = 0;
        public const byte Green = 1;
        public const byte Blue = 2;
        public const byte Alpha = 3;
        public const byte Temp1 = 4;
        public const byte Temp2 = 5;
        public const byte SourceRed = 6;
        public const byte SourceGreen = 7;
        public const byte SourceBlue = 8;
        public const byte SourceAlpha = 9;
        public const byte Average = 10;
        public const byte Grayscale = 11;
    }

    /// <summary>
    /// Members take implicit values 0, 1 and 2, which match ValueRanges only by position, so
    /// reordering either type breaks the correspondence.
    /// </summary>
    public enum OperationValueRange : byte
    {
        Byte,
        Int,
        Double
    }

    public enum SourceChannel : byte
    {
        Red = Channels.Red,
        Green = Channels.Green,
        Blue = Channels.Blue,
        Alpha = Channels.Alpha,
        Temp1 = Channels.Temp1,
        Temp2 = Channels.Temp2,
        SourceRed = Channels.SourceRed,
        SourceGreen = Channels.SourceGreen,
        SourceBlue = Channels.SourceBlue,
        SourceAlpha = Channels.SourceAlpha,
        Average = Channels.Average
    }

    public enum SourceChannelOperation : byte
    {
        Constant = ChannelOperations.Constant,
        Identity = ChannelOperations.Identity,
        Invert = ChannelOperations.Invert,
        Absolute = ChannelOperations.Absolute,
    }

    /// <summary>
    /// Arity categories for source operations; unlike TargetChannelOperationType it has no Binary
    /// or Ternary member.
    /// </summary>
    public enum SourceChannelOperationType : byte
    {
        Constant,
        Unary,
    }

    /// <summary>
    /// Assigned from ValueRanges, so (byte)SourceChannelValueRange.Double is 2.
    /// </summary>
    public enum SourceChannelValueRange : byte
    {
        Byte = ValueRanges.Byte,
        Int = ValueRanges.Int,
        Double = ValueRanges.Double
    }

    public enum TargetChannel : byte
    {
        Red = Channels.Red,
        Green = Channels.Green,
        Blue = Channels.Blue,
        Alpha = Channels.Alpha,
        Temp1 = Channels.Temp1,
        Temp2 = Channels.Temp2,
        Grayscale = Channels.Grayscale
    }

    public enum TargetChannelOperation : byte
    {
        Constant = ChannelOperations.Constant,
        Identity = ChannelOperations.Identity,
        Invert = ChannelOperations.Invert,
        Absolute = ChannelOperations.Absolute,
        Minimum = ChannelOperations.Minimum,
        Maximum = ChannelOperations.Maximum,
        Add = ChannelOperations.Add,
        Subtract = ChannelOperations.Subtract,
        Multiply = ChannelOperations.Multiply,
        Divide = ChannelOperations.Divide,
        Clamp = ChannelOperations.Clamp,
        LowerThreshold = ChannelOperations.LowerThreshold,
        UpperThreshold = ChannelOperations.UpperThreshold
    }

    public enum TargetChannelOperationType : byte
    {
        Constant,
        Unary,
        Binary,
        Ternary,
    }

    /// <summary>
    /// Omits Byte, so a cast target range is always 1 or 2, never 0.
    /// </summary>
    public enum TargetChannelValueRange : byte
    {
        Int = ValueRanges.Int,
        Double = ValueRanges.Double
    }

    /// <summary>
    /// Enum members above can reference these constants even though this class is declared later,
    /// since C# constant references do not depend on declaration order.
    /// </summary>
    internal static class ValueRanges
    {
        public const byte Byte = 0;
        public const byte Int = 1;
        public const byte Double = 2;
    }
}
