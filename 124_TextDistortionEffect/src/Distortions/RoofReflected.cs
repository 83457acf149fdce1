/*
 * Pushes the bottom edge of a path's bounding box down into a point while the top stays flat,
 * mirroring the roof shape. The tip sits at Left + Width × Spot and drops Height × Intensity below
 * the bottom. Distort builds this shape once from the first path. For each point GetBoundedPoints
 * cuts the shape at the point's X to find its top and bottom, and Distort maps the point's Y
 * linearly into that span, leaving X alone. Bounds found by the cut are cached by X.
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
    public class RoofReflected : DistortionBase, IDistortion
    {
        #region Fields
        private GraphicsPath _distortionPath;
        private List<List<IntPoint>> _distortionPoints;
        private RectangleF _distortionBounds;
        private RectangleF _sourceBounds;

        private PointF _upperLeft, _upperRight, _lowerLeft, _lowerRight;

        private float _middleX;
        /// <summary>
        /// Keyed by exact float X and holding [upper, lower]. Only results read from the cut edge
        /// are stored here.
        /// </summary>
        private readonly Dictionary<float, PointF[]> _boundCache = new Dictionary<float, PointF[]>();
        #endregion

        #region Interface Methods
        public PointF Distort(GraphicsPath source, PointF point)
        {
            // Only the first source's bounds are used, and Spot and Intensity are read just this
            // once.
            if (_distortionPath is null)
            {
                BuildDistortion(source);
            }

            var originalPoint = point;
            GetBoundedPoints(out var upperBoundPoint, out var lowerBoundPoint, point);

            // With top 0, height 100 and Intensity 0.5, the span at the tip runs from 0 to 150, so
            // Y 50 maps to 0 + 0.5 × 150 = 75. The top stays fixed.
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
                // Corners equal the source box's corners, so both ratios are 1 and the cut is at
                // source.X.
                var UpperX = source.X * (_sourceBounds.Width / (_upperRight.X - _upperLeft.X));
                var LowerX = source.X * (_sourceBounds.Width / (_lowerRight.X - _lowerLeft.X));

                // The rectangle from the shape's left edge to X is clipped against the shape,
                // leaving a piece whose right edge is the cut at X.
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

                // At the side edges the tip adds no depth, so the box's own top and bottom are
                // returned. This keeps Y as it is, and the result is not cached.
                if (Math.Abs(source.X - _sourceBounds.Left) < 0.1 || Math.Abs(source.X - _sourceBounds.Right) < 0.1)
                {
                    upperBoundPoint = new PointF(_sourceBounds.Left, _sourceBounds.Top);
                    lowerBoundPoint = new PointF(_sourceBounds.Left, _sourceBounds.Bottom);
                }
                else
                {
                    var points = intersectedPath.PathPoints;
                    var xLowerPoints = points.Where(p => Math.Abs(p.X - LowerX) < 0.01);

                    if (xLowerPoints.Any())
                    {
                        // The smallest Y on the cut is the flat top, and the largest is the
                        // slanted bottom at this X.
                        upperBoundPoint = points.Where(p => Math.Abs(p.X - LowerX) < 0.01).OrderBy(p => p.Y).First();
                        lowerBoundPoint = points.Where(p => Math.Abs(p.X - LowerX) < 0.01).OrderByDescending(p => p.Y).First();
                        _boundCache.Add(source.X, new[] { upperBoundPoint, lowerBoundPoint });
                    }
                    else
                    {
                        // When the cut yields no vertex within 0.01 of X, the two rightmost
                        // vertices are used instead. This result is not cached.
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

            _lowerLeft = new PointF(_sourceBounds.Left, _sourceBounds.Bottom);
            _lowerRight = new PointF(_sourceBounds.Right, _sourceBounds.Bottom);
            _upperLeft = new PointF(_sourceBounds.Left, _sourceBounds.Top);
            _upperRight = new PointF(_sourceBounds.Right, _sourceBounds.Top);

            // The tip's X is Spot of the way across, so Spot 0.25 on a box from 0 to 200 puts it
            // at 50.
            _middleX = ((_sourceBounds.Right - _sourceBounds.Left) * (float)Spot) + _sourceBounds.Left;

            // Subtracting a negated offset places the tip Height × Intensity below the bottom. The
            // list runs right to left, so it continues from the lower right corner.
            var distortionEdge = new[] { new PointF(_sourceBounds.Right, _sourceBounds.Bottom), new PointF(_middleX, _sourceBounds.Bottom - (_sourceBounds.Height * (float)Intensity) * -1), new PointF(_sourceBounds.Left, _sourceBounds.Bottom) };

            // No top edge is added explicitly. Adding the right side within the same figure joins
            // it to the upper left point, and the bottom run then returns to the lower left.
            _distortionPath.AddLine(_lowerLeft, _upperLeft);
            _distortionPath.AddLine(_upperRight, _lowerRight);
            _distortionPath.AddLines(distortionEdge);
            _distortionPath.Flatten();
            _distortionPoints = ClipperUtility.ConvertToClipperPolygons(_distortionPath);
            _distortionBounds = _distortionPath.GetBounds();
        }
        #endregion
    }
}
