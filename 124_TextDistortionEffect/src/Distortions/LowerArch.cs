namespace TextDistortionEffect.Distortions
{
    /// <summary>
    /// Bends the text into a downward arch: the top and the bottom edge both bow down by the same curve.
    /// </summary>
    public class LowerArch : BowedEdges
    {
        public LowerArch() : base(1, 1) { }
    }
}
