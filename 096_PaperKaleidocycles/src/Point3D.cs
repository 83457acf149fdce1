using System.Drawing;

namespace PaperKaleidocycles
{
    /// <summary>
    /// A point or vector in 3D. Plain fields, so that an out parameter is assigned field by field.
    /// </summary>
    public struct Point3D
    {
        public double X, Y, Z;

        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// The point projected along Z onto the drawing plane.
        /// </summary>
        public PointF XY()
        {
            return new PointF((float)X, (float)Y);
        }
    }
}
