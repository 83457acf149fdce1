/*
 * Configuration token for the spirit level effect, holding the rotation angle, auto-scale mode and
 * padding mode, with Mirror as the default padding; Clone copies all three fields.
 */
using PaintDotNet.Effects;
using System;
using System.Drawing;

namespace Effects
{
    public class SpiritLevelToken
        : EffectConfigToken
    {
        #region Public Fields

        public PadAreasType PadAreas = PadAreasType.Mirror;
        public double Angle;
        public AutoScaleType AutoScale;

        #endregion Public Fields

        #region Public Methods

        /// <summary>
        /// Applies the law of sines to the half diagonal c and the triangles it forms with the
        /// image edges after rotation by the absolute angle, and returns c over the shorter side
        /// found. Angle 0 gives 1, and a square at 45 degrees gives c over c times 0.707, about
        /// 1.414.
        /// </summary>
        public static double CalcScale(double angleDeg, Size docSize)
        {
            // Some constants
            double angle = Math.Abs(angleDeg / 180 * Math.PI);
            double a = Math.Sqrt(docSize.Width * docSize.Width + docSize.Height * docSize.Height);
            double c = a / 2;
            double cAngle0 = Math.Atan2(docSize.Height, docSize.Width);
            double cAngle1 = (Math.PI - cAngle0 - angle);
            double a2 = c * Math.Sin(cAngle0) / Math.Sin(cAngle1);
            cAngle0 = Math.PI / 2 - cAngle0;
            cAngle1 = (Math.PI - cAngle0 - angle);
            double b2 = c * Math.Sin(cAngle0) / Math.Sin(cAngle1);
            return c / Math.Min(a2, b2);
        }
        
        public override object Clone()
        {
            return new SpiritLevelToken
            {
                Angle = Angle,
                AutoScale = AutoScale,
                PadAreas = PadAreas
            };
        }

        #endregion Public Methods
    }
}
