/*
 * Implements a Paint.NET render effect that draws a hub-and-spoke diagram. A set number of lines
 * radiate from the centre of the selection's bounding box, and each ends in a filled, outlined
 * shape, with a larger shape of the same kind drawn over the centre. OnCreatePropertyCollection
 * declares ten properties, OnCreateConfigUI labels them, and OnSetRenderInfo copies their values
 * into the Amount fields. OnRender then passes each region of interest to Render, which reads only
 * those fields and repaints the whole diagram clipped to that region, so separately rendered tiles
 * join up. Shape outlines are built in one shared GraphicsPath, optionally turned by RotateGPath,
 * then filled, outlined and cleared by RenderShape.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.Drawing.Drawing2D;

namespace OrganigramEffect
{
    /// <summary>
    /// Supplies the plugin's credit text. Each string property reads an assembly-level attribute,
    /// and indexing [0] throws IndexOutOfRangeException if that attribute is not declared on the
    /// assembly.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(
                    typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyDescriptionAttribute)this.GetType().Assembly.GetCustomAttributes(
                    typeof(AssemblyDescriptionAttribute), false)[0]).Description;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(
                    typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        /// <summary>
        /// Taken from the assembly name, so it follows the assembly's version attribute rather than
        /// any text in this class.
        /// </summary>
        public Version Version
        {
            get
            {
                return this.GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://www.getpaint.net/redirect/plugins.html");
            }
        }
    }

    /// <summary>
    /// Links the effect to the support-info class above so the host can show its credits.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Organigram")]

    public class OrganigramEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Organigram";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(OrganigramEffectPlugin), "Organigram.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return SubmenuNames.Render;
            }
        }

        /// <summary>
        /// EffectFlags.Configurable makes the host show the dialog built by OnCreateConfigUI before
        /// rendering; the effect is listed under the Render submenu.
        /// </summary>
        public OrganigramEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5,
            Amount6,
            Amount7,
            Amount8,
            Amount9,
            Amount10,
        }

        /// <summary>
        /// These initial values match the property defaults, but OnSetRenderInfo overwrites every
        /// field before rendering, so Render always sees the dialog's values. Amount5 holds the
        /// shape choice as its enum ordinal 0 to 7, which is why the switches in Render compare
        /// against byte casts of Amount5Options.
        /// </summary>
        int Amount1 = 200;
        int Amount2 = 6;
        int Amount3 = 54;
        int Amount4 = 68;
        byte Amount5;
        double Amount6;
        bool Amount7;
        int Amount8 = 2;
        ColorBgra Amount9 = ColorBgra.FromBgr(0, 0, 0);
        ColorBgra Amount10 = ColorBgra.FromBgr(255, 255, 255);

        /// <summary>
        /// The declaration order sets each member's ordinal, and that ordinal selects a case in
        /// Render. OnCreateConfigUI maps the members in this order to Circle, Ellipse, Square,
        /// Rectangle, Diamond, Heart, Cloud and Rounded Rectangle, so reordering them changes which
        /// shape each label draws.
        /// </summary>
        public enum Amount5Options
        {
            Amount5Option1,
            Amount5Option2,
            Amount5Option3,
            Amount5Option4,
            Amount5Option5,
            Amount5Option6,
            Amount5Option7,
            Amount5Option8,
        }
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            // Alpha is forced to 255 because the colour properties below store only RGB packed
            // into an int in the range 0 to 0xffffff; the host's primary and secondary colours
            // become the default line and fill colours.
            ColorBgra PrimaryColor = this.EnvironmentParameters.PrimaryColor;
            PrimaryColor.A = 255;
            ColorBgra SecondaryColor = this.EnvironmentParameters.SecondaryColor;
            SecondaryColor.A = 255;

            // The minimum of 1 on Amount2 keeps 360.0 / Amount2 in Render finite, and the upper
            // bounds cap how far and how large the shapes can reach.
            props.Add(new Int32Property(PropertyNames.Amount1, 200, 20, 2000));
            props.Add(new Int32Property(PropertyNames.Amount2, 6, 1, 50));
            props.Add(new Int32Property(PropertyNames.Amount3, 54, 20, 250));
            props.Add(new Int32Property(PropertyNames.Amount4, 68, 20, 250));
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount5Options>(PropertyNames.Amount5, Amount5Options.Amount5Option1, false));
            // Rotation in degrees; Render converts it to radians for the spokes but passes degrees
            // to RotateGPath.
            props.Add(new DoubleProperty(PropertyNames.Amount6, 0, -180, 180));
            props.Add(new BooleanProperty(PropertyNames.Amount7, false));
            props.Add(new Int32Property(PropertyNames.Amount8, 2, 1, 20));
            props.Add(new Int32Property(PropertyNames.Amount9, ColorBgra.ToOpaqueInt32(PrimaryColor), 0x000000, 0xffffff));
            props.Add(new Int32Property(PropertyNames.Amount10, ColorBgra.ToOpaqueInt32(SecondaryColor), 0x000000, 0xffffff));
            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo control = CreateDefaultConfigUI(props);
            control.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Spoke Length");
            control.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Bubble Number");
            control.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Bubble Radius");
            control.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Centre Bubble Radius");
            control.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Shape");
            PropertyControlInfo ShapeControl = control.FindControlForPropertyName(PropertyNames.Amount5);
            ShapeControl.SetValueDisplayName(Amount5Options.Amount5Option1, "Circle");
            ShapeControl.SetValueDisplayName(Amount5Options.Amount5Option2, "Ellipse");
            ShapeControl.SetValueDisplayName(Amount5Options.Amount5Option3, "Square");
            ShapeControl.SetValueDisplayName(Amount5Options.Amount5Option4, "Rectangle");
            ShapeControl.SetValueDisplayName(Amount5Options.Amount5Option5, "Diamond");
            ShapeControl.SetValueDisplayName(Amount5Options.Amount5Option6, "Heart");
            ShapeControl.SetValueDisplayName(Amount5Options.Amount5Option7, "Cloud");
            ShapeControl.SetValueDisplayName(Amount5Options.Amount5Option8, "Rounded Rectangle");
            control.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Rotation");
            control.SetPropertyControlType(PropertyNames.Amount6, PropertyControlType.Slider);
            control.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DecimalPlaces, 3);
            // With an empty display name, the checkbox is labelled only by its description text.
            control.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, string.Empty);
            control.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.Description, "Decouple Bubbles from Spokes");
            control.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "Line Thickness");
            control.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Line Color");
            control.SetPropertyControlType(PropertyNames.Amount9, PropertyControlType.ColorWheel);
            control.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "Fill Color");
            control.SetPropertyControlType(PropertyNames.Amount10, PropertyControlType.ColorWheel);
            return control;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            this.Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            this.Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            this.Amount3 = newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;
            this.Amount4 = newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value;
            // The list property's value is a boxed Amount5Options, so it is unboxed to int and
            // narrowed to byte to match the field.
            this.Amount5 = (byte)(int)(newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount5).Value);
            this.Amount6 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount6).Value;
            this.Amount7 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount7).Value;
            this.Amount8 = newToken.GetProperty<Int32Property>(PropertyNames.Amount8).Value;
            // FromOpaqueInt32 rebuilds the colour with alpha 255, so lines and fills are always
            // opaque.
            this.Amount9 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.Amount9).Value);
            this.Amount10 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.Amount10).Value);
            // Calls the base method after the fields are set so the rest of the host's setup runs
            // with the new values in place.
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Sets the dialog title and a plain-text help panel.
            props[ControlInfoPropertyNames.WindowTitle].Value = "Organigram";
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "Organigram v1.1\nCopyright ©2016 by Alex Morgan (aka Pixel Weaver)\nAll rights reserved.";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch has no regions to draw.
            if (length == 0)
                return;

            // Each rectangle in the batch is rendered independently and fully by Render.
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(this.DstArgs.Surface, this.SrcArgs.Surface, rois[i]);
            }
        }

        void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Every region recomputes the same centre from the selection bounds, so all tiles
            // agree on where the diagram sits.
            Rectangle selection = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            // Integer arithmetic truncates. For example, Left 10 and Right 111 give (101 / 2) + 10
            // = 60.
            int CenterX = ((selection.Right - selection.Left) / 2) + selection.Left;
            int CenterY = ((selection.Bottom - selection.Top) / 2) + selection.Top;
            PointF COS = new PointF(CenterX, CenterY);
            float angle = (float)(this.Amount6 * Math.PI / 180.0);
            // The angle step between spokes, in radians. Amount2 = 6 gives 360 / 6 = 60 degrees,
            // about 1.047 rad, and 7 gives about 51.43 degrees because the division is done in
            // double.
            float incr = (float)(360.0 / this.Amount2 * Math.PI / 180.0);
            float radius = this.Amount1;
            // H1 and H2 are the vertical half-sizes used by the non-square shapes, two thirds of
            // the horizontal ones. For example, Amount3 = 54 gives H2 = 35.964, so an outer
            // ellipse is 108 wide and about 71.9 tall.
            float H1 = (float)(this.Amount4 * 0.666);
            float H2 = (float)(this.Amount3 * 0.666);
            // The source is copied into the region first so pixels the diagram does not cover keep
            // the original image.
            dst.CopySurface(src, rect.Location, rect);
            Pen MyPen = new Pen(Amount9);
            MyPen.Width = (float)Amount8;
            SolidBrush MyBrush = new SolidBrush(Amount10);
            // The clip limits all drawing to this region, so redrawing the full diagram for each
            // tile never writes outside the tile being rendered.
            Graphics g = new RenderArgs(dst).Graphics;
            g.Clip = new Region(rect);
            // Antialiasing smooths edges, and because it is clipped per region, pixels on a tile
            // border still come out the same as if drawn in one pass.
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            Matrix M = new Matrix();
            GraphicsPath GP = new GraphicsPath();
            // Checked once, before any drawing; after cancellation the region holds only the
            // copied source.
            if (IsCancelRequested)
            {
                return;
            }
            // The angle starts at the rotation and advances by incr after each spoke, so Amount2
            // spokes are spread evenly round a full turn.
            for (int i = 1; i <= this.Amount2; angle = (angle + incr), i++)
            {
                // Y is subtracted because screen Y grows downward, so increasing angles move
                // counterclockwise on screen. With radius 200 and angle 0 the end is 200 pixels
                // right of centre; at 90 degrees it is 200 pixels above.
                PointF POS = new PointF((float)(COS.X + radius * Math.Cos(angle)), (float)(COS.Y - radius * Math.Sin(angle)));
                // The spoke is drawn before its shape so the shape's fill hides the part of the
                // line that falls inside it.
                g.DrawLine(MyPen, COS.X, COS.Y, POS.X, POS.Y);
                switch (Amount5)
                {
                    // A circle looks the same at any rotation, so it is drawn directly without the
                    // path or matrix.
                    case ((byte)Amount5Options.Amount5Option1):
                        GP.Reset();
                        g.FillEllipse(MyBrush, POS.X - Amount3, POS.Y - Amount3, Amount3 * 2, Amount3 * 2);
                        g.DrawEllipse(MyPen, POS.X - Amount3, POS.Y - Amount3, Amount3 * 2, Amount3 * 2);
                        break;
                    case ((byte)Amount5Options.Amount5Option2):
                        GP.Reset();
                        GP.AddEllipse(POS.X - Amount3, POS.Y - H2, Amount3 * 2, H2 * 2);
                        // Unless Amount7 is set, the shape is turned about its own centre by
                        // -Amount6 degrees. RotateAt treats positive angles as clockwise on a
                        // Y-down surface, so the negation turns shapes counterclockwise, the same
                        // way the spokes move.
                        if (!Amount7)
                        {
                            RotateGPath(GP, M, (float)(-this.Amount6), POS);
                        }
                        RenderShape(g, GP, MyBrush, MyPen);
                        break;
                    case ((byte)Amount5Options.Amount5Option3):
                        GP.Reset();
                        // The rectangle coordinates are truncated to int, so square and rectangle
                        // shapes snap to whole pixels while ellipses keep fractional positions.
                        Rectangle ReSqE = new System.Drawing.Rectangle((int)(POS.X - Amount3),
                            (int)(POS.Y - Amount3), Amount3 * 2, Amount3 * 2);
                        GP.AddRectangle(ReSqE);
                        if (!Amount7)
                        {
                            RotateGPath(GP, M, (float)(-this.Amount6), POS);
                        }
                        RenderShape(g, GP, MyBrush, MyPen);
                        break;
                    case ((byte)Amount5Options.Amount5Option4):
                        GP.Reset();
                        Rectangle ReSqLtRt = new System.Drawing.Rectangle((int)(POS.X - Amount3),
                            (int)(POS.Y - H2), Amount3 * 2, (int)(H2 * 2));
                        GP.AddRectangle(ReSqLtRt);
                        if (!Amount7)
                        {
                            RotateGPath(GP, M, (float)(-this.Amount6), POS);
                        }
                        RenderShape(g, GP, MyBrush, MyPen);
                        break;
                    case ((byte)Amount5Options.Amount5Option5):
                        GP.Reset();
                        Rectangle ReSqR = new System.Drawing.Rectangle((int)(POS.X - Amount3),
                           (int)(POS.Y - Amount3), Amount3 * 2, Amount3 * 2);
                        GP.AddRectangle(ReSqR);
                        if (!Amount7)
                        {
                            // A diamond is the square turned an extra 45 degrees; with Amount7
                            // set, only that 45-degree turn is applied.
                            RotateGPath(GP, M, (float)((-this.Amount6) + 45F), POS);
                        }
                        else
                        {
                            RotateGPath(GP, M, 45F, POS);
                        }
                        RenderShape(g, GP, MyBrush, MyPen);
                        break;
                    case ((byte)Amount5Options.Amount5Option6):
                        GP.Reset();
                        // The heart is two arcs plus a line to the bottom point, and CloseFigure
                        // joins the line's end back to the first arc's start. Widths scale with
                        // Amount3 and heights with H2.
                        GP.AddArc(POS.X - Amount3, POS.Y - (float)(H2 * 1.25),
                            (float)(Amount3 * 1.05), Amount3, 140F, 205.0F);
                        GP.AddArc(POS.X, POS.Y - (float)(H2 * 1.25), Amount3, Amount3, 205F, 195F);
                        GP.AddLine(POS.X, POS.Y + (float)(H2 * 1.75),
                            (float)(POS.X - (Amount3 * 0.87)), POS.Y);
                        GP.CloseFigure();
                        if (!Amount7)
                        {
                            RotateGPath(GP, M, (float)(-this.Amount6), POS);
                        }
                        RenderShape(g, GP, MyBrush, MyPen);
                        break;
                    // The cloud is five overlapping arcs joined into one closed figure, and it
                    // always receives an extra 5-degree turn unless decoupled.
                    case ((byte)Amount5Options.Amount5Option7):
                        GP.Reset();
                        GP.AddArc(POS.X - Amount3, POS.Y - (float)(H2 * 1.25),
                            (float)(Amount3 * 2.05), (float)Amount3, 170F, 195F);
                        GP.AddArc((float)(POS.X + Amount3 * 0.82),
                            POS.Y - (float)(H2 * 0.7), (float)(Amount3 * 2),
                            (float)Amount3, 200F, 195F);
                        GP.AddArc((float)(POS.X + Amount3 / 3.0), (float)(POS.Y - Amount3 / 6.0),
                            (float)(Amount3 * 2.1), (float)(Amount3 * 1.4), 0F, 125F);
                        GP.AddArc((float)(POS.X - Amount3 * 1.4), (float)(POS.Y + Amount3 / 2.75),
                            (float)(Amount3 * 2.5), (float)(Amount3 * 1.25), 10F, 185F);
                        GP.AddArc((float)(POS.X - Amount3 * 1.83), (float)(POS.Y - Amount3 / 4.5),
                            (float)(Amount3 * 2.5), (float)(Amount3 * 1.0), 150F, 90F);
                        GP.CloseFigure();
                        if (!Amount7)
                        {
                            RotateGPath(GP, M, (float)((-this.Amount6) + 5F), POS);
                        }
                        RenderShape(g, GP, MyBrush, MyPen);
                        break;
                    case ((byte)Amount5Options.Amount5Option8):
                        GP.Reset();
                        // Amount3 / 2 is integer division before the float cast, so the corner
                        // arcs are 27 by 27 for both Amount3 = 54 and 55.
                        GP.AddArc((float)(POS.X - Amount3 * 1.35), (float)(POS.Y - (float)(H2 * 1.25)),
                            (float)(Amount3 / 2), (float)(Amount3 / 2), 180F, 90F);
                        GP.AddArc((float)(POS.X + Amount3), (float)(POS.Y - (float)(H2 * 1.25)),
                            (float)(Amount3 / 2), (float)(Amount3 / 2), 270F, 90F);
                        GP.AddArc((float)(POS.X + Amount3), (float)(POS.Y + (float)(H2 * 0.5)),
                            (float)(Amount3 / 2), (float)(Amount3 / 2), 0F, 90F);
                        GP.AddArc((float)(POS.X - Amount3 * 1.35), (float)(POS.Y + (float)(H2 * 0.54)),
                            (float)(Amount3 / 2), (float)(Amount3 / 2), 90F, 90F);
                        GP.CloseFigure();
                        if (!Amount7)
                        {
                            RotateGPath(GP, M, (float)(-this.Amount6), POS);
                        }
                        RenderShape(g, GP, MyBrush, MyPen);
                        break;
                    // Any other value draws no shape, leaving only the spokes.
                    default:
                        break;
                }
            }
            // The centre shape is drawn after every spoke so it covers their common starting
            // point. It uses Amount4, H1 and the centre point in place of the outer shape's size
            // and position.
            switch (Amount5)
            {
                case ((byte)Amount5Options.Amount5Option1):
                    g.FillEllipse(MyBrush, CenterX - Amount4, CenterY - Amount4, Amount4 * 2, Amount4 * 2);
                    g.DrawEllipse(MyPen, CenterX - Amount4, CenterY - Amount4, Amount4 * 2, Amount4 * 2);
                    break;
                case ((byte)Amount5Options.Amount5Option2):
                    GP.Reset();
                    GP.AddEllipse(CenterX - Amount4, CenterY - H1, Amount4 * 2, H1 * 2);
                    if (!Amount7)
                    {
                        RotateGPath(GP, M, (float)(-this.Amount6), COS);
                    }
                    RenderShape(g, GP, MyBrush, MyPen);
                    break;
                case ((byte)Amount5Options.Amount5Option3):
                    GP.Reset();
                    Rectangle ReSqCentr = new System.Drawing.Rectangle(
                        (int)(CenterX - Amount4),
                        (int)(CenterY - Amount4), Amount4 * 2, Amount4 * 2);
                    GP.AddRectangle(ReSqCentr);
                    if (!Amount7)
                    {
                        RotateGPath(GP, M, (float)(-this.Amount6), COS);
                    }
                    RenderShape(g, GP, MyBrush, MyPen);
                    break;
                case ((byte)Amount5Options.Amount5Option4):
                    GP.Reset();
                    Rectangle ReSqLtCentr = new System.Drawing.Rectangle((int)(CenterX - Amount4),
                        (int)(CenterY - H1), Amount4 * 2, (int)(H1 * 2));
                    GP.AddRectangle(ReSqLtCentr);
                    if (!Amount7)
                    {
                        RotateGPath(GP, M, (float)(-this.Amount6), COS);
                    }
                    RenderShape(g, GP, MyBrush, MyPen);
                    break;
                case ((byte)Amount5Options.Amount5Option5):
                    GP.Reset();
                    Rectangle ReSqLCentr = new System.Drawing.Rectangle((int)(CenterX - Amount4),
                        (int)(CenterY - Amount4), Amount4 * 2, Amount4 * 2);
                    GP.AddRectangle(ReSqLCentr);
                    if (!Amount7)
                    {
                        RotateGPath(GP, M, (float)((-this.Amount6) + 45F), COS);
                    }
                    else
                    {
                        // As for the outer diamonds, decoupling still keeps the fixed 45-degree
                        // turn that makes the square a diamond.
                        RotateGPath(GP, M, 45F, COS);
                    }
                    RenderShape(g, GP, MyBrush, MyPen);
                    break;
                case ((byte)Amount5Options.Amount5Option6):
                    GP.Reset();
                    GP.AddArc(CenterX - Amount4, CenterY - (float)(H1 * 1.25),
                        (float)(Amount4 * 1.05), Amount4, 140F, 205.0F);
                    GP.AddArc(CenterX, CenterY - (float)(H1 * 1.25), Amount4, Amount4, 205F, 195F);
                    GP.AddLine(CenterX, CenterY + (float)(H1 * 1.75),
                        (float)(CenterX - (Amount4 * 0.87)), CenterY);
                    GP.CloseFigure();
                    if (!Amount7)
                    {
                        RotateGPath(GP, M, (float)(-this.Amount6), COS);
                    }
                    RenderShape(g, GP, MyBrush, MyPen);
                    break;
                case ((byte)Amount5Options.Amount5Option7):
                    GP.Reset();
                    GP.AddArc(CenterX - Amount4, CenterY - (float)(H1 * 1.25),
                        (float)(Amount4 * 2.05), (float)Amount4, 170F, 195F);
                    GP.AddArc((float)(CenterX + Amount4 * 0.82),
                        CenterY - (float)(H1 * 0.7), (float)(Amount4 * 2),
                        (float)Amount4, 200F, 195F);
                    GP.AddArc((float)(CenterX + Amount4 / 3.0), (float)(CenterY - Amount4 / 6.0),
                        (float)(Amount4 * 2.1), (float)(Amount4 * 1.4), 0F, 125F);
                    GP.AddArc((float)(CenterX - Amount4 * 1.4), (float)(CenterY + Amount4 / 2.75),
                        (float)(Amount4 * 2.5), (float)(Amount4 * 1.25), 10F, 185F);
                    GP.AddArc((float)(CenterX - Amount4 * 1.83), (float)(CenterY - Amount4 / 4.5),
                        (float)(Amount4 * 2.5), (float)(Amount4 * 1.0), 150F, 90F);
                    GP.CloseFigure();
                    if (!Amount7)
                    {
                        RotateGPath(GP, M, (float)((-this.Amount6) + 5F), COS);
                    }
                    RenderShape(g, GP, MyBrush, MyPen);
                    break;
                case ((byte)Amount5Options.Amount5Option8):
                    GP.Reset();
                    GP.AddArc((float)(CenterX - Amount4 * 1.35),
                        (float)(CenterY - (float)(H1 * 1.25)),
                        (float)(Amount4 / 2), (float)(Amount4 / 2), 180F, 90F);
                    GP.AddArc((float)(CenterX + Amount4), (float)(CenterY - (float)(H1 * 1.25)),
                        (float)(Amount4 / 2), (float)(Amount4 / 2), 270F, 90F);
                    GP.AddArc((float)(CenterX + Amount4), (float)(CenterY + (float)(H1 * 0.5)),
                        (float)(Amount4 / 2), (float)(Amount4 / 2), 0F, 90F);
                    GP.AddArc((float)(CenterX - Amount4 * 1.35), (float)(CenterY + (float)(H1 * 0.54)),
                        (float)(Amount4 / 2), (float)(Amount4 / 2), 90F, 90F);
                    GP.CloseFigure();
                    if (!Amount7)
                    {
                        RotateGPath(GP, M, (float)(-this.Amount6), COS);
                    }
                    RenderShape(g, GP, MyBrush, MyPen);
                    break;
                // An unmatched value leaves the centre without a shape.
                default:
                    break;
            }

        }

        /// <summary>
        /// Resetting the shared matrix first keeps rotations from accumulating across shapes.
        /// Transform then rewrites the path's points in place, so it must run after the path is
        /// built and before RenderShape.
        /// </summary>
        private void RotateGPath(GraphicsPath g, Matrix m, float angle, PointF origin)
        {
            m.Reset();
            m.RotateAt(angle, origin);
            g.Transform(m);
            return;
        }

        /// <summary>
        /// Fills before outlining so the outline stays fully visible, then clears the path so the
        /// next shape starts empty.
        /// </summary>
        private void RenderShape(Graphics g, GraphicsPath gp, SolidBrush Fill, Pen linePen)
        {
            g.FillPath(Fill, gp);
            g.DrawPath(linePen, gp);
            gp.Reset();
            return;
        }
    }
}
