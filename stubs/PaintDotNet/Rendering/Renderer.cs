// Stand-in for the host's rendering types: an integer point and a renderer that draws its image into a surface.
namespace PaintDotNet.Rendering
{
    public struct PointInt32
    {
        public PointInt32(int x, int y) { X = x; Y = y; }

        public int X { get; }
        public int Y { get; }
    }

    public interface IRenderer<TPixel>
    {
        /// <summary>Draws the part of the image that starts at renderOffset into dst (dst's size worth).</summary>
        void Render(Surface dst, PointInt32 renderOffset);
    }
}
