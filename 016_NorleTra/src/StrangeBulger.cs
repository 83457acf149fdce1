/*
 * Applies a configurable Paint.NET effect that warps the image by one angle setting.
 * OnSetRenderInfo copies the dialog's angle into a field, and OnRender passes each region of
 * interest to Render. Render maps every destination pixel to a source position built from squared
 * offsets, rotated by the angle, wrapped into the selection bounds and bilinearly sampled.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using IndirectUI = PaintDotNet.IndirectUI;

namespace NorleTra
{
	public class PluginSupportInfo : IPluginSupportInfo
	{
		public string Author
		{ get { return ((AssemblyCopyrightAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright; } }
		public string Copyright
		{ get { return ((AssemblyDescriptionAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description; } }
		public string DisplayName
		{ get { return ((AssemblyProductAttribute)GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product; } }
		public System.Version Version { get { return GetType().Assembly.GetName().Version; } }
		public Uri WebsiteUri { get { return new Uri("http://www.getpaint.net/redirect/plugins.html"); } }
	}

	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Strange Bulger")]

	public class NorleTraPlugin : PropertyBasedEffect
	{
		public static string StaticName
		{
			get
			{
				return "Strange Bulger";
			}
		}

		public static Image StaticIcon
		{
			get
			{
				return new Bitmap(typeof(NorleTraPlugin), "31.png");
			}
		}

		public static string SubmenuName
		{
			get
			{
				return "Velbero Tools";
			}
		}

		public NorleTraPlugin()
			: base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)
		{
		}
        
        public enum PropertyNames : int
			{
				Amount1,
			}
			
        /// <summary>
        /// Angle in degrees; OnSetRenderInfo replaces this 45 with the dialog value before
        /// rendering.
        /// </summary>
        double Amount1 = 45;
        
		protected override PropertyCollection OnCreatePropertyCollection()
		{
			List<Property> props = new List<Property>();
			// Angle in degrees, limited to -180..180 with default 45; Render converts it to
			// radians.
			props.Add(new DoubleProperty(PropertyNames.Amount1, 45, -180, 180));
			return new PropertyCollection(props);
		}

		protected override IndirectUI.ControlInfo OnCreateConfigUI(PropertyCollection props)
		{
			IndirectUI.ControlInfo configUI = CreateDefaultConfigUI(props);
			configUI.SetPropertyControlValue(PropertyNames.Amount1, IndirectUI.ControlInfoPropertyNames.DisplayName, "Angle Chooser");
			configUI.SetPropertyControlType(PropertyNames.Amount1, IndirectUI.PropertyControlType.AngleChooser);
			return configUI;
		}

		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			Amount1 = (double) newToken.GetProperty<DoubleProperty>(PropertyNames.Amount1).Value;
			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}

		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
		{
			// Change the effect's window title
			props[ControlInfoPropertyNames.WindowTitle].Value = "Strange Bulger";
			// Add help button to effect UI
			props[ControlInfoPropertyNames.WindowHelpContentType].Value = IndirectUI.WindowHelpContentType.PlainText;
			props[ControlInfoPropertyNames.WindowHelpContent].Value = "Makes strange looking bulge.\n\nRecompiled by Jordan Vale.";
			base.OnCustomizeConfigUIWindowProperties(props);
		}

		protected override void OnRender(Rectangle[] rois, int startIndex, int length)
		{
			if (length == 0) return;
			for (int i = startIndex; i < startIndex + length; ++i)
			{		
				Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
			}
		}

		void Render(Surface dst, Surface src, Rectangle rect)
		{
			int X, Y;
			int xx, yy;
			int px = 0;
			int py = 0;
			int i = 0;
			int j = 0;
			int iterations;
			bool tile;
			double fx = Amount1 * Math.PI / 180;
		
			// The whole selection's bounds are used, not rect, so the center and wrap range match
			// for every tile.
			Rectangle r = EnvironmentParameters.GetSelection(src.Bounds).GetBoundsInt();
			iterations = 1000;
			tile = true ;
			
			i = (r.Right - r.Left) / 2 + r.Left;
			j = (r.Bottom - r.Top) / 2 + r.Top;
			
			if (iterations <= 0) { iterations = 1; }
			
			for (yy = rect.Top; yy < rect.Bottom; ++yy)
			{
				for (xx = rect.Left; xx < rect.Right; ++xx)
				{
					X = xx - i;
					Y = yy;
					// Squared offsets use integer division. Y squares yy itself, not its offset
					// from j. Math.Max stops a center coordinate of 0 from causing division by
					// zero.
					X = X * X / Math.Max(i, 1);
					Y = Y * Y / Math.Max(j, 1);					
					// The next statement uses this new X. Example: selection 0..200 by 0..100
					// gives i=100 and j=50. Pixel (150,40) at angle 0 gives X=2500/100=25 and
					// Y=1600/50=32, then X=150+125=275 and Y=40+8=48.
					X = (int)(xx + (xx - X) * Math.Cos(fx) + (yy - Y) * Math.Sin(fx));					
					Y = (int)(yy + (xx - X) * Math.Sin(fx) + (yy - Y) * Math.Cos(fx));	
					// With px and py at zero and iterations at 1000, this scaling leaves X and Y
					// unchanged.
					X = (X - px) * 1000 / iterations;
					Y = (Y - py) * 1000 / iterations;
					// Wrapping adds or subtracts r.Right and r.Bottom, so the example's X=275
					// becomes 75 and the sample is read at (75,48).
					if (tile)
					{
						while (X < r.Left) X += r.Right;
						while (X >= r.Right) X -= r.Right;
						while (Y < r.Top) Y += r.Bottom;
						while (Y >= r.Bottom) Y -= r.Bottom;
					}
					dst[xx, yy] = src.GetBilinearSample((float)X, (float)Y);
 				}
			}
		}
    }
}
