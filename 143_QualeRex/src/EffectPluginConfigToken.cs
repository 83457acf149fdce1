using PaintDotNet.Effects;

namespace QualeRex
{
    /// <summary>
    /// Save is set by OK, which has put the edited picture in passClass.nugget; DnB is true for Dodge,
    /// false for Burn; Shader is the tonal range (0 Highlights, 1 Midtones, 2 Shadows); Sizing is the brush
    /// radius and Exposed the exposure; cdRed, cdGreen and cdBlue pick the channels the brush changes.
    /// </summary>
    public class EffectPluginConfigToken : EffectConfigToken
    {
        public bool Save;
        public bool DnB;
        public int Shader;
        public int Sizing;
        public int Exposed;
        public bool cdRed;
        public bool cdGreen;
        public bool cdBlue;

        public EffectPluginConfigToken(bool save, bool dnb, int shader, int sizing, int exposed, bool cdred, bool cdgreen, bool cdblue)
        {
            Save = save;
            DnB = dnb;
            Shader = shader;
            Sizing = sizing;
            Exposed = exposed;
            cdRed = cdred;
            cdGreen = cdgreen;
            cdBlue = cdblue;
        }

        protected EffectPluginConfigToken(EffectPluginConfigToken copyMe)
            : base(copyMe)
        {
            Save = copyMe.Save;
            DnB = copyMe.DnB;
            Shader = copyMe.Shader;
            Sizing = copyMe.Sizing;
            Exposed = copyMe.Exposed;
            cdRed = copyMe.cdRed;
            cdGreen = copyMe.cdGreen;
            cdBlue = copyMe.cdBlue;
        }

        public override object Clone()
        {
            return new EffectPluginConfigToken(this);
        }
    }
}
