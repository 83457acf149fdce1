using PaintDotNet;
using PaintDotNet.Effects;

namespace MarkupRenderer
{
    // A 'token' is how PaintDotNet allows an Effect class to communicate with its associated EffectConfigDialog class
    public class EffectPluginConfigToken : EffectConfigToken
    {
        // Add properties for things your config dialog has.
        public string UserText;
        public string FontName;
        public int FontSize;

        /// <summary>
        /// Defaults: empty text and font name, size 9.
        /// </summary>
        public EffectPluginConfigToken()
        {
            UserText = "";
            FontName = "";
            FontSize = 9;
        }

        /// <summary>
        /// Copy constructor used by Clone; strings are immutable, so sharing the references is
        /// enough.
        /// </summary>
        protected EffectPluginConfigToken(EffectPluginConfigToken copyMe)
            : base(copyMe)
        {
            UserText = copyMe.UserText;
            FontName = copyMe.FontName;
            FontSize = copyMe.FontSize;            
    }

        /// <summary>
        /// Clone must return a full copy, including these fields.
        /// </summary>
        public override object Clone()
        {
            return new EffectPluginConfigToken(this);
        }
    }
}
