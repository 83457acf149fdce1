// Stand-in for the host's EffectConfigToken: the settings an effect renders with.
using System;

namespace PaintDotNet.Effects
{
    public abstract class EffectConfigToken : ICloneable
    {
        protected EffectConfigToken() { }
        protected EffectConfigToken(EffectConfigToken copyMe) { }
        public abstract object Clone();
    }
}
