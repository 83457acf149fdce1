/*
 * Implements a configurable image effect that sets each pixel's alpha from a brightness measure of
 * its own color and replaces its color with a chosen fill color or keeps the original.
 * OnCreatePropertyCollection defines the settings and their rules, and OnCreateConfigUI labels
 * them. OnSetRenderInfo copies the chosen values into the Amount fields, so it must run before
 * OnRender reads them. OnRender hands each rectangle to Render, which picks the fill color and
 * asks GetAlpha for every pixel. GetAlpha chooses a brightness method, optionally inverts it and
 * weights it by the source alpha, then Rescale maps it into the minimum–maximum range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace AlphalizerEffect {
	/// <summary>
	/// Supplies the plugin's descriptive metadata, mostly read from assembly-level attributes.
	/// </summary>
	public class PluginSupportInfo : IPluginSupportInfo {
		public string Author {
			get {
				// Indexing [0] assumes the attribute is present on the assembly; if it is absent,
				// the empty array throws.
				return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
			}
		}
		
		public string Copyright {
			get {
				return ((AssemblyDescriptionAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description;
			}
		}
		
		public string DisplayName {
			get {
				return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
			}
		}
		
		public Version Version {
			get {
				return this.GetType().Assembly.GetName().Version;
			}
		}
		
		public Uri WebsiteUri {
			get {
				return new Uri("http://forums.getpaint.net/index.php?/topic/30301-alphalizer-alpha-channel-magicks-2014-11-17/");
			}
		}
	}
	
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName="Alphalizer")]
	public class AlphalizerEffectPlugin : PropertyBasedEffect {
		public enum PropertyNames {
			Amount1,
			Amount2,
			Amount3,
			Amount4,
			Amount5,
			Amount6,
			Amount7
		}

		public enum Amount1Options {
			Amount1Option1,
			Amount1Option2,
			Amount1Option3,
			Amount1Option4
		}

		public enum Amount6Options {
			Amount6Option1,
			Amount6Option2,
			Amount6Option3,
			Amount6Option4,
			Amount6Option5
		}

		public static string StaticName {
			get {
				return "Alphalizer";
			}
		}
		
		public static Image StaticIcon {
			get {
				return new Bitmap(typeof(AlphalizerEffectPlugin), "icon.png");
			}
		}
		
		public static string SubmenuName {
			get {
				return "Object";
			}
		}

		/// <summary>
		/// Configurable makes the host show the dialog built from the property collection below.
		/// </summary>
		public AlphalizerEffectPlugin()
			: base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable)		{
		}

		/// <summary>
		/// Render-time copies of the dialog values, refreshed by OnSetRenderInfo; Amount1 and
		/// Amount6 hold the zero-based option index of their choice lists.
		/// </summary>
		private byte Amount1;
		private ColorBgra Amount2 = ColorBgra.FromBgr(0, 0, 0);
		private bool Amount3 = true;
		private int Amount4;
		private int Amount5 = 255;
		private byte Amount6;
		private bool Amount7;

		protected override PropertyCollection OnCreatePropertyCollection() {
			List<Property> props = new List<Property>();
			props.Add(StaticListChoiceProperty.CreateForEnum<Amount1Options>(PropertyNames.Amount1, Amount1Options.Amount1Option1, false));
			// The color is stored as an opaque 24-bit integer, hence the range 0 to 16777215; its
			// alpha is discarded and later overwritten per pixel anyway.
			props.Add(new Int32Property(PropertyNames.Amount2, ColorBgra.ToOpaqueInt32(ColorBgra.FromBgra(0, 0, 0, 255)), 0, 16777215));
			props.Add(new BooleanProperty(PropertyNames.Amount3, true));
			props.Add(new Int32Property(PropertyNames.Amount4, 0, 0, 255));
			props.Add(new Int32Property(PropertyNames.Amount5, 255, 0, 255));
			props.Add(StaticListChoiceProperty.CreateForEnum<Amount6Options>(PropertyNames.Amount6, Amount6Options.Amount6Option1, false));
			props.Add(new BooleanProperty(PropertyNames.Amount7, false));

			List<PropertyCollectionRule> propRules = new List<PropertyCollectionRule>();
			// With the inverse flag set, the color wheel is read-only whenever the fill choice is
			// anything other than the arbitrary-color option.
			propRules.Add(new ReadOnlyBoundToValueRule<object, StaticListChoiceProperty>(PropertyNames.Amount2, PropertyNames.Amount1, Amount1Options.Amount1Option3, true));
			// Ties the minimum and maximum sliders together so the minimum is kept from exceeding
			// the maximum, which Rescale relies on.
			propRules.Add(new SoftMutuallyBoundMinMaxRule<int, Int32Property>(PropertyNames.Amount4, PropertyNames.Amount5));

			return new PropertyCollection(props, propRules);
		}

		protected override ControlInfo OnCreateConfigUI(PropertyCollection props) {
			ControlInfo configUI = CreateDefaultConfigUI(props);

			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Used color");
			PropertyControlInfo Amount1Control = configUI.FindControlForPropertyName(PropertyNames.Amount1);
			Amount1Control.SetValueDisplayName(Amount1Options.Amount1Option1, "Primary color");
			Amount1Control.SetValueDisplayName(Amount1Options.Amount1Option2, "Secondary color");
			Amount1Control.SetValueDisplayName(Amount1Options.Amount1Option3, "Arbitrary color (select below)");
			Amount1Control.SetValueDisplayName(Amount1Options.Amount1Option4, "Retain original");
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Arbitrary color");
			configUI.SetPropertyControlType(PropertyNames.Amount2, PropertyControlType.ColorWheel);
			// An empty display name leaves only the description as the checkbox caption.
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.Description, "Ignore original alpha values");
			configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Minimum transparency");
			configUI.SetPropertyControlValue(PropertyNames.Amount5, ControlInfoPropertyNames.DisplayName, "Maximum transparency");
			configUI.SetPropertyControlValue(PropertyNames.Amount6, ControlInfoPropertyNames.DisplayName, "Method");
			PropertyControlInfo Amount6Control = configUI.FindControlForPropertyName(PropertyNames.Amount6);
			Amount6Control.SetValueDisplayName(Amount6Options.Amount6Option1, "Desaturate");
			Amount6Control.SetValueDisplayName(Amount6Options.Amount6Option2, "HSV Value");
			Amount6Control.SetValueDisplayName(Amount6Options.Amount6Option3, "Average");
			Amount6Control.SetValueDisplayName(Amount6Options.Amount6Option4, "Lightness");
			Amount6Control.SetValueDisplayName(Amount6Options.Amount6Option5, "Luminance");
			configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlValue(PropertyNames.Amount7, ControlInfoPropertyNames.Description, "Invert resulting alpha values");

			return configUI;
		}

		protected override void  OnCustomizeConfigUIWindowProperties(PropertyCollection props) {
			// Change the effect's window title
			props[ControlInfoPropertyNames.WindowTitle].Value = "Alphalizer";
			base.OnCustomizeConfigUIWindowProperties(props);
		}

		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs) {
			// The enum value is cast to its integer index, so 0 to 3 follow the declaration order
			// of Amount1Options.
			Amount1 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount1).Value;
			Amount2 = ColorBgra.FromOpaqueInt32(newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value);
			Amount3 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount3).Value;
			Amount4 = newToken.GetProperty<Int32Property>(PropertyNames.Amount4).Value;
			Amount5 = newToken.GetProperty<Int32Property>(PropertyNames.Amount5).Value;
			Amount6 = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount6).Value;
			Amount7 = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount7).Value;
			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}
		
		protected override void OnRender(Rectangle[] rois, int startIndex, int length)
		{
			// An empty slice has nothing to render.
			if (length == 0) return;
			for (int i = startIndex; i < startIndex + length; ++i) {
				Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
			}
		}

		/// <summary>
		/// Created with the effect instance.
		/// </summary>
		private UnaryPixelOp desaturateOp = new UnaryPixelOps.Desaturate();
		void Render(Surface dst, Surface src, Rectangle rect) {
			ColorBgra primaryColor = EnvironmentParameters.PrimaryColor;
			ColorBgra secondaryColor = EnvironmentParameters.SecondaryColor;
			ColorBgra fillColor = ColorBgra.Black;
			// Cases 0 to 2 fix one fill color for the whole rectangle; option 3 has no case here
			// because the color is taken per pixel below.
			switch(Amount1) {
				case 0:
					fillColor = primaryColor;
					break;
				case 1:
					fillColor = secondaryColor;
					break;
				case 2:
					fillColor = Amount2;
					break;
			}
			for (int y = rect.Top; y < rect.Bottom; y++) {
				// Cancellation is checked once per row, so a cancel takes effect at the next row
				// boundary.
				if (IsCancelRequested) return;
				for (int x = rect.Left; x < rect.Right; x++) {
					if (Amount1 == 3) {
						// fillColor is a value copy, so keeping the original color means recopying
						// the source pixel each time.
						fillColor = src[x, y];
					}
					fillColor.A = GetAlpha(src[x, y]);
					dst[x, y] = fillColor;
				}
			}
		}

		/// <summary>
		/// Turns brightness into alpha; e.g. with default settings a white pixel gives brightness
		/// 255, which is inverted to 0 and so becomes fully transparent.
		/// </summary>
		private byte GetAlpha(ColorBgra color) {
			int alpha = 0;
			switch(Amount6) {
				case 0:
					alpha = DesaturatedAlpha(color);
					break;
				case 1:
					alpha = GetAlphaFromV(color);
					break;
				case 2:
					alpha = CalcAvg(color);
					break;
				case 3:
					alpha = CalcLightness(color);
					break;
				case 4:
					alpha = CalcLuminance(color);
					break;
			}
			// When Amount7 is false (its default), brighter pixels become more transparent; when
			// true, brightness is used directly as alpha.
			if (!Amount7) alpha = 255 - alpha;
			// When original alpha is not ignored, the value is scaled by it: 200 with source alpha
			// 128 gives 200 × 0.502 ≈ 100.
			if (!Amount3) alpha = (int)(alpha * (color.A / 255.0));
			return Rescale(alpha);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private int DesaturatedAlpha(ColorBgra color) { return color.GetIntensityByte(); }
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private int GetAlphaFromV(ColorBgra color) {
			// HSV Value is on a 0–100 scale, so 50 maps to 127.5 and truncates to 127.
			HsvColor hsv = HsvColor.FromColor(color.ToColor());
			return (int)(hsv.Value / 100.0 * 255.0);
		}
		/// <summary>
		/// Midpoint of the largest and smallest channel: R200 G100 B50 gives (200 + 50) / 2 = 125.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private int CalcLightness(ColorBgra color) { return (int)((Math.Max(color.R, Math.Max(color.G, color.B)) + Math.Min(color.R, Math.Min(color.G, color.B))) / 2.0); }
		/// <summary>
		/// Plain channel mean, truncated: R200 G100 B50 gives 116.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private int CalcAvg(ColorBgra color) { return (int)((color.R + color.G + color.B) / 3.0); }
		/// <summary>
		/// Weighted sum with green dominant: R200 G100 B50 gives 42 + 72 + 3.5 = 117.5, truncated
		/// to 117.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private int CalcLuminance(ColorBgra color) { return (int)(color.R * 0.21 + color.G * 0.72 + color.B * 0.07); }

		/// <summary>
		/// Maps 0–255 linearly onto Amount4–Amount5; e.g. 128 with range 50–150 gives 128/255 × 100
		/// + 50 ≈ 100. Inputs stay in 0–255, so the result fits in a byte.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private byte Rescale(int val) {
			return (byte)((val / 255.0) * (Amount5 - Amount4) + Amount4);
		}
	}
}
