/*
 * Runs a separable filter on 32-bit ARGB bitmaps. Apply passes the image through ApplyX, which
 * weighs each pixel's row neighbours with factorsX, then through ApplyY, which weighs column
 * neighbours with factorsY, and disposes the intermediate bitmap. Both passes split the image into
 * a leading edge band, a full-kernel middle band and a trailing edge band. The middle band divides
 * by the precomputed kernel sum; the edge bands divide only by the sum of the weights that fall
 * inside the image. All four channels are filtered and clamped to 0..255.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Velnefen
{
    public abstract class Correlation2 : Filter
    {
        /// <summary>
        /// Entry mid weighs the pixel itself and entry mid+d the neighbour d pixels further on.
        /// Weights are not flipped, so a symmetric kernel makes this correlation equal to a
        /// convolution.
        /// </summary>
        protected int[] factorsX;  // 卷积核
        protected int[] factorsY;  // 该卷积核必须是对称的，否则会出错
        protected int size;  // 卷积核的大小
        /// <summary>
        /// divX and divY hold the sums of all weights and are used only in the middle bands; a
        /// kernel summing to zero leaves those results undivided, only clamped.
        /// </summary>
        protected int divX;  // 除数
        protected int divY; 

        public override void Init()
        {
        }

        protected Correlation2()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="factorsX">X方向上的卷积核</param>
        /// <param name="factorsY">Y方向上的卷积核</param>
        public Correlation2(int[] factorsX, int[] factorsY)
        {
            // 假设卷积核是对称的
            this.size = factorsX.GetLength(0);
            // Accepts only equal-length odd kernels of 3 to 101 entries, so a single centre index
            // mid = size/2 exists; for example, length 5 gives mid 2.
            if ( this.size != factorsY.GetLength(0) || this.size < 3 || this.size > 101 || (this.size % 2)==0)
            {
                throw new System.ArgumentException();
            }
            
            this.factorsX = factorsX;
            this.factorsY = factorsY;

            // Example: {1,2,1} gives divX = 4, so a flat area of equal values keeps its value in
            // the middle band.
            this.divX = 0;
            this.divY = 0;
            for (int i = 0; i < this.size; i++)
            {
                divX += factorsX[i];
                divY += factorsY[i];
            } 
        }

        //画面滤镜函数
        public override Bitmap Apply(Bitmap srcImg)
        {
            // The vertical pass reads the horizontal result, so apart from rounding and clamping
            // between the passes, the two 1D passes act as one 2D kernel with weight
            // factorsY[i]*factorsX[j].
            Bitmap tmp = ApplyX(srcImg);
            if (tmp != null)
            {
                Bitmap result = ApplyY(tmp);
                tmp.Dispose();
                tmp = null;
                return result;
            }
            // Reached only when ApplyX yields null; the caller then gets an unfiltered copy.
            return (Bitmap)srcImg.Clone();
        }

        // 卷积，X方向上的卷积
        public unsafe Bitmap ApplyX(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;

            // 锁定位图作为可用于原始格式写操作
            Bitmap dstImg = MyImage.NewImage(srcImg);
            BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, width, height),
                ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, width, height),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            // These are the padding bytes after each row's pixels. They are skipped at the end of
            // every row so that src and dst start the next row on its first pixel.
            int scanline = srcData.Stride - width * 4;
            // B G R A        
            // A R G B
            int x, y, xx, iOffX;
            // Clamping mid to width/2 keeps mid <= width - mid, so the left, middle and right
            // bands never overlap; for example, width 3 with size 9 gives mid 1.
            int mid = this.size >> 1;  // /2  模糊图像半径
            if (mid > width / 2)
                mid = width / 2;
            int accR, accG, accB, accA, fact, finalx;

            // 根据速度优先和初始化处理速度优先的原则，这里采用Byte指针型来处理，统一使用Byte指针型
            // 不要混着使用，会降低效率的 /////////////////////////////////  
            byte* src = (byte*)(void*)srcData.Scan0;
            byte* dst = (byte*)(void*)dstData.Scan0;

            ///////////////////////////////////////////////////////////////
            // 先进行左部分图像的模糊处理

            for (y = 0; y < height; y++)
            {
                for (x = 0; x < mid; x++)
                {
                    // iOffX + xx equals mid + (xx - x), which is the kernel index for the
                    // neighbour at offset xx - x from the current pixel.
                    iOffX = mid - x;

                    accA = accR = accG = accB = fact = 0;

                    // 设定横向坐标的取值范围
                    finalx = x + mid + 1;
                    if (finalx > width)
                        finalx = width;

                    // 循环处理设定的横向坐标的取值范围内的像素点的颜色取值
                    for (xx = 0; xx < finalx; xx++)
                    {
                        fact += this.factorsX[iOffX + xx];
                        // src points at pixel x, so (xx - x) << 2 is the byte offset of column xx
                        // in the same row; bytes 0..3 are B, G, R and A.
                        byte* ptr = (byte*)&src[(xx - x) << 2];

                        accR += this.factorsX[iOffX + xx] * ptr[2];
                        accG += this.factorsX[iOffX + xx] * ptr[1];
                        accB += this.factorsX[iOffX + xx] * ptr[0];

                        accA += this.factorsX[iOffX + xx] * ptr[3];
                    }

                    // Dividing by the weights actually used renormalises at the border. Example
                    // with {1,2,1}, x = 0, and red values 10 and 20 in columns 0 and 1: the
                    // weights are 2 and 1, fact is 3, and (2*10 + 1*20)/3 = 13 after integer
                    // division.
                    if (fact != 0)
                    {
                        accR /= fact;
                        accG /= fact;
                        accB /= fact;

                        accA /= fact;
                    }

                    // Negative weights can push a sum below 0, and undivided sums can exceed 255,
                    // so each channel is clamped into a byte.
                    dst[2] = (accR > 255) ? (byte)255 : (accR < 0 ? (byte)0 : (byte)accR);
                    dst[1] = (accG > 255) ? (byte)255 : (accG < 0 ? (byte)0 : (byte)accG);
                    dst[0] = (accB > 255) ? (byte)255 : (accB < 0 ? (byte)0 : (byte)accB);

                    dst[3] = (accA > 255) ? (byte)255 : (accA < 0 ? (byte)0 : (byte)accA);

                    src += 4;
                    dst += 4;
                }

                // 先处理小半径矩形范围内的图像内容
                for (x = mid; x < width - mid; x++)
                {
                    iOffX = mid - x;

                    accA = accR = accG = accB = 0;

                    // 精确处理半径范围内的矩形像素信息，并进行计数
                    for (xx = x - mid; xx <= x + mid; xx++)
                    {
                        byte* ptr = (byte*)&src[(xx - x) << 2];

                        accR += this.factorsX[iOffX + xx] * ptr[2];
                        accG += this.factorsX[iOffX + xx] * ptr[1];
                        accB += this.factorsX[iOffX + xx] * ptr[0];

                        accA += this.factorsX[iOffX + xx] * ptr[3];
                    }

                    // 根据计数值取其平均值
                    if (this.divX != 0)
                    {
                        accR /= this.divX;
                        accG /= this.divX;
                        accB /= this.divX;

                        accA /= this.divX;
                    }

                    // 进行设定值的范围取值处理
                    dst[2] = (accR > 255) ? (byte)255 : (accR < 0 ? (byte)0 : (byte)accR);
                    dst[1] = (accG > 255) ? (byte)255 : (accG < 0 ? (byte)0 : (byte)accG);
                    dst[0] = (accB > 255) ? (byte)255 : (accB < 0 ? (byte)0 : (byte)accB);

                    dst[3] = (accA > 255) ? (byte)255 : (accA < 0 ? (byte)0 : (byte)accA);

                    src += 4;
                    dst += 4;
                }

                // The right band mirrors the left one: the window starts at max(x - mid, 0) and
                // stops at the last column, and fact again sums only the weights used.
                for (x = width - mid; x < width; x++)
                {
                    iOffX = mid - x;

                    accA = accR = accG = accB = 0;
                    fact = 0;

                    xx = x - mid;
                    if (xx < 0)
                        xx = 0;

                    // 设定横向坐标的取值范围
                    for (; xx < width; xx++)
                    {
                        fact += this.factorsX[iOffX + xx];
                        byte* ptr = (byte*)&src[(xx - x) << 2];

                        accR += this.factorsX[iOffX + xx] * ptr[2];
                        accG += this.factorsX[iOffX + xx] * ptr[1];
                        accB += this.factorsX[iOffX + xx] * ptr[0];

                        accA += this.factorsX[iOffX + xx] * ptr[3];
                    }

                    if (fact != 0)
                    {
                        accR /= fact;
                        accG /= fact;
                        accB /= fact;

                        accA /= fact;
                    }

                    dst[2] = (accR > 255) ? (byte)255 : (accR < 0 ? (byte)0 : (byte)accR);
                    dst[1] = (accG > 255) ? (byte)255 : (accG < 0 ? (byte)0 : (byte)accG);
                    dst[0] = (accB > 255) ? (byte)255 : (accB < 0 ? (byte)0 : (byte)accB);

                    dst[3] = (accA > 255) ? (byte)255 : (accA < 0 ? (byte)0 : (byte)accA);

                    src += 4;
                    dst += 4;
                }

                // Skips the row padding so that both pointers reach the first pixel of the next
                // row.
                src += scanline;
                dst += scanline;
            }

            // 解锁dstImg到内存
            dstImg.UnlockBits(dstData);
            srcImg.UnlockBits(srcData);
            return dstImg;
        }

        // 卷积，y方向上的卷积
        public unsafe Bitmap ApplyY(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;

            Bitmap dstImg = MyImage.NewImage(srcImg);
            BitmapData dstData = dstImg.LockBits(new Rectangle(0, 0, width, height),
                ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            // 锁定位图作为可用于Y原始格式写操作
            BitmapData srcData = srcImg.LockBits(new Rectangle(0, 0, width, height),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);


            // Vertical neighbours are one stride apart, so neighbour offsets use the full stride,
            // while scanline still moves the pointers from the end of one row to the start of the
            // next.
            int stride = srcData.Stride; // y方向需要stride计数
            int scanline = stride - width * 4; ;

            int x, y, yy, iOffY;
            int mid = this.size >> 1;  // /2  模糊图像半径
            // Clamped to height/2 for the same reason as in ApplyX: the top, middle and bottom
            // bands then cover every row exactly once.
            if (mid > height / 2)
                mid = height / 2;
            int accR, accG, accB, accA, fact, finaly;

            // 根据速度优先和初始化处理速度优先的原则，这里采用Byte指针型来处理，统一使用Byte指针型
            // 不要混着使用，会降低效率的 /////////////////////////////////          
            byte* src = (byte*)(void*)srcData.Scan0;
            byte* dst = (byte*)(void*)dstData.Scan0;

            ///////////////////////////////////////////////////////////////
            // 先进行上部分图像的模糊处理

            for (y = 0; y < mid; y++)
            {
                for (x = 0; x < width; x++)
                {
                    iOffY = mid - y;

                    accA = accR = accG = accB = fact = 0;

                    // 设定纵向坐标的取值范围
                    finaly = y + mid + 1;
                    if (finaly > height)
                        finaly = height;

                    // 循环处理设定的纵向坐标的取值范围内的像素点的颜色取值
                    for (yy = 0; yy < finaly; yy++)
                    {
                        fact += this.factorsY[iOffY + yy];
                        // (yy - y) * stride reaches the same column in row yy; the offset is
                        // negative for rows above the current one.
                        byte* ptr = (byte*)&src[(yy - y) * stride];
                        accR += this.factorsY[iOffY + yy] * ptr[2];
                        accG += this.factorsY[iOffY + yy] * ptr[1];
                        accB += this.factorsY[iOffY + yy] * ptr[0];

                        accA += this.factorsY[iOffY + yy] * ptr[3];
                    }

                    if (fact != 0)
                    {
                        accR /= fact;
                        accG /= fact;
                        accB /= fact;

                        accA /= fact;
                    }

                    dst[2] = (accR > 255) ? (byte)255 : (accR < 0 ? (byte)0 : (byte)accR);
                    dst[1] = (accG > 255) ? (byte)255 : (accG < 0 ? (byte)0 : (byte)accG);
                    dst[0] = (accB > 255) ? (byte)255 : (accB < 0 ? (byte)0 : (byte)accB);

                    dst[3] = (accA > 255) ? (byte)255 : (accA < 0 ? (byte)0 : (byte)accA);

                    src += 4;
                    dst += 4;
                }

                src += scanline;
                dst += scanline;
            }

            // 先处理小半径矩形范围内的图像内容
            for (y = mid; y < height - mid; y++)
            {
                for (x = 0; x < width; x++)
                {
                    iOffY = mid - y;

                    accA = accR = accG = accB = 0;

                    // 精确处理半径范围内的矩形像素信息，并进行计数
                    for (yy = y - mid; yy <= y + mid; yy++)
                    {
                        byte* ptr = (byte*)&src[(yy - y) * stride];

                        accR += this.factorsY[iOffY + yy] * ptr[2];
                        accG += this.factorsY[iOffY + yy] * ptr[1];
                        accB += this.factorsY[iOffY + yy] * ptr[0];

                        accA += this.factorsY[iOffY + yy] * ptr[3];
                    }

                    // 根据计数值取其平均值
                    if (this.divY != 0)
                    {
                        accR /= this.divY;
                        accG /= this.divY;
                        accB /= this.divY;

                        accA /= this.divY;
                    }

                    // 进行设定值的范围取值处理
                    dst[2] = (accR > 255) ? (byte)255 : (accR < 0 ? (byte)0 : (byte)accR);
                    dst[1] = (accG > 255) ? (byte)255 : (accG < 0 ? (byte)0 : (byte)accG);
                    dst[0] = (accB > 255) ? (byte)255 : (accB < 0 ? (byte)0 : (byte)accB);

                    dst[3] = (accA > 255) ? (byte)255 : (accA < 0 ? (byte)0 : (byte)accA);

                    src += 4;
                    dst += 4;
                }

                src += scanline;
                dst += scanline;
            }

            // The bottom band's window runs from max(y - mid, 0) to the last row and is
            // renormalised by fact.
            for (y = height - mid; y < height; y++)
            {
                for (x = 0; x < width; x++)
                {
                    iOffY = mid - y;

                    accA = accR = accG = accB = 0;
                    fact = 0;

                    yy = y - mid;
                    if (yy < 0)
                        yy = 0;

                    // 设定纵向坐标的取值范围
                    for (; yy < height; yy++)
                    {
                        fact += this.factorsY[iOffY + yy];
                        byte* ptr = (byte*)&src[(yy - y) * stride];

                        accR += this.factorsY[iOffY + yy] * ptr[2];
                        accG += this.factorsY[iOffY + yy] * ptr[1];
                        accB += this.factorsY[iOffY + yy] * ptr[0];

                        accA += this.factorsY[iOffY + yy] * ptr[3];
                    }


                    if (fact != 0)
                    {
                        accR /= fact;
                        accG /= fact;
                        accB /= fact;

                        accA /= fact;
                    }

                    dst[2] = (accR > 255) ? (byte)255 : (accR < 0 ? (byte)0 : (byte)accR);
                    dst[1] = (accG > 255) ? (byte)255 : (accG < 0 ? (byte)0 : (byte)accG);
                    dst[0] = (accB > 255) ? (byte)255 : (accB < 0 ? (byte)0 : (byte)accB);

                    dst[3] = (accA > 255) ? (byte)255 : (accA < 0 ? (byte)0 : (byte)accA);

                    src += 4;
                    dst += 4;
                }


                src += scanline;
                dst += scanline;
            }

            // 解锁dstImg到内存
            dstImg.UnlockBits(dstData);
            srcImg.UnlockBits(srcData);
            return dstImg;

        }

    }
}
