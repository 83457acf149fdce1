using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using ClipperLib;

namespace TextDistortionEffect.Utility
{
    /// <summary>
    /// Turns flattened GraphicsPaths into integer polygons and back, and clips them (the clipping
    /// itself is Clipper2's). Coordinates are scaled by 1000, so a point comes back within 0.0005,
    /// well inside the 0.01 the shapes compare columns with.
    /// </summary>
    public static class ClipperUtility
    {
        private const double Scale = 1000;

        /// <summary>
        /// One polygon per figure of the path; curves must be flattened first.
        /// </summary>
        public static List<List<IntPoint>> ConvertToClipperPolygons(this GraphicsPath path)
        {
            var polygons = new List<List<IntPoint>>();
            PointF[] points = path.PathPoints;
            byte[] types = path.PathTypes;
            for (int i = 0; i < points.Length; i++)
            {
                if ((types[i] & (byte)PathPointType.PathTypeMask) == (byte)PathPointType.Start)
                    polygons.Add(new List<IntPoint>());
                polygons[polygons.Count - 1].Add(new IntPoint((long)Math.Round(points[i].X * Scale), (long)Math.Round(points[i].Y * Scale)));
            }
            return polygons;
        }

        /// <summary>
        /// The intersection of the two polygon sets (non-zero winding), as a path of closed
        /// polygons.
        /// </summary>
        public static GraphicsPath Clip(this List<List<IntPoint>> bounds, List<List<IntPoint>> shape)
        {
            Clipper2Lib.Paths64 solution = Clipper2Lib.Clipper.Intersect(ToPaths64(bounds), ToPaths64(shape), Clipper2Lib.FillRule.NonZero);
            var result = new GraphicsPath();
            foreach (Clipper2Lib.Path64 polygon in solution.Where(p => p.Count > 2))
                result.AddPolygon(polygon.Select(p => new PointF((float)(p.X / Scale), (float)(p.Y / Scale))).ToArray());
            return result;
        }

        private static Clipper2Lib.Paths64 ToPaths64(List<List<IntPoint>> polygons)
        {
            var paths = new Clipper2Lib.Paths64();
            foreach (List<IntPoint> polygon in polygons)
            {
                var path = new Clipper2Lib.Path64();
                path.AddRange(polygon.Select(p => new Clipper2Lib.Point64(p.X, p.Y)));
                paths.Add(path);
            }
            return paths;
        }
    }
}
