// Stand-in for the host's Int32Util: integer helpers.
namespace PaintDotNet
{
    public static class Int32Util
    {
        public static byte ClampToByte(int x) => (byte)x.Clamp(0, 255);
        public static int Clamp(int x, int min, int max) => x.Clamp(min, max);
    }
}
