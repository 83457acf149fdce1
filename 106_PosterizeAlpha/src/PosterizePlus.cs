// Name: PosterizePlus
// Title: Posterize Alpha
// Version: 1.0
// Desc: Posterize the Alpha channel and create smooth edges
// Keywords: Posterize|Alpha|edge

#region Ignore Code Analysis
#pragma warning disable 109,114,219,429,162
#endregion

namespace PosterizeAlpha {
	using PaintDotNet;
	using PaintDotNet.Effects;
	using PaintDotNet.PropertySystem;
	using PaintDotNet.IndirectUI;
	using System;
	using System.Collections.Generic;
	using System.Drawing;

	/// <summary>
	/// A Paint.NET adjustment effect that maps each channel of a pixel onto a user-chosen number of
	/// evenly spaced levels, but only for pixels whose alpha falls inside a band picked by the
	/// transparency mode. The settings are built in the property collection, where rules link the
	/// four level counts and lock the threshold. OnSetRenderInfo reads them back and builds a pixel
	/// op holding four 256-entry lookup tables and the alpha band. OnRender then applies that op to
	/// each rectangle, so it depends on OnSetRenderInfo having created pixelAdj first.
	/// </summary>
	[EffectCategory(EffectCategory.Adjustment)]
	public class PosterizePlus : PropertyBasedEffect {
		internal enum PropertyNames { 
			TransparencyMode,
			TransparentThreshold,
			PosterizeRed,
			PosterizeGreen,
			PosterizeBlue,
			PosterizeAlpha,
			LinkValues
		}
		internal enum TransModeSetting {
			Transparent,
			Opaque,
			All
		}
		/// <summary>
		/// OnSetRenderInfo compares the chosen value against these strings, so their order sets the
		/// meaning: entry 0 limits the effect to alpha below the threshold, entry 1 to alpha at or
		/// above it, and entry 2 to every pixel.
		/// </summary>
		internal string[] TransModes = { "Transparent colors","Opaque colors","All colors" };


		/// <summary>
		/// Rebuilt on each OnSetRenderInfo call and only read by OnRender.
		/// </summary>
		private PosterizePixelOp pixelAdj;
		public PosterizePlus() : base("Posterize Alpha", Image.FromStream(typeof(PosterizePlus).Assembly.GetManifestResourceStream("PosterizeAlpha.PostAlpha.png")), null, EffectFlags.Configurable) { }

		protected override PropertyCollection OnCreatePropertyCollection() {
			List<Property> props = new List<Property>();
			StaticListChoiceProperty TransMode = new StaticListChoiceProperty(PropertyNames.TransparencyMode, TransModes, 0);
			props.Add(TransMode);

			props.Add(new Int32Property(PropertyNames.TransparentThreshold, 240, 0, 255)); //transparency

			// The minimum of 2 keeps PostRange - 1 nonzero in generatePosts. At 256 levels
			// interval and mult are both 1, so the table maps each value to itself.
			props.Add(new Int32Property(PropertyNames.PosterizeRed, 16, 2, 256));	//red
			props.Add(new Int32Property(PropertyNames.PosterizeGreen, 16, 2, 256));	//green
			props.Add(new Int32Property(PropertyNames.PosterizeBlue, 16, 2, 256)); //blue
			props.Add(new Int32Property(PropertyNames.PosterizeAlpha, 16, 2, 256));	//alpha
			props.Add(new BooleanProperty(PropertyNames.LinkValues, false));

			List<PropertyCollectionRule> rules = new List<PropertyCollectionRule>();
			// While LinkValues is true, the alpha, red, green and blue level counts are kept
			// equal.
			rules.Add(new LinkValuesBasedOnBooleanRule<int, Int32Property>(new object[] { PropertyNames.PosterizeAlpha, PropertyNames.PosterizeRed, PropertyNames.PosterizeGreen,PropertyNames.PosterizeBlue}, PropertyNames.LinkValues, false)); //link values
			// The threshold is read-only while "All colors" is selected, because that mode ignores
			// it.
			rules.Add(new ReadOnlyBoundToValueRule<object,StaticListChoiceProperty>(PropertyNames.TransparentThreshold, PropertyNames.TransparencyMode, TransModes[2], false));

			return new PropertyCollection(props, rules);

		}
		protected override ControlInfo OnCreateConfigUI(PropertyCollection props)	{
			ControlInfo configUI = base.OnCreateConfigUI(props);

			configUI.SetPropertyControlValue(PropertyNames.PosterizeRed, ControlInfoPropertyNames.DisplayName, "Red");
			configUI.SetPropertyControlValue(PropertyNames.PosterizeGreen, ControlInfoPropertyNames.DisplayName, "Green");
			configUI.SetPropertyControlValue(PropertyNames.PosterizeBlue, ControlInfoPropertyNames.DisplayName, "Blue");
			configUI.SetPropertyControlValue(PropertyNames.PosterizeAlpha, ControlInfoPropertyNames.DisplayName, "Alpha");
			configUI.SetPropertyControlValue(PropertyNames.LinkValues, ControlInfoPropertyNames.ShowHeaderLine, false);

			configUI.SetPropertyControlValue(PropertyNames.TransparentThreshold, ControlInfoPropertyNames.DisplayName, "Transparency threshold");
			configUI.SetPropertyControlValue(PropertyNames.LinkValues, ControlInfoPropertyNames.Description, "Link all channels");

			return configUI;
		}
		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs) {
			int RedValue = base.Token.GetProperty<Int32Property>(PropertyNames.PosterizeRed).Value;
			int GreenValue = base.Token.GetProperty<Int32Property>(PropertyNames.PosterizeGreen).Value;
			int BlueValue = base.Token.GetProperty<Int32Property>(PropertyNames.PosterizeBlue).Value;
			int AlphaValue = base.Token.GetProperty<Int32Property>(PropertyNames.PosterizeAlpha).Value;
			int trans = base.Token.GetProperty<Int32Property>(PropertyNames.TransparentThreshold).Value;
			String transMode = base.Token.GetProperty(PropertyNames.TransparencyMode).Value.ToString();
			// The band is [Amin, Amax). Amax of 256 lets alpha 255 pass the strict < test. For
			// example, with a threshold of 240, Transparent mode posterizes alpha 0 to 239 and
			// leaves 240 to 255 untouched, and Opaque mode does the reverse.
			int Amin = 0;
			int Amax = 256;
			if (transMode == TransModes[1]) { Amin = trans; }
			if (transMode == TransModes[0]) { Amax = trans; }
			pixelAdj = new PosterizePixelOp(RedValue, GreenValue, BlueValue, AlphaValue,Amin,Amax);
			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}
		protected override void OnRender(Rectangle[] renderRects, int startIndex, int length) {
			pixelAdj.Apply(base.DstArgs.Surface, base.SrcArgs.Surface, renderRects, startIndex, length);
		}

