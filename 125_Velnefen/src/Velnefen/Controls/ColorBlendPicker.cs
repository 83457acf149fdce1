using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Velnefen.Controls
{
	/// <summary>
	/// Summary description for ColorBlendPicker.
	/// </summary>
	public class ColorBlendPicker : System.Windows.Forms.Control
	{
		/// <summary>
		/// Requried designer variable.
		/// </summary>
		private Container components = null;

		/// <summary>
		/// the maximum number of arrows
		/// </summary>
		private const int MAX_COUNT = 20;

		/// <summary>
		/// the active nearest arrow
		/// </summary>
		private int p1, p2 = -1;

		/// <summary>
		/// the arrow image
		/// </summary>
		private Bitmap arrow;
		/// <summary>
		/// The colors collection
		/// </summary>
		private Color[] colors = new Color[MAX_COUNT];

		/// <summary>
		/// The positions collection
		/// </summary>
		public float[] positions = new float[MAX_COUNT];

		/// <summary>
		/// The color editing control
		/// </summary>
		private AdobeColorPicker.frmColorPicker dlg = new AdobeColorPicker.frmColorPicker(Color.Black);

		/// <summary>
		/// The standard font of six scaling points
		/// </summary>
		private Font font6 = new Font("Microsoft Sans Serif", 6.75f);

		/// <summary>
		/// A value indicating the position of active arrow
		/// </summary>
		private int trackMode = -1;

		/// <summary>
		/// The arrow movement marker
		/// </summary>
		private System.Windows.Forms.Panel panel1;

		/// <summary>
		/// The arrow position label
		/// </summary>
		private System.Windows.Forms.Label lblPosition;

		/// <summary>
		/// The color count
		/// </summary>
		private int count = 10;

		/// <summary>
		/// Color changed event
		/// </summary>
		public event EventHandler ColorChanged;

		/// <summary>
		/// Position changed event
		/// </summary>
		public event EventHandler PositionChanged;

		/// <summary>
		/// Stops 0 and count-1 are the fixed end swatches. Only the stops in between have arrows
		/// that can be dragged.
		/// </summary>
		public ColorBlendPicker()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// The designer sets up the child panel first, and only after that are tab indexes
			// reordered.
			new SortTabIndex().Sort(this);

			// Double buffering and all painting in WM_PAINT stop the strip from flickering while
			// arrows are dragged.
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

			// Unset stops alternate white and light grey so that neighbouring stops can be told
			// apart.
			for (int i = 0; i < MAX_COUNT; i++)
			{
				colors[i] = ((i % 2 == 0) ? Color.White : Color.LightGray);
			}
			arrow = MyImage.FromResource(Settings.ARROW_FILE);
			// Pure opaque red pixels in the arrow image act as a key colour. They are repainted
			// with the control background so the arrow looks shaped.
			for (int x = 0; x < arrow.Width; x++)
			{
				for (int y = 0; y < arrow.Height; y++)
				{
					Color color = arrow.GetPixel(x, y);
					if (color.R == 255 && color.G == 0 && color.B == 0 && color.A == 255)
					{
						arrow.SetPixel(x, y, SystemColors.Control);
					}
				}
			}
		}

		/// <summary>
		/// Sets the number of colors available
		/// </summary>
		[DefaultValue(10)]
		public int W
		{
			set
			{
				// Values outside 1 to MAX_COUNT are ignored without notice, and the previous count
				// is kept.
				if (value > 0 && value <= MAX_COUNT) 
				{
					count = value;
					Invalidate();
				}
			}
			get { return count; }
		}

		/// <summary>
		/// The first position
		/// </summary>
		public int P1 { get { return p1; } }

		/// <summary>
		/// The second position
		/// </summary>
		public int P2 { get { return p2; } }

		/// <summary>
		/// Set the color and position
		/// </summary>
		/// <param name="index">The color index</param>
		/// <param name="color">The new value of the color</param>
		/// <param name="position">The new color position</param>
		public void SetColor(int index, Color color, float position)
		{
			if (index >= 0 && index < MAX_COUNT) 
			{
				// Alpha is forced to 255, so every stop is opaque.
				colors[index] = Color.FromArgb(255, color);
				// Positions are expected to lie in 0 to 1 and to rise with the index. Neither rule
				// is enforced here.
				positions[index] = position;
			}
		}

		/// <summary>
		/// Sets the language
		/// </summary>
		public int Language
		{
			set
			{
				dlg.Language = value;
			}
		}

		/// <summary>
		/// Gets the color at the specified index
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public Color GetColor(int index)
		{
			if (index >= 0 && index < MAX_COUNT) 
			{
				return Color.FromArgb(255, colors[index]);
			}
			return Color.White;
		}

		/// <summary>
		/// Gets the color position at the specified index
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public float GetPosition(int index)
		{
			if (index >= 0 && index < MAX_COUNT) 
			{
				return positions[index];
			}
			return 0f;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (arrow != null) arrow.Dispose();
				if(components != null) components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblPosition = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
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
            this.Controls.Add(this.panel1);
            this.Name = "ColorBlendPicker";
            this.Size = new System.Drawing.Size(392, 52);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ColorBlendPicker_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ColorBlendPicker_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ColorBlendPicker_MouseUp);
            this.SizeChanged += new System.EventHandler(this.ColorBlendPicker_SizeChanged);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
		}
		#endregion

		#region events
		/// <summary>
		/// Repaint when the size changes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ColorBlendPicker_SizeChanged(object sender, System.EventArgs e)
		{
			Invalidate();
		}

		/// <summary>
		/// Get the index of the arrow nearest to the current mouse position
		/// </summary>
		/// <param name="eX"></param>
		/// <param name="eY"></param>
		/// <returns></returns>
		private int GetNearest(int eX, int eY)
		{
			// Geometry shared by all handlers: hW is the client height minus two arrow heights. It
			// is both the size of the end swatches and the margin on each side of the track. A
			// stop's x is rc.X + hW + (rc.Width - 2*hW) * position.
			Rectangle rc = ClientRectangle;
			float y;
			float arrowHeight = (float)arrow.Height;
			float arrowWidth = (float)arrow.Width;

			try 
			{
				// Only clicks in the arrow band at the top or the ruler band at the bottom pick a
				// stop. The colour strip in the middle does not.
				if (eY < arrowHeight || eY > rc.Bottom - arrowHeight) 
				{
					// With two stops there are no movable arrows. With three, the single middle
					// stop is always the nearest.
					if (count == 2)
					{
						return -1;
					}
					if (count == 3)
					{
						return 1;
					}

					y = 0;
					float hW = ((float)rc.Height) - 2 * arrowHeight;
					int j = -1;
					int d = 1000000;
					for (int i = 1; i < count - 1; i++) 
					{
						// For example, with width 392, hW 20 and position 0.5, the stop sits at x
						// = 20 + 352 * 0.5 = 196.
						y = rc.X + hW + ((rc.Width - (2 * hW)) * positions[i]);
						if (Math.Abs(y - eX) < d) 
						{
							j = i;
							d = (int)Math.Abs(y - eX);
						}
					}
					return j;
				}
			}
			catch (Exception ex) 
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}

			return -1;
		}

		/// <summary>
		/// Get the active arrow index
		/// </summary>
		/// <param name="eX"></param>
		/// <param name="eY"></param>
		/// <returns></returns>
		private int GetIndex(int eX, int eY)
		{
			Rectangle rc = ClientRectangle;
			float x;
			float arrowHeight = (float)arrow.Height;
			float arrowWidth = (float)arrow.Width;

			try 
			{
				if (eY < arrowHeight || eY > rc.Bottom - arrowHeight) 
				{
					x = 0;
					float hW = ((float)rc.Height) - 2 * arrowHeight;
					for (int i = 1; i < count - 1; i++) 
					{
						x = rc.X + hW + ((rc.Width - (2 * hW)) * positions[i]);
						// A hit means the x coordinate is within half an arrow width of a stop.
						// The lowest index wins when stops overlap.
						if (eX >= x - arrowWidth / 2 && eX <= x + arrowWidth / 2) 
						{
							return i;
						}
					}
				}
			}
			catch (Exception ex) 
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
			return -1;
		}

		/// <summary>
		/// Occurs when the mouse button has been released
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ColorBlendPicker_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Rectangle rc = ClientRectangle;
			float x, y;
			float arrowHeight = (float)arrow.Height;
			float arrowWidth = (float)arrow.Width;

			try 
			{
				// A click with no drag in progress either nudges a stop or opens the colour
				// editor.
				if (trackMode == -1) 
				{
					if (e.Y < arrowHeight || e.Y > rc.Bottom - arrowHeight) 
					{
						int i = GetNearest(e.X, e.Y);
						if (i != -1) 
						{
							
							this.p1 = i;
							
							float hW = ((float)rc.Height) - 2 * arrowHeight;
							// A click in the arrow or ruler band moves the nearest stop by one
							// pixel toward the cursor. The move is not clamped to 0 to 1 and does
							// not keep the stop order.
							y = rc.X + hW + ((rc.Width - (2 * hW)) * positions[p1]);
							float f = positions[p1];
							if (e.X > y) 
							{
								f = ((y + 1F) - rc.X - hW) / (rc.Width - (2 * hW));
							} 
							else 
							{
								f = ((y - 1F) - rc.X - hW) / (rc.Width - (2 * hW));
							}
							if (positions[p1] == f) 
							{
								return;
							}
							positions[p1] = f;
							Invalidate();
							Util.RaiseEvent(this, PositionChanged);
						} 
					} 
					else 
					{
						float hW = ((float)rc.Height) - 2 * arrowHeight;
						int index = -1;
						// A click in the strip picks an end swatch by area, or an inner stop
						// within 5 pixels.
						if (e.X >= rc.X && e.X <= rc.X + hW) 
						{
							index = 0;
						} 
						else if (e.X >= rc.Right - hW && e.X <= rc.Right) 
						{
							index = count - 1;
						}
						else 
						{
							x = 0F;
							for (int j = 1; j < count - 1; j++) 
							{
								x = rc.X + hW + ((rc.Width - (2 * hW)) * positions[j]);
								if (e.X >= x - (float)5 && e.X <= x + (float)5) 
								{
									index = j;
									break;
								}

							}
						}
						if (index >= 0 && index < count) 
						{
							p1 = index;
							dlg.PrimaryColor = colors[p1];
							try 
							{
								if (dlg.ShowDialog() == DialogResult.OK)
								{
									colors[p1] = dlg.PrimaryColor;
									Invalidate();
									Util.RaiseEvent(this, ColorChanged);
								}
							}
							catch (Exception ex) 
							{
								MyMessageBox.ErrorBoxDev(this, ex);
							}


						}
					}
				}
			}
			catch (Exception ex) 
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}

			// Whatever path ran above, the drag state, mouse capture and position tooltip are
			// always reset.
			this.trackMode = -1;
			this.Capture = false;
			panel1.Visible = false;
		}

		/// <summary>
		/// Track the mouse position and check if the cursor is over an arrow
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ColorBlendPicker_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Rectangle rc = ClientRectangle;
			float arrowHeight = (float)arrow.Height;
			float arrowWidth = (float)arrow.Width;

			try 
			{
				// p2 is set only on a move in which two stops swapped places. Otherwise it is -1.
				this.p2 = -1;
				if (trackMode == -1) 
				{
					if (GetIndex(e.X, e.Y) == -1) 
					{
						this.Cursor = Cursors.Default;
					} 
					else 
					{
						this.Cursor = Cursors.Hand;
					}
				} 
				else 
				{
					// The end stops are never dragged, and movement outside the client width is
					// ignored.
					if (trackMode <= 0 || trackMode >= count - 1 || e.X <= rc.X || e.X >= rc.Right) 
					{
						return;
					}
					p1 = trackMode;
					float hW = ((float)rc.Height) - 2 * arrowHeight;
					// The cursor x is mapped back to a position and clamped to 0 to 1.
					float z = Math.Min(1, Math.Max(0, (e.X - rc.X - hW) / (rc.Width - (2 * hW))));
					// Dragging past a neighbour swaps the colours, and the tracked index follows
					// the moved colour. This keeps positions in ascending order by index.
					if (p1 > 1 && z < positions[p1 - 1])
					{
						Color tmp = colors[p1 - 1];
						colors[p1 - 1] = colors[p1];
						colors[p1] = tmp;
						positions[p1] = positions[p1 - 1];
						trackMode--;
						p1--;
						p2 = p1 + 1;
						Util.RaiseEvent(this, ColorChanged);
					}
					else if (p1 < count - 2 && z > positions[p1 + 1])
					{
						Color tmp = colors[p1 + 1];
						colors[p1 + 1] = colors[p1];
						colors[p1] = tmp;
						positions[p1] = positions[p1 + 1];
						trackMode++;
						p1++;
						p2 = p1 - 1;
						Util.RaiseEvent(this, ColorChanged);
					}

					if (positions[p1] == z) 
					{
						return;
					}

					positions[p1] = z;
					this.lblPosition.Text = ((int)(z * 100)).ToString();
					// Near the right end the tooltip flips to the left of the cursor so it stays
					// inside the control.
					panel1.Location = new Point((z > 0.9 ? e.X - panel1.Width - 16 : e.X + 16), ClientRectangle.Y);
					// Refresh paints at once, rather than waiting as Invalidate would, so the
					// strip follows the drag.
					this.Refresh();
					Util.RaiseEvent(this, PositionChanged);
				}
			}
			catch (Exception ex) 
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}

		/// <summary>
		/// Sets the new arrow position
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ColorBlendPicker_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{

			// A drag starts only on an arrow hit. trackMode holds the index being dragged until
			// the mouse button is released.
			this.trackMode = this.GetIndex(e.X, e.Y);
			if (trackMode == -1) 
			{
				this.Cursor = Cursors.Default;
				panel1.Visible = false;
				return;
			} 

			// Capturing the mouse keeps MouseMove and MouseUp arriving even when the cursor leaves
			// the control.
			this.Capture = true;
			this.Cursor = Cursors.Hand;

			this.lblPosition.Text = ((int)(positions[trackMode] * 100)).ToString();
			panel1.Location = new System.Drawing.Point(((positions[trackMode] > 0.9 ? e.X - panel1.Width - 16 : e.X + 16)), ClientRectangle.Y);
			panel1.Visible = true;
		}

		  
		#endregion

		#region painters
		/// <summary>
		/// Override on paint to colorize the control
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
			try
			{
				Graphics g = pe.Graphics;
				Rectangle rc = ClientRectangle;
				float arrowHeight = (float)arrow.Height;
				float arrowWidth = (float)arrow.Width;
	
				float hW = ((float)rc.Height) - 2 * arrowHeight;
				float p = 0;
				g.FillRectangle(Brushes.White, rc.X, arrowHeight + hW, rc.Width - 1, hW);
				SolidBrush sb = new SolidBrush(Color.White);
				sb.Color = colors[0];
				g.FillRectangle(sb, rc.X, arrowHeight, hW, hW);
				sb.Color = colors[count - 1];
				g.FillRectangle(sb, rc.Right - hW, arrowHeight, hW, hW);

				Pen pen = new Pen(Color.FromArgb(127, 157, 185));
				g.DrawString("0", font6, Brushes.Black, rc.X + 1, rc.Bottom - arrowHeight + 1);
				g.DrawString("100", font6, Brushes.Black, rc.Right - MAX_COUNT, rc.Bottom - arrowHeight + 1);
				// The ruler has MAX_COUNT + 1 ticks, one every 5 per cent. Even ticks are half
				// height, odd ones a quarter, and tick 10, which is 50 per cent, is full height
				// with a label.
				for (int i = 0; i <= MAX_COUNT; i++) 
				{
					p = ((rc.X + hW) + (i * (rc.Width - (2 * hW))) / MAX_COUNT);
					if (i % 2 == 0) 
					{
						if (i == 10) 
						{
							g.DrawLine(Pens.Black, p, rc.Bottom - arrowHeight, p, rc.Bottom);
							g.DrawString("50", font6, Brushes.Black, p + 1, rc.Bottom - arrowHeight + 1);
						}
						else 
						{
							g.DrawLine(Pens.Black, p, rc.Bottom - arrowHeight / 2, p, rc.Bottom);
						}
					} 
					else 
					{
						g.DrawLine(Pens.Black, p, rc.Bottom - arrowHeight / 4, p, rc.Bottom);
					}
				}

				// Each inner stop is drawn as a 10 pixel band of its colour, with an arrow above
				// it and a red marker on the ruler.
				for (int i = 1; i < count - 1; i++) 
				{
					p = (rc.X + hW) + ((rc.Width - (2 * hW)) * positions[i]);
					sb.Color = colors[i];
					g.FillRectangle(sb, p - 5, arrowHeight, 10, hW);
					if (i > 0 && i < count - 1) 
					{
						g.DrawImage(arrow, p - arrowWidth / 2, rc.Y, arrowWidth, arrowHeight);
						g.DrawLine(Pens.OrangeRed, p, rc.Bottom - arrowHeight, p, rc.Bottom);
					}
				}
				g.DrawRectangle(pen, rc.X, arrowHeight, rc.Width - 1, hW);
				g.DrawRectangle(pen, rc.X, arrowHeight, rc.Width - 1, rc.Height - arrowHeight - 1);
				pen.Dispose();
				sb.Dispose();
			}
			catch (Exception ex) 
			{
				MyMessageBox.ErrorBoxDev(this, ex);
			}
		}
		#endregion

     }
}
