namespace OptionControls
{
    /// <summary>
    /// Width of the numeric boxes of a vector option: Standard is Ui.baseNudWidth, Small two
    /// thirds and Large four thirds of it.
    /// </summary>
    public enum BoxWidthType
    {
        Standard,
        Small,
        Large,
    }
}
