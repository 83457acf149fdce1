using System;
using System.Linq;
using System.Drawing;

namespace JaldaLio
{
    /// <summary>
    /// One wandering stroke. From and To are its ends, and points holds start, bent middle and end.
    /// </summary>
    public class Blip
    {
        public float direction;
        public bool flip;
        public bool drip;
        public PointF From = new PointF();
        public PointF To = new PointF();
        public Color color;
        public PointF[] points = new PointF[3];
        public float curve=1;

        public Blip(Color c)
        {
            color = c;
        }

        /// <summary>
        /// Call this before setting the next To. A zero-length segment gets heading 0, along +X.
        /// </summary>
        public void preblip()
        {
            direction = (float)Math.Atan2((To.Y - From.Y), (To.X - From.X + .0001));
            From = new PointF(To.X, To.Y);

        }

        /// <summary>
        /// Call this only after From, To, flip and curve are final.
        /// </summary>
        public void setblip()
        {

            points[0] = new PointF(From.X, From.Y);
            points[2] = new PointF(To.X, To.Y);
            points[1] = ThirdPoint(From, MidPoint(From, To), flip,curve);

        }
        float interp(float p1, float p2, float i)
        {
            return p2 * i + p1 - p1 * i;
        }

        float Distance(PointF p1, PointF p2)
        {
            //finds the distance between two points using the Pythagorean Theorem
            double a = Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2);
            return (float)Math.Sqrt(a);
        }

        PointF ThirdPoint(PointF p1, PointF p2, bool flip, float curve)
        {
            //Finds a third point off p2, perpendicular to the line from p1 to p2,
            //scaled by curve. flip is a bool that can flip the resulting triangle
            //from one side to another. 
            float tanPI3 = (float)(1 / Math.Sqrt(3)); //finds the tangent of pi / 6

            float x;
            float y;
            if (!flip)
            {
                x = p2.X + (tanPI3 * (p1.Y - p2.Y));
                y = p2.Y + (tanPI3 * (p2.X - p1.X));
            }
            else
            {
                x = p2.X + (tanPI3 * (p2.Y - p1.Y));
                y = p2.Y + (tanPI3 * (p1.X - p2.X));
            }

            // From (0,0) to (10,0) gives (5, 2.89), or (5, -2.89) when flipped. A curve of 0.5
            // halves the bend, and 0 straightens it.
            x = (x - p2.X) * curve + p2.X;
            y = (y - p2.Y) * curve + p2.Y;


            return new PointF(x, y);
        }

        PointF MidPoint(PointF p1, PointF p2)
        {
            float x = p1.X + p2.X;
            float y = p1.Y + p2.Y;
            x = x / 2;
            y = y / 2;
            return new PointF(x, y);
        }




    }
}
