// Stand-in for the host's PdnRegion: a region held as a list of rectangles.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PaintDotNet
{
    public sealed class PdnRegion : IDisposable
    {
        private readonly List<Rectangle> rects = new List<Rectangle>();

        public PdnRegion() { }
        public PdnRegion(Rectangle rect) { if (!rect.IsEmpty) rects.Add(rect); }
        public PdnRegion(IEnumerable<Rectangle> rectangles) { rects.AddRange(rectangles.Where(r => !r.IsEmpty)); }

        public Rectangle GetBoundsInt()
        {
            if (rects.Count == 0) return Rectangle.Empty;
            Rectangle b = rects[0];
            foreach (Rectangle r in rects) b = Rectangle.Union(b, r);
            return b;
        }

        public RectangleF GetBounds() => GetBoundsInt();
        public Rectangle[] GetRegionScansInt() => rects.ToArray();
        public Rectangle[] GetRegionScansReadOnlyInt() => rects.ToArray();
        public RectangleF[] GetRegionScans() => rects.Select(r => (RectangleF)r).ToArray();

        public bool IsVisible(int x, int y) => rects.Any(r => r.Contains(x, y));
        public bool IsVisible(Point pt) => IsVisible(pt.X, pt.Y);
        public bool IsVisible(Rectangle rect) => rects.Any(r => r.IntersectsWith(rect));
        public bool IsVisible(float x, float y) => IsVisible((int)Math.Floor(x), (int)Math.Floor(y));

        public void Intersect(Rectangle rect)
        {
            for (int i = rects.Count - 1; i >= 0; i--)
            {
                Rectangle r = Rectangle.Intersect(rects[i], rect);
                if (r.IsEmpty) rects.RemoveAt(i); else rects[i] = r;
            }
        }

        /// <summary>The region's rectangles as GDI+ region data (for new Region(data)).</summary>
        public System.Drawing.Drawing2D.RegionData GetRegionData()
        {
            using (Region region = new Region())
            {
                region.MakeEmpty();
                foreach (Rectangle r in rects) region.Union(r);
                return region.GetRegionData();
            }
        }

        public PdnRegion Clone() => new PdnRegion(rects);
        /// <summary>
        /// Dispose does nothing here because this stub holds only a list of rectangles. The host's
        /// PdnRegion wraps a GDI+ Region and frees it on Dispose.
        /// </summary>
        public void Dispose() { }
    }
}
