/*
 * Draws a tapered ribbon that follows a curling spiral path as a Paint.NET render effect, over a
 * copy of the source image. OnCreatePropertyCollection declares twelve settings with their ranges,
 * OnCreateConfigUI labels them and sets their step sizes, and OnSetRenderInfo copies the chosen
 * values into the Amount fields. OnRender then calls Render once per rectangle. Render copies the
 * source pixels and rebuilds the whole curve from those fields and the selection bounds. It then
 * fills and outlines the curve, clipped to that rectangle. The fields are written only in
 * OnSetRenderInfo, and Render only reads them.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace FlourishEffect
{
    /// <summary>
    /// Effect class whose twelve Amount fields mirror the PropertyNames entries one to one; the
    /// field initializers repeat the defaults declared in OnCreatePropertyCollection.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Flourish")]
    public class FlourishEffectPlugin : PropertyBasedEffect
    {
        /// <summary>
        /// Keys for the settings; each name is used by the property list, the config UI calls and
        /// the token reads in OnSetRenderInfo, so a rename touches all three places.
        /// </summary>
        public enum PropertyNames
        {
            Amount1, Amount2, Amount3,
            Amount4, Amount5, Amount6,
            Amount7, Amount8, Amount9,
            Amount10, Amount11, Amount12
        }
        /// <summary>
        /// Declared order gives the indices 0 to 10 that Render's switch tests after
        /// OnSetRenderInfo converts the selection to a byte, so reordering members changes which
        /// colour each entry fills with.
        /// </summary>
        public enum Amount11Options { Amount11Option1, Amount11Option2, 
            Amount11Option3, Amount11Option4, 
            Amount11Option5, Amount11Option6, 
            Amount11Option7, Amount11Option8, 
            Amount11Option9, Amount11Option10, 
            Amount11Option11 }

        /// <summary>
        /// Start position as X and Y in -2..2; Render maps -1 and 1 to the edges of the selection
        /// bounds and 0 to its centre.
        /// </summary>
        private Pair<double, double> Amount1 = Pair.Create<double, double>(0.0, 0.0);
        private double Amount2 = 0.0;
        private double Amount3 = 500;
        private bool Amount4 = false;
        private bool Amount5 = true;
        private double Amount6 = 3.0;
        /// <summary>
        /// Number of points computed along the stroke; it sizes the three point arrays in Render.
        /// </summary>
        private int Amount7 = 500;
        /// <summary>
        /// Percentage of the points given to the first arm, which leaves the start point in the
        /// opposite direction to the second arm.
        /// </summary>
        private double Amount8 = 50;
        private double Amount9 = 5.0;
        private double Amount10 = 1.0;
        /// <summary>
        /// Index of the chosen fill entry, 0 to 10; 2 means no fill.
        /// </summary>
        private byte Amount11 = 0; // UI default byte
        private double Amount12 = 0.5;

        public static string StaticName
        {
            get
            {
                return "Flourish";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                return Flourish.Properties.Resources.FlourishIcon;
            }
        }

        /// <summary>
        /// Places the effect under the Render submenu; Configurable makes the host show the dialog
        /// built by OnCreateConfigUI.
        /// </summary>
        public FlourishEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuNames.Render,
            EffectFlags.Configurable)
        {
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // The range -2..2 allows start points up to half the selection size beyond each edge,
            // because Render scales the value by half the width and height.
            props.Add(new DoubleVectorProperty(PropertyNames.Amount1, Pair.Create<double, double>(0.0, 0.0),
                Pair.Create<double, double>(-2.0, -2.0), Pair.Create<double, double>(2.0, 2.0)));   // Start position
            props.Add(new DoubleProperty(PropertyNames.Amount2, 0.0, -180, 180));    // Angle
            // Render converts this value by multiplying it by 2π/180.
            props.Add(new DoubleProperty(PropertyNames.Amount3, 500.0, 0, 2000));    // Curl
            props.Add(new BooleanProperty(PropertyNames.Amount4, false));    // Reverse direction
            props.Add(new BooleanProperty(PropertyNames.Amount5, true)); // Archimedean spiral
            props.Add(new DoubleProperty(PropertyNames.Amount6, 3.0, 0.5, 10));    // Log shape factor
            // The minimum of 10 keeps the point arrays from being empty.
            props.Add(new Int32Property(PropertyNames.Amount7, 500, 10, 2000));  // Stroke Size
            props.Add(new DoubleProperty(PropertyNames.Amount8, 50, 0, 100));   // Transition point
            props.Add(new DoubleProperty(PropertyNames.Amount9, 5.0, 0, 100));  // Width at transition point
            // Each point lies this many pixels from the previous one, so the path is Length ×
            // Stride pixels long: 500 × 1.0 = 500.
            props.Add(new DoubleProperty(PropertyNames.Amount10, 1.0, 1.0, 10)); // Stride
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount11Options>(PropertyNames.Amount11, 0, false));   // Fill options
            // Render draws the outline only at widths of 0.5 or more, so smaller values act as no
            // outline.
            props.Add(new DoubleProperty(PropertyNames.Amount12, 0.5, 0.0, 10.0));   // Outline width

            List<PropertyCollectionRule> rules = new List<PropertyCollectionRule>();
            // Ties the read-only state of Amount6 to the Amount5 checkbox; Amount6 feeds only the
            // Math.Pow branch in Render, which runs when Amount5 is checked.
            rules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.Amount6, PropertyNames.Amount5, true));
            return new PropertyCollection(props, rules);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            // Starts from the default controls, then overrides captions and step sizes per
            // property.
            ControlInfo configUI = PropertyBasedEffect.CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Start position");
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementX, 0.001);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeY, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementY, 0.001);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DecimalPlaces, 3);

            // Shows the source image under the start-position control so the point can be picked
            // against the picture.
            Surface srcSurface = this.EnvironmentParameters.SourceSurface;
            Bitmap surfaceBitmap = srcSurface.CreateAliasedBitmap();
            ImageResource resource = ImageResource.FromImage(surfaceBitmap);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.StaticImageUnderlay, resource);

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Angle");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Curl");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            // For a checkbox the Description text is the label beside the box, so the caption
            // above it is blanked.
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.Description, "Reverse  direction");

            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, string.Empty);
            // Checked selects the power (logarithmic) curve in Render; unchecked selects the
            // square-root curve.
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.Description, "Archimedean/Logarithmic (checked)");

            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Log shape factor");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Length");
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "Transition point %");
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Width at transition point");
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "Size (stride)");
            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, "Fill options");
            // These display names replace the enum member names in the dropdown; their order
            // matches the case labels in Render's switch.
            PropertyControlInfo Amount11Control = configUI.FindControlForPropertyName(PropertyNames.Amount11);
            Amount11Control.SetValueDisplayName(Amount11Options.Amount11Option1, "Primary");
            Amount11Control.SetValueDisplayName(Amount11Options.Amount11Option2, "Secondary");
            Amount11Control.SetValueDisplayName(Amount11Options.Amount11Option3, "None");
            Amount11Control.SetValueDisplayName(Amount11Options.Amount11Option4, "Black");
            Amount11Control.SetValueDisplayName(Amount11Options.Amount11Option5, "White");
            Amount11Control.SetValueDisplayName(Amount11Options.Amount11Option6, "Red");
            Amount11Control.SetValueDisplayName(Amount11Options.Amount11Option7, "Yellow");
            Amount11Control.SetValueDisplayName(Amount11Options.Amount11Option8, "Green");
            Amount11Control.SetValueDisplayName(Amount11Options.Amount11Option9, "Cyan");
            Amount11Control.SetValueDisplayName(Amount11Options.Amount11Option10, "Blue");
            Amount11Control.SetValueDisplayName(Amount11Options.Amount11Option11, "Magenta");

            configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DisplayName, "Outline width (0 =  no outline)");
            configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.UpDownIncrement, 0.01);

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken,
            RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Copies each token value into its field; Render reads only the fields.
            Amount1 = ((DoubleVectorProperty)newToken.GetProperty(PropertyNames.Amount1)).Value;
            Amount2 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount2)).Value;
            Amount3 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount3)).Value;
            Amount4 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount4)).Value;
            Amount5 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount5)).Value;
            Amount6 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount6)).Value;
            Amount7 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount7)).Value;
            Amount8 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount8)).Value;
            Amount9 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount9)).Value;
            Amount10 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount10)).Value;
            // The enum value is unboxed to int and narrowed to byte, giving 0..10 for the switch
            // in Render.
            Amount11 = (byte)(int)((StaticListChoiceProperty)newToken.GetProperty(PropertyNames.Amount11)).Value;
            Amount12 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount12)).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "Flourish" + "                             " + "Sample Author       Feb'17";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// Each call handles rois[startIndex] through rois[startIndex + length - 1].
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0)
                return;
            for (int i = startIndex; i < (startIndex + length); ++i)
            {
                // Render rebuilds the entire curve for every rectangle and relies on clipping to
                // paint only that rectangle's part.
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Builds StrokeSize points in two arms that leave the start point in opposite directions.
        /// Index order in the arrays runs from the far end of the first arm, through the start, to
        /// the far end of the second.
        /// </summary>
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Copying first means pixels outside the shape keep their source values, and the shape
            // is then painted over them.
            dst.CopySurface(src, rect.Location, rect);
            // Positions are taken from the selection's bounding box, not the whole canvas.
            Rectangle r = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            ColorBgra PrimaryColor = this.EnvironmentParameters.PrimaryColor;
            ColorBgra SecondaryColor = this.EnvironmentParameters.SecondaryColor;

            // Half the width uses integer division: for a selection 201 px wide starting at x = 10
            // with X = 0, scx = 100 × 1 + 10 = 110; X = -1 gives 10 and X = 1 gives 210.
            float scx = (float)(((double)(r.Width / 2) * (this.Amount1.First + 1.0)) + r.Left);
            float scy = (float)(((double)(r.Height / 2) * (this.Amount1.Second + 1.0)) + r.Top);

            // Holds 2π; together with Angle90 = π/2 it serves the degree-to-radian conversions and
            // the perpendicular edge offsets.
            double root2OfPI = (2.0 * Math.PI);
            double Angle90 = (0.5 * Math.PI);
            // Converts 180 − Angle from degrees to radians: Angle 0 gives π, and Angle 90 gives
            // π/2.
            double fStartAngle = ((180.0 - this.Amount2) * root2OfPI) / 360.0;
            // Scales by 2π/180, so the default 500 gives about 17.45 rad, roughly 2.78 turns of
            // total rotation; Reverse flips the sign and so the turning direction.
            double Curl = (double)this.Amount3 * root2OfPI / 180.0;
            if (this.Amount4 == true)
                Curl *= -1;
            // With the default factor 3 this is 0.001. Raised to logscale, it runs from 0.001 near
            // the start point, where the angle barely changes, to 1 at the ends, where the full
            // Curl applies.
            double LogFactor = 1.0 / Math.Pow(10.0, this.Amount6);
            int StrokeSize = this.Amount7;
            double TransitionPtPct = this.Amount8 / 100.0;
            // Distance of each edge from the centre line at the transition point, where logscale
            // is near 1; it shrinks linearly to 0 toward the ends.
            double TransitionWidthPct = this.Amount9;

            // Length 500 at 50 % gives 250 points to each arm; at 0 % the first loop is skipped.
            int iHalf = (int)(StrokeSize * TransitionPtPct);
            int iQuart = StrokeSize - iHalf;

            PointF startpt = new PointF(scx, scy);
            PointF newpt1 = startpt;
            PointF newpt = startpt;
            double ang = fStartAngle;

            float newx = scx;
            float newy = scy;
            float t1x = scx;
            float t1y = scy;
            float t2x = scx;
            float t2y = scy;

            PointF zeropt = startpt;
            PointF Topt = startpt;
            // Centre points and the two edge points for each index.
            PointF[] ArrayPts = new PointF[StrokeSize];
            PointF[] ArrayTops = new PointF[StrokeSize];
            PointF[] ArrayT2s = new PointF[StrokeSize];

            double logfactor = 1.0;
            double logscale = 1.0;
            double StrideFactor = this.Amount10;
            double angnew = 0.0;
            double angnew2 = 0.0;

            int i;
            // The first arm walks backward from index iHalf − 1 to 0, each step continuing from
            // the previous point, so ArrayPts[iHalf − 1] is the point next to the start.
            for (i = iHalf - 1; i >= 0; i--)
            {
                // logscale falls toward 0 at index 0: with iHalf = 250, index 249 gives 0.996 and
                // index 0 gives 0. The loop only runs when iHalf ≥ 1, so the division never sees
                // zero.
                logscale = 1.0 - (double)(iHalf - i) / (double)iHalf;

                // Calculate ints and shape factors for Archimedean/Logarithmic here
                logfactor = Math.Pow(LogFactor, (double)logscale);
                // When Amount5 is unchecked, √logscale replaces the power curve, and Amount6 has
                // no effect.
                if (!Amount5)
                    logfactor = Math.Sqrt(logscale);

                // Adding π makes this arm head away from the start opposite to the second arm.
                ang = fStartAngle + (logfactor * Curl) + Math.PI;

                // New point
                newx = (float)(newpt1.X + Math.Cos(ang) * StrideFactor);
                // Y is subtracted because image rows grow downward, so growing angles turn
                // counter-clockwise on screen.
                newy = (float)(newpt1.Y - Math.Sin(ang) * StrideFactor);

                newpt = new PointF(newx, newy);
                ArrayPts[i] = newpt;

                // Edge points sit perpendicular to the heading. Because this arm's heading carries
                // the extra π, the +90° and −90° roles are swapped relative to the second loop, so
                // each edge array stays on the same side of the ribbon.
                angnew = ang + (Angle90);
                angnew2 = ang - (Angle90);
                t1x = (float)(newpt.X + Math.Cos((double)angnew) * TransitionWidthPct * logscale);
                t1y = (float)(newpt.Y - Math.Sin((double)angnew) * TransitionWidthPct * logscale);
                Topt = new PointF(t1x, t1y);
                ArrayTops[i] = Topt;

                t2x = (float)(newpt.X + Math.Cos((double)angnew2) * TransitionWidthPct * logscale);
                t2y = (float)(newpt.Y - Math.Sin((double)angnew2) * TransitionWidthPct * logscale);
                zeropt = new PointF(t2x, t2y);
                ArrayT2s[i] = zeropt;

                newpt1 = new PointF(newpt.X, newpt.Y);
            }
            // Reset so the second arm also starts at the start point.
            newpt1 = startpt;

            // The second arm fills indices iHalf to StrokeSize − 1 going forward; at 100 % iQuart
            // is 0 and this loop does not run.
            for (i = iHalf; i < StrokeSize; i++)
            {
                // logscale goes from 1 at index iHalf down to 1/iQuart at the last index: with
                // iQuart = 250, index 250 gives 1 and index 499 gives 0.004.
                logscale = 1.0 - (double)(i - iHalf) / (double)iQuart;

                // Calculate ints and shape factors here
                logfactor = Math.Pow(LogFactor, (double)logscale);
                if (!Amount5)
                    logfactor = Math.Sqrt(logscale);

                ang = fStartAngle + (logfactor * Curl);

                newx = (float)(newpt1.X + Math.Cos(ang) * StrideFactor);
                newy = (float)(newpt1.Y - Math.Sin(ang) * StrideFactor);

                newpt = new PointF(newx, newy);
                ArrayPts[i] = newpt;

                angnew = ang - (Angle90);
                angnew2 = ang + (Angle90);

                t1x = (float)(newpt.X + Math.Cos((double)angnew) * TransitionWidthPct * logscale);
                t1y = (float)(newpt.Y - Math.Sin((double)angnew) * TransitionWidthPct * logscale);
                Topt = new PointF(t1x, t1y);
                ArrayTops[i] = Topt;

                t2x = (float)(newpt.X + Math.Cos((double)angnew2) * TransitionWidthPct * logscale);
                t2y = (float)(newpt.Y - Math.Sin((double)angnew2) * TransitionWidthPct * logscale);
                zeropt = new PointF(t2x, t2y);
                ArrayT2s[i] = zeropt;

                newpt1 = new PointF(newpt.X, newpt.Y);
            }

            // Calculate shape factors here
            float CurveWidth = (float)this.Amount12;

            ColorBgra MyColor = ColorBgra.Black;
            // Case numbers follow the Amount11Options order. Case 2 leaves MyColor black, but the
            // fill is skipped below. FromBgr takes blue, green and red in that order.
            switch (Amount11)
            {
                case 0:     // Primary
                    MyColor = PrimaryColor;
                    break;

                case 1:     // Secondary
                    MyColor = SecondaryColor;
                    break;

                case 2:     // None
                            // Set by default but then just stroke it
                    break;

                case 3:
                    MyColor = ColorBgra.Black;
                    break;

                case 4:
                    MyColor = ColorBgra.White;
                    break;

                case 5:
                    MyColor = ColorBgra.FromBgr(0, 0, 255);
                    break;

                case 6:
                    MyColor = ColorBgra.FromBgr(0, 255, 255);
                    break;

                case 7:
                    MyColor = ColorBgra.FromBgr(0, 255, 0);
                    break;

                case 8:
                    MyColor = ColorBgra.FromBgr(255, 255, 0);
                    break;

                case 9:
                    MyColor = ColorBgra.FromBgr(255, 0, 0);
                    break;

                case 10:
                    MyColor = ColorBgra.FromBgr(255, 0, 255);
                    break;
            }

            // Graphics over the destination surface, clipped to rect so each call paints only its
            // own rectangle.
            using (System.Drawing.Graphics g = new RenderArgs(dst).Graphics)
            {
                g.Clip = new Region(rect);

                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                using (System.Drawing.Drawing2D.GraphicsPath p2 = new System.Drawing.Drawing2D.GraphicsPath())
                {
                    // Builds one closed ribbon. The T2s edge is added and reversed so it runs from
                    // the last index back to index 0; the Tops edge continues from index 0 to the
                    // last; CloseFigure joins the two far ends.
                    p2.StartFigure();
                    p2.AddCurve(ArrayT2s);
                    p2.Reverse();
                    p2.AddCurve(ArrayTops);
                    p2.CloseFigure();
                    using (System.Drawing.SolidBrush curve1 = new System.Drawing.SolidBrush(MyColor))
                    {
                        // If they only want the curve, just stroke it
                        if (Amount11 != 2)
                        {
                            g.FillPath(curve1, p2);
                        }
                        // The outline always uses the primary colour, whatever fill is chosen.
                        using (System.Drawing.Pen myPen = new System.Drawing.Pen(PrimaryColor, CurveWidth))
                        {
                            if (CurveWidth >= 0.5f)
                            {
                                g.DrawPath(myPen, p2);
                            }
                        }
                    }
                }
            }
        }
    }
}
