/*
 * Bends a path's points into a pillow shape. The top and bottom of the source's bounding box are
 * pushed outward by Height × Intensity at the sides and drawn back toward the box along cubic
 * Bézier curves in the middle. Distort builds this shape once from the first path it is given. For
 * each point it asks GetBoundedPoints for the shape's top and bottom at that X, then maps the
 * point's Y linearly from the source box into that span. X is never changed, and bounds are cached
 * per X across calls.
 */
using ClipperLib;
using OptionBasedLibrary;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using TextDistortionEffect.Contracts;
using TextDistortionEffect.Utility;

using static TextDistortionEffect.Utility.Enums;

namespace TextDistortionEffect.Distortions
{
    public class Pillow : DistortionBase, IDistortion
    {
        #region Fields
        private GraphicsPath _distortionPath;
        private List<List<IntPoint>> _distortionPoints;
        private RectangleF _distortionBounds;
        private RectangleF _sourceBounds;

        private PointF _upperLeft, _upperRight, _lowerLeft, _lowerRight;

        /// <summary>
        /// Maps a source X to its [upper, lower] bound points. Keys are exact float values, so only
        /// a repeated identical X hits the cache.
        /// </summary>
        private readonly Dictionary<float, PointF[]> _boundCache = new Dictionary<float, PointF[]>();
        #endregion

        #region Interface Methods

        public PointF Distort(GraphicsPath source, PointF point)
        {
            // Built only once, so later calls reuse the first source's bounds and shape even for
            // another path, and later Intensity changes have no effect.
            if (_distortionPath == null)
            {
                BuildDistortion(source);
            }

            var originalPoint = point;
            GetBoundedPoints(out var upperBoundPoint, out var lowerBoundPoint, point);

            // With bounds top 0, height 100 and Intensity 0.2, the middle span runs from -5 to
            // 105, so Y 25 maps to -5 + 0.25 × 110 = 22.5.
            float DistortedY = upperBoundPoint.Y + (originalPoint.Y - _sourceBounds.Top) / _sourceBounds.Height * (Math.Abs(upperBoundPoint.Y - lowerBoundPoint.Y));

            return new PointF(originalPoint.X, DistortedY);
        }

        #endregion

        #region Methods

        private void GetBoundedPoints(out PointF upperBoundPoint, out PointF lowerBoundPoint, PointF source)
        {
            if (_boundCache.ContainsKey(source.X))
            {
                upperBoundPoint = _boundCache[source.X][0];
                lowerBoundPoint = _boundCache[source.X][1];
            }
            else
            {
                var lineSegmentPath = new GraphicsPath();

                // Both widths equal the source width here, so the ratio is 1 and UpperX and LowerX
                // both equal source.X.
                var UpperX = source.X * (_sourceBounds.Width / (_upperRight.X - _upperLeft.X));
                var LowerX = source.X * (_sourceBounds.Width / (_lowerRight.X - _lowerLeft.X));

                // This rectangle runs from the shape's left edge to X. Clipping it against the
                // shape leaves a piece whose right edge is the vertical cut through the shape at
                // X.
                lineSegmentPath.AddPolygon(new[]
                {
                    new PointF(_distortionBounds.Left , _distortionBounds.Bottom),
                    new PointF(_distortionBounds.Left , _distortionBounds.Top),
                    new PointF(UpperX, _distortionBounds.Top),
                    new PointF(LowerX, _distortionBounds.Bottom),
                });
                lineSegmentPath.CloseFigure();
                var linePoints = ClipperUtility.ConvertToClipperPolygons(lineSegmentPath);
                lineSegmentPath.Dispose();

                var intersectedPath = ClipperUtility.Clip(linePoints, _distortionPoints);

                // Points within 0.1 of either side edge get the frame's corners. At the
                // edges, the clipped sliver can be empty or degenerate.
                if (Math.Abs(source.X - _sourceBounds.Left) < 0.1 || Math.Abs(source.X - _sourceBounds.Right) < 0.1)
                {
                    upperBoundPoint = new PointF(_sourceBounds.Left, _upperLeft.Y);
                    lowerBoundPoint = new PointF(_sourceBounds.Left, _lowerLeft.Y);
                }
                else
                {
                    var points = intersectedPath.PathPoints;
                    // Vertices on that cut edge give the shape's top (smallest Y) and bottom
                    // (largest Y) at this X.
                    var xLowerPoints = points.Where(p => Math.Abs(p.X - LowerX) < 0.01);

                    if (xLowerPoints.Any())
                    {
                        upperBoundPoint = points.Where(p => Math.Abs(p.X - LowerX) < 0.01).OrderBy(p => p.Y).First();
                        lowerBoundPoint = points.Where(p => Math.Abs(p.X - LowerX) < 0.01).OrderByDescending(p => p.Y).First();
                        _boundCache.Add(source.X, new[] { upperBoundPoint, lowerBoundPoint });
                    }
                    else
                    {
                        // When no vertex lies within 0.01 of X, the two rightmost vertices stand
                        // in, ordered by Y. This result is not cached, so it is recomputed on
                        // every call.
                        var extremePoints = points.OrderByDescending(p => p.X).Take(2).ToList();
                        upperBoundPoint = extremePoints.OrderBy(p => p.Y).First();
                        lowerBoundPoint = extremePoints.OrderByDescending(p => p.Y).First();
                    }

                    intersectedPath.Dispose();
                }
            }
        }

        private void BuildDistortion(GraphicsPath source)
        {
            _sourceBounds = source.GetBounds();
            _distortionPath = new GraphicsPath(source.FillMode);

            // For Intensity 0.2 and height 100 over top 0, the corners sit at -20 and 120. The
            // curves' midpoints then reach -5 and 105, since the control points sit on the box's
            // own top and bottom.
            _upperLeft = new PointF(_sourceBounds.Left, _sourceBounds.Top - (_sourceBounds.Height * (float)Intensity));
            _upperRight = new PointF(_sourceBounds.Right, _sourceBounds.Top - (_sourceBounds.Height * (float)Intensity));
            _lowerLeft = new PointF(_sourceBounds.Left, _sourceBounds.Bottom + _sourceBounds.Height * (float)Intensity);
            _lowerRight = new PointF(_sourceBounds.Right, _sourceBounds.Bottom + _sourceBounds.Height * (float)Intensity);

            _distortionPath.AddLine(_lowerLeft, _upperLeft);
            _distortionPath.AddBezier(_upperLeft, new PointF(_sourceBounds.Left, _sourceBounds.Top), new PointF(_sourceBounds.Right, _sourceBounds.Top), _upperRight);
            _distortionPath.AddLine(_upperRight, _lowerRight);
            _distortionPath.AddBezier(_lowerRight, new PointF(_sourceBounds.Right, _sourceBounds.Bottom), new PointF(_sourceBounds.Left, _sourceBounds.Bottom), _lowerLeft);
            // Flattening turns the Bézier curves into line segments before the path is converted
            // to Clipper polygon points.
            _distortionPath.Flatten();
            _distortionPoints = ClipperUtility.ConvertToClipperPolygons(_distortionPath);
            _distortionBounds = _distortionPath.GetBounds();
        }
        #endregion
    }
}
