/*
 * Builds a drop-shadow version of an image on a larger canvas. A copy of the source is recoloured
 * into a shadow and drawn onto the canvas at an offset, then the canvas is blurred by the owned
 * GaussianBlur. The source is drawn on top at the opposite offset, and part of the margins is
 * cropped away. X, Y, Radius, Transparent and Color1 drive Apply and are round-tripped as text by
 * Save and Open, which Clone uses to copy the settings.
 */
using System;
using System.Drawing;

namespace Velnefen
{
    /// <summary>
    /// 产生投影效果类。使用GaussianBlur提供的Gauss滤波效果。
    /// </summary>
    public class DropShadow : Filter
    {
        /// <summary>
        /// Owned instance, reused by every Apply call and released in Dispose.
        /// </summary>
        GaussianBlur gaussianBlur = new GaussianBlur();

        public DropShadow()
        {
            this.Init();
        }

        /// <summary>
        /// Shadow offset in pixels; Apply shifts the shadow by half of each value and the source by
        /// minus half, so the two end up about X and Y apart.
        /// </summary>
        int x;

        public int X
        {
            get { return x; }
            set { x = value; }
        }
        int y;

        public int Y
        {
            get { return y; }
            set { y = value; }
        }
        int radius;

        /// <summary>
        /// 模糊半径。默认模糊半径为60
        /// </summary>
        public int Radius
        {
            get { return radius; }
            set { radius = value; }
        }
        bool transparent;

        public bool Transparent
        {
            get { return transparent; }
            set { transparent = value; }
        }
        public override void Init()
        {
            this.effectType = EffectType.DropShadow;
            X = 5;
            Y = 5;
            Radius = 60;
            Transparent = true;
            this.Color1 = Color.White;
        }
        /// <summary>
        /// The new instance gets its own GaussianBlur; only the settings are copied, through their
        /// text form.
        /// </summary>
        public override IFilter Clone()
        {
            DropShadow data = new DropShadow();
            string str = this.Save();
            data.Open(str);
            return data;
        }

        public override void Dispose()
        {
            if (gaussianBlur != null)
            {
                gaussianBlur.Dispose();
                gaussianBlur = null;
            }
        }

        public override void Open(string file)
        {
            // Fields are read in the order Save writes them: X, Y, Radius, Transparent, then
            // Color1; if there are fewer pieces, the indexing throws.
            string[] str = FilterIO.Split(file);
            int i = 0;
            X = int.Parse(str[i++]);
            Y = int.Parse(str[i++]);
            Radius = int.Parse(str[i++]);
            Transparent = bool.Parse(str[i++]);
            Color1 = FilterIO.StringToColor(str[i++]);
        }

        public override string Save()
        {
            FilterIO fio = new FilterIO();
            string str = fio.SaveInt3Bool1(X, Y, Radius, Transparent)
                + fio.SEPERATOR + fio.SaveColor1(this.Color1);
            return str;
        }
        /// <summary>
        /// 得到滤镜参数的数目
        /// </summary>
        /// <returns>滤镜参数的数目</returns>
        public override int GetParamCount()
        {
            return 20;
        }

        /// <summary>
        /// 设置一个预定义参数到滤镜内部
        /// </summary>
        /// <param name="index">参数索引值</param>
        public override void SetParam(int index)
        {
            // Presets 0..19 map to radii 5..100 in steps of 5.
            this.Radius = 5 + 5 * index;
        }
        /// <summary>
        /// 得到滤镜参数名称
        /// </summary>
        /// <returns>滤镜参数名称</returns>
        public override string GetParamName(int language, int index)
        {
            // Naming a preset also sets Radius on this instance.
            SetParam(index);
            return LP.Text(language, LanguageItem.Blur) + " = " + this.Radius.ToString();
        }

