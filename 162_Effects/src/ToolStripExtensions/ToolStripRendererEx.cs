#region Using Directives
using System.Windows.Forms;
using System.Drawing;
#endregion

namespace ToolStripExtensions
{
    /// <summary>
    /// Customize rendering of items in a toolstrip (e.g. let arrow drop-down images be scaled up without loss of quality. Also placeholder images for
    /// menu items. Various customizations where the ToolStripSystemRenderer does not render as the programmer might want
    /// </summary>
    public class ToolStripRendererEx : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Created lazily on first read and then shared for the life of the process, so callers
        /// must not dispose it or draw into it.
        /// </summary>
        private static Image _ScaledEmptyImage;
        public static Image ScaledEmptyImage
        {
            get
            {
                if (_ScaledEmptyImage == null)
                {
                    // Blank bitmap sized from the 16x16 logical size through the UI scaling
                    // helpers, so menu entries keep their indent at high DPI.
                    _ScaledEmptyImage = new Bitmap(ControlExtensions.Ui.ScaleWidth(16), ControlExtensions.Ui.ScaleHeight(16));
                }
                return _ScaledEmptyImage;
            }

        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            Rectangle r = e.ArrowRectangle;
            // Integer division picks the left/top pixel of an even-sized rectangle, e.g. a 10x10
            // arrow rect at (0,0) centers at (5,5).
            Point Center = new Point(r.Left + r.Width / 2, r.Top + r.Height / 2);

            ControlExtensions.Ui.FillArrowScaled(e.Graphics, e.ArrowColor, Center, e.Direction);
        }

        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
        {
            // Nothing is drawn, not even the check background, when there is no image or image
            // rectangle.
            if ((e.ImageRectangle != Rectangle.Empty) && (e.Image != null))
            {
                Image img = e.Image;
                bool disposeImage = false;
                if (!e.Item.Enabled)
                {
                    // Disabled items get a greyed copy, which is owned here and disposed after
                    // drawing.
                    img = ToolStripRenderer.CreateDisabledImage(img);
                    //because its created it needs to be disposed
                    disposeImage = true;
                }
                // Draw the background, but no image, this lets us avoid the sunken look of a checked icon.
                base.OnRenderItemCheck(new ToolStripItemImageRenderEventArgs(e.Graphics, e.Item, null, e.ImageRectangle));

                // draw the whole image into the image rect.
                e.Graphics.DrawImage(img, e.ImageRectangle, new Rectangle(Point.Empty, img.Size), GraphicsUnit.Pixel);

                if (disposeImage)
                {
                    img.Dispose();
                }
            }
        }
    }

}
