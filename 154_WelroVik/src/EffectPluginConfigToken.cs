/*
 * Holds the frame effect's settings as a Paint.NET configuration token, which the effect reads in
 * OnSetRenderInfo. Clone returns a new token built by the protected copy constructor, which copies
 * every property.
 */
using PaintDotNet.Effects;

namespace WelroVik
{
    public class EffectPluginConfigToken : EffectConfigToken
    {
        public bool Clip { get; set; }
        public bool Wrap { get; set; }
        public string FileName { get; set; }
        public int Border { get; set; }
        public bool SelectionMode { get; set; }
        public int Squeeze { get; set; }
        public int CenterMode { get; set; }
        public float Gap { get; set; }
        public int Overlap { get; set; }
        /// <summary>
        /// Reverse is not a constructor parameter, so it starts false unless set through the
        /// property; the copy constructor carries it over.
        /// </summary>
        public bool Reverse { get; set; }

        /// <summary>
        /// The parameters smode, cmode and overlap map to SelectionMode, CenterMode and Overlap;
        /// the argument order differs from the order of assignment.
        /// </summary>
        public EffectPluginConfigToken(bool clip, bool wrap, string filename, int border, bool smode, int squeeze, int cmode, float gap, int overlap)
        {
            Clip = clip;
            Wrap = wrap;
            Border = border;
            FileName = filename;
            SelectionMode = smode;
            Squeeze = squeeze;
            CenterMode = cmode;
            Gap = gap;
            Overlap = overlap;

        }
        /// <summary>
        /// Copies all ten properties, Reverse included, after base(copyMe) copies the base class
        /// state.
        /// </summary>
        protected EffectPluginConfigToken(EffectPluginConfigToken copyMe)
          : base(copyMe)
        {
            Clip = copyMe.Clip;
            Wrap = copyMe.Wrap;
            Border = copyMe.Border;
            FileName = copyMe.FileName;
            SelectionMode = copyMe.SelectionMode;
            Squeeze = copyMe.Squeeze;
            CenterMode = copyMe.CenterMode;
            Gap = copyMe.Gap;
            Overlap = copyMe.Overlap;
            Reverse = copyMe.Reverse;
        }

        public override object Clone()
        {
            return new EffectPluginConfigToken(this);
        }

    }
}
