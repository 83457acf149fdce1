/*
 * Computes a piecewise cubic weight for a signed distance x; it is nonzero only for -2 < x < 2 and
 * is zero at both ends.
 */
using System.Drawing.Imaging;

namespace Velnefen {
    public class Interpolation {
        public static float BiCubicKernel(float x) {
            if (x > 2.0f) {
                return 0.0f;
            }
            float r1, r2, r3, r4;
            float s = x - 1.0f;
            float t = x + 1.0f;
            float u = x + 2.0f;

            r1 = (u <= 0.0f) ? 0.0f : u * u * u;
            r2 = (t <= 0.0f) ? 0.0f : t * t * t;
            r3 = (x <= 0.0f) ? 0.0f : x * x * x;
            r4 = (s <= 0.0f) ? 0.0f : s * s * s;
            // Example: x = 0 gives (8 - 4)/6 ≈ 0.667, and x = 1 gives (27 - 32 + 6)/6 ≈ 0.167.
            return 0.1666666667f * (r1 - (4.0f * r2) + (6.0f * r3) - (4.0f * r4));
        }
    }
}
