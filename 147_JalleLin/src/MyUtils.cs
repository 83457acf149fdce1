using System;
using System.Drawing;

namespace JalleLin
{
    /// <summary>
    /// Static helpers for clamping points and measuring lengths in preview screen space.
    /// </summary>
    internal class MyUtils       
    {
        public static int clamp(int p, int l, int h)           
        {
            p = p < l ? l : p > h ? h : p;
            return p;
        }

        /// <summary>
        /// Right and Bottom count as inside here, so a point can land one past the last pixel
        /// column or row.
        /// </summary>
        public static Point clampP(Point p, Rectangle r)
        {
            p.X = p.X < r.Left ? r.Left : p.X > r.Right ? r.Right : p.X;
            p.Y = p.Y < r.Top ? r.Top : p.Y > r.Bottom ? r.Bottom : p.Y;
            return p;
        }

        public static double Pythag(double p1, double p2)
        {
            return Math.Sqrt(p1 * p1 + p2 * p2);
        }

        public static double PythagP(Point p1, Point p2)
        {
            return System.Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
        }

    }
}
