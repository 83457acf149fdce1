/*
 * Pushes text into a six-sided band, with a peak above the top and a point below the bottom at a
 * chosen position across the width. The first call to Distort builds that outline from the source
 * path's bounds. Each later point keeps its X, and its Y is rescaled from the source's height into
 * the outline's vertical span at that column. GetBoundedPoints gets the span by clipping the
 * outline with a slice that ends at the point's X and reading the vertices on the cut. Spans found
 * this way are cached per exact X.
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
    public class Hexagon : DistortionBase, IDistortion
    {
        private GraphicsPath _distortionPath;
        /// <summary>
        /// Flattened outline as integer polygons for the clipping utility; BuildDistortion sets it
        /// once.
        /// </summary>
        private List<List<ClipperLib.IntPoint>> _distortionPoints;
        private RectangleF _distortionBounds;
        private RectangleF _sourceBounds;
        private PointF _upperLeft;
        private PointF _upperRight;
        private PointF _lowerLeft;
        private PointF _lowerRight;
        private float _middleX;

        /// <summary>
        /// Exact X value to [upper, lower] span. The fallback path and the near-edge case never
        /// store entries.
        /// </summary>
        private readonly Dictionary<float, PointF[]> _boundCache = new Dictionary<float, PointF[]>();

        public PointF Distort(GraphicsPath source, PointF point)
        {
            // Only the first source shapes the outline; later sources reuse it.
            if (_distortionPath == null)
            {
                BuildDistortion(source);
            }

            var original = point;

            PointF upperBoundPoint, lowerBoundPoint;

            GetBoundedPoints(out upperBoundPoint, out lowerBoundPoint, point);

            // Example: Top 0, Height 40, Y 10 and span −5..45 give −5 + 0.25 × 50 = 7.5.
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
                    // Both ratios are 1 because the corners span exactly the source width, so both
                    // X values equal source.X.
                    var leftX = source.X * (_sourceBounds.Width / (_upperRight.X - _upperLeft.X));
                    var lowerX = source.X * (_sourceBounds.Width / (_lowerRight.X - _lowerLeft.X));

                    // The slice runs from the outline's left edge to the point's column over its
                    // full height; its right edge is the cut where the span is read.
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

                    // Within 0.1 of either side, the span is the source's own top and bottom, so
                    // Distort gives Top + (Y − Top) / Height × Height = Y and the point stays put.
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
                            // Among cut vertices, the smallest Y is the upper bound and the
                            // largest is the lower bound.
                            upperBoundPoint = pathPoints.Where(p => Math.Abs(p.X - lowerX) < .01).OrderBy(p => p.Y).First();
                            lowerBoundPoint = pathPoints.Where(p => Math.Abs(p.X - lowerX) < .01).OrderByDescending(p => p.Y).First();

                            _boundCache.Add(source.X, new[] { upperBoundPoint, lowerBoundPoint });
                        }
                        else
                        {
                            // Fallback when nothing lies within 0.01 of the cut: the two rightmost
                            // vertices stand in as the span, uncached.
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
            // Spot is the fraction across the width for the peak and the point; with Left 0, width
            // 200 and Spot 0.5, _middleX is 100.
            _middleX = ((_sourceBounds.Right - _sourceBounds.Left) * (float)Spot) + _sourceBounds.Left;

            // The −1 factors place the top vertex at Top − Height × Intensity and the bottom
            // vertex at Bottom + Height × Intensity; with Height 40 and Intensity 0.25, both sit
            // 10 outside the box.
            var points = new[]
            {
            _upperLeft,
            new PointF(_middleX, (_sourceBounds.Top + (_sourceBounds.Height * (float)Intensity) * -1)),
            _upperRight,
            _lowerRight,
            new PointF(_middleX, (_sourceBounds.Bottom - (_sourceBounds.Height * (float)Intensity) * -1)),
            _lowerLeft
        };

            // The opening line from lower left to upper left and the list's return to lower left
            // close the six-vertex outline.
            _distortionPath.AddLine(_lowerLeft, _upperLeft);
            _distortionPath.AddLines(points);
            // Flatten leaves straight segments only, as the polygon conversion and clipping need.
            _distortionPath.Flatten();

            _distortionPoints = ClipperUtility.ConvertToClipperPolygons(_distortionPath);
            _distortionBounds = _distortionPath.GetBounds();
        }
    }
}
