using Taltario.My.Resources;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Taltario
{
	/// <summary>
	/// Gradient-stop strip: stop 0 and stop count-1 are fixed end swatches, and stops 1..count-2
	/// are draggable markers whose positions run from 0 to 1.
	/// </summary>
	public class ColorBlendPicker : Control
    {
        public event EventHandler ColorChanged;

        public event EventHandler PositionChanged;

        [DefaultValue(10)]
        public int W
        {
            get
            {
                return this.count;
            }
            set
            {
                if (value > 0 && value <= ColorBlendPicker.MAX_COUNT)
                {
                    this.count = value;
                    base.Invalidate();
                }
            }
        }

        public int LeP1
        {
            get
            {
                return this.p1;
            }
        }

        public int LEP2
        {
            get
            {
                return this.p2;
            }
        }

        public ColorBlendPicker()
        {
            // Starts with 10 stops, matching the DefaultValue attribute.
            this.count = 10;
            this.p2 = -1;
            this.colors = new Color[ColorBlendPicker.MAX_COUNT];
            this.positions = new float[ColorBlendPicker.MAX_COUNT];
            this.font6 = new Font("Microsoft Sans Serif", 6.75f);
            this.trackMode = -1;
            this.dlg = new ColorDialog();
            this.InitializeComponent();
            base.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            int num = 0;
            do
            {
                // Alternating placeholder colours so neighbouring stops can be told apart before
                // SetColor is called; this fills all 20 slots.
                this.colors[num] = (num % 2 == 0) ? Color.White : Color.LightGray;
                num = checked(num + 1);
            }
            while (num <= 19);
            this.arrow = Resources.mark;
            checked
            {
                // Opaque pure-red pixels in the marker bitmap work as a key colour and are
                // replaced with the control background colour.
                int num2 = this.arrow.Width - 1;
                for (int i = 0; i <= num2; i++)
                {
                    int num3 = this.arrow.Height - 1;
                    for (int j = 0; j <= num3; j++)
                    {
                        Color pixel = this.arrow.GetPixel(i, j);
                        if (pixel.R == 255 && pixel.G == 0 && pixel.B == 0 && pixel.A == 255)
                        {
                            this.arrow.SetPixel(i, j, SystemColors.Control);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Alpha is forced to 255, so the stops are always opaque. An out-of-range index is
        /// ignored.
        /// </summary>
        public void SetColor(int index, Color color, float position)
        {
            if (index >= 0 && index < ColorBlendPicker.MAX_COUNT)
            {
                this.colors[index] = Color.FromArgb(255, color);
                this.positions[index] = position;
            }
        }

        /// <summary>
        /// An out-of-range index gives White instead of throwing.
        /// </summary>
        public Color GetColor(int index)
        {
            checked
            {
                Color result;
                if (index >= 0 && index < ColorBlendPicker.MAX_COUNT)
                {
                    result = Color.FromArgb(255, this.colors[index]);
                }
                else
                {
                    result = Color.White;
                }
                return result;
            }
        }

        /// <summary>
        /// An out-of-range index gives 0 instead of throwing.
        /// </summary>
        public float GetPosition(int index)
        {
            checked
            {
                float result;
                if (index >= 0 && index < ColorBlendPicker.MAX_COUNT)
                {
                    result = this.positions[index];
                }
                else
                {
                    result = 0f;
                }
                return result;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.arrow != null)
                {
                    this.arrow.Dispose();
                }
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblPosition = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            base.SuspendLayout();
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lblPosition);
            this.panel1.Location = new System.Drawing.Point(64, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(28, 20);
            this.panel1.TabIndex = 0;
            this.panel1.Visible = false;
            this.lblPosition.AutoSize = true;
            this.lblPosition.Location = new System.Drawing.Point(3, 3);
            this.lblPosition.Name = "lblPosition";
            this.lblPosition.Size = new System.Drawing.Size(20, 13);
            this.lblPosition.TabIndex = 0;
            this.lblPosition.Text = "0.00";
            base.Controls.Add(this.panel1);
            this.Name = "ColorBlendPicker";
            this.Size = new System.Drawing.Size(392, 52);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ColorBlendPicker_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ColorBlendPicker_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ColorBlendPicker_MouseUp);
            this.SizeChanged += new System.EventHandler(this.ColorBlendPicker_SizeChanged);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            base.ResumeLayout(false);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            try
            {
                Graphics graphics = pe.Graphics;
                Rectangle clientRectangle = base.ClientRectangle;
                // Layout is built from the marker bitmap: a marker row of arrow height at the top
                // and a ruler row of the same height at the bottom. The swatch band between them
                // has height h = Height - 2*arrowHeight, and each end swatch is h wide and square.
                // For example, Height 52 with a 16-pixel arrow gives h = 20.
                float num = (float)this.arrow.Height;
                float num2 = (float)this.arrow.Width;
                float num3 = (float)clientRectangle.Height - 2f * num;
                checked
                {
                    graphics.FillRectangle(Brushes.White, (float)clientRectangle.X, num + num3, (float)(clientRectangle.Width - 1), num3);
                    SolidBrush solidBrush = new SolidBrush(Color.White);
                    solidBrush.Color = this.colors[0];
                    graphics.FillRectangle(solidBrush, (float)clientRectangle.X, num, num3, num3);
                    solidBrush.Color = this.colors[this.count - 1];
                    graphics.FillRectangle(solidBrush, (float)clientRectangle.Right - num3, num, num3, num3);
                    Pen pen = new Pen(Color.FromArgb(127, 157, 185));
                    graphics.DrawString("0", this.font6, Brushes.Black, (float)(clientRectangle.X + 1), (float)clientRectangle.Bottom - num + 1f);
                    graphics.DrawString("100", this.font6, Brushes.Black, (float)(clientRectangle.Right - 20), (float)clientRectangle.Bottom - num + 1f);
                    int num4 = 0;
                    float num5;
                    do
                    {
                        // Ruler ticks over the inner span [X+h, Right-h], in 20 steps of 5
                        // percent. Tick 10 is the long labelled 50 mark; even ticks are half
                        // height and odd ticks are quarter height.
                        num5 = (float)clientRectangle.X + num3 + (float)num4 * ((float)clientRectangle.Width - 2f * num3) / 20f;
                        if (num4 % 2 == 0)
                        {
                            if (num4 == 10)
                            {
                                graphics.DrawLine(Pens.Black, num5, (float)clientRectangle.Bottom - num, num5, (float)clientRectangle.Bottom);
                                graphics.DrawString("50", this.font6, Brushes.Black, num5 + 1f, (float)clientRectangle.Bottom - num + 1f);
                            }
                            else
                            {
                                graphics.DrawLine(Pens.Black, num5, (float)clientRectangle.Bottom - num / 2f, num5, (float)clientRectangle.Bottom);
                            }
                        }
                        else
                        {
                            graphics.DrawLine(Pens.Black, num5, (float)clientRectangle.Bottom - num / 4f, num5, (float)clientRectangle.Bottom);
                        }
                        num4++;
                    }
                    while (num4 <= ColorBlendPicker.MAX_COUNT);
                    int num6 = this.count - 1 - 1;
                    for (int i = 1; i <= num6; i++)
                    {
                        // Maps a 0..1 position onto the inner span: x = X + h + (Width - 2h) *
                        // pos. The hit tests and the mouse handlers use the same formula, so
                        // changes here must be made there too.
                        float num7 = (float)clientRectangle.X + num3 + ((float)clientRectangle.Width - 2f * num3) * this.positions[i];
                        solidBrush.Color = this.colors[i];
                        graphics.FillRectangle(solidBrush, num7 - 5f, num, 10f, num3);
                        if (i > 0 && i < this.count - 1)
                        {
                            // The end stops get no marker, so they can be picked for recolouring
                            // but never dragged.
                            graphics.DrawImage(this.arrow, num7 - num2 / 2f, (float)clientRectangle.Y, num2, num);
                            graphics.DrawLine(Pens.OrangeRed, num7, (float)clientRectangle.Bottom - num, num7, (float)clientRectangle.Bottom);
                        }
                    }
                    graphics.DrawRectangle(pen, (float)clientRectangle.X, num, (float)(clientRectangle.Width - 1), num3);
                    graphics.DrawRectangle(pen, (float)clientRectangle.X, num, (float)(clientRectangle.Width - 1), (float)clientRectangle.Height - num - 1f);
                    pen.Dispose();
                    solidBrush.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Paint errors are shown in a message box instead of propagating. A failure
                // repeats on every repaint.
                ProjectData.SetProjectError(ex);
                Exception e = ex;
                Interaction.MsgBox(e, MsgBoxStyle.OkOnly, null);
                ProjectData.ClearProjectError();
            }
        }

        private void ColorBlendPicker_SizeChanged(object sender, EventArgs e)
        {
            base.Invalidate();
        }

        /// <summary>
        /// Index of the interior stop whose x is closest to eX, when the pointer is in the marker
        /// or ruler row. Returns -1 when there are only two stops and also outside those rows. With
        /// three stops it returns 1 without measuring.
        /// </summary>
        private int GetNearest(int eX, int eY)
        {
            checked
            {
                Rectangle clientRectangle = base.ClientRectangle;
                float num = (float)this.arrow.Height;
                int result;
                try
                {
                    if ((float)eY < num || (float)eY > (float)clientRectangle.Bottom - num)
                    {
                        int count = this.count;
                        if (count == 2)
                        {
                            result = -1;
                            return result;
                        }
                        if (count == 3)
                        {
                            result = 1;
                            return result;
                        }
                        float num3 = (float)clientRectangle.Height - 2f * num;
                        int num4 = -1;
                        int num5 = 1000000;
                        int num6 = this.count - 1 - 1;
                        for (int i = 1; i <= num6; i++)
                        {
                            float num7 = (float)clientRectangle.X + num3 + ((float)clientRectangle.Width - 2f * num3) * this.positions[i];
                            if (Math.Abs(num7 - (float)eX) < (float)num5)
                            {
                                num4 = i;
                                // The best distance is rounded to a whole pixel, so a later stop
                                // within 0.5 px of the best one can still win the comparison.
                                num5 = (int)Math.Round((double)Math.Abs(num7 - (float)eX));
                            }
                        }
                        result = num4;
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception e = ex;
                    Interaction.MsgBox(e, MsgBoxStyle.OkOnly, null);
                    ProjectData.ClearProjectError();
                }
                return -1;
            }
        }

        /// <summary>
        /// Index of the first interior stop whose marker, arrow-width wide, contains eX. Returns -1
        /// outside the marker and ruler rows.
        /// </summary>
        private int GetIndex(int eX, int eY)
        {
            checked
            {
                Rectangle clientRectangle = base.ClientRectangle;
                float num = (float)this.arrow.Height;
                float num2 = (float)this.arrow.Width;
                int result;
                try
                {
                    if ((float)eY < num || (float)eY > (float)clientRectangle.Bottom - num)
                    {
                        float num3 = (float)clientRectangle.Height - 2f * num;
                        int num4 = this.count - 1 - 1;
                        for (int i = 1; i <= num4; i++)
                        {
                            float num5 = (float)clientRectangle.X + num3 + ((float)clientRectangle.Width - 2f * num3) * this.positions[i];
                            if ((float)eX >= num5 - num2 / 2f && (float)eX <= num5 + num2 / 2f)
                            {
                                result = i;
                                return result;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    Exception e = ex;
                    Interaction.MsgBox(e, MsgBoxStyle.OkOnly, null);
                    ProjectData.ClearProjectError();
                }
                return -1;
            }
        }

        /// <summary>
        /// A click without a drag (trackMode -1) in a marker or ruler row nudges the nearest stop
        /// by 1 px toward the pointer. A click in the swatch band opens the colour dialog for the
        /// stop under the pointer.
        /// </summary>
        private void ColorBlendPicker_MouseUp(object sender, MouseEventArgs e)
        {
            Rectangle clientRectangle = base.ClientRectangle;
            float num = (float)this.arrow.Height;
            checked
            {
                if (this.trackMode == -1)
                {
                    if ((float)e.Y < num || (float)e.Y > (float)clientRectangle.Bottom - num)
                    {
                        int nearest = this.GetNearest(e.X, e.Y);
                        if (nearest != -1)
                        {
                            this.p1 = nearest;
                            float num2 = (float)clientRectangle.Height - 2f * num;
                            float num3 = (float)clientRectangle.X + num2 + ((float)clientRectangle.Width - 2f * num2) * this.positions[this.p1];
                            float num4 = this.positions[this.p1];
                            if ((float)e.X > num3)
                            {
                                // The nudged position is not clamped, so repeated clicks can push
                                // it a little past 0 or 1.
                                num4 = (num3 + 1f - (float)clientRectangle.X - num2) / ((float)clientRectangle.Width - 2f * num2);
                            }
                            else
                            {
                                num4 = (num3 - 1f - (float)clientRectangle.X - num2) / ((float)clientRectangle.Width - 2f * num2);
                            }
                            // Leaving early when nothing changed skips the capture and label reset
                            // below, but trackMode is already -1 on this path.
                            if (this.positions[this.p1] == num4)
                            {
                                return;
                            }
                            this.positions[this.p1] = num4;
                            base.Invalidate();
                            EventHandler positionChangedEvent = this.PositionChanged;
                            if (positionChangedEvent != null)
                            {
                                positionChangedEvent(this, new EventArgs());
                            }
                        }
                    }
                    else
                    {
                        float num5 = (float)clientRectangle.Height - 2f * num;
                        int num6 = -1;
                        // End swatches are tested first, by their square areas. Interior stops are
                        // hit within ±5 px, which matches the 10-px strip drawn for them.
                        if ((float)e.X >= (float)clientRectangle.X && (float)e.X <= (float)clientRectangle.X + num5)
                        {
                            num6 = 0;
                        }
                        else if ((float)e.X >= (float)(clientRectangle.Right - (int)Math.Round(num5)) && (float)e.X <= (float)clientRectangle.Right)
                        {
                            num6 = this.count - 1;
                        }
                        else
                        {
                            int num7 = this.count - 1 - 1;
                            for (int i = 1; i <= num7; i++)
                            {
                                float num8 = (float)clientRectangle.X + num5 + ((float)clientRectangle.Width - 2f * num5) * this.positions[i];
                                if ((float)e.X >= num8 - 5f && (float)e.X <= num8 + 5f)
                                {
                                    num6 = i;
                                    break;
                                }
                            }
                        }
                        if (num6 >= 0 && num6 < this.count)
                        {
                            this.p1 = num6;
                            this.dlg.Color = this.colors[this.p1];
                            try
                            {
                                if (this.dlg.ShowDialog() == DialogResult.OK)
                                {
                                    this.colors[this.p1] = this.dlg.Color;
                                    base.Invalidate();
                                    EventHandler colorChangedEvent = this.ColorChanged;
                                    if (colorChangedEvent != null)
                                    {
                                        colorChangedEvent(this, new EventArgs());
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ProjectData.SetProjectError(ex);
                                Exception ex2 = ex;
                                Interaction.MsgBox(ex2.ToString(), MsgBoxStyle.OkOnly, null);
                                ProjectData.ClearProjectError();
                            }
                        }
                    }
                }
                // Always ends any drag and releases capture, whichever branch ran.
                this.trackMode = -1;
                base.Capture = false;
                this.panel1.Visible = false;
            }
        }

        /// <summary>
        /// While dragging, only interior stops move. The new position is clamped to 0..1 relative
        /// to the inner span.
        /// </summary>
        private void ColorBlendPicker_MouseMove(object sender, MouseEventArgs e)
        {
            Rectangle clientRectangle = base.ClientRectangle;
            float num = (float)this.arrow.Height;
            checked
            {
                this.p2 = -1;
                if (this.trackMode == -1)
                {
                    int index = this.GetIndex(e.X, e.Y);
                    if (index == -1)
                    {
                        base.Cursor = Cursors.Default;
                    }
                    else
                    {
                        base.Cursor = Cursors.Hand;
                    }
                }
                else if (this.trackMode > 0 && this.trackMode < this.count - 1 && e.X > clientRectangle.X && e.X < clientRectangle.Right)
                {
                    this.p1 = this.trackMode;
                    float num2 = (float)clientRectangle.Height - 2f * num;
                    float num3 = Math.Min(1f, Math.Max(0f, ((float)(e.X - clientRectangle.X) - num2) / ((float)clientRectangle.Width - 2f * num2)));
                    // Crossing a neighbour swaps colours with it and makes the dragged stop follow
                    // that slot, so positions stay sorted in index order. Stop 1 cannot swap left
                    // and stop count-2 cannot swap right. The p1 > 1 test keeps the fixed end stop
                    // 0 out of the swap.
                    if (this.p1 > 1 && num3 < this.positions[this.p1 - 1])
                    {
                        Color color = this.colors[this.p1 - 1];
                        this.colors[this.p1 - 1] = this.colors[this.p1];
                        this.colors[this.p1] = color;
                        // The vacated slot takes the neighbour's position, and the neighbour index
                        // is kept in p2, which LEP2 exposes until the next mouse move.
                        this.positions[this.p1] = this.positions[this.p1 - 1];
                        this.trackMode--;
                        this.p1--;
                        this.p2 = this.p1 + 1;
                        EventHandler colorChangedEvent = this.ColorChanged;
                        if (colorChangedEvent != null)
                        {
                            colorChangedEvent(this, new EventArgs());
                        }
                    }
                    else if (this.p1 < this.count - 2 && num3 > this.positions[this.p1 + 1])
                    {
                        Color color2 = this.colors[this.p1 + 1];
                        this.colors[this.p1 + 1] = this.colors[this.p1];
                        this.colors[this.p1] = color2;
                        this.positions[this.p1] = this.positions[this.p1 + 1];
                        this.trackMode++;
                        this.p1++;
                        this.p2 = this.p1 - 1;
                        EventHandler colorChangedEvent2 = this.ColorChanged;
                        if (colorChangedEvent2 != null)
                        {
                            colorChangedEvent2(this, new EventArgs());
                        }
                    }
                    if (this.positions[this.p1] != num3)
                    {
                        this.positions[this.p1] = num3;
                        this.lblPosition.Text = ((int)Math.Round((double)(num3 * 100f))).ToString();
                        // Above 90 percent the label is placed left of the pointer so it stays
                        // inside the control.
                        this.panel1.Location = new Point((num3 > 0.9f) ? (e.X - this.panel1.Width - 16) : (e.X + 16), base.ClientRectangle.Y);
                        // Refresh repaints at once, so the marker follows the pointer while
                        // capture holds the mouse.
                        base.Refresh();
                        EventHandler positionChangedEvent = this.PositionChanged;
                        if (positionChangedEvent != null)
                        {
                            positionChangedEvent(this, new EventArgs());
                        }
                    }
                }
            }
        }

        private void ColorBlendPicker_MouseDown(object sender, MouseEventArgs e)
        {
            // trackMode keeps the index of the stop being dragged, or -1 when no drag is in
            // progress. MouseMove and MouseUp depend on it.
            this.trackMode = this.GetIndex(e.X, e.Y);
            if (this.trackMode == -1)
            {
                base.Cursor = Cursors.Default;
                this.panel1.Visible = false;
            }
            else
            {
                base.Capture = true;
                base.Cursor = Cursors.Hand;
                this.lblPosition.Text = ((int)Math.Round((double)(this.positions[this.trackMode] * 100f))).ToString();
                this.panel1.Location = new Point((this.positions[this.trackMode] > 0.9f) ? (e.X - this.panel1.Width - 16) : (e.X + 16), base.ClientRectangle.Y);
                this.panel1.Visible = true;
            }
        }

        private const int MAX_COUNT = 20;

        private Container components = null;

        /// <summary>
        /// Public and writable, so outside code can change positions without raising
        /// PositionChanged or causing a repaint.
        /// </summary>
        public float[] positions;

        private int count;

        private int p1;

        private int p2;

        private Color[] colors;

        private Bitmap arrow;

        private Font font6;

        private int trackMode;

        private Panel panel1;

        private Label lblPosition;

        private ColorDialog dlg;
    }
}
