/*
 * Names the three colour channels: R, G and B.
 */
namespace PolyGlitch.Effects.Forms
{
    public enum QAMChannel
    {
        R,
        G,
        B
    }
}
