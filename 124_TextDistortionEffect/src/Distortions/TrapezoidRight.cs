/*
 * Warps a source path vertically so that its right side is stretched above and below the source
 * bounds by Intensity, while the left side keeps the source height and straight edges join the
 * two. On the first Distort call the trapezoid outline is built and converted to Clipper polygons.
 * Each point's X is then turned into a top and bottom of the outline by clipping a cut-out against
 * it, with results cached per X, and the point's Y is rescaled into that span. The outline and
 * source bounds come from the first path passed and stay fixed for the instance.
 */
using PaintDotNet;

using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using TextDistortionEffect.Contracts;
using TextDistortionEffect.Utility;
using System;
using System.Linq;
using ClipperLib;

namespace TextDistortionEffect.Distortions
{
    public class TrapezoidRight : DistortionBase, IDistortion
    {
        public TrapezoidRight()
            : base()
        {

        }

        /// <summary>
        /// Built lazily; null means BuildDistortion has not yet run for this instance.
        /// </summary>
        private GraphicsPath _distortionPath = null;
        private List<List<IntPoint>> _distortionPoints = null;
        private RectangleF _distortionBounds;
        private RectangleF _sourceBounds;

        private PointF _upperLeft;
        private PointF _upperRight;

        private PointF _lowerLeft;
        private PointF _lowerRight;

        /// <summary>
        /// Holds the top and bottom outline points for each X found on the clipped column; edge
        /// points and fallback results are never stored.
        /// </summary>
        private readonly Dictionary<float, PointF[]> _boundCache = new Dictionary<float, PointF[]>();

        public PointF Distort(GraphicsPath source, PointF point)
        {
            if (_distortionPath == null)
            {
                BuildDistortion(source);
            }

            PointF sourcePoint = point;

            PointF upperBoundPoint, lowerBoundPoint;
            GetBoundedPoints(out upperBoundPoint, out lowerBoundPoint, point);

            // With source top 0, height 100 and Intensity 0.5, the right column spans -50 to 150,
            // so Y 75 gives 200 * 0.75 = 150 and lands at 100; at the left column the span is 0 to
            // 100 and Y maps to itself.
            float deltaY = Math.Abs(upperBoundPoint.Y - lowerBoundPoint.Y) * ((sourcePoint.Y - _sourceBounds.Top) / _sourceBounds.Height);

            return new PointF(sourcePoint.X, (float)(upperBoundPoint.Y + deltaY));
        }

