using System;

namespace OptionControls
{
    /// <summary>
    /// Where a color option takes its color from: a free choice, the primary or the secondary
    /// color. As a set (ColorSelectSet) the flags say which of them the combo box offers.
    /// </summary>
    [Flags]
    public enum ColorSelect
    {
        Any = 0x0001,
        Primary = 0x0002,
        Secondary = 0x0004,
    }

    /// <summary>
    /// The channels a color option edits: HSV and RGB, optionally with alpha.
    /// </summary>
    public enum ColorSelectType
    {
        HsvRgb,
        AlphaHsvRgb,
    }

    /// <summary>
    /// Parts a color wheel option shows besides the wheel, sliders and RGB boxes.
    /// ColorMethodsASC1 is the set of the effect dialogs: hex input and palette, no alpha.
    /// Palette is palette and alpha, so a transparent default (a see-through background) stays.
    /// </summary>
    [Flags]
    public enum ColorWheelEnum
    {
        AddAlpha = 0x0001,
        AddHexInput = 0x0002,
        AddPalette = 0x0004,
        Palette = AddAlpha | AddPalette,
        ColorMethodsASC1 = AddHexInput | AddPalette,
    }
}
