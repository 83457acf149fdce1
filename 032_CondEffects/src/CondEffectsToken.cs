using System;

namespace CondEffects
{
    /// <summary>
    /// The settings of Conditional Effects: the HSV and RGB ranges (wrapped: From may be higher
    /// than To), the condition mode ("HSV" or "RGB"), whether conditions are used, and the six
    /// adjustments by their display text. A new token holds the dialog's starting values.
    /// </summary>
    public class CondEffectsToken : PaintDotNet.Effects.EffectConfigToken
    {
        public double LHueRange = 0;
        public double UHueRange = 360;
        public double LSatRange = 0;
        public double USatRange = 100;
        public double LValueRange = 0;
        public double UValueRange = 100;

        public int LRed = 0;
        public int URed = 255;
        public int LGreen = 0;
        public int UGreen = 255;
        public int LBlue = 0;
        public int UBlue = 255;

        public string mode;
        public bool UseCond = true;

        public string adj1;
        public string adj2;
        public string adj3;
        public string adj4;
        public string adj5;
        public string adj6;

        public CondEffectsToken()
            : base()
        {
        }

        protected CondEffectsToken(CondEffectsToken copyMe)
            : base(copyMe)
        {
            LHueRange = copyMe.LHueRange;
            UHueRange = copyMe.UHueRange;
            LSatRange = copyMe.LSatRange;
            USatRange = copyMe.USatRange;
            LValueRange = copyMe.LValueRange;
            UValueRange = copyMe.UValueRange;
            LRed = copyMe.LRed;
            URed = copyMe.URed;
            LGreen = copyMe.LGreen;
            UGreen = copyMe.UGreen;
            LBlue = copyMe.LBlue;
            UBlue = copyMe.UBlue;
            mode = copyMe.mode;
            UseCond = copyMe.UseCond;
            adj1 = copyMe.adj1;
            adj2 = copyMe.adj2;
            adj3 = copyMe.adj3;
            adj4 = copyMe.adj4;
            adj5 = copyMe.adj5;
            adj6 = copyMe.adj6;
        }

        public override object Clone()
        {
            return new CondEffectsToken(this);
        }
    }
}
