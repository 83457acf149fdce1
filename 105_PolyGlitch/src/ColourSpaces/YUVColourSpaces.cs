/*
 * Converts colours between 8-bit RGB and a BT.601 YUV form packed into a ColorBgra or a byte
 * triple, with luma in the green slot, U in blue and V in red. Both directions use integer
 * coefficients scaled by 256, adding 128 before the right shift by 8 to round. The byte-array
 * overloads rewrite the buffer in place, three bytes per pixel.
 */
using PaintDotNet;

namespace PolyGlitch.ColourSpaces
{
    public static class YUVColourSpaces
    {
        /*
         * From ITU-R BT.601
         */
        public static ColorBgra IYU2toRGB888(ColorBgra iyu2)
        {
            int C = (int)iyu2.G - 16;
            int D = (int)iyu2.B - 128;
            int E = (int)iyu2.R - 128;

            // Offsets remove the luma foot of 16 and centre chroma; e.g. Y=235, U=V=128 gives
            // C=219, (298*219+128)>>8 = 255, white, while Y=16 gives 0, black.
            int blue = ((298 * C + 516 * D +         + 128) >> 8).Clamp(0, 255);
            int green = ((298 * C - 100 * D - 208 * E + 128) >> 8).Clamp(0, 255);
            int red = ((298 * C + 409 * E +          + 128) >> 8).Clamp(0, 255);

            return ColorBgra.FromBgr((byte)blue, (byte)green, (byte)red);
        }

        public static ColorBgra RGB888toIYU2(ColorBgra iyu2)
        {
            var R = iyu2.R;
            var G = iyu2.G;
            var B = iyu2.B;

            // For byte inputs Y stays in 16..235 and U, V in 16..240, so the byte casts below
            // never wrap.
            var C = ((66 * R + 129 * G + 25 * B + 128) >> 8) + 16;
            var D = ((-38 * R - 74 * G + 112 * B + 128) >> 8) + 128;
            var E = ((112 * R - 94 * G - 18 * B + 128) >> 8) + 128;

            return ColorBgra.FromBgr(
                b: (byte)D,
                g: (byte)C,
                r: (byte)E
                );
        }

        public static void IYU2toRGB888(ref byte[] pixelData)
        {
            // Reads U, Y, V at offsets 0, 1, 2 but writes R, G, B there; a length that is not a
            // multiple of 3 makes the last partial triple throw.
            for (int i = 0; i < pixelData.Length; i+=3)
            {
                int C = pixelData[i+1] - 16;
                int D = pixelData[i] - 128;
                int E = pixelData[i+2] - 128;

                int blue = ((298 * C + 516 * D +         + 128) >> 8).Clamp(0, 255);
                int green = ((298 * C - 100 * D - 208 * E + 128) >> 8).Clamp(0, 255);
                int red = ((298 * C + 409 * E +          + 128) >> 8).Clamp(0, 255);

                pixelData[i] = (byte)red;
                pixelData[i + 1] = (byte)green;
                pixelData[i + 2] = (byte)blue;
            }
        }

        public static void RGB888toIYU2(ref byte[] data)
        {
            for (int i = 0; i < data.Length; i += 3)
            {
                var R = data[i+0];
                var G = data[i+1];
                var B = data[i+2];

                var C = ((66 * R + 129 * G + 25 * B + 128) >> 8) + 16;
                var D = ((-38 * R - 74 * G + 112 * B + 128) >> 8) + 128;
                var E = ((112 * R - 94 * G - 18 * B + 128) >> 8) + 128;

                data[i+0] = (byte)D;
                data[i+1] = (byte)C;
                data[i+2] = (byte)E;
            }
        }
    }
}
