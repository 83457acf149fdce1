namespace ZoomBlurDeluxe
{
    using PaintDotNet;
    using PaintDotNet.Effects;
    using System.Drawing;

    // ZoomBlurDeluxeEffect is the actual effect object.  It tells
    // us the name of Effect, what Icon to use for it, what
    // sub-menu it should be placed on (and other information),
    // et cetera
    public class ZoomBlurDeluxeEffect : PaintDotNet.Effects.Effect
    {
        // The effect's display name, passed to the base constructor
        public static string StaticName
        {
            get
            {
                return "Zoom Blur Deluxe";
            }
        }

        // Tells the constructor what icon image to use
        public static Bitmap StaticIcon
        {
            get
            {
                return new Bitmap(typeof(ZoomBlurDeluxeEffect), "ZoomBlurEffectIcon.png");
            }
        }

        // Default constructor
        // We also define here what sub-menu the Effect should show up as.
        public ZoomBlurDeluxeEffect() :
            base(StaticName, StaticIcon, SubmenuNames.Blurs, EffectFlags.Configurable)
        {
        }

        #region CreateConfigDialog
        // Calling the default constructor is all that we need to do
        public override EffectConfigDialog CreateConfigDialog()
        {
            return new ZoomBlurDeluxeConfigDialog();
        }
        #endregion

        // Render is the function that does all the grunt work.
        // dstArgs stores info about the drawing surface, while srcArgs is the source image.
        // rois an array of rectangles.  Due to tiling, there can be rectangles that aren't whole pictures.
        // Start index is the first region to be rendered.
        // Length is the amount of regions (plural of region) to be rendered.
        public unsafe override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
            // Get our config token so we can access its values.
            ZoomBlurDeluxeConfigToken token = parameters as ZoomBlurDeluxeConfigToken;

            // parameters must be a ZoomBlurDeluxeConfigToken; any other type leaves token null.
            Surface dstSurface = dstArgs.Surface;
            Surface srcSurface = srcArgs.Surface;

            long width = dstSurface.Width;
            long height = dstSurface.Height;

            // The centre is in fixed point with 8 fraction bits, truncated to a whole pixel first.
            // Width 800 and CenterX 0.5 give 400 << 8 = 102400.
            long cx = ((int)(width * token.CenterX)) << 8;
            long cy = ((int)(height * token.CenterY)) << 8;

            long sx, sy;

            int a, r, g, b;
            long bitshift;
            long amount;


            // These fallback values keep numIter equal to 2 to the power numBitshift, as every
            // case below does. The averaging shifts after the sample loop rely on that.
            byte numBitshift = 2; // Number of bits to shift the ARGB values to avoid overflow
            byte zp8 = 8; // Precision. default 256
            byte numIter = 4; // Iterations. default 2^2 = 4

            BlurQuality quality = token.Quality;
            switch (quality)
            {
                case BlurQuality.Low:
                    numBitshift = 3;
                    numIter = 8;
                    break;
                case BlurQuality.Medium:
                    numBitshift = 5;
                    numIter = 32;
                    break;
                case BlurQuality.High:
                    numBitshift = 6;
                    numIter = 64;
                    break;
            }

            // Each step is Amount * distance / 2^zp8, so numIter steps span Amount / 256 of the
            // way to the centre at every quality. Low, Amount 20, 100 px from centre: 20 * 25600
            // >> 11 = 250, just under one pixel per step.
            zp8 += numBitshift;

            for (int y = startIndex; y < (startIndex + length); y++)
            {

                Rectangle lazyRect = rois[y];

                for (int y0 = lazyRect.Top; y0 < lazyRect.Bottom; y0++)
                {
                    sy = y0 << 8;
                    // This is the per-sample y step; bitshift below is the x step. It depends only
                    // on the row, so it is computed once per row.
                    amount = (token.Amount * (cy - sy)) >> zp8;

                    // Only pixels within a row are adjacent in memory, so the pointer is fetched
                    // per row and advanced per pixel.
                    ColorBgra* dstPtr = dstSurface.GetPointAddressUnchecked(lazyRect.Left, y0);
                    for (int x0 = lazyRect.Left; x0 < lazyRect.Right; x0++)
                    {

                        sx = x0 << 8;
                        bitshift = (token.Amount * (cx - sx)) >> zp8;

                        long tempX = sx;
                        long tempY = sy;
                        a = b = g = r = 0;
                        long px, py;

                        for (int j = 0; j < numIter; j++)
                        {

                            px = tempX >> 8;
                            py = tempY >> 8;

                            // Clamp each sample to the nearest edge pixel so GetPointAddress
                            // always gets a point on the surface.
                            if (px < 0)
                                px = 0;
                            if (py < 0)
                                py = 0;
                            if (px >= srcSurface.Width)
                                px = srcSurface.Width - 1;
                            if (py >= srcSurface.Height)
                                py = srcSurface.Height - 1;

                            unsafe
                            {
                                ColorBgra*
                                px0 = srcSurface.GetPointAddress((int)px, (int)py);
                                // Colours are weighted by alpha, so transparent samples add
                                // nothing to the colour sums. The largest sum, 255 * 255 * 64,
                                // fits an int.
                                r += px0->R * px0->A;
                                g += px0->G * px0->A;
                                b += px0->B * px0->A;
                                a += px0->A;
                            }

                            tempX += bitshift;
                            tempY += amount;

                        }

                        // Colour becomes sum(channel * alpha) / sum(alpha) and alpha the plain mean.
                        // Both stay at most 255, so the byte casts don't wrap.
                        if (a > 0)
                        {
                            r /= a;
                            g /= a;
                            b /= a;
                        }
                        a >>= numBitshift;

                        *dstPtr = ColorBgra.FromBgra((byte)b, (byte)g, (byte)r, (byte)a);

                        ++dstPtr;
                    }
                }
            }
        }
    }
}
