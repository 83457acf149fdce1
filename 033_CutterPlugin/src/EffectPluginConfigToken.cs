/*
 * Paint.NET effect configuration token that carries no settings of its own; Clone builds a copy
 * through the protected copy constructor and its base.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using System.Xml.Schema;
namespace CutterPlugin
{
    public class EffectPluginConfigToken : EffectConfigToken
    {
        public EffectPluginConfigToken()
        {
        }

        protected EffectPluginConfigToken(EffectPluginConfigToken copyMe) : base(copyMe)
        {
        }

        public override object Clone()
        {
            return new EffectPluginConfigToken(this);
        }
    }
}
