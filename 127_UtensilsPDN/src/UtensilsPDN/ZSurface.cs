/*
 * Extension methods on a Paint.NET Surface sample it at fractional coordinates by bilinear
 * interpolation of the four surrounding pixels. The low 24 bits of each pixel's packed BGRA value
 * are read as one unsigned number, a height called Z, and the top byte as alpha; each method
 * interpolates Z, alpha or both, rounding where it returns integers. All four share the same index
 * setup: coordinates outside [0, Width) by [0, Height) give zero, and the neighbour past the last
 * column or row is clamped to the last one, or wrapped to index 0 when wrapLast is true. None of
 * them keeps state.
 */
using PaintDotNet;

namespace UtensilsPDN
{
    public static class ZSurface
    {
        /// <summary>
        /// Returns the interpolated 24-bit Z as an unrounded float, or 0 outside the surface.
        /// Example: Z values 100 on the left and 200 on the right of one row with x = 2.25 give 100
        /// + 0.25 × 100 = 125.
        /// </summary>
        public static float GetZ(this Surface surf, float x, float y, bool wrapLast = false)
        {
            // The check rejects negative coordinates, so the truncating casts below act as floor
            // and each lambda lies in [0, 1); it also keeps left and top inside the surface for
            // the unchecked reads.
            if (x >= 0.0f && x < surf.Width && y >= 0.0f && y < surf.Height)
            {
                unsafe
                {
                    // (WidthMinusOne, HeightMinusOne) is the closed bounded representation for interpolation
                    int WidthMinusOne = surf.Width - 1;
                    int HeightMinusOne = surf.Height - 1;

                    // Conversions from float -> int rely on truncation (round toward zero) behavior
                    int left = (int)x;
                    // Fractional part used as the weight of the right column, e.g. x = 2.25 gives
                    // left = 2 and lambda_x = 0.25.
                    float lambda_x = x - left;
                
                    int right = left + 1;

                    // Only a sample in the last column reaches here: with a width of 3 and x =
                    // 2.5, right would be 3 and becomes 2 (clamp, so both columns are the same
                    // pixel) or 0 (wrap). A one-pixel-wide surface gives 0 either way.
                    if (right > WidthMinusOne)
                    {
                        right = wrapLast ? 0 : WidthMinusOne;
                    }

                    int top = (int)y;
                    float lambda_y = y - top;
                
                    int bottom = top + 1;

                    if (bottom > HeightMinusOne)
                    {
                        bottom = wrapLast ? 0 : HeightMinusOne;
                    }

                    // Masking with 0xFFFFFF drops alpha and keeps the blue, green and red bytes as
                    // one number up to 16777215, which a float holds exactly because its
                    // significand has 24 bits.
                    float p00 = (float)(surf.GetPointUnchecked(left, top).Bgra & 0xFFFFFF);
                    float p10 = (float)(surf.GetPointUnchecked(right, top).Bgra & 0xFFFFFF);
                    float p01 = (float)(surf.GetPointUnchecked(left, bottom).Bgra & 0xFFFFFF);
                    float p11 = (float)(surf.GetPointUnchecked(right, bottom).Bgra & 0xFFFFFF);


                    float p10_minus_p00 = p10 - p00;
                    float p01_minus_p00 = p01 - p00;
                    // Holds p11 - p01 - p10 + p00, the cross term of the bilinear form.
                    float p11_minus_p01_minus_p10_minus_p00 = p11 - p01 - p10_minus_p00;

                    // Expanded bilinear form p00 + lx(p10 - p00) + ly(p01 - p00) + lx·ly(p11 - p01
                    // - p10 + p00); it gives p00 when both lambdas are 0 and the mean of the four
                    // corners when both are 0.5.
                    return p00 + lambda_x * p10_minus_p00 +
                           lambda_y * (p01_minus_p00 + lambda_x * p11_minus_p01_minus_p10_minus_p00);
                }
            }
            else
            {
                // Samples off the surface read as zero height.
                return 0.0f;
            }
        }

