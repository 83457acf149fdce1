/*
 * Renders a wheel outline (rim circle, spokes and axle circle) centred on the selection in
 * Paint.NET, over a copy of the source image. OnCreatePropertyCollection and OnCreateConfigUI
 * build the dialog. OnSetRenderInfo copies the chosen values into the Amount fields, and OnRender
 * then calls Render once for each region of interest. Render derives all geometry from the whole
 * selection's bounds, not from the tile it is given, so separately rendered tiles join into one
 * drawing. The three style choices are turned into GDI+ dash styles by getDashStyle.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace SpokedWheelEffect
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Spoked Wheel")]
    public class SpokedWheelEffectPlugin
        : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Spoked Wheel";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads the icon as an embedded manifest resource looked up relative to this
                // type's assembly and namespace.
                return new Bitmap(typeof(SpokedWheelEffectPlugin), "SpokedWheel.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return SubmenuNames.Render;
            }
        }

        public SpokedWheelEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {

        }

        /// <summary>
        /// Amount1 holds the spoke count, Amount2 the wheel size fraction, Amount3 the axle
        /// fraction, Amount4/6/8 the rim, spoke and axle widths, Amount5/7/9 their styles, Amount10
        /// the rotation in degrees and Amount11 the colour.
        /// </summary>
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
            Amount11,
        }
        /// <summary>
        /// Declaration order matters: the option's integer value (0, 1, 2) is what getDashStyle
        /// maps to Solid, Dash and Dot.
        /// </summary>
        public enum Amount5Options
        {
            Amount5Option1,
            Amount5Option2,
            Amount5Option3,
        }
        public enum Amount7Options
        {
            Amount7Option1,
            Amount7Option2,
            Amount7Option3,
        }
        public enum Amount9Options
        {
            Amount9Option1,
            Amount9Option2,
            Amount9Option3,
        }

        /// <summary>
        /// These fields are overwritten by OnSetRenderInfo before each render, so their initial
        /// values only apply until the first token arrives.
        /// </summary>
        int Amount1 = 5;
        double Amount2 = 1.0;
        double Amount3 = 0.333;
        int Amount4 = 2;
        byte Amount5 = 0;
        int Amount6 = 2;
        byte Amount7 = 0;
        int Amount8 = 2;
        byte Amount9 = 0;
        double Amount10;
        ColorBgra Amount11 = ColorBgra.FromBgr(0, 0, 0);

        protected override PaintDotNet.PropertySystem.PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            // The lower bound of 3 on the spoke count also keeps the 360 / Amount1 step in Render
            // from dividing by zero.
            props.Add(new Int32Property(PropertyNames.Amount1, 5, 3, 20));
            props.Add(new DoubleProperty(PropertyNames.Amount2, 1, 0.1, 1.0));
            props.Add(new DoubleProperty(PropertyNames.Amount3, 0.333, 0.1, 0.9));
            props.Add(new Int32Property(PropertyNames.Amount4, 2, 1, 10));
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount5Options>(PropertyNames.Amount5, Amount5Options.Amount5Option1, false));
            props.Add(new Int32Property(PropertyNames.Amount6, 2, 1, 10));
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount7Options>(PropertyNames.Amount7, Amount7Options.Amount7Option1, false));
            props.Add(new Int32Property(PropertyNames.Amount8, 2, 1, 10));
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount9Options>(PropertyNames.Amount9, Amount9Options.Amount9Option1, false));
            props.Add(new DoubleProperty(PropertyNames.Amount10, 0, -180, 180));
            // The colour is stored as an opaque 24-bit integer built from the primary colour with
            // alpha forced to 255; OnSetRenderInfo converts it back with FromOpaqueInt32.
            props.Add(new Int32Property(PropertyNames.Amount11, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(EnvironmentParameters.PrimaryColor.B, EnvironmentParameters.PrimaryColor.G, EnvironmentParameters.PrimaryColor.R, 255)), 0x000000, 0xffffff));
            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Spokes");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Wheel Size");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DecimalPlaces, 3);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Axle Size");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChange, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChange, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrement, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DecimalPlaces, 3);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Rim Thickness");
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Rim Style");
            // Radio buttons list the three options under the display names set just below, in enum
            // order.
            configUI.SetPropertyControlType(PropertyNames.Amount5, PropertyControlType.RadioButton);
            PropertyControlInfo Amount5PropertyControl = configUI.FindControlForPropertyName(PropertyNames.Amount5);
            Amount5PropertyControl.SetValueDisplayName(Amount5Options.Amount5Option1, "Solid");
            Amount5PropertyControl.SetValueDisplayName(Amount5Options.Amount5Option2, "Dashed");
            Amount5PropertyControl.SetValueDisplayName(Amount5Options.Amount5Option3, "Dotted");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Spoke Thickness");
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Spoke Style");
            configUI.SetPropertyControlType(PropertyNames.Amount7, PropertyControlType.RadioButton);
            PropertyControlInfo Amount7PropertyControl = configUI.FindControlForPropertyName(PropertyNames.Amount7);
            Amount7PropertyControl.SetValueDisplayName(Amount7Options.Amount7Option1, "Solid");
            Amount7PropertyControl.SetValueDisplayName(Amount7Options.Amount7Option2, "Dashed");
            Amount7PropertyControl.SetValueDisplayName(Amount7Options.Amount7Option3, "Dotted");
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "Axle Thickness");
            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Axle Style");
            configUI.SetPropertyControlType(PropertyNames.Amount9, PropertyControlType.RadioButton);
            PropertyControlInfo Amount9PropertyControl = configUI.FindControlForPropertyName(PropertyNames.Amount9);
            Amount9PropertyControl.SetValueDisplayName(Amount9Options.Amount9Option1, "Solid");
            Amount9PropertyControl.SetValueDisplayName(Amount9Options.Amount9Option2, "Dashed");
            Amount9PropertyControl.SetValueDisplayName(Amount9Options.Amount9Option3, "Dotted");
            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "Rotation");
            configUI.SetPropertyControlType(PropertyNames.Amount10, PropertyControlType.Slider);
            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DecimalPlaces, 3);
            configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, "Color");
            configUI.SetPropertyControlType(PropertyNames.Amount11, PropertyControlType.ColorWheel);
            return configUI;
        }

        /// <summary>
        /// Copies every token value into the fields that Render reads, so it must run before
        /// OnRender. The choice properties are unboxed to int and then narrowed to byte.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount3).Value;
            Amount4 = newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value;
            Amount5 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<Int32Property>(PropertyNames.Amount6).Value;
            Amount7 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount7).Value;
            Amount8 = newToken.GetProperty<Int32Property>(PropertyNames.Amount8).Value;
            Amount9 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount9).Value;
            Amount10 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount10).Value;
            Amount11 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.Amount11).Value);
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        /// <summary>
        /// Renders only rois[startIndex] to rois[startIndex + length - 1]; the host may split the
        /// work into several calls with different ranges.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }


        }

        /// <summary>
        /// Computes the wheel geometry from the selection, copies the source pixels of rect to dst,
        /// then draws rim, spokes and axle clipped to rect. Example: a 100x80 selection at the
        /// origin with defaults gives mid (50, 40), wheelsize 1.0*min(96, 76) - 2 = 74, radius 37,
        /// axle diameter 0.333*74 = 24.642.
        /// </summary>
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // The bounds of the whole selection, not rect, are used so that every tile computes
            // the same centre and radius.
            Rectangle selection = this.EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            float midX = (((selection.Right - selection.Left) / 2.0F) + selection.Left);
            float midY = (((selection.Bottom - selection.Top) / 2.0F) + selection.Top);
            // The 4-pixel margin and the subtraction of the rim width pull the centred rim stroke
            // inward, because half of the pen width falls outside the circle's path.
            float wheelsize = (float)Amount2 * Math.Min(selection.Width - 4, selection.Height - 4) - Amount4;
            float radius = wheelsize / 2;
            float X = midX - radius;
            float Y = midY - radius;
            float axlesize = ((float)Amount3 * wheelsize);
            float axlex = midX - axlesize / 2;
            float axley = midY - axlesize / 2;
            float rotation = (float)Amount10;
            // Angle between neighbouring spokes in degrees: 5 spokes give 72.
            float stepper = 360 / (float)Amount1;

            // Pixels of rect are first copied unchanged, so areas the drawing doesn't cover keep
            // the source image.
            dst.CopySurface(src, rect.Location, rect);

            using (RenderArgs w = new RenderArgs(dst))
            {
                Graphics renderargs = w.Graphics;
                renderargs.SmoothingMode = SmoothingMode.AntiAlias;
                // Clipping to rect stops this call from drawing over pixels belonging to other
                // tiles, which are handled by their own Render calls.
                renderargs.Clip = new Region(rect);
                
                using (Pen pen = new Pen((Color)Amount11))
                {
                    pen.Width = (float)Amount4;
                    // The one pen is reused for all three parts; its width and dash style are
                    // reset before each part is drawn.
                    pen.DashStyle = getDashStyle(Amount5);
                    renderargs.DrawEllipse(pen, X, Y, wheelsize, wheelsize);
                    pen.Width = (float)Amount6;
                    pen.DashStyle = getDashStyle(Amount7);
                    // Each spoke runs from the axle's edge (radius * Amount3, which matches half
                    // of axlesize) out to the rim radius.
                    for (int i = 0; i < Amount1; i++)
                    {
                        float angle1 = rotation + stepper * i;
                        double a1 = (Math.PI / 180) * angle1;
                        float xoffset1 = (float)((radius) * (Math.Sin(a1))); // this has to be a float
                        float xoffset2 = (float)((radius * Amount3) * (Math.Sin(a1)));
                        // sin(90 - angle) equals cos(angle), so with y growing downward angle 0
                        // points straight up from the centre and larger angles turn
                        // counter-clockwise on screen. Example: with 0 rotation and 5 spokes,
                        // spoke 1 at 72 degrees ends at (midX - 0.951r, midY - 0.309r).
                        float angle2 = 90 - angle1;
                        double a2 = (Math.PI / 180) * angle2;
                        float yoffset1 = (float)((radius) * (Math.Sin(a2)));
                        float yoffset2 = (float)((radius * Amount3) * (Math.Sin(a2)));
                        renderargs.DrawLine(pen, midX - xoffset2, midY - yoffset2, midX - xoffset1, midY - yoffset1);
                    }
                    pen.Width = (float)Amount8;
                    pen.DashStyle = getDashStyle(Amount9);
                    renderargs.DrawEllipse(pen, axlex, axley, axlesize, axlesize);
                }
            }
        }

        /// <summary>
        /// Maps a style choice index to a GDI+ dash style.
        /// </summary>
        private DashStyle getDashStyle(int set)
        {
            switch (set)
            {
                case 0:
                    return DashStyle.Solid;
                case 1:
                    return DashStyle.Dash;
                case 2:
                    return DashStyle.Dot;
                // Any index other than 0, 1 or 2 falls back to a solid line.
                default:
                    return DashStyle.Solid;

            }
        }
    }
}
