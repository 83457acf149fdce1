/*
 * Reshapes a text outline so that its top and bottom edges each run straight to a single apex,
 * moving points only vertically. The first Distort call builds a six-point envelope from the
 * source bounds, with Spot placing both apexes and Intensity shifting them by a fraction of the
 * height, stored as Clipper polygons. For each point, GetBoundedPoints cuts the envelope at that X
 * to read its top and bottom, caching the pair when both lie on the cut. Distort places the point
 * at the same relative height in that span.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using ClipperLib;
using TextDistortionEffect.Contracts;
using TextDistortionEffect.Utility;

namespace TextDistortionEffect.Distortions
{
    /// <summary>
    /// One instance holds the envelope and cache of the first path it distorts, so it fits that
    /// path only.
    /// </summary>
    public class UpDownArrow : DistortionBase, IDistortion
    {
        private GraphicsPath _distortionPath;
        private List<List<IntPoint>> _distortionPoints;
        /// <summary>
        /// Rises above the source top when Intensity is positive; it sizes the cutting polygon.
        /// </summary>
        private RectangleF _distortionBounds;
        private RectangleF _sourceBounds;
        private PointF _upperLeft;
        private PointF _upperRight;
        private PointF _lowerLeft;
        private PointF _lowerRight;
        private float _middleX;
        /// <summary>
        /// Keyed by exact float X; filled only when both points come from cut-line vertices, never
        /// cleared.
        /// </summary>
        private readonly Dictionary<float, PointF[]> _boundCache = new Dictionary<float, PointF[]>();

        public UpDownArrow()
        {
        }

        public PointF Distort(GraphicsPath source, PointF point)
        {
            // Built once from the first source; later sources reuse it.
            if (_distortionPath == null)
            {
                BuildDistortion(source);
            }

            var c = point;
            PointF first, second;
            GetBoundedPoints(out first, out second, point);
            // Source offset over source height gives a fraction applied to the envelope span from
            // its top. Example: Top 0, Height 100, span -20 to 80, c.Y 25 gives -20 + 0.25 * 100 =
            // 5.
            var y = first.Y + (c.Y - _sourceBounds.Top) / _sourceBounds.Height * Math.Abs(first.Y - second.Y);
            return new PointF(c.X, y);
        }

        /// <summary>
        /// Cuts the envelope with a polygon from its left edge to source.X and reads the envelope
        /// top and bottom off the cut.
        /// </summary>
        private void GetBoundedPoints(out PointF upperBoundPoint, out PointF lowerBoundPoint, PointF source)
        {
            if (_boundCache.ContainsKey(source.X))
            {
                upperBoundPoint = _boundCache[source.X][0];
                lowerBoundPoint = _boundCache[source.X][1];
            }
            else
            {
                var boundingPath = new GraphicsPath();

                // Each factor is source width over a distance taken from that width, so it is 1 up
                // to float rounding and both values match source.X.
                var upperX = source.X * (_sourceBounds.Width / (_upperRight.X - _upperLeft.X));
                var lowerX = source.X * (_sourceBounds.Width / (_lowerRight.X - _lowerLeft.X));

                boundingPath.AddPolygon(new[]
                {
                    new PointF(_distortionBounds.Left, _distortionBounds.Bottom),
                    new PointF(_distortionBounds.Left, _distortionBounds.Top),
                    new PointF(upperX, _distortionBounds.Top),
                    new PointF(lowerX, _distortionBounds.Bottom),
                });
                boundingPath.CloseFigure();

                var bounds = boundingPath.ConvertToClipperPolygons();
                boundingPath.Dispose();
                var clipped = bounds.Clip(_distortionPoints);

                // Within 0.1 of either source edge, the source top-left and bottom-left make
                // Distort return Y unchanged, matching the envelope corners there; uncached.
                if (Math.Abs(source.X - _sourceBounds.Left) < .1 || Math.Abs(source.X - _sourceBounds.Right) < .1)
                {
                    upperBoundPoint = new PointF(_sourceBounds.Left, _sourceBounds.Top);
                    lowerBoundPoint = new PointF(_sourceBounds.Left, _sourceBounds.Bottom);
                }
                else
                {
                    var points = clipped.PathPoints;

                    // Vertices within 0.01 of the cut X; the least Y is the envelope top, the
                    // greatest its bottom.
                    var topVerts = points.Where(p => Math.Abs(p.X - lowerX) < .01);
                    if (topVerts.Any())
                    {
                        upperBoundPoint =
                            points.Where(p => Math.Abs(p.X - lowerX) < .01)
                                .OrderBy(p => p.Y)
                                .First();

                        lowerBoundPoint =
                            points.Where(p => Math.Abs(p.X - lowerX) < .01)
                                .OrderByDescending(p => p.Y)
                                .First();

                        _boundCache.Add(source.X, new[]
                        {
                            upperBoundPoint,
                            lowerBoundPoint,
                        });
                    }
                    else
                    {
                        // Lacking cut-line vertices, the two rightmost vertices are ordered by Y
                        // into top and bottom, uncached.
                        var upperTwoPoints = points.OrderByDescending(p => p.X).Take(2).ToList();
                        upperBoundPoint = upperTwoPoints.OrderBy(p => p.Y).First();
                        lowerBoundPoint = upperTwoPoints.OrderByDescending(p => p.Y).First();
                    }
                }

                // Released on each uncached call, even when the edge branch ignored it.
                clipped.Dispose();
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
            // Spot is a fraction of width: Left 10, Width 200, Spot 0.25 gives 60.
            _middleX = (_sourceBounds.Right - _sourceBounds.Left) * (float)Spot + _sourceBounds.Left;

            // Both apexes move up by Height * Intensity, down if Intensity is negative. With Top
            // 0, Bottom 100, Intensity 0.3 they sit at -30 and 70, so at middleX y 50 maps to -30
            // + 0.5 * 100 = 20.
            var pointList = new List<PointF>()
            {
                 _upperLeft,
                 new PointF(_middleX, _sourceBounds.Top + _sourceBounds.Height * (float)Intensity * -1f),
                 _upperRight,
                 _lowerRight,
                 new PointF(_middleX, _sourceBounds.Bottom + _sourceBounds.Height*(float)Intensity * -1f),
                 _lowerLeft,
            };

            // Joins the six points in order as one figure; no closing segment is added here.
            _distortionPath.AddLines(pointList.ToArray());

            _distortionPath.Flatten();
            _distortionPoints = _distortionPath.ConvertToClipperPolygons();
            // Taken after building, so it includes the shifted apexes.
            _distortionBounds = _distortionPath.GetBounds();
        }
    }
}