        public override unsafe Bitmap Apply(Bitmap srcImg)
        {
            int width = srcImg.Width;
            int height = srcImg.Height;

            // The margins grow with the offset and the blur radius. Example with X = Y = 5 and
            // Radius = 60: addWidth is 125 and offsetX is 62, so the shadow is drawn at 62 + 2 =
            // 64 and the source at 62 - 2 = 60.
            int addWidth = Math.Abs(x) + 2 * radius;
            int addHeight = Math.Abs(y) + 2 * radius;
            int offsetX = addWidth / 2;
            int offsetY = addHeight / 2;

            Bitmap bm;
            if (transparent)
            {
                bm = MyImage.NewImage(srcImg, width + addWidth, height + addHeight);
            }
            else
            {
                bm = MyImage.NewImage(srcImg, width + addWidth, height + addHeight, color1);
            }
            Bitmap bmShadow = (Bitmap)((Bitmap)srcImg).Clone();

            //对转移过来的图像进行阴影
            System.Drawing.Imaging.BitmapData bmDataShadow = bmShadow.LockBits(new Rectangle(0, 0, width, height),
            System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            int strideShadow = bmDataShadow.Stride;
            int scanShadow = strideShadow - width * 4;
            // Used only in opaque mode; for example, White gives 255 * 0.2509804, which truncates
            // to 64 per channel.
            float globalFactor = 0.2509804f;
            byte* ptrShadow = (byte*)bmDataShadow.Scan0.ToPointer();
            //如果图片尺寸是1024X768，那么下面的双重循环将执行786432次，如果在循环内再嵌套循环，不可估计，后果很严重
            //所以这个地方适合用指针操作像素，

            //先进行整体变暗，颜色转换为对应的阴影颜色
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // In transparent mode the shadow is black, keeps the source's shape and has
                    // its alpha capped at 192; otherwise alpha is kept and only the colour
                    // changes.
                    if (transparent)
                    {
                        ptrShadow[3] = (byte)Math.Min(ptrShadow[3], (byte)192);
                        ptrShadow[2] = 0;
                        ptrShadow[1] = 0;
                        ptrShadow[0] = 0;
                    }
                    else
                    {
                        ptrShadow[2] = (byte)(color1.R * globalFactor);
                        ptrShadow[1] = (byte)(color1.G * globalFactor);
                        ptrShadow[0] = (byte)(color1.B * globalFactor);
                    }
                    ptrShadow += 4;
                }
                ptrShadow += scanShadow;
            }
            bmShadow.UnlockBits(bmDataShadow);

            //将bmShadow中的图像绘制到bm对应的位置，这个位置根据x,y偏移过来
            Graphics g = Graphics.FromImage(bm);
            g.DrawImage(bmShadow, offsetX + x / 2, offsetY + y / 2, width, height);
            g.Dispose();
            Util.DisposeImage(ref bmShadow);

            //对图像进行模糊处理，采用高斯模糊方法
            gaussianBlur.Radius = Radius;
            // The blur runs on the whole canvas so the shadow spreads into the margins; it returns
            // a new bitmap, which is why bm is released next.
            Bitmap ret = gaussianBlur.Apply(bm);

            bm.Dispose();
            bm = null;

            //将原图片覆盖到模糊后的图片上
            Graphics gBlur = Graphics.FromImage(ret);
            // The source is drawn at full size and unscaled over the blurred shadow, so it stays
            // sharp.
            gBlur.DrawImage(srcImg, 
                new Rectangle(offsetX - x / 2, offsetY - y / 2, width, height),0,0,width,height,GraphicsUnit.Pixel);

            gBlur.Dispose();

            //接着裁切图片，让有内容的部分去掉空白
            try
            {
                // Trims 3*radius/4 from each side; with Radius 60 that is 45 per side, leaving
                // width + 125 - 90 = width + 35.
                Bitmap returnedBitmap = ret.Clone(new Rectangle(3 * radius / 4, 3 * radius / 4, ret.Width - 3 * radius / 2, ret.Height -
                    3 * radius / 2), ret.PixelFormat);
                Util.DisposeImage(ref ret);
                return returnedBitmap;
            }
            catch (Exception e)
            {
                // If cropping throws, the error is shown and the uncropped canvas is returned.
                MyMessageBox.ErrorBoxDev(e);
            }
            return ret;

        }

    }
}
