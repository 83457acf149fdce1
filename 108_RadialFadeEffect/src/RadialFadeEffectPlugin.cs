using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;


namespace RadialFadeEffect
{
	// Supplies display info for the plugin
	public class PluginSupportInfo
		: IPluginSupportInfo
	{
		#region Properties

		/// <summary>
		/// Gets the author/creator of this plugin. The author is defined as the
		/// string contained in the <see cref="AssemblyCopyrightAttribute" />.
		/// </summary>
		public string Author 
		{ 
			get 
			{ 
				return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes (typeof (AssemblyCopyrightAttribute), false)[0]).Copyright; 
			} 
		}

		/// <summary>
		/// Gets the copyright statement for this plugin, as a free-form string. The
		/// copyright statement is defined as the string contained in the <see cref="AssemblyDescriptionAttribute" />.
		/// </summary>
		public string Copyright
		{
			get { return ((AssemblyDescriptionAttribute)this.GetType().Assembly.GetCustomAttributes (typeof (AssemblyDescriptionAttribute), false)[0]).Description; }
		}

		/// <summary>
		/// Gets the display name for this plugin, as a free-form string. The
		/// display name is defined as the string contained in the <see cref="AssemblyProductAttribute" />.
		/// </summary>
		public string DisplayName
		{
			get
			{
				return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes (typeof (AssemblyProductAttribute), false)[0]).Product; 
			} 
		}

		/// <summary>
		/// Gets the version number of this plugin. The version is defined as
		/// the version of the assembly containing the type that implements
		/// IPluginSupportInfo.
		/// </summary>
		public Version Version
		{
			get { return this.GetType().Assembly.GetName().Version; }
		}

		/// <summary>
		/// Gets a URL that points at a webpage that has information
		/// about plugins.
		/// </summary>
		public Uri WebsiteUri
		{
			get { return new Uri("http://www.getpaint.net/redirect/plugins.html");	}
		}
		#endregion
	}

	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="Radial Fade")]

	public class RadialFadeEffectPlugin : PropertyBasedEffect
	{
		#region Static Fields

		public static string StaticName
		{
			get
			{
				// Title of effect
				return "Radial Fade"; 
			}
		}

		public static Image StaticIcon
		{
			get
			{
				return new Bitmap(typeof(RadialFadeEffectPlugin), "FadeOutIconSmall.png");
			}
		}

		// Submenu name
		public static string SubmenuName
		{
			get
			{
				return SubmenuNames.Render;
			}
		}

		#endregion

		// Enumeration of effects properties
		public enum PropertyNames
		{
			Amount1,
			Amount2,
			Amount3,
			Amount4,
			Amount5
		}

		/* Global variables */

		// How fast to increment the opacity for every unit of distance from the center
		private double Amount1 = 3;

		// The X offset of the ellipse
		private double Amount2;

		// The Y offset of the ellipse
		private double Amount3;

		// The size of the circle, in percent of the selection
		private double Amount4 = 100.0;

		// Whether to start opaque and fade out, or start transparent and fade in
		private bool Amount5;

		public RadialFadeEffectPlugin()
			: base (RadialFadeEffectPlugin.StaticName, RadialFadeEffectPlugin.StaticIcon, RadialFadeEffectPlugin.SubmenuName, EffectFlags.Configurable)
		{
		}

		/// <summary>
		/// Exports effect properties that is used to create a simple one-click UI
		/// similar to paint.net's normal effects.
		/// </summary>
		/// <returns></returns>
		protected override PropertyCollection OnCreatePropertyCollection()
		{
			// create properties

			List<Property> props = new List<Property>();
			// Every property needs a unique name
			props.Add(new DoubleProperty(PropertyNames.Amount1, 3, 0, 10));
			// Pan values range from -100 to 100 percent of half the selection's width or height,
			// which keeps the center within the selection bounds.
			props.Add(new DoubleProperty(PropertyNames.Amount2, 0, -100, 100));
			props.Add(new DoubleProperty(PropertyNames.Amount3, 0, -100, 100));
			// Circle Size can go up to 1000 percent, so the circle may extend well past the
			// selection.
			props.Add(new DoubleProperty(PropertyNames.Amount4, 100, 0, 1000));
			props.Add(new BooleanProperty(PropertyNames.Amount5, false));

			// PropertyCollection needs a list of properties as constructor parameter
			return new PropertyCollection(props);
		}

		/// <summary>
		/// Configures the controls of the default UI
		/// </summary>
		protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
		{
			// Part of "simple" UI
			ControlInfo configUI = CreateDefaultConfigUI(props);

			// Configure slider for amount
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Fade Rate");
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderSmallChange, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.SliderLargeChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DecimalPlaces, 0.01);

			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "X Pan %");
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderSmallChange, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.SliderLargeChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DecimalPlaces, 0.01);

			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Y Pan %");
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChange, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DecimalPlaces, 0.01);

			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Circle Size %");
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderSmallChange, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.SliderLargeChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DecimalPlaces, 0.01);

			// The display name is blank so the checkbox shows only its description text.
			configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.Description, "Invert Alpha");

			return configUI;
		}

		/// <summary>
		/// Called whenever one of the effect properties changes and it needs to
		/// update private data
		/// </summary>
		/// <param name="newToken"></param>
		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			// Set the properties accordingly
			Amount1 = (double)newToken.GetProperty<DoubleProperty>(PropertyNames.Amount1).Value;
			Amount2 = (double)newToken.GetProperty<DoubleProperty>(PropertyNames.Amount2).Value;
			Amount3 = (double)newToken.GetProperty<DoubleProperty>(PropertyNames.Amount3).Value;
			Amount4 = (double)newToken.GetProperty<DoubleProperty>(PropertyNames.Amount4).Value;
			Amount5 = (bool)newToken.GetProperty<BooleanProperty>(PropertyNames.Amount5).Value;

			// The fields are assigned first and the base call comes last, so rendering sees the
			// new token's values.
			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}

		/// <summary>
		/// Called when UI is shown to the user. Allows you to change title of the dialogue
		/// </summary>
		/// <param name="props"></param>
		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
		{
			// Change the effect's window title
			props[ControlInfoPropertyNames.WindowTitle].Value = "Morgan's Radial Fade";
			base.OnCustomizeConfigUIWindowProperties(props);
		}

		/// <summary>
		/// Renders the effect on the given regions of interest.
		/// </summary>
		protected override void OnRender(Rectangle[] rois, int startIndex, int length)
		{
			// An empty batch of regions returns early without touching the surfaces.
			if (length == 0) return;

			// Each roi is a rectangle bounding the area to be processed.
			for (int i = startIndex; i < startIndex + length; ++i)
			{
				// Each region is rendered independently, and the host may split the selection
				// across several OnRender calls.
				Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
			}
		}

		/// <summary>
		/// Figure out the distance between two points
		/// </summary>
		/// <param name="xPos">x-Coordinate of Point A</param>
		/// <param name="yPos">y-Coordinate of Point A</param>
		/// <param name="xTarget">x-Coordinate of Point B</param>
		/// <param name="yTarget">y-Coordinate of Point B</param>
		/// <returns></returns>
		private double distanceTo(int xPos, int yPos, int xTarget, int yTarget)
		{
			// The products are int and can overflow only when coordinate differences exceed about
			// 46,000; for normal image sizes they stay in range.
			return Math.Sqrt((xTarget - xPos) * (xTarget - xPos) + (yTarget - yPos) * (yTarget - yPos));
		}
		
		/// <summary>
		/// Get half the width/height of a rectangle. Whichever is bigger.
		/// </summary>
		/// <param name="bounds"></param>
		/// <returns></returns>
		private double getRadius(Rectangle bounds)
		{
			// Integer division happens before the result is widened to double, so an odd span
			// loses its half pixel. Example: width 201 gives a radius of 100, not 100.5.
			return Math.Max(bounds.Right - bounds.Left, bounds.Bottom - bounds.Top) / 2;
		}

		/// <summary>
		/// Draw the effect
		/// </summary>
		/// <param name="dst">Destination Surface</param>
		/// <param name="src">Source Surface</param>
		/// <param name="rect">Bounding Rectangle</param>
		void Render(Surface dst, Surface src, Rectangle rect)
		{
			// Center and radius come from the whole selection's bounds, not from rect, so every
			// band of the render uses the same circle and the result looks continuous across
			// tiles.
			Rectangle selectionBounds = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();

			// The center starts at the selection midpoint and is shifted by Amount2 percent of
			// half the width. The distance term is Left minus the midpoint, which is negative, so
			// a positive X Pan moves the center left. Example: Left 0, Right 200 gives midpoint
			// 100; Amount2 = 50 gives 100 + (int)(50 * -100 / 100.0) = 50.
			int xCenter = ((selectionBounds.Right - selectionBounds.Left) / 2 + selectionBounds.Left) + (int)(Amount2 * (selectionBounds.Left - ((selectionBounds.Right - selectionBounds.Left) / 2 + selectionBounds.Left)) / 100.0);
			// Same as the X case, but the distance term is Bottom minus the midpoint, which is
			// positive, so a positive Y Pan moves the center down. Example: Top 0, Bottom 200,
			// Amount3 = 50 gives yCenter 150.
			int yCenter = ((selectionBounds.Bottom - selectionBounds.Top) / 2 + selectionBounds.Top) + (int)(Amount3 * (selectionBounds.Bottom - ((selectionBounds.Bottom - selectionBounds.Top) / 2 + selectionBounds.Top)) / 100.0);
			// With Circle Size at 0, radius is 0. Every pixel except the exact center then takes
			// the diff > radius branch, and in inverted mode diff/radius becomes infinity or NaN.
			double radius = getRadius(selectionBounds) * (Amount4 / 100.0);

			//Iterate through all the pixels within the rect
			//Going rows first then collumns
			for (int y = rect.Top; y < rect.Bottom; y++)
			{
				//Check for cancel
				if (this.IsCancelRequested) return;

				for (int x = rect.Left; x < rect.Right; x++)
				{
					//Distance from pixel to center
					double diff = distanceTo(x,y,xCenter,yCenter);

					//Get pixel's current color
					ColorBgra Color = src[x,y];

					//Are we increasing our decreasing the amount of opacity
					if (!Amount5)
					{
						//Outside of our radius
						if (diff > radius)
						{
							// Outside the circle the pixel is made fully transparent regardless of
							// Fade Rate; the color channels are kept.
							Color.A = 0;
						}
						else
						{
							// Alpha falls from the source value at the center to 0 at the edge,
							// following (diff/radius)^Amount1. Example: Amount1 = 3, diff/radius =
							// 0.5 gives 255 - 0.125*255 = 223.1, cast to 223. Math.Min means the
							// effect only ever lowers existing alpha and never makes a pixel more
							// opaque.
							Color.A = (byte)Math.Min(Color.A, 255 - (Math.Pow(diff/radius, Amount1) * 255));
						}
					}
					else
					{
						// Inverted mode has no cutoff at the radius: past it diff/radius exceeds
						// 1, so the power term grows past 255 and Math.Min keeps the source alpha,
						// leaving pixels outside the circle unchanged. At the center diff is 0, so
						// alpha becomes 0.
						Color.A = (byte)Math.Min(Color.A, (Math.Pow(diff/radius, Amount1) * 255));
					}

					//Set the color
					dst[x,y] = Color;
				}
			}
		}
	}
}
