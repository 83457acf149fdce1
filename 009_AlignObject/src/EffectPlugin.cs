using PaintDotNet;
using PaintDotNet.Effects;
using System;
using System.Drawing;
using System.Timers;
using System.Windows.Forms;

namespace Align_Object
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Align Object")]
    public class EffectPlugin : Effect
    {
        public static string StaticName
        {
            get
            {
                return "Align Object";
            }
        }

        public static Bitmap StaticImage
        {
            get
            {
                return Align_Object.Properties.Resources.Align_ObjectIcon;
            }
        }

        public static string StaticSubMenuName
        {
            get
            {
                return "Object";
            }
        }

        /// <summary>
        /// These are the object bounds and target position shared between OnSetRenderInfo and
        /// Render. fp1 to fp4 mark which edges were found.
        /// </summary>
        int x1, y1, x2, y2, xPos, yPos;
        bool fp1, fp2, fp3, fp4;
        bool scan = true; // Ran it scan the image
        bool fTime = true; // Only scan it once

        public EffectPlugin()
            : base(StaticName, StaticImage, StaticSubMenuName, EffectFlags.Configurable)
        {
        }

        public override EffectConfigDialog CreateConfigDialog()
        {
            return new Align_ObjectConfigDialog();
        }

        /// <summary>
        /// Busy-waits until a one-shot timer fires, blocking the calling thread for Time_delay
        /// milliseconds.
        /// </summary>
        private static void delay(int Time_delay)
        {
            int i = 0;
            System.Timers.Timer timer = new System.Timers.Timer();
            timer.Interval = Time_delay;
            timer.AutoReset = false; // Stops it from repeating
            timer.Elapsed += (s, args) => i = 1;
            timer.Start();
            while (i == 0) { };
        }

        protected override void OnSetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            Align_ObjectConfigToken token = (Align_ObjectConfigToken)parameters;
            int btnClick = token.btnClick;
            bool chkBoxTest = token.chkBoxTest;
            // The region is used for per-pixel membership tests, and its integer bounds limit the
            // scan loops.
            PdnRegion selectionRegion = base.EnvironmentParameters.GetSelection(srcArgs.Bounds);

            // Get the current selection's dimensions
            Rectangle rs = base.EnvironmentParameters.GetSelection(srcArgs.Bounds).GetBoundsInt();
            Surface surface_src = srcArgs.Surface;
            Surface surface_dst = dstArgs.Surface;
            int top = rs.Top;
            int bottom = rs.Bottom;
            int left = rs.Left;
            int right = rs.Right;
            // Half sizes are relative to the selection's own origin, so they are added to left and
            // top when positioning.
            int middleWidth  = rs.Width  / 2;
            int middleHeight = rs.Height / 2;
            
            // The scan runs only on the first call. After that, fTime stays false and the bounds
            // found here (x1, y1, x2, y2) are reused while the dialog options change. The
            // selection is assumed not to change in the meantime.
            if (fTime && scan)
            {
                // Top of Selection/CANVAS
                for (int y = top; y < bottom; y++)
                {
                    // Reaching the last row without a hit counts as empty, so that row itself is
                    // never checked. The warning is shown through the active form's Invoke, or any
                    // open form's when none is active, because the dialog must run on the UI thread.
                    if (y == bottom - 1)
                    {
                        scan = false;
                        fTime = false;
                        Form owner = Form.ActiveForm ?? (Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null);
                        if (owner != null)
                        owner.Invoke((Action)(() => {
                            MessageBox.Show("There is no object on the canvas/selection.\nNo alignment is running.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }));
                        return;
                    }
                    else
                    { 
                        for (int x = left; x < right; x++)
                        {
                            if (IsCancelRequested) return;
                            ColorBgra c = surface_src[x, y];
                            if (c.A > 0 && selectionRegion.IsVisible(x, y))
                            { // Alpha > 0 means there's an object here
                                fp1 = true;
                                y1 = y; // This is the y coordinate for the top of the object selection
                                break;
                            }
                        }

                        if (fp1)
                        {   // stop searching only when an object pixel is found
                            break;
                        }
                    }
                }

                // Bottom of Selection/CANVAS
                for (int y = bottom - 1; y > top; y--)
                {
                    for (int x = left; x < right; x++)
                    {
                        ColorBgra c = surface_src[x, y];
                        if (c.A > 0 && selectionRegion.IsVisible(x, y))
                        { // Alpha > 0 means there's an object here
                            fp2 = true;
                            // y2 and x2 are exclusive bounds, one past the last object row or
                            // column. That lets y2 - y1 and x2 - x1 give the object height and
                            // width directly.
                            y2 = y + 1; // This is the y coordinate for the bottom of the object selection
                            break;
                        }
                    }
                    if (fp2)
                    { // stop searching only when an object pixel is found
                        break;
                    }
                }

                // From Left of Selection
                for (int x = left; x < right; x++)
                {
                    for (int y = top; y < bottom; y++)
                    {
                        ColorBgra c = surface_src[x, y];
                        if (c.A > 0 && selectionRegion.IsVisible(x, y))
                        { // Alpha > 0 means there's an object here
                            fp3 = true;
                            x1 = x; // This is the x coordinate for the left side of the object selection
                            break;
                        }
                    }
                    if (fp3)
                    {   // stop searching only when an object pixel is found
                        break;
                    }
                }

                // From Right of Selection
                for (int x = right - 1; x > left; x--)
                {
                    for (int y = top; y < bottom; y++)
                    {
                        ColorBgra c = surface_src[x, y];
                        if (c.A > 0 && selectionRegion.IsVisible(x, y))
                        { // Alpha > 0 means there's an object here
                            fp4 = true;
                            x2 = x + 1;  // This is the x coordinate for the right side of the object selection
                            break;
                        }
                    }
                    if (fp4)
                    { // stop searching only when an object pixel is found
                        break;
                    }
                }

                /* // The result of scanning the image will be stored in x1, y1, x2, y2
                   // x1 - The x coordinate for the left side of the object selection
                   // y1 - The y coordinate for the top of the object selection
                   // x2 - The x coordinate for the right side of the object selection
                   // y2 - The y coordinate for the bottom of the object selection */
                fTime = false;
                // The bounds match the selection rectangle on every side when object pixels touch
                // all four edges. This includes a full fill or a frame, so moving the object would
                // change nothing.
                if (x1 == left && y1 == top && x2 == right && y2 == bottom)
                {
                    // this means a complete filled selection
                    scan = false;
                    fTime = false;
                    Form owner = Form.ActiveForm ?? (Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null);
                    if (owner != null)
                    owner.Invoke((Action)(() => {
                        MessageBox.Show("Filled canvas/selection or framed.\nNo alignment is running.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }));
                    return;
                }
            }

            // Once either warning has cleared scan, no position is computed, and Render also
            // returns without writing anything.
            if (!scan)
                return;

            // CONTENT ALIGN
            // This where it aligns the content (not perfect)
            switch (btnClick)
            {
                case 0: // Center
                    // Centring subtracts half the object size from the selection centre. With left
                    // = 0, width 100 and an object 30 wide, xPos = 0 + 50 - 15 = 35. Integer
                    // division rounds odd sizes down by one pixel.
                    xPos = left + middleWidth  - (x2 - x1) / 2;
                    yPos = top  + middleHeight - (y2 - y1) / 2;
                    break;
                case 1: // Top Left
                    xPos = left;
                    yPos = top;
                    break;
                case 2: // Bottom Left
                    xPos = left;
                    yPos = bottom - (y2 - y1);
                    break;
                case 3: // Top Right
                    xPos = right - (x2 - x1);
                    yPos = top;
                    break;
                case 4: // Bottom Right
                    xPos = right - (x2 - x1);
                    yPos = bottom - (y2 - y1);
                    break;
                case 5:  // Left
                    xPos = left;
                    yPos = top + middleHeight - (y2 - y1) / 2;
                    break;
                case 6: // Right
                    xPos = right - (x2 - x1);
                    yPos = top + middleHeight - (y2 - y1) / 2;
                    break;
                case 7:  // Top
                    xPos = left + middleWidth - (x2 - x1) / 2;
                    yPos = top;
                    break;
                case 8: // Bottom
                    xPos = left + middleWidth - (x2 - x1) / 2;
                    yPos = bottom - (y2 - y1);
                    break;
                // yPos = y1 keeps the object's current vertical position, so only the horizontal
                // alignment changes.
                case 9:  // Left Top
                    xPos = left;
                    yPos = y1;
                    break;
                case 10:  // Middle Top
                    xPos = left + middleWidth - (x2 - x1) / 2;
                    yPos = y1;
                    break;
                case 11: // Right Top
                    xPos = right - (x2 - x1);
                    yPos = y1;
                    break;
                case 12:  // Top Bottom
                    // left + x1 - left reduces to x1, so the horizontal position stays unchanged
                    // and only the vertical one moves.
                    xPos = left + x1 - left;
                    yPos = top;
                    break;
                case 13:  // Middle Bottom
                    xPos = left + x1 - left;
                    yPos = top + middleHeight - (y2 - y1) / 2;
                    break;
                case 14:  // Bottom Bottom
                    xPos = left + x1 - left;
                    yPos = bottom - (y2 - y1);
                    break;
                // Positions equal to the found bounds leave the object where it is. Together with
                // the checkbox, this mode only makes the object's pixels opaque in place.
                case 15:
                    xPos = x1;
                    yPos = y1;
                    break;
            }
            base.OnSetRenderInfo(parameters, dstArgs, srcArgs);
        }

        /// <summary>
        /// Render may run on several threads over different rois. It only reads the fields that
        /// OnSetRenderInfo set beforehand.
        /// </summary>
        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
            if (!scan)
                return;

            Align_ObjectConfigToken token = (Align_ObjectConfigToken)parameters;
            Rectangle rect = base.EnvironmentParameters.GetSelection(srcArgs.Bounds).GetBoundsInt();
            PdnRegion selectionRegion = base.EnvironmentParameters.GetSelection(srcArgs.Bounds);

            bool chkBoxTest = token.chkBoxTest;
            int btnClick = token.btnClick;
            Surface surface_src = srcArgs.Surface;
            Surface surface_dst = dstArgs.Surface;

            for (int i = startIndex; i < startIndex + length; i++)
            {
                Rectangle rectangle = rois[i];
                int right = rectangle.Right;
                int left = rectangle.Left;
                int top = rectangle.Top;
                int bottom = rectangle.Bottom;
                ColorBgra colorTransparent = (ColorBgra)Color.Transparent;

                for (int y = top; y < bottom; y++) // Y
                {
                    for (int x = left; x < right; x++)  // X
                    {
                        // Inverse mapping: each destination pixel reads the source at an offset of
                        // (x1 - xPos, y1 - yPos). With x1 = 40 and xPos = 10, destination x = 10
                        // reads source x = 40, the object's left edge.
                        int dy = y + (y1 - yPos); // Source pixel Y
                        int dx = x + (x1 - xPos); // Source pixel X

                        // Reads are limited to the bounding box [x1, x2) by [y1, y2). Anything
                        // outside it in the destination becomes transparent, so the object's old
                        // position is cleared.
                        bool validY = scan && dy >= y1 && dy < y2;
                        bool validX = scan && dx >= x1 && dx < x2;

                        // if no object pixel (i.e. alpha == 0) then make transparent, else source
                        surface_dst[x, y] = (validX && validY && surface_src[dx, dy].A > 0 && selectionRegion.IsVisible(dx, dy)) ? surface_src[dx, dy] : colorTransparent;

                        // here we read the source pixel at this position to make it fully opaque if selected
                        ColorBgra dataToOutput = surface_src[x, y];
                        // This branch applies only to mode 15 with the checkbox set. It replaces
                        // the copied pixel with the same source pixel at full alpha.
                        if (chkBoxTest && btnClick == 15 && dataToOutput.A > 0 && validX && validY && selectionRegion.IsVisible(dx, dy))
                        {
                            dataToOutput.A = 255;
                            surface_dst[x, y] = dataToOutput;
                        }
                    }
                }
            }
        }
    }
}
