/*
 * Keeps twenty colors, seeded with random opaque values at construction, and paints the first LeW
 * of them as equal-width swatches across the client area. A mouse-up maps the click's x position
 * to a swatch index using the same stride as painting. It then opens a color dialog preloaded with
 * that swatch's color and, on OK, stores the choice, repaints and raises laValuesChanged. SetColor
 * and GetColor give indexed access to all twenty slots. Errors while painting or handling a click
 * are shown in a message box instead of propagating.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;

namespace Taltario { 
// main color picker control.


    public class MonCoul : System.Windows.Forms.Control
    {
        /// <summary>
        /// Upper bound for both the colors array length and LeW, so every painted swatch index
        /// stays inside the array.
        /// </summary>
        private const int MAX_W = 20;

        private System.Random rande;


        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

        private int w;
        private int h;

        //////
        /// clicked square index
        private int cx;
        /// <summary>
        /// the y click
        /// </summary>
        private int cy;

        private System.Drawing.Color[] colors;
        private System.Windows.Forms.ColorDialog colorPickerForm;


        public event System.EventHandler laValuesChanged;


        public MonCoul()
        {
            rande = new Random();


            h = 1;

            colors = new Color[MAX_W];
            colorPickerForm = new ColorDialog();
            InitializeComponent();

            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            // Fills all twenty slots; Random.Next(255) yields 0 to 254 for each channel, with
            // alpha fixed at 255.
            for (int i = 0; i <= 19; i++)
            {
                colors[i] = Color.FromArgb(255, rande.Next(255), rande.Next(255), rande.Next(255));
            }

        }



        [DefaultValue(1)]
        public int LeW
        {
            get { return w; }
            set
            {
                // Values outside 1 to 20 are ignored without error, leaving the previous width in
                // place.
                if (value > 0 && value <= MAX_W)
                {
                    w = value; Invalidate();
                }

            }
        }

        /// <summary>
        /// Index computed by the last mouse-up, stored even when it fell outside the painted
        /// swatches.
        /// </summary>
        public int LeCX
        {
            get { return cx; }


        }

        public int LeCY
        {
            get { return cy; }
        }


        /// <summary>
        /// Out-of-range indexes are ignored, and nothing is repainted here; call RefreshColorPicker
        /// to show the change.
        /// </summary>
        public void SetColor(System.Drawing.Color color, int x)
        {
            if (x >= 0 && x < MAX_W) colors[x] = color;
        }

        public System.Drawing.Color GetColor(int x)
        {
            // Any index outside 0 to 19 yields White instead of throwing.
            if (x >= 0 && x < MAX_W) return colors[x];
            else
                return Color.White;
        }



        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();

            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Name = "MonCoul";
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ColorPicker_MouseUp);
        }



        protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
        {
            try
            {
                System.Drawing.Graphics g = pe.Graphics;
                System.Drawing.Rectangle r = this.ClientRectangle;

                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

                // For example, a 200 px width with LeW 10 gives 20 px swatches; Max keeps the
                // division defined while LeW is still zero.
                float strideW = r.Width / (float)System.Math.Max(1, w);
                float h;
                h = r.Height;




                using (SolidBrush b = new SolidBrush(Color.White))
                {
                    using (Pen p = new Pen(Color.White, 1.5f))
                    {
                        // Each swatch is filled and then outlined in white, so neighbours are
                        // separated by a visible line. While LeW is zero the loop does not run and
                        // nothing is drawn.
                        for (int c = 0; c <= w - 1; c += 1)
                        {
                            b.Color = colors[c];
                            g.FillRectangle(b, r.X + (c * strideW), r.Y, strideW, h);
                            g.DrawRectangle(p, r.X + (c * strideW), r.Y, strideW, h);
                        }
                    }
                }




            }
            catch (Exception ExceptDr)
            {
                // The Visual Basic runtime's error state is set for the duration of the message
                // box and then cleared.
                ProjectData.SetProjectError(ExceptDr);
                Exception ex = ExceptDr;
                Interaction.MsgBox(ex, MsgBoxStyle.OkOnly, null);
                ProjectData.ClearProjectError();
            }
        }

        private void ColorPicker_MouseUp(object sender, MouseEventArgs e)
        {

            try
            {

                Rectangle r = this.ClientRectangle;

                // The stride matches the one used for painting, for example 200 / 10 = 20.
                double strideW = r.Width / (double)w;

                // With a 20 px stride, a click at x 40 gives 40 / 20 = 2, which is swatch 2.
                // A click at x 10 gives 0.5, which falls in swatch 0.
                cx = (int)Math.Floor((e.X - r.X) / strideW);




                // Skips the dialog when no swatch lies under the click, for example while LeW is
                // zero.
                if (cx >= 0 && cx <= w - 1)
                {
                    this.colorPickerForm.Color = this.colors[cx];
                    if (this.colorPickerForm.ShowDialog() == DialogResult.OK)
                    {


                        colors[cx] = this.colorPickerForm.Color;

                        // Refresh repaints immediately, so the new color is already on screen when
                        // handlers run.
                        this.Refresh();

                        // Copying the delegate to a local means an unsubscribe between the null
                        // check and the call cannot leave a null to invoke.
                        EventHandler handler = laValuesChanged;
                        if (handler != null)
                        {
                            handler(this, new System.EventArgs());
                        }
                    }
                }

            }
            catch (Exception excep)
            {
                ProjectData.SetProjectError(excep);
                Exception ex = excep;
                Interaction.MsgBox(ex.ToString(), MsgBoxStyle.OkOnly, null);
                ProjectData.ClearProjectError();
            }
        }



        /// <summary>
        /// Queues a repaint, which is needed after SetColor because it does not repaint by itself.
        /// </summary>
        public void RefreshColorPicker()
        {
            this.Invalidate();
        }

    }
}
