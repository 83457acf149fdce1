namespace TextDistortionEffect.Distortions
{
    /// <summary>
    /// Bulges the text outward: the top edge bows up and the bottom edge bows down.
    /// </summary>
    public class Bulge : BowedEdges
    {
        public Bulge() : base(-1, 1) { }
    }
}
