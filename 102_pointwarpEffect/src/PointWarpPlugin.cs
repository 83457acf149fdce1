/*
 * Implements a Paint.NET distortion effect that shifts image content a set distance in a chosen
 * direction around a movable point, with the shift fading smoothly with distance from that point.
 * The host builds the property collection and its dialog, then calls OnSetRenderInfo, which copies
 * the chosen values into instance fields, and then OnRender for batches of rectangles. Render
 * reads those fields and fills each selected destination pixel with a bilinear sample of the
 * source taken at an offset position. PluginSupportInfo supplies the about-box data from the
 * assembly's own attributes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

namespace pointwarpEffect
{
    /// <summary>
    /// Supplies plugin metadata to the host, reading most values from attributes compiled into this
    /// assembly rather than from stored strings.
    /// </summary>
    public class PluginSupportInfo : IPluginSupportInfo
    {
        #region IPluginSupportInfo Members

        public string Author
        {
            get
            {
                return ((AssemblyCopyrightAttribute)(GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0])).Copyright;
            }
        }

        public string Copyright
        {
            get
            {
                return ((AssemblyDescriptionAttribute)(GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0])).Description;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)(GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0])).Product;
            }
        }

        public Version Version
        {
            get
            {
                return GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://www.getpaint.net/redirect/plugins.html");
            }
        }

        #endregion
    }

    /// <summary>
    /// Ties this effect to PluginSupportInfo so the host can show its metadata under the given
    /// display name.
    /// </summary>
    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="Point Warp")]
    public class pointwarpEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Point Warp";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                return new Bitmap(typeof(pointwarpEffectPlugin), "pointwarp.png");
            }
        }

        public static string SubmenuName
        {
            get
            {
                return SubmenuNames.Distort;
            }
        }

        /// <summary>
        /// The Configurable flag makes the host open the property dialog built below before
        /// rendering.
        /// </summary>
        public pointwarpEffectPlugin()
            : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// These members are the keys that link each property to its dialog control and to the
        /// values read back in OnSetRenderInfo.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4,
            Amount5
        }

		/// <summary>
		/// These fields start at the same defaults as the properties and are overwritten by
		/// OnSetRenderInfo before rendering, so Render only reads them.
		/// </summary>
		int Amount1 = 10;
        int Amount2 = 10;
		double Amount4 = 45;
        int Amount5 = 10;
		Pair<double, double> Amount3 = Pair.Create(0.0, 0.0);
		
        protected override PaintDotNet.PropertySystem.PropertyCollection OnCreatePropertyCollection()
		{
            List<PaintDotNet.PropertySystem.Property> props = new List<PaintDotNet.PropertySystem.Property>();
 
            // Ranges: width 0 to 150, distance 0 to 500 pixels, centre offset -1 to 1 on each axis
            // as a fraction of half the selection size, direction -180 to 180 degrees, radial
            // influence 0 to 200.
            props.Add(new PaintDotNet.PropertySystem.Int32Property(PropertyNames.Amount1, 10, 0, 150));
            props.Add(new PaintDotNet.PropertySystem.Int32Property(PropertyNames.Amount2, 10, 0, 500));
            props.Add(new PaintDotNet.PropertySystem.DoubleVectorProperty(PropertyNames.Amount3, Pair.Create(0.0, 0.0), Pair.Create(-1.0, -1.0), Pair.Create(1.0, 1.0)));
			props.Add(new PaintDotNet.PropertySystem.DoubleProperty(PropertyNames.Amount4, 45, -180, 180));
            props.Add(new PaintDotNet.PropertySystem.Int32Property(PropertyNames.Amount5, 10, 0, 200));

            return new PaintDotNet.PropertySystem.PropertyCollection(props);
		}

        protected override PaintDotNet.IndirectUI.ControlInfo OnCreateConfigUI(PaintDotNet.PropertySystem.PropertyCollection props)
        {
            PaintDotNet.IndirectUI.ControlInfo configUI = CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, PaintDotNet.IndirectUI.ControlInfoPropertyNames.DisplayName, "Point Width");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, PaintDotNet.IndirectUI.ControlInfoPropertyNames.DisplayName, "Distance");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, PaintDotNet.IndirectUI.ControlInfoPropertyNames.DisplayName, "Center");
            configUI.SetPropertyControlValue(PropertyNames.Amount3, PaintDotNet.IndirectUI.ControlInfoPropertyNames.SliderSmallChangeX, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, PaintDotNet.IndirectUI.ControlInfoPropertyNames.SliderLargeChangeX, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, PaintDotNet.IndirectUI.ControlInfoPropertyNames.UpDownIncrementX, 0.01);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, PaintDotNet.IndirectUI.ControlInfoPropertyNames.SliderSmallChangeY, 0.05);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, PaintDotNet.IndirectUI.ControlInfoPropertyNames.SliderLargeChangeY, 0.25);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, PaintDotNet.IndirectUI.ControlInfoPropertyNames.UpDownIncrementY, 0.01);

            // The underlay image covers the selection's bounding box, so the centre control's -1
            // to 1 range lines up with the area that Render measures the centre from.
            Rectangle selection = EnvironmentParameters.GetSelection(EnvironmentParameters.SourceSurface.Bounds).GetBoundsInt();
            ImageResource imageResource = ImageResource.FromImage(EnvironmentParameters.SourceSurface.CreateAliasedBitmap(selection));
            configUI.SetPropertyControlValue(PropertyNames.Amount3, PaintDotNet.IndirectUI.ControlInfoPropertyNames.StaticImageUnderlay, imageResource);

            configUI.SetPropertyControlValue(PropertyNames.Amount4, PaintDotNet.IndirectUI.ControlInfoPropertyNames.DisplayName, "Direction");
            configUI.SetPropertyControlType(PropertyNames.Amount4, PaintDotNet.IndirectUI.PropertyControlType.AngleChooser);
            
            configUI.SetPropertyControlValue(PropertyNames.Amount5, PaintDotNet.IndirectUI.ControlInfoPropertyNames.DisplayName, "Radial Influence");
            return configUI;
        }

		

		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
		{
            // Each value is copied out of the token here because Render reads only the fields, not
            // the token.
            Amount1 = newToken.GetProperty<PaintDotNet.PropertySystem.Int32Property>(PropertyNames.Amount1).Value;
            Amount2 = newToken.GetProperty<PaintDotNet.PropertySystem.Int32Property>(PropertyNames.Amount2).Value;
			Amount3 = newToken.GetProperty<PaintDotNet.PropertySystem.DoubleVectorProperty>(PropertyNames.Amount3).Value;
            Amount4 = newToken.GetProperty<PaintDotNet.PropertySystem.DoubleProperty>(PropertyNames.Amount4).Value;
            Amount5 = newToken.GetProperty<PaintDotNet.PropertySystem.Int32Property>(PropertyNames.Amount5).Value;
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}
        
        protected override void OnCustomizeConfigUIWindowProperties(PaintDotNet.PropertySystem.PropertyCollection props)
        {
            // Change the effect's window title
            props[PaintDotNet.IndirectUI.ControlInfoPropertyNames.WindowTitle].Value = StaticName;
            base.OnCustomizeConfigUIWindowProperties(props);
        }

		protected override void OnRender(Rectangle[] rois, int startIndex, int length)
		{
			// With an empty batch there is nothing to draw, so the loop is skipped.
			if (length == 0) return;
			for (int i = startIndex; i < startIndex + length; ++i)
			{
				// Each rectangle is rendered on its own, and Render recomputes its constants on
				// every call from the fields.
				Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
			}
        }
        
        void Render(Surface dst, Surface src, Rectangle rect)
        {
            // Radial Influence is scaled and turned into a base-2 log, so the setting changes the
            // falloff slowly. For 10 this gives log2(10000), about 13.29, and for 200 about 17.61.
            // A setting of 0 is treated as 1, since log2(0) would be negative infinity.
            double localAmount5 = Math.Max(Amount5, 1) * 1000;
            localAmount5 = Math.Log(localAmount5, 2.0);
            double a = localAmount5;

            // The region itself is kept for the per-pixel visibility test, while its bounding box
            // below gives the centre and the size used to scale the offset.
            PdnRegion selection = EnvironmentParameters.GetSelection(src.Bounds);

            Rectangle selectionRect = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
            // Integer midpoint of the bounding box; for Left 10 and Right 111 this gives 101 / 2 =
            // 50, plus 10, so 60.
            long CenterX = (selectionRect.Right - selectionRect.Left) / 2 + selectionRect.Left;
            long CenterY = (selectionRect.Bottom - selectionRect.Top) / 2 + selectionRect.Top;

            double pointx;
            double pointy;
            double s;
            double w;
            double sourcex;
            double sourcey;

            // Equal to Amount1 * (1 + ln a); with the defaults 10 * (1 + ln 13.29), about 35.9
            // pixels, which becomes the falloff radius below.
            double denominator = Math.Log(Math.Pow(Math.E * a, Amount1));

            double influence;

            double dir = Amount4 * Math.PI / 180;

            // Adding PI reverses the offset vector, so each pixel samples from the side opposite
            // the chosen angle and the content appears moved along it.
            dir += Math.PI;
			
			// Where influence is 1 the sample offset is the full distance; for angle 0 and
			// distance 10, pointx is -10 and pointy is about 0.
			pointx = Math.Cos(dir) * Amount2;

			pointy = Math.Sin(dir) * Amount2;

            float constant = (float)denominator;

            double dx;
            double dy;
            double dw;
            // Half the width uses integer division; for a 200-pixel-wide selection and a First of
            // 0.5 this gives 50, moving the warp centre 50 pixels right of the midpoint.
            dx = Amount3.First * (selectionRect.Width / 2);
            // The sign flip makes w - CenterY equal y - (CenterY + Second * Height / 2), so the
            // centre lies at the midpoint plus Second times half the height, on the image's
            // downward y axis.
            dy = Amount3.Second * (selectionRect.Height / 2) * -1;

            for (int y = rect.Top; y < rect.Bottom; y++)
            {
                // Cancellation is checked once per row, so a cancelled render stops within a row.
                if (base.IsCancelRequested) return;
                for (int x = rect.Left; x < rect.Right; x++)
                {
                    // Pixels outside the selection are never written here, even when they fall
                    // inside the rectangle.
                    if (selection.IsVisible(x, y))
                    {
                        dw = x - dx;
                        w = y + dy;

                        // This is a Gaussian-style weight of (a*e)^-(r²/c²), measured from the
                        // shifted centre. It is 1 at the centre. At r = constant it is 1/(a*e),
                        // about 0.028 with the defaults, so the push fades almost entirely within
                        // one radius. A width of 0 gives no push.
                        influence = constant == 0 ? 0 : Math.Pow(a * Math.E, -1 * (Math.Pow((dw - CenterX) / constant, 2) + Math.Pow((w - CenterY) / constant, 2)));

                        sourcex = pointx * influence;
                        sourcey = pointy * influence;

                        // The offset is added to the pixel's own position, so far from the centre
                        // the influence nears 0 and each pixel samples itself.
                        sourcex += x;
                        sourcey += y;

                        // The sample position is usually fractional, so the bilinear lookup blends
                        // the neighbouring source pixels instead of snapping to one.
                        ColorBgra thispix = src.GetBilinearSample((float)sourcex, (float)sourcey);

                        dst[x, y] = thispix;
                    }

                }
            }
        }
    }
}
