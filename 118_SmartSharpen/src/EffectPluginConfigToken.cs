/*
 * Holds the two render settings, Strength (default 1.0) and Antialiasing (default on), and copies
 * both when the host clones the token.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;

namespace SmartSharpen
{
    public class EffectPluginConfigToken : EffectConfigToken
    {
        public float Strength;
        public bool Antialiasing;

        public EffectPluginConfigToken()
        {
            this.Strength = 1.0f;
            this.Antialiasing = true;
        }

        /// <summary>
        /// Copy constructor used by Clone; it copies each field plainly.
        /// </summary>
        protected EffectPluginConfigToken(EffectPluginConfigToken copyMe)
            : base(copyMe)
        {
            this.Strength = copyMe.Strength;
            this.Antialiasing = copyMe.Antialiasing;
        }

        public override object Clone()
        {
            return new EffectPluginConfigToken(this);
        }
    }
}
