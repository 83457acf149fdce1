/*
 * Sharpens each rectangle of interest at four times its resolution, then folds the result back to
 * one value per pixel. For each rectangle, every channel of the rectangle plus a two-pixel margin
 * is copied into float grids, with out-of-image coordinates clamped to the nearest edge pixel.
 * Interpolation doubles the grid twice, first plainly and then with edge emphasis. Sharp then runs
 * once per channel. Each output pixel is the median of its own 4x4 block of sub-samples, or of
 * shifted blocks when Antialiasing is on. Pixels outside the selection are copied from the source
 * unchanged.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Effects;

namespace SmartSharpen
{
    /// <summary>
    /// The class of this plugin.
    /// </summary>
    public class SmartSharpen : Effect
    {
        /// <summary>
        /// The <see cref="PaintDotNet.Effect.Name">Name property</see> of this plugin.
        /// </summary>
        public static string StaticName
        {
            get
            {
                return "Smart Sharpen";
            }
        }

        /// <summary>
        /// The <see cref="PaintDotNet.Effect.Image">Image property</see> of this plugin.
        /// </summary>
        public static Bitmap StaticIcon
        {
            get
            {
                // No icon is supplied, so the base constructor receives null for the image.
                return null;
            }
        }

        /// <summary>
        /// The <see cref="PaintDotNet.Effect.SubMenuName">SubMenu property</see> of this plugin.
        /// </summary>
        /// <remarks>
        /// Use EffectMenu.None if you want to have no submenu.
        /// </remarks>
        public static string StaticSubMenuName
        {
            get
            {
                return SubmenuNames.Photo;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartSharpen">SmartSharpen Effect</see> class.
        /// </summary>
        public SmartSharpen() : base(StaticName, StaticIcon, StaticSubMenuName, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="SmartSharpenConfigDialog">SmartSharpen effect's</see> configuration dialog.
        /// </summary>
        /// <returns>A new instance of <see cref="SmartSharpenConfigDialog"/></returns>
        /// <remarks>
        /// Return null if the effect does not have an associated configuration
        /// dialog.
        /// </remarks>
        public override EffectConfigDialog CreateConfigDialog()
        {
            return new SmartSharpenConfigDialog();
        }

        /// <summary>
        /// Sorts the first size floats in ascending order in place. The render step calls it on
        /// 16-value blocks to find their median. A size of 0 or 1 leaves the buffer unchanged.
        /// </summary>
        private unsafe void InsertionSort(float* buffer, int size)
        {
            for (int i = 1; i < size; ++i)
            {
                // j walks left from i, and data is the value being inserted into the already
                // sorted prefix buffer[0..i-1].
                int j = i - 1;
                float data = buffer[i];
                // Larger values move one slot right until a value less than or equal to data is
                // met, so equal values keep their order.
                while ((j >= 0) && (data < buffer[j]))
                {
                    buffer[j + 1] = buffer[j--];
                }
                buffer[j + 1] = data;
            }
        }

        /// <summary>
        /// Runs a second sharpening pass over one channel of the 4x grid. Rows 1 and 2 of the input
        /// map to output row 0, so output row k comes from input row k+2. The output has eight
        /// fewer rows than the input. Columns keep their index, but the first and last columns are
        /// never written and stay 0.
        /// </summary>
        private unsafe float[,] Sharp(float[,] src, float strength, bool antialiasing)
        {
            int xx, sizeY = src.GetLength(0);
            int sizeX = src.GetLength(1);
            float[,] dst = new float[sizeY - 8, sizeX];
            // Antialiasing raises the gain. With strength 1, sharpen is 1*2*1.5/2 = 1.5 with
            // antialiasing and 1*1.3*1.5/2 = 0.975 without. With strength 2 and antialiasing it is
            // about 2.46*1.5, roughly 3.7.
            float emphasis = antialiasing ? 2.0f : 1.3f;
            float sharpen = (float)System.Math.Pow((double)strength, 1.3) * emphasis * 1.5f / 2.0f;
            float[] temp = new float[9];
            // Each output row reads the input rows yy-1, yy and yy+1. yy stops at sizeY-7, so dst
            // row sizeY-9 is the last one filled and fits the sizeY-8 rows allocated.
            for (int yy = 2; yy < sizeY - 6; yy++)
            {
                // The arrays are pinned so that raw row pointers stay valid. A rectangular array
                // is stored row by row, so each pointer walks one row.
                fixed (float* src1 = &src[yy - 1, 0], src2 = &src[yy, 0], src3 = &src[yy + 1, 0], dst0 = &dst[yy - 2, 0])
                {
                    fixed (float* buffer = temp)
                    {
                        // The 3x3 window needs a left and a right neighbour, so the first and last
                        // columns are skipped.
                        for (xx = 1; xx < sizeX - 1; xx++)
                        {
                            float a00 = src1[xx - 1];
                            float a01 = src1[xx];
                            float a02 = src1[xx + 1];
                            float a10 = src2[xx - 1];
                            float a11 = src2[xx];
                            float a12 = src2[xx + 1];
                            float a20 = src3[xx - 1];
                            float a21 = src3[xx];
                            float a22 = src3[xx + 1];
                            // These are the spreads of the two diagonal corner pairs,
                            // top-left/bottom-right and top-right/bottom-left.
                            float minH = a00 < a22 ? a00 : a22;
                            float maxH = a00 > a22 ? a00 : a22;
                            float minV = a02 < a20 ? a02 : a20;
                            float maxV = a02 > a20 ? a02 : a20;
                            float sharper = a11;
                            // The centre is pushed away from the mean of one diagonal pair.
                            // Dividing by that pair's spread plus 1 gives a strong push where the
                            // corners agree and a weak one where an edge runs between them. For
                            // example, corners 90 and 90 around a centre of 100 add (10/1)*1.5 =
                            // 15 at gain 1.5.
                            sharper += (sharper - (a00 + a22) / 2.0f) / (maxH - minH + 1.0f) * sharpen;
                            // The second diagonal pair acts on the already pushed value, so the
                            // two pushes compound.
                            sharper += (sharper - (a02 + a20) / 2.0f) / (maxV - minV + 1.0f) * sharpen;
                            // The min and max start from the cross of centre and direct
                            // neighbours. The corners are added below, so the final bounds cover
                            // the full 3x3 window.
                            float min = a01;
                            if (a10 < min) { min = a10; }
                            if (a11 < min) { min = a11; }
                            if (a12 < min) { min = a12; }
                            if (a21 < min) { min = a21; }
                            float max = a01;
                            if (a10 > max) { max = a10; }
                            if (a11 > max) { max = a11; }
                            if (a12 > max) { max = a12; }
                            if (a21 > max) { max = a21; }
                            float minV2 = min;
                            if (a00 < minV2) { minV2 = a00; }
                            if (a02 < minV2) { minV2 = a02; }
                            if (a20 < minV2) { minV2 = a20; }
                            if (a22 < minV2) { minV2 = a22; }
                            float maxV2 = max;
                            if (a00 > maxV2) { maxV2 = a00; }
                            if (a02 > maxV2) { maxV2 = a02; }
                            if (a20 > maxV2) { maxV2 = a20; }
                            if (a22 > maxV2) { maxV2 = a22; }
                            float diff = sharper - a11;
                            // Cubing the change and multiplying by 48 suppresses small changes and
                            // amplifies large ones, while keeping their sign. A change of 0.25
                            // becomes 0.75, 0.5 becomes 6, and 1 becomes 48.
                            sharper = diff * diff * diff * 48.0f + a11;
                            // The result may overshoot the window by at most five times the
                            // centre's distance to the window's extremes. For a centre of 100 in a
                            // window spanning 90 to 110, it is limited to 50..150. In a flat
                            // window the result is exactly the centre.
                            min = (minV2 - a11) * 5.0f + a11;
                            max = (maxV2 - a11) * 5.0f + a11;
                            if (sharper < min) { sharper = min; }
                            if (sharper > max) { sharper = max; }
                            dst0[xx] = sharper;
                        }
                    }
                }
            }
            return dst;
        }

        /// <summary>
        /// Doubles one row of one channel. Each sample of src2, with its neighbours in src1 above
        /// and src3 below, becomes a 2x2 block in dst0 and dst1 at columns 2*dstX and 2*dstX+1.
        /// Neighbours beyond the row ends are replaced by the nearest sample. The four block values
        /// always sum to final_value, so the block mean is the centre without sharpening, or the
        /// sharpened centre with it.
        /// </summary>
        private unsafe void Interpolation(float* src1, float* src2, float* src3, float* dst0, float* dst1, int sizeX, bool sharpen, bool antialiasing)
        {
            int pixX, xx;
            for (int dstX = 0; dstX < sizeX; dstX++)
            {
                pixX = dstX * 2;
                // Left and right neighbour indices are clamped to the row, so column 0 reuses
                // itself as its left neighbour.
                xx = dstX > 0 ? dstX - 1 : 0;
                float a00 = src1[xx];
                float a01 = src1[dstX];
                float a02 = src1[dstX + 1 < sizeX ? dstX + 1 : dstX];
                float a10 = src2[xx];
                float a11 = src2[dstX];
                float a12 = src2[dstX + 1 < sizeX ? dstX + 1 : dstX];
                float a20 = src3[xx];
                float a21 = src3[dstX];
                float a22 = src3[dstX + 1 < sizeX ? dstX + 1 : dstX];
                // Each sub-sample gets a weight from its two adjacent direct neighbours plus the
                // opposite corner, minus the centre. The top-left weight uses left, top and
                // bottom-right; top-right uses top, right and bottom-left; bottom-right uses
                // right, bottom and top-left; bottom-left uses bottom, left and top-right.
                float a11_00 = (a10 + a01 - a11 + a22) / 2.0f + 1.0f;
                float a11_20 = (a01 + a12 - a11 + a20) / 2.0f + 1.0f;
                float a11_22 = (a12 + a21 - a11 + a00) / 2.0f + 1.0f;
                float a11_02 = (a21 + a10 - a11 + a02) / 2.0f + 1.0f;
                // A floor of 1 keeps every weight positive, so the ratios below never divide by
                // zero or change sign.
                if (a11_00 < 1.0f) { a11_00 = 1.0f; }
                if (a11_20 < 1.0f) { a11_20 = 1.0f; }
                if (a11_22 < 1.0f) { a11_22 = 1.0f; }
                if (a11_02 < 1.0f) { a11_02 = 1.0f; }
                // The left pair of weights (top-left and bottom-left) is rescaled by one factor.
                // After this, left sum over right sum equals the ratio of the left-leaning
                // neighbour averages (left+top, bottom+left) to the right-leaning ones (top+right,
                // right+bottom).
                if (antialiasing)
                {
                    float total_diag = (a10 + a01) / 2.0f + 1.0f;
                    float total_back = (a01 + a12) / 2.0f + 1.0f;
                    float total_slash = (a12 + a21) / 2.0f + 1.0f;
                    float total_front = (a21 + a10) / 2.0f + 1.0f;
                    float mod = (total_diag + total_front) / (total_back + total_slash) / ((a11_00 + a11_02) / (a11_20 + a11_22));
                    a11_00 *= mod;
                    a11_02 *= mod;
                }
                float final_value;
                // The two diagonals and the two straight axes are each compared with the centre.
                // The swaps leave diff_diag and diff_slash holding the smaller-magnitude
                // difference of each pair.
                if (sharpen)
                {
                    float diff_diag = a11 - (a00 + a22) / 2.0f;
                    float diff_back = a11 - (a02 + a20) / 2.0f;
                    float diffabs_diag = diff_diag >= 0.0f ? diff_diag : -diff_diag;
                    float diffabs_back = diff_back >= 0.0f ? diff_back : -diff_back;
                    if (diffabs_back < diffabs_diag) { float t = diff_diag; diff_diag = diff_back; diff_back = t; }
                    float diff_slash = a11 - (a01 + a21) / 2.0f;
                    float diff_front = a11 - (a10 + a12) / 2.0f;
                    float diffabs_slash = diff_slash >= 0.0f ? diff_slash : -diff_slash;
                    float diffabs_front = diff_front >= 0.0f ? diff_front : -diff_front;
                    if (diffabs_front < diffabs_slash) { float t = diff_slash; diff_slash = diff_front; diff_front = t; }
                    // This equals 4*a11 + the larger differences - the smaller ones. For example,
                    // a11=100 with equal diagonal corners and equal straight neighbours at 100,
                    // and anti-diagonal corners at 80: this gives (100+20/4)*4 = 420, a block mean
                    // of 105.
                    final_value = (a11 - (diff_diag + diff_slash - (diff_back + diff_front)) / 4.0f) * 4.0f;
                }
                else
                {
                    final_value = a11 * 4.0f;
                }
                // These ratio products reduce to est = final_value * weight / (sum of the four
                // weights). Top-left takes a11_00, top-right a11_20, bottom-right a11_22 and
                // bottom-left a11_02. With equal weights each estimate is final_value/4.
                float ratio_00_20 = a11_00 / a11_20;
                float ratio_00_22 = a11_00 / a11_22;
                float ratio_20_02 = a11_20 / a11_02;
                float div = ratio_00_22 + ratio_00_20 * ratio_20_02 + ratio_00_22 * ratio_20_02 + ratio_00_20 * ratio_00_22 * ratio_20_02;
                float est_LT = final_value * ratio_00_20 * ratio_00_22 * ratio_20_02 / div;
                float est_RT = final_value * ratio_00_22 * ratio_20_02 / div;
                float est_RB = final_value * ratio_00_20 * ratio_20_02 / div;
                float est_LB = final_value * ratio_00_22 / div;
                // This is the block mean. The rescaling below moves the estimates around it, so
                // their sum is preserved.
                float normal_value = final_value / 4.0f;
                // The 3x3 window's range bounds the four estimates.
                float Min = a00;
                if (a01 < Min) { Min = a01; }
                if (a02 < Min) { Min = a02; }
                if (a10 < Min) { Min = a10; }
                if (a11 < Min) { Min = a11; }
                if (a12 < Min) { Min = a12; }
                if (a20 < Min) { Min = a20; }
                if (a21 < Min) { Min = a21; }
                if (a22 < Min) { Min = a22; }
                float Max = a00;
                if (a01 > Max) { Max = a01; }
                if (a02 > Max) { Max = a02; }
                if (a10 > Max) { Max = a10; }
                if (a11 > Max) { Max = a11; }
                if (a12 > Max) { Max = a12; }
                if (a20 > Max) { Max = a20; }
                if (a21 > Max) { Max = a21; }
                if (a22 > Max) { Max = a22; }
                float estMax = est_LT;
                if (est_RT > estMax) { estMax = est_RT; }
                if (est_RB > estMax) { estMax = est_RB; }
                if (est_LB > estMax) { estMax = est_LB; }
                // If an estimate exceeds the window max, all deviations from the mean are scaled
                // so the largest lands on Max. For example, with final_value 400 and weights
                // 3,1,1,1, the estimates are 200 and 66.7. If Max is 150, then mod = 50/100 = 0.5,
                // giving 150 and 83.3, which still sum to 400.
                if (estMax > Max)
                {
                    // If the mean itself equals the extreme, mod is 0 and every estimate collapses
                    // to the mean.
                    float mod = normal_value != estMax ? (Max - normal_value) / (estMax - normal_value) : 0.0f;
                    est_LT = (est_LT - normal_value) * mod + normal_value;
                    est_RT = (est_RT - normal_value) * mod + normal_value;
                    est_RB = (est_RB - normal_value) * mod + normal_value;
                    est_LB = (est_LB - normal_value) * mod + normal_value;
                }
                float estMin = est_LT;
                if (est_RT < estMin) { estMin = est_RT; }
                if (est_RB < estMin) { estMin = est_RB; }
                if (est_LB < estMin) { estMin = est_LB; }
                // The same scaling is applied toward the window min when an estimate falls below
                // it.
                if (estMin < Min)
                {
                    float mod = normal_value != estMin ? (Min - normal_value) / (estMin - normal_value) : 0.0f;
                    est_LT = (est_LT - normal_value) * mod + normal_value;
                    est_RT = (est_RT - normal_value) * mod + normal_value;
                    est_RB = (est_RB - normal_value) * mod + normal_value;
                    est_LB = (est_LB - normal_value) * mod + normal_value;
                }
                // The top-left and top-right go to the upper output row, the bottom pair to the
                // lower one.
                dst0[pixX] = est_LT;
                dst0[pixX + 1] = est_RT;
                dst1[pixX + 1] = est_RB;
                dst1[pixX] = est_LB;
            }
        }

        /// <summary>
        /// Renders the Effect given the current parameters and rectangles of interest (ROI).
        /// </summary>
        /// <remarks>
        /// This method is called when the Effect needs to be rendered.  The Effect
        /// can render on the current thread.  Other effect methods and properties
        /// can be instantly called from this thread, safely.
        ///
        /// Rendering should occur solely within the ROIs.  Pixels outside of the
        /// ROIs are assumed to contain valid information (from prior renderings).
        /// </remarks>
        /// <param name="parameters"></param>
        /// <param name="dstArgs"></param>
        /// <param name="srcArgs"></param>
        /// <param name="rois"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        public override unsafe void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
            EffectPluginConfigToken token = (EffectPluginConfigToken)parameters;

            // The selection is fetched once and tested per pixel while writing, so pixels outside
            // it can be restored from the source.
            PdnRegion selectRegion = this.EnvironmentParameters.GetSelection(srcArgs.Bounds);
            Surface src = srcArgs.Surface;
            Surface dst = dstArgs.Surface;

            // Each rectangle is processed on its own with freshly allocated grids, and only its
            // own pixels are written.
            for (int rectangle = startIndex; rectangle < startIndex + length; rectangle++)
            {
                Rectangle r = rois[rectangle];

                // The rectangle is widened by two pixels on every side, so the filters have
                // neighbours there. dstY and endX are exclusive ends.
                int srcY = r.Top - 2;
                int dstY = r.Bottom + 2;
                int srcX = r.Left - 2;
                int endX = r.Right + 2;
                // sizeX and sizeY are the rectangle size plus 2. The render loops run from 2 to
                // these values, which covers exactly the rectangle's own columns and rows.
                int sizeX = r.Width + 2; int sizeY = r.Height + 2;
                int pixW = src.Width - 1; int pixH = src.Height - 1;

                // The buffers are the rectangle size plus 4 (two margin pixels per side). For a
                // 10x10 rectangle, each channel grid is 14x14.
                int bufferX = sizeX + 2; int bufferY = sizeY + 2;
                float[,] getR = new float[bufferY, bufferX];
                float[,] getG = new float[bufferY, bufferX];
                float[,] getB = new float[bufferY, bufferX];
                float[,] getA = new float[bufferY, bufferX];

                for (int pixY = srcY; pixY < dstY; pixY++)
                {
                    #region bufferring
                    int pixYT = pixY;
                    // Rows above or below the image repeat the nearest edge row.
                    if (pixYT < 0) { pixYT = 0; }
                    else if (pixYT > pixH) { pixYT = pixH; }
                    // This points at the start of the clamped source row. Columns are indexed from
                    // image x = 0.
                    ColorBgra* PixP = (ColorBgra*)(src.GetPointAddress(0, pixYT));
                    // Buffer row 0 holds image row srcY, so image row pixY lands at index pixY -
                    // srcY.
                    fixed (float* r0 = &getR[pixY - srcY, 0], g0 = &getG[pixY - srcY, 0], b0 = &getB[pixY - srcY, 0], a0 = &getA[pixY - srcY, 0])
                    {
                        for (int pixX = srcX; pixX < endX; pixX++)
                        {
                            int pixXT = pixX;
                            // Columns beyond the image repeat the nearest edge column.
                            if (pixXT < 0) { pixXT = 0; }
                            else if (pixXT > pixW) { pixXT = pixW; }
                            r0[pixX - srcX] = PixP[pixXT].R;
                            g0[pixX - srcX] = PixP[pixXT].G;
                            b0[pixX - srcX] = PixP[pixXT].B;
                            a0[pixX - srcX] = PixP[pixXT].A;
                        }
                    }
                    #endregion
                }

                // The doubled grid has twice the columns. Its rows are twice the buffer rows minus
                // 4, because the first and last buffer rows serve only as neighbours.
                float[,] doubleR = new float[bufferY * 2 - 4, bufferX * 2];
                float[,] doubleG = new float[bufferY * 2 - 4, bufferX * 2];
                float[,] doubleB = new float[bufferY * 2 - 4, bufferX * 2];
                float[,] doubleA = new float[bufferY * 2 - 4, bufferX * 2];
                // The 4x grid is sized the same way from the doubled grid. A few of its bottom
                // rows are never written.
                float[,] sharperR = new float[bufferY * 4 - 8, bufferX * 4];
                float[,] sharperG = new float[bufferY * 4 - 8, bufferX * 4];
                float[,] sharperB = new float[bufferY * 4 - 8, bufferX * 4];
                float[,] sharperA = new float[bufferY * 4 - 8, bufferX * 4];
                int pixY_ = bufferY;
                // Buffer row pixY (1..bufferY-2) is the centre, with rows pixY-1 and pixY+1 as
                // neighbours. It fills doubled rows 2*pixY-2 and 2*pixY-1.
                for (int pixY = 1; pixY < pixY_ - 1; pixY++)
                {
                    int dstY_ = pixY * 2 - 2;
                    fixed (float* pixR0_0 = &getR[pixY, 0], pixG0_0 = &getG[pixY, 0], pixB0_0 = &getB[pixY, 0], pixA0_0 = &getA[pixY, 0], pixR0_2 = &getR[pixY + 1, 0], pixG0_2 = &getG[pixY + 1, 0], pixB0_2 = &getB[pixY + 1, 0], pixA0_2 = &getA[pixY + 1, 0], pixR0_m2 = &getR[pixY - 1, 0], pixG0_m2 = &getG[pixY - 1, 0], pixB0_m2 = &getB[pixY - 1, 0], pixA0_m2 = &getA[pixY - 1, 0], pixR_1 = &doubleR[dstY_, 0], pixG_1 = &doubleG[dstY_, 0], pixB_1 = &doubleB[dstY_, 0], pixA_1 = &doubleA[dstY_, 0], pixR_1_2 = &doubleR[dstY_ + 1, 0], pixG_1_2 = &doubleG[dstY_ + 1, 0], pixB_1_2 = &doubleB[dstY_ + 1, 0], pixA_1_2 = &doubleA[dstY_ + 1, 0])
                    {
                        // The first doubling runs without sharpening for all four channels, with
                        // alpha treated like a colour.
                        Interpolation(pixR0_m2, pixR0_0, pixR0_2, pixR_1, pixR_1_2, bufferX, false, token.Antialiasing);
                        Interpolation(pixG0_m2, pixG0_0, pixG0_2, pixG_1, pixG_1_2, bufferX, false, token.Antialiasing);
                        Interpolation(pixB0_m2, pixB0_0, pixB0_2, pixB_1, pixB_1_2, bufferX, false, token.Antialiasing);
                        Interpolation(pixA0_m2, pixA0_0, pixA0_2, pixA_1, pixA_1_2, bufferX, false, token.Antialiasing);
                    }
                }
                pixY_ *= 2;
                // Doubled row pixY-2 is the centre here, filling 4x rows 2*pixY-6 and 2*pixY-5.
                // Overall, buffer row b becomes 4x rows 4b-6 to 4b-3, and buffer column c becomes
                // columns 4c to 4c+3.
                for (int pixY = 3; pixY < pixY_ - 3; pixY++)
                {
                    int dstY_ = pixY * 2 - 6;
                    fixed (float* pixR_1_0 = &doubleR[pixY - 2, 0], pixG_1_0 = &doubleG[pixY - 2, 0], pixB_1_0 = &doubleB[pixY - 2, 0], pixA_1_0 = &doubleA[pixY - 2, 0], pixR_1_2 = &doubleR[pixY + 1 - 2, 0], pixG_1_2 = &doubleG[pixY + 1 - 2, 0], pixB_1_2 = &doubleB[pixY + 1 - 2, 0], pixA_1_2 = &doubleA[pixY + 1 - 2, 0], pixR_1_m2 = &doubleR[pixY - 1 - 2, 0], pixG_1_m2 = &doubleG[pixY - 1 - 2, 0], pixB_1_m2 = &doubleB[pixY - 1 - 2, 0], pixA_1_m2 = &doubleA[pixY - 1 - 2, 0], pixR = &sharperR[dstY_, 0], pixG = &sharperG[dstY_, 0], pixB = &sharperB[dstY_, 0], pixA = &sharperA[dstY_, 0], pixR_2 = &sharperR[dstY_ + 1, 0], pixG_2 = &sharperG[dstY_ + 1, 0], pixB_2 = &sharperB[dstY_ + 1, 0], pixA_2 = &sharperA[dstY_ + 1, 0])
                    {
                        // The second doubling turns on the sharpened centre value.
                        Interpolation(pixR_1_m2, pixR_1_0, pixR_1_2, pixR, pixR_2, bufferX * 2, true, token.Antialiasing);
                        Interpolation(pixG_1_m2, pixG_1_0, pixG_1_2, pixG, pixG_2, bufferX * 2, true, token.Antialiasing);
                        Interpolation(pixB_1_m2, pixB_1_0, pixB_1_2, pixB, pixB_2, bufferX * 2, true, token.Antialiasing);
                        Interpolation(pixA_1_m2, pixA_1_0, pixA_1_2, pixA, pixA_2, bufferX * 2, true, token.Antialiasing);
                    }
                }
                // Sharp drops two leading rows, so buffer row b now occupies rows 4b-8 to 4b-5 of
                // the sharpened grid.
                sharperR = Sharp(sharperR, token.Strength, token.Antialiasing);
                sharperG = Sharp(sharperG, token.Strength, token.Antialiasing);
                sharperB = Sharp(sharperB, token.Strength, token.Antialiasing);
                sharperA = Sharp(sharperA, token.Strength, token.Antialiasing);

                #region rendering
                float[] t = new float[16];
                // pixY is the buffer row, running 2..sizeY-1, which is image rows Top to Bottom-1.
                for (int pixY = 2; pixY < sizeY; pixY++)
                {
                    // srcY_ is the first of the four sharpened rows belonging to this buffer row.
                    int srcY_ = pixY * 4 - 8;
                    ColorBgra* PixP = (ColorBgra*)(src.GetPointAddress(0, pixY + srcY));
                    ColorBgra* PixD = (ColorBgra*)(dst.GetPointAddress(0, pixY + srcY));
                    // Four consecutive sharpened rows (srcY_ to srcY_+3) are pinned per channel,
                    // plus the 16-slot scratch buffer.
                    fixed (float* pixR_0 = &sharperR[srcY_ + 1, 0], pixG_0 = &sharperG[srcY_ + 1, 0], pixB_0 = &sharperB[srcY_ + 1, 0], pixA_0 = &sharperA[srcY_ + 1, 0], buffer = t, pixR = &sharperR[srcY_ + 2, 0], pixG = &sharperG[srcY_ + 2, 0], pixB = &sharperB[srcY_ + 2, 0], pixA = &sharperA[srcY_ + 2, 0], pixR_1 = &sharperR[srcY_, 0], pixG_1 = &sharperG[srcY_, 0], pixB_1 = &sharperB[srcY_, 0], pixA_1 = &sharperA[srcY_, 0], pixR_2 = &sharperR[srcY_ + 3, 0], pixG_2 = &sharperG[srcY_ + 3, 0], pixB_2 = &sharperB[srcY_ + 3, 0], pixA_2 = &sharperA[srcY_ + 3, 0])
                    {
                        // With antialiasing, the red, green and blue sample windows are shifted
                        // sideways by whole sub-sample columns. Without it, every channel uses the
                        // pixel's own 4x4 block.
                        if (token.Antialiasing)
                        {
                            for (int dstX = 2; dstX < sizeX; dstX++)
                            {
                                // Buffer column dstX owns sub-sample columns 4*dstX to 4*dstX+3.
                                int pixX_ = dstX * 4;
                                // The test uses image coordinates, since buffer index plus srcX or
                                // srcY gives the image position.
                                if (selectRegion.IsVisible(dstX + srcX, pixY + srcY))
                                {
                                    // The red window starts one sub-sample column to the left of
                                    // the pixel's own block.
                                    buffer[0] = (pixR_1)[pixX_ - 1];
                                    buffer[1] = (pixR_1)[pixX_ + 1 - 1];
                                    buffer[2] = (pixR_1)[pixX_ + 2 - 1];
                                    buffer[3] = (pixR_1)[pixX_ + 3 - 1];
                                    buffer[4] = (pixR_0)[pixX_ - 1];
                                    buffer[5] = (pixR_0)[pixX_ + 1 - 1];
                                    buffer[6] = (pixR_0)[pixX_ + 2 - 1];
                                    buffer[7] = (pixR_0)[pixX_ + 3 - 1];
                                    buffer[8] = (pixR)[pixX_ - 1];
                                    buffer[9] = (pixR)[pixX_ + 1 - 1];
                                    buffer[10] = (pixR)[pixX_ + 2 - 1];
                                    buffer[11] = (pixR)[pixX_ + 3 - 1];
                                    buffer[12] = (pixR_2)[pixX_ - 1];
                                    buffer[13] = (pixR_2)[pixX_ + 1 - 1];
                                    buffer[14] = (pixR_2)[pixX_ + 2 - 1];
                                    buffer[15] = (pixR_2)[pixX_ + 3 - 1];
                                    InsertionSort(buffer, 16);
                                    // This is the median of 16 values: the mean of the 8th and 9th
                                    // smallest after sorting.
                                    float valR1 = (buffer[7] + buffer[8]) / 2.0f;
                                    // The green window is the pixel's own block.
                                    buffer[0] = (pixG_1)[pixX_];
                                    buffer[1] = (pixG_1)[pixX_ + 1];
                                    buffer[2] = (pixG_1)[pixX_ + 2];
                                    buffer[3] = (pixG_1)[pixX_ + 3];
                                    buffer[4] = (pixG_0)[pixX_];
                                    buffer[5] = (pixG_0)[pixX_ + 1];
                                    buffer[6] = (pixG_0)[pixX_ + 2];
                                    buffer[7] = (pixG_0)[pixX_ + 3];
                                    buffer[8] = (pixG)[pixX_];
                                    buffer[9] = (pixG)[pixX_ + 1];
                                    buffer[10] = (pixG)[pixX_ + 2];
                                    buffer[11] = (pixG)[pixX_ + 3];
                                    buffer[12] = (pixG_2)[pixX_];
                                    buffer[13] = (pixG_2)[pixX_ + 1];
                                    buffer[14] = (pixG_2)[pixX_ + 2];
                                    buffer[15] = (pixG_2)[pixX_ + 3];
                                    InsertionSort(buffer, 16);
                                    float valR2 = (buffer[7] + buffer[8]) / 2.0f;
                                    // A second green window is shifted one sub-sample column
                                    // right.
                                    buffer[0] = (pixG_1)[pixX_ + 1];
                                    buffer[1] = (pixG_1)[pixX_ + 1 + 1];
                                    buffer[2] = (pixG_1)[pixX_ + 2 + 1];
                                    buffer[3] = (pixG_1)[pixX_ + 3 + 1];
                                    buffer[4] = (pixG_0)[pixX_ + 1];
                                    buffer[5] = (pixG_0)[pixX_ + 1 + 1];
                                    buffer[6] = (pixG_0)[pixX_ + 2 + 1];
                                    buffer[7] = (pixG_0)[pixX_ + 3 + 1];
                                    buffer[8] = (pixG)[pixX_ + 1];
                                    buffer[9] = (pixG)[pixX_ + 1 + 1];
                                    buffer[10] = (pixG)[pixX_ + 2 + 1];
                                    buffer[11] = (pixG)[pixX_ + 3 + 1];
                                    buffer[12] = (pixG_2)[pixX_ + 1];
                                    buffer[13] = (pixG_2)[pixX_ + 1 + 1];
                                    buffer[14] = (pixG_2)[pixX_ + 2 + 1];
                                    buffer[15] = (pixG_2)[pixX_ + 3 + 1];
                                    InsertionSort(buffer, 16);
                                    float valR3 = (buffer[7] + buffer[8]) / 2.0f;
                                    // The blue windows are shifted one and two columns right of
                                    // the pixel's block.
                                    buffer[0] = (pixB_1)[pixX_ + 1];
                                    buffer[1] = (pixB_1)[pixX_ + 1 + 1];
                                    buffer[2] = (pixB_1)[pixX_ + 2 + 1];
                                    buffer[3] = (pixB_1)[pixX_ + 3 + 1];
                                    buffer[4] = (pixB_0)[pixX_ + 1];
                                    buffer[5] = (pixB_0)[pixX_ + 1 + 1];
                                    buffer[6] = (pixB_0)[pixX_ + 2 + 1];
                                    buffer[7] = (pixB_0)[pixX_ + 3 + 1];
                                    buffer[8] = (pixB)[pixX_ + 1];
                                    buffer[9] = (pixB)[pixX_ + 1 + 1];
                                    buffer[10] = (pixB)[pixX_ + 2 + 1];
                                    buffer[11] = (pixB)[pixX_ + 3 + 1];
                                    buffer[12] = (pixB_2)[pixX_ + 1];
                                    buffer[13] = (pixB_2)[pixX_ + 1 + 1];
                                    buffer[14] = (pixB_2)[pixX_ + 2 + 1];
                                    buffer[15] = (pixB_2)[pixX_ + 3 + 1];
                                    InsertionSort(buffer, 16);
                                    float valR4 = (buffer[7] + buffer[8]) / 2.0f;
                                    buffer[0] = (pixB_1)[pixX_ + 2];
                                    buffer[1] = (pixB_1)[pixX_ + 1 + 2];
                                    buffer[2] = (pixB_1)[pixX_ + 2 + 2];
                                    buffer[3] = (pixB_1)[pixX_ + 3 + 2];
                                    buffer[4] = (pixB_0)[pixX_ + 2];
                                    buffer[5] = (pixB_0)[pixX_ + 1 + 2];
                                    buffer[6] = (pixB_0)[pixX_ + 2 + 2];
                                    buffer[7] = (pixB_0)[pixX_ + 3 + 2];
                                    buffer[8] = (pixB)[pixX_ + 2];
                                    buffer[9] = (pixB)[pixX_ + 1 + 2];
                                    buffer[10] = (pixB)[pixX_ + 2 + 2];
                                    buffer[11] = (pixB)[pixX_ + 3 + 2];
                                    buffer[12] = (pixB_2)[pixX_ + 2];
                                    buffer[13] = (pixB_2)[pixX_ + 1 + 2];
                                    buffer[14] = (pixB_2)[pixX_ + 2 + 2];
                                    buffer[15] = (pixB_2)[pixX_ + 3 + 2];
                                    InsertionSort(buffer, 16);
                                    float valR5 = (buffer[7] + buffer[8]) / 2.0f;
                                    // The alpha window is unshifted.
                                    buffer[0] = (pixA_1)[pixX_];
                                    buffer[1] = (pixA_1)[pixX_ + 1];
                                    buffer[2] = (pixA_1)[pixX_ + 2];
                                    buffer[3] = (pixA_1)[pixX_ + 3];
                                    buffer[4] = (pixA_0)[pixX_];
                                    buffer[5] = (pixA_0)[pixX_ + 1];
                                    buffer[6] = (pixA_0)[pixX_ + 2];
                                    buffer[7] = (pixA_0)[pixX_ + 3];
                                    buffer[8] = (pixA)[pixX_];
                                    buffer[9] = (pixA)[pixX_ + 1];
                                    buffer[10] = (pixA)[pixX_ + 2];
                                    buffer[11] = (pixA)[pixX_ + 3];
                                    buffer[12] = (pixA_2)[pixX_];
                                    buffer[13] = (pixA_2)[pixX_ + 1];
                                    buffer[14] = (pixA_2)[pixX_ + 2];
                                    buffer[15] = (pixA_2)[pixX_ + 3];
                                    InsertionSort(buffer, 16);
                                    float valR6 = (buffer[7] + buffer[8]) / 2.0f;
                                    // Green is two thirds unshifted and one third shifted right.
                                    // Blue is two thirds shifted by two and one third shifted by
                                    // one.
                                    valR2 = (valR2 * 2.0f + valR3) / 3.0f;
                                    valR5 = (valR5 * 2.0f + valR4) / 3.0f;
                                    // Sharpening can push values outside the byte range, so each
                                    // channel is clamped to 0..255 before the cast truncates it.
                                    if (valR1 < 0.0f) { valR1 = 0.0f; }
                                    if (valR1 > 255.0f) { valR1 = 255.0f; }
                                    if (valR2 < 0.0f) { valR2 = 0.0f; }
                                    if (valR2 > 255.0f) { valR2 = 255.0f; }
                                    if (valR5 < 0.0f) { valR5 = 0.0f; }
                                    if (valR5 > 255.0f) { valR5 = 255.0f; }
                                    if (valR6 < 0.0f) { valR6 = 0.0f; }
                                    if (valR6 > 255.0f) { valR6 = 255.0f; }
                                    // FromBgra takes blue first. Blue is valR5, green valR2, red
                                    // valR1 and alpha valR6.
                                    PixD[dstX + srcX] = ColorBgra.FromBgra(
                                        (byte)valR5,//blue
                                        (byte)valR2,//green
                                        (byte)valR1,//red
                                        (byte)valR6);
                                }
                                else
                                {
                                    // A pixel outside the selection keeps its source value.
                                    PixD[dstX + srcX] = PixP[dstX + srcX];
                                }
                            }
                        }
                        else
                        {
                            for (int dstX = 2; dstX < sizeX; dstX++)
                            {
                                int pixX_ = dstX * 4;
                                if (selectRegion.IsVisible(dstX + srcX, pixY + srcY))
                                {
                                    // All four channels here use the pixel's own 4x4 block, with
                                    // no column offsets.
                                    buffer[0] = (pixR_1)[pixX_];
                                    buffer[1] = (pixR_1)[pixX_ + 1];
                                    buffer[2] = (pixR_1)[pixX_ + 2];
                                    buffer[3] = (pixR_1)[pixX_ + 3];
                                    buffer[4] = (pixR_0)[pixX_];
                                    buffer[5] = (pixR_0)[pixX_ + 1];
                                    buffer[6] = (pixR_0)[pixX_ + 2];
                                    buffer[7] = (pixR_0)[pixX_ + 3];
                                    buffer[8] = (pixR)[pixX_];
                                    buffer[9] = (pixR)[pixX_ + 1];
                                    buffer[10] = (pixR)[pixX_ + 2];
                                    buffer[11] = (pixR)[pixX_ + 3];
                                    buffer[12] = (pixR_2)[pixX_];
                                    buffer[13] = (pixR_2)[pixX_ + 1];
                                    buffer[14] = (pixR_2)[pixX_ + 2];
                                    buffer[15] = (pixR_2)[pixX_ + 3];
                                    InsertionSort(buffer, 16);
                                    float valR1 = (buffer[7] + buffer[8]) / 2.0f;
                                    buffer[0] = (pixG_1)[pixX_];
                                    buffer[1] = (pixG_1)[pixX_ + 1];
                                    buffer[2] = (pixG_1)[pixX_ + 2];
                                    buffer[3] = (pixG_1)[pixX_ + 3];
                                    buffer[4] = (pixG_0)[pixX_];
                                    buffer[5] = (pixG_0)[pixX_ + 1];
                                    buffer[6] = (pixG_0)[pixX_ + 2];
                                    buffer[7] = (pixG_0)[pixX_ + 3];
                                    buffer[8] = (pixG)[pixX_];
                                    buffer[9] = (pixG)[pixX_ + 1];
                                    buffer[10] = (pixG)[pixX_ + 2];
                                    buffer[11] = (pixG)[pixX_ + 3];
                                    buffer[12] = (pixG_2)[pixX_];
                                    buffer[13] = (pixG_2)[pixX_ + 1];
                                    buffer[14] = (pixG_2)[pixX_ + 2];
                                    buffer[15] = (pixG_2)[pixX_ + 3];
                                    InsertionSort(buffer, 16);
                                    float valR2 = (buffer[7] + buffer[8]) / 2.0f;
                                    buffer[0] = (pixB_1)[pixX_];
                                    buffer[1] = (pixB_1)[pixX_ + 1];
                                    buffer[2] = (pixB_1)[pixX_ + 2];
                                    buffer[3] = (pixB_1)[pixX_ + 3];
                                    buffer[4] = (pixB_0)[pixX_];
                                    buffer[5] = (pixB_0)[pixX_ + 1];
                                    buffer[6] = (pixB_0)[pixX_ + 2];
                                    buffer[7] = (pixB_0)[pixX_ + 3];
                                    buffer[8] = (pixB)[pixX_];
                                    buffer[9] = (pixB)[pixX_ + 1];
                                    buffer[10] = (pixB)[pixX_ + 2];
                                    buffer[11] = (pixB)[pixX_ + 3];
                                    buffer[12] = (pixB_2)[pixX_];
                                    buffer[13] = (pixB_2)[pixX_ + 1];
                                    buffer[14] = (pixB_2)[pixX_ + 2];
                                    buffer[15] = (pixB_2)[pixX_ + 3];
                                    InsertionSort(buffer, 16);
                                    float valR3 = (buffer[7] + buffer[8]) / 2.0f;
                                    buffer[0] = (pixA_1)[pixX_];
                                    buffer[1] = (pixA_1)[pixX_ + 1];
                                    buffer[2] = (pixA_1)[pixX_ + 2];
                                    buffer[3] = (pixA_1)[pixX_ + 3];
                                    buffer[4] = (pixA_0)[pixX_];
                                    buffer[5] = (pixA_0)[pixX_ + 1];
                                    buffer[6] = (pixA_0)[pixX_ + 2];
                                    buffer[7] = (pixA_0)[pixX_ + 3];
                                    buffer[8] = (pixA)[pixX_];
                                    buffer[9] = (pixA)[pixX_ + 1];
                                    buffer[10] = (pixA)[pixX_ + 2];
                                    buffer[11] = (pixA)[pixX_ + 3];
                                    buffer[12] = (pixA_2)[pixX_];
                                    buffer[13] = (pixA_2)[pixX_ + 1];
                                    buffer[14] = (pixA_2)[pixX_ + 2];
                                    buffer[15] = (pixA_2)[pixX_ + 3];
                                    InsertionSort(buffer, 16);
                                    float valR4 = (buffer[7] + buffer[8]) / 2.0f;
                                    // The same 0..255 clamp as the antialiased branch is applied
                                    // before truncating to a byte.
                                    if (valR1 < 0.0f) { valR1 = 0.0f; }
                                    if (valR1 > 255.0f) { valR1 = 255.0f; }
                                    if (valR2 < 0.0f) { valR2 = 0.0f; }
                                    if (valR2 > 255.0f) { valR2 = 255.0f; }
                                    if (valR3 < 0.0f) { valR3 = 0.0f; }
                                    if (valR3 > 255.0f) { valR3 = 255.0f; }
                                    if (valR4 < 0.0f) { valR4 = 0.0f; }
                                    if (valR4 > 255.0f) { valR4 = 255.0f; }
                                    // In this branch valR1 to valR4 are red, green, blue and
                                    // alpha, packed in blue-first order.
                                    PixD[dstX + srcX] = ColorBgra.FromBgra(
                                        (byte)valR3,//blue
                                        (byte)valR2,//green
                                        (byte)valR1,//red
                                        (byte)valR4);
                                }
                                else
                                {
                                    // A pixel outside the selection keeps its source value.
                                    PixD[dstX + srcX] = PixP[dstX + srcX];
                                }
                            }
                        }
                    }
                }
                #endregion
            }
        }
    }
}
