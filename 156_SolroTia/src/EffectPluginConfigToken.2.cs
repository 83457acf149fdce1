using System;

namespace SolroTia
{
    /// <summary>
    /// This token carries the dialog settings to the effect. Clone must copy every field, or
    /// settings are lost between runs.
    /// </summary>
    public class EffectPluginConfigToken : PaintDotNet.Effects.EffectConfigToken
	{
        public bool Save;

        public string Object; // Must be public for serialization

        // This constructor is used by Effect.CreateDefaultEffectConfigToken()
        public EffectPluginConfigToken() 
        {
            // The default is off, so the effect paints nothing until the option is set.
            Save = false;
            Object = "(Circle)";
        }

        /// <summary>
        /// Used by Clone. The Object string is shared, not copied.
        /// </summary>
        public EffectPluginConfigToken(EffectPluginConfigToken copyMe)
        {
            Save = copyMe.Save;
            Object = copyMe.Object;
        }
        // This function is primarily used by the serialization code, but many other places
        // throughout Paint.NET make use of this method.
        public override object Clone()
        {
            return new EffectPluginConfigToken(this);
        }
	}
}
