using System;
using System.Drawing;

namespace DistanceTransformation {
    /// <summary>
    /// For every pixel of an area of the image, the nearest included pixel (Euclidean distance).
    /// Mark the included pixels, then TransformColumns finds the nearest included pixel within
    /// each column and TransformRows combines the columns along each row (the lower envelope of
    /// the parabolas (x - x')^2 + dy(x')^2). Coordinates are the image's: the area starts at
    /// (left, top).
    /// </summary>
    public class NearestPixelTransform {
        private int left, top, width, height;
        private bool[] included = new bool[0];
        private int[] columnNearest = new int[0];
        private Point[] nearest = new Point[0];

        /// <summary>
        /// Makes the map cover width x height pixels from (left, top), every pixel included or not.
        /// </summary>
        public void Resize(int left, int top, int width, int height, bool include) {
            this.left = left;
            this.top = top;
            this.width = Math.Max(0, width);
            this.height = Math.Max(0, height);
            int count = this.width * this.height;
            included = new bool[count];
            columnNearest = new int[count];
            nearest = new Point[count];
            if (include) {
                for (int i = 0; i < count; i++) included[i] = true;
            }
        }

        /// <summary>
        /// Marks every pixel of the map as isIncluded(x, y) tells.
        /// </summary>
        public void Include(Func<int, int, bool> isIncluded) {
            Include(left, top, width, height, isIncluded);
        }

        /// <summary>
        /// Marks the pixels of the rectangle (clipped to the map) as isIncluded(x, y) tells.
        /// </summary>
        public void Include(int x, int y, int w, int h, Func<int, int, bool> isIncluded) {
            Rectangle r = Rectangle.Intersect(new Rectangle(x, y, w, h), new Rectangle(left, top, width, height));
            for (int iy = r.Top; iy < r.Bottom; iy++) {
                for (int ix = r.Left; ix < r.Right; ix++) {
                    included[(iy - top) * width + (ix - left)] = isIncluded(ix, iy);
                }
            }
        }

        /// <summary>
        /// Marks every pixel of the map as not included.
        /// </summary>
        public void Exclude() {
            Array.Clear(included, 0, included.Length);
        }

        /// <summary>
        /// For each pixel, the row of the nearest included pixel in its column (-1: none).
        /// </summary>
        public void TransformColumns() {
            for (int x = 0; x < width; x++) {
                int last = -1;
                for (int y = 0; y < height; y++) {
                    int i = y * width + x;
                    if (included[i]) last = y;
                    columnNearest[i] = last;
                }
                last = -1;
                for (int y = height - 1; y >= 0; y--) {
                    int i = y * width + x;
                    if (included[i]) last = y;
                    if (last >= 0 && (columnNearest[i] < 0 || last - y < y - columnNearest[i])) columnNearest[i] = last;
                }
            }
        }

        /// <summary>
        /// The nearest included pixel of every pixel in the rows top to bottom (image rows,
        /// clipped to the map). False when the map holds no included pixel.
        /// </summary>
        public bool TransformRows(int top, int bottom) {
            int y0 = Math.Max(top, this.top) - this.top;
            int y1 = Math.Min(bottom, this.top + height) - this.top;
            bool any = false;
            int[] v = new int[width];
            double[] z = new double[width + 1];

            for (int y = y0; y < y1; y++) {
                int row = y * width;
                int k = -1;
                for (int q = 0; q < width; q++) {
                    int ny = columnNearest[row + q];
                    if (ny < 0) continue;
                    double fq = (double)(ny - y) * (ny - y);
                    while (k >= 0) {
                        int p = v[k];
                        double fp = (double)(columnNearest[row + p] - y) * (columnNearest[row + p] - y);
                        double s = ((fq + (double)q * q) - (fp + (double)p * p)) / (2.0 * (q - p));
                        if (s > z[k]) {
                            z[k + 1] = s;
                            break;
                        }
                        k--;
                    }
                    k++;
                    v[k] = q;
                    if (k == 0) z[0] = double.NegativeInfinity;
                    z[k + 1] = double.PositiveInfinity;
                }

                if (k < 0) continue;
                any = true;

                int j = 0;
                for (int x = 0; x < width; x++) {
                    while (z[j + 1] < x) j++;
                    nearest[row + x] = new Point(v[j] + left, columnNearest[row + v[j]] + this.top);
                }
            }
            return any;
        }

        /// <summary>
        /// The nearest included pixel of (x, y), in image coordinates.
        /// </summary>
        public Point this[int x, int y] {
            get { return nearest[(y - top) * width + (x - left)]; }
        }
    }
}
