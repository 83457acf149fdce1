/*
 * Paint.NET effect that copies the source into the output and draws one or two vanishing lines,
 * each running from an end point to a shared vanishing point. The lines are either constant-width
 * pen strokes or filled triangles that taper to the vanishing point. OnCreatePropertyCollection
 * and OnCreateConfigUI build the dialog, and OnSetRenderInfo copies the chosen values into
 * instance fields. OnRender then hands each region of interest to Render, which reads those
 * fields, so OnSetRenderInfo has to run before rendering. Point positions are stored scaled to the
 * selection's bounding box and are turned into pixels only inside Render.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using VanishPoint.Properties;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using Math = System.Math;

namespace VanishPointEffect {
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "VanishPoint")]
    public class CalliCEffectPlugin : PropertyBasedEffect {

        // Property names
        public enum PropertyNames {
            /// <summary>
            /// VanP, End1 and End2 hold coordinate pairs. Linesthin picks tapered triangles over
            /// pen strokes, End2bool turns the second line on or off, and LineCol and LineW set
            /// colour and width.
            /// </summary>
            VanP,
            Linesthin,
            End1,
            End2bool,
            End2,
            LineCol,
            LineW
        }

        //Built-in defaults for the effect
        public static string StaticName => "Vanishing Point";
        /// <summary>
        /// Icon passed to the base constructor alongside StaticName.
        /// </summary>
        public static Bitmap StaticImage => VanishPoint.Properties.Resources.VanishPoint;

        // Variables
        Pair<double, double> vanp = Pair.Create(0.0, 0.0);
        /// <summary>
        /// True sends Render down the filled-triangle branch, and false sends it down the
        /// constant-width pen branch.
        /// </summary>
        bool linesthin = true;
        Pair<double, double> end1 = Pair.Create(0.0, 0.0);
        /// <summary>
        /// When false, only the End 1 line is drawn, whichever branch is taken.
        /// </summary>
        bool drawend2 = true;
        Pair<double, double> end2 = Pair.Create(0.0, 0.0);
        ColorBgra linecol = ColorBgra.Black;
        /// <summary>
        /// Used as the pen width for strokes, and as the distance each triangle corner sits from
        /// its end point, so a tapered line's base is 2 * lineW wide.
        /// </summary>
        int lineW = 1;

        /// <summary>
        /// The Configurable flag makes Paint.NET show the dialog built below before rendering;
        /// "Composition" is passed as the submenu name.
        /// </summary>
        public CalliCEffectPlugin()
            : base(StaticName, StaticImage, "Composition", EffectFlags.Configurable) { }

        #region User Interface setup

        /// <summary>
        /// Declares the properties with their defaults and limits. OnSetRenderInfo reads them back
        /// by the same names and casts them to these exact types.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection() {

            List<Property> props = new List<Property>();

            // Double vectors: Default, min, max
            props.Add(new DoubleVectorProperty(PropertyNames.VanP, Pair.Create(0.0, -1.0),
                                                                    Pair.Create(-10.0, -10.0), Pair.Create(10.0, 10.0)));
            // The default of true means tapered triangles are drawn unless the user clears the
            // box.
            props.Add(new BooleanProperty(PropertyNames.Linesthin, true));

            props.Add(new DoubleVectorProperty(PropertyNames.End1, Pair.Create(-1.0, 1.0),
                                                                    Pair.Create(-2.0, -2.0), Pair.Create(2.0, 2.0)));
            props.Add(new BooleanProperty(PropertyNames.End2bool, true));
            props.Add(new DoubleVectorProperty(PropertyNames.End2, Pair.Create(1.0, 1.0),
                                                                    Pair.Create(-2.0, -2.0), Pair.Create(2.0, 2.0)));
            // The default colour is the current primary colour with alpha forced to 255. It is
            // packed as an opaque integer in the range 0 to 0xffffff, so any transparency is
            // dropped.
            props.Add(new Int32Property(PropertyNames.LineCol, ColorBgra.ToOpaqueInt32(
                                        ColorBgra.FromBgra(EnvironmentParameters.PrimaryColor.B,
                                                           EnvironmentParameters.PrimaryColor.G,
                                                           EnvironmentParameters.PrimaryColor.R, 255)), 0, 0xffffff));
            // Default width is 5 pixels, limited to between 1 and 500.
            props.Add(new Int32Property(PropertyNames.LineW, 5, 1, 500));

            return new PropertyCollection(props);
        }

        /// <summary>
        /// Each coordinate pair gets three decimal places, fixed slider and spinner steps, and an
        /// image of the source surface underneath, so points can be placed over the picture itself.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props) {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.VanP, ControlInfoPropertyNames.DisplayName, "Vanishing point (tip: write down the co-ords)");
            configUI.SetPropertyControlValue(PropertyNames.VanP, ControlInfoPropertyNames.DecimalPlaces, 3);
            configUI.SetPropertyControlValue(PropertyNames.VanP, ControlInfoPropertyNames.SliderLargeChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.VanP, ControlInfoPropertyNames.SliderSmallChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.VanP, ControlInfoPropertyNames.UpDownIncrementX, 0.001);

            configUI.SetPropertyControlValue(PropertyNames.VanP, ControlInfoPropertyNames.SliderLargeChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.VanP, ControlInfoPropertyNames.SliderSmallChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.VanP, ControlInfoPropertyNames.UpDownIncrementY, 0.001);


            // set graphic image of vanishing point
            Surface vanpSurface = EnvironmentParameters.SourceSurface;
            // An aliased bitmap of the source surface becomes the underlay image for the
            // vanishing-point picker; End 1 and End 2 below get their own copies the same way.
            Bitmap vanpBitmap = vanpSurface.CreateAliasedBitmap();
            ImageResource vanpImage = ImageResource.FromImage(vanpBitmap);
            configUI.SetPropertyControlValue(PropertyNames.VanP, ControlInfoPropertyNames.StaticImageUnderlay, vanpImage);


            // The display name is blank, so the checkbox text comes only from Description.
            configUI.SetPropertyControlValue(PropertyNames.Linesthin, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Linesthin, ControlInfoPropertyNames.Description, "Lines thin");

            configUI.SetPropertyControlValue(PropertyNames.End1, ControlInfoPropertyNames.DisplayName, "End 1");
            configUI.SetPropertyControlValue(PropertyNames.End1, ControlInfoPropertyNames.DecimalPlaces, 3);
            configUI.SetPropertyControlValue(PropertyNames.End1, ControlInfoPropertyNames.SliderLargeChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.End1, ControlInfoPropertyNames.SliderSmallChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.End1, ControlInfoPropertyNames.UpDownIncrementX, 0.001);

            configUI.SetPropertyControlValue(PropertyNames.End1, ControlInfoPropertyNames.SliderLargeChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.End1, ControlInfoPropertyNames.SliderSmallChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.End1, ControlInfoPropertyNames.UpDownIncrementY, 0.001);

            // set graphic image of end point 1
            Surface end1Surface = EnvironmentParameters.SourceSurface;
            Bitmap end1Bitmap = end1Surface.CreateAliasedBitmap();
            ImageResource end1Image = ImageResource.FromImage(end1Bitmap);
            configUI.SetPropertyControlValue(PropertyNames.End1, ControlInfoPropertyNames.StaticImageUnderlay, end1Image);


            configUI.SetPropertyControlValue(PropertyNames.End2bool, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.End2bool, ControlInfoPropertyNames.Description, "Draw End 2");

            configUI.SetPropertyControlValue(PropertyNames.End2, ControlInfoPropertyNames.DisplayName, "End 2");

            configUI.SetPropertyControlValue(PropertyNames.End2, ControlInfoPropertyNames.DecimalPlaces, 3);
            configUI.SetPropertyControlValue(PropertyNames.End2, ControlInfoPropertyNames.SliderLargeChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.End2, ControlInfoPropertyNames.SliderSmallChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.End2, ControlInfoPropertyNames.UpDownIncrementX, 0.001);

            configUI.SetPropertyControlValue(PropertyNames.End2, ControlInfoPropertyNames.SliderLargeChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.End2, ControlInfoPropertyNames.SliderSmallChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.End2, ControlInfoPropertyNames.UpDownIncrementY, 0.001);

            // set graphic image of end point 2
            Surface end2Surface = EnvironmentParameters.SourceSurface;
            Bitmap end2Bitmap = end2Surface.CreateAliasedBitmap();
            ImageResource end2Image = ImageResource.FromImage(end2Bitmap);
            configUI.SetPropertyControlValue(PropertyNames.End2, ControlInfoPropertyNames.StaticImageUnderlay, end2Image);


            configUI.SetPropertyControlValue(PropertyNames.LineCol, ControlInfoPropertyNames.DisplayName, "Line colour");
            // Shows the integer colour as a colour wheel instead of a number box.
            configUI.SetPropertyControlType(PropertyNames.LineCol, PropertyControlType.ColorWheel);

            configUI.SetPropertyControlValue(PropertyNames.LineW, ControlInfoPropertyNames.DisplayName, "Line width");

            return configUI;
        }

        #endregion

        #region Send parameters to Render function

        /// <summary>
        /// Copies each property out of the token into the fields that Render reads. Each cast must
        /// match the type declared in OnCreatePropertyCollection.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs) {
            vanp = ((Property<Pair<double, double>>)newToken.GetProperty(PropertyNames.VanP)).Value;
            linesthin = ((Property<bool>)newToken.GetProperty(PropertyNames.Linesthin)).Value;

            end1 = ((Property<Pair<double, double>>)newToken.GetProperty(PropertyNames.End1)).Value;
            drawend2 = ((Property<bool>)newToken.GetProperty(PropertyNames.End2bool)).Value;
            end2 = ((Property<Pair<double, double>>)newToken.GetProperty(PropertyNames.End2)).Value;
            // FromOpaqueInt32 rebuilds the colour with full alpha, matching how it was packed.
            linecol = ColorBgra.FromOpaqueInt32(((Property<int>)newToken.GetProperty(PropertyNames.LineCol)).Value);
            lineW = ((Property<int>)newToken.GetProperty(PropertyNames.LineW)).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Sets the dialog title, then lets the base class apply its own window settings.
        /// </summary>
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props) {
            // Change the effect's window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "Vanishing Point          Sample Author    Oct 2016";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        #endregion

        #region Render function

        /// <summary>
        /// Renders the regions of interest from startIndex through startIndex + length - 1, one
        /// rectangle at a time.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length) {

            if (length == 0) return;

            for (int i = startIndex; i < (startIndex + length); ++i) {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Called once per region of interest. Every call works out the same full line geometry but
        /// clips drawing to its own rect, so a line that crosses several regions joins up across
        /// them.
        /// </summary>
        void Render(Surface dst, Surface src, Rectangle rect) {

            // get the selected rectangle
            var selection = EnvironmentParameters.GetSelection(src.Bounds);
            // Positions are scaled to this bounding box, not to the whole canvas.
            var rectsel = selection.GetBoundsInt();
            // A control value v maps to the pixel v*half + half past the selection's top-left
            // corner, so -1 gives 0 and 1 gives the full selection size. Example: a selection 400
            // pixels wide gives halfw 200, and x = 0.5 lands 300 past its left edge.
            float halfw = (float)0.5 * rectsel.Width;
            float halfh = (float)0.5 * rectsel.Height;

            // copy unaffected to output
            dst.CopySurface(src, rect.Location, rect);

            // vanishing control point and end control points passed in from ui
            PointF vanpt = new PointF((float)((vanp.First * halfw) + halfw + rectsel.Left), (float)((vanp.Second * halfh) + halfh + rectsel.Top));

            // Example: for a 400 by 300 selection at the origin, End1's default (-1, 1) maps to
            // (0, 300), the bottom-left corner. VanP's default (0, -1) maps to (200, 0), the top
            // centre.
            PointF end1pt = new PointF((float)((end1.First * halfw) + halfw + rectsel.Left), (float)((end1.Second * halfh) + halfh + rectsel.Top));

            PointF end2pt = new PointF((float)((end2.First * halfw) + halfw + rectsel.Left), (float)((end2.Second * halfh) + halfh + rectsel.Top));

            // Wraps the destination surface so GDI+ can draw straight onto it.
            using (RenderArgs ra = new RenderArgs(dst)) {
                using (Graphics g = ra.Graphics) {
                    // Keeps drawing inside this call's rectangle, since the source copy above
                    // touched only that area.
                    g.Clip = new Region(rect);

                    // Make the lines lovely and smooth
                    g.SmoothingMode = SmoothingMode.AntiAlias;

                    // Pen branch: lines are lineW wide all along their length.
                    if (!linesthin) {

                        using (Pen pen = new Pen(linecol, lineW)) {
                            // draw vanishing lines
                            g.DrawLine(pen, end1pt, vanpt);
                            if (drawend2) {
                                g.DrawLine(pen, end2pt, vanpt);
                            }
                        }
                    }
                    else {

                        // Finds the direction from the vanishing point to End 1, then places Q1
                        // and Q2 lineW pixels either side of End 1, at right angles to that
                        // direction. Example: vanpt (100, 0) and end1pt (100, 300) give angle π/2,
                        // so with lineW 5, Q1 is (95, 300) and Q2 is (105, 300).
                        double dy1 = end1pt.Y - vanpt.Y;
                        double dx1 = end1pt.X - vanpt.X;
                        double angle1 = Math.Atan2(dy1, dx1);
                        PointF Q1 = new PointF((float)(end1pt.X - lineW * Math.Sin(angle1)), (float)(end1pt.Y + lineW * Math.Cos(angle1)));
                        PointF Q2 = new PointF((float)(end1pt.X + lineW * Math.Sin(angle1)), (float)(end1pt.Y - lineW * Math.Cos(angle1)));

                        // Same corner construction for End 2; the corners are used only when
                        // drawend2 is set.
                        double dyend2 = end2pt.Y - vanpt.Y;
                        double dxend2 = end2pt.X - vanpt.X;
                        double angleend2 = Math.Atan2(dyend2, dxend2);
                        PointF Qend2i = new PointF((float)(end2pt.X - lineW * Math.Sin(angleend2)),
                                                (float)(end2pt.Y + lineW * Math.Cos(angleend2)));
                        PointF Qend2ii = new PointF((float)(end2pt.X + lineW * Math.Sin(angleend2)),
                                                (float)(end2pt.Y - lineW * Math.Cos(angleend2)));

                        // The triangle vanpt–Q1–Q2 narrows to a point at the vanishing point. It
                        // is filled and then traced with a width-1 pen of the same colour, so even
                        // the narrow tip gets a visible stroke.
                        using (GraphicsPath gp = new GraphicsPath()) {
                            gp.StartFigure();
                            gp.AddLine(vanpt, Q1);
                            gp.AddLine(Q1, Q2);
                            gp.AddLine(Q2, vanpt);
                            gp.CloseFigure();
                            using (SolidBrush sb = new SolidBrush(linecol)) {
                                g.FillPath(sb, gp);
                                g.DrawPath(new Pen(linecol), gp);
                            }

                            // The second triangle is built and drawn only when End 2 is enabled.
                            if (drawend2) {
                                using (GraphicsPath gpa = new GraphicsPath()) {
                                    gpa.StartFigure();
                                    gpa.AddLine(vanpt, Qend2i);
                                    gpa.AddLine(Qend2i, Qend2ii);
                                    gpa.AddLine(Qend2ii, vanpt);
                                    gpa.CloseFigure();
                                    using (SolidBrush sba = new SolidBrush(linecol)) {
                                        g.FillPath(sba, gpa);
                                        g.DrawPath(new Pen(linecol), gpa);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion
}
