/*
 * Carries the dialog's save flag, brush width, strength and gamma to the effect. Clone uses the
 * protected copy constructor, which passes the copy to the base token and then copies all four
 * properties, so each copy gets its own values.
 */
namespace SolroTia
{
    public class EffectPluginConfigToken : PaintDotNet.Effects.EffectConfigToken
    {
        #region Tokens

        public bool Save { get; set; }

        public int Width { get; set; }
        public double Strength { get; set; }
       
        public double Gamma { get; set; }

        #endregion


        public EffectPluginConfigToken(bool save, int width, double strength, double gamma)
        {
            Save = save;
            Width = width;
            Strength = strength;
            Gamma = gamma;
           
        }

        protected EffectPluginConfigToken(EffectPluginConfigToken copyMe)
            : base(copyMe)
        {
            Save = copyMe.Save;
            Width = copyMe.Width;
            Strength = copyMe.Strength;
            Gamma = copyMe.Gamma;
        }

        public override object Clone()
        {
            return new EffectPluginConfigToken(this);
        }
    }
}
