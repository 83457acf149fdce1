using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxriVia.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Basic float matrix class.
    /// </summary>
    public partial class MatrixFloat
    {
        /// <summary>
        /// Constructs a matrix with the given dimensions.
        /// </summary>
        /// <param name="nRows">Number of rows.</param>
        /// <param name="nCols">Number of columns.</param>
        public MatrixFloat ( int nRows, int nCols ) : this()
        {
            New ( nRows, nCols );
        }

        /// <summary>
        /// Constructs a matrix from an 2D float array.
        /// </summary>
        /// <param name="source">Source array.</param>
        public MatrixFloat ( float[,] source ) : this()
        {
            Assign ( source );
        }

        /// <summary>
        /// Constructs a matrix from a string.
        /// </summary>
        /// <param name="source">Source string.</param>
        public MatrixFloat ( string source ) : this()
        {
            Assign ( source );
        }

        /// <summary>
        /// Backing array.
        /// </summary>
        protected float[,] _elements;

        /// <summary>
        /// 2D array holding element data.
        /// </summary>
        public float[,] Elements
        {
            get { return _elements; }
        }

        /// <summary>
        /// Number of rows.
        /// </summary>
        public int NRows { get; private set; }

        /// <summary>
        /// Number of columns.
        /// </summary>
        public int NCols { get; private set; }

        /// <summary>
        /// Element at the given position, given as row and column index.
        /// </summary>
        public float this[ int r, int c ]
        {
            set { _elements[ r, c ] = value; }
            get { return _elements[ r, c ]; }
        }

        /// <summary>
        /// Number of elements inside this matrix.
        /// </summary>
        public int Size
        {
            get { return NCols * NRows; }
        }

        /// <summary>
        /// New matrix with 0 dimensions.
        /// </summary>
        public MatrixFloat ( )
        {
        }

        /// <summary>
        /// Aligns the dimensions to the desired bounds. Old values lost.
        /// </summary>
        /// <param name="nRows">Number of rows.</param>
        /// <param name="nCols">Number of columns.</param>
        public void New ( int nRows, int nCols )
        {
            // Reallocates only when the shape changes. With the same shape the old values and the
            // same array are kept, despite the summary.
            if ( nRows != NRows || nCols != NCols )
            {
                _elements = new float[ nRows, nCols ];
                NRows = nRows;
                NCols = nCols;
            }
        }

        /// <summary>
        /// Sets every element in one matrix to the corresponding element in the other matrix.
        /// </summary>
        /// <param name="source">Source matrix.</param>
        public void Assign ( float[,] source )
        {
            New ( source.GetLength ( 0 ), source.GetLength ( 1 ) );
            // Array.Copy treats both rank-2 arrays as flat row-major data; the shapes match
            // because New ran first.
            Array.Copy ( source, _elements, Size );
        }

        /// <summary>
        /// Sets every element in one matrix to the corresponding element in the other matrix.
        /// </summary>
        /// <param name="source">Source matrix.</param>
        public virtual void Assign ( MatrixFloat source )
        {
            // Guards against self-assignment; otherwise an equal shape would simply copy the array
            // onto itself.
            if ( source != this )
            {
                New ( source.NRows, source.NCols );
                Array.Copy ( source._elements, _elements, Size );
            }
        }

        /// <summary>
        /// Reads data from the specified text.
        /// </summary>
        /// <param name="source">Text to parse.</param>
        public virtual void Assign ( string source )
        {
            // Line breaks are normalized to '\r', and runs of repeated '\r' or spaces are
            // collapsed to one character, so blank lines and extra spaces do not create empty
            // cells.
            source = source.Replace ( '\n', '\r' );
            for ( int i = source.Length - 1; i > 0; i-- )
                if ( source[ i ] == '\r' || source[ i ] == ' ' )
                    if ( source[ i - 1 ] == source[ i ] )
                        source = source.Remove ( i, 1 );
            source = source.TrimStart ( '\r' );

            int width = 0;
            bool ws = false;
            // The width is the number of space-separated tokens in the first line only. Later rows
            // with more tokens throw from the indexer.
            for ( int i = 0; i < source.Length && source[ i ] != '\r'; i++ )
            {
                if ( ws )
                {
                    if ( source[ i ] == ' ' )
                        ws = false;
                } else
                {
                    if ( source[ i ] != ' ' )
                    {
                        ws = true;
                        width++;
                    }
                }
            }

            int height = 1;
            // Counts each '\r' that is followed by content. A trailing line break therefore adds
            // no row, and leading ones were trimmed above.
            for ( int i = 0; i < source.Length - 1; i++ )
                if ( source[ i ] == '\r' && source[ i + 1 ] != '\r' )
                    height++;

            New ( height, width );

            int row = 0, col = 0;
            ws = false;
            string token = "";
            // A sentinel '\r' flushes the last token when there is no trailing line break.
            source += '\r';
            for ( int i = 0; i < source.Length; i++ )
            {
                if ( ws )
                {
                    if ( source[ i ] == ' ' || source[ i ] == '\r' )
                    {
                        ws = false;
                        // Parsing uses the invariant culture, so the decimal separator is '.'
                        // whatever the locale. Bad text throws a FormatException after the matrix has
                        // already been resized.
                        _elements[ row, col ] = float.Parse ( token, System.Globalization.CultureInfo.InvariantCulture );
                        col++;
                        if ( source[ i ] == '\r' )
                        {
                            row++;
                            col = 0;
                        }
                    } else
                        token += source[ i ];
                } else
                {
                    // A line break reached outside a token still advances the row. This covers a
                    // line that ends in a space before the break.
                    if ( source[ i ] == '\r' )
                    {
                        row++;
                        col = 0;
                    } else if ( source[ i ] != ' ' )
                    {
                        ws = true;
                        token = new string ( source[ i ], 1 );
                    }
                }
            }
        }

        /// <summary>
        /// Enumerates the elements.
        /// </summary>
        public IEnumerable<float> GetValues ( )
        {
            for ( int r = 0; r < NRows; r++ )
                for ( int c = 0; c < NCols; c++ )
                    yield return Elements[ r, c ];
        }

        /// <summary>
        /// Takes over the matrix in source.
        /// </summary>
        /// <param name="source">Source matrix.</param>
        public virtual void TakeOver ( MatrixFloat source )
        {
            // A self-takeover must return early; otherwise the clearing below would wipe the
            // matrix.
            if ( source == this )
                return;

            // The array is moved, not copied: source is left empty with null elements, and dest
            // shares no data with it afterwards.
            _elements = source._elements;
            NRows = source.NRows;
            NCols = source.NCols;
            source._elements = null;
            source.NRows = 0;
            source.NCols = 0;
        }

        /// <summary>
        /// Adds two matrices elementwise.
        /// </summary>
        /// <param name="mat1">First source matrix.</param>
        /// <param name="mat2">Second source matrix.</param>
        /// <returns>A matrix holding mat1+mat2.</returns>
        public static MatrixFloat operator + ( MatrixFloat mat1, MatrixFloat mat2 )
        {
            // The shape comes from mat1 alone; a smaller mat2 throws IndexOutOfRangeException.
            MatrixFloat result = new MatrixFloat ( mat1.NRows, mat1.NCols );
            for ( int r = 0; r < mat1.NRows; r++ )
                for ( int c = 0; c < mat1.NCols; c++ )
                    result[ r, c ] = mat1[ r, c ] + mat2[ r, c ];

            return result;
        }

        /// <summary>
        /// Calculates the mean value.
        /// </summary>
        public float Mean ( )
        {
            // On an empty matrix Size is 0, so the result is NaN or infinity.
            return Sum ( ) / Size;
        }

        /// <summary>
        /// Finds the minimum and maximum value.
        /// </summary>
        /// <param name="minimum">Receives the minimum value.</param>
        /// <param name="maximum">Receives the maximum value.</param>
        public void MinMax ( out float minimum, out float maximum )
        {
            float min = 0, max = 0;
            // The Min and Max scans run in parallel; the locals exist because out parameters
            // cannot be captured by lambdas.
            Parallel.Invoke (
                    new Action ( ( ) => { min = Min ( ); } ),
                    new Action ( ( ) => { max = Max ( ); } ) );
            minimum = min;
            maximum = max;
        }

        /// <summary>
        /// Sets values in this matrix to the minimum values in both considered matrices for each element.
        /// </summary>
        /// <param name="other">Other matrix.</param>
        public unsafe void Min ( MatrixFloat other )
        {
            Parallel.For ( 0, NRows, ( r ) =>
              {
                  // Rows run in parallel and each one touches only its own row, so no locking is
                  // needed. A row is pinned from its first element because rows are contiguous in
                  // rank-2 arrays. other must be at least as large in both dimensions. A
                  // zero-column matrix throws here.
                  fixed ( float* op = &other.Elements[ r, 0 ] )
                  fixed ( float* pp = &Elements[ r, 0 ] )
                  {
                      float* oap = op;
                      float* tp = pp;
                      for ( int c = 0; c < NCols; c++ )
                      {
                          if ( *oap < *tp )
                              *tp = *oap;
                          oap++;
                          tp++;
                      }
                  }
              } );
        }

        /// <summary>
        /// Sets values in this matrix to the maximum values in both considered matrices for each element.
        /// </summary>
        /// <param name="other">Other matrix.</param>
        public unsafe void Max ( MatrixFloat other )
        {
            Parallel.For ( 0, NRows, ( r ) =>
              {
                  fixed ( float* op = &other.Elements[ r, 0 ] )
                  fixed ( float* pp = &Elements[ r, 0 ] )
                  {
                      float* oap = op;
                      float* tp = pp;
                      for ( int c = 0; c < NCols; c++ )
                      {
                          if ( *oap > *tp )
                              *tp = *oap;
                          oap++;
                          tp++;
                      }
                  }
              } );
        }

        /// <summary>
        /// Sets each value to the maximum of itself and the specified value at least.
        /// </summary>
        /// <param name="value">Value.</param>
        public unsafe void Max ( float value )
        {
            Parallel.For ( 0, NRows, ( r ) =>
              {
                  fixed ( float* ptr = &Elements[ r, 0 ] )
                  {
                      float* p = ptr;

                      for ( int c = 0; c < NCols; c++ )
                      {
                          if ( *p < value )
                              *p = value;

                          p++;
                      }
                  }
              } );
        }

        /// <summary>
        /// Transposes this matrix.
        /// </summary>
        public void Transpose ( )
        {
            // A new array is always allocated; in-place transposition would not work for
            // non-square shapes.
            float[,] dest = new float[ NCols, NRows ];
            TransposeTo ( dest );
            _elements = dest;
            NRows = _elements.GetLength ( 0 );
            NCols = _elements.GetLength ( 1 );
        }

        /// <summary>
        /// Transposes the matrix.
        /// </summary>
        public void TransposeTo ( MatrixFloat dest )
        {
            dest.New ( NCols, NRows );
            TransposeTo ( dest.Elements );
        }

        private unsafe void TransposeTo ( float[,] dest )
        {
            // Each row writes a distinct column of dest, so parallel writes do not collide. dest
            // needs at least NCols rows and NRows columns.
            Parallel.For ( 0, NRows, ( r ) =>
              {
                  fixed ( float* pp = &Elements[ r, 0 ] )
                  {
                      float* p = pp;

                      for ( int c = 0; c < NCols; c++ )
                          dest[ c, r ] = *p++;
                  }
              } );
        }

        /// <summary>
        /// Applies the given operation to each element in this matrix.
        /// </summary>
        public unsafe void ProcessElementWise ( Func<float, float> operation )
        {
            // operation runs concurrently from several threads and must not depend on shared
            // mutable state.
            Parallel.For ( 0, NRows, ( r ) =>
              {
                  fixed ( float* ptr = &Elements[ r, 0 ] )
                  {
                      float* p = ptr;

                      for ( int c = 0; c < NCols; c++ )
                      {
                          *p = operation ( *p );

                          p++;
                      }
                  }
              } );
        }
    }
}
