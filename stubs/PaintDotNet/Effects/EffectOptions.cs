// Stand-in for the host's EffectOptions: the options an effect passes to its base constructor.
namespace PaintDotNet.Effects
{
    public sealed class EffectOptions
    {
        public EffectFlags Flags { get; set; }
        public EffectRenderingSchedule RenderingSchedule { get; set; }
    }
}
