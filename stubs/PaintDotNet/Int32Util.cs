// Stand-in for the host's Int32Util: integer helpers.
namespace PaintDotNet
{
    public static class Int32Util
    {
        public static byte ClampToByte(int x) => (byte)(x < 0 ? 0 : x > 255 ? 255 : x);
        public static int Clamp(int x, int min, int max) => x < min ? min : x > max ? max : x;
    }
}
