/*
 * Static helpers for clamping numbers and for Point-array geometry: distance, removing and
 * inserting an element, centroid, and translating, scaling or rotating around a center. The
 * transforms build new arrays and leave the source untouched. Empty input, or an out-of-range
 * index in RemoveP and InsertP, returns the source reference itself.
 */
using System;
using System.Drawing;

using PaintDotNet;

namespace LorveTec
{
	public class MyUtils
	{

		#region "Methods"

		/// <summary>
		/// Inclusive range that assumes l &lt;= h, e.g. clamp(12, 0, 10) gives 10.
		/// </summary>
		public static int clamp(int p, int l, int h)
		{
			p = (p < l ? l : p > h ? h : p);
			return p;
		}

		public static int clampD(double p, int l, int h)
		{
			p = (p < l ? l : p > h ? h : p);
			// The cast truncates toward zero, e.g. clampD(3.7, 0, 10) gives 3.
			return (int)p;
		}

		/// <summary>
		/// Right and Bottom are included even though they lie one past the rectangle's last pixel.
		/// </summary>
		public static Point clampP(Point p, Rectangle r)
		{
			p.X = (p.X < r.Left ? r.Left : p.X > r.Right ? r.Right : p.X);
			p.Y = (p.Y < r.Top ? r.Top : p.Y > r.Bottom ? r.Bottom : p.Y);
			return p;
		}

		public static double Pythag(double p1, double p2)
		{
			return Math.Sqrt((p1 * p1 + p2 * p2));
		}

		public static double PythagP(Point p1, Point p2)
		{
			return Math.Sqrt((((p2.X - p1.X) * (p2.X - p1.X)) + ((p2.Y - p1.Y) * (p2.Y - p1.Y))));
		}

		public static Point[] RemoveP(Point[] source, int index)
		{
			Point[] src = new Point[Math.Max(source.Length - 1, 0)];
			if (index > -1 && index < source.Length) {
				// E.g. length 4 and index 1: element 0 is kept, then elements 2 and 3 move into
				// positions 1 and 2.
				Array.Copy(source, 0, src, 0, index);
				Array.Copy(source, index + 1, src, index, (source.Length - index - 1));
				return src;
			} else {
				return source;
			}
		}

		public static Point[] InsertP(Point[] source, int index, Point p)
		{
			Point[] src = new Point[source.Length + 1];
			// Inserts after index, so index must be below Length-1. The point cannot be appended
			// after the last element.
			if (index > -1 && index < source.Length - 1) {
				// Copies the whole source shifted right by one, then the next copy restores the
				// head unshifted. For [a,b,c] and index 0 this gives [a,a,b,c], and then
				// [a,p,b,c].
				Array.Copy(source, 0, src, 1, source.Length);
				Array.Copy(source, 0, src, 0, index + 1);
				src[index + 1] = p;
				return src;
			} else {
				return source;
			}
		}


		public static Point Centroid(Point[] source)
		{
			Point p = new Point();
			if ((source.Length == 0)) {
				return p;
			} else {
				foreach (Point n in source) {
					p.X += n.X;
					p.Y += n.Y;
				}
			}
			// Integer division truncates, e.g. an X sum of 5 over 2 points gives 2.
			p.X /= source.Length;
			p.Y /= source.Length;
			return p;
		}

		public static Point[] ShiftArray(Point[] source, int x, int y)
		{
			if ((source.Length == 0)) {
				return source;
			} else {
				Point[] p = new Point[source.Length];
				Array.Copy(source, p, source.Length);
				for (int n = 0; n < source.Length; n++) {
					p[n].X += x;
					p[n].Y += y;
				}
				return p;
			}
		}

		public static Point[] ScaleArray(Point[] source, Point center, double x, double y)
		{
			if ((source.Length == 0)) {
				return source;
			} else {
				Point[] p = new Point[source.Length];
				Array.Copy(source, p, source.Length);
				for (int n = 0; n < source.Length; n++) {
					// E.g. X 10, center 4 and factor 1.5 give (6*1.5)+4 = 13, truncated to int.
					p[n].X = (int)((p[n].X - center.X) * x + center.X);
					p[n].Y = (int)((p[n].Y - center.Y) * y + center.Y);
				}
				return p;
			}
		}

		public static Point[] RotateArray(Point[] source, Point center, double Pre, double Post)
		{
			if ((source.Length == 0)) {
				return source;
			} else {
				Point[] p = new Point[source.Length];
				Array.Copy(source, p, source.Length);
				for (int n = 0; n < source.Length; n++) {
					// Turns each point by Post-Pre radians. With Y pointing down, a positive angle
					// turns points counterclockwise on screen: at 90° the offset (1,0) becomes
					// (0,-1).
					p[n].X = center.X + (int)(Math.Cos(Post - Pre) * (source[n].X - center.X) + Math.Sin(Post - Pre) * (source[n].Y - center.Y));
					p[n].Y = center.Y + (int)(Math.Cos(Post - Pre) * (source[n].Y - center.Y) - Math.Sin(Post - Pre) * (source[n].X - center.X));
				}
				return p;
			}
		}
		#endregion

	}
}
