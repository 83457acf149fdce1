/*
 * Implements a Paint.NET distortion effect that drags image content from a chosen From point
 * toward a chosen To point. The property collection defines two point pickers and a size slider,
 * and the config UI places the source image under both pickers. OnSetRenderInfo copies the chosen
 * values into fields, and OnRender then calls Render for each rectangle of interest. Render first
 * copies the source rectangle unchanged. It then resamples only pixels lying within distance d of
 * From or within radius r of To, shifting each one's sample position toward From and then back
 * toward itself.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.PropertySystem;
using PaintDotNet.IndirectUI;

namespace GalnoRa
{
    /// <summary>
    /// Supplies plugin metadata to the host; the attribute-based getters read the assembly that
    /// contains this class.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "MellaTia";
            }
        }

        public string Copyright
        {
            get
            {
                // Indexing [0] requires the assembly to carry an AssemblyCopyrightAttribute; with
                // none, the empty array makes this getter throw, and DisplayName below works the
                // same way with AssemblyProductAttribute.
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

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://www.mellatia");
            }
        }
    }

    /// <summary>
    /// Links this effect to PluginSupportInfo so the host can show its metadata.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "TR's Pixel Push")]
    public class GalnoRaPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "TR's Pixel Pusher";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Keys that tie each property to its UI control and to the value read back in
        /// OnSetRenderInfo: Amount1 is From, Amount2 is To and Amount3 is Size.
        /// </summary>
        public enum PropertyNames
        {
            #region Example
            Amount1,
            Amount2,
            Amount3
            #endregion
        }

        /// <summary>
        /// Render-time copies of the dialog values; OnSetRenderInfo overwrites them before
        /// rendering, so these initial values only mirror the property defaults.
        /// </summary>
        Pair<double, double> Amount1 = Pair.Create<double, double>(0d, 0d);
        Pair<double, double> Amount2 = Pair.Create<double, double>(0d, 0d);
        double Amount3 = 0.4d;

        /// <summary>
        /// Places the effect in the Distort submenu; EffectFlags.Configurable makes the host open
        /// the dialog built by OnCreateConfigUI.
        /// </summary>
        public GalnoRaPlugin()
            : base(StaticName, StaticIcon, SubmenuNames.Distort, EffectFlags.Configurable)
        {
        }

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            #region Example
            // Both points range from -1 to 1 on each axis, with 0,0 at the image centre.
            props.Add(new DoubleVectorProperty(PropertyNames.Amount1, Pair.Create(0d, 0d), Pair.Create(-1d, -1d), Pair.Create(1d, 1d)));
            props.Add(new DoubleVectorProperty(PropertyNames.Amount2, Pair.Create(0d, 0d), Pair.Create(-1d, -1d), Pair.Create(1d, 1d)));
            // Size is a fraction from 0 to 1 of the selection's width, which Render uses as the
            // radius around the To point.
            props.Add(new DoubleProperty(PropertyNames.Amount3, 0.4d, 0d, 1d));
            #endregion
            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            // Starts from the default controls for the collection, then sets labels and step sizes
            // for each property.
            ControlInfo configUI = CreateDefaultConfigUI(props);

            #region Example
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "From");
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeX, 0.05d);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeX, 0.25d);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementX, 0.01d);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChangeY, 0.05d);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChangeY, 0.25d);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.UpDownIncrementY, 0.01d);
            // The source image becomes the picker background so the From point can be chosen over
            // the picture itself.
            Surface preview = EnvironmentParameters.SourceSurface;
            Bitmap last = preview.CreateAliasedBitmap();
            ImageResource imageResource = ImageResource.FromImage(last);
            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.StaticImageUnderlay, imageResource);


            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "To");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeX, 0.05d);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeX, 0.25d);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementX, 0.01d);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChangeY, 0.05d);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChangeY, 0.25d);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.UpDownIncrementY, 0.01d);
            // A second bitmap gives the To picker the same image underlay.
            Surface preview2 = EnvironmentParameters.SourceSurface;
            Bitmap last2 = preview2.CreateAliasedBitmap();
            ImageResource imageResource2 = ImageResource.FromImage(last2);
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.StaticImageUnderlay, imageResource2);

            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Size");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChange, 0.25d);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChange, 0.05d);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrement, 0.01d);

            #endregion
            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            #region Example
            // Render reads only these fields, so they must be filled from the token before
            // OnRender runs.
            Amount1 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<DoubleVectorProperty>(PropertyNames.Amount2).Value;
            Amount3 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount3).Value;
            #endregion
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        //Shows version number in the window title
        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            props[ControlInfoPropertyNames.WindowTitle].Value = "TR's Pixel Pusher - v1.0";

            base.OnCustomizeConfigUIWindowProperties(props);
        }

        //---- Called whenever the effect is rendered
        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // An empty batch does nothing; otherwise each rectangle from startIndex to
            // startIndex+length-1 is rendered separately.
            if (length == 0)
            {
                return;
            }
            else
            {

                for (int i = startIndex; i < startIndex + length; i++)
                {
                    Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
                }
            }
        }
        //Render the current rectangle for the PushPixel
        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Only the width of the selection's bounding box is used, to scale the radius around
            // To.
            Rectangle selection = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

            // cw and ch are half the image width and height, which is also the image centre.
            int cw = src.Width / 2;
            int ch = src.Height / 2;

            // Picker values in -1..1 are mapped to 0..2*cw, the image span that the picker
            // underlay shows. With an image 200 wide, cw=100, so -0.5 becomes 50.
            double sx = (cw * (float)Amount1.First) + cw;
            double sy = (ch * (float)Amount1.Second) + ch;
            double dx = (cw * (float)Amount2.First) + cw;
            double dy = (ch * (float)Amount2.Second) + ch;

            // d is the distance from From to To; pixels closer than d to From count as inside the
            // From region.
            double d = Math.Sqrt(((dx - sx) * (dx - sx)) + ((dy - sy) * (dy - sy)));
            // Example: Size 0.4 on a 500-wide selection gives r of about 200. The small addend
            // keeps r above zero when Size is 0, so the division for g never divides by zero.
            double r = (selection.Width * Amount3) + 0.0001d;


            // The loop below writes only displaced pixels, so the whole rectangle must already
            // hold the source colours.
            dst.CopySurface(src, rect.Location, rect);


            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    // f is this pixel's distance to From in units of d.
                    double f = Math.Sqrt(((x - sx) * (x - sx)) + ((y - sy) * (y - sy))) / d;
                    // When From equals To, d is 0. The pixel exactly on that point gives 0/0,
                    // which is NaN and is treated as f=1. Every other pixel gives infinity and
                    // fails the f<1 test.
                    if (double.IsNaN(f))
                    {
                        f = 1;
                    }
                    double g = Math.Sqrt(((x - dx) * (x - dx)) + ((y - dy) * (y - dy))) / r;

                    // Pixels outside both regions keep the copied colour. Clamping and then
                    // squaring turns each ratio into a weight from 0 to 1 that grows quadratically
                    // with distance.
                    if ((f < 1) || (g < 1))
                    {
                        f = Math.Min(f, 1);
                        f *= f;

                        g = Math.Min(g, 1);
                        g *= g;

                        // The first stage moves the sample position from x toward From by weight
                        // f, and the second moves it back toward x by weight g. For a pixel on To,
                        // g=0 and f=1, so it samples From exactly. A pixel at or beyond r from To
                        // has g=1 and samples itself.
                        double nx = (sx * f) + x - (f * x);
                        double ny = (sy * f) + y - (f * y);

                        nx = (x * g) + nx - (g * nx);
                        ny = (y * g) + ny - (g * ny);
                        // Sample coordinates are truncated to whole pixels before the bilinear
                        // read.
                        ColorBgra n = src.GetBilinearSampleClamped((float)(int)nx, (float)(int)ny);

                        dst[x, y] = n;
                    }
                }
            }


        }
    }
}
