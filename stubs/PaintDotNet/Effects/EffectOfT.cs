// Stand-in for the host's generic Effect<TToken>: keeps the token and the render arguments, then calls the part's OnRender.
using System.Drawing;

namespace PaintDotNet.Effects
{
    public abstract class Effect<TToken> : Effect
        where TToken : EffectConfigToken
    {
        protected Effect(string name, Image image, string subMenuName, EffectFlags flags) : base(name, image, subMenuName, flags) { }
        protected Effect(string name, Image image, string subMenuName, EffectOptions options) : base(name, image, subMenuName, options) { }

        /// <summary>The token of the render under way, set before the part's OnSetRenderInfo.</summary>
        protected TToken Token { get; private set; }
        public RenderArgs DstArgs { get; private set; }
        public RenderArgs SrcArgs { get; private set; }

        protected sealed override void OnSetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Token = (TToken)parameters;
            DstArgs = dstArgs;
            SrcArgs = srcArgs;
            OnSetRenderInfo((TToken)parameters, dstArgs, srcArgs);
        }

        protected virtual void OnSetRenderInfo(TToken newToken, RenderArgs dstArgs, RenderArgs srcArgs) { }

        public sealed override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
            Token = (TToken)parameters;
            DstArgs = dstArgs;
            SrcArgs = srcArgs;
            OnRender(rois, startIndex, length);
        }

        protected abstract void OnRender(Rectangle[] renderRects, int startIndex, int length);
    }
}
