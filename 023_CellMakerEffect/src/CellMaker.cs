/*
 * Renders a grid of cell outlines in the primary color over a copy of the source image, as a
 * configurable Paint.NET effect in the Render submenu. The property collection sets the cell
 * interior width, the cell interior height and a corner style. OnSetRenderInfo copies the chosen
 * values into fields that Render reads. OnRender passes each region of interest to Render, which
 * copies that rectangle's source pixels. It then walks a grid anchored at the selection's top-left
 * corner and outlines each cell whose four corner points lie inside the selection, with
 * neighbouring cells sharing border lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.Rendering;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;

namespace CellMakerEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author { get { return ((System.Reflection.AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false)[0]).Copyright; } }
        public string Copyright { get { return ((System.Reflection.AssemblyDescriptionAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false)[0]).Description; } }
        public string DisplayName { get { return ((System.Reflection.AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false)[0]).Product; } }
        public Version Version { get { return GetType().Assembly.GetName().Version; } }
        public Uri WebsiteUri { get { return new Uri("http://www.getpaint.net/redirect/plugins.html"); } }
    }

    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "CellMaker")]
    public class CellMakerEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "CellMaker";
            }
        }

        /// <summary>
        /// Each call builds a new Bitmap from the manifest resource CellMaker.png, which is
        /// resolved relative to this type's namespace.
        /// </summary>
        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(CellMakerEffectPlugin), "CellMaker.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return SubmenuNames.Render;
            }
        }

        // Set up inputs for the PropertySystem
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3
        }

        /// <summary>
        /// These defaults match the property defaults, and OnSetRenderInfo overwrites them before
        /// rendering.
        /// </summary>
        private int Amount1 = 12;
        private int Amount2 = 12;
        private int Amount3 = 0;

        public CellMakerEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        // Set up controls
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Width and height are interior pixel counts from 2 to 255. Amount3 picks the corner
            // style (0 hard, 1 soft, 2 rounded), matching the labels below and the switch in
            // Render.
            props.Add(new Int32Property(PropertyNames.Amount1, 12, 2, 255));
            props.Add(new Int32Property(PropertyNames.Amount2, 12, 2, 255));
            props.Add(new Int32Property(PropertyNames.Amount3, 0, 0, 2));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            // Custom Labels

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Internal Cell Width");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Internal Cell Height");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Corners: Hard, Soft, Rounded");

            return configUI;
        }

        // Handle inputs for actual rendering
        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            // Render reads only these fields and never the token, so every change of settings has
            // to pass through here.
            Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;

            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Set the effect window title
            props[ControlInfoPropertyNames.WindowTitle].Value = "CellMaker © 2016 Sam Sample";

            // Add help text to the Effects menu Help
            props[ControlInfoPropertyNames.WindowHelpContentType].Value = WindowHelpContentType.PlainText;
            props[ControlInfoPropertyNames.WindowHelpContent].Value = "CellMaker v1.1" + "\n" +
                "Copyright ©2016 by Sam Sample (aka PixelWright)" + "\n" +
                "All rights reserved.";
            

            base.OnCustomizeConfigUIWindowProperties(props);
        }

        // Render goes here
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // Renders the slice of rois from startIndex to startIndex + length - 1, one rectangle
            // at a time.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Import environments
            PdnRegion SelectionRegion = EnvironmentParameters.GetSelection(src.Bounds);
            // Bounding rectangle of the selection, whose top-left corner anchors the grid.
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            ColorBgra pcolor = EnvironmentParameters.PrimaryColor;

            // Setup cell parameters
            int pitch;
            int pitch2;
            int PitchW;
            int PitchH;
            int PitchX;
            int PitchY;
            // Adding one turns an interior size into a pitch. With Amount1 = 12, XSpacing is 13,
            // so the left line sits at PitchX and the right line at PitchX + 13, leaving 12 pixels
            // between them. The next cell reuses that right line as its left line.
            int XSpacing = Amount1 + 1;
            int YSpacing = Amount2 + 1;
            // Column and row counts come from the whole surface size, not the selection. A
            // 100-pixel-wide image with XSpacing 13 gives 7 columns, and columns that run past the
            // selection fail the corner test below.
            pitch = dst.Width / XSpacing;
            pitch2 = dst.Height / YSpacing;
            // Cell spacing entered by user
            

            // Complete background duplication
            for (int y = rect.Top; y < rect.Bottom; y++)
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    // Only the current rectangle is copied, while the cell loop below walks the
                    // whole selection bounds.
                    dst[x, y] = src[x, y];
                }

            // Start drawing cells
            for (int i = 0; i < pitch2; i++)
            {
                // PitchY and PitchH are the rows of the cell's top and bottom lines. PitchX and
                // PitchW below are the columns of its left and right lines, not widths.
                PitchY = selection.Top + (i * YSpacing);
                PitchH = PitchY + YSpacing;

                for (int j = 0; j < pitch; j++)
                {
                    PitchX = selection.Left + (j * XSpacing);
                    PitchW = PitchX + XSpacing;
                    // A cell is drawn only when all four outline corners are inside the selection
                    // region, so cells crossing the edge of an irregular selection are skipped
                    // entirely.
                    if (SelectionRegion.IsVisible(PitchX, PitchY) &&
                        SelectionRegion.IsVisible(PitchW, PitchY) &&
                        SelectionRegion.IsVisible(PitchX, PitchH) &&
                        SelectionRegion.IsVisible(PitchW, PitchH))
                    {

                        // Amount3 trims every line at both ends. With 0 the lines reach the
                        // corners, and with 1 each corner pixel stays empty, which softens it.
                        // With 2, two pixels are trimmed and case 2 bridges the gap with a
                        // diagonal pixel.
                        int X1 = PitchX + Amount3;
                        int X2 = PitchW - Amount3;
                        int Y1 = PitchY + Amount3;
                        int Y2 = PitchH - Amount3;

                        // Draw a hard or partially softened cell
                        switch (Amount3)
                        {
                            // Hard and soft corners share this path and differ only in X1, X2, Y1
                            // and Y2.
                            case 0:
                            case 1:
                                for (int k = X1; k <= X2; k++)
                                    dst[k, PitchY] = pcolor;

                                // Vertical lines run from Y1 to Y2. With Amount3 = 0 they repaint
                                // the horizontal lines' end pixels, and with 1 they stop one pixel
                                // short of each corner.
                                for (int Ky = Y1; Ky <= Y2; Ky++)
                                {
                                    dst[PitchX, Ky] = pcolor;
                                    dst[PitchW, Ky] = pcolor;
                                }

                                for (int k = X1; k <= X2; k++)
                                    dst[k, PitchH] = pcolor;

                                break;

                            // Draw a rounded cell
                            case 2:
                                for (int k = X1; k <= X2; k++)
                                    dst[k, PitchY] = pcolor;

                                for (int Ky = Y1; Ky <= Y2; Ky++)
                                {
                                    dst[PitchX, Ky] = pcolor;
                                    dst[PitchW, Ky] = pcolor;
                                }

                                for (int k = X1; k <= X2; k++)
                                    dst[k, PitchH] = pcolor;

                                // Each C point sits one pixel diagonally inside a corner. With
                                // Amount3 = 2 and PitchX = PitchY = 0, the top line starts at
                                // (2,0) and the left line at (0,2), and the pixel at (1,1) joins
                                // them into a rounded corner.
                                int C1 = PitchX + 1;
                                int C2 = PitchW - 1;
                                int C3 = PitchY + 1;
                                int C4 = PitchH - 1;

                                dst[C1, C3] = pcolor;
                                dst[C2, C3] = pcolor;
                                dst[C1, C4] = pcolor;
                                dst[C2, C4] = pcolor;

                                break;
                        }
                    }
                }
            }

        }
    }
}
