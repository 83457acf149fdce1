/*
 * A tool strip renderer that draws arrows through the shared Ui helper, and draws check images
 * with a grayed copy for disabled items. It also lazily creates one blank image, 16 scaled units
 * on each side, that all callers share.
 */
using System.Windows.Forms;
using System.Drawing;
using ControlExtensions;

namespace ToolStripExtensions
{
    public class ToolStripRendererEx
        : ToolStripProfessionalRenderer
    {
        private static Image _ScaledEmptyImage;
        
        public static Image ScaledEmptyImage
        {
            get
            {
                if (_ScaledEmptyImage == null)
                {
                    _ScaledEmptyImage = new Bitmap(Ui.ScaleWidth(16), Ui.ScaleHeight(16));
                }
                
                return _ScaledEmptyImage;
            }
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            Rectangle rect = e.ArrowRectangle;
            // The centre of the arrow rectangle, passed to the helper as the arrow position.
            Point pt = new Point (rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
            Ui.FillArrowScaled(e.Graphics, e.ArrowColor, pt, e.Direction);
        }
        
       protected override void OnRenderItemCheck (ToolStripItemImageRenderEventArgs e)
        {
            Rectangle rect = e.ImageRectangle;
            Image image = e.Image;
            
            // With no image rectangle or no image, nothing is drawn, not even the base check
            // background.
            if (rect != Rectangle.Empty && image != null)
            {
                bool disposeImage = false;
                
                if (!e.Item.Enabled)
                {
                    // CreateDisabledImage returns a new image, which this method owns and disposes
                    // after drawing.
                    image = CreateDisabledImage(image);
                    disposeImage = true;
                }

                // The base call gets a null image so it paints only the check background. The
                // image is then drawn scaled into the image rectangle.
                base.OnRenderItemCheck(new ToolStripItemImageRenderEventArgs(e.Graphics, e.Item, null, e.ImageRectangle));
                e.Graphics.DrawImage(image,
                                     rect,
                                     new Rectangle(Point.Empty, image.Size),
                                     GraphicsUnit.Pixel);

                if (disposeImage)
                {
                    image.Dispose();
                }
            }
        }
    }
}
