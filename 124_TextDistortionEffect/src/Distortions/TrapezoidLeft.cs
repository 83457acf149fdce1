/*
 * Warps a source path vertically so that its left side is stretched above and below the source
 * bounds by Intensity, while its right side keeps the source height and straight edges join the
 * two. Distort builds the trapezoid outline on first use and converts it to Clipper polygons. Each
 * point then gets the outline's top and bottom at its X from GetBoundedPoints, which clips a
 * cut-out against the outline and caches the result by X. The point's Y is rescaled between those
 * bounds, and all of this state is fixed by the first source path passed in.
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
    public class TrapezoidLeft : DistortionBase, IDistortion
    {
        public TrapezoidLeft()
            : base()
        {

        }

        /// <summary>
        /// Null until BuildDistortion runs; Distort checks it so the outline is built only once.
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
        /// Keyed by the exact float X, so points whose X differs by any amount get separate
        /// entries.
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

            // With source top 0, height 100 and Intensity 0.5, the left column spans -50 to 150,
            // so Y 50 gives 200 * 0.5 = 100 and lands at 50, and Y 0 lands at -50; at the right
            // column the span is 0 to 100 and Y is unchanged.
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

                // The upper and lower corner pairs both span the source width, so these scale
                // factors are 1 and both X values equal the point's X.
                float UpperX = source.X * (_sourceBounds.Width / (_upperRight.X - _upperLeft.X));
                float LowerX = source.X * (_sourceBounds.Width / (_lowerRight.X - _lowerLeft.X));

                // This polygon covers everything from the outline's left edge up to the point's X,
                // at the outline's full height.
                cutOut.AddPolygon(new PointF[] { new PointF(_distortionBounds.Left, _distortionBounds.Bottom), new PointF(_distortionBounds.Left, _distortionBounds.Top), new PointF(UpperX, _distortionBounds.Top), new PointF(LowerX, _distortionBounds.Bottom) });
                cutOut.CloseFigure();

                //Clip the cut out path with the distorted shape.
                List<List<IntPoint>> cutOutPath = ClipperUtility.ConvertToClipperPolygons(cutOut);

                cutOut.Dispose();

                GraphicsPath croppedPath = ClipperUtility.Clip(cutOutPath, _distortionPoints);

                // Points within 0.1 of either source edge get that edge's frame corners and
                // are not cached.
                if (Math.Abs(source.X - _sourceBounds.Left) < .10 || Math.Abs(source.X - _sourceBounds.Right) < .10)
                {
                    // The test here is signed, so a point near the right edge yields a large
                    // positive difference and takes the right corners' heights; only Y is read by
                    // Distort.
                    upperBoundPoint = new PointF(_sourceBounds.Left, source.X - _sourceBounds.Left < .10 ? _upperLeft.Y : _upperRight.Y);
                    lowerBoundPoint = new PointF(_sourceBounds.Left, source.X - _sourceBounds.Left < .10 ? _lowerLeft.Y : _lowerRight.Y);
                    return;
                }
                else
                {
                    //Find the top and bottom of the shape.
                    PointF[] croppedPoints = croppedPath.PathPoints;
                    // Clipped points within 0.01 of the column are taken as where the outline
                    // crosses it.
                    IEnumerable<PointF> matchingcroppedPoints = croppedPoints.Where(p => Math.Abs(p.X - LowerX) < .01);
                    if (matchingcroppedPoints.Any())
                    {
                        // The lowest Y among these is the top bound and the highest Y is the
                        // bottom, and the pair is cached for this X.
                        upperBoundPoint = croppedPoints.Where(p => Math.Abs(p.X - LowerX) < .01).OrderBy(p => p.Y).First();

                        lowerBoundPoint = croppedPoints.Where(p => Math.Abs(p.X - LowerX) < .01).OrderByDescending(p => p.Y).First();

                        _boundCache.Add(source.X, new PointF[] { upperBoundPoint, lowerBoundPoint });
                    }
                    else
                    {
                        // If no clipped point sits on the column, the two with the greatest X are
                        // used instead, ordered by Y, and nothing is cached.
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

            // Only the left corners move: Intensity 0.5 on a 100-high source lifts the upper-left
            // corner 50 above the top and drops the lower-left corner 50 below the bottom.
            _upperLeft = new PointF(_sourceBounds.Left, _sourceBounds.Top - _sourceBounds.Height * (float)Intensity);
            _upperRight = new PointF(_sourceBounds.Right, _sourceBounds.Top);

            _lowerLeft = new PointF(_sourceBounds.Left, _sourceBounds.Bottom + _sourceBounds.Height * (float)Intensity);
            _lowerRight = new PointF(_sourceBounds.Right, _sourceBounds.Bottom);

            // The first point repeats _upperLeft, so AddLines continues the open figure along the
            // top edge to the unmoved upper-right corner.
            PointF[] upperPoints = { new PointF(_sourceBounds.Left, _sourceBounds.Top - _sourceBounds.Height * (float)Intensity), new PointF(_sourceBounds.Right, _sourceBounds.Top) };

            _distortionPath.AddLine(_lowerLeft, _upperLeft);
            _distortionPath.AddLines(upperPoints);

            // The right edge, then the bottom edge back to the lower-left corner, complete the
            // trapezoid.
            _distortionPath.AddLine(_upperRight, _lowerRight);
            _distortionPath.AddLine(_lowerRight, _lowerLeft);

            _distortionPath.Flatten();

            // These polygons are what each cut-out is clipped against, and the bounds supply the
            // cut-out's left edge and height.
            _distortionPoints = ClipperUtility.ConvertToClipperPolygons(_distortionPath);
            _distortionBounds = _distortionPath.GetBounds();
        }
    }
}
