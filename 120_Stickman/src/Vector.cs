/*
 * A small 2D vector of doubles with static arithmetic, used here to measure distances between
 * joint positions.
 */
namespace Stickman
{
    using System.Drawing;
    using System; 

    internal struct Vector
    {
        public double X;
        public double Y;

        public Vector(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// Parses text such as "3,4". Text that does not split into exactly two comma-separated
        /// parts throws ArgumentException, and each part goes through double.Parse.
        /// </summary>
        public Vector(string str)
        {
            string[] strArray = str.Split(new char[] { ',' });
            if (strArray.Length != 2)
            {
                throw new ArgumentException();
            }
            this.X = double.Parse(strArray[0]);
            this.Y = double.Parse(strArray[1]);
        }

        public static Vector Create(double x, double y)
        {
            // Assigning both fields makes the uninitialized local definitely assigned, so it can
            // be returned without calling a constructor.
            Vector vector;
            vector.X = x;
            vector.Y = y;
            return vector;
        }

        public static Vector Create(PointF p)
        {
            Vector vector;
            vector.X = p.X;
            vector.Y = p.Y;
            return vector;
        }

        public static Vector Multiply(double n, Vector v)
        {
            Vector vector;
            vector.X = v.X * n;
            vector.Y = v.Y * n;
            return vector;
        }

        public static Vector Subtract(Vector v1, Vector v2)
        {
            Vector vector;
            vector.X = v1.X - v2.X;
            vector.Y = v1.Y - v2.Y;
            return vector;
        }

        public static Vector Addition(Vector v1, Vector v2)
        {
            Vector vector;
            vector.X = v1.X + v2.X;
            vector.Y = v1.Y + v2.Y;
            return vector;
        }

        public static double Dot(Vector v1, Vector v2)
        {
            return ((v1.X * v2.X) + (v1.Y * v2.Y));
        }

        public static double Magnitude(Vector v)
        {
            return Math.Sqrt(Dot(v, v));
        }

        public static Vector Normalize(Vector v)
        {
            double num;
            double num2 = Magnitude(v);
            // A zero vector is scaled by positive infinity, and since 0 times infinity is NaN, the
            // result is (NaN, NaN) rather than an exception.
            if (num2 == 0.0)
            {
                num = double.PositiveInfinity;
            }
            else
            {
                num = 1.0 / num2;
            }
            return Multiply(num, v);
        }

        /// <summary>
        /// Returns the z part of the 3D cross product as a float. (1,0) with (0,1) gives 1, and
        /// swapped they give -1, so the sign tells which way one vector turns to reach the other.
        /// </summary>
        public static float Cross(Vector v1, Vector v2)
        {
            return (float)((v1.X * v2.Y) - (v1.Y * v2.X));
        }

        public static bool Equals(Vector v1, Vector v2)
        {
            return ((v1.X == v2.X) && (v1.Y == v2.Y));
        }

        /// <summary>
        /// True only when both components equal i, so (2,2) matches 2 but (2,0) does not.
        /// </summary>
        public static bool Equals(Vector v1, int i)
        {
            return ((v1.X == i) && (v1.Y == i));
        }

        public static bool EqualsZero(Vector v1)
        {
            return ((v1.X == 0.0) && (v1.Y == 0.0));
        }

        public override string ToString()
        {
            return (("(" + this.X.ToString() + ", " + this.Y.ToString() + ")"));
        }
    }
}
