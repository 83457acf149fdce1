/*
 * Caches rendered bitmaps in five parallel fixed-size arrays keyed by text, RGB color, font family
 * name and size, so a bitmap can be reused instead of redrawn. Add stores a bitmap only when no
 * entry has the same key, Get returns the first match in insertion order, and Clear hands every
 * stored bitmap to Util.DisposeImage before emptying the cache.
 */
using System.Drawing;

namespace Velnefen
{
    internal class BitmapCache
    {
        private const int MAX = 100;

        private Bitmap[] bmp = new Bitmap[MAX];
        private string[] txt = new string[MAX];
        private string[] fam = new string[MAX];
        private int[] siz = new int[MAX];
        private Color[] col = new Color[MAX];

        public void Clear()
        {
            for (int i = 0; i < count; i++)
            {
                Util.DisposeImage(ref bmp[i]);
            }
            count = 0;
        }

        private int count;

        public void Add(string text, Bitmap bitmap)
        {
            Add(text, Color.Black, "", 0, bitmap);

        }

        public void Add(string text, Color color, string familyName, int size, Bitmap bitmap)
        {
            // Storing stops at MAX - 1, so at most 99 entries are held. When the cache is full,
            // the bitmap is null or the key is a duplicate, the passed bitmap is not stored and
            // stays with the caller.
            if ((count == MAX - 1) || bitmap == null) return;

            bool flag = false;

            for (int i = 0; i < count; i++)
            {
                // Alpha is not compared, so two colors that differ only in transparency count as
                // the same key.
                if ((txt[i] == text)
                    && (col[i].R == color.R) && (col[i].G == color.G) && (col[i].B == color.B)
                    && (fam[i] == familyName) && (siz[i] == size))
                {
                    flag = true;
                    break;
                }
            }

            if (!flag)
            {
                bmp[count] = bitmap;
                txt[count] = text;
                col[count] = color;
                fam[count] = familyName;
                siz[count] = size;
                count++;
            }

        }


        /// <summary>
        /// Matches on text alone, so an entry added with any color, family or size can be returned.
        /// </summary>
        public Bitmap Get(string text)
        {
            for (int i = 0; i < count; i++)
            {
                if ((txt[i] == text) && bmp[i] != null)
                {
                    return bmp[i];
                }
            }
            return null;
        }

        public Bitmap Get(string text, Color color, string familyName, int size)
        {
            for (int i = 0; i < count; i++)
            {
                if ((txt[i] == text) &&
                    (col[i].R == color.R) && (col[i].G == color.G) && (col[i].B == color.B) &&
                    (fam[i] == familyName) && (siz[i] == size)
                    && bmp[i] != null)
                {
                    return bmp[i];
                }
            }
            return null;
        }

        public BitmapCache()      // コンストラクタ
        {
        }
    }

}
