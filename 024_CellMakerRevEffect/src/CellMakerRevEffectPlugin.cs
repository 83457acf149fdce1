/*
 * Draws a grid of cells in the primary color over a copy of the source image, as a configurable
 * Paint.NET render effect. Eight numbered properties are defined with ranges and given dialog
 * labels. OnSetRenderInfo copies them into matching fields, and Render reads those fields for each
 * rectangle that OnRender passes on. Render finds the cell that holds each pixel and decides
 * whether that cell's lines may be drawn. It then paints line, corner and center-mark pixels
 * according to the corner style.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace CellMakerRevEffect
{
    /// <summary>
    /// Registers the effect with Paint.NET and points it at PluginSupportInfo for the author,
    /// version and product details shown to users.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "CellMakerRev")]
    public class CellMakerRevEffectPlugin : PropertyBasedEffect
    {
        /// <summary>
        /// Property keys shared by the collection, the config UI and OnSetRenderInfo; the labels
        /// set in OnCreateConfigUI give each one its meaning.
        /// </summary>
        public enum PropertyNames
        {
            Amount1, Amount2, Amount3, Amount4, Amount5, Amount6, Amount7, Amount8
        }

        public static string StaticName
        {
            get
            {
                return "CellMaker Rev";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Loads the icon from a resource embedded in this assembly, located through the
                // type's namespace plus the file name; each read creates a new Bitmap.
                return new Bitmap(typeof(CellMakerRevEffectPlugin), "CellMaker.png");
            }
        }

        /// <summary>
        /// Working copies of the property values, with the same defaults as
        /// OnCreatePropertyCollection; OnSetRenderInfo overwrites them before rendering, and Render
        /// only reads them.
        /// </summary>
        int Amount1 = 12;
        int Amount2 = 12;
        int Amount3 = 0;
        bool Amount4 = false;
        bool Amount5 = true;
        bool Amount6 = true;
        int Amount7 = 0;
        int Amount8 = 0;

        public CellMakerRevEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuNames.Render, EffectFlags.Configurable)
        {
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            // Cell sizes start at 2 so each cell has interior pixels; the grid pitch in Render is
            // this value plus one, because the line itself takes a pixel.
            props.Add(new Int32Property(PropertyNames.Amount1, 12, 2, 255));
            props.Add(new Int32Property(PropertyNames.Amount2, 12, 2, 255));
            // Corner style: 0 is hard, 1 is soft and 2 is rounded, matching the label and the
            // switch in Render.
            props.Add(new Int32Property(PropertyNames.Amount3, 0, 0, 2));
            props.Add(new BooleanProperty(PropertyNames.Amount4, false));
            props.Add(new BooleanProperty(PropertyNames.Amount5, true));
            props.Add(new BooleanProperty(PropertyNames.Amount6, true));
            // Grid shift in pixels; Render applies it only when Amount6 is on.
            props.Add(new Int32Property(PropertyNames.Amount7, 0, -128, 128));
            props.Add(new Int32Property(PropertyNames.Amount8, 0, -128, 128));

            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Cell Width");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Cell Height");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Corners: Hard, Soft, Rounded");
            // Checkboxes get an empty caption, so their Description text serves as the visible
            // label.
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.Description, "Draw borders centers");
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.Description, "Draw only entire Cells");
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, string.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.Description, "Draw grid from top left of selection");
            configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, "Move Horizontaly");
            configUI.SetPropertyControlValue(PropertyNames.Amount8, ControlInfoPropertyNames.DisplayName, "Move Verticaly");

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<Int32Property>(PropertyNames.Amount3).Value;
            Amount4 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount4).Value;
            Amount5 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount5).Value;
            Amount6 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount6).Value;
            Amount7 = newToken.GetProperty<Int32Property>(PropertyNames.Amount7).Value;
            Amount8 = newToken.GetProperty<Int32Property>(PropertyNames.Amount8).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch draws nothing; otherwise each rectangle from startIndex up to
            // startIndex + length - 1 is rendered on its own.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; i++)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }

        }

        void Render(Surface dst, Surface src, Rectangle rect)
        {
            // The selection is read as a region for point tests and as a bounding box for
            // anchoring the grid; neither depends on rect, so every rectangle gets the same grid.
            PdnRegion selectedRegion = EnvironmentParameters.GetSelection(src.Bounds);
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            ColorBgra primaryColor = EnvironmentParameters.PrimaryColor;

            ColorBgra srcPixel;
            int pTop, pRight, pBottom, pLeft, pRightIn, pBottomIn, pWidth, pHeight, pWidthHalf, pHeightHalf;
            bool pEdgeTop, pEdgeLeft, isBorder, isCorner, isBorderAndCorner, wasBorder = false;

            // Starts from an exact copy of the source, so pixels that are not painted below keep
            // their original color.
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    dst[x, y] = src[x, y];
                }
            }

            // The pitch is size plus one: Amount1 = 12 puts a line every 13 pixels and leaves 12
            // interior pixels. The half values place the center marks: a size of 12 puts them at
            // pTop+7 and pTop+6, which is two pixels, while 11 gives pTop+6 twice, which is one
            // pixel.
            pWidth = Amount1 + 1;
            pHeight = Amount2 + 1;
            pWidthHalf = Amount1 / 2 + 1;
            pHeightHalf = Amount2 / 2 + 1;

            bool IsVisibleLT, IsVisibleRT, IsVisibleLB, IsVisibleRB, IsVisibleLT2, IsVisibleRT2, IsVisibleLB2, IsVisibleRB2;

            // This shift moves a grid line onto selection.Left + Amount7. Example: Left = 20,
            // Amount7 = 0 and pitch 13 give (13 - 7) % 13 = 6. Then x = 20 gives pLeft = 13 - 6 =
            // 7, and because 20 >= 7 + 13 it becomes 20, a line at the selection edge. The outer
            // modulo turns a full-pitch shift into 0.
            var pOffsetX = (pWidth - (selection.Left + Amount7) % pWidth) % pWidth;
            var pOffsetY = (pHeight - (selection.Top + Amount8) % pHeight) % pHeight;
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                // Top row of the cell that holds y; with Amount6 off, the grid is anchored at the
                // image origin and both offsets are ignored.
                pTop = y / pHeight * pHeight;
                if (Amount6)
                {
                    pTop = pTop - pOffsetY;
                    // Subtracting the offset can leave pTop a whole cell above y; stepping forward
                    // restores pTop <= y < pTop + pHeight.
                    if (y >= pTop + pHeight) pTop = pTop + pHeight;
                }
                pBottom = pTop + pHeight;
                // This is the top of the cell above, used to test whether that neighbor lies in
                // the selection.
                pBottomIn = pTop - pHeight;

                // True only on the cell's top line; pEdgeLeft likewise marks the left line, so
                // each cell draws just its top and left lines, and its neighbors supply the rest.
                pEdgeTop = y == pTop;

                for (int x = rect.Left; x < rect.Right; x++)
                {
                    // With Amount5 off, every cell counts as drawable; with it on, a cell is drawn
                    // only after the corner tests below pass.
                    isBorder = !Amount5;

                    pLeft = x / pWidth * pWidth;
                    if (Amount6)
                    {
                        pLeft = pLeft - pOffsetX;
                        if (x >= pLeft + pWidth) pLeft = pLeft + pWidth;
                    }
                    pRight = pLeft + pWidth;
                    // Left edge of the cell to the left, used in the same kind of neighbor test.
                    pRightIn = pLeft - pWidth;

                    pEdgeLeft = x == pLeft;
                    srcPixel = src[x, y];
                    // A cell is complete when all four of its corners lie in the selection, and
                    // that includes the line pixels of the next cells.
                    if (Amount5 && selectedRegion.IsVisible(pLeft, pTop))
                    {
                        IsVisibleLT = selectedRegion.IsVisible(pRight, pTop);
                        IsVisibleLB = selectedRegion.IsVisible(pLeft, pBottom);
                        IsVisibleRB = selectedRegion.IsVisible(pRight, pBottom);
                        isBorder = IsVisibleLT && IsVisibleLB && IsVisibleRB;
                        // A left-line pixel of an incomplete cell is still drawn when the cell to
                        // its left is complete, so the shared line closes that neighbor; wasBorder
                        // keeps that neighbor's result for the corner test below.
                        if (!isBorder && pEdgeLeft)
                        {
                            wasBorder = selectedRegion.IsVisible(pRightIn, pTop);
                            IsVisibleRT = selectedRegion.IsVisible(pRightIn, pBottom);
                            isBorder = wasBorder && IsVisibleRT && IsVisibleLB;
                        }
                        // The same rule for the top line, checked against the cell above; the
                        // pixel where the two lines cross is also drawn when the diagonal
                        // upper-left cell is complete.
                        if (!isBorder && pEdgeTop)
                        {
                            IsVisibleLT2 = selectedRegion.IsVisible(pLeft, pBottomIn);
                            IsVisibleRT2 = selectedRegion.IsVisible(pRight, pBottomIn);
                            isBorder = IsVisibleLT && IsVisibleLT2 && IsVisibleRT2;
                            if (!isBorder && pEdgeLeft)
                            {
                                IsVisibleRB2 = selectedRegion.IsVisible(pRightIn, pBottomIn);
                                isBorder = wasBorder && IsVisibleLT2 && IsVisibleRB2;
                            }
                        }
                    }
                    if (isBorder)
                    {
                        switch (Amount3)
                        {
                            // Hard corners: every line pixel, including the pixel where the two
                            // lines cross.
                            case 0: if (pEdgeLeft || pEdgeTop) { srcPixel = primaryColor; } break;
                            // Soft corners: the XOR skips the crossing pixel itself.
                            case 1: if (pEdgeLeft ^ pEdgeTop) { srcPixel = primaryColor; } break;
                            // Rounded corners: line pixels within one pixel of a crossing are
                            // skipped, and the diagonal pixel just inside each of the cell's four
                            // corners is painted instead, e.g. (pLeft + 1, pTop + 1).
                            case 2:
                                if (pEdgeLeft)
                                {
                                    if (Math.Abs(y - pTop) > 1 && Math.Abs(y - pBottom) > 1)
                                        srcPixel = primaryColor;
                                }
                                else if (pEdgeTop)
                                {
                                    if (Math.Abs(x - pLeft) > 1 && Math.Abs(x - pRight) > 1)
                                        srcPixel = primaryColor;
                                }
                                else if (y - pTop == 1 || pBottom - y == 1)
                                {
                                    if (x - pLeft == 1 || pRight - x == 1)
                                        srcPixel = primaryColor;
                                }
                                break;
                        }
                        // Center marks on the interior pixels next to each of the four lines, at
                        // the midpoints derived from pWidthHalf and pHeightHalf.
                        if (Amount4 && !pEdgeLeft && !pEdgeTop)
                        {
                            if ((y == pTop + pHeightHalf || y == pBottom - pHeightHalf) && (x == pLeft + 1 || x == pRight - 1) || (x == pLeft + pWidthHalf || x == pRight - pWidthHalf) && (y == pTop + 1 || y == pBottom - 1))
                            { srcPixel = primaryColor; }
                        }
                    }
                    // Every pixel in rect is written here, either painted or copied from the
                    // source.
                    dst[x, y] = srcPixel;
                }
            }
        }

    }
}
