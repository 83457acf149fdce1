/*
 * Bulges the bottom of text downward into a curve while the top edge stays straight. The first
 * call to Distort builds the domed frame from the source path's bounds. Each later point keeps its
 * X, and its Y is stretched from the source's height into the frame's span at that column. That
 * span comes from clipping the frame with a slice ending at the point's X and taking the highest
 * and lowest vertices on the cut. Spans are cached per exact X.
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
    public class LowerDome : DistortionBase, IDistortion
    {
        private GraphicsPath _distortionPath;
        /// <summary>
        /// Frame as integer polygons for clipping, set once by BuildDistortion.
        /// </summary>
        private List<List<ClipperLib.IntPoint>> _distortionPoints;
        private RectangleF _distortionBounds;
        private RectangleF _sourceBounds;
        private PointF _upperLeft;
        private PointF _upperRight;
        private PointF _lowerLeft;
        private PointF _lowerRight;
        /// <summary>
        /// Cache of [upper, lower] span points keyed by exact float X; only spans read from the cut
        /// are added.
        /// </summary>
        private readonly Dictionary<float, PointF[]> _boundCache = new Dictionary<float, PointF[]>();

        public PointF Distort(GraphicsPath source, PointF point)
        {
            // The frame comes from the first source only; later paths reuse it and the cache.
            if (_distortionPath == null)
            {
                BuildDistortion(source);
            }

            var original = point;

            PointF upperBoundPoint, lowerBoundPoint;

            GetBoundedPoints(out upperBoundPoint, out lowerBoundPoint, point);

            // Example: Top 0, Height 40, Y 20 and span 0..55 give 0 + 0.5 × 55 = 27.5, so lower
            // points move further down under the dome.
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
                    // Corner X values match the source edges, so both ratios are 1 and both X
                    // values equal source.X.
                    var leftX = source.X * (_sourceBounds.Width / (_upperRight.X - _upperLeft.X));
                    var lowerX = source.X * (_sourceBounds.Width / (_lowerRight.X - _lowerLeft.X));

                    // Full-height slice from the frame's left edge to the point's column; clipping
                    // it against the frame leaves the frame's outline up to that X.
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

                    // Near either side, the bounds are the source top and bottom, which maps Y
                    // onto itself.
                    if (Math.Abs(source.X - _sourceBounds.Left) < 0.1 || Math.Abs(source.X - _sourceBounds.Right) < 0.1)
                    {
                        upperBoundPoint = new PointF(_sourceBounds.Left, _sourceBounds.Top);
                        lowerBoundPoint = new PointF(_sourceBounds.Left, _sourceBounds.Bottom);
                    }
                    else
                    {
                        var pathPoints = pathSlice.PathPoints;

                        var pointMatches = pathPoints.Where(p => Math.Abs(p.X - lowerX) < .01);
                        if (pointMatches.Any())
                        {
                            // On the cut, the smallest Y is the straight top and the largest is
                            // the curved bottom at this column.
                            upperBoundPoint = pathPoints.Where(p => Math.Abs(p.X - lowerX) < .01).OrderBy(p => p.Y).First();
                            lowerBoundPoint = pathPoints.Where(p => Math.Abs(p.X - lowerX) < .01).OrderByDescending(p => p.Y).First();

                            _boundCache.Add(source.X, new[] { upperBoundPoint, lowerBoundPoint });
                        }
                        else
                        {
                            // When no vertex lies within 0.01 of the cut, the two rightmost
                            // vertices are used and nothing is cached.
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

            _lowerLeft = new PointF(_sourceBounds.Left, _sourceBounds.Bottom);
            _lowerRight = new PointF(_sourceBounds.Right, _sourceBounds.Bottom);
            _upperLeft = new PointF(_sourceBounds.Left, _sourceBounds.Top);
            _upperRight = new PointF(_sourceBounds.Right, _sourceBounds.Top);

            // Both lines sit in one open figure, so the path joins upperLeft to upperRight on its
            // own, which keeps the top edge straight.
            _distortionPath.AddLine(_lowerLeft, _upperLeft);
            _distortionPath.AddLine(_upperRight, _lowerRight);
            // Both controls sit Height × Intensity below the bottom, so the curve's midpoint lands
            // at Bottom + 0.75 × Height × Intensity; with Height 40 and Intensity 0.5 the controls
            // are 20 below and the midpoint 15 below.
            _distortionPath.AddBezier(
                    _lowerRight,
                    new PointF(_sourceBounds.Right, _sourceBounds.Bottom + _sourceBounds.Height * (float)Intensity),
                    new PointF(_sourceBounds.Left, _sourceBounds.Bottom + _sourceBounds.Height * (float)Intensity),
                    _lowerLeft);
            // Converts the curve to segments so clipping works on vertices only.
            _distortionPath.Flatten();

            _distortionPoints = ClipperUtility.ConvertToClipperPolygons(_distortionPath);
            _distortionBounds = _distortionPath.GetBounds();
        }
    }
}
