using ClipperLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

using TextDistortionEffect.Contracts;
using TextDistortionEffect.Utility;

namespace TextDistortionEffect.Distortions
{
    /// <summary>
    /// The shapes whose top and bottom edges bow up or down by one curve each, while the corners
    /// stay on the source bounds. Each point keeps its X, and its Y is rescaled between the two
    /// edges at that X.
    /// </summary>
    public abstract class BowedEdges : DistortionBase, IDistortion
    {
        #region Fields
        /// <summary>Which way each edge bows: -1 up, +1 down.</summary>
        private readonly int _topBow, _bottomBow;

        private GraphicsPath _distortionPath;
        private List<List<IntPoint>> _distortionPoints;
        private RectangleF _distortionBounds;
        private RectangleF _sourceBounds;

        private PointF _upperLeft, _upperRight, _lowerLeft, _lowerRight;

        /// <summary>
        /// Keyed by the exact float X of a point; only columns whose edges were found exactly are
        /// stored.
        /// </summary>
        private readonly Dictionary<float, PointF[]> _boundCache = new Dictionary<float, PointF[]>();
        #endregion

        protected BowedEdges(int topBow, int bottomBow)
        {
            _topBow = topBow;
            _bottomBow = bottomBow;
        }

        #region Interface Methods

        /// <summary>
        /// The shape is built from the first source path and reused for every later point.
        /// </summary>
        public PointF Distort(GraphicsPath source, PointF point)
        {
            if (_distortionPath == null)
            {
                BuildDistortion(source);
            }

            GetBoundedPoints(out var upperBoundPoint, out var lowerBoundPoint, point);

            // The point's fraction of the source height, laid onto the span between the edges.
            float distortedY = upperBoundPoint.Y + (point.Y - _sourceBounds.Top) / _sourceBounds.Height * Math.Abs(upperBoundPoint.Y - lowerBoundPoint.Y);

            return new PointF(point.X, distortedY);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clips the shape to everything left of the point's column; the clipped piece's vertices
        /// on that column are the top and bottom edges there.
        /// </summary>
        private void GetBoundedPoints(out PointF upperBoundPoint, out PointF lowerBoundPoint, PointF source)
        {
            if (_boundCache.ContainsKey(source.X))
            {
                upperBoundPoint = _boundCache[source.X][0];
                lowerBoundPoint = _boundCache[source.X][1];
                return;
            }

            var columnPath = new GraphicsPath();
            // Both edges span the source width, so each ratio is 1 and both X equal source.X.
            var upperX = source.X * (_sourceBounds.Width / (_upperRight.X - _upperLeft.X));
            var lowerX = source.X * (_sourceBounds.Width / (_lowerRight.X - _lowerLeft.X));
            columnPath.AddPolygon(new[]
            {
                new PointF(_distortionBounds.Left, _distortionBounds.Bottom),
                new PointF(_distortionBounds.Left, _distortionBounds.Top),
                new PointF(upperX, _distortionBounds.Top),
                new PointF(lowerX, _distortionBounds.Bottom),
            });
            columnPath.CloseFigure();
            var columnPoints = ClipperUtility.ConvertToClipperPolygons(columnPath);
            columnPath.Dispose();

            var clippedPath = ClipperUtility.Clip(columnPoints, _distortionPoints);

            // Within 0.1 of either side the source top and bottom are used, so the end columns
            // keep their place.
            if (Math.Abs(source.X - _sourceBounds.Left) < 0.1 || Math.Abs(source.X - _sourceBounds.Right) < 0.1)
            {
                upperBoundPoint = new PointF(_sourceBounds.Left, _sourceBounds.Top);
                lowerBoundPoint = new PointF(_sourceBounds.Left, _sourceBounds.Bottom);
            }
            else
            {
                var points = clippedPath.PathPoints;
                var columnVertices = points.Where(p => Math.Abs(p.X - lowerX) < 0.01);
                if (columnVertices.Any())
                {
                    upperBoundPoint = columnVertices.OrderBy(p => p.Y).First();
                    lowerBoundPoint = columnVertices.OrderByDescending(p => p.Y).First();
                    _boundCache.Add(source.X, new[] { upperBoundPoint, lowerBoundPoint });
                }
                else
                {
                    // With no vertex on the column, the two rightmost vertices stand in.
                    var extremePoints = points.OrderByDescending(p => p.X).Take(2).ToList();
                    upperBoundPoint = extremePoints.OrderBy(p => p.Y).First();
                    lowerBoundPoint = extremePoints.OrderByDescending(p => p.Y).First();
                }
            }
            clippedPath.Dispose();
        }

        /// <summary>
        /// The control points sit Height * Intensity above or below each edge, and each curve
        /// reaches three quarters of that: height 40 and intensity 0.5 bow each edge 15.
        /// </summary>
        private void BuildDistortion(GraphicsPath source)
        {
            _sourceBounds = source.GetBounds();
            _distortionPath = new GraphicsPath(source.FillMode);

            _upperLeft = new PointF(_sourceBounds.Left, _sourceBounds.Top);
            _upperRight = new PointF(_sourceBounds.Right, _sourceBounds.Top);
            _lowerLeft = new PointF(_sourceBounds.Left, _sourceBounds.Bottom);
            _lowerRight = new PointF(_sourceBounds.Right, _sourceBounds.Bottom);
            float shift = _sourceBounds.Height * (float)Intensity;

            _distortionPath.AddLine(_lowerLeft, _upperLeft);
            _distortionPath.AddBezier(_upperLeft, new PointF(_sourceBounds.Left, _sourceBounds.Top + _topBow * shift), new PointF(_sourceBounds.Right, _sourceBounds.Top + _topBow * shift), _upperRight);
            _distortionPath.AddLine(_upperRight, _lowerRight);
            _distortionPath.AddBezier(_lowerRight, new PointF(_sourceBounds.Right, _sourceBounds.Bottom + _bottomBow * shift), new PointF(_sourceBounds.Left, _sourceBounds.Bottom + _bottomBow * shift), _lowerLeft);
            // Clipper polygons hold only straight edges.
            _distortionPath.Flatten();
            _distortionPoints = ClipperUtility.ConvertToClipperPolygons(_distortionPath);
            _distortionBounds = _distortionPath.GetBounds();
        }
        #endregion
    }
}
