/*
 * Implements a Paint.NET distort effect that does all its pixel work in OnSetRenderInfo rather
 * than Render, driven by one-shot flags and two drag points carried in the config token. Two
 * bitmaps in the system temp folder hold state across calls: TRFWO.bmp keeps the image captured on
 * the first call, and TRFW.bmp is the working buffer that each warp samples from. A reset copies
 * TRFWO back into the destination and the working buffer, a save writes the destination into the
 * working buffer, and a warp pulls pixels along the drag line, fading with distance from it. The
 * flags are handled in that order, so a single call can reset, save and then warp.
 */
using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using PaintDotNet;
using PaintDotNet.Effects;

namespace JalleLin
{
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "FreeWarp")]
    public class EffectPlugin : Effect
    {
        /// <summary>
        /// Drag end and drag start as fractions (0 to 1) of the dialog's preview width and height;
        /// warper scales them to image pixels.
        /// </summary>
        Pair<double, double>    warppoint = Pair.Create(0.0, 0.0);
        Pair<double, double> prewarppoint = Pair.Create(0.0, 0.0);
        /// <summary>
        /// Lower bound, in image pixels, for the distance over which the warp fades out; a drag
        /// longer than this raises the distance to the drag length.
        /// </summary>
        double minwarpsize = 50.0;
        bool dosave; bool dowarp;
        bool cancelled;
        /// <summary>
        /// True until the first OnSetRenderInfo call on this instance, which snapshots the
        /// destination into both temp bitmaps.
        /// </summary>
        bool flush = true;
        
        
        public static string StaticName
        {
            get { return "FreeWarp"; }
        }        
        
        public static Bitmap StaticImage
        {
            get { return JalleLin.Properties.Resources.Icon; }
        }

        public static string StaticSubMenuName
        {
            get { return PaintDotNet.Effects.SubmenuNames.Distort; }
        }
        
        /// <summary>
        /// EffectFlags.Configurable makes the host open the dialog from CreateConfigDialog before
        /// rendering.
        /// </summary>
        public EffectPlugin()
            : base(StaticName, StaticImage, StaticSubMenuName, EffectFlags.Configurable)
        {
        }

        public override EffectConfigDialog CreateConfigDialog()
        {
            return new EffectPluginConfigDialog();
        }

        protected override void OnSetRenderInfo(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            EffectPluginConfigToken config = (EffectPluginConfigToken)parameters;
            // Only pixels inside the selection are changed by warper, but the rectangle passed on
            // is the full source bounds, not the selection's bounds.
            PdnRegion selectionRegion = this.EnvironmentParameters.GetSelection(srcArgs.Bounds);            
            Rectangle selectionBounds = srcArgs.Bounds;
            warppoint = config.Warp;
            prewarppoint = config.PreWarp;
            minwarpsize = config.MinWarp;
            dosave = config.Save;            
            dowarp = config.LMouse;
            cancelled = config.CancelUI;
            string tempPath = Path.GetTempPath();
            
            // First pass - Save the orig image to temp
            //             Save a copy for reset               
            if (flush)
            {
                // Cleared first so later calls never overwrite the snapshot of the unwarped image.
                flush = false;                
                Bitmap tempbitmap0 = new RenderArgs(dstArgs.Surface).Bitmap;
                tempbitmap0.Save(tempPath + "TRFWO.bmp");
                tempbitmap0.Save(tempPath + "TRFW.bmp");  
                tempbitmap0.Dispose();
            }

            // Cancelling Warp - Copy orig image over               
            if (cancelled)
            {
                cancelled = false;               
                Bitmap tempbitmapO = new Bitmap(tempPath + "TRFWO.bmp");
                dstArgs.Surface.CopyFromGdipBitmap(tempbitmapO, true);
                // Rewriting the working buffer means the next warp starts from the original rather
                // than from earlier warps.
                tempbitmapO.Save(tempPath + "TRFW.bmp");   //reset the working buffer
                tempbitmapO.Dispose();                 
            }
            
            // Saving before warping makes the current result the base for later warps; without a
            // save, each new drag warps the last saved buffer again.
            if (dosave)
            {
                // Save current buffer to working bitmap
                dosave = false;               
                Bitmap buffer = new RenderArgs(dstArgs.Surface).Bitmap;
                buffer.Save(tempPath + "TRFW.bmp");
                buffer.Dispose();               
            }

            if (dowarp)
            {                
                warper(dstArgs.Surface, srcArgs.Surface, selectionBounds, selectionRegion);               
            }
 
            base.OnSetRenderInfo(parameters, dstArgs, srcArgs);
        }

        /// <summary>
        /// Empty because every pixel is written during OnSetRenderInfo; the host's calls per region
        /// change nothing.
        /// </summary>
        public override void Render(EffectConfigToken parameters, RenderArgs dstArgs, RenderArgs srcArgs, Rectangle[] rois, int startIndex, int length)
        {
        }

        protected override void OnDispose(bool disposing)
        {       
        }

        // distance from a point to a line segment
        private float distance(PointF A, PointF B, PointF pt)
        {
            float val1 = B.X - A.X;
            float val2 = B.Y - A.Y;
            float mag2 = val1 * val1 + val2 * val2;

            // Projection parameter of pt along A to B, clamped to [0,1] so points beyond either
            // end measure to the nearer endpoint. If A equals B, mag2 is 0 and the result is NaN.
            float mag = ((pt.X - A.X) * val1 + (pt.Y - A.Y) * val2) / mag2;
            if (mag > 1.0f) mag = 1.0f;
            if (mag < 0.0f) mag = 0.0f;
            float pntx = A.X + mag * val1;
            float pnty = A.Y + mag * val2;
            double dx = pntx - pt.X;
            double dy = pnty - pt.Y;
            // Example: A=(0,0), B=(10,0), pt=(15,3) gives mag 1.5, clamped to 1, nearest point
            // (10,0), distance sqrt(34), about 5.83.
            return (float)System.Math.Sqrt(dx * dx + dy * dy);
        }
         
        // Core worker..............................................
        
        private void warper(Surface dst, Surface src, Rectangle rect, PdnRegion selreg)
        {           
            PointF pretile;
            pretile = new PointF();
            PointF posttile;
            posttile = new PointF();
            string tempPath = Path.GetTempPath();
            
            // Samples come from the working buffer copied into a clone of the source, so warps
            // that were saved accumulate across drags.
            Surface srcT = src.Clone();
            Bitmap tempbitmap = new Bitmap(tempPath + "TRFW.bmp");
            srcT.CopyFromGdipBitmap(tempbitmap, true);
            tempbitmap.Dispose();       
            ColorBgra sample;
           
            float radx, rady;
            double sweepout;
            // Starts at the minimum size and is raised to the drag length on the first selected
            // pixel, so it ends up as max(minwarpsize, drag length).
            float radlength = (float)minwarpsize;

            // Fractions become pixel positions plus one; for example 0.4 of a 100-pixel-wide image
            // gives x=41.
            pretile = new PointF((float)((rect.Right - rect.Left) * prewarppoint.First + 1), (float)((rect.Bottom - rect.Top) * prewarppoint.Second + 1));            
            posttile = new PointF((float)((rect.Right - rect.Left) * warppoint.First + 1), (float)((rect.Bottom - rect.Top) * warppoint.Second + 1));            

            for (float y = rect.Top; y < rect.Bottom; y++) 
            {
                for (float x = rect.Left; x < rect.Right; x++) 
                {
                    if (selreg.IsVisible(x, y))
                    {
                        float d = distance(posttile, pretile, new PointF((float)x, (float)y));                           
                        float radians = (float)Math.Sqrt((posttile.X - pretile.X) * (posttile.X - pretile.X) + (posttile.Y - pretile.Y) * (posttile.Y - pretile.Y));
                        if (radians > radlength) radlength = radians;

                        // Normalized so that 0 means on the drag line and 1 means at or beyond
                        // radlength from it.
                        d /= radlength;                          
                        if (d < 0) d = 0;
                        if (d > 1) d = 1;

                        // Piecewise-linear map on each axis: coordinates below the drag end map
                        // from [0, posttile] onto [0, pretile], and the rest from [posttile,
                        // width] onto [pretile, width]. With width 100, pretile.X 41 and
                        // posttile.X 61, x=30 maps to about 20.2 and x=80 to about 69.7.
                        float xp = ((float)x/(posttile.X));    //go to 0-1
                        float yp = ((float)y/(posttile.Y));     // "         "

                        if (xp < 1)
                        {
                            radx = pretile.X * xp;
                        }
                        else
                        {
                            xp = (x - posttile.X) / (rect.Width - posttile.X);
                            radx = (rect.Width - pretile.X) * xp + pretile.X;                            
                        }
                    
                        if (yp < 1)
                        {
                            rady = pretile.Y * yp;
                        }
                        else
                        {
                            yp = (y - posttile.Y) / (rect.Height - posttile.Y);
                            rady = (rect.Height - pretile.Y) * yp + pretile.Y;
                        }
                                             
                        
                        // After clamping this holds for every real d; a NaN d from a zero-length
                        // drag fails the test and leaves the pixel unwritten.
                        if (d <= 1)    //where warp is
                        {                                                                                  
                            sweepout = d;                                   
                            // Blends the mapped coordinate with the pixel's own: d=0 samples fully
                            // from the mapped point, and d=1 keeps the pixel in place. With x=30,
                            // a mapped value of 20.16 and d=0.5, the sample x is 15 + 10.08 =
                            // 25.08.
                            radx = ((float)sweepout * x) + radx - ((float)sweepout * radx);
                            rady = ((float)sweepout * y) + rady - ((float)sweepout * rady);
                            // Bilinear sampling reads between pixels at the fractional
                            // coordinates, clamping reads that fall outside the surface.
                            sample = srcT.GetBilinearSampleClamped(radx, rady);
                            dst[(int)x, (int)y] = sample;                                
                        }
                    }
                }
            }

            srcT.Dispose();
        }
    
    }

    /// <summary>
    /// Plugin metadata read from the assembly's attributes; each lookup takes element [0], so an
    /// assembly without that attribute throws IndexOutOfRangeException.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return ((AssemblyCompanyAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false)[0]).Company;
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string DisplayName
        {
            get
            { 
                return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                return this.GetType().Assembly.GetName().Version;
            }    
        }

        public System.Uri WebsiteUri
        {
            get
            {
                return new System.Uri("http://www.freewarp.example");
            }
        }
    }
}