        /// <summary>
        /// Returns a pixel whose low 24 bits hold the rounded interpolated Z and whose top byte
        /// holds the rounded interpolated alpha; outside the surface it returns the all-zero pixel.
        /// </summary>
        public static ColorBgra GetZPixel(this Surface surf, float x, float y, bool wrapLast = false)
        {
            if (x >= 0.0f && x < surf.Width && y >= 0.0f && y < surf.Height)
            {
                unsafe
                {
                    // (WidthMinusOne, HeightMinusOne) is the closed-bounded representation for interpolation
                    int WidthMinusOne = surf.Width - 1;
                    int HeightMinusOne = surf.Height - 1;

                    // Conversions from float -> int rely on truncation (round toward zero) behavior
                    int left = (int)x;
                    float lambda_x = x - left;

                    int right = left + 1;

                    if (right > WidthMinusOne)
                    {
                        right = wrapLast ? 0 : WidthMinusOne;
                    }

                    int top = (int)y;
                    float lambda_y = y - top;

                    int bottom = top + 1;

                    if (bottom > HeightMinusOne)
                    {
                        bottom = wrapLast ? 0 : HeightMinusOne;
                    }

                    // Calculate Z

                    uint p00 = surf.GetPointUnchecked(left, top).Bgra;
                    uint p10 = surf.GetPointUnchecked(right, top).Bgra;
                    uint p01 = surf.GetPointUnchecked(left, bottom).Bgra;
                    uint p11 = surf.GetPointUnchecked(right, bottom).Bgra;

                    // Same 24-bit Z extraction as GetZ, kept in separate variables because the raw
                    // uint corners are reused for alpha below.
                    float p00_bgr = (float)(p00 & 0xFFFFFF);
                    float p10_bgr = (float)(p10 & 0xFFFFFF);
                    float p01_bgr = (float)(p01 & 0xFFFFFF);
                    float p11_bgr = (float)(p11 & 0xFFFFFF);

                    float p10_minus_p00 = p10_bgr - p00_bgr;
                    float p01_minus_p00 = p01_bgr - p00_bgr;
                    float p11_minus_p01_minus_p10_minus_p00 = p11_bgr - p01_bgr - p10_minus_p00;

                    // Adding 0.5 before the cast to uint rounds the non-negative result to
                    // nearest, e.g. 124.6 becomes 125.
                    uint zInt =
                            (uint)((double)(p00_bgr + lambda_x * p10_minus_p00 +
                                            lambda_y * (p01_minus_p00 + lambda_x * p11_minus_p01_minus_p10_minus_p00)) + 0.5);

                    // Calculate Alpha

                    p00_bgr = (float)(p00 & 0xFF000000);
                    p10_bgr = (float)(p10 & 0xFF000000);
                    p01_bgr = (float)(p01 & 0xFF000000);
                    p11_bgr = (float)(p11 & 0xFF000000);

                    p10_minus_p00 = p10_bgr - p00_bgr;
                    p01_minus_p00 = p01_bgr - p00_bgr;
                    p11_minus_p01_minus_p10_minus_p00 = p11_bgr - p01_bgr - p10_minus_p00;

                    // Alpha is interpolated in place as multiples of 2^24, so the result is still
                    // scaled; adding 0x800000, half of one alpha step, then masking to the top
                    // byte rounds it to the nearest step and clears the lower bits. Example:
                    // alphas 255 and 0 at lambda_x = 0.5 give 127.5 × 2^24, which rounds up to
                    // alpha 128.
                    uint aInt =
                            (uint)(p00_bgr + lambda_x * p10_minus_p00 +
                                            lambda_y * (p01_minus_p00 + lambda_x * p11_minus_p01_minus_p10_minus_p00));
                    // Round alpha
                    aInt = (0xFF000000u & (aInt + 0x800000u));

                    // Combine Z and Alpha
                    uint rInt = aInt | zInt;

                    // Because aInt has only its top byte set, ORing it with zInt packs the two
                    // into one BGRA value.
                    ColorBgra outInt = ColorBgra.FromUInt32(rInt);
                    return outInt;
                }
            }
            else
            {
                return ColorBgra.FromUInt32(0u);
            }
        }

