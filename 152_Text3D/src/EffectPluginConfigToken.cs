/*
 * Carries the settings of a Paint.NET effect as one config token: a text and its font, five colors
 * and a set of integer values. Callers fill it through the public constructor, and Clone copies it
 * through the protected copy constructor, so every property must be set in both constructors to
 * survive a copy.
 */
using PaintDotNet.Effects;
using System.Drawing;

namespace Text3D
{
    public class EffectPluginConfigToken
        : EffectConfigToken
    {
        public bool Save { get; set; }

        public string Words { get; set; }
        public Font WordFont { get; set; }

        public Color Glow { get; set; }
        public Color Face { get; set; }
        public Color HiLite { get; set; }
        public Color MidTone { get; set; }
        public Color Shadow { get; set; }

        public int Light { get; set; }
        public int DepthVal { get; set; }
        public int ZoomVal { get; set; }
        public int FarVal { get; set; }
        public int YawVal { get; set; }
        public int PitchVal { get; set; }
        public int RollVal { get; set; }
        public int LeftVal { get; set; }
        public int TopVal { get; set; }
        public int Radio { get; set; }

        /// <summary>
        /// The parameters run yaw, roll, pitch, unlike the property order, so a caller must pass
        /// roll before pitch. Each argument is stored as given, with no range check or null check.
        /// </summary>
        public EffectPluginConfigToken(bool save, string words, Font wordfont,
                                       Color glow, Color face, Color hilite, Color midtone, Color shadow, int light,
                                       int depthval, int zoomval, int farval,
                                       int yawval, int rollval, int pitchval,
                                       int leftval, int topval, int radio)
        {
            this.Save = save;
            this.DepthVal = depthval;
            this.Face = face;
            this.FarVal = farval;
            this.Glow = glow;
            this.HiLite = hilite;
            this.LeftVal = leftval;
            this.Light = light;
            this.MidTone = midtone;
            this.PitchVal = pitchval;
            this.RollVal = rollval;
            this.Shadow = shadow;
            this.TopVal = topval;
            this.WordFont = wordfont;
            this.Words = words;
            this.YawVal = yawval;
            this.ZoomVal = zoomval;
            this.Radio = radio;
        }

        /// <summary>
        /// Copies field by field after the base copy. WordFont and Words are copied as references,
        /// so the copy shares the same Font object as the original.
        /// </summary>
        protected EffectPluginConfigToken(EffectPluginConfigToken copyMe)
            : base(copyMe)
        {
            this.Save = copyMe.Save;
            this.DepthVal = copyMe.DepthVal;
            this.Face = copyMe.Face;
            this.FarVal = copyMe.FarVal;
            this.Glow = copyMe.Glow;
            this.HiLite = copyMe.HiLite;
            this.LeftVal = copyMe.LeftVal;
            this.Light = copyMe.Light;
            this.MidTone = copyMe.MidTone;
            this.PitchVal = copyMe.PitchVal;
            this.RollVal = copyMe.RollVal;
            this.Shadow = copyMe.Shadow;
            this.TopVal = copyMe.TopVal;
            this.WordFont = copyMe.WordFont;
            this.Words = copyMe.Words;
            this.YawVal = copyMe.YawVal;
            this.ZoomVal = copyMe.ZoomVal;
            this.Radio = copyMe.Radio;
        }

        /// <summary>
        /// Returns a new token of this derived type, built by the copy constructor, so the copy
        /// keeps all settings rather than only the base state.
        /// </summary>
        public override object Clone()
        {
            return new EffectPluginConfigToken(this);
        }
    }
}
