/*
 * Turns a ShapeType plus a bounding box into drawable geometry. GetShape builds a polygon point
 * array from fractions of the box, with circle math for stars, ellipses and rounded corners. It
 * can first inset the box for curve drawing, and it then turns every point about the box centre
 * when Rotate allows. GetPath builds a GraphicsPath from spline pairs, ellipses or a pie, and
 * GetGraphicsPath fits a copy of an existing path into a box with flip, scale, centring and
 * rotation. The remaining small lookups answer per-type questions callers ask alongside those
 * points: smoothing mode, IsShape, GetTypes, GetIndex, Rotate and GetRectangle.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Velnefen
{
	/// <summary>
	/// Holds only static helpers and no fields; the empty constructor creates an instance that
	/// carries no data.
	/// </summary>
	public class ShapeProvider
	{
		public ShapeProvider()
		{	
		}
		#region ShapeTypeToInt
		// Convert ShapeType to int
		public static int ShapeTypeToInt(ShapeType type)
		{	return (int)type;	}
		#endregion
		
		#region IntToShapeType
		// Convert int to ShapeType
		public static ShapeType IntToShapeType(int i)
		{	return (ShapeType)i;	}
		#endregion

		#region GetSmoothingMode
		/// <summary>
		/// Returns None for the listed types, whose GetShape outlines use only horizontal and
		/// vertical edges. Every other value gets AntiAlias, including values with no GetShape
		/// case. The choice depends on the type alone, so a Rectangle drawn rotated still gets
		/// None.
		/// </summary>
		public static SmoothingMode GetSmoothingMode(ShapeType type)
		{
			switch (type)
			{	
				case ShapeType.Rectangle:
				case ShapeType.Spiral1:
				case ShapeType.Spiral2:
				case ShapeType.Spiral3:
				case ShapeType.Spiral4:
				case ShapeType.Cross1:
				case ShapeType.Cross4:
				case ShapeType.Cross5:
				case ShapeType.Squares3:
				case ShapeType.Block1:
				case ShapeType.Block2:
				case ShapeType.Block3:
				case ShapeType.Block4:
				case ShapeType.Block5:
				case ShapeType.Block6:
				case ShapeType.Block7:
				case ShapeType.Block8:
				case ShapeType.Block9:
				case ShapeType.Block10:
					return SmoothingMode.None;
				default:
					return SmoothingMode.AntiAlias;
			}
		}
		#endregion

		#region IsShape
		/// <summary>
		/// Returns false only for the sixteen listed values, None included. Any other value returns
		/// true, even an int cast to ShapeType that has no named member.
		/// </summary>
		public static bool IsShape(ShapeType type)
		{
			switch (type)
			{						
				case ShapeType.None:
				case ShapeType.InsideCircles1:
				case ShapeType.InsideCircles2:
				case ShapeType.Pie1:
				case ShapeType.Pie2:
				case ShapeType.SquarePie1:
				case ShapeType.SquarePie2:
				case ShapeType.Circles1 :
				case ShapeType.Circles2 :
				case ShapeType.Circles3 :
				case ShapeType.JamesBond :
				case ShapeType.InsideSquares:
				case ShapeType.Squares1 :
				case ShapeType.Squares2 :
				case ShapeType.Stripes1 :
				case ShapeType.Stripes2 :
					return false;
			}
			return true;
		}
		#endregion
 
		#region GetTypes
		/// <summary>
		/// Each call allocates a new array whose length matches the point array GetShape builds for
		/// the same Bezier type: 2 for Bezier1, 4 for Bezier2 to Bezier4, then 5, 6, 7 and 8 for
		/// Bezier5 to Bezier8. Entry i therefore pairs with point i. Every non-Bezier type returns
		/// null, so callers must check before indexing.
		/// </summary>
		public static int[] GetTypes(ShapeType shapeType)
		{
			int[] xA = null;
			switch (shapeType)
			{
				case ShapeType.Bezier1:
					xA = new int[2];
					xA[0] = 1;
					xA[1] = 1;
					break;
				// Bezier2, Bezier3 and Bezier4 share one pattern because GetShape gives each of
				// them four points.
				case ShapeType.Bezier2:
				case ShapeType.Bezier3:
				case ShapeType.Bezier4:
					xA = new int[4];
					xA[0] = 1;
					xA[1] = 0;
					xA[2] = 0;
					xA[3] = 1;
					break;
				case ShapeType.Bezier5:
					xA = new int[5];
					xA[0] = 1;
					xA[1] = 0;
					xA[2] = 0;
					xA[3] = 1;
					xA[4] = 1;
					break;
				case ShapeType.Bezier6:
					xA = new int[6];
					xA[0] = 1;
					xA[1] = 1;
					xA[2] = 0;
					xA[3] = 0;
					xA[4] = 1;
					xA[5] = 1;
					break;
				case ShapeType.Bezier7:
					xA = new int[7];
					xA[0] = 1;
					xA[1] = 0;
					xA[2] = 0;
					xA[3] = 1;
					xA[4] = 0;
					xA[5] = 0;
					xA[6] = 1;
					break;
				case ShapeType.Bezier8:
					xA = new int[8];
					xA[0] = 1;
					xA[1] = 0;
					xA[2] = 0;
					xA[3] = 1;
					xA[4] = 1;
					xA[5] = 0;
					xA[6] = 0;
					xA[7] = 1;
					break;
			}
			return xA;
		}
		#endregion

		#region GetShape
		// Return the shape
		public static PointF[] GetShape(ShapeType type, RectangleF rect,double angle, bool curve)
		{
			// Unpacks the rectangle and passes count 0. The star and block-cross cases assign
			// count themselves before reading it, so the 0 never reaches them.
			return GetShape(type, rect.X, rect.Y, rect.Width, rect.Height, angle, 0, curve);
		}
		public static PointF[] GetShape(ShapeType type, PointF p, float w, float h, double angle, bool curve)
		{
			return GetShape(type, p.X, p.Y, w, h, angle, 0, curve);
		}
		/// <summary>
		/// Passes angle 0, for which Rotate returns false, so the points come back unrotated.
		/// </summary>
		public static PointF[] GetShape(ShapeType type, float x, float y, float w, float h, bool curve)
		{
			return GetShape(type, x, y, w, h, 0, 0, curve);
		}
		public static PointF[] GetShape(ShapeType type, float x, float y, float w, float h,  double angle, bool curve)
		{
			return GetShape(type, x, y, w, h, angle, 0, curve);
		}
		#endregion
		
		#region GetIndex
		/// <summary>
		/// Cross1 maps to 11, which is the index of the last point GetShape builds for Cross1,
		/// (p1x, p1y). Every other type returns -1.
		/// </summary>
		public static int GetIndex(ShapeType type)
		{
			if (type == ShapeType.Cross1)
				return 11;
			return -1;
		}
		#endregion

		#region GetShape
		// Return a shape
		// Based on width & height sizes
		public static PointF[] GetShape(ShapeType type, float x, float y, float w, float h, double angle, int count, bool curve)
		{
			// Stays null for a type with no case below, so a caller using angle 0 or 360 with such
			// a type receives null.
			PointF[] pointsF = null;
			// With curve set, the box shrinks by 10% of its size on every side before any point is
			// placed; for example x=0, w=100 becomes x=10, w=80. Ellipse is exempt and keeps its
			// full box. The shrink is symmetric, so the centre used for rotation at the end is the
			// original centre.
			if (curve && type != ShapeType.Ellipse)
			{
				x += w * 0.1f;
				y += h * 0.1f;
				w *= 0.8f;
				h *= 0.8f;
			}
			// These are shared fractions of the possibly inset box: halves, thirds, quarters, and
			// x6/y6 as the three-quarter mark. For w=100 this gives x2=50, x3=33.3, x4=25 and
			// x6=75. Each case adds them to x or y itself.
			float x2 = w / 2;
			float x3 = w / 3;
			float x4 = w / 4;
			float x6 = w - x4;
			float y2 = h / 2;
			float y3 = h / 3;
			float y4 = h / 4;
			float y6 = h - y4;
			// Points
			// First Layer
			float p1x = 0, p1y = 0;	
			float p2x = 0, p2y = 0;	
			// Second Layer
			float p3x = 0, p3y = 0;

			double dAngle = angle * Math.PI / 180;
			float ax = 0;
			float ay = 0;
			float fAngle = 0;
			int iType;
			// The switch runs on the int value, and each case casts its label the same way. A
			// value that matches no label leaves pointsF null.
			switch ((int)type)		
			{
				#region ArrowRight
				// Seven-point right arrow. The shaft spans y4 to y6, the middle half of the
				// height, from the left edge to x2. The head fills the right half from top to
				// bottom, with its tip at (x+w, y+y2).
				case (int)ShapeType.ArrowRight:
					pointsF = new PointF[7];
					pointsF[0] = new PointF(x, y + y4);
					pointsF[1] = new PointF(x + x2, y + y4);
					pointsF[2] = new PointF(x + x2, y);
					pointsF[3] = new PointF(x + w, y + y2);
					pointsF[4] = new PointF(x + x2, y + h);
					pointsF[5] = new PointF(x + x2, y + y6);
					pointsF[6] = new PointF(x, y + y6);
					break;
				#endregion

				#region ArrowLeft
				// Mirror of ArrowRight: the shaft starts at the right edge and the tip sits at (x,
				// y+y2).
				case (int)ShapeType.ArrowLeft:
					pointsF = new PointF[7];
					pointsF[0] = new PointF(x + w, y + y4);
					pointsF[1] = new PointF(x + x2, y + y4);
					pointsF[2] = new PointF(x + x2, y);
					pointsF[3] = new PointF(x, y + y2);
					pointsF[4] = new PointF(x + x2, y + h);
					pointsF[5] = new PointF(x + x2, y + y6);
					pointsF[6] = new PointF(x + w, y + y6);
					break;
				#endregion

				#region ArrowUp
				// Upward arrow. The shaft runs between x4 and x6 from the bottom edge up to y2,
				// and the head spans the full width at y2 with its tip at the top centre.
				case (int)ShapeType.ArrowUp:
					pointsF = new PointF[7];
					pointsF[0] = new PointF(x + x4, y + h);
					pointsF[1] = new PointF(x + x4, y + y2);
					pointsF[2] = new PointF(x + 0, y + y2);
					pointsF[3] = new PointF(x + x2, y + 0);
					pointsF[4] = new PointF(x + w, y + y2);
					pointsF[5] = new PointF(x + x6, y + y2);
					pointsF[6] = new PointF(x + x6, y + h);
					break;
				#endregion

				#region ArrowDown
				// Downward arrow traced from the top-right of the shaft. The shaft lies between x4
				// and x6 from the top down to y2, and the tip is at the bottom centre.
				case (int)ShapeType.ArrowDown:
					pointsF = new PointF[7];
					pointsF[0] = new PointF(x + x6, y);
					pointsF[1] = new PointF(x + x6, y + y2);
					pointsF[2] = new PointF(x + w, y + y2);
					pointsF[3] = new PointF(x + x2, y + h);
					pointsF[4] = new PointF(x + 0, y + y2);
					pointsF[5] = new PointF(x + x4, y + y2);
					pointsF[6] = new PointF(x + x4, y);
					break;
				#endregion

				#region ArrowRightLeft
				// Double-headed horizontal arrow. Its tips are at the left and right middles, each
				// head is a quarter of the width deep, and the shaft between y4 and y6 joins x4 to
				// x6.
				case (int)ShapeType.ArrowRightLeft:
					pointsF = new PointF[10];
					pointsF[0] = new PointF(x + 0, y + y2);
					pointsF[1] = new PointF(x + x4, y + 0);
					pointsF[2] = new PointF(x + x4, y + y4);
					pointsF[3] = new PointF(x + x6, y + y4);
					pointsF[4] = new PointF(x + x6, y + 0);
					pointsF[5] = new PointF(x + w, y + y2);
					pointsF[6] = new PointF(x + x6, y + h);
					pointsF[7] = new PointF(x + x6, y + y6);
					pointsF[8] = new PointF(x + x4, y + y6);
					pointsF[9] = new PointF(x + x4, y + h);
					break;
				#endregion

				#region ArrowUpDown
				// Double-headed vertical arrow. Its tips are at the top and bottom centre, each
				// head is a quarter of the height deep, and the shaft lies between x4 and x6.
				case (int)ShapeType.ArrowUpDown:
					pointsF = new PointF[10];
					pointsF[0] = new PointF(x + x2, y + 0);
					pointsF[1] = new PointF(x + w, y + y4);
					pointsF[2] = new PointF(x + x6, y + y4);
					pointsF[3] = new PointF(x + x6, y + y6);
					pointsF[4] = new PointF(x + w, y + y6);
					pointsF[5] = new PointF(x + x2, y + h);
					pointsF[6] = new PointF(x + 0, y + y6);
					pointsF[7] = new PointF(x + x4, y + y6);
					pointsF[8] = new PointF(x + x4, y + y4);
					pointsF[9] = new PointF(x + 0, y + y4);
					break;
				#endregion

				#region ArrowQuad
				case (int)ShapeType.ArrowQuad:
					// Four-way arrow on a grid of fifths and tenths. For w=100 the values are 20,
					// 30, 40, 60, 70 and 80, so each head base runs 30 to 70 and each shaft 40 to
					// 60. The y values repeat this for the height.
					float xx = w / 5;
					float xh = 3 * w / 10;
					float xl = 2 * w / 5;
					float xr = 3 * w / 5;
					float xf = 7 * w / 10;
					float xt = 4 * w / 5;

					float yy = h / 5;
					float yh = 3 * h / 10;
					float yl = 2 * h / 5;
					float yr = 3 * h / 5;
					float yf = 7 * h / 10;
					float yt = 4 * h / 5;

					// The 24 points run clockwise from the top tip. Each head adds its tip and two
					// base corners, and the shafts meet at the inner corners (xr, yl), (xr, yr),
					// (xl, yr) and (xl, yl).
					pointsF = new PointF[24];
					pointsF[0] = new PointF(x + x2, y + 0);
					pointsF[1] = new PointF(x + xf, y + yy);
					pointsF[2] = new PointF(x + xr, y + yy);
					pointsF[3] = new PointF(x + xr, y + yl);
					pointsF[4] = new PointF(x + xt, y + yl);
					pointsF[5] = new PointF(x + xt, y + yh);
					pointsF[6] = new PointF(x + w, y + y2);
					pointsF[7] = new PointF(x + xt, y + yf);
					pointsF[8] = new PointF(x + xt, y + yr);
					pointsF[9] = new PointF(x + xr, y + yr);
					pointsF[10] = new PointF(x + xr, y + yt);
					pointsF[11] = new PointF(x + xf, y + yt);
					pointsF[12] = new PointF(x + x2, y + h);
					pointsF[13] = new PointF(x + xh, y + yt);
					pointsF[14] = new PointF(x + xl, y + yt);
					pointsF[15] = new PointF(x + xl, y + yr);
					pointsF[16] = new PointF(x + xx, y + yr);
					pointsF[17] = new PointF(x + xx, y + yf);
					pointsF[18] = new PointF(x + 0, y + y2);
					pointsF[19] = new PointF(x + xx, y + yh);
					pointsF[20] = new PointF(x + xx, y + yl);
					pointsF[21] = new PointF(x + xl, y + yl);
					pointsF[22] = new PointF(x + xl, y + yy);
					pointsF[23] = new PointF(x + xh, y + yy);
					break;
				#endregion

				#region ArrowNotched
				// Same outline as ArrowRight plus an eighth point at (x+x4, y+y2), which turns the
				// flat tail into an inward notch.
				case (int)ShapeType.ArrowNotched:
					pointsF = new PointF[8];
					pointsF[0] = new PointF(x, y + y4);
					pointsF[1] = new PointF(x + x2, y + y4);
					pointsF[2] = new PointF(x + x2, y);
					pointsF[3] = new PointF(x + w, y + y2);
					pointsF[4] = new PointF(x + x2, y + h);
					pointsF[5] = new PointF(x + x2, y + y6);
					pointsF[6] = new PointF(x, y + y6);
					pointsF[7] = new PointF(x + x4, y + y2);
					break;
				#endregion

				#region ArrowPentagon
				// Block arrow: a rectangle out to x6 whose right end narrows to a point at the
				// right middle.
				case (int)ShapeType.ArrowPentagon:
					pointsF = new PointF[5];
					pointsF[0] = new PointF(x, y);
					pointsF[1] = new PointF(x + x6, y);
					pointsF[2] = new PointF(x + w, y + y2);
					pointsF[3] = new PointF(x + x6, y + h);
					pointsF[4] = new PointF(x, y + h);
					break;
				#endregion

				#region ArrowChevron
				// ArrowPentagon with an extra point at (x+x4, y+y2) that cuts a V into the left
				// edge.
				case (int)ShapeType.ArrowChevron:
					pointsF = new PointF[6];
					pointsF[0] = new PointF(x, y);
					pointsF[1] = new PointF(x + x6, y);
					pointsF[2] = new PointF(x + w, y + y2);
					pointsF[3] = new PointF(x + x6, y + h);
					pointsF[4] = new PointF(x, y + h);
					pointsF[5] = new PointF(x + x4, y + y2);
					break;
				#endregion

				#region Banner1
				// Ribbon outline with full-width top and bottom edges and V cuts into both ends.
				// The cuts reach in to x4 on the left and x6 on the right.
				case (int)ShapeType.Banner1:
					pointsF = new PointF[6];
					pointsF[0] = new PointF(x, y);
					pointsF[1] = new PointF(x + w, y);
					pointsF[2] = new PointF(x + x6, y + y2);
					pointsF[3] = new PointF(x + w, y + h);
					pointsF[4] = new PointF(x, y + h);
					pointsF[5] = new PointF(x + x4, y + y2);
					break;
				#endregion

				#region Banner2
				// Banner1 with shallower cuts: each V reaches only one eighth of the width in from
				// its side.
				case (int)ShapeType.Banner2:
					pointsF = new PointF[6];
					pointsF[0] = new PointF(x, y);
					pointsF[1] = new PointF(x + w, y);
					pointsF[2] = new PointF(x + 7 * w / 8, y + y2);
					pointsF[3] = new PointF(x + w, y + h);
					pointsF[4] = new PointF(x, y + h);
					pointsF[5] = new PointF(x + w / 8, y + y2);
					break;
				#endregion

				#region Bezier1
				// Bezier1 to Bezier8 produce open control-point runs rather than closed outlines,
				// and each length matches the array GetTypes returns for that type. Bezier1 is a
				// single diagonal from the bottom-left to the top-right.
				case (int)ShapeType.Bezier1:
					pointsF = new PointF[2];
					pointsF[0] = new PointF(x, y + h);
					pointsF[1] = new PointF(x + w, y);
					break;
				#endregion

				#region Bezier2
				// Step from the bottom-left through two points on the middle column to the
				// top-right.
				case (int)ShapeType.Bezier2:
					pointsF = new PointF[4];
					pointsF[0] = new PointF(x, y + h);
					pointsF[1] = new PointF(x + x2, y + h);
					pointsF[2] = new PointF(x + x2, y);
					pointsF[3] = new PointF(x + w, y);
					break;
				#endregion

				#region Bezier3
				// Runs up the left side to mid-height, then across the top to the top-right.
				case (int)ShapeType.Bezier3:
					pointsF = new PointF[4];
					pointsF[0] = new PointF(x, y + h);
					pointsF[1] = new PointF(x, y + y2);
					pointsF[2] = new PointF(x + x2, y);
					pointsF[3] = new PointF(x + w, y);
					break;
				#endregion

				#region Bezier4
				// Runs up the left side, along the top and down the right, open at the bottom.
				case (int)ShapeType.Bezier4:
					pointsF = new PointF[4];
					pointsF[0] = new PointF(x, y + h);
					pointsF[1] = new PointF(x, y);
					pointsF[2] = new PointF(x + w, y);
					pointsF[3] = new PointF(x + w, y + h);
					break;
				#endregion

				#region Bezier5
				// Bezier3's points plus a final drop to the bottom-right.
				case (int)ShapeType.Bezier5:
					pointsF = new PointF[5];
					pointsF[0] = new PointF(x, y + h);
					pointsF[1] = new PointF(x, y + y2);
					pointsF[2] = new PointF(x + x2, y);
					pointsF[3] = new PointF(x + w, y);
					pointsF[4] = new PointF(x + w, y + h);
					break;
				#endregion

				#region Bezier6
				// Runs up the left side, across the top and down the right, with a mid-height
				// point on each side.
				case (int)ShapeType.Bezier6:
					pointsF = new PointF[6];
					pointsF[0] = new PointF(x, y + h);
					pointsF[1] = new PointF(x, y + y2);
					pointsF[2] = new PointF(x, y);
					pointsF[3] = new PointF(x + w, y);
					pointsF[4] = new PointF(x + w, y + y2);
					pointsF[5] = new PointF(x + w, y + h);
					break;
				#endregion

				#region Bezier7
				case (int)ShapeType.Bezier7:
					pointsF = new PointF[7];
					pointsF[0] = new PointF(x, y + h);
					// Climbs from the bottom-left through (3w/8, 3h/4) to the top, touches the top
					// edge at x4, x2 and x6, then comes down through (5w/8, 3h/4) to the
					// bottom-right.
					pointsF[1] = new PointF(x + 3 * w / 8, y + 3 * h / 4);
					pointsF[2] = new PointF(x + x4, y);
					pointsF[3] = new PointF(x + x2, y);
					pointsF[4] = new PointF(x + x6, y);
					pointsF[5] = new PointF(x + 5 * w / 8, y + 3 * h / 4);
					pointsF[6] = new PointF(x + w, y + h);
					break;
				#endregion

				#region Bezier8
				case (int)ShapeType.Bezier8:
					pointsF = new PointF[8];
					// Eight points placed in eighths of the height. They run clockwise across the
					// top, down the right side and back along the bottom, ending at (x, y+7h/8)
					// just below the start.
					pointsF[0] = new PointF(x, y + y4);
					pointsF[1] = new PointF(x + x4, y);
					pointsF[2] = new PointF(x + x6, y + 3 * h / 8);
					pointsF[3] = new PointF(x + w, y + h / 8);
					pointsF[4] = new PointF(x + w, y + 6 * h / 8);
					pointsF[5] = new PointF(x + x6, y + h);
					pointsF[6] = new PointF(x + x4, y + 5 * h / 8);
					pointsF[7] = new PointF(x, y + 7 * h / 8);
					break;
				#endregion

				#region XFactor
				// Twelve-point X. The top and bottom notches reach h/5 inward between 2w/5 and
				// 3w/5, and the side notches reach in to x4 and x6 at mid-height.
				case (int)ShapeType.XFactor:
					pointsF = new PointF[12];
					pointsF[0] = new PointF(x, y);
					pointsF[1] = new PointF(x + w * 2 / 5, y);
					pointsF[2] = new PointF(x + x2, y + h / 5);
					pointsF[3] = new PointF(x + w * 3 / 5, y);
					pointsF[4] = new PointF(x + w, y);
					pointsF[5] = new PointF(x + x6, y + y2);
					pointsF[6] = new PointF(x + w, y + h);
					pointsF[7] = new PointF(x + w * 3 / 5, y + h);
					pointsF[8] = new PointF(x + x2, y + h * 4 / 5);
					pointsF[9] = new PointF(x + w * 2 / 5, y + h);
					pointsF[10] = new PointF(x + 0, y + h);
					pointsF[11] = new PointF(x + x4, y + y2);
					break;
				#endregion

				#region BlockCross6_1
				// Ten block-cross types share one generator that places count arms evenly around
				// the centre, with three points per arm.
				case (int)ShapeType.BlockCross6_1:
				case (int)ShapeType.BlockCross6_2:
				case (int)ShapeType.BlockCross8_1:
				case (int)ShapeType.BlockCross8_2:
				case (int)ShapeType.BlockCross16_1:
				case (int)ShapeType.BlockCross16_2:
				case (int)ShapeType.BlockCross24_1:
				case (int)ShapeType.BlockCross24_2:
				case (int)ShapeType.BlockCross32_1:
				case (int)ShapeType.BlockCross32_2:
					float xX = 5 * w / 12;	// Cross X radius
					float yY = 5 * h / 12;	// Cross Y radius
					// BlockCross6_1, BlockCross8_1 and BlockCross16_2 keep this quarter-size
					// radius, because their branches below set only count.
					xX = w / 4;	// Cross X radius
					yY = h / 4;	// Cross Y radius
					// Switch Cross
					#region Switch {
					if (type == ShapeType.BlockCross6_1)
					{
						// Triangle Cross
						count = 6;
					}
					else if (type == ShapeType.BlockCross6_2)
					{
						// Square Cross
						count = 6;
                        xX = w / 5;
						yY = h / 5;
					}
					else if (type == ShapeType.BlockCross8_1)
					{
						// Pentagon Cross
						count = 8;
					}
					else if (type == ShapeType.BlockCross8_2)
					{
						// 12 Point Cross
						count = 8;
                        xX = w / 5;
						yY = h / 5;
					}
					else if (type == ShapeType.BlockCross16_1)
					{
						// 16 Point Cross
						count = 16;
						// A third of the box gives a larger hub and shorter arms. For w=h=120, ax3
						// is 40 and ax2 is 20.
						xX = w / 3;
						yY = h / 3;
					}
					else if (type == ShapeType.BlockCross16_2)
					{
						// 36 Point Cross
						count = 16;
					}
					else if (type == ShapeType.BlockCross24_1)
					{
						// 40 Point Cross
						count = 24;
						xX = w / 4;
						yY = h / 4;
					}
					else if (type == ShapeType.BlockCross24_2)
					{
						// Pin Wheel Cross
						count = 24;
						// An eighth of the box gives a small hub with long arms. For w=h=80, ax3
						// is 10 and ax2 is 30.
						xX = w / 8;
						yY = h / 8;
					}
					else if (type == ShapeType.BlockCross32_1)
					{
						// 44 Point Cross
						count = 32;
						xX = w / 4;
						yY = h / 4;
					}
					else if (type == ShapeType.BlockCross32_2)
					{
						// Jigzaw Cross
						count = 32;
						xX = w / 8;
						yY = h / 8;
					}
					else
					{
						// Pentagon Cross
						count = 8;
					}
					#endregion
					// Three points per arm, so count 6 gives 18 points and count 32 gives 96.
					pointsF = new PointF[count * 3];
					// Middle.		
					ax = w / 2;
					ay = h / 2;
					
					// af is half the angle between arms. ax3 is the hub radius and ax2 the arm
					// length past the hub, and both come from the smaller of the two axes. The
					// cross therefore stays circular in a non-square box and fits its shorter
					// side.
					float af = (float)Math.PI / count;
					float ax2 = (float)Math.Min(ax - xX, ay - yY);
					float ax3 = (float)Math.Min(xX, yY);
					// (py2, px2) is the hub point half a step round from fAngle, measured along
					// and across that direction. ad and ae are the length and angle of that vector
					// once it is pushed out by ax2. Example w=h=120, BlockCross6_1: xX=30, ax=60,
					// ax2=30, ax3=30, af=30 degrees, py2=25.98, px2=15, ad=57.95, ae about 15
					// degrees.
					float py2 = ax3 * (float)Math.Cos(af);
					float px2 = ax3 * (float)Math.Sin(af);
					float ad = (float)Math.Sqrt((py2+ax2)*(py2+ax2)+ px2*px2);

					float ae = (float)Math.Acos((py2+ax2)/ad);

					for (int i=0; i<count; i++)
					{
						// First
						fAngle = i * 2 * (float)Math.PI / count;
						// First Point
						pointsF[3 * i] = new PointF(x + ax + ax3 * (float)Math.Cos(fAngle),y + ay + ax3 * (float)Math.Sin(fAngle));
						// These are the arm's two outer corners, at radius ad and ae either side
						// of the half-step direction fAngle+af. In the example they sit at 15 and
						// 45 degrees for i=0, between hub points at 0 and 60 degrees.
						pointsF[3*i+1] = new PointF(x + ax + ad * (float)Math.Cos(fAngle+af-ae),y + ay + ad * (float)Math.Sin(fAngle+af-ae));
						pointsF[3*i+2] = new PointF(x + ax + ad * (float)Math.Cos(fAngle+af+ae),y + ay + ad * (float)Math.Sin(fAngle+af+ae));
					}
					break;
				#endregion

				#region Cross1
				// Plus sign on a grid of thirds. p1 and p2 mark the one-third and two-third lines
				// and p3 the far edge. The 12 corners run clockwise from the top-left of the top
				// arm.
				case (int)ShapeType.Cross1:
					p1x = x + x3;
					p2x = x + 2 * x3;
					p3x = x + w;
					p1y = y + y3;
					p2y = y + 2 * y3;
					p3y = y + h;
					pointsF = new PointF[12];
					pointsF[0] = new PointF(p1x, y);
					pointsF[1] = new PointF(p2x, y);
					pointsF[2] = new PointF(p2x, p1y);
					pointsF[3] = new PointF(p3x, p1y);
					pointsF[4] = new PointF(p3x, p2y);
					pointsF[5] = new PointF(p2x, p2y);
					pointsF[6] = new PointF(p2x, p3y);
					pointsF[7] = new PointF(p1x, p3y);
					pointsF[8] = new PointF(p1x, p2y);
					pointsF[9] = new PointF(x, p2y);
					pointsF[10] = new PointF(x, p1y);
					pointsF[11] = new PointF(p1x, p1y);
					break;
				#endregion

				#region Cross2
				// Plus sign with pointed arm ends on eighths. The arms span 3/8 to 5/8, and each
				// end rises one eighth to a tip on the box edge. For example, the top arm runs
				// from (3w/8, h/8) up to (w/2, 0) and back down to (5w/8, h/8).
				case (int)ShapeType.Cross2:
					p1x = x + 3 * w / 8;   
					p2x = x + 5 * w / 8;
					p3x = x + w;
					p1y = y + 3 * h / 8;
					p2y = y + 5 * h / 8;
					p3y = y + h;
					float p3lx = w / 8;
					float p3ly = h / 8;
					pointsF = new PointF[16];
					pointsF[0] = new PointF(p1x, y + p3ly);
					pointsF[1] = new PointF(x + x2, y);
					pointsF[2] = new PointF(p2x, y + p3ly);
					pointsF[3] = new PointF(p2x, p1y);
					pointsF[4] = new PointF(p3x - p3lx, p1y);
					pointsF[5] = new PointF(p3x, y + y2);
					pointsF[6] = new PointF(p3x - p3lx, p2y);
					pointsF[7] = new PointF(p2x, p2y);
					pointsF[8] = new PointF(p2x, p3y - p3ly);
					pointsF[9] = new PointF(x + x2, p3y);
					pointsF[10] = new PointF(p1x, p3y - p3ly);
					pointsF[11] = new PointF(p1x, p2y);
					pointsF[12] = new PointF(x + p3lx, p2y);
					pointsF[13] = new PointF(x, y + y2);
					pointsF[14] = new PointF(x + p3lx, p1y);
					pointsF[15] = new PointF(p1x, p1y);
					break;		
				#endregion

				#region Cross3
				// Diagonal cross. Each arm covers x4 to x6 or y4 to y6 on one edge, and
				// neighbouring arms meet at inner corners offset w/16 and h/16 from the centre,
				// which leaves a waist an eighth wide.
				case (int)ShapeType.Cross3:
					float px3 = w / 16;
					float py3 = h / 16;
					pointsF = new PointF[12];
					pointsF[0] = new PointF(x + x4, y);
					pointsF[1] = new PointF(x + x6, y);
					pointsF[2] = new PointF(x + x2 + px3, y + y2 - py3);
					pointsF[3] = new PointF(x + w, y + y4);
					pointsF[4] = new PointF(x + w, y + y6);
					pointsF[5] = new PointF(x + x2 + px3, y + y2 + py3);
					pointsF[6] = new PointF(x + x6, y + h);
					pointsF[7] = new PointF(x + x4, y + h);
					pointsF[8] = new PointF(x + x2 - px3, y + y2 + py3);
					pointsF[9] = new PointF(x + 0, y + y6);
					pointsF[10] = new PointF(x + 0, y + y4);
					pointsF[11] = new PointF(x + x2 - px3, y + y2 - py3);
					break;		
				#endregion

				#region Cross4 Cross5
				// Cross4 and Cross5 share a grid of sevenths: cx to z1z across and cy to c41 down.
				case (int)ShapeType.Cross4:
				case (int)ShapeType.Cross5:
					float cx = w / 7;
					float px = 2 * w / 7; 
					float p1 = 3 * w / 7;
					float px4 = 4 * w / 7;
					float pz = 5 * w / 7;
					float z1z = 6 * w / 7;
					float cy = h / 7;
					float cz = 2 * h / 7; 
					float c1 = 3 * h / 7;
					float c2 = 4 * h / 7;
					float c4 = 5 * h / 7;
					float c41 = 6 * h / 7;
					if (type == ShapeType.Cross4)
					{
						// Cross4 traces 36 corners on that grid, and every edge is horizontal or
						// vertical, which is why GetSmoothingMode returns None for it.
						pointsF = new PointF[36];
						pointsF[0] = new PointF(x + px, y);
						pointsF[1] = new PointF(x + pz, y);
						pointsF[2] = new PointF(x + pz, y + cy);
						pointsF[3] = new PointF(x + px4, y + cy);
						pointsF[4] = new PointF(x + px4, y + cz);
						pointsF[5] = new PointF(x + pz, y + cz);
						pointsF[6] = new PointF(x + pz, y + c1);
						pointsF[7] = new PointF(x + z1z, y + c1);
						pointsF[8] = new PointF(x + z1z, y + cz);
						pointsF[9] = new PointF(x + w, y + cz);
						pointsF[10] = new PointF(x + w, y + c4);
						pointsF[11] = new PointF(x + z1z, y + c4);
						pointsF[12] = new PointF(x + z1z, y + c2);
						pointsF[13] = new PointF(x + pz, y + c2);
						pointsF[14] = new PointF(x + pz, y + c4);
						pointsF[15] = new PointF(x + px4, y + c4);
						pointsF[16] = new PointF(x + px4, y + c41);
						pointsF[17] = new PointF(x + pz, y + c41);
						pointsF[18] = new PointF(x + pz, y + h);
						pointsF[19] = new PointF(x + px, y + h);
						pointsF[20] = new PointF(x + px, y + c41);
						pointsF[21] = new PointF(x + p1, y + c41);
						pointsF[22] = new PointF(x + p1, y + c4);
						pointsF[23] = new PointF(x + px, y + c4);
						pointsF[24] = new PointF(x + px, y + c2);
						pointsF[25] = new PointF(x + cx, y + c2);
						pointsF[26] = new PointF(x + cx, y + c4);
						pointsF[27] = new PointF(x + 0, y + c4);
						pointsF[28] = new PointF(x + 0, y + cz);
						pointsF[29] = new PointF(x + cx, y + cz);
						pointsF[30] = new PointF(x + cx, y + c1);
						pointsF[31] = new PointF(x + px, y + c1);
						pointsF[32] = new PointF(x + px, y + cz);
						pointsF[33] = new PointF(x + p1, y + cz);
						pointsF[34] = new PointF(x + p1, y + cy);
						pointsF[35] = new PointF(x + px, y + cy);
					}
					else
					{
						// Cross5 uses the same grid with 28 corners, also joined only by
						// horizontal and vertical edges.
						pointsF = new PointF[28];
						pointsF[0] = new PointF(x + px, y);
						pointsF[1] = new PointF(x + pz, y);
						pointsF[2] = new PointF(x + pz, y + cy);
						pointsF[3] = new PointF(x + px4, y + cy);
						pointsF[4] = new PointF(x + px4, y + c1);
						pointsF[5] = new PointF(x + z1z, y + c1);
						pointsF[6] = new PointF(x + z1z, y + cz);
						pointsF[7] = new PointF(x + w, y + cz);
						pointsF[8] = new PointF(x + w, y + c4);
						pointsF[9] = new PointF(x + z1z, y + c4);
						pointsF[10] = new PointF(x + z1z, y + c2);
						pointsF[11] = new PointF(x + px4, y + c2);
						pointsF[12] = new PointF(x + px4, y + c41);
						pointsF[13] = new PointF(x + pz, y + c41);
						pointsF[14] = new PointF(x + pz, y + h);
						pointsF[15] = new PointF(x + px, y + h);
						pointsF[16] = new PointF(x + px, y + c41);
						pointsF[17] = new PointF(x + p1, y + c41);
						pointsF[18] = new PointF(x + p1, y + c2);
						pointsF[19] = new PointF(x + cx, y + c2);
						pointsF[20] = new PointF(x + cx, y + c4);
						pointsF[21] = new PointF(x + 0, y + c4);
						pointsF[22] = new PointF(x + 0, y + cz);
						pointsF[23] = new PointF(x + cx, y + cz);
						pointsF[24] = new PointF(x + cx, y + c1);
						pointsF[25] = new PointF(x + p1, y + c1);
						pointsF[26] = new PointF(x + p1, y + cy);
						pointsF[27] = new PointF(x + px, y + cy);
					}
					break;		
				#endregion

				#region Cross6
				// The list visits the top, left, bottom and right bands in turn, so edges such as
				// (x6, 0) to (0, y6) run diagonally. The polygon crosses itself and forms an X.
				case (int)ShapeType.Cross6:
					pointsF = new PointF[8];
					pointsF[0] = new PointF(x + x4, y);
					pointsF[1] = new PointF(x + x6, y);
					pointsF[2] = new PointF(x + 0, y + y6);
					pointsF[3] = new PointF(x + 0, y + y4);
					pointsF[4] = new PointF(x + x6, y + h);
					pointsF[5] = new PointF(x + x4, y + h);
					pointsF[6] = new PointF(x + w, y + y4);
					pointsF[7] = new PointF(x + w, y + y6);
					break;		
				#endregion

				#region Cross7
				// Pinwheel of four triangles. pointsF[2] is the centre and is copied to indexes 5,
				// 8 and 11, so the outline returns to the centre after each triangle. PointF is a
				// struct, so each copy is a separate value.
				case (int)ShapeType.Cross7:
					pointsF = new PointF[12];
					pointsF[0] = new PointF(x + x2, y);
					pointsF[1] = new PointF(x + w, y);
					pointsF[2] = new PointF(x + x2, y + y2);
					pointsF[3] = new PointF(x + w, y + y2);
					pointsF[4] = new PointF(x + w, y + h);
					pointsF[5] = pointsF[2];
					pointsF[6] = new PointF(x + x2, y + h);
					pointsF[7] = new PointF(x + 0, y + h);
					pointsF[8] = pointsF[2];
					pointsF[9] = new PointF(x + 0, y + y2);
					pointsF[10] = new PointF(x + 0, y + 0);
					pointsF[11] = pointsF[2];
					break;		
				#endregion

				#region Cross8
				// Four blades, each a quarter wide and a quarter deep. Each blade returns to the
				// centre pointsF[3], which is copied to indexes 7, 11 and 15.
				case (int)ShapeType.Cross8:
					pointsF = new PointF[16];
					pointsF[0] = new PointF(x + x2, y);
					pointsF[1] = new PointF(x + x6, y);
					pointsF[2] = new PointF(x + x6, y + y4);
					pointsF[3] = new PointF(x + x2, y + y2);
					pointsF[4] = new PointF(x + w, y + y2);
					pointsF[5] = new PointF(x + w, y + y6);
					pointsF[6] = new PointF(x + x6, y + y6);
					pointsF[7] = pointsF[3];
					pointsF[8] = new PointF(x + x2, y + h);
					pointsF[9] = new PointF(x + x4, y + h);
					pointsF[10] = new PointF(x + x4, y + y6);
					pointsF[11] = pointsF[3];
					pointsF[12] = new PointF(x + 0, y + y2);
					pointsF[13] = new PointF(x + 0, y + y4);
					pointsF[14] = new PointF(x + x4, y + y4);
					pointsF[15] = pointsF[3];
					break;		
				#endregion

				#region Crown1
				// Flat bottom with the sides rising to y3, two valleys at mid-height (x4 and x6),
				// and a central peak at h/8.
				case (int)ShapeType.Crown1:
					pointsF = new PointF[7];
					pointsF[0] = new PointF(x + 0, y + h);
					pointsF[1] = new PointF(x + 0, y + y3); 
					pointsF[2] = new PointF(x + x4, y + y2);
					pointsF[3] = new PointF(x + x2, y + h / 8); 
					pointsF[4] = new PointF(x + x6, y + y2);
					pointsF[5] = new PointF(x + w, y + y3);
					pointsF[6] = new PointF(x + w, y + h);
					break;
				#endregion

				#region Crown2
				// Crown1 with its bottom corners moved in to w/4 and 3w/4, so the sides slope
				// inward toward the base.
				case (int)ShapeType.Crown2:
					pointsF = new PointF[7];
					pointsF[0] = new PointF(x + w / 4, y + h);
					pointsF[1] = new PointF(x + 0, y + y3); 
					pointsF[2] = new PointF(x + x4, y + y2);
					pointsF[3] = new PointF(x + x2, y + h / 8); 
					pointsF[4] = new PointF(x + x6, y + y2);
					pointsF[5] = new PointF(x + w, y + y3);
					pointsF[6] = new PointF(x + w - w / 4, y + h);
					break;
				#endregion

				#region Dart
				// The back vertex sits at x + w/8 + w/4, three eighths across, which makes the
				// four-point outline concave. The tip stops one eighth short of the right edge.
				case (int)ShapeType.Dart:
					float px8 = w / 8;
					pointsF = new PointF[4];
					pointsF[0] = new PointF(x + px8, y + 0);
					pointsF[1] = new PointF(x + w - px8, y + y2);
					pointsF[2] = new PointF(x + px8, y + h);
					pointsF[3] = new PointF(x + px8 + x4, y + y2);
					break;
				#endregion

				#region Ellipse
				case (int)ShapeType.Ellipse:
					// Builds 360 points, one per degree, around an ellipse centred in the box with
					// semi-axes w/2 and h/2. The run starts at the right middle and moves downward
					// first, because screen y grows down. iType is the half count, so i*PI/iType
					// sweeps from 0 up to just below 2*PI.
					iType = 180;	// 1 degree
					pointsF = new PointF[2 * iType];
					ax = w / 2;
					ay = h / 2;
					for (int i=0; i< 2 * iType ; i++)
					{
						fAngle = (float)(i * Math.PI / iType);
						pointsF[i] = new PointF(x + ax + ax * (float)Math.Cos(fAngle), y + ay + ay * (float)Math.Sin(fAngle));
					}
					break;
				#endregion

				#region Hexagon
				case (int)ShapeType.Hexagon:
					// ph = w / (2 cos 30 degrees) = w / 1.732 is the length of the top and bottom
					// edges, centred in the box, and p1x is the inset at each end. For w=100, ph
					// is 57.74 and p1x is 21.13, so the top edge runs from 21.13 to 78.87.
					float ph = (float)(w / (2 * Math.Cos(Math.PI / 6)));
					p1x = (w - ph) / 2;
					pointsF = new PointF[6];
					pointsF[0] = new PointF(x + p1x, y + 0);
					pointsF[1] = new PointF(x + w - p1x, y + 0);
					pointsF[2] = new PointF(x + w, y + y2);
					pointsF[3] = new PointF(x + w - p1x, y + h);
					pointsF[4] = new PointF(x + p1x, y + h);
					pointsF[5] = new PointF(x + 0, y + y2);
					break;
				#endregion

				#region Kite
				// The top and bottom tips are centred, and the shape is widest at y4, giving a
				// short upper part and a long lower part.
				case (int)ShapeType.Kite:
					pointsF = new PointF[4];
					pointsF[0] = new PointF(x + x2, y + 0);
					pointsF[1] = new PointF(x + w, y + y4);
					pointsF[2] = new PointF(x + x2, y + h);
					pointsF[3] = new PointF(x + 0, y + y4);
					break;
				#endregion

				#region Rectangle
				// Rectangle, Lasso and Text all use the box's four corners, clockwise from the
				// top-left.
				case (int)ShapeType.Rectangle:
				case (int)ShapeType.Lasso:
				case (int)ShapeType.Text:
					pointsF = new PointF[4];
					pointsF[0] = new PointF(x, y);
					pointsF[1] = new PointF(x + w, y);
					pointsF[2] = new PointF(x + w, y + h);
					pointsF[3] = new PointF(x, y + h);
					break;
				#endregion

				#region Lightning
				// Seven-point bolt. It starts on the top edge between 2w/5 and 8w/10, zigzags
				// inward near mid-height, and ends at (w/5, h) on the bottom edge.
				case (int)ShapeType.Lightning:
					pointsF = new PointF[7];
					pointsF[0] = new PointF(x + w * 2/ 5, y);
					pointsF[1] = new PointF(x + w * 8 / 10, y);
					pointsF[2] = new PointF(x + x2, y + h * 2 / 5);
					pointsF[3] = new PointF(x + w * 7 / 10, y + h * 2 / 5);
					pointsF[4] = new PointF(x + w / 5, y + h);
					pointsF[5] = new PointF(x + w * 2 / 5, y + y2);
					pointsF[6] = new PointF(x + w / 5, y + y2);
					break;
				#endregion

				#region Rhombus
				// Diamond touching the middle of each side, starting at the left middle.
				case (int)ShapeType.Rhombus:
					pointsF = new PointF[4];
					pointsF[0] = new PointF(x, y + h / 2);
					pointsF[1] = new PointF(x + w / 2, y);
					pointsF[2] = new PointF(x + w, y + h / 2);
					pointsF[3] = new PointF(x + w / 2, y + h);
					break;
				#endregion

				#region Pentagon
				case (int)ShapeType.Pentagon:
					pointsF = new PointF[5];
					// The int casts truncate each offset, so the vertices land on whole-number
					// offsets from the centre. Example w=h=100: pd1=47, pd2=15, pt1=29, pt2=40,
					// giving (50,0), (97,35), (79,90), (21,90) and (3,35). The radius is x2 across
					// and y2 down, and the top vertex is the box top.
					int pd1 = (int)(x2*Math.Cos(Math.PI/10));	
					int pd2 = (int)(y2*Math.Sin(Math.PI/10));	
					int pt1 = (int)(x2*Math.Cos(3*Math.PI/10));	
					int pt2 = (int)(y2*Math.Sin(3*Math.PI/10));	
					pointsF[0] = new PointF(x + w / 2, y);
					pointsF[1] = new PointF(x + x2+pd1,y+y2-pd2);
					pointsF[2] = new PointF(x + x2+pt1,y+y2+pt2);
					pointsF[3] = new PointF(x + x2-pt1,y+y2+pt2);
					pointsF[4] = new PointF(x + x2-pd1,y+y2-pd2);
					break;
				#endregion

				#region Octagon
				case (int)ShapeType.Octagon:
					// p1x is the corner cut. The middle side is w/(1+sqrt 2) long and centred, so
					// w=100 gives a side of 41.42 and p1x of 29.29. p1y does the same for the
					// height, so a square box gives a regular octagon.
					p1x = (float)((w - (w / (1 + Math.Sqrt(2)))) / 2);
					p1y = (float)((h - (h / (1 + Math.Sqrt(2)))) / 2);
					pointsF = new PointF[8];
					pointsF[0] = new PointF(x + p1x, y + 0);
					pointsF[1] = new PointF(x + w - p1x, y + 0);
					pointsF[2] = new PointF(x + w, y + p1y);
					pointsF[3] = new PointF(x + w, y + h - p1y);
					pointsF[4] = new PointF(x + w - p1x, y + h);
					pointsF[5] = new PointF(x + p1x, y + h);
					pointsF[6] = new PointF(x + 0, y + h - p1y);
					pointsF[7] = new PointF(x + 0, y + p1y);
					break;
				#endregion

				#region RightTriangleBottom
				// Right angle at the bottom-left; the hypotenuse runs from the top-left to the
				// bottom-right.
				case (int)ShapeType.RightTriangleBottom:
					pointsF = new PointF[3];
					pointsF[0] = new PointF(x, y);
					pointsF[1] = new PointF(x + w, y + h);
					pointsF[2] = new PointF(x, y + h);
					break;
				#endregion

				#region RightTriangleLeft
				// Right angle at the top-left.
				case (int)ShapeType.RightTriangleLeft:
					pointsF = new PointF[3];
					pointsF[0] = new PointF(x, y);
					pointsF[1] = new PointF(x + w, y);
					pointsF[2] = new PointF(x, y + h);
					break;
				#endregion

				#region RightTriangleRight
				// Right angle at the bottom-right.
				case (int)ShapeType.RightTriangleRight:
					pointsF = new PointF[3];
					pointsF[0] = new PointF(x + w, y);
					pointsF[1] = new PointF(x + w, y + h);
					pointsF[2] = new PointF(x, y + h);
					break;
				#endregion

				#region RightTriangleTop
				// Right angle at the top-right.
				case (int)ShapeType.RightTriangleTop:
					pointsF = new PointF[3];
					pointsF[0] = new PointF(x, y);
					pointsF[1] = new PointF(x + w, y);
					pointsF[2] = new PointF(x + w, y + h);
					break;
				#endregion

				#region RoundedRectangles
				case (int)ShapeType.RoundedRectangle1:
				case (int)ShapeType.RoundedRectangle2:
				case (int)ShapeType.RoundedRectangle3:
					// The corner radius is a fraction of the shorter side.
					float z = Math.Min(w,h);
					// RoundedRectangle2 gives 4, RoundedRectangle1 gives 3 and RoundedRectangle3
					// gives 5. For z=60 the radii are 15, 20 and 12.
					int iRounded = (type == ShapeType.RoundedRectangle2 ? 4 : type == ShapeType.RoundedRectangle1 ? 3 : 5);
					float xRounded = z / iRounded;
					p1x = x + xRounded;
					p2x = x + w - xRounded;
					p3x = x + w;
					p1y = y + xRounded;
					p2y = y + h - xRounded;
					p3y = y + h;
					// iType is the number of arc steps per corner. The array holds 8 straight-edge
					// points plus iType points per corner, so 8 + 4*iType in all. Example: a 90x60
					// RoundedRectangle2 has radius 15, iType 22, 96 points and a step of PI/44.
					// Below a radius of 2/3, iType is 0, the loops do not run, and the 8 edge
					// points form a chamfered outline.
					iType = (int)(3*xRounded/2);
					pointsF = new PointF[9 + 4 * iType - 1];
					pointsF[0] = new PointF(p1x, y);
					pointsF[1] = new PointF(p2x, y);
					// The step makes i=iType land on a quarter turn, so the last arc point of each
					// corner coincides with the next straight-edge point.
					dAngle = Math.PI / (2 * iType);
					// Top-right corner around (p2x, p1y), sweeping from straight up toward the
					// right edge.
					for(int i=1;i<=(iType);i++)
						pointsF[1 + i] = new PointF(p2x + xRounded * (float)Math.Sin(i * dAngle), p1y - xRounded * (float)Math.Cos(i * dAngle));
					pointsF[iType + 2] = new PointF(p3x, p1y);
					pointsF[iType + 3] = new PointF(p3x, p2y);
					// Bottom-right corner around (p2x, p2y), sweeping from the right edge down to
					// the bottom.
					for(int i=1;i<=(iType);i++)
						pointsF[iType + 3 + i] = new PointF(p2x + xRounded * (float)Math.Cos(i * dAngle), p2y + xRounded * (float)Math.Sin(i * dAngle));
					pointsF[iType + iType + 4] = new PointF(p2x, p3y);
					pointsF[iType + iType + 5] = new PointF(p1x, p3y);
					// Bottom-left corner around (p1x, p2y), sweeping from the bottom edge to the
					// left edge.
					for(int i=1;i<=(iType);i++)
						pointsF[iType + iType + 5 + i] = new PointF(p1x - xRounded * (float)Math.Sin(i * dAngle), p2y + xRounded * (float)Math.Cos(i * dAngle));
					pointsF[iType + iType + iType + 6] = new PointF(x, p2y);
					pointsF[iType + iType + iType + 7] = new PointF(x, p1y);
					// Top-left corner around (p1x, p1y). Its last point equals (p1x, y), the first
					// point, which closes the outline.
					for(int i=1;i<=(iType);i++)
						pointsF[iType + iType + iType + 7 + i] = new PointF(p1x - xRounded * (float)Math.Cos(i * dAngle), p1y - xRounded * (float)Math.Sin(i * dAngle));
					break;
				#endregion

				#region SandGlass
				// The corners are listed top-left, top-right, bottom-left, bottom-right, so the
				// two side edges cross in the middle and form an hourglass.
				case (int)ShapeType.SandGlass:
					pointsF = new PointF[4];
					pointsF[0] = new PointF(x, y);
					pointsF[1] = new PointF(x + w, y);
					pointsF[2] = new PointF(x, y + h);
					pointsF[3] = new PointF(x + w, y + h);
					break;
				#endregion

				#region Spiral1
				// Square spiral on fifths. The 12 points start inside at (2w/5, 2h/5), wind out to
				// the outer frame and back inward, with a band one fifth wide between turns.
				case (int)ShapeType.Spiral1:	
					float spt1 = w / 5;
					float spt2 = 2 * w / 5;
					float spt3 = 3 * w / 5;
					float spt4 = 4 * w / 5;
					float sph1 = h / 5;
					float sph2 = 2 * h / 5;
					float sph3 = 3 * h / 5;
					float sph4 = 4 * h / 5;
					pointsF = new PointF[12];
					pointsF[0] = new PointF(x + spt2, y + sph2);
					pointsF[1] = new PointF(x + w, y + sph2);
					pointsF[2] = new PointF(x + w, y + h);
					pointsF[3] = new PointF(x, y + h);
					pointsF[4] = new PointF(x, y + 0);
					pointsF[5] = new PointF(x + w, y + 0);
					pointsF[6] = new PointF(x + w, y + sph1);
					pointsF[7] = new PointF(x + spt1, y + sph1);
					pointsF[8] = new PointF(x + spt1, y + sph4);
					pointsF[9] = new PointF(x + spt4, y + sph4);
					pointsF[10] = new PointF(x + spt4, y + sph3);
					pointsF[11] = new PointF(x + spt2, y + sph3);
					break;	
				#endregion

				#region Spiral2
				// The same spiral on sevenths, with 16 points and one more turn.
				case (int)ShapeType.Spiral2:	
					float spt12 = w / 7;
					float spt22 = 2 * w / 7;
					float spt32 = 3 * w / 7;
					float spt42 = 4 * w / 7;
					float spt52 = 5 * w / 7;
					float spt62 = 6 * w / 7;
					float sph12 = h / 7;
					float sph22 = 2 * h / 7;
					float sph32 = 3 * h / 7;
					float sph42 = 4 * h / 7;
					float sph52 = 5 * h / 7;
					float sph62 = 6 * h / 7;
					pointsF = new PointF[16];
					pointsF[0] = new PointF(x + spt22, y + sph22);
					pointsF[1] = new PointF(x + spt52, y + sph22);
					pointsF[2] = new PointF(x + spt52, y + sph52);
					pointsF[3] = new PointF(x + 0, y + sph52);
					pointsF[4] = new PointF(x + 0, y + 0);
					pointsF[5] = new PointF(x + w, y + 0);
					pointsF[6] = new PointF(x + w, y +h);
					pointsF[7] = new PointF(x + 0, y + h);
					pointsF[8] = new PointF(x + 0, y + sph62);
					pointsF[9] = new PointF(x + spt62, y + sph62);
					pointsF[10] = new PointF(x + spt62, y + sph12);
					pointsF[11] = new PointF(x + spt12, y + sph12);
					pointsF[12] = new PointF(x + spt12, y + sph42);
					pointsF[13] = new PointF(x + spt42, y + sph42);
					pointsF[14] = new PointF(x + spt42, y + sph32);
					pointsF[15] = new PointF(x + spt22, y + sph32);
					break;	
				#endregion

				#region Spiral3
				// The same spiral on ninths with 20 points.
				case (int)ShapeType.Spiral3:	
					float spt13 = w / 9;
					float spt23 = 2 * w / 9;
					float spt33 = 3 * w / 9;
					float spt43 = 4 * w / 9;
					float spt53 = 5 * w / 9;
					float spt63 = 6 * w / 9;
					float spt73 = 7 * w / 9;
					float spt83 = 8 * w / 9;
					float sph13 = h / 9;
					float sph23 = 2 * h / 9;
					float sph33 = 3 * h / 9;
					float sph43 = 4 * h / 9;
					float sph53 = 5 * h / 9;
					float sph63 = 6 * h / 9;
					float sph73 = 7 * h / 9;
					float sph83 = 8 * h / 9;
					pointsF = new PointF[20];
					pointsF[0] = new PointF(x + spt43, y + sph43);
					pointsF[1] = new PointF(x + spt73, y + sph43);
					pointsF[2] = new PointF(x + spt73, y + sph73);
					pointsF[3] = new PointF(x + spt23, y + sph73);
					pointsF[4] = new PointF(x + spt23, y + sph23);
					pointsF[5] = new PointF(x + w, y + sph23);
					pointsF[6] = new PointF(x + w, y + h);
					pointsF[7] = new PointF(x + 0, y + h);
					pointsF[8] = new PointF(x + 0, y + 0);
					pointsF[9] = new PointF(x + w, y + 0);
					pointsF[10] = new PointF(x + w, y + sph13);
					pointsF[11] = new PointF(x + spt13, y + sph13);
					pointsF[12] = new PointF(x + spt13, y + sph83);
					pointsF[13] = new PointF(x + spt83, y + sph83);
					pointsF[14] = new PointF(x + spt83, y + sph33);
					pointsF[15] = new PointF(x + spt33, y + sph33);
					pointsF[16] = new PointF(x + spt33, y + sph63);
					pointsF[17] = new PointF(x + spt63, y + sph63);
					pointsF[18] = new PointF(x + spt63, y + sph53);
					pointsF[19] = new PointF(x + spt43, y + sph53);
					break;	
				#endregion

				#region Spiral4
				// The same spiral on elevenths with 24 points. Each finer grid adds four points
				// and one more winding.
				case (int)ShapeType.Spiral4:	
					float spt14 = w / 11;
					float spt24 = 2 * w / 11;
					float spt34 = 3 * w / 11;
					float spt44 = 4 * w / 11;
					float spt54 = 5 * w / 11;
					float spt64 = 6 * w / 11;
					float spt74 = 7 * w / 11;
					float spt84 = 8 * w / 11;
					float spt94 = 9 * w / 11;
					float spt104 = 10 * w / 11;
					float sph14 = h / 11;
					float sph24 = 2 * h / 11;
					float sph34 = 3 * h / 11;
					float sph44 = 4 * h / 11;
					float sph54 = 5 * h / 11;
					float sph64 = 6 * h / 11;
					float sph74 = 7 * h / 11;
					float sph84 = 8 * h / 11;
					float sph94 = 9 * h / 11;
					float sph104 = 10 * h / 11;
					pointsF = new PointF[24];
					pointsF[0] = new PointF(x + spt44, y + sph44);
					pointsF[1] = new PointF(x + spt74, y + sph44);
					pointsF[2] = new PointF(x + spt74, y + sph74);
					pointsF[3] = new PointF(x + spt24, y + sph74);
					pointsF[4] = new PointF(x + spt24, y + sph24);
					pointsF[5] = new PointF(x + spt94, y + sph24);
					pointsF[6] = new PointF(x + spt94, y + sph94);
					pointsF[7] = new PointF(x + 0, y + sph94);
					pointsF[8] = new PointF(x + 0, y + 0);
					pointsF[9] = new PointF(x + w, y + 0);
					pointsF[10] = new PointF(x + w, y + h);
					pointsF[11] = new PointF(x + 0, y + h);
					pointsF[12] = new PointF(x + 0, y + sph104);
					pointsF[13] = new PointF(x + spt104, y + sph104);
					pointsF[14] = new PointF(x + spt104, y + sph14);
					pointsF[15] = new PointF(x + spt14, y + sph14);
					pointsF[16] = new PointF(x + spt14, y + sph84);
					pointsF[17] = new PointF(x + spt84, y + sph84);
					pointsF[18] = new PointF(x + spt84, y + sph34);
					pointsF[19] = new PointF(x + spt34, y + sph34);
					pointsF[20] = new PointF(x + spt34, y + sph64);
					pointsF[21] = new PointF(x + spt64, y + sph64);
					pointsF[22] = new PointF(x + spt64, y + sph54);
					pointsF[23] = new PointF(x + spt44, y + sph54);
					break;	
				#endregion

				#region Star
				// Alternating stars place count inner points on an ellipse of radii xX and yY,
				// each followed by an outer point half a step further round.
				case (int)ShapeType.Star6_Alternating:		// 6x2
				case (int)ShapeType.Star8_Alternating:		// 8x2
				case (int)ShapeType.Star16_Alternating:	// 16x2
				case (int)ShapeType.Star24_Alternating:	// 24x2
				case (int)ShapeType.Star32_Alternating:	// 32x2
					xX = 5 * w / 12;	// Star X radius
					yY = 5 * h / 12;	// Star Y radius
					// Switch Star
					#region Switch {
					if (type == ShapeType.Star6_Alternating)
					{
						// Star Alternating
						count = 6;
                        xX = w / 6;
						yY = h / 6;
					}
					else if (type == ShapeType.Star8_Alternating)
					{
						// Star Alternating 8x2
						count = 8;
                        xX = w / 4;
						yY = h / 4;
					}
					else if (type == ShapeType.Star16_Alternating)
					{
						// Star Alternating 16x2
						count = 16;
                        xX = w / 8;
						yY = h / 8;
                    }
					else if (type == ShapeType.Star24_Alternating)
					{
						// Star Alternating 24x2
						count = 24;
						xX = w / 8;
						yY = h / 8;
					}
					else if (type == ShapeType.Star32_Alternating)
					{
						// Star Alternating 32x2
						count = 32;
						xX = w / 8;
						yY = h / 8;
					}
					else
					{
						// Star Alternating 4x2
						count = 4;
                        xX = w / 6;
						yY = h / 6;
					}
					#endregion
					// Two points per step, so count 6 gives 12 and count 32 gives 64.
					pointsF = new PointF[count * 2];
					// Middle.		
					ax = w / 2;
					ay = h / 2;
					for (int i=0; i<count; i++)
					{
						// First
						fAngle = i * 2 * (float)Math.PI / count;
						// First Point
						pointsF[2*i] = new PointF(x + ax + xX * (float)Math.Cos(fAngle),y + ay + yY * (float)Math.Sin(fAngle));
						// The outer points alternate in length. For even i they reach the box edge
						// (ax, ay); for odd i they stop halfway between the inner radius and the
						// edge. Example Star8_Alternating, w=h=100: xX=25 and ax=50, so even tips
						// reach 50 and odd tips 37.5, at 22.5, 67.5, 112.5 degrees and so on.
						fAngle += (float)Math.PI / count;
						// Second Point
						pointsF[2*i+1] = new PointF(x + ax + ((i%2 == 0) ? ax:(xX + (ax-xX) / 2)) * (float)Math.Cos(fAngle),y + ay +  ((i%2 == 0) ? ay:(yY + (ay-yY) / 2)) * (float)Math.Sin(fAngle));
					}
					break;	
				#endregion

				#region Star3 & Star4
				// These types share one generator: count inner vertices on an ellipse of radii xX
				// and yY, and count tips on the ellipse inscribed in the box.
				case (int)ShapeType.Star3_1:
				case (int)ShapeType.Star3_2:
				case (int)ShapeType.Star4_1:
				case (int)ShapeType.Star4_2:
				case (int)ShapeType.Star8:
				case (int)ShapeType.Star16_1:
				case (int)ShapeType.Star16_2:
				case (int)ShapeType.Star24_1:
				case (int)ShapeType.Star24_2:
				case (int)ShapeType.Star32_1:
				case (int)ShapeType.Star32_2:
				case (int)ShapeType.Star7_1:
				case (int)ShapeType.Star7_2:
				case (int)ShapeType.Star5_2:
					xX = 5 * w / 12;	// Star X radius
					yY = 5 * h / 12;	// Star Y radius
					// Switch Star
					#region Switch {
					if (type == ShapeType.Star3_1)
					{
						// Daggerboard
						count = 3;
						xX = w / 6;
						yY = h / 6;
					}
					else if (type == ShapeType.Star3_2)
					{
						// Dynamo
						count = 3;
						xX = w / 8;
						yY = h / 8;
					}
					else if (type == ShapeType.Star4_1)
					{
						// Star4
						count = 4;
						xX = w / 4;
						yY = h / 4;
					}
					else if (type == ShapeType.Star4_2)
					{
						// Lens Flare
						count = 4;
						xX = w / 6;
						yY = h / 6;
					}
					else if (type == ShapeType.Star5_2)
					{
						// Classic
						count = 5;
						xX = w / 4;
						yY = h / 4;
					}
					else if (type == ShapeType.Star7_1)
					{
						// Star7
						count = 7;
						xX = w / 4;
						yY = h / 4;
					}
					else if (type == ShapeType.Star7_2)
					{
						// Star Of David
						count = 7;
						xX = w / 5;
						yY = h / 5;
					}
					else if (type == ShapeType.Star8)
					{
						// Star8
						count = 8;
						xX = w / 4;
						yY = h / 4;
					}
					else if (type == ShapeType.Star16_1)
					{
						// Little Star16
						count = 16;
						// An inner radius of a third of the box leaves short, blunt tips.
						xX = w / 3;
						yY = h / 3;
					}
					else if (type == ShapeType.Star16_2)
					{
						// Star 32
						count = 16;
						xX = w / 8;
						yY = h / 8;
					}
					else if (type == ShapeType.Star24_1)
					{
						// Star of Wonder
						count = 24;
						xX = 3 * w / 8;
						yY = 3 * h / 8;
					}
					else if (type == ShapeType.Star24_2)
					{
						// Star Of India
						count = 24;
						xX = w / 8;
						yY = h / 8;
					}
					else if (type == ShapeType.Star32_1)
					{
						// Glowing Star
						count = 32;
						xX = 2 * w / 5;
						yY = 2 * h / 5;
					}
					else if (type == ShapeType.Star32_2)
					{
						// Five Pointed Star
						count = 32;
						xX = w / 8;
						yY = h / 8;
					}
					else
					{
						// Daggerboard
						count = 3;
						xX = w / 6;
						yY = h / 6;
					}
					#endregion
					// Two points per step, so count 3 gives 6 points and count 32 gives 64.
					pointsF = new PointF[count * 2];
					// Middle.		
					ax = w / 2;
					ay = h / 2;
					for (int i=0; i<count; i++)
					{
						// First
						fAngle = i * 2 * (float)Math.PI / count;
						// First Point
						pointsF[2*i] = new PointF(x + ax + xX * (float)Math.Cos(fAngle),y + ay + yY * (float)Math.Sin(fAngle));
						// Each tip sits PI/count after its inner vertex, halfway to the next one.
						// Example Star4_1, w=h=100: the inner radius is 25 at 0, 90, 180 and 270
						// degrees, and the tips have radius 50 at 45, 135, 225 and 315, with the
						// first inner point at (75, 50).
						fAngle += (float)Math.PI / count;
						// Second Point
						pointsF[2*i+1] = new PointF(x + ax + ax * (float)Math.Cos(fAngle),y + ay + ay * (float)Math.Sin(fAngle));
					}
					break;	
				#endregion

				#region Star5_1
				case (int)ShapeType.Star5_1:	
					// p5 and p55 are w and h divided by 2 cos 18 degrees. p7 and p8 scale them by
					// sin 18 and sin 36 degrees, and p9 is the golden ratio plus one, about 2.618,
					// which pulls in the inner vertices. Example w=h=100: p5=52.57, p7=16.25,
					// p8=30.90. Point 1 is (61.8, 36.3), point 2 is (100, 36.3), point 3 is (69.1,
					// 58.8), point 4 is (80.9, 100) and point 5 is (50, 72.7).
					float p5 = w / (2 * (float)Math.Cos(Math.PI / 10));
					float p55 = h / (2 * (float)Math.Cos(Math.PI / 10));
#pragma warning disable 0219
                    float p6 = (float)Math.Sin(Math.PI / 10);	
#pragma warning restore 0219
					float p7 = p55 * (float)Math.Sin(Math.PI / 10);
					float p8 = p5 * (float)Math.Sin(2 * Math.PI / 10);
#pragma warning disable 0219
                    float pp7 = (float)Math.Sin(2 * Math.PI / 10);
#pragma warning restore 0219
					float p9 = (1 + (float)Math.Sqrt(5)) / 2 + 1;
					pointsF = new PointF[10];
					pointsF[0] = new PointF(x + x2, y );
					pointsF[1] = new PointF(x + x2 + p8 / p9, y + p55 - p7);
					pointsF[2] = new PointF(x + w, y + p55 - p7);
					pointsF[3] = new PointF(x + x2 + x2 / p9, y + p55 + (p7 / p9));
					pointsF[4] = new PointF(x + x2 + p8, y + h);
					pointsF[5] = new PointF(x + x2, y + p55 + (p55 / p9));
					pointsF[6] = new PointF(x + x2 - p8, y + h);
					pointsF[7] = new PointF(x + x2 - x2 / p9, y + p55 + (p7 / p9));
					pointsF[8] = new PointF(x + 0, y + p55 - p7);
					pointsF[9] = new PointF(x + x2 - p8 / p9, y + p55 - p7);
					break;	
				#endregion

				#region Star6
				// Six-pointed star on thirds and quarters. Its tips are at the top and bottom
				// centre and at the four ends of the y4 and y6 lines, with the side inner vertices
				// at w/6 and 5w/6 on the middle line.
				case (int)ShapeType.Star6:	
					pointsF = new PointF[12];
					pointsF[0] = new PointF(x + x2, y);
					pointsF[1] = new PointF(x + 2 * x3, y + y4);
					pointsF[2] = new PointF(x + w, y + y4);
					pointsF[3] = new PointF(x + 5 * w / 6, y + y2);
					pointsF[4] = new PointF(x + w, y + y6);
					pointsF[5] = new PointF(x + 2 * x3, y + y6);
					pointsF[6] = new PointF(x + x2, y + h);
					pointsF[7] = new PointF(x + x3, y + y6);
					pointsF[8] = new PointF(x + 0, y + y6);
					pointsF[9] = new PointF(x + w / 6, y + y2);
					pointsF[10] = new PointF(x + 0, y + y4);
					pointsF[11] = new PointF(x + x3, y + y4);
					break;
				#endregion

				#region Squares3
				// Twelve points pass in turn along the left column, the bottom row, the right
				// column and the top row, each a quarter thick. The connecting edges cross, so the
				// bands overlap at the corners.
				case (int)ShapeType.Squares3:
					pointsF = new PointF[12];
					pointsF[0] = new PointF(x + 0, y + 0);
					pointsF[1] = new PointF(x + x4, y + 0);
					pointsF[2] = new PointF(x + x4, y + h);
					pointsF[3] = new PointF(x + 0, y + h);
					pointsF[4] = new PointF(x + 0, y + y6);
					pointsF[5] = new PointF(x + w, y + y6);
					pointsF[6] = new PointF(x + w, y + h);
					pointsF[7] = new PointF(x + x6, y + h);
					pointsF[8] = new PointF(x + x6, y + 0);
					pointsF[9] = new PointF(x + w, y + 0);
					pointsF[10] = new PointF(x + w, y + y4);
					pointsF[11] = new PointF(x + 0, y + y4);
					break;		
				#endregion

				#region TriangleBottom
				// Base along the bottom, apex at the top centre.
				case (int)ShapeType.TriangleBottom:
					pointsF = new PointF[3];
					pointsF[0] = new PointF(x, y + h);
					pointsF[1] = new PointF(x + x2, y);
					pointsF[2] = new PointF(x + w, y + h);
					break;
				#endregion

				#region TriangleLeft
				// Base on the left edge, apex at the right middle.
				case (int)ShapeType.TriangleLeft:
					pointsF = new PointF[3];
					pointsF[0] = new PointF(x, y);
					pointsF[1] = new PointF(x + w, y + y2);
					pointsF[2] = new PointF(x, y + h);
					break;
				#endregion

				#region TriangleRight
				// Base on the right edge, apex at the left middle.
				case (int)ShapeType.TriangleRight:
					pointsF = new PointF[3];
					pointsF[0] = new PointF(x + w, y);
					pointsF[1] = new PointF(x + w, y + h);
					pointsF[2] = new PointF(x, y + y2);
					break;
				#endregion

				#region TriangleTop
				// Base along the top, apex at the bottom centre.
				case (int)ShapeType.TriangleTop:
					pointsF = new PointF[3];
					pointsF[0] = new PointF(x, y);
					pointsF[1] = new PointF(x + w, y);
					pointsF[2] = new PointF(x + x2, y + h);
					break;
				#endregion

				#region Block1
				// The edge from (w, y2) back to (0, y2) crosses the vertical at x2. The
				// self-crossing outline therefore covers the top-left and bottom-right quarters,
				// which meet at the centre.
				case (int)ShapeType.Block1:
					pointsF = new PointF[6];
					pointsF[0] = new PointF(x, y);
					pointsF[1] = new PointF(x + x2, y);
					pointsF[2] = new PointF(x + x2, y + h);
					pointsF[3] = new PointF(x + w, y + h);
					pointsF[4] = new PointF(x + w, y + y2);
					pointsF[5] = new PointF(x, y + y2);
					break;
				#endregion

				#region Block2
				// L shape: the top-left quarter joined to the whole bottom half.
				case (int)ShapeType.Block2:
					pointsF = new PointF[6];
					pointsF[0] = new PointF(x , y);
					pointsF[1] = new PointF(x + x2 , y);
					pointsF[2] = new PointF(x + x2 , y + y2);
					pointsF[3] = new PointF(x + w, y + y2);
					pointsF[4] = new PointF(x + w, y + h);
					pointsF[5] = new PointF(x , y + h);
					break;
				#endregion

				#region Block3
				// L shape on thirds: the left column joined to the bottom row.
				case (int)ShapeType.Block3:
					pointsF = new PointF[6];
					pointsF[0] = new PointF(x, y);
					pointsF[1] = new PointF(x + x3, y);
					pointsF[2] = new PointF(x + x3, y + 2 * y3);
					pointsF[3] = new PointF(x + w, y + 2 * y3);
					pointsF[4] = new PointF(x + w, y + h);
					pointsF[5] = new PointF(x, y + h);
					break;
				#endregion

				#region Block4
				// The Block3 L on quarters: a left quarter column and a bottom quarter row.
				case (int)ShapeType.Block4:
					pointsF = new PointF[6];
					pointsF[0] = new PointF(x , y);
					pointsF[1] = new PointF(x + x4 , y);
					pointsF[2] = new PointF(x + x4 , y + y6);
					pointsF[3] = new PointF(x + w, y + y6);
					pointsF[4] = new PointF(x + w, y + h);
					pointsF[5] = new PointF(x , y + h);
					break;
				#endregion

				#region Block5
				// T shape: the top third across the full width plus the middle square beneath it.
				case (int)ShapeType.Block5:
					pointsF = new PointF[8];
					pointsF[0] = new PointF(x, y );
					pointsF[1] = new PointF(x + w, y);
					pointsF[2] = new PointF(x + w, y + y3);
					pointsF[3] = new PointF(x + 2 * x3, y + y3);
					pointsF[4] = new PointF(x + 2 * x3, y + 2 * y3);
					pointsF[5] = new PointF(x + x3, y + 2 * y3);
					pointsF[6] = new PointF(x + x3, y + y3);
					pointsF[7] = new PointF(x, y + y3);
					break;
				#endregion

				#region Block6
				// T shape whose middle column runs down to the bottom edge.
				case (int)ShapeType.Block6:
					pointsF = new PointF[8];
					pointsF[0] = new PointF(x, y);
					pointsF[1] = new PointF(x + w, y);
					pointsF[2] = new PointF(x + w, y + y3);
					pointsF[3] = new PointF(x + 2 * x3, y + y3);
					pointsF[4] = new PointF(x + 2 * x3, y + h);
					pointsF[5] = new PointF(x + x3, y + h);
					pointsF[6] = new PointF(x + x3, y + y3);
					pointsF[7] = new PointF(x, y + y3);
					break;
				#endregion

				#region Block7
				// The left column of thirds plus the bottom-middle square from x3 to 2x3.
				case (int)ShapeType.Block7:
					pointsF = new PointF[6];
					pointsF[0] = new PointF(x, y);
					pointsF[1] = new PointF(x + x3, y);
					pointsF[2] = new PointF(x + x3, y + 2 * y3);
					pointsF[3] = new PointF(x + 2 * x3, y + 2 * y3);
					pointsF[4] = new PointF(x + 2 * x3, y + h);
					pointsF[5] = new PointF(x + 0, y + h);
					break;
				#endregion

				#region Block8
				// Two vertical bars offset by a third: the left column from the top down to 2y3,
				// and the middle column from y3 down to the bottom.
				case (int)ShapeType.Block8:
					pointsF = new PointF[8];
					pointsF[0] = new PointF(x, y);
					pointsF[1] = new PointF(x + x3, y);
					pointsF[2] = new PointF(x + x3, y + y3);
					pointsF[3] = new PointF(x + 2 * x3, y + y3);
					pointsF[4] = new PointF(x + 2 * x3, y + h);
					pointsF[5] = new PointF(x + x3, y + h);
					pointsF[6] = new PointF(x + x3, y + 2 * y3);
					pointsF[7] = new PointF(x + 0, y + 2 * y3);
					break;
				#endregion

				#region Block9
				// Arch: the full top third with legs down the left and right thirds, leaving the
				// middle open below y3.
				case (int)ShapeType.Block9:
					pointsF = new PointF[8];
					pointsF[0] = new PointF(x, y );
					pointsF[1] = new PointF(x + w, y);
					pointsF[2] = new PointF(x + w, y + h);
					pointsF[3] = new PointF(x + 2 * x3, y + h);
					pointsF[4] = new PointF(x + 2 * x3, y + y3);
					pointsF[5] = new PointF(x + x3, y + y3);
					pointsF[6] = new PointF(x + x3, y + h);
					pointsF[7] = new PointF(x, y + h);
					break;
				#endregion

				#region Block10
				// H shape: the left and right thirds at full height, joined by the middle square
				// between y3 and 2y3.
				case (int)ShapeType.Block10:
					pointsF = new PointF[12];
					pointsF[0] = new PointF(x, y);
					pointsF[1] = new PointF(x + x3, y);
					pointsF[2] = new PointF(x + x3, y + y3);
					pointsF[3] = new PointF(x + 2 * x3, y + y3);
					pointsF[4] = new PointF(x + 2 * x3, y + 0);
					pointsF[5] = new PointF(x + w, y + 0);
					pointsF[6] = new PointF(x + w, y + h);
					pointsF[7] = new PointF(x + 2 * x3, y + h);
					pointsF[8] = new PointF(x + 2 * x3, y + 2 * y3);
					pointsF[9] = new PointF(x + x3, y + 2 * y3);
					pointsF[10] = new PointF(x + x3, y + h);
					pointsF[11] = new PointF(x, y + h);
					break;
				#endregion
			}

			// Each case above builds an axis-aligned shape, and rotation is applied once here
			// about the box centre.
			if (Rotate(type, angle))
            {
				PointF point = new PointF(x + x2, y + y2);
				for (int i = 0; i < pointsF.Length; i++)
				{
					// Each point is converted to polar form about the pivot, the angle in radians
					// is added, and the point is placed back at the same distance. Positive angles
					// turn clockwise on screen because y grows downward. Example: pivot (50,50),
					// point (100,50) and angle 90 give (50,100).
					fAngle = (float)(angle * Math.PI / 180 + Math.Atan2(pointsF[i].Y - point.Y, pointsF[i].X - point.X));
					double d = Math.Sqrt((pointsF[i].X - point.X) * (pointsF[i].X - point.X) +
							  (pointsF[i].Y - point.Y) * (pointsF[i].Y - point.Y));
					// Array elements are variables, so these assignments write directly into the
					// stored PointF. Y is computed from the saved fAngle and d, not from the new
					// X.
					pointsF[i].X = (float)(point.X + d * Math.Cos(fAngle));
					pointsF[i].Y = (float)(point.Y + d * Math.Sin(fAngle));
				}
			}
			// Returns the array this call allocated, which is null only for a type with no case at
			// an angle of 0 or 360.
			return pointsF;
		}
		#endregion
 
		#region Rotate
		/// <summary>
		/// Never rotates at exactly 0 or 360. For Rectangle, Cross1, Rhombus, Octagon, Star4_1 and
		/// Star4_2 it also declines 180, since a half turn maps each of these outlines onto itself.
		/// Other equivalent angles, such as -360 or 720, still return true.
		/// </summary>
		public static bool Rotate(ShapeType type, double angle)
		{
			if (angle != 0 && angle != 360)
			{ 
				switch(type)
				{
					case ShapeType.Rectangle:
					case ShapeType.Cross1:
					case ShapeType.Rhombus:
					case ShapeType.Octagon:
					case ShapeType.Star4_1:
					case ShapeType.Star4_2:
						if (angle != 180)		
							return true;
						break;
					default:
						return true;
				}
			}
			return false;
		}
		#endregion
		
		#region GetRectangle
		// Returns ajusted rectangle if rotation is used
		public static RectangleF GetRectangle(ShapeType type, float angle, PointF[] p, RectangleF rect)
		{
			// Computes the axis-aligned bounds of the already rotated points p and returns them in
			// place of rect when they differ. p must hold at least one point, because p[0] seeds
			// the scan. Example: a 100x100 square at 45 degrees has corners about 70.71 from the
			// centre, so the bounds grow to about 141.4 square.
			if (Rotate(type, angle))
            {
				float x2 = rect.X;
				float x = rect.Width / 2;
				float y2 = rect.Y;
				float y = rect.Height / 2;

				// Left
				float left = p[0].X;
				// Right
				float right = p[0].X;
				// Top
				float top = p[0].Y;
				// Bottom
				float bottom = p[0].Y;
				for (int i = 1; i < p.Length; i++)
				{
					if (p[i].X < left)
						left = p[i].X;
					if (p[i].Y < top)
						top = p[i].Y;
					if (p[i].X > right)
						right = p[i].X;
					if (p[i].Y > bottom)
						bottom = p[i].Y;
				}
				// The comparison is exact float inequality, so any small difference replaces the
				// position and size. When both sizes match, rect keeps its original X and Y.
				if (right - left != rect.Width ||
					bottom - top != rect.Height)
				{
					rect.X = left;
					rect.Y = top;
					rect.Width = right - left;
					rect.Height = bottom - top;
				}
				return rect;
			}
			return rect;
		}
		#endregion

		#region GetPath
		/// <summary>
		/// The rectangle and point forms unpack into the full overload. The form without an angle
		/// passes 0, which skips the rotation matrix.
		/// </summary>
		public static GraphicsPath GetPath(ShapeType type, RectangleF rect, float tension, float par1, double angle)
		{
			return GetPath(type, rect.X, rect.Y, rect.Width, rect.Height, tension, par1, angle);
		}
		public static GraphicsPath GetPath(ShapeType type, PointF p, float w, float h, float tension, float par1, double angle)
		{
			return GetPath(type, p.X, p.Y, w, h, tension, par1, angle);
		}
		public static GraphicsPath GetPath(ShapeType type, float x, float y, float w, float h, float tension, float par1)
		{
			return GetPath(type, x, y, w, h, tension, par1, 0);
		}
		#endregion

		#region GetPath Clip Art
		/// <summary>
		/// Calls the full overload with no flips and aspect-preserving scaling.
		/// </summary>
		public static GraphicsPath GetGraphicsPath(GraphicsPath graphicsPath, float x, float y, float w, float h, double angle)
		{
			return GetGraphicsPath(graphicsPath, x, y, w, h, angle, false, false, false);
		}
		public static GraphicsPath GetGraphicsPath(GraphicsPath graphicsPath, float x, float y, float w, float h, double angle, bool flipX, bool flipY, bool stretchClipArt)
		{
			// Works on a clone so the caller's path is left unchanged. The clone is returned even
			// if a transform throws, in whatever state it had reached.
			GraphicsPath gPath = (GraphicsPath)graphicsPath.Clone();
			try
			{
				RectangleF rectF = gPath.GetBounds();
				Matrix matrix = new Matrix();

				// Mirrors the path within its own bounds. Its resulting position does not matter,
				// because the centring step below moves it. Reset returns the matrix to identity
				// for the next step.
				if (flipX || flipY)
				{
					matrix.Translate(flipX ? rectF.Width : 0, flipY ? rectF.Height : 0);
					matrix.Scale(flipX ? -1 : 1, flipY ? -1 : 1);
					gPath.Transform(matrix);
					matrix.Reset();
				}

				// Scale to target size
				if (stretchClipArt)
					matrix.Scale(w / rectF.Width, h / rectF.Height);
				else
				{
					// The uniform scale uses the smaller ratio so the whole path fits. For
					// example, bounds of 50x25 into 200x200 give min(4, 8) = 4 and a 200x100
					// result.
					float fScale = Math.Min(w / rectF.Width, h / rectF.Height); ;
					matrix.Scale(fScale, fScale);
				}
				gPath.Transform(matrix);
				matrix.Reset();

				// Move to middle of shape
				rectF = gPath.GetBounds();
				// Re-reads the bounds after scaling and shifts the path so it is centred in the
				// target box. In the example, the 100-high path gets a gap of 50 above it.
				matrix.Translate(x - rectF.X + (w - rectF.Width) / 2, y - rectF.Y + (h - rectF.Height) / 2, MatrixOrder.Append);
				gPath.Transform(matrix);

				// Rotate
				if (angle != 0)
				{
					matrix.Reset();
					// Rotates about the target box centre: move the centre to the origin, rotate
					// by angle degrees, then move back. Append keeps the operations in that order.
					matrix.Translate(-x - w / 2, -y - h / 2, MatrixOrder.Append);
					matrix.Rotate((float)angle, MatrixOrder.Append);
					matrix.Translate(x + w / 2, y + h / 2, MatrixOrder.Append);
					gPath.Transform(matrix);
				}

				matrix.Dispose();
			}
			catch (Exception ex)
			{
				// Exceptions are passed to MyMessageBox.ErrorBoxDev and are not rethrown.
				MyMessageBox.ErrorBoxDev(ex);
			}
			return gPath;
		}
		#endregion

		#region GetPath
		/// <summary>
		/// Builds curved outlines from pairs of cardinal splines, from ellipses, or from a pie,
		/// then closes every figure and rotates about the box centre. tension is divided by 100
		/// before AddCurve receives it. A type with no case returns an empty path.
		/// </summary>
		public static GraphicsPath GetPath(ShapeType type, float x, float y, float w, float h, float tension, float par1, double angle)
		{
			GraphicsPath gPath = new GraphicsPath();
			float x2 = w / 2;
			float x4 = w / 4;
			float y2 = h / 2;
			float y4 = h / 4;
			PointF[] curvesPointsF;

			// Used on Curls & Spheres
			float y1 = y + par1 * h / 100;		// Top
			// y1 and y5 sit par1 percent of the height in from the top and bottom. For h=200 and
			// par1=25, y1 is y+50 and y5 is y+150; par1 of 0 puts them on the edges.
			float y5 = y + h - par1 * h / 100;	// Bottom
			// Example: 50 becomes 0.5.
			tension /= 100;
			switch(type)
			{					
				#region Curl1		// 
				// Each curl adds an upper spline, then a lower spline that runs back toward the
				// start. The array is refilled after AddCurve has already added its points to the
				// path. Here the upper arch spans the full height and the lower arch bows up to y5
				// at the centre.
				case ShapeType.Curl1:
					curvesPointsF = new PointF[3];
					curvesPointsF[0] = new PointF(x, y + h);
					curvesPointsF[1] = new PointF(x + x2, y);
					curvesPointsF[2] = new PointF(x + w, y + h);
					gPath.AddCurve(curvesPointsF, tension);
					curvesPointsF[0] = new PointF(x + w, y + h);
					curvesPointsF[1] = new PointF(x + x2, y5);
					curvesPointsF[2] = new PointF(x, y + h);
					gPath.AddCurve(curvesPointsF, tension);
					break;	
				#endregion
				#region Curl2		// |Curl
				// Corner to corner: the upper spline rises from the bottom-left to the top-right
				// with a dip to y1, and the lower returns along the bottom with a rise to y5.
				case ShapeType.Curl2:
					curvesPointsF = new PointF[4];
					curvesPointsF[0] = new PointF(x, y + h);
					curvesPointsF[1] = new PointF(x + w / 3, y);
					curvesPointsF[2] = new PointF(x + 2 * w / 3, y1);
					curvesPointsF[3] = new PointF(x + w, y);
					gPath.AddCurve(curvesPointsF, tension);
					curvesPointsF[0] = new PointF(x + w, y);
					curvesPointsF[1] = new PointF(x + 2 * w / 3, y + h);
					curvesPointsF[2] = new PointF(x + w / 3, y5);
					curvesPointsF[3] = new PointF(x, y + h);
					gPath.AddCurve(curvesPointsF, tension);
					break;	
				#endregion
				#region Curl3		// ..Curl
				// Two humps on top dipping to y1 at the centre, and a lower wave that reaches y5
				// at the quarter points.
				case ShapeType.Curl3:
					curvesPointsF = new PointF[5];
					curvesPointsF[0] = new PointF(x, y + h);
					curvesPointsF[1] = new PointF(x + x4, y );
					curvesPointsF[2] = new PointF(x + x2, y1);
					curvesPointsF[3] = new PointF(x + 3 * x4, y );
					curvesPointsF[4] = new PointF(x + w, y + h);
					gPath.AddCurve(curvesPointsF, tension);
					curvesPointsF[0] = new PointF(x + w, y + h);
					curvesPointsF[1] = new PointF(x + 3 * x4, y5);
					curvesPointsF[2] = new PointF(x + x2, y + h);
					curvesPointsF[3] = new PointF(x + x4, y5);
					curvesPointsF[4] = new PointF(x, y + h);
					gPath.AddCurve(curvesPointsF, tension);
					break;	
				#endregion
				#region Curl4		// Curl.
				// The upper arch rises from y1 at each side to the top centre, and the lower arch
				// along the bottom edge lifts to y5 in the middle.
				case ShapeType.Curl4:
					curvesPointsF = new PointF[3];
					curvesPointsF[0] = new PointF(x, y1);
					curvesPointsF[1] = new PointF(x + x2, y);
					curvesPointsF[2] = new PointF(x + w, y1);
					gPath.AddCurve(curvesPointsF, tension);
					curvesPointsF[0] = new PointF(x + w, y + h);
					curvesPointsF[1] = new PointF(x + x2, y5);
					curvesPointsF[2] = new PointF(x, y + h);
					gPath.AddCurve(curvesPointsF, tension);
					break;	
				#endregion
				#region Curl5		// **Curl
				// Curl2's wave shape with its end points moved to y1 and y5 instead of the
				// corners.
				case ShapeType.Curl5:
					curvesPointsF = new PointF[4];
					curvesPointsF[0] = new PointF(x, y1);
					curvesPointsF[1] = new PointF(x + w / 3, y);
					curvesPointsF[2] = new PointF(x + 2 * w / 3, y1);
					curvesPointsF[3] = new PointF(x + w, y );
					gPath.AddCurve(curvesPointsF, tension);
					curvesPointsF[0] = new PointF(x + w, y5);
					curvesPointsF[1] = new PointF(x + 2 * w / 3, y + h);
					curvesPointsF[2] = new PointF(x + w / 3, y5);
					curvesPointsF[3] = new PointF(x, y + h);
					gPath.AddCurve(curvesPointsF, tension);
					break;	
				#endregion
				#region Curl6		// ***Curl
				// Curl3's double wave with the upper ends at y1 and the lower wave's peaks at y5.
				case ShapeType.Curl6:
					curvesPointsF = new PointF[5];
					curvesPointsF[0] = new PointF(x, y1);
					curvesPointsF[1] = new PointF(x + x4, y );
					curvesPointsF[2] = new PointF(x + x2, y1);
					curvesPointsF[3] = new PointF(x + 3 * x4, y );
					curvesPointsF[4] = new PointF(x + w, y1);
					gPath.AddCurve(curvesPointsF, tension);
					curvesPointsF[0] = new PointF(x + w, y + h);
					curvesPointsF[1] = new PointF(x + 3 * x4, y5);
					curvesPointsF[2] = new PointF(x + x2, y + h);
					curvesPointsF[3] = new PointF(x + x4, y5);
					curvesPointsF[4] = new PointF(x, y + h);
					gPath.AddCurve(curvesPointsF, tension);
					break;	
				#endregion
				#region Curl7		// Heart right
				// Lies on the middle line: the upper spline runs from the left middle to the right
				// middle over the top, and the lower one comes back under the bottom.
				case ShapeType.Curl7:
					curvesPointsF = new PointF[4];
					curvesPointsF[0] = new PointF(x, y + y2);
					curvesPointsF[1] = new PointF(x + w / 3, y);
					curvesPointsF[2] = new PointF(x + 2 * w / 3, y1);
					curvesPointsF[3] = new PointF(x + w, y + y2);
					gPath.AddCurve(curvesPointsF, tension);
					curvesPointsF[0] = new PointF(x + w, y + y2);
					curvesPointsF[1] = new PointF(x + 2 * w / 3, y + h);
					curvesPointsF[2] = new PointF(x + w / 3, y5);
					curvesPointsF[3] = new PointF(x, y + y2);
					gPath.AddCurve(curvesPointsF, tension);
					break;	
				#endregion
				#region Curl8		// Heart left 
				// The same as Curl7 with five points per half, dipping to y1 and y5 at the centre.
				case ShapeType.Curl8:
					curvesPointsF = new PointF[5];
					curvesPointsF[0] = new PointF(x, y + y2);
					curvesPointsF[1] = new PointF(x + x4, y );
					curvesPointsF[2] = new PointF(x + x2, y1);
					curvesPointsF[3] = new PointF(x + 3 * x4, y );
					curvesPointsF[4] = new PointF(x + w, y + y2);
					gPath.AddCurve(curvesPointsF, tension);
					curvesPointsF[0] = new PointF(x + w, y + y2);
					curvesPointsF[1] = new PointF(x + 3 * x4, y5);
					curvesPointsF[2] = new PointF(x + x2, y + h);
					curvesPointsF[3] = new PointF(x + x4, y5);
					curvesPointsF[4] = new PointF(x, y + y2);
					gPath.AddCurve(curvesPointsF, tension);
					break;	
				#endregion
				#region Curl9		// |\none
				// The upper spline is an arch over the full height. The lower one starts at the
				// top-right and dips to the bottom centre, so the two cross.
				case ShapeType.Curl9:
					curvesPointsF = new PointF[3];
					curvesPointsF[0] = new PointF(x, y + h);
					curvesPointsF[1] = new PointF(x + x2, y);
					curvesPointsF[2] = new PointF(x + w, y + h);
					gPath.AddCurve(curvesPointsF, tension);
					curvesPointsF[0] = new PointF(x + w, y );
					curvesPointsF[1] = new PointF(x + x2, y + h);
					curvesPointsF[2] = new PointF(x, y);
					gPath.AddCurve(curvesPointsF, tension);
					break;	
				#endregion
				#region Curl10		// /\
				// Lens between the left and right middles, reaching the top centre on one side and
				// the bottom centre on the other.
				case ShapeType.Curl10:
					curvesPointsF = new PointF[3];
					curvesPointsF[0] = new PointF(x, y + y2);
					curvesPointsF[1] = new PointF(x + x2, y);
					curvesPointsF[2] = new PointF(x + w, y + y2);
					gPath.AddCurve(curvesPointsF, tension);
					curvesPointsF[0] = new PointF(x + w, y + y2);
					curvesPointsF[1] = new PointF(x + x2, y + h);
					curvesPointsF[2] = new PointF(x, y + y2);
					gPath.AddCurve(curvesPointsF, tension);
					break;	
				#endregion
				#region Curl11		// zig-zag-
				// One S-wave from the left middle to the right middle, then its mirror back,
				// giving two crossing waves.
				case ShapeType.Curl11:
					curvesPointsF = new PointF[5];
					curvesPointsF[0] = new PointF(x, y + y2);
					curvesPointsF[1] = new PointF(x + x4, y );
					curvesPointsF[2] = new PointF(x + x2, y + y2);
					curvesPointsF[3] = new PointF(x + x2 + x4, y + h);
					curvesPointsF[4] = new PointF(x + w, y + y2);
					gPath.AddCurve(curvesPointsF, tension);
					curvesPointsF[0] = new PointF(x + w, y + y2);
					curvesPointsF[1] = new PointF(x + x2 + x4, y );
					curvesPointsF[2] = new PointF(x + x2, y + y2);
					curvesPointsF[3] = new PointF(x + x4, y + h);
					curvesPointsF[4] = new PointF(x, y + y2);
					gPath.AddCurve(curvesPointsF, tension);
					break;	
				#endregion
				#region Curl12		// zig-zag-zig
				// The same pattern on sixths, with three swings each way.
				case ShapeType.Curl12:
					curvesPointsF = new PointF[7];
					curvesPointsF[0] = new PointF(x, y + y2);
					curvesPointsF[1] = new PointF(x + w / 6, y );
					curvesPointsF[2] = new PointF(x + w / 3, y + y2);
					curvesPointsF[3] = new PointF(x + x2, y + h);
					curvesPointsF[4] = new PointF(x + 4 * w / 6, y + y2);
					curvesPointsF[5] = new PointF(x + 5 * w / 6, y);
					curvesPointsF[6] = new PointF(x + w , y + y2);
					gPath.AddCurve(curvesPointsF, tension);
					curvesPointsF[0] = new PointF(x + w, y + y2);
					curvesPointsF[1] = new PointF(x + 5 * w / 6, y + h);
					curvesPointsF[2] = new PointF(x + 4 * w / 6, y + y2);
					curvesPointsF[3] = new PointF(x + x2, y );
					curvesPointsF[4] = new PointF(x + w / 3, y + y2);
					curvesPointsF[5] = new PointF(x + w / 6, y + h);
					curvesPointsF[6] = new PointF(x, y + y2);
					gPath.AddCurve(curvesPointsF, tension);
					break;	
				#endregion
				#region Curl13		// W curl
				case ShapeType.Curl13:
					// z2 is the height of an equilateral triangle with side h, z3 centres that
					// band vertically, and z6, a tenth of the shorter side, bows each edge.
					// Example h=100: z2=86.6 and z3=6.7, so z4 is y+6.7 and z5 is y+93.3. The
					// three splines run from the top centre to the bottom-right, to the
					// bottom-left, and back.
					float z2 = (float)(h * Math.Sqrt(3) / 2);
					float z3 = (h - z2) / 2;			// Vertical middle section
					float z4 = y + z3;
					float z5 = y + h - z3;
					float z6 = (float)(Math.Min(w, h) / 10);
					curvesPointsF = new PointF[4];
					curvesPointsF[0] = new PointF(x + x2, z4);
					curvesPointsF[1] = new PointF(x + x2 + w / 8 + z6 / 2 * (float)Math.Sqrt(3), z4 + z2 / 4 - z6 / 2);
					curvesPointsF[2] = new PointF(x + w - w / 8 - z6 / 2 * (float)Math.Sqrt(3), z4 + 3 * z2 / 4 + z6 / 2);
					curvesPointsF[3] = new PointF(x + w, z5);
					gPath.AddCurve(curvesPointsF, tension);
					curvesPointsF[0] = new PointF(x + w, z5);
					curvesPointsF[1] = new PointF(x + 3 * w / 4, z5 + z6);
					curvesPointsF[2] = new PointF(x + w / 4, z5 - z6);
					curvesPointsF[3] = new PointF(x  , z5);
					gPath.AddCurve(curvesPointsF, tension);
					curvesPointsF[0] = new PointF(x, z5);
					curvesPointsF[1] = new PointF(x +  w / 8 - z6 / 2 * (float)Math.Sqrt(3),z4 + 3 * z2 / 4 - z6 / 2);
					curvesPointsF[2] = new PointF(x + 3 * w / 8 + z6 / 2 * (float)Math.Sqrt(3), z4  + z2 / 4 + z6 / 2);
					curvesPointsF[3] = new PointF(x + x2, z4);
					gPath.AddCurve(curvesPointsF, tension);
					break;	
				#endregion
				#region Heart1		// bottomup 
				// The two splines meet at the bottom point (x2, h) and the top notch (x2, h/5).
				// Each lobe passes the side at 4h/10 and the top edge at w/5 or 4w/5.
				case ShapeType.Heart1:
					curvesPointsF = new PointF[4];
					curvesPointsF[0] = new PointF(x + x2, y + h);
					curvesPointsF[1] = new PointF(x + 0, y + 4 * h / 10);
					curvesPointsF[2] = new PointF(x + w / 5, y + 0);
					curvesPointsF[3] = new PointF(x + x2, y + h / 5);
					gPath.AddCurve(curvesPointsF, tension);
					curvesPointsF[0] = new PointF(x + x2, y + h / 5);
					curvesPointsF[1] = new PointF(x + 4 * w / 5, y + 0);
					curvesPointsF[2] = new PointF(x + w, y + 4 * h / 10);
					curvesPointsF[3] = new PointF(x + x2, y + h);
					gPath.AddCurve(curvesPointsF, tension);
					break;	
				#endregion
				#region Heart2		// topdown 
				// The same lobes with the sides at mid-height and a deeper notch at h/4.
				case ShapeType.Heart2:
					curvesPointsF = new PointF[4];
					curvesPointsF[0] = new PointF(x + x2, y + h);
					curvesPointsF[1] = new PointF(x + 0, y + y2);
					curvesPointsF[2] = new PointF(x + w / 5, y + 0);
					curvesPointsF[3] = new PointF(x + x2, y + h / 4);
					gPath.AddCurve(curvesPointsF, tension);
					curvesPointsF[0] = new PointF(x + x2, y + h / 4);
					curvesPointsF[1] = new PointF(x + 4 * w / 5, y + 0);
					curvesPointsF[2] = new PointF(x + w, y + y2);
					curvesPointsF[3] = new PointF(x + x2, y + h);
					gPath.AddCurve(curvesPointsF, tension);
					break;	
				#endregion
				#region Sphere1		// |Globe |mirror
				// The outline plus one ellipse half as wide, sharing the box centre.
				case ShapeType.Sphere1:
					gPath.AddEllipse(x, y, w, h);
					gPath.AddEllipse(x + x4, y, w - x2, h);
					break;	
				#endregion
				#region Sphere2		// Globe.
				// The outline plus one ellipse half as tall.
				case ShapeType.Sphere2:
					gPath.AddEllipse(x, y, w, h);
					gPath.AddEllipse(x, y + y4, w, h - y2);
					break;	
				#endregion
				#region Sphere3		//- Globe |mirror
				// No outline: only the half-wide and half-tall ellipses, crossing each other.
				case ShapeType.Sphere3:
					gPath.AddEllipse(x + x4, y, w - x2, h);
					gPath.AddEllipse(x, y + y4, w, h - y2);
					break;	
				#endregion
				#region Sphere4		//** Globe
				// Two narrow ellipses (2/3 and 1/3 wide) and two flat ones (2/3 and 1/3 tall),
				// with no outline.
				case ShapeType.Sphere4:
					gPath.AddEllipse(x + w / 6, y, w - w / 3, h);
					gPath.AddEllipse(x + w / 3, y, w - 2 * w / 3, h);
					gPath.AddEllipse(x, y + h / 6, w, h - h / 3);
					gPath.AddEllipse(x, y + h / 3, w, h - 2 * h / 3);
					break;	
				#endregion
				#region Sphere5		//-*Globe |mirror
				// The outline plus the half-wide and half-tall ellipses.
				case ShapeType.Sphere5:
					gPath.AddEllipse(x, y, w, h);
					gPath.AddEllipse(x + x4, y, w - x2, h);
					gPath.AddEllipse(x, y + y4, w, h - y2);
					break;	
				#endregion
				#region Sphere6		//***Globe |mirror
				// The outline plus the Sphere4 set.
				case ShapeType.Sphere6:
					gPath.AddEllipse(x, y, w, h);
					gPath.AddEllipse(x + w / 6, y, w - w / 3, h);
					gPath.AddEllipse(x + w / 3, y, w - 2 * w / 3, h);
					gPath.AddEllipse(x, y + h / 6, w, h - h / 3);
					gPath.AddEllipse(x, y + h / 3, w, h - 2 * h / 3);
					break;	
				#endregion
				#region Pie			
				case ShapeType.Pie: // Pie is degrees/360 Pie is 0-100 to convert to 0-360degrees
					// The sweep is par1 percent of a full turn, negated, so it runs
					// counter-clockwise from the 3 o'clock start. For par1=25 it is -90 degrees, a
					// quarter slice in the top-right.
					gPath.AddPie(x, y, w, h, 0, -par1 * 360 / 100);
					break;	
				#endregion
			}
			// Joins each open figure's end back to its start.
			gPath.CloseAllFigures();

			// Applies the same centre rotation as GetGraphicsPath whenever angle is non-zero.
			// Unlike GetShape, an angle of 360 or 180 still transforms here.
			if (angle != 0) 
			{
				Matrix matrix = new Matrix();
				matrix.Translate(-x - w / 2, -y - h / 2, MatrixOrder.Append);
				matrix.Rotate((float)angle, MatrixOrder.Append);
				matrix.Translate(x + w / 2, y + h / 2, MatrixOrder.Append);
				gPath.Transform(matrix);
				matrix.Dispose();
			}
			return gPath;
		}
		#endregion
	}
}
