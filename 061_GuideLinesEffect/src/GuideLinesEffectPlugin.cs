/*
 * Draws guide lines over the bounding box of the current selection in Paint.NET. The options cover
 * centre axes, corner diagonals, fans and diamonds from edge midpoints, offset lines and evenly
 * spaced grids. OnCreatePropertyCollection and OnCreateConfigUI define twelve settings and their
 * labels. OnSetRenderInfo copies the chosen values into the Amount fields before rendering, and
 * OnRender then calls Render once per region of interest. Render copies the source pixels, builds
 * one pen from the style, color and width settings, and runs five drawing switches that each add
 * their own lines, all clipped to that region so the pieces join into one picture.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GuideLinesEffect
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "GuideLines")]
    public class GuideLinesEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName => "GuideLines";

        /// <summary>
        /// Loads the icon from an embedded resource whose name is resolved relative to this type's
        /// namespace; each read of the property builds a new Bitmap.
        /// </summary>
        public static Image StaticIcon => new Bitmap(typeof(GuideLinesEffectPlugin), "Icon GuideLines.png");

        public static string SubmenuName => SubmenuNames.Render;

        /// <summary>
        /// Settings cached by OnSetRenderInfo and read by Render; the initial values match the
        /// property defaults but are replaced before any render. List choices are held as the enum
        /// ordinal in a byte, so Amount1 = 5 means the custom dash pattern.
        /// </summary>
        private byte Amount1 = 0;
        private int Amount2 = 16;
        private ColorBgra Amount3 = ColorBgra.FromBgr(0, 0, 0);
        private int Amount4 = 0;
        private byte Amount5 = 0;
        private byte Amount6 = 0;
        private byte Amount7 = 0;
        private byte Amount8 = 0;
        private byte Amount9 = 0;
        private int Amount10 = 20;
        private int Amount11 = 20;
        private bool Amount12 = false;

        public GuideLinesEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// Keys that tie each property in the collection to its control in the dialog and to its
        /// read-back in OnSetRenderInfo.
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
            Amount12,
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            // Each entry fixes a default and a range that Render relies on: Amount2 stays within 8
            // to 256, so the smallest custom dash element, Amount2 × 0.125, is at least 1; Amount3
            // holds a 24-bit RGB value that later becomes an opaque color; Amount10 and Amount11
            // start at 1, so the grid loops step forward by at least one pixel per line.
            List<Property> props = new List<Property>
            {
                StaticListChoiceProperty.CreateForEnum<Amount1Options>(PropertyNames.Amount1, Amount1Options.Amount1Option1, false),
                new Int32Property(PropertyNames.Amount2, 16, 8, 256),
                new Int32Property(PropertyNames.Amount3, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgr(0, 0, 0)), 0, 0xffffff),
                new Int32Property(PropertyNames.Amount4, 0, 0, 100),
                StaticListChoiceProperty.CreateForEnum<Amount5Options>(PropertyNames.Amount5, Amount5Options.Amount5Option1, false),
                StaticListChoiceProperty.CreateForEnum<Amount6Options>(PropertyNames.Amount6, Amount6Options.Amount6Option1, false),
                StaticListChoiceProperty.CreateForEnum<Amount7Options>(PropertyNames.Amount7, Amount7Options.Amount7Option1, false),
                StaticListChoiceProperty.CreateForEnum<Amount8Options>(PropertyNames.Amount8, Amount8Options.Amount8Option1, false),
                StaticListChoiceProperty.CreateForEnum<Amount9Options>(PropertyNames.Amount9, Amount9Options.Amount9Option1, false),
                new Int32Property(PropertyNames.Amount10, 20, 1, 200),
                new Int32Property(PropertyNames.Amount11, 20, 1, 200),
                new BooleanProperty(PropertyNames.Amount12, false)
         };
            return new PropertyCollection(props);
        }

        /// <summary>
        /// The ordinals of these enums are what Render switches on after the byte cast, so their
        /// order must match the case numbers there: Amount1Option1 is 0 (solid) through
        /// Amount1Option6 as 5 (custom pattern).
        /// </summary>
        public enum Amount1Options
        {
            Amount1Option1,
            Amount1Option2,
            Amount1Option3,
            Amount1Option4,
            Amount1Option5,
            Amount1Option6,
        }

        /// <summary>
        /// Values 0 to 3 select no axis, the vertical centre line, the horizontal centre line, or
        /// both.
        /// </summary>
        public enum Amount5Options
        {
            Amount5Option1,
            Amount5Option2,
            Amount5Option3,
            Amount5Option4,
        }
        /// <summary>
        /// Values 0 to 3 select no diagonal, top-left to bottom-right, bottom-left to top-right, or
        /// both diagonals.
        /// </summary>
        public enum Amount6Options
        {
            Amount6Option1,
            Amount6Option2,
            Amount6Option3,
            Amount6Option4,
        }

        /// <summary>
        /// Values 0 to 7 pick which edge midpoints send two lines to the opposite corners; 3, 6 and
        /// 7 are unions of the single cases.
        /// </summary>
        public enum Amount7Options
        {
            Amount7Option1,
            Amount7Option2,
            Amount7Option3,
            Amount7Option4,
            Amount7Option5,
            Amount7Option6,
            Amount7Option7,
            Amount7Option8,
        }
        /// <summary>
        /// Values 0 to 5 connect edge midpoints; 3 draws all four sides of the diamond, while 4 and
        /// 5 draw only the upper or lower pair.
        /// </summary>
        public enum Amount8Options
        {
            Amount8Option1,
            Amount8Option2,
            Amount8Option3,
            Amount8Option4,
            Amount8Option5,
            Amount8Option6,
        }
        /// <summary>
        /// Values 0 to 7 select an offset or grid mode in Render's last switch, whose distances
        /// come from Amount10 (X) and Amount11 (Y).
        /// </summary>
        public enum Amount9Options
        {
            Amount9Option1,
            Amount9Option2,
            Amount9Option3,
            Amount9Option4,
            Amount9Option5,
            Amount9Option6,
            Amount9Option7,
            Amount9Option8,
        }
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            // Starts from the default control for each property and only relabels them; value
            // display names are attached by enum value, so each label follows its ordinal rather
            // than its position among these calls.
            ControlInfo configUI = CreateDefaultConfigUI(props);


             configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Line Style and Color");
             PropertyControlInfo amount1Control = configUI.FindControlForPropertyName(PropertyNames.Amount1);
             amount1Control.SetValueDisplayName(Amount1Options.Amount1Option1, "Solid");
             amount1Control.SetValueDisplayName(Amount1Options.Amount1Option2, "Dash");
             amount1Control.SetValueDisplayName(Amount1Options.Amount1Option3, "Dash-Dot");
             amount1Control.SetValueDisplayName(Amount1Options.Amount1Option4, "Dash-Dot-Dot");
             amount1Control.SetValueDisplayName(Amount1Options.Amount1Option5, "Dot");
             amount1Control.SetValueDisplayName(Amount1Options.Amount1Option6, "Custom Dash-Dot");


             configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Custom Dash-Dot Line");
             // The property stores the color as a plain int; the empty caption plus the ColorWheel
             // control type make it appear as a color picker with no label.
             configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "");
             configUI.SetPropertyControlType(PropertyNames.Amount3, PropertyControlType.ColorWheel);
             configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Line Width");
             configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Axes");
             PropertyControlInfo Amount5Control = configUI.FindControlForPropertyName(PropertyNames.Amount5);
             Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option1, "None             ⁞");
             Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option2, "Vertical");
             Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option3, "Horizontal");
             Amount5Control.SetValueDisplayName(Amount5Options.Amount5Option4, "Both");
             configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Diagonals");
             PropertyControlInfo Amount6Control = configUI.FindControlForPropertyName(PropertyNames.Amount6);
             Amount6Control.SetValueDisplayName(Amount6Options.Amount6Option1, "None             ⁞");
             Amount6Control.SetValueDisplayName(Amount6Options.Amount6Option2, "First");
             Amount6Control.SetValueDisplayName(Amount6Options.Amount6Option3, "Second");
             Amount6Control.SetValueDisplayName(Amount6Options.Amount6Option4, "Both");
             configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Half to corners");
             PropertyControlInfo Amount7Control = configUI.FindControlForPropertyName(PropertyNames.Amount7);
             Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option1, "None             ⁞");
             Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option2, "Horiz Left");
             Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option3, "Horiz Right");
             Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option4, "Horiz Both");
             Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option5, "Vert Up");
             Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option6, "Vert Down");
             Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option7, "Vert Both");
             Amount7Control.SetValueDisplayName(Amount7Options.Amount7Option8, "H and V Both");
             configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "Half to half");
             PropertyControlInfo Amount8Control = configUI.FindControlForPropertyName(PropertyNames.Amount8);
             Amount8Control.SetValueDisplayName(Amount8Options.Amount8Option1, "None             ⁞");
             Amount8Control.SetValueDisplayName(Amount8Options.Amount8Option2, "Horiz Left");
             Amount8Control.SetValueDisplayName(Amount8Options.Amount8Option3, "Horiz Right");
             Amount8Control.SetValueDisplayName(Amount8Options.Amount8Option4, "Both");
             Amount8Control.SetValueDisplayName(Amount8Options.Amount8Option5, "Vert Up");
             Amount8Control.SetValueDisplayName(Amount8Options.Amount8Option6, "Vert Down");

            configUI.SetPropertyControlValue(PropertyNames.Amount9, ControlInfoPropertyNames.DisplayName, "Options");
            PropertyControlInfo Amount9Control = configUI.FindControlForPropertyName(PropertyNames.Amount9);
            Amount9Control.SetValueDisplayName(Amount9Options.Amount9Option1, "None");
            Amount9Control.SetValueDisplayName(Amount9Options.Amount9Option2, "Move X, Y");
            Amount9Control.SetValueDisplayName(Amount9Options.Amount9Option3, "Axes Offset = X");
            Amount9Control.SetValueDisplayName(Amount9Options.Amount9Option4, "Borders Offset = Y");
            Amount9Control.SetValueDisplayName(Amount9Options.Amount9Option5, "Both Offsets X, Y");
            Amount9Control.SetValueDisplayName(Amount9Options.Amount9Option6, "VLineSpace =  X");
            Amount9Control.SetValueDisplayName(Amount9Options.Amount9Option7, "HLineSpace = Y");
            Amount9Control.SetValueDisplayName(Amount9Options.Amount9Option8, "Grid X, Y");
            configUI.SetPropertyControlValue(PropertyNames.Amount10, ControlInfoPropertyNames.DisplayName, "X");
            configUI.SetPropertyControlValue(PropertyNames.Amount11, ControlInfoPropertyNames.DisplayName, "Y");
            configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.DisplayName, string.Empty);
            // The caption is blanked and the description supplies the text shown with the
            // checkbox.
            configUI.SetPropertyControlValue(PropertyNames.Amount12, ControlInfoPropertyNames.Description, "Link X and Y");
            return configUI;
        }

        /// <summary>
        /// Runs before rendering with the dialog's chosen values and caches each one in a field, so
        /// Render reads plain fields instead of querying the token for every tile. Choice
        /// properties hold a boxed enum, which is unboxed to int and narrowed to a byte holding the
        /// ordinal.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // FinishTokenUpdate
            this.Amount1 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount1).Value;
            this.Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            // The stored int carries no alpha; FromOpaqueInt32 yields the color with full alpha,
            // so every line is drawn opaque.
            this.Amount3 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value);
            this.Amount4 = newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value;
            this.Amount5 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount5).Value;
            this.Amount6 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount6).Value;
            this.Amount7 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount7).Value;
            this.Amount8 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount8).Value;
            this.Amount9 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount9).Value;
            this.Amount10 = newToken.GetProperty<Int32Property>(PropertyNames.Amount10).Value;
            this.Amount11 = newToken.GetProperty<Int32Property>(PropertyNames.Amount11).Value;
            this.Amount12 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount12).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }


        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = GuideLinesEffectPlugin.StaticName;
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "GuideLines v1.0" + '\n' + "Copyright ©2017 by Sam Example" + '\n' + "All rights reserved.";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        /// <summary>
        /// Receives a slice of the regions of interest, rois[startIndex] through rois[startIndex +
        /// length - 1], and renders each one on its own from the surfaces stored in the base class;
        /// with length 0 nothing is drawn.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(base.DstArgs.Surface, base.SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Copies the source into rect, then draws every enabled line set over it. The geometry
        /// comes from the whole selection's bounds, not from rect, and the clip confines drawing to
        /// rect, so calls for neighbouring tiles produce matching pieces of the same lines.
        /// </summary>
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            dst.CopySurface(src, rect.Location, rect);

            // Only the bounding box is used, so for a non-rectangular selection the lines span its
            // box rather than following its outline. Right and Bottom are exclusive: a selection
            // at Left 10 with Width 100 has Right 110.
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            byte linestyle = this.Amount1;
            // Base length of the custom dash pattern; it only matters when the line style is 5.
            float dashdot = (float)this.Amount2;
            ColorBgra color = this.Amount3;
            float width = (float)this.Amount4;
            float lt = (float)selection.Top;
            float lb = (float)selection.Bottom;
            float ll = (float)selection.Left;
            float lr = (float)selection.Right;
            float lh = (float)selection.Height;
            // halVt and halVl are offsets to the middle of the box in pixel-centre coordinates: a
            // height of 100 gives 49.5, midway between the 50th and 51st rows, and an odd height
            // of 101 gives 50, the middle row itself.
            float halVt = (float)lh / 2f - 0.5f;
            float lw = (float)selection.Width;
            float halVl = (float)lw / 2f - 0.5f;
            byte axis = Amount5;
            byte diagonals = Amount6;
            byte He2Co = Amount7;
            byte half2half = Amount8;
            byte Vaxisoffset = Amount9;
            int vlinespace = Amount10;
            int hlinespace = Amount11;

            using (RenderArgs ra = new RenderArgs(dst))     // GDI+ render context
            {
                Graphics g = ra.Graphics;
                // Clipping to the current rect keeps this call from drawing over pixels that
                // belong to other regions of interest.
                g.Clip = new Region(rect);
                // Antialiasing blends fractional-width and off-centre lines into neighbouring
                // pixels instead of snapping them to whole pixels.
                g.SmoothingMode = SmoothingMode.AntiAlias;

                // One pen carries style, color and width for every line drawn below, so all line
                // sets share one appearance.
                using (Pen p = new Pen(color.ToColor()))
                {
                    p.Width = width;
                    // Cases follow the Amount1Options ordinals; a value outside 0 to 5 leaves the
                    // pen's default solid style.
                    switch (linestyle)
                    {
                        case 0:
                            p.DashStyle = DashStyle.Solid;
                            break;
                        case 1:
                            p.DashStyle = DashStyle.Dash;
                            break;
                        case 2:
                            p.DashStyle = DashStyle.DashDot;
                            break;
                        case 3:
                            p.DashStyle = DashStyle.DashDotDot;
                            break;
                        case 4:
                            p.DashStyle = DashStyle.Dot;
                            break;
                        case 5:
                            // Pattern elements are multiples of the pen width: with dashdot 16 the
                            // pattern is dash 16, gap 4, dot 2, gap 4, each then scaled by the
                            // width.
                            float[] CustomPenStyle =
                            {
                                (float)dashdot, (float) (dashdot*0.25), (float) (dashdot*0.125), (float) (dashdot*0.25)
                            };
                            p.DashPattern = CustomPenStyle;
                            p.DashStyle = DashStyle.Custom;
                            break;

                    }
                    // Case 1 draws the vertical centre line, case 2 the horizontal centre line,
                    // and case 3 repeats both draws.
                    switch (axis)
                    {
                        case 0:
                            break;
                        case 1:
                            {
                                // Starting at lt - 1 extends the line one pixel above the box, and
                                // lb already lies one past the last row, so the line covers the
                                // full height.
                                PointF start = new PointF((float)(ll + halVl), lt - 1f);
                                PointF end = new PointF((float)(ll + halVl), (float)lb);
                                g.DrawLine(p, start, end);
                            }
                            break;
                        case 2:
                            {
                                // Likewise the horizontal axis runs from one pixel left of the box
                                // to the exclusive right edge.
                                PointF start = new PointF((float)(ll - 1f), (float)(lt + halVt));
                                PointF end = new PointF((float)lr, (float)(lt + halVt));
                                g.DrawLine(p, start, end);
                            }
                            break;
                        case 3:
                            {
                                PointF start;
                                PointF end;
                                start = new PointF((float)(ll + halVl), lt - 1f);
                                end = new PointF((float)(ll + halVl), (float)lb);
                                g.DrawLine(p, start, end);
                                start = new PointF((float)ll - 1f, (float)(lt + halVt));
                                end = new PointF((float)(lr), (float)(lt + halVt));
                                g.DrawLine(p, start, end);
                            }
                            break;
                    }

                    // Case 3 repeats the draws of cases 1 and 2, so both diagonals share the same
                    // end points as the single cases.
                    switch (diagonals)
                    {
                        case 0:  // no diagonal
                            break;
                        case 1: // top left to bottom right diagonal.
                            {
                                PointF start;
                                PointF end;
                                start = new PointF((float)ll, lt);
                                end = new PointF((float)lr, (float)lb - 0.5f);
                                g.DrawLine(p, start, end);
                            }
                            break;
                        case 2:  // bottom left to top right diagonal.
                            {
                                PointF start;
                                PointF end;
                                start = new PointF((float)ll, (float)lb - 1f);
                                end = new PointF((float)lr, lt - 1f);
                                g.DrawLine(p, start, end);
                            }
                            break;
                        case 3: // both diagonals.
                            {
                                PointF start;
                                PointF end;
                                start = new PointF((float)ll, lt);
                                end = new PointF((float)lr, (float)lb - 0.5f);
                                g.DrawLine(p, start, end);
                                start = new PointF((float)ll, (float)lb - 1f);
                                end = new PointF((float)lr, lt - 1f);
                                g.DrawLine(p, start, end);
                            }
                            break;
                    }

                    // Lines fan from an edge midpoint to the two corners on the opposite side:
                    // case 1 from the left midpoint (ll - 1, lt + halVt) to both right corners,
                    // case 2 from the right midpoint to both left corners, case 4 from the top
                    // midpoint to both bottom corners, case 5 from the bottom midpoint to both top
                    // corners. Cases 3, 6 and 7 repeat those draws for both horizontals, both
                    // verticals, or all eight lines.
                    switch (He2Co)
                    {
                        case 0:
                            break;
                        case 1:
                            {
                                g.DrawLine(p, (float)ll - 1f, (float)lt + halVt, (float)lr, lt - 1f);
                                g.DrawLine(p, (float)ll - 1f, (float)lt + halVt, (float)lr, (float)lb - 0.5f);
                            }
                            break;
                        case 2:
                            {
                                g.DrawLine(p, (float)lr, (float)lt + halVt, (float)ll, (float)lt);
                                g.DrawLine(p, (float)lr, (float)lt + halVt, (float)ll, (float)lb - 1f);
                            }
                            break;
                        case 3:
                            {
                                g.DrawLine(p, (float)ll - 1f, (float)lt + halVt, (float)lr, lt - 1f);
                                g.DrawLine(p, (float)ll - 1f, (float)lt + halVt, (float)lr, (float)lb - 0.5f);
                                g.DrawLine(p, (float)lr, (float)lt + halVt, (float)ll, (float)lt);
                                g.DrawLine(p, (float)lr, (float)lt + halVt, (float)ll, (float)lb - 1f);
                            }
                            break;
                        case 4:
                            {
                                g.DrawLine(p, (float)ll + halVl, lt - 1f, (float)ll, (float)lb - 1f);
                                g.DrawLine(p, (float)ll + halVl, lt - 1f, (float)lr, (float)lb - 0.5f);
                            }
                            break;
                        case 5:
                            {
                                g.DrawLine(p, (float)ll + halVl, (float)lb, (float)lr, lt - 1f);
                                g.DrawLine(p, (float)ll + halVl, (float)lb, (float)ll, (float)lt);
                            }
                            break;
                        case 6:
                            {
                                g.DrawLine(p, (float)ll + halVl, lt - 1f, (float)ll, (float)lb - 1f);
                                g.DrawLine(p, (float)ll + halVl, lt - 1f, (float)lr, (float)lb - 0.5f);
                                g.DrawLine(p, (float)ll + halVl, (float)lb, (float)lr, lt - 1f);
                                g.DrawLine(p, (float)ll + halVl, (float)lb, (float)ll, (float)lt);
                            }
                            break;
                        case 7:
                            {
                                g.DrawLine(p, (float)ll - 1f, (float)lt + halVt, (float)lr, lt - 1f);
                                g.DrawLine(p, (float)ll - 1f, (float)lt + halVt, (float)lr, (float)lb - 0.5f);
                                g.DrawLine(p, (float)lr, (float)lt + halVt, (float)ll, (float)lt);
                                g.DrawLine(p, (float)lr, (float)lt + halVt, (float)ll, (float)lb - 1f);
                                g.DrawLine(p, (float)ll + halVl, lt - 1f, (float)ll, (float)lb - 1f);
                                g.DrawLine(p, (float)ll + halVl, lt - 1f, (float)lr, (float)lb - 0.5f);
                                g.DrawLine(p, (float)ll + halVl, (float)lb, (float)lr, lt - 1f);
                                g.DrawLine(p, (float)ll + halVl, (float)lb, (float)ll, (float)lt);
                            }
                            break;
                    }
                    // Connects edge midpoints to form parts of a diamond: case 1 joins the left
                    // midpoint to the top and bottom midpoints, case 2 does the same from the
                    // right, case 3 draws all four sides, and cases 4 and 5 join the top or bottom
                    // midpoint to the left and right midpoints. For a box at 0,0 of 200 × 100 the
                    // midpoints are (99.5, -1), (99.5, 100), (-1, 49.5) and (200, 49.5).
                    switch (half2half)
                    {
                        case 0:  // Half to half (None)
                            break;
                        case 1:
                            g.DrawLine(p, (float)ll - 1f, (float)lt + halVt, (float)ll + halVl, lt - 1f);
                            g.DrawLine(p, (float)ll - 1f, (float)lt + halVt, (float)ll + halVl, (float)lb);
                            break;
                        case 2:
                            g.DrawLine(p, (float)lr, (float)lt + halVt, (float)ll + halVl, lt - 1f);
                            g.DrawLine(p, (float)lr, (float)lt + halVt, (float)ll + halVl, (float)lb);
                            break;
                        case 3:
                            g.DrawLine(p, (float)ll - 1f, (float)lt + halVt, (float)ll + halVl, lt - 1f);
                            g.DrawLine(p, (float)ll - 1f, (float)lt + halVt, (float)ll + halVl, (float)lb);
                            g.DrawLine(p, (float)lr, (float)lt + halVt, (float)ll + halVl, lt - 1f);
                            g.DrawLine(p, (float)lr, (float)lt + halVt, (float)ll + halVl, (float)lb);
                            break;
                        case 4:
                            g.DrawLine(p, (float)ll + halVl, lt - 1f, (float)ll - 1f, (float)lt + halVt);
                            g.DrawLine(p, (float)ll + halVl, lt - 1f, (float)lr, (float)lt + halVt);
                            break;
                        case 5:
                            g.DrawLine(p, (float)ll + halVl, (float)lb, (float)ll - 1f, (float)lt + halVt);
                            g.DrawLine(p, (float)ll + halVl, (float)lb, (float)lr, (float)lt + halVt);
                            break;
                    }
                    // X (vlinespace, from Amount10) and Y (hlinespace, from Amount11) act as pixel
                    // distances here; cases follow the Amount9Options ordinals, so case 1 is the
                    // "Move X, Y" entry.
                    switch (Vaxisoffset)
                    {
                        case 0: // none 
                            break;
                        case 1:
                            {
                                PointF start;
                                PointF end;
                                start = new PointF((float)ll - 1, (float)lt + vlinespace + 0);
                                end = new PointF((float)lr, (float)lt + vlinespace + 0);
                                g.DrawLine(p, (float)ll + hlinespace + 0, (float)lt - 1, (float)ll + hlinespace + 0, (float)lb);
                                g.DrawLine(p, start, end);

                            }
                            break;
                        case 2:
                            {
                                g.DrawLine(p, (float)vlinespace + ll + halVl, (float)lt - 1, (float)vlinespace + ll + halVl, (float)lb);
                                g.DrawLine(p, (float)ll - 1 + 0, (float)lt + vlinespace + halVt, (float)lr, (float)lt + vlinespace + halVt);

                                g.DrawLine(p, (float)ll + halVl - vlinespace, (float)lt - 1, (float)ll + halVl - vlinespace, (float)lb);
                                g.DrawLine(p, (float)ll - 1, (float)lt + halVt - vlinespace, (float)lr, (float)lt + halVt - vlinespace);
                            }
                            break;
                        case 3:
                            {
                                g.DrawLine(p, (float)ll + hlinespace, (float)lt - 1, (float)ll + hlinespace, (float)lb);
                                g.DrawLine(p, (float)ll - 1, (float)lt + hlinespace, (float)lr, (float)lt + hlinespace);

                                g.DrawLine(p, (float)lr - hlinespace, (float)lt - 1, (float)lr - hlinespace, (float)lb);
                                g.DrawLine(p, (float)ll - 1, (float)lb - hlinespace, (float)lr, (float)lb - hlinespace);
                            }
                            break;

                        case 4:
                            {
                                g.DrawLine(p, (float)vlinespace + ll + halVl, (float)lt - 1, (float)vlinespace + ll + halVl, (float)lb);
                                g.DrawLine(p, (float)ll - 1, (float)lt + vlinespace + halVt, (float)lr, (float)lt + vlinespace + halVt);

                                g.DrawLine(p, (float)ll + halVl - vlinespace, (float)lt - 1, (float)ll + halVl - vlinespace, (float)lb);
                                g.DrawLine(p, (float)ll - 1, (float)lt + halVt - vlinespace, (float)lr, (float)lt + halVt - vlinespace);

                                g.DrawLine(p, (float)ll + hlinespace, (float)lt - 1, (float)ll + hlinespace, (float)lb);
                                g.DrawLine(p, (float)ll - 1, (float)lt + hlinespace, (float)lr, (float)lt + hlinespace);

                                g.DrawLine(p, (float)lr - hlinespace, (float)lt - 1, (float)lr - hlinespace, (float)lb);
                                g.DrawLine(p, (float)ll - 1, (float)lb - hlinespace, (float)lr, (float)lb - hlinespace);
                            }
                            break;

                        case 5:
                            {
                                for (int VL = 0; VL < (int)(lr); VL++)
                                {
                                    int X = VL * vlinespace;
                                    g.DrawLine(p, (float)X, (float)lt, (float)X, (float)lb);
                                }
                            }
                            break;
                        case 6:
                            {
                                for (int HL = 0; HL < (int)(lb); HL++)
                                {
                                    int Y = HL * hlinespace;
                                    g.DrawLine(p, (float)ll, (float)Y, (float)lr, (float)Y);
                                }
                            }
                            break;
                        case 7:
                            {
                                for (int VL = 0; VL < (int)(lr); VL++)
                                {
                                    int X = VL * vlinespace;
                                    g.DrawLine(p, (float)X, (float)lt, (float)X, (float)lb);
                                }
                                for (int HL = 0; HL < (int)(lb); HL++)
                                {
                                    int Y = HL * hlinespace;
                                    g.DrawLine(p, (float)ll, (float)Y, (float)lr, (float)Y);
                                }
                            }
                            break;
                    }
                }
            }
        }
    }
}
