/*
 * Bends the points of a text path so its left end flares out vertically while its right end keeps
 * the source height. On the first Distort call, BuildDistortion builds a closed outline from the
 * given path's bounds, with the left corners pushed Height*Intensity above and below the box and
 * joined to the unchanged right corners by Bézier edges. For each point, GetBoundedPoints clips
 * that outline at the point's x to read the outline's top and bottom there. Distort then rescales
 * the point's y into that span and leaves x unchanged. The outline and the per-x cache are kept,
 * so later calls with another path reuse the first path's geometry.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using TextDistortionEffect.Utility;
using TextDistortionEffect.Contracts;

namespace TextDistortionEffect.Distortions
{
    public class TrumpetLeft : DistortionBase, IDistortion
    {
        #region Private Fields
        /// <summary>
        /// Stays null until the first Distort call; that null check is what triggers
        /// BuildDistortion.
        /// </summary>
        private GraphicsPath _distortionPath;
        private List<List<ClipperLib.IntPoint>> _distortionPoints;

        /// <summary>
        /// Outline bounding box, taller than the source box by the flare on each side; it gives the
        /// clip quadrilateral its full height.
        /// </summary>
        private RectangleF _distortionBounds;
        private RectangleF _sourceBounds;

        /// <summary>
        /// Left corners sit outward by Height*Intensity; right corners equal the source box
        /// corners.
        /// </summary>
        private PointF _upperLeft;
        private PointF _upperRight;
        private PointF _lowerLeft;
        private PointF _lowerRight;

        /// <summary>
        /// 箇所キャッシュ用
        /// </summary>
        private readonly Dictionary<float, PointF[]> _boundCache = new Dictionary<float, PointF[]>();
        #endregion

        #region Initialize Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TrumpetLeft"/> class.
        /// </summary>
        public TrumpetLeft()
            : base()
        {
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Distort the source point to its distorted counterpart.
        /// </summary>
        /// <param name="source">Source path</param>
        /// <param name="point">Source point</param>
        /// <returns>Distorte point</returns>
        public PointF Distort(GraphicsPath source, PointF point)
        {
            if (this._distortionPath == null)
            {
                this.BuildDistortion(source);
            }
            PointF input = point;

            PointF upperBoundPoint, lowerBoundPoint;
            this.GetBoundedPoints(out upperBoundPoint, out lowerBoundPoint, point);

            // The point's fraction down the source height is applied to the span between the
            // bounds. With Top 0, Height 10 and Intensity 0.5, the bounds at the left edge are -5
            // and 15, so y 4 maps to -5 + 0.4*20 = 3.
            PointF output = new PointF(input.X, upperBoundPoint.Y + (((input.Y - this._sourceBounds.Top) / this._sourceBounds.Height) * Math.Abs(upperBoundPoint.Y - lowerBoundPoint.Y)));

            return output;
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Gets the upper and lower bound points of the distortion at the source point.
        /// </summary>
        /// <param name="upperBoundPoint">Upper bound point</param>
        /// <param name="lowerBoundPoint">Lower bound point</param>
        /// <param name="source">Source point for inersection</param>
        private void GetBoundedPoints(out PointF upperBoundPoint, out PointF lowerBoundPoint, PointF source)
        {
            // Keyed on the exact float x, so only points in exactly the same column reuse an
            // entry.
            if (this._boundCache.ContainsKey(source.X))
            {
                upperBoundPoint = this._boundCache[source.X][0];
                lowerBoundPoint = this._boundCache[source.X][1];
            }
            else
            {
                GraphicsPath _cullingPath = new GraphicsPath();
                // Each corner pair shares the source box's Left and Right, so both factors are
                // Width/Width and UpperX and LowerX equal source.X.
                var UpperX = source.X * (this._sourceBounds.Width / (this._upperRight.X - this._upperLeft.X));
                var LowerX = source.X * (this._sourceBounds.Width / (this._lowerRight.X - this._lowerLeft.X));
                // Quadrilateral from the outline's left edge to the column at x, spanning the
                // outline's full height; the clip result's points on that column are read below as
                // the bounds.
                PointF[] points = { new PointF(this._distortionBounds.Left, this._distortionBounds.Bottom), new PointF(this._distortionBounds.Left, this._distortionBounds.Top), new PointF(UpperX, this._distortionBounds.Top), new PointF(LowerX, this._distortionBounds.Bottom) };
                _cullingPath.AddPolygon(points);
                _cullingPath.CloseFigure();

                var a = ClipperUtility.ConvertToClipperPolygons(_cullingPath);

                _cullingPath.Dispose();

                GraphicsPath _unionPath = ClipperUtility.Clip(a, this._distortionPoints);

                // Within 0.1 of either side, the bounds are that side's frame corners, so the
                // flared left end is flared too.
                if (Math.Abs(source.X - this._sourceBounds.Left) < 0.1 ||
                    Math.Abs(source.X - this._sourceBounds.Right) < 0.1)
                {
                    // The signed difference is under 0.1 only near the left side; near the right
                    // it is about the width, so the right corners are chosen. Distort reads only
                    // Y, so this X is not used.
                    upperBoundPoint = new PointF(this._sourceBounds.Left, source.X - this._sourceBounds.Left < 0.1 ? this._upperLeft.Y : this._upperRight.Y);
                    lowerBoundPoint = new PointF(this._sourceBounds.Left, source.X - this._sourceBounds.Left < 0.1 ? this._lowerLeft.Y : this._lowerRight.Y);
                }
                else
                {
                    PointF[] intersection = _unionPath.PathPoints;
                    // Points within 0.01 of the column count as lying on it.
                    var onLinePoints = intersection.Where(p => Math.Abs(p.X - LowerX) < 0.01);

                    if (onLinePoints.Any())
                    {
                        upperBoundPoint = intersection.Where(p => Math.Abs(p.X - LowerX) < 0.01).OrderBy(p => p.Y).First();
                        lowerBoundPoint = intersection.Where(p => Math.Abs(p.X - LowerX) < 0.01).OrderByDescending(p => p.Y).First();

                        // Only this branch fills the cache; edge and fallback results are
                        // recomputed on every call.
                        this._boundCache.Add(source.X, new PointF[] { upperBoundPoint, lowerBoundPoint });
                    }
                    else
                    {
                        // With no point on the column, the two vertices with the largest x serve
                        // as the bounds, split by y.
                        var x = intersection.OrderByDescending(p => p.X).Take(2).ToList();
                        upperBoundPoint = x.OrderBy(p => p.Y).First();
                        lowerBoundPoint = x.OrderByDescending(p => p.Y).First();
                    }

                    _unionPath.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds the distortion outline from the source path.
        /// </summary>
        /// <param name="source">Source path</param>
        private void BuildDistortion(GraphicsPath source)
        {
            this._sourceBounds = source.GetBounds();

            this._distortionPath = new GraphicsPath(source.FillMode);

            // With Top 0, Height 10 and Intensity 0.5, the left corners land at y -5 and 15,
            // making the left end twice the right's height.
            this._upperLeft = new PointF(this._sourceBounds.Left, this._sourceBounds.Top - (this._sourceBounds.Height * (float)this.Intensity));
            this._upperRight = new PointF(this._sourceBounds.Right, this._sourceBounds.Top);
            this._lowerLeft = new PointF(this._sourceBounds.Left, this._sourceBounds.Bottom + (this._sourceBounds.Height * (float)this.Intensity));
            this._lowerRight = new PointF(this._sourceBounds.Right, this._sourceBounds.Bottom);

            this._distortionPath.AddLine(this._lowerLeft, this._upperLeft);
            this._distortionPath.AddBezier(
                this._upperLeft,
                new PointF(this._sourceBounds.Left, this._sourceBounds.Top),
                new PointF(this._sourceBounds.Right, this._sourceBounds.Top),
                this._upperRight
                );
            this._distortionPath.AddLine(this._upperRight, this._lowerRight);
            this._distortionPath.AddBezier(
                this._lowerRight,
                new PointF(this._sourceBounds.Right, this._sourceBounds.Bottom),
                new PointF(this._sourceBounds.Left, this._sourceBounds.Bottom),
                this._lowerLeft
                );

            // Flatten turns the Bézier edges into line segments before the Clipper conversion and
            // the bounds are taken.
            this._distortionPath.Flatten();
            this._distortionPoints = ClipperUtility.ConvertToClipperPolygons(this._distortionPath);
            this._distortionBounds = this._distortionPath.GetBounds();
        }
        #endregion
    }
}
