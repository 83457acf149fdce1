namespace OptionControls
{
    /// <summary>
    /// Width of the numeric boxes of a vector option: Standard is Ui.baseNudWidth, Small two
    /// thirds and Large four thirds of it. AutoSize asks for no fixed width; the vector boxes give
    /// it the standard width.
    /// </summary>
    public enum BoxWidthType
    {
        Standard,
        Small,
        Large,
        AutoSize,
    }
}
