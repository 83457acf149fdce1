/*
 * Draws a gear outline over the image as a Paint.NET property-based effect.
 * OnCreatePropertyCollection declares fourteen settings, OnCreateConfigUI labels them and puts the
 * source image behind the centre picker, and OnSetRenderInfo copies the chosen values into
 * instance fields before any rendering. OnRender then calls Render once per region of interest.
 * Each call copies that rectangle's source pixels, rebuilds the whole gear as one GraphicsPath
 * from the fields and the selection bounds, and fills and strokes it clipped to the rectangle. The
 * gear path holds a tooth ring, a shaft hole and spoke cutouts. The fields are the only state
 * carried from setup to rendering.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using PaintDotNet;
using PaintDotNet.Actions;
using PaintDotNet.Collections;
using PaintDotNet.Data;
using PaintDotNet.Effects;
using PaintDotNet.HistoryFootprints;
using PaintDotNet.Imaging;
using PaintDotNet.IndirectUI;
using PaintDotNet.Rendering;
using PaintDotNet.PropertySystem;
using Gears.Properties;

namespace GearsEffect
{
    /// <summary>
    /// The effect appears as "Gears" and is configurable. All geometry is recomputed from the
    /// Amount fields on every Render call, so nothing is cached between rectangles.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Gears")]
    public class GearsEffectPlugin : PropertyBasedEffect
    {
        /// <summary>
        /// Passed to the base constructor as the effect's display name.
        /// </summary>
        public static string StaticName
        {
            get
            {
                return "Gears";
            }
        }

        /// <summary>
        /// Passed to the base constructor as the menu icon, loaded from the project's resources.
        /// </summary>
        public static Image StaticIcon
        {
            get
            {
                return Resources.GearsIcon;
            }
        }

        /// <summary>
        /// Keys for the fourteen settings. Their meanings come only from the display names set in
        /// OnCreateConfigUI and from how Render reads the matching fields, so any reordering must
        /// be reflected in both places.
        /// </summary>
        public enum PropertyNames
        {
        Amount1
        ,Amount2
        ,Amount3
        ,Amount4
        ,Amount5
        ,Amount6
        ,Amount7
        ,Amount8
        ,Amount9
        ,Amount10
        ,Amount11
        ,Amount12
        ,Amount13
        ,Amount14
        }

        /// <summary>
        /// The ordinal of each option is the case number in Render's tooth switch. Options 1 to 7
        /// map to cases 0 to 6, labelled in the UI from involute through none.
        /// </summary>
        public enum Amount5Options
        {
            Amount5Option1,
            Amount5Option2,
            Amount5Option3,
            Amount5Option4,
            Amount5Option5,
            Amount5Option6,
            Amount5Option7
        }
        /// <summary>
        /// The ordinal is the case number in Render's spoke switch. The fifth option has no case
        /// there, so it falls to the default branch and no spoke cutouts are added.
        /// </summary>
        public enum Amount8Options
        {
            Amount8Option1, // Rectangular spokes
            Amount8Option2, // Radial spokes
            Amount8Option3, // Circular holes
            Amount8Option4, // Trapezium spokes
            Amount8Option5  // None
        }

        #region User Interface
        /// <summary>
        /// Builds the settings with their defaults and ranges. The UI clamps user input to these
        /// ranges, which is what keeps Render's divisions by the tooth and spoke counts away from
        /// zero.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            // The centre is given in selection-relative units. Render maps -1 to the left or top
            // edge of the selection bounds, 0 to the middle and +1 to the right or bottom edge, so
            // the extremes of ±2 place the centre half a selection beyond an edge.
            props.Add(new DoubleVectorProperty(PropertyNames.Amount1, Pair.Create(0.0, 0.0), Pair.Create(-2.0, -2.0), Pair.Create(+2.0, +2.0)));
            // The tooth count has a minimum of 5, so TEstep in Render stays finite.
            props.Add(new Int32Property(PropertyNames.Amount2, 100, 5, 500));
            // The tooth width feeds rBase, so the tip circumference grows with tooth count times
            // width.
            props.Add(new DoubleProperty(PropertyNames.Amount3, 20, 0, 100));
            // The tooth height is subtracted from the tip diameter to get the root diameter in
            // Render.
            props.Add(new DoubleProperty(PropertyNames.Amount4, 20, 0, 100));
            // A default of 0 selects the first tooth shape, the approximate involute.
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount5Options>(PropertyNames.Amount5, 0, false));
            // The shaft hole size is a percentage of the tip diameter rBase, not of the image.
            props.Add(new DoubleProperty(PropertyNames.Amount6, 20, 0, 200));
            // The collar and rim width is also a percentage of rBase. Render adds it to the shaft
            // diameter and takes it off the root diameter.
            props.Add(new DoubleProperty(PropertyNames.Amount7, 10, 0, 100));
            // A default of 0 selects rectangular spokes.
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount8Options>(PropertyNames.Amount8, 0, false));
            // The spoke count has a minimum of 2, so Sstep in Render stays finite.
            props.Add(new Int32Property(PropertyNames.Amount9, 6, 2, 100));
            props.Add(new BooleanProperty(PropertyNames.Amount10, false));
            // The angular offset is in degrees, 0 to 90. It is converted to radians and added to
            // every tooth and spoke angle, so teeth and spokes rotate together.
            props.Add(new DoubleProperty(PropertyNames.Amount11, 0, 0, 90)); 
            // The integer pen width in pixels for every outline and circle.
            props.Add(new Int32Property(PropertyNames.Amount12, 1, 1, 10)); 
            // When true, Render fills the path with the secondary colour before stroking it.
            props.Add(new BooleanProperty(PropertyNames.Amount13, true));
            // The size adjustment is a percentage. Render turns it into a scale factor 1 +
            // value/100, from 0 to 2.
            props.Add(new DoubleProperty(PropertyNames.Amount14, 0.0, -100.0, +100.0));
            return new PropertyCollection(props);
        }

        /// <summary>
        /// Starts from the default controls and then only sets labels, step sizes, option names and
        /// the centre picker's underlay image. No ranges or defaults change here.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Centre position");
            // These are slider and spinner steps for both axes of the centre picker, in the same
            // -2..2 units as the property.
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeX, 0.1);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementX, 0.001);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeY, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeY, 0.1);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementY, 0.001);
            // An aliased bitmap of the source surface becomes the picker's underlay, so the user
            // places the centre over the actual image.
            Surface src = this.EnvironmentParameters.SourceSurface;
            Bitmap bitmap = src.CreateAliasedBitmap();
            ImageResource sourceImage = ImageResource.FromImage(bitmap);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.StaticImageUnderlay, sourceImage);

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Number of Teeth");
            
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Tooth width");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Tooth height");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Tooth shape");
            // Display names are attached per enum value on the list control. Adding an enum member
            // without a line here leaves it with its default text.
            PropertyControlInfo Amount5Control = configUI.FindControlForPropertyName(PropertyNames.Amount5);
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option1, "Involute (approx)");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option2, "Truncated triangular");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option3, "Triangular");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option4, "Saw");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option5, "Radial (for bevel gears)");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option6, "Concave (for chain sprockets)");
            Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option7, "None (eg.pulley)");

            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Shaft hole radius (% of outer radius)");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Collar & Rim width (% of outer radius)");
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "Spoke shape");
            // This is the same per-value labelling for the spoke list. The order of these names
            // follows the enum, not the switch.
            PropertyControlInfo Amount8Control = configUI.FindControlForPropertyName(PropertyNames.Amount8);
            Amount8Control.SetValueDisplayName(Amount8Options.Amount8Option1, "Rectangular spokes");
            Amount8Control.SetValueDisplayName(Amount8Options.Amount8Option2, "Radial spokes");
            Amount8Control.SetValueDisplayName(Amount8Options.Amount8Option3, "Circular holes");
            Amount8Control.SetValueDisplayName(Amount8Options.Amount8Option4, "Trapezium spokes");
            Amount8Control.SetValueDisplayName(Amount8Options.Amount8Option5, "None");
            
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Number of spokes");
            
            // The visible text for this boolean checkbox comes from its Description, which names
            // the collar and rim circles drawn at the end of Render.
            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "");
            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.Description, "Show outer collar and inner rim circles");

            configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, "Angular offset");
            configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.UpDownIncrement, 0.01);            

            configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DisplayName, "Line width");

            configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.DisplayName, "");
            // The description text names the fill behaviour: primary-colour lines over a
            // secondary-colour body.
            configUI.SetPropertyControlValue(PropertyNames.Amount13, ControlInfoPropertyNames.Description, "Object (Primary color lines on Secondary color object)");

            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.DisplayName, "Overall size");
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount14, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            
            return configUI;
        }
        #endregion 

        /// <summary>
        /// These working copies of the settings are what Render reads. OnSetRenderInfo overwrites
        /// each one from the token before rendering, so these initial values are not what the user
        /// sees as defaults.
        /// </summary>
        Pair<double, double> Amount1 = Pair.Create(0.0, 0.0);
        int Amount2 = 100;
        double Amount3 = 20.0;
        double Amount4 = 20.0;
        byte Amount5 = 0;
        double Amount6 = 20.0;
        double Amount7 = 10.0;
        byte Amount8 = 3;
        int Amount9 = 6;
        bool Amount10 = false;
        double Amount11 = 0.0;
        int Amount12 = 1;
        bool Amount13 = true;
        double Amount14 = 0.0;

        /// <summary>
        /// The third base argument is the submenu the effect is listed under. Configurable makes
        /// the host show the dialog built above.
        /// </summary>
        public GearsEffectPlugin()
            : base(StaticName, StaticIcon, "Iterative lines", EffectFlags.Configurable)
        {
        }
        
        /// <summary>
        /// Copies every token value into the fields before the host calls OnRender, so Render never
        /// touches the token. The casts must match the property types created in
        /// OnCreatePropertyCollection, or they throw.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = ((Pair<double, double>)((DoubleVectorProperty)newToken.GetProperty(PropertyNames.Amount1)).Value);
            Amount2 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount2)).Value;
            Amount3 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount3)).Value;
            Amount4 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount4)).Value;
            // The enum is cast to byte so that the switch in Render can branch on the option's
            // ordinal.
            Amount5 = (byte)((Amount5Options)((StaticListChoiceProperty)newToken.GetProperty(PropertyNames.Amount5)).Value);
            Amount6 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount6)).Value;
            Amount7 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount7)).Value;
            Amount8 = (byte)((Amount8Options)((StaticListChoiceProperty)newToken.GetProperty(PropertyNames.Amount8)).Value);
            Amount9 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount9)).Value;
            Amount10 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount10)).Value;
            Amount11 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount11)).Value;
            Amount12 = ((Int32Property)newToken.GetProperty(PropertyNames.Amount12)).Value;
            Amount13 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Amount13)).Value;
            Amount14 = ((DoubleProperty)newToken.GetProperty(PropertyNames.Amount14)).Value;
            // The base implementation is called after the fields are set, keeping the base class's
            // render setup intact.
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Setting WindowHelpContent to a fixed text makes the dialog show a help button that
        /// displays it.
        /// </summary>
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Add help button to effect UI
            props[ControlInfoPropertyNames.WindowHelpContent].Value = ("Gears                          Sample Author   August 2014");
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        #region Implementation
        /// <summary>
        /// The host may split the image into many rectangles and call this with any slice of them.
        /// Each rectangle in the slice is rendered independently.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty slice returns at once, before touching the surfaces.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Produces the result for one rectangle. The rectangle's source pixels are copied first,
        /// then the full gear path is built and drawn through a clip. Gear parts outside the
        /// rectangle are therefore discarded here and drawn by the call for their own rectangle.
        /// </summary>
        void Render(Surface dst, Surface src, Rectangle rect)
        {
           // The gear is positioned against the bounding box of the selection, not the whole
           // canvas. For a non-rectangular selection the centre comes from its box.
           Rectangle selection = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
           ColorBgra PrimaryColor = this.EnvironmentParameters.PrimaryColor;
           ColorBgra SecondaryColor = this.EnvironmentParameters.SecondaryColor;
 
           // This copy leaves every pixel the gear does not cover equal to the source image.
           dst.CopySurface(src, rect.Location, rect);
           int top = selection.Top;
           int bottom = selection.Bottom;
           int left = selection.Left;
           int right = selection.Right;

           int height = bottom - top;
           int width = right - left;
           // Integer division happens before conversion. A width of 401 gives xm = 200, not 200.5.
           double xm = width / 2;
           double ym = height / 2;
           double pi = Math.PI;
           // This is the size scale. For example, Amount14 = 50 gives 1.5, and -100 gives 0, which
           // collapses every radius to the centre point.
           double radius = 1 + Amount14 / 100;

           int numt = Amount2;
           // Tooth width and height are scaled here. rOuter is multiplied by radius again in
           // rBase, so the gear diameter grows with the square of the scale while tooth height
           // grows linearly.
           double rOuter = Amount3 * radius;
           double rInner = Amount4 * radius;
           int nums = Amount9;
           bool show_circles = Amount10;
           // Degrees become radians, for example 90 to about 1.571.
           double initAngle = Amount11 * pi / 180;
           int penwidth = Amount12;

           // rBase is the tip diameter, so the tip circumference equals numt times the scaled
           // width. With the defaults (100 teeth, width 20, scale 1) it is 2000 / 2π ≈ 318.3.
           double rBase = numt * rOuter * radius / (2*pi);
           // These are diameters, as percentages of rBase. With the defaults, 20% gives a shaft
           // diameter of about 63.7 and 10% gives a collar width of about 31.8.
           double rShaft = Amount6 * rBase / 100;
           double rCollar = Amount7 * rBase / 100;
           // Each tooth spans TEstep radians, split into eight equal sub-steps. For 100 teeth a
           // sub-step is about 0.45 degrees.
           double TEstep = 2*pi / numt;
           double TEstep8 = TEstep / 8;
           // Each spoke sector spans Sstep radians, also split into eighths. For 6 spokes that is
           // 60 degrees, in 7.5-degree sub-steps.
           double Sstep = 2*pi / nums;
           double Sstep8 = Sstep / 8;
           double ax = Amount1.First;
           double ay = Amount1.Second;
           // This maps the -1..+1 centre value onto the selection box. With left 0, width 400 and
           // ax = 0.5, cx = 300.
           float cx = (float)(left + (ax + 1) * xm);
           float cy = (float)(top + (ay + 1) * ym);
           PointF centre = new PointF(cx, cy);

           // The Graphics draws straight onto the destination surface that was just copied from
           // the source.
           Graphics g = new RenderArgs(dst).Graphics;
           // Clipping to the current rectangle keeps this call from drawing into rectangles that
           // other calls own.
           g.Clip = new Region(rect);
           g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
           // The outline pen uses the primary colour, including its alpha, at the chosen width.
           Pen blackpen = new Pen(Color.FromArgb(PrimaryColor.A, PrimaryColor.R, PrimaryColor.G, PrimaryColor.B));
           blackpen.Width = penwidth;
           SolidBrush fillbrush = new SolidBrush((Color)SecondaryColor);
           // All teeth, the shaft hole and the spoke cutouts go into this one path. With the
           // default alternate fill mode, the hole and cutouts inside the tooth ring are left
           // unfilled when the path is filled.
           System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
           // These are scratch arrays refilled on every loop pass: eight points per tooth outline
           // and sixteen per spoke cutout.
           PointF[] TPa = new PointF[8];
           PointF[] Sa = new PointF[16];

           double theta1;
           double theta2;
           double theta3;
           double theta4;
           double theta5;
           double theta6;
           double theta7;
           double theta8;

           // The r* values below are diameters. Every point is placed at half of one, and ellipses
           // use them directly as width and height.
           float rs = (float)rShaft;
           // rt is the tip diameter. rtm is the root diameter, the tip diameter minus the scaled
           // tooth height. With the defaults these are 318.3 and 298.3.
           float rt = (float)rBase;
           float rtm = (float)(rBase - rInner);
           // rtp is the collar's outer diameter, the shaft diameter plus the collar width. rtpp is
           // its radius, about 95.5 and 47.7 with the defaults.
           float rtp = (float)(rs + rCollar);
           float rtpp = rtp / 2;

           // rtmm is the rim's inner diameter, the root diameter minus the collar width. rtmmm is
           // its radius, about 266.5 and 133.2 with the defaults.
           float rtmm = (float)(rtm - rCollar);
           float rtmmm = rtmm / 2;
           // rr is the radius halfway between the collar and rim circles, about 90.5 with the
           // defaults. It is where the circular spoke holes are centred.
           float rr = (rtp + rtmm)/4;
           // rt2 is the tip radius and rtm3 the root radius. rtm2 is the radius halfway between
           // them, used for the mid-flank points.
           float rt2 = rt/2;
           float rtm3 = rtm/2;
           float rtm2 = (rtm + rt)/4;
           // These are the top-left corners of the shaft, collar and rim circles, each offset from
           // the centre by half its diameter.
           PointF Arect1coords = new PointF(cx - rs/2, cy - rs/2);
           PointF Arect2coords = new PointF(cx - rtp/2, cy - rtp/2);
           PointF Arect3coords = new PointF(cx - rtmm/2, cy - rtmm/2);
           // Every T point starts at the centre and is reassigned inside the loops before use.
           PointF T1 = centre;
           PointF T2 = centre;
           PointF T3 = centre;
           PointF T4 = centre;
           PointF T5 = centre;
           PointF T6 = centre;
           PointF T7 = centre;
           PointF T8 = centre;
           PointF T9 = centre;
           PointF T10 = centre;
           PointF T11 = centre;
           PointF T12 = centre;
           PointF T13 = centre;
           PointF T14 = centre;
           PointF T15= centre;
           PointF T16= centre;

           // Teeth
           path.StartFigure();
           // All teeth are appended to a single figure. Each AddLines call is joined to the
           // previous tooth's last point, so the outline runs continuously around the gear.
           for (int i = 0; i < numt; i++)
           {
              theta1 = i * TEstep + initAngle;
              theta2 = theta1 + TEstep8 * 1.0;
              theta3 = theta1 + TEstep8 * 2.0;
              theta4 = theta1 + TEstep8 * 3.0;
              theta5 = theta1 + TEstep8 * 4.0;
              theta6 = theta1 + TEstep8 * 5.0;
              theta7 = theta1 + TEstep8 * 6.0;
              theta8 = theta1 + TEstep8 * 7.0;

              // These are the default profile points. T1 and T2 sit on the tip, at sub-steps 0 and
              // 1. T3 is at mid radius at sub-step 2. T4 to T6 sit on the root at sub-steps 3 to
              // 5. T7 is at mid radius at sub-step 6, and T8 is on the tip at sub-step 7. Together
              // with the next tooth's T1, the tip and the root each span two sub-steps.
              T1 = new PointF((float)(Math.Cos(theta1) * rt2) + cx, (float)(Math.Sin(theta1) * rt2) + cy);
              T2 = new PointF((float)(Math.Cos(theta2) * rt2) + cx, (float)(Math.Sin(theta2) * rt2) + cy);
              T3 = new PointF((float)(Math.Cos(theta3) * rtm2) + cx, (float)(Math.Sin(theta3) * rtm2) + cy);
              T4 = new PointF((float)(Math.Cos(theta4) * rtm3) + cx, (float)(Math.Sin(theta4) * rtm3) + cy);
              T5 = new PointF((float)(Math.Cos(theta5) * rtm3) + cx, (float)(Math.Sin(theta5) * rtm3) + cy);
              T6 = new PointF((float)(Math.Cos(theta6) * rtm3) + cx, (float)(Math.Sin(theta6) * rtm3) + cy);
              T7 = new PointF((float)(Math.Cos(theta7) * rtm2) + cx, (float)(Math.Sin(theta7) * rtm2) + cy);
              T8 = new PointF((float)(Math.Cos(theta8) * rt2) + cx, (float)(Math.Sin(theta8) * rt2) + cy);

              // Values outside 0 to 6 reach the default branch and add no tooth points.
              switch (Amount5)
              {
                 case 0: // Involute (approx)
                    // The involute option softens the flanks. T2 and T8 drop 15% of the tooth
                    // height below the tip, and T4 and T6 rise 15% above the root. With a tip
                    // radius of 159.2 and a root radius of 149.2, rinv1 = 157.7 and rinv2 = 150.7.
                    double rinv1 = rt2 * 0.85 + rtm3 * 0.15;
                    double rinv2 = rt2 * 0.15 + rtm3 * 0.85;
                    T2 = new PointF((float)(Math.Cos(theta2) * rinv1) + cx, (float)(Math.Sin(theta2) * rinv1) + cy);
                    T3 = new PointF((float)(Math.Cos(theta3) * rtm2) + cx, (float)(Math.Sin(theta3) * rtm2) + cy);
                    T4 = new PointF((float)(Math.Cos(theta4) * rinv2) + cx, (float)(Math.Sin(theta4) * rinv2) + cy);
                    T6 = new PointF((float)(Math.Cos(theta6) * rinv2) + cx, (float)(Math.Sin(theta6) * rinv2) + cy);
                    T7 = new PointF((float)(Math.Cos(theta7) * rtm2) + cx, (float)(Math.Sin(theta7) * rtm2) + cy);
                    T8 = new PointF((float)(Math.Cos(theta8) * rinv1) + cx, (float)(Math.Sin(theta8) * rinv1) + cy);
                    TPa[0] = T1;
                    TPa[1] = T2;
                    TPa[2] = T3;
                    TPa[3] = T4;
                    TPa[4] = T5;
                    TPa[5] = T6;
                    TPa[6] = T7;
                    TPa[7] = T8;
                    path.AddLines(TPa);
                    break;
                
                // The truncated option uses the default points unchanged, giving flat tips and
                // roots joined by straight flanks through the mid-radius points.
                case 1: // Truncated triangular
                    TPa[0] = T1;
                    TPa[1] = T2;
                    TPa[2] = T3;
                    TPa[3] = T4;
                    TPa[4] = T5;
                    TPa[5] = T6;
                    TPa[6] = T7;
                    TPa[7] = T8;
                    path.AddLines(TPa);
                    break;
                
                case 2: // Triangular
                    // T8 moves to the next tooth's start angle, so each tooth runs tip, root at
                    // half step, tip. Repeating points fills all eight slots with zero-length
                    // segments. For 4 teeth: tip at 0°, root at 45°, tip at 90°.
                    theta8 = theta1 + TEstep;
                    T8 = new PointF((float)(Math.Cos(theta8) * rt2) + cx, (float)(Math.Sin(theta8) * rt2) + cy);
                    TPa[0] = T1;
                    TPa[1] = T1;
                    TPa[2] = T1;
                    TPa[3] = T5;
                    TPa[4] = T5;
                    TPa[5] = T5;
                    TPa[6] = T8;
                    TPa[7] = T8;
                    path.AddLines(TPa);
                    break;

                case 3: // Saw
                    theta8 = theta1 + TEstep;
                    // T5 is put on the root at the same angle as T1, giving a radial drop from the
                    // tip. It is followed by a straight slope up to the next tooth's tip at T8.
                    T5 = new PointF((float)(Math.Cos(theta1) * rtm3) + cx, (float)(Math.Sin(theta1) * rtm3) + cy);
                    T8 = new PointF((float)(Math.Cos(theta8) * rt2) + cx, (float)(Math.Sin(theta8) * rt2) + cy);
                    TPa[0] = T1;
                    TPa[1] = T1;
                    TPa[2] = T1;
                    TPa[3] = T1;
                    TPa[4] = T5;
                    TPa[5] = T5;
                    TPa[6] = T8;
                    TPa[7] = T8;
                    path.AddLines(TPa);
                    break;

                case 4: // Radial (for bevel gears)
                    // The radial option draws a tip chord from the start to the half step and a
                    // root chord back and forth across the whole step. A radial line at the half
                    // step joins them, and a second tip chord reaches the next tooth's start. The
                    // result is two concentric rings linked by one radial line per tooth.
                    theta8 = theta1 + TEstep;
                    T1 = new PointF((float)(Math.Cos(theta1) * rt2) + cx, (float)(Math.Sin(theta1) * rt2) + cy);
                    T2 = new PointF((float)(Math.Cos(theta5) * rt2) + cx, (float)(Math.Sin(theta5) * rt2) + cy);
                    T3 = new PointF((float)(Math.Cos(theta5) * rtm3) + cx, (float)(Math.Sin(theta5) * rtm3) + cy);
                    T4 = new PointF((float)(Math.Cos(theta1) * rtm3) + cx, (float)(Math.Sin(theta1) * rtm3) + cy);
                    T5 = new PointF((float)(Math.Cos(theta8) * rtm3) + cx, (float)(Math.Sin(theta8) * rtm3) + cy);
                    T6 = new PointF((float)(Math.Cos(theta5) * rtm3) + cx, (float)(Math.Sin(theta5) * rtm3) + cy);
                    T7 = new PointF((float)(Math.Cos(theta5) * rt2) + cx, (float)(Math.Sin(theta5) * rt2) + cy);
                    T8 = new PointF((float)(Math.Cos(theta8) * rt2) + cx, (float)(Math.Sin(theta8) * rt2) + cy);
                    TPa[0] = T1;
                    TPa[1] = T2;
                    TPa[2] = T3;
                    TPa[3] = T4;
                    TPa[4] = T5;
                    TPa[5] = T6;
                    TPa[6] = T7;
                    TPa[7] = T8;
                    path.AddLines(TPa);
                    break;

                case 5: // Concave (for sprockets)
                    // The concave option sinks T2 to T4 progressively and mirrors them at T6 to
                    // T8, by fractions 0.383, 0.707 and 0.924 of the tooth height below the tip.
                    // For a height of 10 from tip 159.2, the radii are about 155.4, 152.1 and
                    // 150.0.
                    double frac1 = rt2 - 0.383f * (rt2 - rtm3);
                    double frac2 = rt2 - 0.707f * (rt2 - rtm3);
                    double frac3 = rt2 - 0.924f * (rt2 - rtm3);
                    T2 = new PointF((float)(Math.Cos(theta2) * frac1) + cx, (float)(Math.Sin(theta2) * frac1) + cy);
                    T3 = new PointF((float)(Math.Cos(theta3) * frac2) + cx, (float)(Math.Sin(theta3) * frac2) + cy);
                    T4 = new PointF((float)(Math.Cos(theta4) * frac3) + cx, (float)(Math.Sin(theta4) * frac3) + cy);
                    T6 = new PointF((float)(Math.Cos(theta6) * frac3) + cx, (float)(Math.Sin(theta6) * frac3) + cy);
                    T7 = new PointF((float)(Math.Cos(theta7) * frac2) + cx, (float)(Math.Sin(theta7) * frac2) + cy);
                    T8 = new PointF((float)(Math.Cos(theta8) * frac1) + cx, (float)(Math.Sin(theta8) * frac1) + cy);
                    TPa[0] = T1;
                    TPa[1] = T2;
                    TPa[2] = T3;
                    TPa[3] = T4;
                    TPa[4] = T5;
                    TPa[5] = T6;
                    TPa[6] = T7;
                    TPa[7] = T8;
                    path.AddLines(TPa);
                    break;

                case 6: // None
                    // Every point is placed on the tip radius, so the rim becomes a polygon with
                    // eight vertices per tooth.
                    T1 = new PointF((float)(Math.Cos(theta1) * rt2) + cx, (float)(Math.Sin(theta1) * rt2) + cy);
                    T2 = new PointF((float)(Math.Cos(theta2) * rt2) + cx, (float)(Math.Sin(theta2) * rt2) + cy);
                    T3 = new PointF((float)(Math.Cos(theta3) * rt2) + cx, (float)(Math.Sin(theta3) * rt2) + cy);
                    T4 = new PointF((float)(Math.Cos(theta4) * rt2) + cx, (float)(Math.Sin(theta4) * rt2) + cy);
                    T5 = new PointF((float)(Math.Cos(theta5) * rt2) + cx, (float)(Math.Sin(theta5) * rt2) + cy);
                    T6 = new PointF((float)(Math.Cos(theta6) * rt2) + cx, (float)(Math.Sin(theta6) * rt2) + cy);
                    T7 = new PointF((float)(Math.Cos(theta7) * rt2) + cx, (float)(Math.Sin(theta7) * rt2) + cy);
                    T8 = new PointF((float)(Math.Cos(theta8) * rt2) + cx, (float)(Math.Sin(theta8) * rt2) + cy);
                    TPa[0] = T1;
                    TPa[1] = T2;
                    TPa[2] = T3;
                    TPa[3] = T4;
                    TPa[4] = T5;
                    TPa[5] = T6;
                    TPa[6] = T7;
                    TPa[7] = T8;
                    path.AddLines(TPa);
                    break;

                // Any other value contributes no points for that tooth.
                default:
                    break;
              }
           }
           // Closing the figure joins the last tooth's final point back to the first tooth's T1.
           // The shaft hole is then added as a separate ellipse figure inside the ring.
           path.CloseFigure();

           // Shaft hole
           path.AddEllipse(Arect1coords.X, Arect1coords.Y, rs, rs);

           // Spokes
           for (int j = 0; j < nums; j++)
           {
              // Spokes use the same eighth-step layout as teeth but over Sstep. They are offset by
              // the same initAngle.
              theta1 = j*Sstep + initAngle;
              theta2 = theta1 + Sstep8 * 1.0;
              theta3 = theta1 + Sstep8 * 2.0;
              theta4 = theta1 + Sstep8 * 3.0;
              theta5 = theta1 + Sstep8 * 4.0;
              theta6 = theta1 + Sstep8 * 5.0;
              theta7 = theta1 + Sstep8 * 6.0;
              theta8 = theta1 + Sstep8 * 7.0;
              // theta9 is the end of this spoke sector, equal to the next sector's start angle.
              double theta9 = theta1 + Sstep8 * 8.0;

              // Only cases 0 to 3 add geometry. Each one adds a cutout only when the collar lies
              // inside the rim (rtp < rtmm), so spokes vanish when the collar and rim overlap.
              switch (Amount8)
              {
                 case 0: // Rectangular spokes
                    // T2 is the cutout's apex on the collar circle at the sector's mid-angle. It
                    // is computed before theta5 is reused below.
                    T2 = new PointF((float)(Math.Cos(theta5) * rtpp) + cx, (float)(Math.Sin(theta5) * rtpp) + cy);
                    // bZstep is half the collar arc length per spoke, π·rtp/nums, expressed as an
                    // angle at the rim radius. Both ends of the rim arc are trimmed by it. With
                    // the defaults and 6 spokes, 50.0 / 266.5 ≈ 0.188 rad ≈ 10.7°.
                    double bZstep = pi * rtp / nums / (2 * rtmmm);
                    theta1 += bZstep;
                    theta3 = theta9 - bZstep;
                    // The trimmed rim arc is divided into 13 steps for T4 to T16, walking back
                    // from theta3 so that T16 lands on the trimmed start angle. With the defaults
                    // the arc runs from about 10.7° to 49.3° in steps of about 2.96°.
                    double bZstep16 = (theta3 - theta1) / 13;
                    theta4 = theta3 - bZstep16 * 1.0;
                    theta5 = theta3 - bZstep16 * 2.0;
                    theta6 = theta3 - bZstep16 * 3.0;
                    theta7 = theta3 - bZstep16 * 4.0;
                    theta8 = theta3 - bZstep16 * 5.0;
                    theta9 = theta3 - bZstep16 * 6.0;
                    double theta10 = theta3 - bZstep16 * 7.0;
                    double theta11 = theta3 - bZstep16 * 8.0;
                    double theta12 = theta3 - bZstep16 * 9.0;
                    double theta13 = theta3 - bZstep16 * 10.0;
                    double theta14 = theta3 - bZstep16 * 11.0;
                    double theta15 = theta3 - bZstep16 * 12.0;
                    double theta16 = theta3 - bZstep16 * 13.0;
                    // The polygon goes from the rim start (T1) to the collar apex (T2), then to
                    // the rim end (T3), then back along the rim through T4 to T16. This makes a
                    // triangular cutout whose long side follows the rim.
                    T1 = new PointF((float)(Math.Cos(theta1) * rtmmm) + cx, (float)(Math.Sin(theta1) * rtmmm) + cy);
                    T3 = new PointF((float)(Math.Cos(theta3) * rtmmm) + cx, (float)(Math.Sin(theta3) * rtmmm) + cy);
                    T4 = new PointF((float)(Math.Cos(theta4) * rtmmm) + cx, (float)(Math.Sin(theta4) * rtmmm) + cy);
                    T5 = new PointF((float)(Math.Cos(theta5) * rtmmm) + cx, (float)(Math.Sin(theta5) * rtmmm) + cy);
                    T6 = new PointF((float)(Math.Cos(theta6) * rtmmm) + cx, (float)(Math.Sin(theta6) * rtmmm) + cy);
                    T7 = new PointF((float)(Math.Cos(theta7) * rtmmm) + cx, (float)(Math.Sin(theta7) * rtmmm) + cy);
                    T8 = new PointF((float)(Math.Cos(theta8) * rtmmm) + cx, (float)(Math.Sin(theta8) * rtmmm) + cy);
                    T9 = new PointF((float)(Math.Cos(theta9) * rtmmm) + cx, (float)(Math.Sin(theta9) * rtmmm) + cy);
                    T10 = new PointF((float)(Math.Cos(theta10) * rtmmm) + cx, (float)(Math.Sin(theta10) * rtmmm) + cy);
                    T11 = new PointF((float)(Math.Cos(theta11) * rtmmm) + cx, (float)(Math.Sin(theta11) * rtmmm) + cy);
                    T12 = new PointF((float)(Math.Cos(theta12) * rtmmm) + cx, (float)(Math.Sin(theta12) * rtmmm) + cy);
                    T13 = new PointF((float)(Math.Cos(theta13) * rtmmm) + cx, (float)(Math.Sin(theta13) * rtmmm) + cy);
                    T14 = new PointF((float)(Math.Cos(theta14) * rtmmm) + cx, (float)(Math.Sin(theta14) * rtmmm) + cy);
                    T15 = new PointF((float)(Math.Cos(theta15) * rtmmm) + cx, (float)(Math.Sin(theta15) * rtmmm) + cy);
                    T16 = new PointF((float)(Math.Cos(theta16) * rtmmm) + cx, (float)(Math.Sin(theta16) * rtmmm) + cy);
                    Sa[0] = T1;
                    Sa[1] = T2;
                    Sa[2] = T3;
                    Sa[3] = T4;
                    Sa[4] = T5;
                    Sa[5] = T6;
                    Sa[6] = T7;
                    Sa[7] = T8;
                    Sa[8] = T9;
                    Sa[9] = T10;
                    Sa[10] = T11;
                    Sa[11] = T12;
                    Sa[12] = T13;
                    Sa[13] = T14;
                    Sa[14] = T15;
                    Sa[15] = T16;
                    // Skipped when the collar reaches the rim, as in the other spoke cases.
                    if (rtp < rtmm) {path.AddPolygon(Sa);}
                    break;

                 case 1: // Radial spokes
                    // The cutout is an annular sector from sub-step 1 to 6. It runs along the rim
                    // from T1 to T8 and back along the collar from T9 to T16, with radial sides.
                    // Duplicate points pad it to 16 entries. The spokes left between cutouts are
                    // 3/8 of a sector wide.
                    T1 = new PointF((float)(Math.Cos(theta2) * rtmmm) + cx, (float)(Math.Sin(theta2) * rtmmm) + cy);
                    T2 = new PointF((float)(Math.Cos(theta2) * rtmmm) + cx, (float)(Math.Sin(theta2) * rtmmm) + cy);
                    T3 = new PointF((float)(Math.Cos(theta3) * rtmmm) + cx, (float)(Math.Sin(theta3) * rtmmm) + cy);
                    T4 = new PointF((float)(Math.Cos(theta4) * rtmmm) + cx, (float)(Math.Sin(theta4) * rtmmm) + cy);
                    T5 = new PointF((float)(Math.Cos(theta5) * rtmmm) + cx, (float)(Math.Sin(theta5) * rtmmm) + cy);
                    T6 = new PointF((float)(Math.Cos(theta6) * rtmmm) + cx, (float)(Math.Sin(theta6) * rtmmm) + cy);
                    T7 = new PointF((float)(Math.Cos(theta7) * rtmmm) + cx, (float)(Math.Sin(theta7) * rtmmm) + cy);
                    T8 = new PointF((float)(Math.Cos(theta7) * rtmmm) + cx, (float)(Math.Sin(theta7) * rtmmm) + cy);
                    // These are the collar-side points, listed in reverse angle order so the
                    // polygon's outline does not cross itself.
                    T9 = new PointF((float)(Math.Cos(theta7) * rtpp) + cx, (float)(Math.Sin(theta7) * rtpp) + cy);
                    T10 = new PointF((float)(Math.Cos(theta7) * rtpp) + cx, (float)(Math.Sin(theta7) * rtpp) + cy);
                    T11 = new PointF((float)(Math.Cos(theta6) * rtpp) + cx, (float)(Math.Sin(theta6) * rtpp) + cy);
                    T12 = new PointF((float)(Math.Cos(theta5) * rtpp) + cx, (float)(Math.Sin(theta5) * rtpp) + cy);
                    T13 = new PointF((float)(Math.Cos(theta4) * rtpp) + cx, (float)(Math.Sin(theta4) * rtpp) + cy);
                    T14 = new PointF((float)(Math.Cos(theta3) * rtpp) + cx, (float)(Math.Sin(theta3) * rtpp) + cy);
                    T15 = new PointF((float)(Math.Cos(theta2) * rtpp) + cx, (float)(Math.Sin(theta2) * rtpp) + cy);
                    T16 = new PointF((float)(Math.Cos(theta2) * rtpp) + cx, (float)(Math.Sin(theta2) * rtpp) + cy);
                    Sa[0] = T1;
                    Sa[1] = T2;
                    Sa[2] = T3;
                    Sa[3] = T4;
                    Sa[4] = T5;
                    Sa[5] = T6;
                    Sa[6] = T7;
                    Sa[7] = T8;
                    Sa[8] = T9;
                    Sa[9] = T10;
                    Sa[10] = T11;
                    Sa[11] = T12;
                    Sa[12] = T13;
                    Sa[13] = T14;
                    Sa[14] = T15;
                    Sa[15] = T16;
                    if (rtp < rtmm) {path.AddPolygon(Sa);}
                    break;

                 case 2: // Circular holes
                    // The hole diameter starts from the arc length per spoke at the mid radius rr,
                    // minus half the collar width. With the defaults: 2π·90.5 = 568.6, divided by
                    // 6 gives 94.8, minus 15.9 gives 78.9.
                    float SpCir = (float)(2*pi*rr);
                    float dCirAng = SpCir / nums;
                    float dCirRad = dCirAng - (float)(rCollar / 2);
                    // The hole is also capped at the radial gap between the collar and rim
                    // circles, (266.5 − 95.5)/2 ≈ 85.5 with the defaults, so 78.9 is used.
                    float maxCirRad = (rtmm - rtp) / 2;
                    float dCirDiam = Math.Min(dCirRad, maxCirRad);
                    // A negative result, from a wide collar or many spokes, is clamped to a
                    // zero-size hole.
                    if (dCirDiam < 0) {dCirDiam = 0;}
                    T1 = new PointF((float)(Math.Cos(theta5) * rr) + cx, (float)(Math.Sin(theta5) * rr) + cy);
                    // Each hole is centred on radius rr at the sector's mid-angle.
                    if (rtp < rtmm) {path.AddEllipse(T1.X - dCirDiam/2, T1.Y - dCirDiam/2, dCirDiam, dCirDiam);}
                    break;

                 case 3: // Trapezium spokes
                    // The cutout spans sub-steps 0 to 7 along the rim but only 1 to 6 along the
                    // collar. The spokes left between cutouts are therefore 3/8 of a sector wide
                    // at the collar and 1/8 at the rim.
                    T1 = new PointF((float)(Math.Cos(theta1) * rtmmm) + cx, (float)(Math.Sin(theta1) * rtmmm) + cy);
                    T2 = new PointF((float)(Math.Cos(theta2) * rtmmm) + cx, (float)(Math.Sin(theta2) * rtmmm) + cy);
                    T3 = new PointF((float)(Math.Cos(theta3) * rtmmm) + cx, (float)(Math.Sin(theta3) * rtmmm) + cy);
                    T4 = new PointF((float)(Math.Cos(theta4) * rtmmm) + cx, (float)(Math.Sin(theta4) * rtmmm) + cy);
                    T5 = new PointF((float)(Math.Cos(theta5) * rtmmm) + cx, (float)(Math.Sin(theta5) * rtmmm) + cy);
                    T6 = new PointF((float)(Math.Cos(theta6) * rtmmm) + cx, (float)(Math.Sin(theta6) * rtmmm) + cy);
                    T7 = new PointF((float)(Math.Cos(theta7) * rtmmm) + cx, (float)(Math.Sin(theta7) * rtmmm) + cy);
                    T8 = new PointF((float)(Math.Cos(theta8) * rtmmm) + cx, (float)(Math.Sin(theta8) * rtmmm) + cy);
                    // These are the collar points in reverse order, with duplicates at both ends
                    // to fill the 16 slots.
                    T9 = new PointF((float)(Math.Cos(theta7) * rtpp) + cx, (float)(Math.Sin(theta7) * rtpp) + cy);
                    T10 = new PointF((float)(Math.Cos(theta7) * rtpp) + cx, (float)(Math.Sin(theta7) * rtpp) + cy);
                    T11 = new PointF((float)(Math.Cos(theta6) * rtpp) + cx, (float)(Math.Sin(theta6) * rtpp) + cy);
                    T12 = new PointF((float)(Math.Cos(theta5) * rtpp) + cx, (float)(Math.Sin(theta5) * rtpp) + cy);
                    T13 = new PointF((float)(Math.Cos(theta4) * rtpp) + cx, (float)(Math.Sin(theta4) * rtpp) + cy);
                    T14 = new PointF((float)(Math.Cos(theta3) * rtpp) + cx, (float)(Math.Sin(theta3) * rtpp) + cy);
                    T15 = new PointF((float)(Math.Cos(theta2) * rtpp) + cx, (float)(Math.Sin(theta2) * rtpp) + cy);
                    T16 = new PointF((float)(Math.Cos(theta2) * rtpp) + cx, (float)(Math.Sin(theta2) * rtpp) + cy);
                    Sa[0] = T1;
                    Sa[1] = T2;
                    Sa[2] = T3;
                    Sa[3] = T4;
                    Sa[4] = T5;
                    Sa[5] = T6;
                    Sa[6] = T7;
                    Sa[7] = T8;
                    Sa[8] = T9;
                    Sa[9] = T10;
                    Sa[10] = T11;
                    Sa[11] = T12;
                    Sa[12] = T13;
                    Sa[13] = T14;
                    Sa[14] = T15;
                    Sa[15] = T16;
                    if (rtp < rtmm) {path.AddPolygon(Sa);}
                    break;

                // The fifth spoke option and any other value add no cutouts.
                default:
                    break;
              }
           }

           // The fill comes before the stroke, so the outline stays fully visible on top of the
           // body.
           if (Amount13)
           {
               g.FillPath(fillbrush, path);
           }
           // The path is always stroked, so with the object option off only the outline is drawn
           // over the source image.
           g.DrawPath(blackpen, path);

           // The collar and rim guide circles are drawn only when requested and only when the
           // collar lies inside the rim, matching the condition used for the spokes.
           if (rtp < rtmm)
           {
               if (show_circles)
               {
                   g.DrawEllipse(blackpen, Arect2coords.X, Arect2coords.Y, rtp, rtp);
                   g.DrawEllipse(blackpen, Arect3coords.X, Arect3coords.Y, rtmm, rtmm);
               }
           }

           // The pen, brush, path and Graphics are created on every Render call and released at
           // its end.
           blackpen.Dispose();
           fillbrush.Dispose();
           path.Dispose();
           g.Dispose();
        }
        #endregion
    }
}
