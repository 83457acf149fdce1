/*
 * Stretches or squeezes a path vertically. The first Distort call builds a frame from the source
 * bounds, moved up and down by height times Intensity, and keeps it for all later calls. For each
 * point, its column is measured by clipping a polygon against that frame to get a top and bottom.
 * The point's Y is then rescaled from the source bounds into that span, while X stays unchanged.
 * Column results are cached by X.
 */
namespace TextDistortionEffect.Distortions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using ClipperLib;
    using Contracts;
    using Utility;

    public class Height : DistortionBase, IDistortion
    {
        /// <summary>
        /// Null until BuildDistortion runs, so it doubles as the flag that the frame has been
        /// built.
        /// </summary>
        private GraphicsPath _distortionPath;
        private List<List<IntPoint>> _distortionPoints;

        private RectangleF _distortionBounds;
        private RectangleF _sourceBounds;

        private PointF _upperLeft;
        private PointF _upperRight;
        private PointF _lowerLeft;
        private PointF _lowerRight;

        /// <summary>
        /// Keyed by the exact float X of a column, with [0] the upper bound and [1] the lower
        /// bound; only the straight-column branch adds entries.
        /// </summary>
        private readonly Dictionary<float, PointF[]> _boundCache = new Dictionary<float, PointF[]>();

        public Height()
        {

        }

        public PointF Distort(GraphicsPath source, PointF point)
        {
            // Built once only: a later call with a different source still uses the first source's
            // bounds and frame.
            if (_distortionPath == null) BuildDistortion(source);

            var position = point;

            PointF upperBoundPoint, lowerBoundPoint;
            GetBoundedPoints(out upperBoundPoint, out lowerBoundPoint, point);

            // Example: source top 0, height 100, Intensity 0.2 gives bounds at Y -20 and 120. Y 0
            // maps to -20, Y 50 to -20 + 0.5*140 = 50, and Y 100 to 120, so the path stretches
            // about its middle.
            var Y =
                upperBoundPoint.Y + (position.Y - _sourceBounds.Top) / _sourceBounds.Height *
                Math.Abs(upperBoundPoint.Y - lowerBoundPoint.Y);

            return new PointF(position.X, Y);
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
                var measurePath = new GraphicsPath();
                // Both frame widths equal the source width, so each ratio is 1 and both X values
                // equal source.X.
                var ulx = source.X * (_sourceBounds.Width / (_upperRight.X - _upperLeft.X));
                var LowerX = source.X * (_sourceBounds.Width / (_lowerRight.X - _lowerLeft.X));

                measurePath.AddPolygon(new[]
                {
                    new PointF(_distortionBounds.Left, _distortionBounds.Bottom),
                    new PointF(_distortionBounds.Left, _distortionBounds.Top),
                    new PointF(ulx, _distortionBounds.Top),
                    new PointF(LowerX, _distortionBounds.Bottom)
                });

                measurePath.CloseFigure();

                var measurePathPoints = ClipperUtility.ConvertToClipperPolygons(measurePath);
                measurePath.Dispose();
                // Clipping keeps only the part of the frame left of the column, so the result's
                // right edge is expected to lie on the column X.
                var clippedMeasure = ClipperUtility.Clip(measurePathPoints, _distortionPoints);

                // Columns within 0.1 of either source edge take the frame's top and
                // bottom and are not cached.
                if (Math.Abs(source.X - _sourceBounds.Left) < .1 || Math.Abs(source.X - _sourceBounds.Right) < .1)
                {
                    // All upper corners share one Y and all lower corners another, so the left
                    // corners also serve for the right edge.
                    upperBoundPoint = new PointF(_sourceBounds.Left, _upperLeft.Y);
                    lowerBoundPoint = new PointF(_sourceBounds.Left, _lowerLeft.Y);
                }
                else
                {
                    var measurePoints = clippedMeasure.PathPoints;

                    // Points within 0.01 of the column X count as lying on the column.
                    var columnPoints = measurePoints.Where(p => Math.Abs(p.X - LowerX) < .01);
                    if (columnPoints.Any())
                    {
                        // one side of the clipping rect is straight

                        upperBoundPoint =
                            measurePoints.Where(p => Math.Abs(p.X - LowerX) < .01)
                                .OrderBy(p => p.Y)
                                .First();

                        lowerBoundPoint =
                            measurePoints.Where(p => Math.Abs(p.X - LowerX) < .01)
                                .OrderByDescending(p => p.Y)
                                .First();

                        _boundCache.Add(source.X, new[] { upperBoundPoint, lowerBoundPoint });
                    }
                    else
                    {
                        // Otherwise the two right-most clipped points are used as the column ends;
                        // this result is not cached and is recomputed on every call.
                        var rect = measurePoints
                            .OrderByDescending(p => p.X)
                            .Take(2)
                            .ToList();

                        upperBoundPoint =
                            rect
                            .OrderBy(p => p.Y)
                            .First();

                        lowerBoundPoint =
                            rect
                            .OrderByDescending(p => p.Y)
                            .First();
                    }

                    clippedMeasure.Dispose();
                }
            }

        }

        private void BuildDistortion(GraphicsPath source)
        {
            // At -0.5 the upper edge (Top + H/2) and lower edge (Bottom - H/2) meet at the middle
            // and give a zero-height frame, so -0.6 is written back to Intensity instead.
            if((float)Intensity == -.5f) Intensity = -.6f;

            _sourceBounds = source.GetBounds();
            _distortionPath = new GraphicsPath(source.FillMode);

            // Example: top 0, height 100, Intensity 0.2 puts the upper edge at -20 and the lower
            // edge at 120; a negative Intensity moves both edges inward.
            _upperLeft = new PointF(_sourceBounds.Left, _sourceBounds.Top - _sourceBounds.Height * (float)Intensity);
            _upperRight = new PointF(_sourceBounds.Right, _sourceBounds.Top - _sourceBounds.Height * (float)Intensity);

            _lowerLeft = new PointF(_sourceBounds.Left, _sourceBounds.Bottom + _sourceBounds.Height * (float)Intensity);
            _lowerRight = new PointF(_sourceBounds.Right, _sourceBounds.Bottom + _sourceBounds.Height * (float)Intensity);

            _distortionPath.AddLine(_lowerLeft, _upperLeft);
            _distortionPath.AddLine(_upperLeft, _upperRight);
            _distortionPath.AddLine(_upperRight, _lowerRight);
            _distortionPath.AddLine(_lowerRight, _lowerLeft);

            _distortionPath.Flatten();

            // Converted once here so every column clip in GetBoundedPoints reuses the same
            // polygons.
            _distortionPoints = ClipperUtility.ConvertToClipperPolygons(_distortionPath);
            _distortionBounds = _distortionPath.GetBounds();
        }
    }
}
