using System;
using System.Drawing;
using PaintDotNet.Effects;

namespace BriviLio
{
    /// <summary>
    /// The filaments' settings. Epicenter holds the nodes as fractions (0..1) of the image's size; Stop
    /// carries the dialog's pass number (0 after STOP!); reset asks for new filaments rather than a
    /// recolour of the last ones.
    /// </summary>
    public class EffectPluginConfigToken : EffectConfigToken
    {
        public bool reset;
        public PointF[] Epicenter;
        public int BlendIndex;
        public int FilCount;
        public double Definition;
        public int Diffusion;
        public float Spread;
        public Color SColor;
        public Color MColor;
        public Color EColor;
        public Color BColor;
        public double MixBias;
        public float Variations;
        public int Thickness;
        public bool NodeLimit;
        public int PointCount;
        public int Stop;
        public int Intensity;
        public float Variations2;
        public bool Looped;
        public float Fragment;

        public EffectPluginConfigToken(bool reset, PointF[] epicenter, int blendIndex, int filCount, double definition, int diffusion,
            float spread, Color sColor, Color mColor, Color eColor, Color bColor, double mixBias, float variations, int thickness,
            bool nodeLimit, int pointCount, int stop, int intensity, float variations2, bool looped, float fragment)
        {
            this.reset = reset;
            Epicenter = epicenter;
            BlendIndex = blendIndex;
            FilCount = filCount;
            Definition = definition;
            Diffusion = diffusion;
            Spread = spread;
            SColor = sColor;
            MColor = mColor;
            EColor = eColor;
            BColor = bColor;
            MixBias = mixBias;
            Variations = variations;
            Thickness = thickness;
            NodeLimit = nodeLimit;
            PointCount = pointCount;
            Stop = stop;
            Intensity = intensity;
            Variations2 = variations2;
            Looped = looped;
            Fragment = fragment;
        }

        protected EffectPluginConfigToken(EffectPluginConfigToken copyMe)
            : this(copyMe.reset, (PointF[])copyMe.Epicenter.Clone(), copyMe.BlendIndex, copyMe.FilCount, copyMe.Definition, copyMe.Diffusion,
                  copyMe.Spread, copyMe.SColor, copyMe.MColor, copyMe.EColor, copyMe.BColor, copyMe.MixBias, copyMe.Variations, copyMe.Thickness,
                  copyMe.NodeLimit, copyMe.PointCount, copyMe.Stop, copyMe.Intensity, copyMe.Variations2, copyMe.Looped, copyMe.Fragment)
        {
        }

        public override object Clone()
        {
            return new EffectPluginConfigToken(this);
        }
    }
}
