/*
 * Two enums list the value kinds a match rule can name and the kinds of UI control; neither holds
 * logic, and their order sets each member's default integer value.
 */
using System;
using System.Xml.Serialization;

namespace UtensilsPDN
{
    public enum MatchRuleType
    {
        Boolean,
        Integer,
        ListValue,
        Double,
        String,
        ColorBgra,
        DoubleVector,
        DoubleVector3,
        BinaryPixelOp,
        FontFamily
    }

    /// <summary>
    /// Members take integer values 0 upward in the order written, so reordering changes stored
    /// numbers.
    /// </summary>
    public enum ControlType
    {
        CheckBox,
        IntegerSlider,
        DropDownList,
        RadioButtonList,
        IncrementButton,
        DoubleSlider,
        AngleChooser,
        AngleChooser360,
        TextBox,
        MultiLineTextBox,
        ColorWheel,
        PanSlider,
        RollRotateControl,
        BlendOpTypes,
        FontNames
    }
}