		private class PosterizePixelOp : UnaryPixelOp {
			private int alphaMin;
			private int alphaMax;

			private byte[] redPosts;
			private byte[] bluePosts;
			private byte[] greenPosts;
			private byte[] alphaPosts;

			public PosterizePixelOp(int RedRange, int GreenRange, int BlueRange, int AlphaRange, int AlphaMin, int AlphaMax) {
		    redPosts = generatePosts(RedRange);
				greenPosts = generatePosts(GreenRange);
				bluePosts = generatePosts(BlueRange);
				alphaPosts = generatePosts(AlphaRange);
				alphaMin = AlphaMin;
				alphaMax = AlphaMax;
			}
			/// <summary>
			/// For each i, last accumulates i*(N-1)/255. It is rounded away from zero to a level
			/// index, then scaled by 255/(N-1) and clamped to 255. With N=2, i=127 gives 0.498,
			/// then 0, then 0, while i=128 gives 0.502, then 1, then 255. With N=16, i=9 gives
			/// 0.529, then level 1, then 17.
			/// </summary>
			private byte[] generatePosts(int PostRange) {
				byte[] posts = new byte[256];
				double last = 0;
				double interval = Convert.ToDouble(PostRange - 1) / 255;
				double mult = Convert.ToDouble((byte)255) / (PostRange - 1);
				for (int i = 0; i <= 255; i++) {
					posts[i] = Convert.ToByte(Math.Min(255, Math.Round(mult * Math.Round(last, MidpointRounding.AwayFromZero))));
					last += interval;       
				}
				return posts;
			}
			/// <summary>
			/// This single-color overload tests every channel against the input alpha and does not
			/// clear the color when the new alpha is 0.
			/// </summary>
			public override ColorBgra Apply(ColorBgra color)  {
				return ColorBgra.FromBgra(posterize(color.B,bluePosts,color.A), posterize(color.G, greenPosts, color.A), posterize(color.R, redPosts, color.A), posterize(color.A, alphaPosts, color.A));
			}
			public unsafe override void Apply(ColorBgra* ptr, int length){
				while (length > 0) {
					// Alpha is posterized first, so the band test for the color channels below
					// uses this new alpha, not the original one.
					ptr->A = posterize(ptr->A, alphaPosts, ptr->A);
					// A fully transparent result gets zeroed color channels.
					if (ptr->A == 0){
						ptr->B = 0;
						ptr->G = 0;
						ptr->R = 0;
					} else {
						ptr->B = posterize(ptr->B, bluePosts, ptr->A);
						ptr->G = posterize(ptr->G, greenPosts, ptr->A);
						ptr->R = posterize(ptr->R, redPosts, ptr->A);
					}
				ptr++;
				length--;
				}
			}

			public unsafe override void Apply(ColorBgra* dst, ColorBgra* src, int length) {
				while (length > 0) {
					// Here the band test for every channel uses the source alpha, while the zero
					// check below looks at the posterized alpha.
					dst->A = posterize(src->A, alphaPosts, src->A);
					if (dst->A ==0) {
						dst->B = 0;
						dst->G = 0;
						dst->R = 0;
					} else {
						dst->B = posterize(src->B, bluePosts, src->A);
						dst->G = posterize(src->G, greenPosts, src->A);
						dst->R = posterize(src->R, redPosts, src->A);
					}
					dst++;
					src++;
					length--;
				}
			}
			/// <summary>
			/// AlphaValue, not the channel itself, decides the outcome. Outside [alphaMin,
			/// alphaMax) the channel is returned unchanged.
			/// </summary>
			private byte posterize(byte SourcePixel, byte[] PostValues,byte AlphaValue) {
				if (AlphaValue>= alphaMin && AlphaValue<alphaMax) {
				return PostValues[SourcePixel];
				} else {
				return SourcePixel ;
				}
			}
		}
	}
}
