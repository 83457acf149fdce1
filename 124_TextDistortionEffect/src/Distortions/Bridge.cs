/*
 * Bends text into a band whose sides drop below the original bottom while the top stays flat. The
 * first call to Distort builds a frame from the source path's bounds, and every later point is
 * mapped into that frame. Each point keeps its X, and its Y is rescaled from the source's vertical
 * range into the frame's span at that column. GetBoundedPoints finds that span by clipping a slice
 * of the frame that ends at the point's X, then reading the top and bottom vertices on the slice's
 * cut edge. Spans found on the cut are cached by X.
 */
using TextDistortionEffect.Contracts;
using TextDistortionEffect.Utility;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace TextDistortionEffect.Distortions
{
    public class Bridge : DistortionBase, IDistortion
    {
        private GraphicsPath _distortionPath;
        /// <summary>
        /// Flattened frame in the integer polygon form that the clipping utility takes;
        /// BuildDistortion fills it once.
        /// </summary>
        private List<List<ClipperLib.IntPoint>> _distortionPoints;
        private RectangleF _distortionBounds;
        private RectangleF _sourceBounds;
        private PointF _upperLeft;
        private PointF _upperRight;
        private PointF _lowerLeft;
        private PointF _lowerRight;

        /// <summary>
        /// Maps an exact X value to its [upper, lower] span points. Only exact float matches hit,
        /// and only spans read off the cut edge are stored.
        /// </summary>
        private readonly Dictionary<float, PointF[]> _boundCache = new Dictionary<float, PointF[]>();

        public PointF Distort(GraphicsPath source, PointF point)
        {
            // The frame is built from the first source only; later calls reuse it and the cache
            // even when a different path is passed.
            if (_distortionPath == null)
            {
                BuildDistortion(source);
            }

            var original = point;

            PointF upperBoundPoint, lowerBoundPoint;

            GetBoundedPoints(out upperBoundPoint, out lowerBoundPoint, point);

            // The point's fraction down the source box times the span height, added to the span
            // top. Example: Top 0, Height 100, Y 25 and span 10..160 give 10 + 0.25 × 150 = 47.5.
            var y = upperBoundPoint.Y + ((original.Y - _sourceBounds.Top) / _sourceBounds.Height) * Math.Abs(upperBoundPoint.Y - lowerBoundPoint.Y);
            var distortedPoint = new PointF(original.X, y);

            return distortedPoint;
        }

        private void GetBoundedPoints(out PointF upperBoundPoint, out PointF lowerBoundPoint, PointF source)
        {
            if (_boundCache.ContainsKey(source.X))
            {
                upperBoundPoint = _boundCache[source.X][0];
                lowerBoundPoint = _boundCache[source.X][1];
            }
            else
            {
                using (var sourcePath = new GraphicsPath())
                {
                    // Both divisors equal the source width, because each corner pair shares the
                    // source's left and right X, so leftX and lowerX both equal source.X.
                    var leftX = source.X * (_sourceBounds.Width / (_upperRight.X - _upperLeft.X));
                    var lowerX = source.X * (_sourceBounds.Width / (_lowerRight.X - _lowerLeft.X));

                    // Quadrilateral from the frame's left edge to the point's column over the
                    // frame's full height, so its intersection with the frame ends in a vertical
                    // cut at that X.
                    sourcePath.AddPolygon(new PointF[4]
                    {
                        new PointF(_distortionBounds.Left, _distortionBounds.Bottom),
                        new PointF(_distortionBounds.Left, _distortionBounds.Top),
                        new PointF(leftX, _distortionBounds.Top),
                        new PointF(lowerX, _distortionBounds.Bottom)
                    });
                    sourcePath.CloseFigure();

                    var sourcePoints = ClipperUtility.ConvertToClipperPolygons(sourcePath);
                    sourcePath.Dispose();

                    var pathSlice = ClipperUtility.Clip(sourcePoints, _distortionPoints);

                    // Near either side, the frame's corners are used.
                    if (Math.Abs(source.X - _sourceBounds.Left) < 0.1 || Math.Abs(source.X - _sourceBounds.Right) < 0.1)
                    {
                        upperBoundPoint = new PointF(_sourceBounds.Left, _upperLeft.Y);
                        lowerBoundPoint = new PointF(_sourceBounds.Left, _lowerLeft.Y);
                    }
                    else
                    {
                        var pathPoints = pathSlice.PathPoints;

                        // Vertices within 0.01 of the cut are the frame's top and bottom at this
                        // column. Y grows downward, so the smallest Y is the upper bound.
                        var pointMatches = pathPoints.Where(p => Math.Abs(p.X - lowerX) < .01);
                        if (pointMatches.Any())
                        {
                            upperBoundPoint = pathPoints.Where(p => Math.Abs(p.X - lowerX) < .01).OrderBy(p => p.Y).First();
                            lowerBoundPoint = pathPoints.Where(p => Math.Abs(p.X - lowerX) < .01).OrderByDescending(p => p.Y).First();

                            _boundCache.Add(source.X, new[] { upperBoundPoint, lowerBoundPoint });
                        }
                        else
                        {
                            // No vertex lies on the cut, so the two rightmost slice vertices serve
                            // as the span; this result is not cached.
                            var potentialPoints = pathPoints.OrderByDescending(p => p.X).Take(2).ToList();

                            upperBoundPoint = potentialPoints.OrderBy(p => p.Y).First();
                            lowerBoundPoint = potentialPoints.OrderByDescending(p => p.Y).First();
                        }

                        pathSlice.Dispose();
                    }
                }
            }
        }

        private void BuildDistortion(GraphicsPath source)
        {
            _sourceBounds = source.GetBounds();
            _distortionPath = new GraphicsPath(source.FillMode);

            _upperLeft = new PointF(_sourceBounds.Left, _sourceBounds.Top);
            _upperRight = new PointF(_sourceBounds.Right, _sourceBounds.Top);
            // Lower corners sit Height × Intensity below the source bottom; with Height 100 and
            // Intensity 0.5 they are 50 below.
            _lowerLeft = new PointF(_sourceBounds.Left, _sourceBounds.Bottom + _sourceBounds.Height * (float)Intensity);
            _lowerRight = new PointF(_sourceBounds.Right, _sourceBounds.Bottom + _sourceBounds.Height * (float)Intensity);

            _distortionPath.AddLine(_lowerLeft, _upperLeft);
            // Both control points lie on the top edge, so this curve is a straight top line.
            _distortionPath.AddBezier(
                _upperLeft,
                new PointF(_sourceBounds.Left, _sourceBounds.Top),
                new PointF(_sourceBounds.Right, _sourceBounds.Top),
                _upperRight);
            _distortionPath.AddLine(_upperRight, _lowerRight);
            // Controls at the original bottom pull the bottom edge up between the lowered corners;
            // its midpoint lands at Bottom + Height × Intensity / 4, which is 12.5 below the
            // bottom in the example above.
            _distortionPath.AddBezier(
                _lowerRight,
                new PointF(_sourceBounds.Right, _sourceBounds.Bottom),
                new PointF(_sourceBounds.Left, _sourceBounds.Bottom),
                _lowerLeft);
            // Turns the curves into line segments so that polygon conversion and clipping see only
            // vertices.
            _distortionPath.Flatten();

            _distortionPoints = ClipperUtility.ConvertToClipperPolygons(_distortionPath);
            _distortionBounds = _distortionPath.GetBounds();
        }
    }
}
