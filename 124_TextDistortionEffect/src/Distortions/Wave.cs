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
    /// Bends text into a wave along both top and bottom, each made of two cubic Beziers sharing a
    /// middle point.
    /// </summary>
    public class Wave : DistortionBase, IDistortion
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

        public Wave()
        {

        }

        #endregion Constructor

        /// <summary>
        /// Keeps X and only moves Y, keeping the point's fraction of the source height between the
        /// wave's bounds at that column.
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

            // Left-side polygon cut at the column; clipping it with the wave exposes the wave's
            // edges there.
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
                // Near either side the unbent source top and bottom are used.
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
            _sourceBounds = source.GetBounds();

            _distortionPath = new GraphicsPath(source.FillMode);

            _upperLeft = new PointF(_sourceBounds.Left, _sourceBounds.Top);
            _upperRight = new PointF(_sourceBounds.Right, _sourceBounds.Top);

            _lowerLeft = new PointF(_sourceBounds.Left, _sourceBounds.Bottom);
            _lowerRight = new PointF(_sourceBounds.Right, _sourceBounds.Bottom);

            // Spot Calculations
            float spotA = _sourceBounds.Left + (_sourceBounds.Right - _sourceBounds.Left) * .25F * (float)Spot;
            // Subtracting Intensity times height puts this control point above the top; spotBY
            // mirrors it by the same amount below.
            float spotAY = _sourceBounds.Top + _sourceBounds.Height * (float)Intensity * -1f;

            float spotB = spotA;
            float spotBY = _sourceBounds.Top - _sourceBounds.Height * (float)Intensity * -1f;

            float spotC = _sourceBounds.Left + (_sourceBounds.Right - _sourceBounds.Left) * .5F * (float)Spot;
            float spotCY = _sourceBounds.Top;

            float spotD = _sourceBounds.Left + (_sourceBounds.Right - _sourceBounds.Left) * .75F * (float)Spot;
            float spotDY = spotAY;

            float spotE = spotD;
            float spotEY = spotBY;

            float spotF = spotA;
            // Bottom control points take the same offsets around Bottom, so bottom and top waves
            // move in step.
            float spotFY = _sourceBounds.Bottom - _sourceBounds.Height * (float)Intensity;

            float spotG = spotA;
            float spotGY = _sourceBounds.Bottom + _sourceBounds.Height * (float)Intensity;

            float spotH = spotC;
            float spotHY = _sourceBounds.Bottom;

            float spotI = spotD;
            float spotIY = spotFY;

            float spotJ = spotI;
            float spotJY = spotGY;

            // Points
            PointF pt = _upperLeft;
            PointF pt1 = _upperRight;
            PointF pt2 = _lowerLeft;
            PointF pt3 = _lowerRight;
            PointF pt4 = new PointF(spotA, spotAY);
            PointF pt5 = new PointF(spotB, spotBY);
            PointF pt6 = new PointF(spotC, spotCY);
            PointF pt7 = new PointF(spotD, spotDY);
            PointF pt8 = new PointF(spotE, spotEY);
            PointF pt9 = new PointF(spotF, spotFY);
            PointF pt10 = new PointF(spotG, spotGY);
            PointF pt11 = new PointF(spotH, spotHY);
            PointF pt12 = new PointF(spotI, spotIY);
            PointF pt13 = new PointF(spotJ, spotJY);

            // AddBeziers needs 3n+1 points: seven make two curves, left to middle and middle to
            // right.
            PointF[] pti = new[] { pt, pt4, pt5, pt6, pt7, pt8, pt1 };
            // The bottom runs right to left so the outline goes round the shape in one direction;
            // its control points are in reverse order so it matches the top wave.
            PointF[] pti2 = new[] { pt3, pt13, pt12, pt11, pt10, pt9, pt2 };

            // Left side and top arcs
            _distortionPath.AddLine(_lowerLeft, _upperLeft);
            _distortionPath.AddBeziers(pti);

            // Right side and bottom arcs
            _distortionPath.AddLine(_upperRight, _lowerRight);
            _distortionPath.AddBeziers(pti2);

            // Flatten the distortion path to appropriately find the boundaries
            _distortionPath.Flatten();

            // Gather the points of the distortion path, which will be used to find the bounds
            // of the distortion path
            _distortionPoints = ClipperUtility.ConvertToClipperPolygons(_distortionPath);
            _distortionBounds = _distortionPath.GetBounds();
        }
    }
}
