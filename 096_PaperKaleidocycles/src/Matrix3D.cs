using System;

namespace PaperKaleidocycles
{
    /// <summary>
    /// Affine 3D transform. Each operation is appended: it acts after those called before it, as
    /// MatrixOrder.Append does for the 2D Matrix. Rotations are right-handed, in radians.
    /// </summary>
    public class Matrix3D
    {
        // Rows of the 3x4 matrix; column 3 is the translation. p' = m · (p, 1).
        private double[,] m = new double[3, 4];

        public Matrix3D()
        {
            Reset();
        }

        /// <summary>
        /// Back to the identity.
        /// </summary>
        public void Reset()
        {
            m = new double[3, 4];
            m[0, 0] = m[1, 1] = m[2, 2] = 1;
        }

        private void Append(double[,] a)
        {
            double[,] r = new double[3, 4];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    r[i, j] = a[i, 0] * m[0, j] + a[i, 1] * m[1, j] + a[i, 2] * m[2, j] + (j == 3 ? a[i, 3] : 0);
                }
            }
            m = r;
        }

        private void RotateX(double rad)
        {
            double c = Math.Cos(rad), s = Math.Sin(rad);
            Append(new double[,] { { 1, 0, 0, 0 }, { 0, c, -s, 0 }, { 0, s, c, 0 } });
        }

        private void RotateY(double rad)
        {
            double c = Math.Cos(rad), s = Math.Sin(rad);
            Append(new double[,] { { c, 0, s, 0 }, { 0, 1, 0, 0 }, { -s, 0, c, 0 } });
        }

        public void RotateZ(double rad)
        {
            double c = Math.Cos(rad), s = Math.Sin(rad);
            Append(new double[,] { { c, -s, 0, 0 }, { s, c, 0, 0 }, { 0, 0, 1, 0 } });
        }

        /// <summary>
        /// Turns about X, then Y, then Z.
        /// </summary>
        public void RotateXYZ(double radX, double radY, double radZ)
        {
            RotateX(radX);
            RotateY(radY);
            RotateZ(radZ);
        }

        /// <summary>
        /// Turns by rad about the axis through the origin along the unit vector u (Rodrigues).
        /// </summary>
        public void RotateAtUnitVector(Point3D u, double rad)
        {
            double c = Math.Cos(rad), s = Math.Sin(rad), t = 1 - c;
            Append(new double[,] {
                { t * u.X * u.X + c, t * u.X * u.Y - s * u.Z, t * u.X * u.Z + s * u.Y, 0 },
                { t * u.X * u.Y + s * u.Z, t * u.Y * u.Y + c, t * u.Y * u.Z - s * u.X, 0 },
                { t * u.X * u.Z - s * u.Y, t * u.Y * u.Z + s * u.X, t * u.Z * u.Z + c, 0 } });
        }

        public void Scale(double s)
        {
            Scale(s, s, s);
        }

        public void Scale(double x, double y, double z)
        {
            Append(new double[,] { { x, 0, 0, 0 }, { 0, y, 0, 0 }, { 0, 0, z, 0 } });
        }

        public void Translate(double x, double y, double z)
        {
            Append(new double[,] { { 1, 0, 0, x }, { 0, 1, 0, y }, { 0, 0, 1, z } });
        }

        public void TransformPoints(Point3D[] points)
        {
            TransformPoints(points, 0, points.Length);
        }

        /// <summary>
        /// Transforms count points in place, starting at index start.
        /// </summary>
        public void TransformPoints(Point3D[] points, int start, int count)
        {
            for (int i = start; i < start + count; i++)
            {
                Point3D p = points[i];
                points[i] = new Point3D(
                    m[0, 0] * p.X + m[0, 1] * p.Y + m[0, 2] * p.Z + m[0, 3],
                    m[1, 0] * p.X + m[1, 1] * p.Y + m[1, 2] * p.Z + m[1, 3],
                    m[2, 0] * p.X + m[2, 1] * p.Y + m[2, 2] * p.Z + m[2, 3]);
            }
        }
    }
}