        private void GetBoundedPoints(out PointF upperBoundPoint, out PointF lowerBoundPoint, PointF source)
        {
            //See if the X point is in the cache.
            if (_boundCache.ContainsKey(source.X))
            {
                upperBoundPoint = _boundCache[source.X][0];
                lowerBoundPoint = _boundCache[source.X][1];
            }
            else
            {
                //Get the cut out path for this X.
                GraphicsPath cutOut = new GraphicsPath();

                // Both corner pairs lie at the source's left and right, so the divisor equals the
                // source width and UpperX and LowerX equal the point's X.
                float UpperX = source.X * (_sourceBounds.Width / (_upperRight.X - _upperLeft.X));
                float LowerX = source.X * (_sourceBounds.Width / (_lowerRight.X - _lowerLeft.X));

                // The cut-out spans the outline's full height, from its left edge to the point's
                // X.
                cutOut.AddPolygon(new PointF[] { new PointF(_distortionBounds.Left, _distortionBounds.Bottom), new PointF(_distortionBounds.Left, _distortionBounds.Top), new PointF(UpperX, _distortionBounds.Top), new PointF(LowerX, _distortionBounds.Bottom) });
                cutOut.CloseFigure();

                //Clip the cut out path with the distorted shape.
                List<List<IntPoint>> cutOutPath = ClipperUtility.ConvertToClipperPolygons(cutOut);

                cutOut.Dispose();

                // The column search below reads its points from this clipped path.
                GraphicsPath croppedPath = ClipperUtility.Clip(cutOutPath, _distortionPoints);

                // Points within 0.1 of either source edge get that edge's frame corners and are
                // not added to the cache.
                if (Math.Abs(source.X - _sourceBounds.Left) < .10 || Math.Abs(source.X - _sourceBounds.Right) < .10)
                {
                    // A point near the left edge gets the unmoved left heights; near the right
                    // edge the signed difference is large, so it gets the stretched right heights.
                    upperBoundPoint = new PointF(_sourceBounds.Left, source.X - _sourceBounds.Left < .10 ? _upperLeft.Y : _upperRight.Y);
                    lowerBoundPoint = new PointF(_sourceBounds.Left, source.X - _sourceBounds.Left < .10 ? _lowerLeft.Y : _lowerRight.Y);
                    return;
                }
                else
                {
                    //Find the top and bottom of the shape.
                    PointF[] croppedPoints = croppedPath.PathPoints;
                    // A 0.01 tolerance decides which clipped points lie on the column.
                    IEnumerable<PointF> matchingcroppedPoints = croppedPoints.Where(p => Math.Abs(p.X - LowerX) < .01);
                    if (matchingcroppedPoints.Any())
                    {
                        // The top bound is the smallest Y on the column and the bottom bound is
                        // the largest; both are cached.
                        upperBoundPoint = croppedPoints.Where(p => Math.Abs(p.X - LowerX) < .01).OrderBy(p => p.Y).First();

                        lowerBoundPoint = croppedPoints.Where(p => Math.Abs(p.X - LowerX) < .01).OrderByDescending(p => p.Y).First();

                        _boundCache.Add(source.X, new PointF[] { upperBoundPoint, lowerBoundPoint });
                    }
                    else
                    {
                        // When no point lies on the column, the fallback is the two right-most
                        // clipped points, split by Y and left uncached.
                        List<PointF> startingPoints = croppedPoints.OrderByDescending(p => p.X).Take(2).ToList();

                        upperBoundPoint = startingPoints.OrderBy(p => p.Y).First();
                        lowerBoundPoint = startingPoints.OrderByDescending(p => p.Y).First();
                    }
                }

                croppedPath.Dispose();
            }
        }

        private void BuildDistortion(GraphicsPath source)
        {
            _sourceBounds = source.GetBounds();

            _distortionPath = new GraphicsPath(source.FillMode);

            // The left corners stay on the source rectangle; only the right corners move, by
            // Height * Intensity each way.
            _upperLeft = new PointF(_sourceBounds.Left, (float)(_sourceBounds.Top));
            _upperRight = new PointF(_sourceBounds.Right, _sourceBounds.Top - _sourceBounds.Height * (float)Intensity);

            _lowerLeft = new PointF(_sourceBounds.Left, (float)(_sourceBounds.Bottom));
            _lowerRight = new PointF(_sourceBounds.Right, _sourceBounds.Bottom + _sourceBounds.Height * (float)Intensity);

            // The single point makes AddLines draw the top edge from the upper-left corner up to
            // the raised upper-right corner.
            PointF[] upperPoints = { new PointF(_sourceBounds.Right, _sourceBounds.Top - _sourceBounds.Height * (float)Intensity) };

            _distortionPath.AddLine(_lowerLeft, _upperLeft);
            _distortionPath.AddLines(upperPoints); 

            // The right edge, then the bottom edge back to the lower-left corner, complete the
            // outline.
            _distortionPath.AddLine(_upperRight, _lowerRight);
            _distortionPath.AddLine(_lowerRight, _lowerLeft);

            // Flatten keeps the outline as straight segments before it goes to Clipper.
            _distortionPath.Flatten();

            // Built once; every later GetBoundedPoints call clips against these polygons within
            // these bounds.
            _distortionPoints = ClipperUtility.ConvertToClipperPolygons(_distortionPath);
            _distortionBounds = _distortionPath.GetBounds();
        }
    }
}
