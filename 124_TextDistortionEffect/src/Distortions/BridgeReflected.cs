using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using ClipperLib;
using TextDistortionEffect.Contracts;
using TextDistortionEffect.Utility;

namespace TextDistortionEffect.Distortions
{
    /// <summary>
    /// Bends text into an arch whose top bulges upward and whose bottom arc mirrors it; the shape
    /// is built once from the first source path and reused for every later point.
    /// </summary>
    public class BridgeReflected : DistortionBase, IDistortion
    {
        #region Member Variables

        private GraphicsPath _distortionPath;
        private List<List<IntPoint>> _distortionPoints;
        private RectangleF _distortionBounds;
        private RectangleF _sourceBounds;

        // Original distortion points from creation of the distortion path
        // Used in conjunction with the source bounds to figure out how to properly distort
        // the source points
        private PointF _upperLeft;
        private PointF _upperRight;
        private PointF _lowerLeft;
        private PointF _lowerRight;

        // Cache for upper and lower bounds based on a source X coordinate. This reduces the clip execution
        // time in cases where the X value has already been calculated
        readonly Dictionary<float, PointF[]> _boundCache = new Dictionary<float, PointF[]>();

        #endregion Member Variables

        #region Constructor

        public BridgeReflected()
        {

        }

        #endregion Constructor

        /// <summary>
        /// Keeps X and only moves Y. Example: with source top 10 and height 40, a point at Y 30
        /// sits at 0.5, so it lands halfway between the upper and lower bound found for its column.
        /// </summary>
        public PointF Distort(GraphicsPath source, PointF point)
        {
            // The shape is built from the first source passed in; later calls with a different
            // path reuse these bounds, so use a new instance per path.
            if (_distortionPath == null)
                BuildDistortion(source);

            PointF sourcePoint = point;

            PointF upperBoundPoint, lowerBoundPoint;
            GetBoundedPoints(out upperBoundPoint, out lowerBoundPoint, point);

            // Calculate the percentage based position of the point of interest between the upper and lower bounds
            float percentage = (sourcePoint.Y - _sourceBounds.Top) / _sourceBounds.Height;
            // The span is taken as an absolute distance and added below the upper bound, so the
            // result never depends on which bound point came out higher.
            float newY = upperBoundPoint.Y + percentage * Math.Abs(upperBoundPoint.Y - lowerBoundPoint.Y);

            return new PointF(sourcePoint.X, newY);
        }

        /// <summary>
        /// Finds the top and bottom edge of the shape at a column by clipping a left-side polygon
        /// against the shape and reading the points along its right edge.
        /// </summary>
        void GetBoundedPoints(out PointF upperBoundPoint, out PointF lowerBoundPoint, PointF source)
        {
            // Keys are exact float X values, so a point only hits the cache when its X matches bit
            // for bit.
            if (_boundCache.ContainsKey(source.X))
            {
                upperBoundPoint = _boundCache[source.X][0];
                lowerBoundPoint = _boundCache[source.X][1];
                return;
            }

            GraphicsPath boundsPath = new GraphicsPath();

            // Upper and lower corners share X here, so both ratios are 1 and upperX equals lowerX,
            // giving a vertical cut edge at source.X.
            float upperX = source.X * (_sourceBounds.Width / (_upperRight.X - _upperLeft.X));
            float lowerX = source.X * (_sourceBounds.Width / (_lowerRight.X - _lowerLeft.X));

            // Polygon covers the shape from its left edge to the cut column, so the clipped
            // result's rightmost points lie on the shape's top and bottom edges there.
            boundsPath.AddPolygon(new[]
                {
                    new PointF(_distortionBounds.Left, _distortionBounds.Bottom),
                    new PointF(_distortionBounds.Left, _distortionBounds.Top),
                    new PointF(upperX, _distortionBounds.Top),
                    new PointF(lowerX, _distortionBounds.Bottom), 
                });

            boundsPath.CloseFigure();

            var boundsPaths = ClipperUtility.ConvertToClipperPolygons(boundsPath);

            boundsPath.Dispose();

            GraphicsPath clippedPath = ClipperUtility.Clip(boundsPaths, _distortionPoints);

            // If the source is not far enough from the edges of the bounds, use the source bounds' left edge
            if (Math.Abs((source.X - _sourceBounds.Left)) < 0.1 || Math.Abs(source.X - _sourceBounds.Right) < 0.1)
            {
                // Within 0.1 of either side, the frame's corners are used.
                upperBoundPoint = new PointF(_sourceBounds.Left, _upperLeft.Y);
                lowerBoundPoint = new PointF(_sourceBounds.Left, _lowerLeft.Y);
            }
            else
            {
                PointF[] points = clippedPath.PathPoints;

                // Determine if a vertical line has been generated. The ClipperLib seems to take certain liberties
                // when a fully vertical line is generated
                var done = points.Where(p => Math.Abs(p.X - lowerX) < 0.01);

                if (done.Any())
                {
                    // Lowest Y is the top edge in screen coordinates, highest Y the bottom.
                    upperBoundPoint = done.OrderBy(p => p.Y).First();
                    lowerBoundPoint = done.OrderByDescending(p => p.Y).First();

                    // Add the calculated points to the cache for future use
                    _boundCache.Add(source.X, new[] { upperBoundPoint, lowerBoundPoint });
                }
                else
                {
                    // Gather the upper and lower X values, then sort by Y value to get topmost
                    // and bottom-most values
                    var subset = points.OrderByDescending(p => p.X).Take(2).ToList();
                    upperBoundPoint = subset.OrderBy(p => p.Y).First();
                    lowerBoundPoint = subset.OrderByDescending(p => p.Y).First();
                }

                // Dispose of the result GraphicsPath
                clippedPath.Dispose();
            }
        }

        void BuildDistortion(GraphicsPath source)
        {
            _sourceBounds = source.GetBounds();

            _distortionPath = new GraphicsPath(source.FillMode);

            // Intensity lifts the arch ends above the source top by that fraction of its height;
            // with height 40 and intensity 0.5 they sit 20 above.
            _upperLeft = new PointF(_sourceBounds.Left, _sourceBounds.Top - _sourceBounds.Height * (float)Intensity);
            _upperRight = new PointF(_sourceBounds.Right, _sourceBounds.Top - _sourceBounds.Height * (float)Intensity);

            _lowerLeft = new PointF(_sourceBounds.Left, _sourceBounds.Bottom);
            _lowerRight = new PointF(_sourceBounds.Right, _sourceBounds.Bottom);

            // Lower-left to upper-left corner
            _distortionPath.AddLine(_lowerLeft, _upperLeft);

            // Top arc
            _distortionPath.AddBezier(_upperLeft,
                new PointF(_sourceBounds.Left, _sourceBounds.Top),
                new PointF(_sourceBounds.Right, _sourceBounds.Top),
                _upperRight
            );
            
            // Right side
            _distortionPath.AddLine(_upperRight, _lowerRight);

            // Bottom arc
            _distortionPath.AddBezier(_lowerRight,
                new PointF(_sourceBounds.Right, _sourceBounds.Bottom),
                new PointF(_sourceBounds.Left, _sourceBounds.Bottom),
                _lowerLeft);

            // Flatten the distortion path to appropriately find the boundaries
            _distortionPath.Flatten();

            // Gather the points of the distortion path, which will be used to find the bounds
            // of the distortion path
            _distortionPoints = ClipperUtility.ConvertToClipperPolygons(_distortionPath);
            _distortionBounds = _distortionPath.GetBounds();
        }
    }
}
