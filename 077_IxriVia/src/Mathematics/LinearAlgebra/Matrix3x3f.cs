using System;
using System.Runtime.InteropServices;

namespace IxriVia.Mathematics.LinearAlgebra
{
    /// <summary>
    /// 3x3 Matrix of floats.
    /// </summary>
    [StructLayout ( LayoutKind.Sequential, Pack = 4 )]
    public struct Matrix3x3f
    {
        #region definitions

        /// <summary>
        /// Matrix element 0,0.
        /// </summary>
        public float M11;

        /// <summary>
        /// Matrix element 0,1.
        /// </summary>
        public float M12;

        /// <summary>
        /// Matrix element 0,2.
        /// </summary>
        public float M13;

        /// <summary>
        /// Matrix element 1,0.
        /// </summary>
        public float M21;

        /// <summary>
        /// Matrix element 1,1.
        /// </summary>
        public float M22;

        /// <summary>
        /// Matrix element 1,2.
        /// </summary>
        public float M23;

        /// <summary>
        /// Matrix element 2,0.
        /// </summary>
        public float M31;

        /// <summary>
        /// Matrix element 2,1.
        /// </summary>
        public float M32;

        /// <summary>
        /// Matrix element 2,2.
        /// </summary>
        public float M33;

        /// <summary>
        /// The identity matrix.
        /// </summary>
        public static readonly Matrix3x3f Identity = new Matrix3x3f { M11 = 1f, M22 = 1f, M33 = 1f };

        #endregion

        #region construction
        /// <summary>
        /// Builds rotation times scale plus translation; row 0 is scaled by scaleX and row 1 by
        /// scaleY, so scaling is applied after rotating. Example: angle 0, scale 2 and 3 gives M11
        /// = 2, M22 = 3 and the last row 0, 0, 1.
        /// </summary>
        public Matrix3x3f ( float rotationAngle, float scaleX, float scaleY, float translateX, float translateY )
        {
            double sin = Math.Sin ( rotationAngle );
            double cos = Math.Cos ( rotationAngle );

            M11 = (float)( cos * scaleX );
            M12 = (float)( -sin * scaleX );
            M13 = translateX;

            M21 = (float)( sin * scaleY );
            M22 = (float)( cos * scaleY );
            M23 = translateY;

            M31 = 0;
            M32 = 0;
            M33 = 1;
        }

        /// <summary>
        /// Copies values into the fields in row-major order from M11 onward, relying on the
        /// sequential layout. Fewer than nine values leave the rest unchanged; more than nine write
        /// past the struct.
        /// </summary>
        public unsafe void Assign ( float[] values )
        {
            fixed ( float* ps = &M11 )
            {
                for ( int i = 0; i < values.Length; i++ )
                    ps[ i ] = values[ i ];
            }
        }

        /// <summary>
        /// Returns/Sets a matrix element.
        /// </summary>
        /// <param name="r">Row Index</param>
        /// <param name="c">Column Index</param>
        public unsafe float this[ int r, int c ]
        {
            // Index r * 3 + c follows the field order, so [1,2] is M23 at offset 5. Indices are
            // not checked, and anything outside 0..2 reads or writes outside the struct.
            get { fixed ( float* p = &M11 ) { return p[ r * 3 + c ]; } }
            set { fixed ( float* p = &M11 ) { p[ r * 3 + c ] = value; } }
        }
        #endregion

        #region mathematics
        /// <summary>
        /// Adds each element of m1 to the corresponding element of m2.
        /// </summary>
        public static unsafe Matrix3x3f operator + ( Matrix3x3f m1, Matrix3x3f m2 )
        {
            Matrix3x3f result = new Matrix3x3f ( );

            // Taking addresses without fixed works here because m1, m2 and result are locals on
            // the stack.
            float* pm1 = &m1.M11;
            float* pm2 = &m2.M11;

            float* pres = &result.M11;
            for ( int i = 0; i < 9; i++ )
                pres[ i ] = pm1[ i ] + pm2[ i ];

            return result;
        }

        /// <summary>
        /// Multiplies two matrices.
        /// </summary>
        public static Matrix3x3f operator * ( Matrix3x3f m1, Matrix3x3f m2 )
        {
            Matrix3x3f result = new Matrix3x3f ( );

            for ( int i = 0; i < 3; i++ )
                for ( int j = 0; j < 3; j++ )
                {
                    float val = 0;
                    for ( int k = 0; k < 3; k++ )
                        val += m1[ i, k ] * m2[ k, j ];

                    result[ i, j ] = val;
                }

            return result;
        }

        /// <summary>
        /// Transforms a point in space.
        /// </summary>
        public Vector3f Transform ( Vector3f pt )
        {
            Vector3f result;
            result.X = pt.X * M11 + pt.Y * M12 + pt.Z * M13;
            result.Y = pt.X * M21 + pt.Y * M22 + pt.Z * M23;
            result.Z = pt.X * M31 + pt.Y * M32 + pt.Z * M33;
            return result;
        }

