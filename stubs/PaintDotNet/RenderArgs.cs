// Stand-in for the host's RenderArgs: a surface with a GDI+ bitmap and graphics made on demand over its pixels.
using System;
using System.Drawing;

namespace PaintDotNet
{
    public sealed class RenderArgs : IDisposable
    {
        private Bitmap bitmap;
        private Graphics graphics;

        public RenderArgs(Surface surface) { Surface = surface; }

        public Surface Surface { get; }
        public Bitmap Bitmap => bitmap ?? (bitmap = Surface.CreateAliasedBitmap());
        public Graphics Graphics => graphics ?? (graphics = Graphics.FromImage(Bitmap));
        public Rectangle Bounds => Surface.Bounds;
        public Size Size => Surface.Size;
        public int Width => Surface.Width;
        public int Height => Surface.Height;

        public void Dispose()
        {
            graphics?.Dispose(); graphics = null;
            bitmap?.Dispose(); bitmap = null;
        }
    }
}
