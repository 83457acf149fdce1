using System.Drawing;

namespace CutterPlugin
{
	/// <summary>
	/// Represents rectangle with ability to move its location.
	/// </summary>
	public class MovingRectangle
	{
		private const int SnapDistance = 8;

		private Rectangle _source;
		private Rectangle _border;
		private Point _start;
		private Point _end;

		private Rectangle _cachedRectangle;
		private bool _changed;

		private int[] _snapVerticals;
		private int[] _snapHorisontals;

		/// <summary>
		/// Gets normalized rectangle.
		/// </summary>
		public Rectangle Move
		{
			get
			{
				if (_changed)
				{
					// A move that ends where it started yields an empty rectangle, not the source
					// at its old place.
					if (_start == _end)
					{
						_cachedRectangle = Rectangle.Empty;
						_changed = false;
					}
					else
					{
						// Offset is end minus start; source at (10,10) dragged from (0,0) to
						// (5,-3) moves to (15,7).
						Rectangle moving = _source;
						moving.X += _end.X - _start.X;
						moving.Y += _end.Y - _start.Y;

						// Snapping //

						foreach (int v in _snapVerticals)
						{
							// Left edge snaps when strictly within 8 pixels of a line: with a line
							// at 100, X from 93 to 107 becomes 100.
							if (moving.X < v + SnapDistance && moving.X > v - SnapDistance)
								moving.X = v;

							// Right edge snapping shifts the whole rectangle, keeping its width;
							// it runs after the left check, so it wins when both edges are near
							// lines.
							if (moving.Right < v + SnapDistance && moving.Right > v - SnapDistance)
								moving.X += v - moving.Right;
						}
						foreach (int h in _snapHorisontals)
						{
							if (moving.Y < h + SnapDistance && moving.Y > h - SnapDistance)
								moving.Y = h;

							if (moving.Bottom < h + SnapDistance && moving.Bottom > h - SnapDistance)
								moving.Y += h - moving.Bottom;
						}

						// Snapping //

						moving = Rectangle.Intersect(moving, _border);

						// The result is cached until the next StartMove, ModifyMove or ResetMove
						// sets the flag again.
						_changed = false;
						_cachedRectangle = moving;
					}
				}
				return _cachedRectangle;
            }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MovingRectangle" />.
		/// </summary>
		public MovingRectangle()
		{
			ResetMove();
		}

		/// <summary>
		/// Resets object to default state.
		/// </summary>
		public void ResetMove()
		{
			_source = Rectangle.Empty;
			_border = Rectangle.Empty;
			_start = Point.Empty;
			_end = Point.Empty;

			// Forces the next read of Move to recompute; with equal start and end that gives an
			// empty rectangle.
			_changed = true;
		}

		/// <summary>
		/// Starts moving of the rectangle.
		/// </summary>
		/// <param name="location">Left corner origin.</param>
		/// <param name="source">Sourse rectangle.</param>
		/// <param name="border">Limit out of which sourse will never come.</param>
		/// <param name="verticals">Abscissae of the vertical snapping edges.</param>
		/// <param name="horisontals">Ordinate of the horisontal snapping edges.</param>
		public void StartMove(Point location, Rectangle source, Rectangle border, int[] verticals, int[] horisontals)
		{
			// Stored by reference and enumerated on every recompute, so these arrays must not be
			// null once Move is read.
			_snapVerticals = verticals;
			_snapHorisontals = horisontals;

			_start = location;
			_end = location;
			_source = source;
			_border = border;

			_changed = true;
		}

		/// <summary>
		/// Modifies location of the object end.
		/// </summary>
		/// <param name="location">New location of the boundery.</param>
		public void ModifyMove(Point location)
		{
			_end = location;
			_changed = true;
		}
	}
}
