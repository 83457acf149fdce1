namespace ControlExtensions
{
    /// <summary>
    /// Where the document is placed in the view: one of the nine cells of a 3x3 grid, in the
    /// order of the ViewAlign commands.
    /// </summary>
    public enum AnchorType
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Middle,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }
}
