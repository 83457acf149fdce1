/*
 * Renders a glitter look in Paint.NET by running the host's Add Noise effect into the destination
 * surface and then Lighten-blending the source image with that noise, pixel by pixel. Three
 * integer and double settings become the noise effect's intensity, saturation and coverage.
 * OnSetRenderInfo reads them and configures the shared noise effect through PreRender. OnRender
 * then passes each region to Render, which draws noise into that region before blending it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Drawing;
using PaintDotNet;
using PaintDotNet.Threading;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace glitterificEffect
{
	/// <summary>
	/// Supplies the plugin's about-box details, reading most of them from assembly-level
	/// attributes.
	/// </summary>
	public class PluginSupportInfo : IPluginSupportInfo
	{
		public string Author
		{
			get
			{
				return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttribute(typeof(AssemblyCopyrightAttribute))).Copyright;
			}
		}

		public string Copyright
		{
			get
			{
				return ((AssemblyDescriptionAttribute)this.GetType().Assembly.GetCustomAttribute(typeof(AssemblyDescriptionAttribute))).Description;
			}
		}

		public string DisplayName
		{
			get
			{
				return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttribute(typeof(AssemblyProductAttribute))).Product;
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
				return new Uri("https://www.getpaint.net/redirect/plugins.html");
			}
		}
	}

	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Glitterific")]
	public class glitterificEffectPlugin : PropertyBasedEffect
	{
		public static string StaticName
		{
			get
			{
				return "Glitterific";
			}
		}

		public static Image StaticIcon
		{
			get
			{
				return new Bitmap(typeof(glitterificEffectPlugin), "glitterific.png");
			}
		}

		public static string SubmenuName
		{
			get
			{
				return SubmenuNames.Artistic;
			}
		}

		/// <summary>
		/// The Configurable flag makes the host show the dialog built by OnCreateConfigUI before
		/// rendering.
		/// </summary>
		public glitterificEffectPlugin()
			: base(glitterificEffectPlugin.StaticName, glitterificEffectPlugin.StaticIcon, glitterificEffectPlugin.SubmenuName, EffectFlags.Configurable)
		{
		}

		public enum PropertyNames
		{
			Amount1,
			Amount2,
			Amount3
		}

		/// <summary>
		/// Defaults and ranges here match the field initializers below: Amount1 is 64 in 0..100,
		/// Amount2 is 100 in 0..400, and Amount3 is 100.0 in 0.0..100.0.
		/// </summary>
		protected override PropertyCollection OnCreatePropertyCollection()
		{
			List<Property> props = new List<Property>();
			props.Add(new Int32Property(PropertyNames.Amount1, 64, 0, 100));
			props.Add(new Int32Property(PropertyNames.Amount2, 100, 0, 400));
			props.Add(new DoubleProperty(PropertyNames.Amount3, 100.0, 0.0, 100.0));

			return new PropertyCollection(props);

		}

		protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
		{
			ControlInfo configUI = PropertyBasedEffect.CreateDefaultConfigUI(props);

			configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Translucent to Solid");
			configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Vividness");
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, "Glue Ratio");
			// Amount3 is the only double setting, so it alone gets finer steps and three decimal
			// places.
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.UpDownIncrement, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderLargeChange, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.SliderSmallChange, 0.01);
			configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DecimalPlaces, 3);

			return configUI;
		}

		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
		{
			// Add help button to effect UI
			props[ControlInfoPropertyNames.WindowTitle].Value =
				"Glitterific";
			props[ControlInfoPropertyNames.WindowHelpContentType].Value =
				WindowHelpContentType.PlainText;
			props[ControlInfoPropertyNames.WindowHelpContent].Value =
				"Glitterific v1.0" + '\n' +
				"Copyright ©2019 by Jane Example"+ '\n' +
				"All rights reserved.";

			base.OnCustomizeConfigUIWindowProperties(props);
		}

		/// <summary>
		/// These hold the dialog values between OnSetRenderInfo and PreRender; OnSetRenderInfo
		/// overwrites the initial values before any render.
		/// </summary>
		int Amount1 = 64;
		int Amount2 = 100;
		double Amount3 = 100.0;
		/// <summary>
		/// The nested noise effect is owned by this plugin, reused for every region and released in
		/// OnDispose.
		/// </summary>
		AddNoiseEffect noiseEffect = new AddNoiseEffect();
		PropertyCollection noiseProps;

		/// <summary>
		/// Created once at full opacity (255), so the blend is never faded.
		/// </summary>
		BinaryPixelOp lightenOp =
			LayerBlendModeUtil.CreateCompositionOp(LayerBlendMode.Lighten, 255);

		/// <summary>
		/// The fields must be read before PreRender, because PreRender copies them into the noise
		/// effect's token.
		/// </summary>
		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
		{
			Amount1 = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
			Amount2 = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
			Amount3 = newToken.GetProperty<DoubleProperty>(PropertyNames.Amount3).Value;

			this.PreRender(dstArgs.Surface, srcArgs.Surface);

			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}

		protected override void OnRender(Rectangle[] rois, int startIndex, int length)
		{
			// An empty batch has no regions to draw.
			if (length == 0) return;

			for (int i = startIndex; i < startIndex + length; i++)
			{
				this.Render(this.DstArgs.Surface, this.SrcArgs.Surface, rois[i]);
			}
		}

		/// <summary>
		/// Nulling the field after disposal keeps a second dispose call from touching the noise
		/// effect again.
		/// </summary>
		protected override void OnDispose(bool disposing)
		{
			if (disposing)
			{
				if (noiseEffect != null)
				{
					noiseEffect.Dispose();
				}
				noiseEffect = null;
			}

			base.OnDispose(disposing);
		}

		/// <summary>
		/// A fresh property collection is built on each call, so changed dialog values replace the
		/// previous noise settings. The noise effect gets the same dst and src surfaces, so its
		/// Render writes straight into dst.
		/// </summary>
		private void PreRender(Surface dst, Surface src)
		{
			noiseProps = noiseEffect.CreatePropertyCollection();
			PropertyBasedEffectConfigToken token = new PropertyBasedEffectConfigToken(noiseProps);

			token.SetPropertyValue(AddNoiseEffect.PropertyNames.Intensity, Amount1);
			token.SetPropertyValue(AddNoiseEffect.PropertyNames.Saturation, Amount2);
			token.SetPropertyValue(AddNoiseEffect.PropertyNames.Coverage, Amount3);
			noiseEffect.SetRenderInfo(token, new RenderArgs(dst), new RenderArgs(src));
		}

		/// <summary>
		/// Noise must be written into rect first, because the loop reads it back from dst as one
		/// blend input.
		/// </summary>
		private void Render(Surface dst, Surface src, Rectangle rect)
		{
			//*********** Creating Noise
			noiseEffect.Render(new Rectangle[1] { rect }, 0, 1);

			for (int y = rect.Top; y < rect.Bottom; y++)
			{
				// Checked once per row; on cancel, rows not yet reached keep the raw noise.
				if (IsCancelRequested) return;
				for (int x = rect.Left; x < rect.Right; x++)
				{
					// dst read, src read, but dst is accumulating, so it's both in and out...
					// in terms of cache misses anyway.  they're the same buffer.

					ColorBgra targetColor = dst[x, y];
					ColorBgra sourceColor = src[x, y];
					//Sets pixels opaque layered above transparent edges into a lighter hue of their inherent color
					dst[x, y] = lightenOp.Apply(sourceColor, targetColor);
				}
			}
		}
	}
}
