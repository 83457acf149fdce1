/*
 * Paints the primary color over evenly spaced pixel columns or rows inside the current selection,
 * and copies the other selected pixels unchanged. The public Render stores the two dialog values
 * from the config token in fields. It then passes each rectangle in its slice of rois to the
 * private Render, which reads those fields.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;

namespace PaintDotNet.Effects
{
    public partial class UserScript : PaintDotNet.Effects.Effect
    {
        /// <summary>
        /// Amount1 is the line spacing and Amount2 picks columns (1) or rows (2). Both are
        /// overwritten at the start of every public Render call.
        /// </summary>
        int Amount1, Amount2;

        override public void  Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
            TwoAmountsConfigToken parms = (TwoAmountsConfigToken)parameters;
            this.Amount1 = parms.Amount1;
            this.Amount2 = parms.Amount2;

            // Only rois[startIndex] to rois[startIndex + length - 1] are handled here, so other
            // calls can take the remaining rectangles.
            for (int i = startIndex; i < startIndex + length; i++)
            {
                Render(dstArgs.Surface, srcArgs.Surface, rois[i]);
            }
        }

        // This is the constructor
        public UserScript()
            : base("Lines", null, "Render", true)
        {
            // Initialize defaults
            this.Amount1 = 10;
            this.Amount2 = 2;
        }

        public override EffectConfigDialog CreateConfigDialog()
        { 
            TwoAmountsConfigDialog dialog = new TwoAmountsConfigDialog();

            dialog.Text = "Lines";

            dialog.Amount1Label = "Width";
            dialog.Amount1Minimum = 1;
            dialog.Amount1Maximum = 100;
            dialog.Amount1Default = 10;

            dialog.Amount2Label = "X - Y";
            dialog.Amount2Minimum = 1;
            dialog.Amount2Maximum = 2;
            dialog.Amount2Default = 2;

            return dialog;
        }

        void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Pixels outside the selection are skipped, so dst keeps its existing values there.
            PdnRegion regionSource = EnvironmentParameters.GetSelection(src.Bounds);

            ColorBgra c0 = this.EnvironmentParameters.PrimaryColor;

            // Iterate through the points in this region
            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    if (regionSource.IsVisible((float)x, (float)y))
                    {
                        ColorBgra pixel = src[x, y];

                        // The modulo uses image coordinates, so lines stay aligned across
                        // rectangles. For example, with Amount1 = 10, mode 1 paints x = 0, 10, 20
                        // and so on. Alpha is replaced as well, so a translucent primary color
                        // gives translucent lines.
                        if (Amount2 == 1)
                            if ((x % Amount1) == 0)
                            {
                                pixel.R = c0.R;
                                pixel.G = c0.G;
                                pixel.B = c0.B;
                                pixel.A = c0.A;
                            }

                        if (Amount2 == 2)
                            if ((y % Amount1) == 0)
                            {
                                pixel.R = c0.R;
                                pixel.G = c0.G;
                                pixel.B = c0.B;
                                pixel.A = c0.A;
                            }

                        dst[x, y] = pixel;
                    }
                }
            }

        }
    }
}
