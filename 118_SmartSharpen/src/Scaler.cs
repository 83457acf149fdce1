/*
 * Doubles the resolution of one image row. For each pixel of the middle row src2, using the rows
 * above (src1) and below (src3), it writes a 2x2 block: columns 2i and 2i+1 of dst0 and dst1. The
 * four outputs share out four times the centre value, optionally sharpened, in proportions set by
 * ratios of neighbour averages. They are then squeezed toward their mean so that none leaves the
 * min..max range of the 3x3 neighbourhood.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

namespace SmartSharpen
{
    public class Scaler
    {
		/// <summary>
		/// Row tables per rectangle, keyed by a value built from rect.Left and rect.Right; each
		/// table has one slot per row of rect.
		/// </summary>
		private Dictionary<long, float[][]> _Map = new Dictionary<long, float[][]>();
    
        public unsafe void Interpolation(Rectangle rect, int dy, float* src1, float* src2, float* src3, float* dst0, float* dst1, int sizeX, bool sharpen)
        {
            // Key used to find the row table for this rectangle in _Map.
            long hashKey = (long)rect.Left << 32 + rect.Right;
            float[][] map;
            
            if (_Map.ContainsKey(hashKey))
            {
                map = _Map[hashKey];
            }
            else
            {
                map = new float[rect.Height][];
            }
            
            // A non-null slot for row dy makes the method return without writing any output.
            if (map[dy] != null)
            {
                return;
            }
            
            for (var i = 0; i < sizeX; i++)
	        {
                var i0 = i * 2;
                // Neighbour columns are clamped at the row ends, so i=0 reuses column 0 and the
                // last column reuses itself.
                var pre = i > 0 ? i - 1 : 0; 
                var next = i + 1 < sizeX ? i + 1 : i;

                // The +1 keeps later divisors nonzero when neighbour values are zero.
                var sumv_mul = ((src2[pre] + src1[i]) / 2 + 1);
                var sumh_mul = ((src1[i] + src2[next]) / 2 + 1);
                var sumv2_mul = ((src2[next] + src3[i]) / 2 + 1);
                var sumh2_mul = ((src3[i] + src2[pre]) / 2 + 1);
                float sm0, sm1, sm2, sm3, sm;

                if (sharpen)
                {
                    sm1 = (src2[i] - ((src1[pre] + src3[next]) - (src1[next] + src3[pre]) / 2) / 1);
                    sm2 = (src2[i] - ((src1[next] + src3[pre]) - (src1[pre] + src3[next]) / 2) / 1);
                    // Swapping puts the diagonal contrast with the smaller magnitude in sm1, and
                    // only that one is used to sharpen.
                    if (Math.Abs(sm2) < Math.Abs(sm1))
                    {
                        sm = sm1;
                        sm1 = sm2;
                        sm2 = sm;
                    }
                    sm0 = (src2[i] - sm1 / 4) * 4;
                }
                else
                {
                    sm0 = src2[i] * 4;
                }

                var scale3 = sumv_mul / sumh_mul;
                var scale5 = sumv_mul / sumv2_mul;
                var scale7 = sumh_mul / sumh2_mul;
                // The four weights below sum to smsum, so sm1+sm2+sm3+sm0 equals 4×centre and ret
                // is their mean. In a flat area of 2s every scale is 1 and smsum is 4, so each
                // output is 2.
                var smsum = (scale5 + scale3 * scale7 + scale5 * scale7 + scale3 * scale5 * scale7);
                var ret = sm0 / 4;
                sm1 = sm0 * scale3 * scale5 * scale7 / smsum;
                sm2 = sm0 * scale5 * scale7 / smsum;
                sm3 = sm0 * scale3 * scale7 / smsum;
                sm0 = sm0 * scale5 / smsum;
                
                var min = Math.Min(src1[pre], Math.Min(src1[i], Math.Min(src1[next], Math.Min(src2[pre], Math.Min(src2[i], Math.Min(src2[next], Math.Min(src3[pre], Math.Min(src3[i], src3[next]))))))));
                var max = Math.Max(src1[pre], Math.Max(src1[i], Math.Max(src1[next], Math.Max(src2[pre], Math.Max(src2[i], Math.Max(src2[next], Math.Max(src3[pre], Math.Max(src3[i], src3[next]))))))));
                
                var mm = Math.Max(Math.Max(Math.Max(sm1, sm2), sm3), sm0);
                if (mm > max)
                {
                    // This scales each output's distance from ret so the largest lands exactly on
                    // max while the mean is kept; if mm equals ret, all four collapse to ret.
                    var ratio = (ret != mm) ? (max - ret) / (mm - ret) : (float)0.0;
                    sm1 = (sm1 - ret) * ratio + ret;
                    sm2 = (sm2 - ret) * ratio + ret;
                    sm3 = (sm3 - ret) * ratio + ret;
                    sm0 = (sm0 - ret) * ratio + ret;
                }

                var mn = Math.Min(Math.Min(Math.Min(sm1, sm2), sm3), sm0);
                if (mn < min)
                {
                    var ratio = (ret != mn) ? (min - ret) / (mn - ret) : (float)0.0;
                    sm1 = (sm1 - ret) * ratio + ret;
                    sm2 = (sm2 - ret) * ratio + ret;
                    sm3 = (sm3 - ret) * ratio + ret;
                    sm0 = (sm0 - ret) * ratio + ret;
                }
                
                dst0[i0] = sm1;
                dst0[i0 + 1] = sm2;
                dst1[i0 + 1] = sm3;
                dst1[i0] = sm0;
	        }
        }
    }
}
