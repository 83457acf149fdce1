// Stand-in for the host's RenderArgs: a surface with a GDI+ bitmap and graphics made on demand over its pixels.
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace PaintDotNet
{
    public sealed class RenderArgs : IDisposable
    {
        private Bitmap bitmap, drawBitmap;
        private Graphics graphics;

        public RenderArgs(Surface surface) { Surface = surface; }

        public Surface Surface { get; }
        public Bitmap Bitmap => bitmap ?? (bitmap = new Bitmap(Width, Height, Surface.Stride, PixelFormat.Format32bppArgb, Surface.Scan0Pointer));
        /// <summary>Draws straight into the surface's pixels. Mono's GDI+ draws an Argb bitmap on user memory into a
        /// private premultiplied copy and never writes it back, so this draws through a PArgb alias: exact on opaque pixels.</summary>
        public Graphics Graphics => graphics ?? (graphics = Graphics.FromImage(drawBitmap = new Bitmap(Width, Height, Surface.Stride, PixelFormat.Format32bppPArgb, Surface.Scan0Pointer)));
        public Rectangle Bounds => Surface.Bounds;
        public Size Size => Surface.Size;
        public int Width => Surface.Width;
        public int Height => Surface.Height;

        public void Dispose()
        {
            graphics?.Dispose(); graphics = null;
            bitmap?.Dispose(); bitmap = null;
            drawBitmap?.Dispose(); drawBitmap = null;
        }
    }
}
