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
    /// Bends only the top of the text into a dome; the bottom stays a straight edge across the
    /// source bottom.
    /// </summary>
    public class UpperDome : DistortionBase, IDistortion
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

        public UpperDome()
        {

        }

        #endregion Constructor

        /// <summary>
        /// Keeps X and only moves Y, keeping the point's fraction of the source height between the
        /// dome's bounds at that column.
        /// </summary>
        public PointF Distort(GraphicsPath source, PointF point)
        {
            // Built from the first source only; later paths reuse these bounds.
            if (_distortionPath == null)
                BuildDistortion(source);

            PointF sourcePoint = point;

            PointF upperBoundPoint, lowerBoundPoint;
            GetBoundedPoints(out upperBoundPoint, out lowerBoundPoint, point);

            // Calculate the percentage based position of the point of interest between the upper and lower bounds
            float percentage = (sourcePoint.Y - _sourceBounds.Top) / _sourceBounds.Height;
            float newY = upperBoundPoint.Y + percentage * Math.Abs(upperBoundPoint.Y - lowerBoundPoint.Y);

            return new PointF(sourcePoint.X, newY);
        }

        void GetBoundedPoints(out PointF upperBoundPoint, out PointF lowerBoundPoint, PointF source)
        {
            // Exact float keys, so only identical X values hit the cache.
            if (_boundCache.ContainsKey(source.X))
            {
                upperBoundPoint = _boundCache[source.X][0];
                lowerBoundPoint = _boundCache[source.X][1];
                return;
            }

            GraphicsPath boundsPath = new GraphicsPath();

            // Corners share X with the source bounds, so both ratios are 1 and the cut line sits
            // at source.X.
            float upperX = source.X * (_sourceBounds.Width / (_upperRight.X - _upperLeft.X));
            float lowerX = source.X * (_sourceBounds.Width / (_lowerRight.X - _lowerLeft.X));

            // Left-side polygon whose right edge is the cut column; its clip with the dome exposes
            // the dome edges there.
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
                // Near either side the flat source top and bottom are used, keeping the end
                // columns unchanged.
                upperBoundPoint = new PointF(_sourceBounds.Left, _sourceBounds.Top);
                lowerBoundPoint = new PointF(_sourceBounds.Left, _sourceBounds.Bottom);
            }
            else
            {
                PointF[] points = clippedPath.PathPoints;

                // Determine if a vertical line has been generated. The ClipperLib seems to take certain liberties
                // when a fully vertical line is generated
                var done = points.Where(p => Math.Abs(p.X - lowerX) < 0.01);

                if (done.Any())
                {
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
            // Corners stay on the source rectangle; only the Bezier control points rise.
            _sourceBounds = source.GetBounds();

            _distortionPath = new GraphicsPath(source.FillMode);

            _lowerLeft = new PointF(_sourceBounds.Left, _sourceBounds.Bottom);
            _lowerRight = new PointF(_sourceBounds.Right, _sourceBounds.Bottom);

            _upperLeft = new PointF(_sourceBounds.Left, _sourceBounds.Top);
            _upperRight = new PointF(_sourceBounds.Right, _sourceBounds.Top);

            _distortionPath.AddLine(_lowerLeft, _upperLeft);

            // Both control points are Intensity times the height above the top. Example: height
            // 40, intensity 0.5 puts them 20 above the top, and the curve peaks below them.
            _distortionPath.AddBezier(_upperLeft,
                new PointF(_sourceBounds.Left, _sourceBounds.Top + _sourceBounds.Height * (float)Intensity * -1),
                new PointF(_sourceBounds.Right, _sourceBounds.Top + _sourceBounds.Height * (float)Intensity * -1),
                _upperRight);

            // No bottom curve is added; the figure is left open and the flat bottom comes from how
            // it is filled and clipped.
            _distortionPath.AddLine(_upperRight, _lowerRight);

            // Flatten the distortion path to appropriately find the boundaries
            _distortionPath.Flatten();

            // Gather the points of the distortion path, which will be used to find the bounds
            // of the distortion path
            _distortionPoints = ClipperUtility.ConvertToClipperPolygons(_distortionPath);
            _distortionBounds = _distortionPath.GetBounds();
        }
    }
}
