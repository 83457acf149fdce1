/*
 * Renders a dimension line as a Paint.NET effect: a line between two chosen points, filled
 * arrowheads at both ends, optional tick bars and a text label at the midpoint. The host builds
 * the properties and dialog, then calls OnSetRenderInfo to copy the chosen values into the fields,
 * then calls OnRender for batches of rectangles. Each rectangle is handled by Render, which copies
 * the source pixels and then redraws the whole figure clipped to that rectangle. Because every
 * rectangle gets the same geometry, the pieces join into one seamless figure.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Drawing;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace DimensionsEffect
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Dimensions")]
    public class DimensionsEffectPlugin : PropertyBasedEffect
    {
        /// <summary>
        /// Passed to the base constructor as the effect's menu name.
        /// </summary>
        public static string StaticName
        {
            get
            {
                return "Dimensions";
            }
        }

        /// <summary>
        /// Loads the icon from the assembly's embedded resources, so the image must be embedded
        /// under this name next to this type.
        /// </summary>
        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(DimensionsEffectPlugin), "Dimensions.png");
            }
        }

        public new static string SubmenuName
        {
            get
            {
                return SubmenuNames.Render;
            }
        }

        public DimensionsEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// Keys that tie each property, its dialog control and its field together. The same name is
        /// used in all three places.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5,
            Amount6,
            Amount7
        }

        /// <summary>
        /// Defaults that OnSetRenderInfo overwrites before any render. Amount1 and Amount2 are
        /// endpoints in the -1..1 range across the selection, Amount3 is the line width, Amount4
        /// the colour, Amount5 the label, and Amount6 and Amount7 are the rotate-label and ticks
        /// switches.
        /// </summary>
        private Pair<double, double> Amount1 = Pair.Create(-0.9, 0.0);
        private Pair<double, double> Amount2 = Pair.Create(0.9, 0.0);
        private int Amount3 = 3;
        private ColorBgra Amount4 = ColorBgra.FromBgr(0, 0, 255);
        private string Amount5 = "TEST";
        private bool Amount6 = true;
        private bool Amount7 = true;
        /// <summary>
        /// Half-size of each arrowhead in multiples of the line width, so a width of 3 gives heads
        /// reaching 9 pixels back and 9 pixels to each side of the tip.
        /// </summary>
        private float ArrowHeadFactor = 3;


        

        /// <summary>
        /// Declares the editable values and their ranges; the dialog and the config token are both
        /// built from this collection.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            ColorBgra primaryColor = EnvironmentParameters.PrimaryColor;
            // Forces the primary colour opaque before it is packed as the colour default.
            primaryColor.A = 255;
            ColorBgra secondaryColor = EnvironmentParameters.SecondaryColor;
            props.Add(new DoubleVectorProperty(PropertyNames.Amount1, Pair.Create(-0.9, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
            props.Add(new DoubleVectorProperty(PropertyNames.Amount2, Pair.Create(0.9, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
            props.Add(new Int32Property(PropertyNames.Amount3, 3, 1, 100));
            // The colour is kept as a 24-bit integer in the range 0 to 0xFFFFFF so the colour
            // wheel can edit it. OnSetRenderInfo turns it back into an opaque ColorBgra.
            props.Add(new Int32Property(PropertyNames.Amount4, ColorBgra.ToOpaqueInt32(primaryColor), 0x000000, 0xffffff));
            // The label starts empty and is capped at 255 characters.
            props.Add(new StringProperty(PropertyNames.Amount5, "", 255));
            props.Add(new BooleanProperty(PropertyNames.Amount6, true));
            props.Add(new BooleanProperty(PropertyNames.Amount7, true));
            return new PropertyCollection(props);
        }


        /// <summary>
        /// Sets captions and step sizes for the controls. It also places the picture under both
        /// position pickers, so the user chooses points over the image.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Start Position");
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DecimalPlaces, 3);
            // The underlay is the bounding box of the selection, the same area Render maps the
            // -1..1 coordinates onto, so a spot on the picker matches the spot drawn.
            Rectangle selection = EnvironmentParameters.GetSelection(EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
            ImageResource anImage = ImageResource.FromImage(EnvironmentParameters.SourceSurface.CreateAliasedBitmap(selection));
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.StaticImageUnderlay, anImage);

            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "End Position");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementY, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DecimalPlaces, 3);
            Rectangle selection2 = EnvironmentParameters.GetSelection(EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
            ImageResource anImage2 = ImageResource.FromImage(EnvironmentParameters.SourceSurface.CreateAliasedBitmap(selection2));
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.StaticImageUnderlay, anImage2);

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Line Width");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Line Color");
            configUI.SetPropertyControlType(PropertyNames.Amount4, PropertyControlType.ColorWheel);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Label");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.Description, "Rotate Label");
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.Description, "Ticks");
            return configUI;
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Add help button to effect UI
            props[ControlInfoPropertyNames.WindowTitle].Value = "ElvoZa's Dimensions";
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "Dimensions v1.0\n" +
                "Copyright ©2018 by ElvoZa\nAll rights reserved.";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// Runs before OnRender and copies each token value into its field. Render reads only these
        /// fields, never the token.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;
            Amount4 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value);
            Amount5 = newToken.GetProperty<StringProperty>(PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount6).Value;
            Amount7 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount7).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch draws nothing.
            if (length == 0)
            {
                return;
            }

            for (int index = startIndex; index < startIndex + length; ++index)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[index]);
            }
        }


        /// <summary>
        /// Draws the full figure into dst and clips it to rect. It is called once per rectangle,
        /// with identical geometry each time.
        /// </summary>
        void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Copies the untouched source pixels first so the figure is drawn on top of the
            // original image.
            dst.CopySurface(src, rect.Location, rect);

            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            ColorBgra primaryColor = EnvironmentParameters.PrimaryColor;

            int width = selection.Right - selection.Left;
            int height = selection.Bottom - selection.Top;


            //Check amounts (-1 to 1) to image width/height
            double Amount1First = (Amount1.First + 1) / 2;
            double Amount1Second = (Amount1.Second + 1) / 2;
            double Amount2First = (Amount2.First + 1) / 2;
            double Amount2Second = (Amount2.Second + 1) / 2;

            // Float endpoints used only to find the line angle. With a selection 200 wide starting
            // at 0, x1 = 0.05*200 = 10 and x2 = 190.
            Single x1 = (Single)(((Amount1.First + 1) / 2) * (selection.Right - selection.Left) + selection.Left);
            Single y1 = (Single)(((Amount1.Second + 1) / 2) * (selection.Bottom - selection.Top) + selection.Top);
            Single x2 = (Single)(((Amount2.First + 1) / 2) * (selection.Right - selection.Left) + selection.Left);
            Single y2 = (Single)(((Amount2.Second + 1) / 2) * (selection.Bottom - selection.Top) + selection.Top);

            float widthOffset = x2 - x1;
            float heightOffset = y2 - y1;
            float angle;

            // Coincident endpoints get no rotation. Otherwise Atan2 takes the x difference first
            // and the y difference second, and subtracting 90 makes a line pointing right give 0
            // degrees, since Atan2(dx, 0) is 90. A line pointing straight down gives Atan2(0, dy)
            // - 90 = -90.
            if (widthOffset == 0 && heightOffset == 0)
                angle = 0;
            else
                angle = (Single)(Math.Atan2(widthOffset, heightOffset) * 180 / Math.PI) - 90;

            //Convert std • to amount •
            int WholeRoundFixX1 = (int)Math.Round(Amount1First * width) + selection.Left;
            int WholeRoundFixY1 = (int)Math.Round(Amount1Second * height) + selection.Top;
            int WholeRoundFixX2 = (int)Math.Round(Amount2First * width) + selection.Left;
            int WholeRoundFixY2 = (int)Math.Round(Amount2Second * height) + selection.Top;

            //Calculate text point
            int midPointX = (WholeRoundFixX1 + WholeRoundFixX2) / 2;
            int midPointY = (WholeRoundFixY1 + WholeRoundFixY2) / 2;

            //Graphics
            var g = new RenderArgs(dst).Graphics;
            // Clipping to this call's rectangle keeps each call from painting outside the area it
            // owns.
            g.Clip = new Region(rect);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Pen pen = new Pen(Amount4);
            pen.Width = Amount3;
            SolidBrush brush = new SolidBrush(Amount4.ToColor());
            GraphicsPath ep = new GraphicsPath();

            SolidBrush bgBrush = new SolidBrush(Amount4);
            // Builds the start arrowhead as if the line pointed right. The tip sits at point2, and
            // point1 and point3 lie above and below it, Amount3*ArrowHeadFactor pixels further
            // right.
            PointF point1 = new PointF(WholeRoundFixX1 + Amount3 * ArrowHeadFactor, WholeRoundFixY1 - Amount3 * ArrowHeadFactor);
            PointF point2 = new PointF(WholeRoundFixX1, WholeRoundFixY1);
            PointF point3 = new PointF(WholeRoundFixX1 + Amount3 * ArrowHeadFactor, WholeRoundFixY1 + Amount3 * ArrowHeadFactor);

            ep.AddPolygon(new PointF[] { point2, point3, point1, });
            // The tick is a bar one line-width wide just behind the tip. It starts at the top of
            // the head and is 1.5 times the head's height tall.
            if (Amount7)
                ep.AddRectangle(new RectangleF(point2.X - Amount3, point1.Y, Amount3, Math.Abs(point3.Y - point1.Y) * 1.5F));

            Matrix matrix = new Matrix();
            // Turns the head about its tip by -angle. For a downward line, -angle is 90, which
            // swings the head to open downward toward the end point.
            matrix.RotateAt(-angle, point2);
            ep.Transform(matrix);
            matrix.Dispose();
            g.FillPath(brush, ep);    
            // Reset empties the path so the next shape starts fresh.
            ep.Reset();

            // The end arrowhead mirrors the start: it opens to the left, and its tick lies on the
            // right of the tip.
            point1 = new PointF(WholeRoundFixX2 - Amount3 * ArrowHeadFactor, WholeRoundFixY2 + Amount3 * ArrowHeadFactor);
            point2 = new PointF(WholeRoundFixX2, WholeRoundFixY2);
            point3 = new PointF(WholeRoundFixX2 - Amount3 * ArrowHeadFactor, WholeRoundFixY2 - Amount3 * ArrowHeadFactor);
            ep.AddPolygon(new PointF[] { point2, point3, point1 });
            if (Amount7)
                ep.AddRectangle(new RectangleF(point2.X, point3.Y, Amount3, Math.Abs(point3.Y - point1.Y) * 1.5F));

            matrix = new Matrix();
            matrix.RotateAt(-angle, point2);
            ep.Transform(matrix);
            matrix.Dispose();
            g.FillPath(brush, ep);
            ep.Reset();

            // The line also gets arrow caps at both ends, drawn over the filled heads.
            pen.EndCap = LineCap.ArrowAnchor;
            pen.StartCap = LineCap.ArrowAnchor;
            g.DrawLine(pen, WholeRoundFixX1, WholeRoundFixY1, WholeRoundFixX2, WholeRoundFixY2);

            //Label
            StringFormat SF = new StringFormat();
            SF.Alignment = StringAlignment.Center;
            SF.LineAlignment = StringAlignment.Center;
            SolidBrush borderColor = new SolidBrush(ColorBgra.White);
            Pen outlinePen = new Pen(borderColor, Amount3 * 3);
            outlinePen.LineJoin = LineJoin.Round;
            g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
            // Converts a size of three times the line width from points to pixels. A width of 3
            // gives 9 points, which is 12 pixels at 96 DPI. The text is centred on the midpoint by
            // the centred StringFormat.
            ep.AddString(Amount5, new FontFamily("Arial"), 0, (g.DpiY * (Amount3 * 3)) / 72, new Point(midPointX, midPointY), SF);
            // With rotation on, the label turns about the midpoint by the same -angle as the line,
            // so it follows the line's direction.
            if (Amount6)
            {
                matrix = new Matrix();
                matrix.RotateAt(-angle, new Point(midPointX, midPointY));
                ep.Transform(matrix);
                matrix.Dispose();
            }
            // The wide white outline is stroked first and the fill is laid over it, leaving a
            // white halo that keeps the text readable over the line.
            g.DrawPath(outlinePen, ep);
            g.FillPath(brush, ep);

            pen.Dispose();
            g.Dispose();
            outlinePen.Dispose();
            ep.Dispose();
            borderColor.Dispose();
            brush.Dispose();
        }
    }
}
