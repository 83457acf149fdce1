/*
 * Implements a Paint.NET effect that turns the selection into black and white using Otsu's method.
 * On the first render call, getOtsuThreshold builds a normalized luminance histogram over the
 * whole selection. It then picks the gray level that maximizes between-class variance and keeps it
 * in the threshold field. Every rectangle passed to OnRender is painted pixel by pixel, black or
 * white, by comparing each pixel's luminance with that stored threshold, keeping the source alpha.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.Rendering;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace OtsuEffect
{
    // Class to provide plugin support info
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get { return ((System.Reflection.AssemblyCopyrightAttribute)GetType().Assembly.
                GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false)[0]).Copyright; }
        }

        public string Copyright
        {
            get { return ((System.Reflection.AssemblyDescriptionAttribute)GetType().Assembly.
                GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false)[0]).Description; }
        }

        public string DisplayName
        {
            get { return ((System.Reflection.AssemblyProductAttribute)GetType().Assembly.
                GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false)[0]).Product; }
        }
        public Version Version
        {
            get { return GetType().Assembly.GetName().Version; }
        }

        public Uri WebsiteUri
        {
            get { return new Uri("http://forums.getpaint.net/index.php?/topic/110070-otsus-method/"); }
        }
    }

    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Otsu Threshold")]

    public class OtsuEffectPlugin : PropertyBasedEffect
    {
        private static readonly int NB_LEVEL_GRAY = 256;

        /// <summary>
        /// Gray level splitting dark from light; Render sets it once and reuses it for all later
        /// rectangles.
        /// </summary>
        private int threshold;

        public static string StaticName
        {
            get
            {
                return "Otsu Threshold";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                return null;
            }
        }

        public static string SubmenuName
        {
            get
            {
                return SubmenuNames.Stylize;
            }
        }

        public OtsuEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.None)
        {
        }

        /// <summary>
        /// The collection is empty, so the effect has no user settings.
        /// </summary>
        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();

            return new PropertyCollection(props);
        }

        /// <summary>
        /// Guards the one-time threshold computation in Render.
        /// </summary>
        private bool isFirst = true;

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            if (length == 0)
            {
                return;
            }
            
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(this.DstArgs.Surface, this.SrcArgs.Surface, rois[i]);
            }
        }

        /// <summary>
        /// Weighted sum truncated to a byte: R=100, G=200, B=50 gives 21.26 + 143.04 + 3.61 =
        /// 167.91, returned as 167.
        /// </summary>
        private byte getGrayscaleValue(ColorBgra pixel)
        {
            // perceptual relative luminance weightening
            return (byte)(0.2126 * pixel.R + 0.7152 * pixel.G + 0.0722 * pixel.B);
        }

        private int getOtsuThreshold(Surface src)
        {
            int operation = 0;
            double count = 0;
            double[] histogram = new double[NB_LEVEL_GRAY];

            // The histogram covers the whole selection, not just one render rectangle, so every
            // rectangle uses the same threshold.
            Rectangle[] scans = this.EnvironmentParameters.GetSelection(src.Bounds).GetRegionScansInt();
            
            foreach (Rectangle rect in scans)
            {
                count += rect.Width * rect.Height;
                for (int y = rect.Top; y < rect.Bottom; ++y)
                {
                    for (int x = rect.Left; x < rect.Right; ++x)
                    {
                        // Fully transparent pixels are dropped from count and skipped, so the
                        // normalized histogram sums to 1 over the rest; if all are transparent,
                        // count is 0 and each bin becomes NaN.
                        if (src[x, y].A == 0)
                        {
                            count--;
                        }
                        else
                        {
                            histogram[getGrayscaleValue(src[x, y])]++;
                        }
                    }
                }
            }

            for (int i = 0; i < NB_LEVEL_GRAY; ++i)
            {
                histogram[i] /= count;
            }

            double between = 0;

            // Class 0 holds levels below j and class 1 holds j and up, matching the < test in
            // Render. When either class is empty its mean is 0/0, a NaN, so tmp is NaN and the
            // comparison below is false; j = 0 is never chosen that way.
            for (int j = 0; j < NB_LEVEL_GRAY; ++j)
            {
                double w0 = 0;
                double w1 = 0;
                double mean0 = 0;
                double mean1 = 0;

                for (int k = 0; k < j; ++k)
                {
                    w0 += histogram[k];
                    mean0 += k * histogram[k];
                }

                mean0 /= w0;
                w1 = 1 - w0;

                for (int k = j; k < NB_LEVEL_GRAY; ++k)
                {
                    mean1 += k * histogram[k];
                }

                mean1 /= w1;

                double tmp = w0 * w1 * (mean0 - mean1) * (mean0 - mean1);

                // Strict < keeps the first maximum: with half the pixels at 0 and half at 255,
                // every j from 1 to 255 gives 0.25 * 255² = 16256.25, so 1 is returned.
                if (between < tmp)
                {
                    operation = j;
                    between = tmp;
                }
            }

            return operation;
        }

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // The first call computes the threshold before any pixel is written.
            if (isFirst)
            {
                threshold = getOtsuThreshold(src);
                isFirst = false;
            }

            ColorBgra pixel;

            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                // Checked once per row, so a cancel leaves the remaining rows of this rectangle
                // unwritten.
                if (IsCancelRequested)
                {
                    return;
                }

                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    pixel = src[x, y];

                    if(getGrayscaleValue(pixel) < threshold)
                    {
                        // The assignment's value, 0 here and 255 below, is copied into R and G,
                        // giving pure black or white while A stays as in the source.
                        byte grayscale = (byte)(pixel.B = 000);
                        pixel.R = pixel.G = grayscale;
                    }
                    else
                    {
                        byte grayscale = (byte)(pixel.B = 255);
                        pixel.R = pixel.G = grayscale;
                    }

                    dst[x, y] = pixel;
                }
            }
        }
    }
}
