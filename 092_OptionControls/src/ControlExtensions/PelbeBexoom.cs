/*
 * Implements a two-axis picker: a click or drag inside an inner work rectangle becomes a point
 * with each coordinate in 0..1, drawn as an L-shaped marker running from the top and left edges,
 * and PositionChanged is raised. OnClientSizeChanged computes the border and work bounds, and both
 * painting and mouse mapping read them. The field value is the point that gets painted, and the
 * Position setter copies each new point into it. Sync mode forces both coordinates to the same
 * value, and a double-click restores the point passed to the constructor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace ControlExtensions
{
	internal sealed class PelbeBexoom : UserControl
	{
		/// <summary>
		/// The work area sits BorderWidth - 1 pixels inside the border bounds, which are themselves
		/// inset by one pixel from the client edge.
		/// </summary>
		private const int BorderWidth = 4;
		
		public PointF Position
		{
			get { return _position; }
			// An unchanged point returns early and raises no event. Otherwise the setter updates
			// value (what DoPaint draws), raises PositionChanged, and Update then repaints
			// synchronously.
			set
			{
				if (_position == value) return;
				_position = value;
				this.value = value;
				Invalidate();
				OnPositionChanged();
				Update();
			}
		}
		
		private void OnPositionChanged()
		{
			if (PositionChanged != null)
				PositionChanged(this, EventArgs.Empty);
		}

		public event EventHandler PositionChanged;
		
		private PointF _position = new PointF(0, 0);
		private PointF _startPosition = new PointF(0, 0);
		private Point _startMouse = new Point(0, 0);
		private PointF value = new PointF(0.5f, 0.5f);
		private PointF _defaultValue;
		private bool _synced = true;
		private RectangleF _borderBounds;
		private RectangleF _workBounds;
		private float _workCenterX;
		private float _workCenterY;
		private bool _mouseDown;

		/// <summary>
		/// Left empty because DoPaint clears the whole surface with BackColor itself.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			DoPaint(e.Graphics);	
			base.OnPaint(e);
		}
		
		private void DoPaint(Graphics g)
		{
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			g.Clear(BackColor);
			using (var p = new Pen(SystemColors.ControlDark))
			{
				p.Width = Hovered ? 2f : 1f;
				g.DrawRectangle(p, _borderBounds.X, _borderBounds.Y, _borderBounds.Width - 1f, _borderBounds.Height - 1);
			}
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
			g.FillRectangle(Enabled ? SystemBrushes.ControlLightLight : SystemBrushes.Control, _workBounds);
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			using (var p = new Pen(SystemColors.ControlDark))
			{
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
				p.Width = 1f;
				p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				// Extra dotted guides sit at the centre plus and minus half of the truncated
				// centre coordinate, and each runs from the top or left edge to its corner.
				var hw = (int)(_workCenterX / 2f);
				var hh = (int)(_workCenterY / 2f);
				g.DrawLine(p, _workCenterX - hw, _workBounds.Y, _workCenterX - hw, _workCenterY - hh);
				g.DrawLine(p, _workBounds.X, _workCenterY - hh, _workCenterX - hw, _workCenterY - hh);
				g.DrawLine(p, _workCenterX, _workBounds.Y, _workCenterX, _workCenterY);
				g.DrawLine(p, _workBounds.X, _workCenterY, _workCenterX, _workCenterY);
				g.DrawLine(p, _workCenterX + hw, _workBounds.Y, _workCenterX + hw, _workCenterY + hh);
				g.DrawLine(p, _workBounds.X, _workCenterY + hh, _workCenterX + hw, _workCenterY + hh);
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			}
			using (var p = (Pen)SystemPens.ControlDark.Clone())
			{
				p.Width = 2;
				// Rounds value to a pixel offset: with a work width of 92 and value.X 0.5, the
				// result is (int)(91 * 0.5 + 0.5) = 46. An offset of 0 becomes 1, so the marker
				// starts just inside the edge.
				var tx = (int)(((float)_workBounds.Width - 1f) * value.X + 0.5);
				var ty = (int)(((float)_workBounds.Height - 1f) * value.Y + 0.5);
				if (tx == 0) tx = 1;
				if (ty == 0) ty = 1;
				float x = _workBounds.X + tx;
				float y = _workBounds.Y + ty;
				g.DrawLine(p, x, _workBounds.Y, x, y);
				g.DrawLine(p, _workBounds.X, y, x, y);
			}
		}

		private bool Hovered;
		protected override void OnMouseEnter(EventArgs e)
		{
			Hovered = true;
			Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			Hovered = false;
			Invalidate();
			base.OnMouseLeave(e);
		}

		public Size OptimizeSize(Size size)
		{
			// Even sizes shrink by one, so 100 x 60 becomes 99 x 59 and odd sizes pass through
			// unchanged.
			if (size.Width % 2 == 0) size.Width -= 1;
			if (size.Height % 2 == 0) size.Height -= 1;
			return size;
		}

		protected override void OnClientSizeChanged(EventArgs e)
		{
			// Example: a 100 x 60 client gives border (1,1,98,58), work (4,4,92,52) and a centre
			// of (49.5, 29.5).
			_borderBounds = ClientRectangle;
			_borderBounds.Inflate(-1, -1);
			
			_workBounds = RectangleF.Inflate(_borderBounds, -(BorderWidth - 1f), -(BorderWidth - 1f));
			_workCenterX = _workBounds.X + _workBounds.Width / 2f - 0.5f;
			_workCenterY = _workBounds.Y + _workBounds.Height / 2f - 0.5f;
			base.OnClientSizeChanged(e);
		}

		private PointF MouseLocationToValueXY(Point location)
		{
			// With work X 4 and width 92, mouse x 4 maps to 0 and x 50 to 46/91, about 0.505;
			// points outside are clamped to 0 or 1.
			var newX = ((float)(location.X - _workBounds.X) / (_workBounds.Width - 1f));
			var newY = ((float)(location.Y - _workBounds.Y) / (_workBounds.Height - 1f));
			if (newX < 0) newX = 0;
			if (newX > 1) newX = 1;
			if (newY < 0) newY = 0;
			if (newY > 1) newY = 1;
			return new PointF(newX, newY);
		}

		private void SetMouseLocation(Point location)
		{
			var v = MouseLocationToValueXY(location);
			// In sync mode (set by the property, Shift or a held right button), both axes take the
			// larger coordinate, so (0.3, 0.7) becomes (0.7, 0.7).
			if (KeepValuesInSync || (ModifierKeys & Keys.Shift) != 0 || (MouseButtons & MouseButtons.Right) != 0)
			{
				if (v.X >= v.Y)
					value = new PointF(v.X, v.X);
				else
					value = new PointF(v.Y, v.Y);
			}
			else
			{
				value = new PointF(v.X, v.Y);
			}

			Position = value;
			Invalidate();
		}

		public bool KeepValuesInSync
		{
			get { return _synced; }
			set
			{
				if (value != _synced)
				{
					_synced = value;
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Only the left button starts a drag; _mouseDown then makes OnMouseMove follow the
			// pointer until the button is released.
			if (e.Button == MouseButtons.Left)
			{
				_mouseDown = true;
				SetMouseLocation(e.Location);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (_mouseDown)
			{
				_mouseDown = false;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (_mouseDown)
			{
				SetMouseLocation(e.Location);
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			// Double-click restores the default position.
			Position = _defaultValue;
			Invalidate();
			base.OnMouseDoubleClick(e);
		}

		public PelbeBexoom(PointF defaultPosition)
		{
			Name = "ZoomControl";
			DoubleBuffered = true;
			BorderStyle = BorderStyle.None;
			TabStop = false;
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
			_defaultValue = defaultPosition;
			value = _defaultValue;
		}
	}
}