        /// <summary>
        /// Runs the same steps as GetZPixel but returns Z as a float holding the rounded integer
        /// and alpha as 0 to 255 in separate outputs; both are 0 outside the surface.
        /// </summary>
        public static void GetZandAlpha(this Surface surf, float x, float y, out float outZ, out int outAlpha, bool wrapLast = false)
        {
            if (x >= 0.0f && x < surf.Width && y >= 0.0f && y < surf.Height)
            {
                unsafe
                {
                    // (WidthMinusOne, HeightMinusOne) is the closed-bounded representation for interpolation
                    int WidthMinusOne = surf.Width - 1;
                    int HeightMinusOne = surf.Height - 1;

                    // Conversions from float -> int rely on truncation (round toward zero) behavior
                    int left = (int)x;
                    float lambda_x = x - left;

                    int right = left + 1;

                    if (right > WidthMinusOne)
                    {
                        right = wrapLast ? 0 : WidthMinusOne;
                    }

                    int top = (int)y;
                    float lambda_y = y - top;

                    int bottom = top + 1;

                    if (bottom > HeightMinusOne)
                    {
                        bottom = wrapLast ? 0 : HeightMinusOne;
                    }

                    // Calculate Z

                    uint p00 = surf.GetPointUnchecked(left, top).Bgra;
                    uint p10 = surf.GetPointUnchecked(right, top).Bgra;
                    uint p01 = surf.GetPointUnchecked(left, bottom).Bgra;
                    uint p11 = surf.GetPointUnchecked(right, bottom).Bgra;

                    float p00_bgr = (float)(p00 & 0xFFFFFF);
                    float p10_bgr = (float)(p10 & 0xFFFFFF);
                    float p01_bgr = (float)(p01 & 0xFFFFFF);
                    float p11_bgr = (float)(p11 & 0xFFFFFF);

                    float p10_minus_p00 = p10_bgr - p00_bgr;
                    float p01_minus_p00 = p01_bgr - p00_bgr;
                    float p11_minus_p01_minus_p10_minus_p00 = p11_bgr - p01_bgr - p10_minus_p00;

                    uint zInt =
                            (uint)((double)(p00_bgr + lambda_x * p10_minus_p00 +
                                            lambda_y * (p01_minus_p00 + lambda_x * p11_minus_p01_minus_p10_minus_p00)) + 0.5);

                    // Calculate Alpha

                    p00_bgr = (float)(p00 & 0xFF000000);
                    p10_bgr = (float)(p10 & 0xFF000000);
                    p01_bgr = (float)(p01 & 0xFF000000);
                    p11_bgr = (float)(p11 & 0xFF000000);

                    p10_minus_p00 = p10_bgr - p00_bgr;
                    p01_minus_p00 = p01_bgr - p00_bgr;
                    p11_minus_p01_minus_p10_minus_p00 = p11_bgr - p01_bgr - p10_minus_p00;

                    uint aInt =
                            (uint)(p00_bgr + lambda_x * p10_minus_p00 +
                                            lambda_y * (p01_minus_p00 + lambda_x * p11_minus_p01_minus_p10_minus_p00));
                    // Round alpha
                    aInt = (0xFF000000u & (aInt + 0x800000u));

                    outZ = (float)zInt;
                    // Shifting the masked top byte down by 24 gives alpha in 0 to 255.
                    outAlpha = (int)(aInt >> 24);
                }
            }
            else
            {
                outZ = 0.0f;
                outAlpha = 0;
            }
        }

        /// <summary>
        /// Interpolates and rounds only the alpha channel, with the same index rules as the other
        /// methods, returning 0 to 255, or 0 outside the surface.
        /// </summary>
        public static int GetAlpha(this Surface surf, float x, float y, bool wrapLast = false)
        {
            if (x >= 0.0f && x < surf.Width && y >= 0.0f && y < surf.Height)
            {
                unsafe
                {
                    // (WidthMinusOne, HeightMinusOne) is the closed-bounded representation for interpolation
                    int WidthMinusOne = surf.Width - 1;
                    int HeightMinusOne = surf.Height - 1;

                    // Conversions from float -> int rely on truncation (round toward zero) behavior
                    int left = (int)x;
                    float lambda_x = x - left;

                    int right = left + 1;

                    if (right > WidthMinusOne)
                    {
                        right = wrapLast ? 0 : WidthMinusOne;
                    }

                    int top = (int)y;
                    float lambda_y = y - top;

                    int bottom = top + 1;

                    if (bottom > HeightMinusOne)
                    {
                        bottom = wrapLast ? 0 : HeightMinusOne;
                    }
                    // Calculate Alpha

                    uint p00 = surf.GetPointUnchecked(left, top).Bgra;
                    uint p10 = surf.GetPointUnchecked(right, top).Bgra;
                    uint p01 = surf.GetPointUnchecked(left, bottom).Bgra;
                    uint p11 = surf.GetPointUnchecked(right, bottom).Bgra;

                    // Masking with 0xFF000000 keeps alpha in its high position; each corner
                    // becomes alpha × 2^24, which a float stores exactly.
                    float p00_bgr = (float)(p00 & 0xFF000000);
                    float p10_bgr = (float)(p10 & 0xFF000000);
                    float p01_bgr = (float)(p01 & 0xFF000000);
                    float p11_bgr = (float)(p11 & 0xFF000000);

                    float p10_minus_p00 = p10_bgr - p00_bgr;
                    float p01_minus_p00 = p01_bgr - p00_bgr;
                    float p11_minus_p01_minus_p10_minus_p00 = p11_bgr - p01_bgr - p10_minus_p00;

                    // Rounded to the nearest alpha step below in the same way as GetZPixel.
                    uint aInt =
                            (uint)(p00_bgr + lambda_x * p10_minus_p00 +
                                            lambda_y * (p01_minus_p00 + lambda_x * p11_minus_p01_minus_p10_minus_p00));
                    // Round alpha
                    aInt = (0xFF000000u & (aInt + 0x800000u));

                    return (int)(aInt >> 24);
                }
            }
            else
            {
                return 0;
            }
        }
    }
}
