// Stand-in for the host's EffectRenderingSchedule: how the host cuts the work it hands to Render.
// The stand-in host renders bands one after another whatever the value (All: the whole area at once).
namespace PaintDotNet.Effects
{
    public enum EffectRenderingSchedule
    {
        Default,
        All
    }
}
