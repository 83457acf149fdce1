namespace TextDistortionEffect.Distortions
{
    /// <summary>
    /// Bends the text into an upward arch: the top and the bottom edge both bow up by the same curve.
    /// </summary>
    public class UpperArch : BowedEdges
    {
        public UpperArch() : base(-1, -1) { }
    }
}
