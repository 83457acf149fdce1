/*
 * Fills a layer with a checkerboard of two colors, as a filter whose settings are a square size
 * and the two colors. Init sets the defaults, and Save and Open turn the settings into a string
 * and back. Clone copies through that round trip, and Apply draws the pattern through Draw into a
 * new image of the source's size.
 */
using System;
using System.Drawing;

namespace Velnefen
{
    public sealed class LayerBackGround : Filter
    {
        private int size;
        // レイヤー背景
        public override void Init()
        {
            effectType = EffectType.LayerBackground;
            this.Size = 10;
            this.Color1 = Color.White;
            this.Color2 = Color.FromArgb(192, 192, 192);
        }

        public override IFilter Clone()
        {
            LayerBackGround copy = new LayerBackGround();
            string wk = Save();
            copy.Open(wk);
            return copy;
        }

        public override void Open(string file)
        {
            string[] s = FilterIO.Split(file);
            // int.Parse throws on malformed text. A parsed size of zero or less is ignored by the
            // Size setter, so the previous size stays.
            this.Size = int.Parse(s[0]);
            this.Color1 = FilterIO.StringToColor(s[1]);
            this.Color2 = FilterIO.StringToColor(s[2]);
        }

        public override string Save()
        {
            FilterIO fio = new FilterIO();
            return fio.SaveInt1Color2(Size, Color1, Color2);
        }

        public LayerBackGround()
        {
            Init();
        }

        public LayerBackGround(int sz)
        {
            Init();
            Size = sz;
        }

        public int Size
        {
            get { return size; }
            set
            {
                // Non-positive values are ignored, which keeps the divisions in Draw from dividing
                // by zero.
                if (value > 0)
                    size = value;
            }
        }

        public override void Draw(Graphics g, RectangleF clientRect, System.Drawing.Drawing2D.GraphicsPath layoutGraphicsPath, float rotationAngle)
        {
            try
            {
                Region oldregion = g.Clip;
                Region newregion = new Region(clientRect);
                g.Clip = newregion;

                // The whole clipped area is cleared to color1 first, then color2 squares are
                // painted where column plus row is even.
                g.Clear(color1);
                SolidBrush b = new SolidBrush(color2);
                int m = (int)(clientRect.Width / (size));
                int n = (int)(clientRect.Height / (size));
                // Looping to m and n inclusive covers a partial last square, which the clip trims.
                // For a width of 25 and a size of 10, m is 2, so columns start at 0, 10 and 20 and
                // the last one is cut at 25.
                for (int i = 0; i < m + 1; i++)
                {
                    for (int j = 0; j < n + 1; j++)
                    {
                        if ((i + j) % 2 == 0)
                        {
                            g.FillRectangle(b, clientRect.X + (i * size), clientRect.Y + (j * size), size, size);
                        }
                    }
                }
                b.Dispose();
                b = null;
                g.Clip = oldregion;
                newregion.Dispose();
            }
            catch (Exception e)
            {
                MyMessageBox.ErrorBoxDev(e);
            }
        }

        public override Bitmap Apply(Bitmap srcImg)
        {
            // The source pixels are not read; only its width and height are used.
            Bitmap dstImg = MyImage.NewImage(srcImg, srcImg.Width, srcImg.Height);
            Graphics g = Graphics.FromImage(dstImg);
            Draw(g, new RectangleF(0, 0, dstImg.Width, dstImg.Height), null, 0);
            g.Dispose();
            g = null;
            return dstImg;
        }

    }
}
