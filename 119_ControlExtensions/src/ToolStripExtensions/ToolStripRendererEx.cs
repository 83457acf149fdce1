/*
 * Professional renderer variant for tool strips and menus. Menu strips that are not drop-downs get
 * only a bottom line instead of a border, and menu items with sub-items draw their shortcut text
 * at the end opposite the item text. Labels are cut with an ellipsis at the parent's right edge,
 * and arrows are drawn through Ui.FillArrowScaled. Check images are drawn directly, and a grayed
 * copy is used when the item is disabled.
 */
using System.Windows.Forms;
using System.Drawing;
using ControlExtensions;
using System.Drawing.Design;

namespace ToolStripExtensions
{
    public class ToolStripRendererEx : ToolStripProfessionalRenderer
    {
        static Image _ScaledEmptyImage;

        /// <summary>
        /// A blank bitmap of 16 by 16 scaled pixels, created on first access and then shared by all
        /// callers.
        /// </summary>
        public static Image ScaledEmptyImage
        {
            get
            {
                if (_ScaledEmptyImage == null)
                {
                    _ScaledEmptyImage=new Bitmap(Ui.ScaleWidth(16), Ui.ScaleHeight(16));
                }
                return _ScaledEmptyImage;
            }
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            // Drop-downs keep the default border; any other strip that is not a MenuStrip gets no
            // border at all.
            if (e.ToolStrip.IsDropDown)
            {
                base.OnRenderToolStripBorder(e);
                return;
            }
            if (e.ToolStrip is MenuStrip)
            {
                e.Graphics.DrawLine(SystemPens.ControlDarkDark, e.AffectedBounds.Left, e.AffectedBounds.Bottom - 1, e.AffectedBounds.Right, e.AffectedBounds.Bottom - 1);
                return;
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            if (e.Item is ToolStripMenuItem)
            {
                ToolStripMenuItem mni = e.Item as ToolStripMenuItem;
                if (mni.HasDropDownItems)
                {
                    if (null != mni.ShortcutKeyDisplayString)
                    {
                        base.OnRenderItemText(e);   // output text first
                        // Flipping the Right flag draws the shortcut at the opposite end of the
                        // same text rectangle, for example item text on the left and shortcut on
                        // the right.
                        if ((e.TextFormat & TextFormatFlags.Right) != 0)
                        {
                            e.TextFormat &= ~TextFormatFlags.Right;
                        }
                        else
                        {
                            e.TextFormat |= TextFormatFlags.Right;
                        }

                        e.Text = mni.ShortcutKeyDisplayString;
                        base.OnRenderItemText(e);       // render text again, text rect from the first output is taken 
                        return;
                    }
                }
            }
            if (e.Item is ToolStripLabel && e.Item.GetCurrentParent() != null && e.Item.GetCurrentParent().Parent != null)
            {
                ToolStrip pnt = e.Item.GetCurrentParent();
                // Example: with a parent client right of 300, a strip Left of 20 and an item Left
                // of 200, fitToRight is 80, so a text rectangle ending at 100 is cut to end at 80.
                int fitToRight = pnt.Parent.ClientRectangle.Right - pnt.Left - e.Item.Bounds.Left;
                if (e.TextRectangle.Right > fitToRight)
                {
                    Rectangle er = e.TextRectangle;
                    er.Width = fitToRight - er.Left;
                    e.TextRectangle = er;
                    e.TextFormat |= TextFormatFlags.EndEllipsis;
                    // Centering is dropped so the cut text starts at its left edge and the
                    // ellipsis marks where it was truncated.
                    e.TextFormat &= ~TextFormatFlags.HorizontalCenter;
                }
            }
            base.OnRenderItemText(e);
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            Rectangle r = e.ArrowRectangle;
            // The arrow is centred in its rectangle, and integer division rounds the centre down.
            Point p = new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);

            Ui.FillArrowScaled(e.Graphics, e.ArrowColor, p, e.Direction);
        }

        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
        {
            Rectangle r = e.ImageRectangle;
            Image img = e.Image;

            // For an empty rectangle or a missing image nothing is drawn, not even the check
            // background.
            if (r != Rectangle.Empty && img != null)
            {
                bool disposeImage = false;
                if (e.Item.Enabled == false)
                {
                    // The grayed copy is created only for disabled items and disposed after
                    // drawing, so the caller's image is left untouched.
                    img = ToolStripRenderer.CreateDisabledImage(img);
                    disposeImage = true;
                }

                // render without an image, only to fill the background properly
                base.OnRenderItemCheck(new ToolStripItemImageRenderEventArgs(e.Graphics, e.Item, null, e.ImageRectangle));
                // The whole image is scaled into r.
                e.Graphics.DrawImage(img, r,
                                    new Rectangle(Point.Empty, img.Size), GraphicsUnit.Pixel);
                if (disposeImage)
                {
                    img.Dispose();
                }
            }
        }
    }
}
