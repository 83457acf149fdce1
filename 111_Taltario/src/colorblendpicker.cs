/*
 * Edits a gradient of up to 20 color stops, shown as a horizontal band between a top strip of
 * arrow markers and a bottom percentage ruler. Stops 0 and count-1 are fixed squares at the band's
 * ends, while interior stops sit at positions[i], a 0..1 fraction of the span between those
 * squares. MouseDown on an arrow sets trackMode, and MouseMove drags that stop, swapping it with
 * any neighbour it passes. MouseUp ends the drag or, without one, nudges the nearest stop a pixel
 * or opens a ColorDialog for a clicked swatch. Edits raise ColorChanged or PositionChanged.
 */
using Taltario.My.Resources;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Taltario
{
	public class ColorBlendPicker : Control
    {
        public event EventHandler ColorChanged;

        public event EventHandler PositionChanged;

        /// <summary>
        /// Number of stops in use, where values outside 1 to 20 are ignored and the old count
        /// stays. A valid value repaints but does not touch colors or positions, so stops beyond
        /// the old count reappear with whatever they last held.
        /// </summary>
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

        /// <summary>
        /// Index of the stop last clicked, nudged or dragged, which is 0 until the first such
        /// action.
        /// </summary>
        public int LeP1
        {
            get
            {
                return this.p1;
            }
        }

        /// <summary>
        /// During a drag, the index of the neighbour just swapped with the dragged stop. It is
        /// reset to -1 at the start of every mouse move, so it only lasts until the next one.
        /// </summary>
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
            // -1 marks that no stop is being dragged.
            this.trackMode = -1;
            this.dlg = new ColorDialog();
            this.InitializeComponent();
            // Double buffering avoids flicker during drags, and ResizeRedraw repaints the whole
            // control whenever its size changes.
            base.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            int slot = 0;
            // Fills all 20 slots with alternating white and light gray, not just the first count,
            // so every slot starts with a color, including ones beyond count that W can later
            // enable. Positions stay at the array default of 0.
            do
            {
                this.colors[slot] = (slot % 2 == 0) ? Color.White : Color.LightGray;
                slot = checked(slot + 1);
            }
            while (slot <= 19);
            this.arrow = Resources.mark;
            // Replaces every fully opaque pure red pixel of the arrow bitmap with the system
            // control color, so those pixels match the control's background when the arrow is
            // drawn.
            checked
            {
                int lastX = this.arrow.Width - 1;
                for (int i = 0; i <= lastX; i++)
                {
                    int lastY = this.arrow.Height - 1;
                    for (int j = 0; j <= lastY; j++)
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
        /// Stores the color with alpha forced to 255 and the position as given, with no range check
        /// on the position and no ordering against other stops. An index outside 0 to 19 is
        /// ignored. Nothing repaints here, so the change shows at the next paint.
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
        /// Returns the stored color made opaque, or White for an index outside 0 to 19. Indexes
        /// past count still return their slot.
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
        /// Returns the stored fraction, or 0 for an index outside 0 to 19.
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

        /// <summary>
        /// panel1 is a bordered, initially hidden box holding lblPosition, which the mouse handlers
        /// show beside the pointer with the dragged stop's percentage.
        /// </summary>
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
                float arrowHeight = (float)this.arrow.Height;
                float arrowWidth = (float)this.arrow.Width;
                // The top arrowHeight rows hold the arrows, the next bandHeight rows the color
                // band, and the bottom arrowHeight rows the ruler. With the default 52-pixel
                // height and, say, a 10-pixel arrow, bandHeight is 32.
                float bandHeight = (float)clientRectangle.Height - 2f * arrowHeight;
                checked
                {
                    graphics.FillRectangle(Brushes.White, (float)clientRectangle.X, arrowHeight + bandHeight, (float)(clientRectangle.Width - 1), bandHeight);
                    SolidBrush solidBrush = new SolidBrush(Color.White);
                    solidBrush.Color = this.colors[0];
                    // The end squares are bandHeight wide, so stops 0 and count-1 always show at
                    // the band's ends whatever their positions hold.
                    graphics.FillRectangle(solidBrush, (float)clientRectangle.X, arrowHeight, bandHeight, bandHeight);
                    solidBrush.Color = this.colors[this.count - 1];
                    graphics.FillRectangle(solidBrush, (float)clientRectangle.Right - bandHeight, arrowHeight, bandHeight, bandHeight);
                    Pen pen = new Pen(Color.FromArgb(127, 157, 185));
                    graphics.DrawString("0", this.font6, Brushes.Black, (float)(clientRectangle.X + 1), (float)clientRectangle.Bottom - arrowHeight + 1f);
                    graphics.DrawString("100", this.font6, Brushes.Black, (float)(clientRectangle.Right - 20), (float)clientRectangle.Bottom - arrowHeight + 1f);
                    // Draws 21 ticks, numbered 0 to 20, spaced at a twentieth of the span between
                    // the end squares so each marks 5 percent. Odd ticks are a quarter of the
                    // ruler high, even ticks half, and tick 10 full height with a 50 label.
                    int tick = 0;
                    float tickX;
                    do
                    {
                        // Uses the same mapping as stop positions: x = X + bandHeight + tick/20 *
                        // (Width - 2*bandHeight). With Width 392 and bandHeight 32 the span is
                        // 328, so tick 10 lands at 32 + 164 = 196.
                        tickX = (float)clientRectangle.X + bandHeight + (float)tick * ((float)clientRectangle.Width - 2f * bandHeight) / 20f;
                        if (tick % 2 == 0)
                        {
                            if (tick == 10)
                            {
                                graphics.DrawLine(Pens.Black, tickX, (float)clientRectangle.Bottom - arrowHeight, tickX, (float)clientRectangle.Bottom);
                                graphics.DrawString("50", this.font6, Brushes.Black, tickX + 1f, (float)clientRectangle.Bottom - arrowHeight + 1f);
                            }
                            else
                            {
                                graphics.DrawLine(Pens.Black, tickX, (float)clientRectangle.Bottom - arrowHeight / 2f, tickX, (float)clientRectangle.Bottom);
                            }
                        }
                        else
                        {
                            graphics.DrawLine(Pens.Black, tickX, (float)clientRectangle.Bottom - arrowHeight / 4f, tickX, (float)clientRectangle.Bottom);
                        }
                        tick++;
                    }
                    while (tick <= ColorBlendPicker.MAX_COUNT);
                    // Only interior stops 1 to count-2 are drawn here. Each is a 10-pixel strip
                    // centred on its position, with the arrow above it and an orange-red line
                    // through the ruler.
                    int lastInterior = this.count - 1 - 1;
                    for (int i = 1; i <= lastInterior; i++)
                    {
                        float stopX = (float)clientRectangle.X + bandHeight + ((float)clientRectangle.Width - 2f * bandHeight) * this.positions[i];
                        solidBrush.Color = this.colors[i];
                        graphics.FillRectangle(solidBrush, stopX - 5f, arrowHeight, 10f, bandHeight);
                        if (i > 0 && i < this.count - 1)
                        {
                            graphics.DrawImage(this.arrow, stopX - arrowWidth / 2f, (float)clientRectangle.Y, arrowWidth, arrowHeight);
                            graphics.DrawLine(Pens.OrangeRed, stopX, (float)clientRectangle.Bottom - arrowHeight, stopX, (float)clientRectangle.Bottom);
                        }
                    }
                    // The first outline frames the band, and the second frames band and ruler
                    // together.
                    graphics.DrawRectangle(pen, (float)clientRectangle.X, arrowHeight, (float)(clientRectangle.Width - 1), bandHeight);
                    graphics.DrawRectangle(pen, (float)clientRectangle.X, arrowHeight, (float)(clientRectangle.Width - 1), (float)clientRectangle.Height - arrowHeight - 1f);
                    pen.Dispose();
                    solidBrush.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Any exception while painting is shown in a message box instead of escaping the
                // paint handler.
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
        /// Used by MouseUp to pick the interior stop to nudge. Only points in the arrow strip or
        /// ruler count, and elsewhere it returns -1. With 2 stops there is no interior stop, so the
        /// result is -1, and with 3 the only candidate is 1.
        /// </summary>
        private int GetNearest(int eX, int eY)
        {
            checked
            {
                Rectangle clientRectangle = base.ClientRectangle;
                float arrowHeight = (float)this.arrow.Height;
                int result;
                try
                {
                    if ((float)eY < arrowHeight || (float)eY > (float)clientRectangle.Bottom - arrowHeight)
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
                        float bandHeight = (float)clientRectangle.Height - 2f * arrowHeight;
                        // Linear scan for the smallest horizontal distance. The best distance is
                        // kept rounded to whole pixels, and a later stop replaces the current pick
                        // only when strictly closer than that rounded value.
                        int nearest = -1;
                        int bestDistance = 1000000;
                        int lastInterior = this.count - 1 - 1;
                        for (int i = 1; i <= lastInterior; i++)
                        {
                            float stopX = (float)clientRectangle.X + bandHeight + ((float)clientRectangle.Width - 2f * bandHeight) * this.positions[i];
                            if (Math.Abs(stopX - (float)eX) < (float)bestDistance)
                            {
                                nearest = i;
                                bestDistance = (int)Math.Round((double)Math.Abs(stopX - (float)eX));
                            }
                        }
                        result = nearest;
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
        /// Hit test for the arrow strip or ruler, returning the first interior stop whose x lies
        /// within half the arrow width of the pointer, else -1. With a 10-pixel-wide arrow and a
        /// stop at x 196, pointer x from 191 to 201 hits.
        /// </summary>
        private int GetIndex(int eX, int eY)
        {
            checked
            {
                Rectangle clientRectangle = base.ClientRectangle;
                float arrowHeight = (float)this.arrow.Height;
                float arrowWidth = (float)this.arrow.Width;
                int result;
                try
                {
                    if ((float)eY < arrowHeight || (float)eY > (float)clientRectangle.Bottom - arrowHeight)
                    {
                        float bandHeight = (float)clientRectangle.Height - 2f * arrowHeight;
                        int lastInterior = this.count - 1 - 1;
                        for (int i = 1; i <= lastInterior; i++)
                        {
                            float stopX = (float)clientRectangle.X + bandHeight + ((float)clientRectangle.Width - 2f * bandHeight) * this.positions[i];
                            if ((float)eX >= stopX - arrowWidth / 2f && (float)eX <= stopX + arrowWidth / 2f)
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
        /// Runs after every click. With trackMode -1 no drag is active, so the click is handled
        /// here, and the tail of the method always ends any drag.
        /// </summary>
        private void ColorBlendPicker_MouseUp(object sender, MouseEventArgs e)
        {
            Rectangle clientRectangle = base.ClientRectangle;
            float arrowHeight = (float)this.arrow.Height;
            checked
            {
                if (this.trackMode == -1)
                {
                    // A click in the arrow strip or ruler, with no drag active, nudges the nearest
                    // interior stop one pixel toward the pointer.
                    if ((float)e.Y < arrowHeight || (float)e.Y > (float)clientRectangle.Bottom - arrowHeight)
                    {
                        int nearest = this.GetNearest(e.X, e.Y);
                        if (nearest != -1)
                        {
                            this.p1 = nearest;
                            float bandHeight = (float)clientRectangle.Height - 2f * arrowHeight;
                            float stopX = (float)clientRectangle.X + bandHeight + ((float)clientRectangle.Width - 2f * bandHeight) * this.positions[this.p1];
                            float newPosition = this.positions[this.p1];
                            if ((float)e.X > stopX)
                            {
                                // Inverse of the x mapping used in OnPaint. With bandHeight 32 and
                                // span 328, a stop at x 196 moves to (197 - 32) / 328, about
                                // 0.503.
                                newPosition = (stopX + 1f - (float)clientRectangle.X - bandHeight) / ((float)clientRectangle.Width - 2f * bandHeight);
                            }
                            else
                            {
                                newPosition = (stopX - 1f - (float)clientRectangle.X - bandHeight) / ((float)clientRectangle.Width - 2f * bandHeight);
                            }
                            if (this.positions[this.p1] == newPosition)
                            {
                                // Returning here skips the reset at the end of the method;
                                // trackMode is already -1 on this path.
                                return;
                            }
                            this.positions[this.p1] = newPosition;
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
                        // A click inside the band picks a swatch. The left square is stop 0 and
                        // the right square stop count-1. Otherwise it picks an interior stop whose
                        // 10-pixel strip from OnPaint contains the pointer.
                        float bandHeight = (float)clientRectangle.Height - 2f * arrowHeight;
                        int clickedStop = -1;
                        if ((float)e.X >= (float)clientRectangle.X && (float)e.X <= (float)clientRectangle.X + bandHeight)
                        {
                            clickedStop = 0;
                        }
                        else if ((float)e.X >= (float)(clientRectangle.Right - (int)Math.Round(bandHeight)) && (float)e.X <= (float)clientRectangle.Right)
                        {
                            clickedStop = this.count - 1;
                        }
                        else
                        {
                            int lastInterior = this.count - 1 - 1;
                            for (int i = 1; i <= lastInterior; i++)
                            {
                                float stopX = (float)clientRectangle.X + bandHeight + ((float)clientRectangle.Width - 2f * bandHeight) * this.positions[i];
                                if ((float)e.X >= stopX - 5f && (float)e.X <= stopX + 5f)
                                {
                                    clickedStop = i;
                                    break;
                                }
                            }
                        }
                        if (clickedStop >= 0 && clickedStop < this.count)
                        {
                            this.p1 = clickedStop;
                            // The dialog opens with the stop's current color, and only OK stores
                            // the choice, repaints and raises ColorChanged.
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
                                Exception error = ex;
                                Interaction.MsgBox(error.ToString(), MsgBoxStyle.OkOnly, null);
                                ProjectData.ClearProjectError();
                            }
                        }
                    }
                }
                // Ends any drag started in MouseDown, releases the mouse capture taken there and
                // hides the percentage box.
                this.trackMode = -1;
                base.Capture = false;
                this.panel1.Visible = false;
            }
        }

        /// <summary>
        /// With no drag active, this only sets the cursor to a hand over an arrow. During a drag of
        /// an interior stop, with the pointer inside the control's width, it maps the pointer back
        /// to a fraction clamped to 0..1.
        /// </summary>
        private void ColorBlendPicker_MouseMove(object sender, MouseEventArgs e)
        {
            Rectangle clientRectangle = base.ClientRectangle;
            float arrowHeight = (float)this.arrow.Height;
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
                    float bandHeight = (float)clientRectangle.Height - 2f * arrowHeight;
                    // With bandHeight 32 and span 328, e.X 114 gives (114 - 32) / 328 = 0.25.
                    float newPosition = Math.Min(1f, Math.Max(0f, ((float)(e.X - clientRectangle.X) - bandHeight) / ((float)clientRectangle.Width - 2f * bandHeight)));
                    // Passing the left neighbour, if that neighbour is interior, swaps the two
                    // colors. The old slot takes the neighbour's position and color, while the
                    // dragged color moves to index p1 - 1, gets the new position below, and
                    // trackMode follows it. p2 records the displaced stop, and only one swap
                    // happens per move event.
                    if (this.p1 > 1 && newPosition < this.positions[this.p1 - 1])
                    {
                        Color leftColor = this.colors[this.p1 - 1];
                        this.colors[this.p1 - 1] = this.colors[this.p1];
                        this.colors[this.p1] = leftColor;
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
                    else if (this.p1 < this.count - 2 && newPosition > this.positions[this.p1 + 1])
                    {
                        Color rightColor = this.colors[this.p1 + 1];
                        this.colors[this.p1 + 1] = this.colors[this.p1];
                        this.colors[this.p1] = rightColor;
                        this.positions[this.p1] = this.positions[this.p1 + 1];
                        this.trackMode++;
                        this.p1++;
                        this.p2 = this.p1 - 1;
                        EventHandler colorChangedEvent = this.ColorChanged;
                        if (colorChangedEvent != null)
                        {
                            colorChangedEvent(this, new EventArgs());
                        }
                    }
                    // Updates only when the position changed. Refresh paints at once instead of
                    // waiting like Invalidate, so the stop tracks the pointer.
                    if (this.positions[this.p1] != newPosition)
                    {
                        this.positions[this.p1] = newPosition;
                        this.lblPosition.Text = ((int)Math.Round((double)(newPosition * 100f))).ToString();
                        // Puts the percentage box 16 pixels right of the pointer, or to its left
                        // once the stop passes 0.9, keeping it toward the control's interior near
                        // the right end.
                        this.panel1.Location = new Point((newPosition > 0.9f) ? (e.X - this.panel1.Width - 16) : (e.X + 16), base.ClientRectangle.Y);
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

        /// <summary>
        /// Starts a drag when the press hits an interior stop's arrow. Capturing the mouse keeps
        /// move and up events coming to this control even if the pointer leaves it, and the box
        /// shows the stop's percentage.
        /// </summary>
        private void ColorBlendPicker_MouseDown(object sender, MouseEventArgs e)
        {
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

        /// <summary>
        /// Capacity of the colors and positions arrays and upper bound for W.
        /// </summary>
        private const int MAX_COUNT = 20;

        private Container components = null;

        /// <summary>
        /// Fractions 0..1 of the span between the end squares. Only interior entries affect drawing
        /// and hit testing, and the field is public so callers can change it directly.
        /// </summary>
        public float[] positions;

        private int count;

        private int p1;

        private int p2;

        /// <summary>
        /// Stop colors by index, where indexes 0 and count-1 fill the end squares.
        /// </summary>
        private Color[] colors;

        private Bitmap arrow;

        private Font font6;

        /// <summary>
        /// -1 when idle, otherwise the index of the stop being dragged. MouseMove updates it when
        /// the stop swaps past a neighbour.
        /// </summary>
        private int trackMode;

        private Panel panel1;

        private Label lblPosition;

        private ColorDialog dlg;
    }
}
