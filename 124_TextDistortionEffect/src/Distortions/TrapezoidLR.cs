/*
 * Warps a source path vertically so that its height at each X follows a shape. The shape's left
 * and right edges are stretched above and below the source bounds by Intensity, and it pinches
 * back to the source's top and bottom at an X chosen by Spot. Distort builds the shape lazily on
 * its first call. For each point it then asks GetBoundedPoints for the shape's top and bottom at
 * that X and remaps the point's Y linearly between them. The shape, its Clipper polygons, the
 * source bounds and a per-X cache are instance state fixed by the first path seen.
 */
using PaintDotNet;

using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using TextDistortionEffect.Contracts;
using TextDistortionEffect.Utility;
using System;
using ClipperLib;
using System.Linq;

namespace TextDistortionEffect.Distortions
{
    public class TrapezoidLR : DistortionBase, IDistortion
    {
        public TrapezoidLR()
            : base()
        {

        }

        /// <summary>
        /// Stays null until the first Distort call builds the shape; being non-null is what stops
        /// later calls from rebuilding it.
        /// </summary>
        private GraphicsPath _distortionPath = null;
        private List<List<IntPoint>> _distortionPoints = null;
        private RectangleF _distortionBounds;
        private RectangleF _sourceBounds;

        private PointF _upperLeft;
        private PointF _upperRight;

        private PointF _lowerLeft;
        private PointF _lowerRight;

        private float _middleX;

        /// <summary>
        /// Maps an exact X value to its top and bottom shape points; only results found on the cut
        /// column are stored here.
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

            // Source Y is rescaled from the source height onto the span between the bounds: with
            // source top 0, height 100 and Intensity 0.5, an edge column spans -50 to 150, so Y 25
            // gives 200 * 0.25 = 50 and maps to 0, while at the pinch column the span is 0 to 100
            // and Y 25 stays 25.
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

                // Both corner pairs span the full source width, so each ratio is 1 and UpperX and
                // LowerX equal the point's X.
                float UpperX = source.X * (_sourceBounds.Width / (_upperRight.X - _upperLeft.X));
                float LowerX = source.X * (_sourceBounds.Width / (_lowerRight.X - _lowerLeft.X));

                // The cut-out covers the shape's full height from its left edge to the point's X,
                // so the code below looks for clipped points on that X column.
                cutOut.AddPolygon(new PointF[] { new PointF(_distortionBounds.Left, _distortionBounds.Bottom), new PointF(_distortionBounds.Left, _distortionBounds.Top), new PointF(UpperX, _distortionBounds.Top), new PointF(LowerX, _distortionBounds.Bottom) });
                cutOut.CloseFigure();

                //Clip the cut out path with the distorted shape.
                List<List<IntPoint>> cutOutPath = ClipperUtility.ConvertToClipperPolygons(cutOut);

                cutOut.Dispose();

                GraphicsPath croppedPath = ClipperUtility.Clip(cutOutPath, _distortionPoints);

                // Points within 0.1 of either source edge get the frame's corners, and these
                // results skip the cache.
                if (Math.Abs(source.X - _sourceBounds.Left) < .10 || Math.Abs(source.X - _sourceBounds.Right) < .10)
                {
                    // Distort reads only the Y values of these bounds; both edges take the left
                    // corners, whose heights equal the right corners' heights in this shape.
                    upperBoundPoint = new PointF(_sourceBounds.Left, _upperLeft.Y);
                    lowerBoundPoint = new PointF(_sourceBounds.Left, _lowerLeft.Y);
                    return;
                }
                else
                {
                    //Find the top and bottom of the shape.
                    PointF[] croppedPoints = croppedPath.PathPoints;
                    // Points coming back from the clip are matched to the column with a 0.01
                    // tolerance rather than exact equality.
                    IEnumerable<PointF> matchingcroppedPoints = croppedPoints.Where(p => Math.Abs(p.X - LowerX) < .01);
                    if (matchingcroppedPoints.Any())
                    {
                        // The smallest Y among the matching points is the shape's top at this
                        // column and the largest is its bottom.
                        upperBoundPoint = croppedPoints.Where(p => Math.Abs(p.X - LowerX) < .01).OrderBy(p => p.Y).First();

                        lowerBoundPoint = croppedPoints.Where(p => Math.Abs(p.X - LowerX) < .01).OrderByDescending(p => p.Y).First();

                        _boundCache.Add(source.X, new PointF[] { upperBoundPoint, lowerBoundPoint });
                    }
                    else
                    {
                        // Without a point on the column, the two right-most clipped points stand
                        // in for the bounds; this result is not cached, so the same X is
                        // recomputed next time.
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
            // These bounds are the reference for every later Distort call, including calls that
            // pass a different path.
            _sourceBounds = source.GetBounds();

            _distortionPath = new GraphicsPath(source.FillMode);

            _upperLeft = new PointF(_sourceBounds.Left, _sourceBounds.Top - _sourceBounds.Height * (float)Intensity);
            _upperRight = new PointF(_sourceBounds.Right, _sourceBounds.Top - _sourceBounds.Height * (float)Intensity);

            _lowerLeft = new PointF(_sourceBounds.Left, _sourceBounds.Bottom + _sourceBounds.Height * (float)Intensity);
            _lowerRight = new PointF(_sourceBounds.Right, _sourceBounds.Bottom + _sourceBounds.Height * (float)Intensity);

            // Spot places the pinch as a fraction of the width: width 200 from left 10 with Spot
            // 0.25 gives 10 + 50 = 60.
            _middleX = (_sourceBounds.Right - _sourceBounds.Left) * (float)Spot + _sourceBounds.Left;

            PointF[] lowerpoint1 = { new PointF(_middleX, _sourceBounds.Bottom)};

            PointF[] upperpoints = { new PointF(_middleX, _sourceBounds.Top) };

            // The outline runs up the left edge, in to the pinch at the source top, out to the
            // right edge, down it, back to the pinch at the source bottom and home to the
            // lower-left corner, all in one open figure.
            _distortionPath.AddLine(_lowerLeft, _upperLeft);

            _distortionPath.AddLines(upperpoints);

            _distortionPath.AddLine(_upperRight, _lowerRight);

            _distortionPath.AddLines(lowerpoint1);

            _distortionPath.AddLine(new PointF(_middleX, _sourceBounds.Bottom), _lowerLeft);

            // Flatten turns any curves into line segments before the path goes to Clipper; this
            // outline already holds only lines.
            _distortionPath.Flatten();

            // Converted once here and reused by every clip in GetBoundedPoints; the bounds give
            // each cut-out its left edge and height.
            _distortionPoints = ClipperUtility.ConvertToClipperPolygons(_distortionPath);
            _distortionBounds = _distortionPath.GetBounds();
        }
    }
}
