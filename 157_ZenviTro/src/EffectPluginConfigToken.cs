/*
 * Holds the settings of a Paint.NET effect as a config token that the host can clone. The public
 * constructor fills every setting from its arguments, and Clone uses the protected copy
 * constructor to produce an independent token with the same values.
 */
using System;
using System.Drawing.Drawing2D;
using PaintDotNet;
using PaintDotNet.Effects;
using System.Drawing;
using System.Windows.Forms;
using PaintDotNet.Globalization;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;


namespace ZenviTro
{
    public class EffectPluginConfigToken : EffectConfigToken
    {
        public Boolean Save { get; set; }
        public PointF PBPoint { get; set; }
        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
        public Int32 LenVal { get; set; }
        public Int32 ShiftSpan { get; set; }
        public Int32 Variation { get; set; }
        public Int32 GrowTime { get; set; }
        public float Rotation { get; set; }

        /// <summary>
        /// Each argument is stored unchanged, with no range or null checks, so callers must pass
        /// valid values. The argument order differs from the property order: the four integers come
        /// before the two colors.
        /// </summary>
        public EffectPluginConfigToken(Boolean save, PointF pbp, Int32 lenval, Int32 shiftspan, Int32 variation, Int32 growtime, Color startcolor,Color endcolor, float rotation )
        {
            this.Save = save;
            this.PBPoint = pbp;
            this.LenVal = lenval;
            this.ShiftSpan = shiftspan;
            this.Variation = variation;
            this.GrowTime = growtime;
            this.StartColor = startcolor;
            this.EndColor = endcolor;
            this.Rotation = rotation;
        }

        /// <summary>
        /// Calling base(copyMe) lets the base class copy its own state. PointF and Color are
        /// structs, so plain assignment gives the copy its own values.
        /// </summary>
        protected EffectPluginConfigToken(EffectPluginConfigToken copyMe) : base(copyMe)
        {
            this.Save = copyMe.Save;
            this.PBPoint = copyMe.PBPoint;
            this.LenVal = copyMe.LenVal;
            this.ShiftSpan = copyMe.ShiftSpan;
            this.Variation = copyMe.Variation;
            this.GrowTime = copyMe.GrowTime;
            this.StartColor = copyMe.StartColor;
            this.EndColor = copyMe.EndColor;
            this.Rotation = copyMe.Rotation;
        }
        /// <summary>
        /// Any new property must be copied in the copy constructor too, or cloned tokens will
        /// silently reset it to its default.
        /// </summary>
        public override object Clone()
        {
            return new EffectPluginConfigToken(this);
        }
    }
}
