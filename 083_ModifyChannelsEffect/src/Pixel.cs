/*
 * Mutable working state for one pixel while modifications run: current channels as ints that may
 * leave the byte range, two double scratch channels starting at zero, and readonly copies of the
 * original bytes. The copy constructor duplicates every field; ToColorBgra passes blue, green, red
 * and alpha to ColorBgra.FromBgraClamped to build the output.
 */
using PaintDotNet;

namespace ModifyChannelsEffect
{
    public class Pixel
    {
        public int Red;
        public int Green;
        public int Blue;
        public int Alpha;
        public double Temp1;
        public double Temp2;

        /// <summary>
        /// Set once at construction, so any modification can read the pixel's original color.
        /// </summary>
        public readonly byte SourceRed;
        public readonly byte SourceGreen;
        public readonly byte SourceBlue;
        public readonly byte SourceAlpha;

        public Pixel(ColorBgra c)
        {
            this.Red = c.R;
            this.Green = c.G;
            this.Blue = c.B;
            this.Alpha = c.A;
            this.Temp1 = 0;
            this.Temp2 = 0;
            this.SourceRed = c.R;
            this.SourceGreen = c.G;
            this.SourceBlue = c.B;
            this.SourceAlpha = c.A;
        }

        public Pixel(Pixel copyMe)
        {
            this.Red = copyMe.Red;
            this.Green = copyMe.Green;
            this.Blue = copyMe.Blue;
            this.Alpha = copyMe.Alpha;
            this.Temp1 = copyMe.Temp1;
            this.Temp2 = copyMe.Temp2;
            this.SourceRed = copyMe.SourceRed;
            this.SourceGreen = copyMe.SourceGreen;
            this.SourceBlue = copyMe.SourceBlue;
            this.SourceAlpha = copyMe.SourceAlpha;
        }

        public ColorBgra ToColorBgra()
        {
            return ColorBgra.FromBgraClamped(this.Blue, this.Green, this.Red, this.Alpha);
        }
    }
}