        /// <summary>
        /// Transforms a point in 2D space.
        /// </summary>
        public Vector2f Transform ( Vector2f pt )
        {
            Vector2f result;
            // Perspective divide by the homogeneous weight; a weight of zero yields infinities and
            // no exception. For an affine matrix fz is 1.
            double fz = 1d / ( pt.X * M31 + pt.Y * M32 + M33 );
            result.X = (float)( ( pt.X * M11 + pt.Y * M12 + M13 ) * fz );
            result.Y = (float)( ( pt.X * M21 + pt.Y * M22 + M23 ) * fz );
            return result;
        }

        /// <summary>
        /// Transforms a point in 2D space in an affine way.
        /// </summary>
        public Vector2f TransformAffine ( Vector2f pt )
        {
            Vector2f result;
            // Skips the divide, so it only matches Transform when IsAffine holds.
            result.X = pt.X * M11 + pt.Y * M12 + M13;
            result.Y = pt.X * M21 + pt.Y * M22 + M23;
            return result;
        }

        /// <summary>
        /// Transforms a point in 2D space in a linear way.
        /// </summary>
        public Vector2f TransformLinear ( Vector2f pt )
        {
            Vector2f result;
            // Drops the translation in M13 and M23, which suits direction vectors.
            result.X = pt.X * M11 + pt.Y * M12;
            result.Y = pt.X * M21 + pt.Y * M22;
            return result;
        }

        /// <summary>
        /// Calculates the complement matrix.
        /// </summary>
        public unsafe Matrix3x3f Complement ( )
        {
            Matrix3x3f result = new Matrix3x3f ( );

            fixed ( float* ps = &M11 )
            {
                // The pointers are shifted down by one so that pm[1]..pm[9] name M11..M33,
                // matching the one-based formulas below.
                float* pm = ps - 1;
                float* pres = &result.M11 - 1;

                // Each entry is the signed cofactor of the same position, in row-major order, and
                // the result is not transposed. Example: the cofactor of M11 is M22*M33 - M23*M32.
                pres[ 1 ] = pm[ 5 ] * pm[ 9 ] - pm[ 6 ] * pm[ 8 ];
                pres[ 2 ] = pm[ 7 ] * pm[ 6 ] - pm[ 4 ] * pm[ 9 ];
                pres[ 3 ] = pm[ 4 ] * pm[ 8 ] - pm[ 7 ] * pm[ 5 ];
                pres[ 4 ] = pm[ 8 ] * pm[ 3 ] - pm[ 2 ] * pm[ 9 ];
                pres[ 5 ] = pm[ 1 ] * pm[ 9 ] - pm[ 7 ] * pm[ 3 ];
                pres[ 6 ] = pm[ 7 ] * pm[ 2 ] - pm[ 1 ] * pm[ 8 ];
                pres[ 7 ] = pm[ 2 ] * pm[ 6 ] - pm[ 5 ] * pm[ 3 ];
                pres[ 8 ] = pm[ 4 ] * pm[ 3 ] - pm[ 1 ] * pm[ 6 ];
                pres[ 9 ] = pm[ 1 ] * pm[ 5 ] - pm[ 4 ] * pm[ 2 ];
            }

            return result;
        }

        /// <summary>
        /// Returns the transposed matrix.
        /// </summary>
        public Matrix3x3f Transpose ( )
        {
            Matrix3x3f result;
            result.M11 = M11;
            result.M21 = M12;
            result.M31 = M13;
            result.M12 = M21;
            result.M22 = M22;
            result.M32 = M23;
            result.M13 = M31;
            result.M23 = M32;
            result.M33 = M33;

            return result;
        }

        /// <summary>
        /// Gets the inverted matrix.
        /// </summary>
        public unsafe Matrix3x3f Invert ( )
        {
            Matrix3x3f compl = Complement ( );

            double fac;
            fixed ( float* pm = &M11 )
            {
                float* pc = &compl.M11;
                // Determinant by expanding along the first row: element times cofactor. A singular
                // matrix gives an infinite fac, so the result is filled with infinities or NaN and
                // no exception is raised.
                fac = 1d / ( pm[ 0 ] * pc[ 0 ] + pm[ 1 ] * pc[ 1 ] + pm[ 2 ] * pc[ 2 ] );
            }

            // The transposed cofactor matrix is the adjugate; dividing it by the determinant gives
            // the inverse.
            Matrix3x3f result = compl.Transpose ( );
            // result is a local, so its address can be taken without fixed.
            float* pr = &result.M11;
            for ( int i = 0; i < 9; i++ )
                pr[ i ] = (float)( pr[ i ] * fac );

            return result;
        }

        /// <summary>
        /// Returns true if this is an affine transformation matrix.
        /// </summary>
        public bool IsAffine ( )
        {
            // Exact float comparison, so a last row that is only approximately 0, 0, 1 is not
            // treated as affine.
            return M31 == 0 && M32 == 0 && M33 == 1;
        }
        #endregion
    }
}
