/*
 * Overlays composition guide lines on an image as a Paint.NET effect. Each tile of the source is
 * copied to the destination, then GDI+ lines, an ellipse and an optional golden-section spiral are
 * drawn over it, all placed from the bounding rectangle of the current selection.
 * OnCreatePropertyCollection defines fourteen on/off switches and a line width, and
 * OnCreateConfigUI labels them. OnSetRenderInfo copies the chosen values into private fields
 * before rendering. OnRender then calls Render once per region of interest, and Render reads only
 * those fields, so they must be set before any OnRender call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using CompoGrids.Properties;

namespace CompoGridsEffect
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "CompoGrids")]
    public class CalliCEffectPlugin : PropertyBasedEffect
    {
        /// <summary>
        /// Name given to the base constructor; it is static so it can be used in the constructor's
        /// base call, before the instance exists.
        /// </summary>
        public static string StaticName
        {
            get
            {
                return "Compo Grids";
            }
        }

        /// <summary>
        /// Icon taken from the project's resources and given to the base constructor alongside
        /// StaticName.
        /// </summary>
        public static Bitmap StaticImage
        {
            get
            {
                return Resources.CompoGrids;
            }
        }


        /// <summary>
        /// Switches for the overlays, one for each PropertyNames entry except LineW. Render reads
        /// them, and OnSetRenderInfo overwrites them from the dialog token, so these initial values
        /// only matter until a token has been applied.
        /// </summary>
        private bool quartVH = true;
        private bool quartC2C = false;
        private bool diamond = false;
        private bool halfDiags = false;
        private bool ellipse = false;
        private bool thirds = false;
        private bool quarters = false;
        private bool fifths = false;
        private bool sixths = false;
        private bool gold1 = false;
        private bool gold2 = false;
        private bool gold3 = false;
        private bool gSeyes = false;
        private bool gSspiral = false;

        /// <summary>
        /// Pen width in pixels shared by every pen in Render; the dialog limits it to 1 through 50.
        /// </summary>
        private int lineW = 1;

        /// <summary>
        /// Keys that tie each property to its dialog control and to the value read back in
        /// OnSetRenderInfo. Renaming or removing one means updating all three of those methods.
        /// </summary>
        public enum PropertyNames
        {
            QuartVH, QuartC2C, Diamond, HalfDiags, Ellipse, Thirds, Quarters, Fifths, Sixths, Gold1, Gold2, Gold3, GSeyes, GSspiral, LineW
        }

        /// <summary>
        /// Registers the effect under the "Composition" submenu; EffectFlags.Configurable makes the
        /// host open the settings dialog built by OnCreateConfigUI.
        /// </summary>
        public CalliCEffectPlugin()
            : base(StaticName, StaticImage, "Composition", EffectFlags.Configurable)
        {
        }


        /// <summary>
        /// Builds the property set the dialog edits; the order of the additions here sets the order
        /// of the controls in the default dialog.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Only the vertical/horizontal centre cross starts enabled.
            props.Add(new BooleanProperty(PropertyNames.QuartVH, true));
            props.Add(new BooleanProperty(PropertyNames.QuartC2C, false));
            props.Add(new BooleanProperty(PropertyNames.Diamond, false));
            props.Add(new BooleanProperty(PropertyNames.HalfDiags, false));
            props.Add(new BooleanProperty(PropertyNames.Ellipse, false));
            props.Add(new BooleanProperty(PropertyNames.Thirds, false));
            props.Add(new BooleanProperty(PropertyNames.Quarters, false));
            props.Add(new BooleanProperty(PropertyNames.Fifths, false));
            props.Add(new BooleanProperty(PropertyNames.Sixths, false));
            props.Add(new BooleanProperty(PropertyNames.Gold1, false));
            props.Add(new BooleanProperty(PropertyNames.Gold2, false));
            props.Add(new BooleanProperty(PropertyNames.Gold3, false));
            props.Add(new BooleanProperty(PropertyNames.GSeyes, false));
            props.Add(new BooleanProperty(PropertyNames.GSspiral, false));

            // Line width defaults to 5 with a range of 1 to 50, so a zero or negative pen width
            // cannot reach Render.
            props.Add(new Int32Property(PropertyNames.LineW, 5, 1, 50));

            return new PropertyCollection(props);
        }

        /// <summary>
        /// Starts from the default controls and gives each checkbox an empty DisplayName, so no
        /// header sits above it and its Description serves as the visible label.
        /// </summary>
        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo info = CreateDefaultConfigUI(props);

            info.SetPropertyControlValue(PropertyNames.QuartVH, ControlInfoPropertyNames.DisplayName, string.Empty);
            info.SetPropertyControlValue(PropertyNames.QuartVH, ControlInfoPropertyNames.Description, "cross vertical and horizontal");

            info.SetPropertyControlValue(PropertyNames.QuartC2C, ControlInfoPropertyNames.DisplayName, string.Empty);
            info.SetPropertyControlValue(PropertyNames.QuartC2C, ControlInfoPropertyNames.Description, "cross corner to corner");

            info.SetPropertyControlValue(PropertyNames.HalfDiags, ControlInfoPropertyNames.DisplayName, string.Empty);
            info.SetPropertyControlValue(PropertyNames.HalfDiags, ControlInfoPropertyNames.Description, "half diagonals");

            info.SetPropertyControlValue(PropertyNames.Diamond, ControlInfoPropertyNames.DisplayName, string.Empty);
            info.SetPropertyControlValue(PropertyNames.Diamond, ControlInfoPropertyNames.Description, "diamond");

            info.SetPropertyControlValue(PropertyNames.Ellipse, ControlInfoPropertyNames.DisplayName, string.Empty);
            info.SetPropertyControlValue(PropertyNames.Ellipse, ControlInfoPropertyNames.Description, "ellipse");

            info.SetPropertyControlValue(PropertyNames.Thirds, ControlInfoPropertyNames.DisplayName, string.Empty);
            info.SetPropertyControlValue(PropertyNames.Thirds, ControlInfoPropertyNames.Description, "thirds");

            info.SetPropertyControlValue(PropertyNames.Quarters, ControlInfoPropertyNames.DisplayName, string.Empty);
            info.SetPropertyControlValue(PropertyNames.Quarters, ControlInfoPropertyNames.Description, "quarters (outer lines only)");

            info.SetPropertyControlValue(PropertyNames.Fifths, ControlInfoPropertyNames.DisplayName, string.Empty);
            info.SetPropertyControlValue(PropertyNames.Fifths, ControlInfoPropertyNames.Description, "fifths");

            info.SetPropertyControlValue(PropertyNames.Sixths, ControlInfoPropertyNames.DisplayName, string.Empty);
            info.SetPropertyControlValue(PropertyNames.Sixths, ControlInfoPropertyNames.Description, "sixths (outer lines only)");

            info.SetPropertyControlValue(PropertyNames.Gold1, ControlInfoPropertyNames.DisplayName, string.Empty);
            info.SetPropertyControlValue(PropertyNames.Gold1, ControlInfoPropertyNames.Description, "golden section 1. whole side");

            info.SetPropertyControlValue(PropertyNames.Gold2, ControlInfoPropertyNames.DisplayName, string.Empty);
            info.SetPropertyControlValue(PropertyNames.Gold2, ControlInfoPropertyNames.Description, "golden section 2. half side");

            info.SetPropertyControlValue(PropertyNames.Gold3, ControlInfoPropertyNames.DisplayName, string.Empty);
            info.SetPropertyControlValue(PropertyNames.Gold3, ControlInfoPropertyNames.Description, "golden section 3. half side");

            info.SetPropertyControlValue(PropertyNames.GSeyes, ControlInfoPropertyNames.DisplayName, string.Empty);
            info.SetPropertyControlValue(PropertyNames.GSeyes, ControlInfoPropertyNames.Description, "golden section 'eyes of God' diagonals");

            info.SetPropertyControlValue(PropertyNames.GSspiral, ControlInfoPropertyNames.DisplayName, string.Empty);
            info.SetPropertyControlValue(PropertyNames.GSspiral, ControlInfoPropertyNames.Description, "'eye of God' spiral - just one! (duplicate and flip layer)");

            // The width slider is the one control that keeps a header caption.
            info.SetPropertyControlValue(PropertyNames.LineW, ControlInfoPropertyNames.DisplayName, "Line width");

            return info;
        }

        /// <summary>
        /// Copies the token's values into the fields Render uses; each cast must match the property
        /// type created in OnCreatePropertyCollection, otherwise an InvalidCastException is thrown.
        /// </summary>
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            quartVH = ((BooleanProperty)newToken.GetProperty(PropertyNames.QuartVH)).Value;
            quartC2C = ((BooleanProperty)newToken.GetProperty(PropertyNames.QuartC2C)).Value;
            halfDiags = ((BooleanProperty)newToken.GetProperty(PropertyNames.HalfDiags)).Value;
            diamond = ((BooleanProperty)newToken.GetProperty(PropertyNames.Diamond)).Value;
            ellipse = ((BooleanProperty)newToken.GetProperty(PropertyNames.Ellipse)).Value;
            thirds = ((BooleanProperty)newToken.GetProperty(PropertyNames.Thirds)).Value;
            quarters = ((BooleanProperty)newToken.GetProperty(PropertyNames.Quarters)).Value;
            fifths = ((BooleanProperty)newToken.GetProperty(PropertyNames.Fifths)).Value;
            sixths = ((BooleanProperty)newToken.GetProperty(PropertyNames.Sixths)).Value;
            gold1 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Gold1)).Value;
            gold2 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Gold2)).Value;
            gold3 = ((BooleanProperty)newToken.GetProperty(PropertyNames.Gold3)).Value;
            gSeyes = ((BooleanProperty)newToken.GetProperty(PropertyNames.GSeyes)).Value;
            gSspiral = ((BooleanProperty)newToken.GetProperty(PropertyNames.GSspiral)).Value;

            lineW = ((Int32Property)newToken.GetProperty(PropertyNames.LineW)).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }


        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Replaces the dialog's window title with a custom caption before passing the
            // collection on to the base implementation.
            props[ControlInfoPropertyNames.WindowTitle].Value = "Composition Grids      Pat Example    Oct 2016";
            base.OnCustomizeConfigUIWindowProperties(props);
        }


        /// <summary>
        /// Renders rois[startIndex] through rois[startIndex + length - 1]; each rectangle is
        /// handled on its own by Render, so the host can split the work across several calls.
        /// </summary>
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty slice returns without touching the destination.
            if (length == 0) return;
            for (int ind = startIndex; ind < startIndex + length; ++ind)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[ind]);
            }
        }

        /// <summary>
        /// Draws the overlays for one tile. Every measurement comes from the selection's bounding
        /// rectangle rather than from rect, so a line spanning the whole selection lands in the
        /// same place in every tile and the pieces join up. A non-rectangular selection is treated
        /// as its bounding box, and all values are recomputed on every call.
        /// </summary>
        private void Render(Surface dst, Surface src, Rectangle rect)
        {

            //selection

            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            //copy src to dst
            dst.CopySurface(src, rect.Location, rect);

            //---------------------------constants for drawing and sizing

            const float gold = 0.618034f;
            // Complement of gold, about 0.382; because gold + goldbl = 1, a length cut at gold
            // from one end is cut at goldbl from the other.
            const float goldbl = 1.0f - gold;   //blue part of golden section

            //work out key coords and sizes from the selection

            //half width and half height - floats
            float hw = (selection.Width) / 2f;
            // Worked numbers below assume a 300 x 200 selection at the origin: hw = 150 and hh =
            // 100.
            float hh = (selection.Height) / 2f;
            //thirds
            float thirdW = (selection.Width) / 3f;
            // For 300 x 200, thirdW = 100 and thirdH ≈ 66.67.
            float thirdH = (selection.Height) / 3f;

            //quarters
            float qW = (selection.Width) / 4f;
            // Only the two outer quarter lines per axis use these; the middle quarter line would
            // coincide with the centre cross.
            float qH = (selection.Height) / 4f;

            //fifths

            float h5th = (selection.Width) / 5f;
            // For 300 x 200 a fifth is 60 across and 40 down.
            float v5th = (selection.Height) / 5f;

            //sixths

            float h6th = (selection.Width) / 6f;
            // For 300 x 200 a sixth is 50 across and about 33.33 down.
            float v6th = (selection.Height) / 6f;

            //golden sections

            float fw = (float)selection.Width;
            // Float copies of the full sides feed the golden chain and the spiral's first arc.
            float fh = (float)selection.Height;

            // Golden chain: each term is gold times the one before. For a width of 300, gW1 ≈
            // 185.41, gW2 ≈ 114.59 and gW3 ≈ 70.82, and gW1 + gW2 = 300 because gold squared
            // equals 1 − gold. For a height of 200, gH1 ≈ 123.61.
            float gW1 = fw * gold;
            float gH1 = fh * gold;

            float gW2 = gW1 * gold;
            float gH2 = gH1 * gold;

            float gW3 = gW2 * gold;
            float gH3 = gH2 * gold;

            float gW4 = gW3 * gold;
            float gH4 = gH3 * gold;

            float gW5 = gW4 * gold;
            float gH5 = gH4 * gold;

            float gW6 = gW5 * gold;
            float gH6 = gH5 * gold;

            float gW7 = gW6 * gold;
            float gH7 = gH6 * gold;

            float gW8 = gW7 * gold;
            float gH8 = gH7 * gold;

            float gW9 = gW8 * gold;
            float gH9 = gH8 * gold;

            // The width chain runs one step further than the height chain (gW10 but no gH10)
            // because the last spiral arc pairs gW10 with gH9.
            float gW10 = gW9 * gold;

            // Golden cut of each half side measured from the outer edge: 150 × 0.382 ≈ 57.29 for a
            // width of 300, and hH3 ≈ 38.20 for a height of 200.
            float hW3 = hw * goldbl;
            float hH3 = hh * goldbl;

            // The remainder of each half: 150 − 57.29 ≈ 92.71 across and 100 − 38.20 ≈ 61.80 down.
            // Gold3 places its lines at these distances from each edge, while Gold2 uses hW3 and
            // hH3.
            float hW2 = hw - hW3;
            float hH2 = hh - hH3;

            //---------------------
            //pre-calc again as PointFs NOT thru top L - may not be neccessary but no point in taking chances

            //pts

            PointF PTpreTopLeft = new PointF((float)selection.Left, (float)selection.Top);
            // Rectangle.Right and Bottom equal Left + Width and Top + Height, so the right and
            // bottom points lie on the edge just past the last selected column or row.
            PointF PTpreTopRight = new PointF((float)selection.Right, (float)selection.Top);
            PointF PTpreBtmLeft = new PointF((float)selection.Left, (float)selection.Bottom);
            PointF PTpreBtmRight = new PointF((float)selection.Right, (float)selection.Bottom);

            // Midpoints of the sides; the centre cross, diamond, half-diagonals and ellipse all
            // meet the sides at these four points.
            PointF PThalfTop = new PointF(selection.Left + hw, (float)selection.Top);
            PointF PThalfBottom = new PointF(selection.Left + hw, (float)selection.Bottom);

            PointF PThalfLeft = new PointF((float)selection.Left, selection.Top + hh);
            PointF PThalfRight = new PointF((float)selection.Right, selection.Top + hh);

            // Where horizontal lines gH1 below the top (T1) and gH1 above the bottom (B1) meet the
            // left and right edges; for a height of 200 these are y ≈ 123.61 and y ≈ 76.39.
            PointF PTgoldT1 = new PointF((float)selection.Left, selection.Top + gH1);
            PointF PTgoldT1R = new PointF((float)selection.Right, selection.Top + gH1);
            PointF PTgoldB1 = new PointF((float)selection.Left, selection.Bottom - gH1);
            PointF PTgoldB1R = new PointF((float)selection.Right, selection.Bottom - gH1);

            // Likewise for vertical lines gW1 from the left (L1) and gW1 from the right (R1),
            // meeting the top and bottom edges: x ≈ 185.41 and x ≈ 114.59 for a width of 300.
            PointF PTgoldL1 = new PointF(selection.Left + gW1, (float)selection.Top);
            PointF PTgoldL1B = new PointF(selection.Left + gW1, (float)selection.Bottom);
            PointF PTgoldR1 = new PointF(selection.Right - gW1, (float)selection.Top);
            PointF PTgoldR1B = new PointF(selection.Right - gW1, (float)selection.Bottom);

            //-----------------------------DRAW--------------------------------------------

            using (RenderArgs renderArgs = new RenderArgs(dst))
            {
                // This Graphics belongs to renderArgs, which wraps dst; it is not disposed
                // separately here.
                Graphics gfx = renderArgs.Graphics;

                // Clipping to rect limits this call to the pixels of its own tile, which it has
                // just copied; lines that leave the tile are cut at its border and completed by
                // the calls for neighbouring tiles.
                gfx.Clip = new Region(rect);

                // Anti-aliasing blends the line edges into the copied pixels beneath them.
                gfx.SmoothingMode = SmoothingMode.AntiAlias;

                // One pen per overlay colour, all lineW wide, created fresh for each call and
                // disposed when the block ends. The overlays are drawn in the order below, so
                // later ones lie on top where lines cross, and the spiral comes last.
                using (Pen pen1 = new Pen(Color.DarkSlateGray, lineW))

                using (Pen penA = new Pen(Color.Blue, lineW))

                using (Pen penAA = new Pen(Color.Purple, lineW))

                using (Pen penAAA = new Pen(Color.Plum, lineW))

                using (Pen penB = new Pen(Color.Black, lineW))

                using (Pen penC = new Pen(Color.LightSkyBlue, lineW))

                using (Pen penC2 = new Pen(Color.DarkCyan, lineW))

                using (Pen penD = new Pen(Color.DarkGray, lineW))

                using (Pen penE = new Pen(Color.MediumSeaGreen, lineW))

                using (Pen penF = new Pen(Color.DarkKhaki, lineW))

                using (Pen penF1 = new Pen(Color.DarkGoldenrod, lineW))

                using (Pen penG = new Pen(Color.Yellow, lineW))

                using (Pen penH = new Pen(Color.Orange, lineW))

                using (Pen penH1 = new Pen(Color.Red, lineW))

                {

                    //draw grids

                    // 1.  quartVH

                    if (quartVH == true)
                    {
                        // Centre cross through the side midpoints.
                        gfx.DrawLine(pen1, PThalfTop, PThalfBottom);
                        gfx.DrawLine(pen1, PThalfLeft, PThalfRight);
                    }

                    // 2.  quartC2C  (diags)

                    if (quartC2C == true)
                    {
                        //diagnols
                        gfx.DrawLine(penA, PTpreTopLeft, PTpreBtmRight);
                        // Corner-to-corner diagonals of the bounding box.
                        gfx.DrawLine(penA, PTpreBtmLeft, PTpreTopRight);
                    }


                    // 3.  Diamond

                    if (diamond == true)
                    {
                        // Diamond joining the four side midpoints.
                        gfx.DrawLine(penAA, PThalfTop, PThalfRight);
                        gfx.DrawLine(penAA, PThalfTop, PThalfLeft);
                        gfx.DrawLine(penAA, PThalfBottom, PThalfRight);
                        gfx.DrawLine(penAA, PThalfBottom, PThalfLeft);
                    }

                    // 4.  halfdiags  (from midpoints)

                    if (halfDiags == true)
                    {

                        // Each side's midpoint is joined to both corners of the opposite side,
                        // giving eight lines in all.
                        gfx.DrawLine(penAAA, PThalfTop, PTpreBtmLeft);
                        gfx.DrawLine(penAAA, PThalfTop, PTpreBtmRight);
                        gfx.DrawLine(penAAA, PThalfBottom, PTpreTopLeft);
                        gfx.DrawLine(penAAA, PThalfBottom, PTpreTopRight);

                        gfx.DrawLine(penAAA, PThalfLeft, PTpreTopRight);
                        gfx.DrawLine(penAAA, PThalfLeft, PTpreBtmRight);
                        gfx.DrawLine(penAAA, PThalfRight, PTpreTopLeft);
                        gfx.DrawLine(penAAA, PThalfRight, PTpreBtmLeft);
                    }

                    // 5.  Ellipse

                    if (ellipse == true)
                    {
                        // Ellipse inscribed in the bounding box, touching each side at its
                        // midpoint.
                        gfx.DrawEllipse(penB, selection.Left, selection.Top, selection.Width, selection.Height);
                    }

                    // 6. Thirds 

                    if (thirds == true)
                    {
                        // Two horizontal lines a third of the height in from the top and bottom (y
                        // ≈ 66.67 and 133.33 for a height of 200); the vertical lines below follow
                        // the same pattern across the width.
                        PointF PTtopline3rd = new PointF((float)selection.Left, selection.Top + thirdH);
                        PointF PTtopline3rdR = new PointF((float)selection.Right, selection.Top + thirdH);

                        PointF PTbottline3rd = new PointF((float)selection.Left, selection.Bottom - thirdH);
                        PointF PTbottline3rdR = new PointF((float)selection.Right, selection.Bottom - thirdH);

                        gfx.DrawLine(penC, PTtopline3rd, PTtopline3rdR);
                        gfx.DrawLine(penC, PTbottline3rd, PTbottline3rdR);

                        PointF PTleftline3rd = new PointF(selection.Left + thirdW, (float)selection.Top);
                        PointF PTleftline3rdB = new PointF(selection.Left + thirdW, (float)selection.Bottom);

                        PointF PTrightline3rd = new PointF(selection.Right - thirdW, (float)selection.Top);
                        PointF PTrightline3rdB = new PointF(selection.Right - thirdW, (float)selection.Bottom);

                        gfx.DrawLine(penC, PTleftline3rd, PTleftline3rdB);
                        gfx.DrawLine(penC, PTrightline3rd, PTrightline3rdB);
                    }


                    // 7. Quarters

                    if (quarters == true)
                    {
                        // Lines a quarter of the way in from each edge only; no line is drawn at
                        // the half.
                        PointF PTtopline4th = new PointF((float)selection.Left, selection.Top + qH);
                        PointF PTtopline4thR = new PointF((float)selection.Right, selection.Top + qH);

                        PointF PTbottline4th = new PointF((float)selection.Left, selection.Bottom - qH);
                        PointF PTbottline4thR = new PointF((float)selection.Right, selection.Bottom - qH);

                        gfx.DrawLine(penC2, PTtopline4th, PTtopline4thR);
                        gfx.DrawLine(penC2, PTbottline4th, PTbottline4thR);

                        PointF PTleftline4th = new PointF(selection.Left + qW, (float)selection.Top);
                        PointF PTrightline4th = new PointF(selection.Right - qW, (float)selection.Top);

                        PointF PTleftline4thB = new PointF(selection.Left + qW, (float)selection.Bottom);
                        PointF PTrightline4thB = new PointF(selection.Right - qW, (float)selection.Bottom);

                        gfx.DrawLine(penC2, PTleftline4th, PTleftline4thB);
                        gfx.DrawLine(penC2, PTrightline4th, PTrightline4thB);
                    }
                    // 8. Fifths

                    if (fifths == true)
                    {
                        //vert 
                        PointF vert1 = new PointF(selection.Left + h5th, (float)selection.Top);
                        // Four interior lines per axis. The first three step in from the left, and
                        // the fourth is measured back from the right edge, which gives the same
                        // position up to float rounding; for a width of 300 this gives x = 60,
                        // 120, 180 and 240.
                        PointF vert2 = new PointF(selection.Left + h5th + h5th, (float)selection.Top);
                        PointF vert3 = new PointF(selection.Left + h5th + h5th + h5th, (float)selection.Top);
                        PointF vert4 = new PointF(selection.Right - h5th, (float)selection.Top);

                        PointF vert1B = new PointF(selection.Left + h5th, (float)selection.Bottom);
                        PointF vert2B = new PointF(selection.Left + h5th + h5th, (float)selection.Bottom);
                        PointF vert3B = new PointF(selection.Left + h5th + h5th + h5th, (float)selection.Bottom);
                        PointF vert4B = new PointF(selection.Right - h5th, (float)selection.Bottom);
                        //horz
                        PointF horz1 = new PointF((float)selection.Left, selection.Top + v5th);
                        // Horizontal counterparts of the lines above; for a height of 200 they
                        // fall at y = 40, 80, 120 and 160.
                        PointF horz2 = new PointF((float)selection.Left, selection.Top + v5th + v5th);
                        PointF horz3 = new PointF((float)selection.Left, selection.Top + v5th + v5th + v5th);
                        PointF horz4 = new PointF((float)selection.Left, selection.Bottom - v5th);

                        PointF horz1R = new PointF((float)selection.Right, selection.Top + v5th);
                        PointF horz2R = new PointF((float)selection.Right, selection.Top + v5th + v5th);
                        PointF horz3R = new PointF((float)selection.Right, selection.Top + v5th + v5th + v5th);
                        PointF horz4R = new PointF((float)selection.Right, selection.Bottom - v5th);

                        gfx.DrawLine(penD, vert1, vert1B);
                        gfx.DrawLine(penD, vert2, vert2B);
                        gfx.DrawLine(penD, vert3, vert3B);
                        gfx.DrawLine(penD, vert4, vert4B);

                        gfx.DrawLine(penD, horz1, horz1R);
                        gfx.DrawLine(penD, horz2, horz2R);
                        gfx.DrawLine(penD, horz3, horz3R);
                        gfx.DrawLine(penD, horz4, horz4R);
                    }

                    // 9. Sixths

                    if (sixths == true)
                    {

                        // Lines one sixth in from each edge (y ≈ 33.33 and 166.67 for a height of
                        // 200); the inner sixth lines are not drawn.
                        PointF PTtopline6th = new PointF((float)selection.Left, selection.Top + v6th);
                        PointF PTtopline6thR = new PointF((float)selection.Right, selection.Top + v6th);

                        PointF PTbottline6th = new PointF((float)selection.Left, selection.Bottom - v6th);
                        PointF PTbottline6thR = new PointF((float)selection.Right, selection.Bottom - v6th);

                        gfx.DrawLine(penE, PTtopline6th, PTtopline6thR);
                        gfx.DrawLine(penE, PTbottline6th, PTbottline6thR);

                        PointF PTleftline6th = new PointF(selection.Left + h6th, (float)selection.Top);
                        PointF PTleftline6thB = new PointF(selection.Left + h6th, (float)selection.Bottom);

                        PointF PTrightline6th = new PointF(selection.Right - h6th, (float)selection.Top);
                        PointF PTrightline6thB = new PointF(selection.Right - h6th, (float)selection.Bottom);

                        gfx.DrawLine(penE, PTleftline6th, PTleftline6thB);
                        gfx.DrawLine(penE, PTrightline6th, PTrightline6thB);

                    }

                    // 10. Golden 1 - whole side

                    if (gold1 == true)
                    {
                        // Golden cut of the full side taken from each end, giving lines at about
                        // 38.2% and 61.8% along each axis: x ≈ 114.59 and 185.41, y ≈ 76.39 and
                        // 123.61 for 300 x 200.
                        gfx.DrawLine(penF, PTgoldT1, PTgoldT1R);
                        gfx.DrawLine(penF, PTgoldB1, PTgoldB1R);
                        gfx.DrawLine(penF, PTgoldL1, PTgoldL1B);
                        gfx.DrawLine(penF, PTgoldR1, PTgoldR1B);
                    }

                    // 11. Golden 2

                    if (gold2 == true)
                    {
                        // Golden cut of each half taken from the outer edge: y ≈ 38.20 and 161.80
                        // for a height of 200, with x ≈ 57.29 and 242.71 for a width of 300 below.
                        PointF PTgoldT2 = new PointF((float)selection.Left, selection.Top + hH3);
                        PointF PTgoldT2R = new PointF((float)selection.Right, selection.Top + hH3);

                        PointF PTgoldB2 = new PointF((float)selection.Left, selection.Bottom - hH3);
                        PointF PTgoldB2R = new PointF((float)selection.Right, selection.Bottom - hH3);

                        gfx.DrawLine(penF1, PTgoldT2, PTgoldT2R);
                        gfx.DrawLine(penF1, PTgoldB2, PTgoldB2R);

                        PointF PTgoldL2 = new PointF(selection.Left + hW3, (float)selection.Top);
                        PointF PTgoldL2B = new PointF(selection.Left + hW3, (float)selection.Bottom);

                        PointF PTgoldR2 = new PointF(selection.Right - hW3, (float)selection.Top);
                        PointF PTgoldR2B = new PointF(selection.Right - hW3, (float)selection.Bottom);

                        gfx.DrawLine(penF1, PTgoldL2, PTgoldL2B);
                        gfx.DrawLine(penF1, PTgoldR2, PTgoldR2B);
                    }

                    // 12. Golden 3

                    if (gold3 == true)
                    {
                        // Golden cut of each half taken from the centre side: y ≈ 61.80 and 138.20
                        // for a height of 200, with x ≈ 92.71 and 207.29 for a width of 300 below.
                        PointF PTgoldT3 = new PointF((float)selection.Left, selection.Top + hH2);
                        PointF PTgoldT3R = new PointF((float)selection.Right, selection.Top + hH2);

                        PointF PTgoldB3 = new PointF((float)selection.Left, selection.Bottom - hH2);
                        PointF PTgoldB3R = new PointF((float)selection.Right, selection.Bottom - hH2);

                        gfx.DrawLine(penG, PTgoldT3, PTgoldT3R);
                        gfx.DrawLine(penG, PTgoldB3, PTgoldB3R);

                        PointF PTgoldL3 = new PointF(selection.Left + hW2, (float)selection.Top);
                        PointF PTgoldL3B = new PointF(selection.Left + hW2, (float)selection.Bottom);

                        PointF PTgoldR3 = new PointF(selection.Right - hW2, (float)selection.Top);
                        PointF PTgoldR3B = new PointF(selection.Right - hW2, (float)selection.Bottom);

                        gfx.DrawLine(penG, PTgoldL3, PTgoldL3B);
                        gfx.DrawLine(penG, PTgoldR3, PTgoldR3B);
                    }

                    // 13. GoldenSection - eyes of God diagonals

                    if (gSeyes == true)
                    {

                        // Eight lines, two from each corner, each ending at a Gold1 point on an
                        // edge that does not touch that corner. The first four end on the left or
                        // right edge, the last four on the top or bottom edge.
                        gfx.DrawLine(penH, PTgoldB1, PTpreTopRight);
                        gfx.DrawLine(penH, PTgoldT1, PTpreBtmRight);
                        gfx.DrawLine(penH, PTgoldB1R, PTpreTopLeft);
                        gfx.DrawLine(penH, PTgoldT1R, PTpreBtmLeft);

                        gfx.DrawLine(penH, PTpreBtmRight, PTgoldL1);
                        gfx.DrawLine(penH, PTpreTopLeft, PTgoldR1B);
                        gfx.DrawLine(penH, PTpreTopRight, PTgoldL1B);
                        gfx.DrawLine(penH, PTpreBtmLeft, PTgoldR1);

                    }

                    // 14. GoldenSection - spiral (eye of God - but just draw one i.e. duplicate layer and then flip/rotate) ..................

                    if (gSspiral == true)
                    {

                        // Round end caps smooth the joins where one quarter arc meets the next;
                        // the pen is created for this call only, so the change does not carry
                        // over.
                        penH1.EndCap = System.Drawing.Drawing2D.LineCap.Round;

                        //overall anchor
                        PointF Anchor = (PTpreBtmLeft);

                        //next anchors

                        PointF ANCH1 = new PointF(Anchor.X + gW1, Anchor.Y - fh);
                        // Anchors are the points where consecutive arcs meet. Each step moves by
                        // the next golden width and height, with directions cycling right-up,
                        // right-down, left-down and left-up so the path winds inward. For 300 x
                        // 200, ANCH1 = (185.41, 0) and ANCH2 = (300, 123.61).
                        PointF ANCH2 = new PointF(ANCH1.X + gW2, ANCH1.Y + gH1);
                        PointF ANCH3 = new PointF(ANCH2.X - gW3, ANCH2.Y + gH2);
                        PointF ANCH4 = new PointF(ANCH3.X - gW4, ANCH3.Y - gH3);
                        PointF ANCH5 = new PointF(ANCH4.X + gW5, ANCH4.Y - gH4);
                        PointF ANCH6 = new PointF(ANCH5.X + gW6, ANCH5.Y + gH5);
                        PointF ANCH7 = new PointF(ANCH6.X - gW7, ANCH6.Y + gH6);
                        PointF ANCH8 = new PointF(ANCH7.X - gW8, ANCH7.Y - gH7);
                        PointF ANCH9 = new PointF(ANCH8.X + gW9, ANCH8.Y - gH8);

                        //RECTS

                        RectangleF arc8th = new RectangleF(PTpreTopLeft, new SizeF(gW1 * 2, fh * 2));

                        // Each rectangle bounds an ellipse whose quarter is one arc, with an x
                        // radius of gW(k) and a y radius of gH(k−1), where the first arc uses the
                        // full height. arc8th is centred on (Left + gW1, Bottom), so its
                        // upper-left quarter runs from the bottom-left corner up to ANCH1.
                        RectangleF arc7th = new RectangleF(new PointF(ANCH1.X - gW2, ANCH1.Y),
                                        new SizeF(gW2 * 2, gH1 * 2));

                        RectangleF arc6th = new RectangleF(new PointF(ANCH2.X - gW3 * 2, ANCH2.Y - gH2),
                                        new SizeF(gW3 * 2, gH2 * 2));

                        // arc5th and arc4th are both placed from ANCH4, because that point is
                        // arc5th's left point, where it ends, and also arc4th's left point, where
                        // it starts.
                        RectangleF arc5th = new RectangleF(new PointF(ANCH4.X, ANCH4.Y - gH3),
                                        new SizeF(gW4 * 2, gH3 * 2));

                        RectangleF arc4th = new RectangleF(new PointF(ANCH4.X, ANCH4.Y - gH4),
                                        new SizeF(gW5 * 2, gH4 * 2));

                        RectangleF arc3rd = new RectangleF(new PointF(ANCH6.X - gW6 * 2, ANCH5.Y),
                                        new SizeF(gW6 * 2, gH5 * 2));

                        RectangleF arc2nd = new RectangleF(new PointF(ANCH6.X - gW7 * 2, ANCH6.Y - gH6),
                                        new SizeF(gW7 * 2, gH6 * 2));

                        RectangleF arc1st = new RectangleF(new PointF(ANCH8.X, ANCH8.Y - gH7),
                                        new SizeF(gW8 * 2, gH7 * 2));

                        RectangleF arcEND = new RectangleF(new PointF(ANCH8.X, ANCH8.Y - gH8),
                                        new SizeF(gW9 * 2, gH8 * 2));

                        RectangleF arcOUT = new RectangleF(new PointF(ANCH9.X - gW10, ANCH9.Y),
                                        new SizeF(gW10 * 2, gH9 * 2));

                        //DRAW

                        gfx.DrawArc(penH1, arc8th, 180, 90);
                        // Like the first arc, each call sweeps 90 degrees clockwise from a start
                        // angle measured clockwise from the positive x-axis. The starts cycle
                        // through the left, top, right and bottom points of successive rectangles,
                        // and each arc begins at the anchor where the previous one ended, giving
                        // one continuous clockwise spiral.
                        gfx.DrawArc(penH1, arc7th, 270, 90);
                        gfx.DrawArc(penH1, arc6th, 0, 90);
                        gfx.DrawArc(penH1, arc5th, 90, 90);
                        gfx.DrawArc(penH1, arc4th, 180, 90);
                        gfx.DrawArc(penH1, arc3rd, 270, 90);
                        gfx.DrawArc(penH1, arc2nd, 0, 90);
                        gfx.DrawArc(penH1, arc1st, 90, 90);
                        gfx.DrawArc(penH1, arcEND, 180, 90);
                        // arcOUT starts at ANCH9 and ends at its own right-hand point; no anchor
                        // follows it, so the spiral stops there.
                        gfx.DrawArc(penH1, arcOUT, 270, 90);

                    }


                }

            }
        }


    }

}
