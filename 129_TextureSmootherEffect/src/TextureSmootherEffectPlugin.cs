/*
 * A Paint.NET effect that reads the low 24 bits of each pixel (red as the high byte, blue as the
 * low byte) as a height, smooths a private copy of those heights, and draws either the smoothed
 * heights or a lit preview of them. OnSetRenderInfo copies the dialog settings into fields, builds
 * or rebuilds the nested ZBuf height buffer, and runs any requested reset or smoothing passes. All
 * of this happens before OnRender. OnRender then fills each region from the buffer, through
 * ShowHeights or Shade. The buffer lives across dialog updates, so smoothing passes add up until a
 * reset copies the source again.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using EffectHelpMenu = UtensilsPDN;

namespace TextureSmootherEffect
{
	[PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Texture Smoother")]
	public class TextureSmootherEffectPlugin : PropertyBasedEffect {
		private bool createCalled = false;

		public enum PropertyNames {
			Repetitions,
			SmoothTexture, ResetTexture,
			MakeTransparentFar, DoNotMoveFar,
			ShowShading, ShowAsOpaque, TextureHeightScale, AmbientLightIntensity,
			DirectionalLightDirection, DirectionalLightIntensity, Specularity, SpecularConcentration
		}

		private string createDialogName = "none";
		private int previousStart = -1;
		private int previousReset = -1;

		private bool hasDialog = false;

		/// <summary>
		/// Smoothed heights, kept across OnSetRenderInfo calls so that repeated Smooth clicks build
		/// on earlier passes; null until the first setup.
		/// </summary>
		private ZBuf zBuf = null;

		private const double degToRad = Math.PI / 180.0;
		private ColorBgra shadeColor = ColorBgra.White;

		/// <summary>
		/// Unit vector toward the directional light, written by GetDirectionalLightDirection and
		/// dotted with surface normals in Shade.
		/// </summary>
		private float lX, lY, lZ;
		/// <summary>
		/// Half of zScale, because the gradient is a central difference that spans two pixels.
		/// </summary>
		private float nzScale;
		private float zScale;

		/// <summary>
		/// Largest 24-bit height. Heights are masked with it, and it is the clamp limit in
		/// FloatToZ.
		/// </summary>
		private const int zRange = 0xffffff;
		private const float zRescale = 1.0f / zRange;
		private const int cRange = 255;
		private const float lRescale = 1.0f / 255.0f;
		private const float specRescale = cRange;

		/// <summary>
		/// Copies of the token values, refreshed on every OnSetRenderInfo call.
		/// </summary>
		private int Repetitions;
		private byte SmoothTexture;
		private byte ResetTexture;
		private bool MakeTransparentFar;
		private bool DoNotMoveFar;
		private bool ShowShading;
		private bool ShowAsOpaque;
		private double TextureHeightScale;
		private double AmbientLightIntensity;
		private Tuple<double, double, double> DirectionalLightDirection;
		private double DirectionalLightIntensity;
		private double Specularity;
		private double SpecularConcentration;

		private bool doShading;
		private Surface Src;
		private Surface Dst;

		static public string StaticName {
			get {
				return "Texture Smoother";
			}
		}

		static public Image StaticIcon {
			get {
				return TextureSmootherEffect.Properties.Resources.Icon;
			}
		}

		static public string SubmenuName {
			get {
				return "Height Map";
			}
		}

		public TextureSmootherEffectPlugin() : base(StaticName, StaticIcon, SubmenuName, EffectFlags.Configurable) {
		}

		protected override PropertyCollection OnCreatePropertyCollection() {
			createCalled = true;

			List<Property> props = new List<Property>();
			props.Add(new Int32Property(PropertyNames.Repetitions, 1, 1, 100));
			// Shown as a button. A click changes this value, and CheckStart reacts only to a
			// change, not to the number itself.
			props.Add(new Int32Property(PropertyNames.SmoothTexture, 0, 0, cRange));
			props.Add(new Int32Property(PropertyNames.ResetTexture, 0, 0, cRange));
			props.Add(new BooleanProperty(PropertyNames.MakeTransparentFar, false));
			props.Add(new BooleanProperty(PropertyNames.DoNotMoveFar, false));
			props.Add(new BooleanProperty(PropertyNames.ShowShading, false));
			props.Add(new BooleanProperty(PropertyNames.ShowAsOpaque, false));
			props.Add(new DoubleProperty(PropertyNames.TextureHeightScale, 10, 0, cRange));
			props.Add(new DoubleProperty(PropertyNames.AmbientLightIntensity, 0, 0, 1));
			// The first component is not read by the shading code. The second is used as longitude
			// (-180..180) and the third as angle from vertical (0..90).
			props.Add(new DoubleVector3Property(PropertyNames.DirectionalLightDirection, 
				Tuple.Create(0.0, 0.0, 0.0),
				Tuple.Create(-180.0, -180.0, 0.0), Tuple.Create(180.0, 180.0, 90.0)));
			props.Add(new DoubleProperty(PropertyNames.DirectionalLightIntensity, 1, 0, 6));
			props.Add(new DoubleProperty(PropertyNames.Specularity, 0.2, 0, 1));
			props.Add(new DoubleProperty(PropertyNames.SpecularConcentration, 8, 1, 100));

			List<PropertyCollectionRule> rules = new List<PropertyCollectionRule>();
			// With inverse set to true, each shading setting is read-only while Show Shading is
			// unchecked.
			rules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.ShowAsOpaque, PropertyNames.ShowShading, true));
			rules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.TextureHeightScale, PropertyNames.ShowShading, true));
			rules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.AmbientLightIntensity, PropertyNames.ShowShading, true));
			rules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.DirectionalLightDirection, PropertyNames.ShowShading, true));
			rules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.DirectionalLightIntensity, PropertyNames.ShowShading, true));
			rules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.Specularity, PropertyNames.ShowShading, true));
			rules.Add(new ReadOnlyBoundToBooleanRule(PropertyNames.SpecularConcentration, PropertyNames.ShowShading, true));

			return new PropertyCollection(props, rules);
		}

		protected override ControlInfo OnCreateConfigUI(PropertyCollection props) {
			ControlInfo configUI = CreateDefaultConfigUI(props);

			configUI.SetPropertyControlValue(PropertyNames.Repetitions, ControlInfoPropertyNames.DisplayName, "Repetitions");

			// Checkboxes and buttons get an empty display name, so their description or button
			// text is the only label shown.
			configUI.SetPropertyControlValue(PropertyNames.SmoothTexture, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlType(PropertyNames.SmoothTexture, PropertyControlType.Button);
			configUI.SetPropertyControlValue(PropertyNames.SmoothTexture, ControlInfoPropertyNames.ButtonText, "Smooth Texture");
			configUI.SetPropertyControlValue(PropertyNames.ResetTexture, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlType(PropertyNames.ResetTexture, PropertyControlType.Button);
			configUI.SetPropertyControlValue(PropertyNames.ResetTexture, ControlInfoPropertyNames.ButtonText, "Reset Texture");
			configUI.SetPropertyControlValue(PropertyNames.MakeTransparentFar, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlValue(PropertyNames.MakeTransparentFar, ControlInfoPropertyNames.Description, "Treat Transparent Pixels as Far (Resets texture if changed)");
			configUI.SetPropertyControlValue(PropertyNames.DoNotMoveFar, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlValue(PropertyNames.DoNotMoveFar, ControlInfoPropertyNames.Description, "Don't Move Far Pixels");

			configUI.SetPropertyControlValue(PropertyNames.ShowShading, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlValue(PropertyNames.ShowShading, ControlInfoPropertyNames.Description, "Show Shading (Disable before exiting)");
			configUI.SetPropertyControlValue(PropertyNames.ShowAsOpaque, ControlInfoPropertyNames.DisplayName, string.Empty);
			configUI.SetPropertyControlValue(PropertyNames.ShowAsOpaque, ControlInfoPropertyNames.Description, "Show All Pixels as Opaque");

			configUI.SetPropertyControlValue(PropertyNames.TextureHeightScale, ControlInfoPropertyNames.DisplayName, "Texture Height Scale");
			configUI.SetPropertyControlValue(PropertyNames.TextureHeightScale, ControlInfoPropertyNames.LargeChangeValue, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.TextureHeightScale, ControlInfoPropertyNames.SmallChangeValue, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.TextureHeightScale, ControlInfoPropertyNames.UpDownIncrement, 0.01);
			configUI.SetPropertyControlValue(PropertyNames.AmbientLightIntensity, ControlInfoPropertyNames.DisplayName, "Ambient Light Intensity");
			configUI.SetPropertyControlValue(PropertyNames.AmbientLightIntensity, ControlInfoPropertyNames.LargeChangeValue, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.AmbientLightIntensity, ControlInfoPropertyNames.SmallChangeValue, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.AmbientLightIntensity, ControlInfoPropertyNames.UpDownIncrement, 0.01);
			configUI.SetPropertyControlValue(PropertyNames.DirectionalLightDirection, ControlInfoPropertyNames.DisplayName, "Directional Light Direction");
			configUI.SetPropertyControlType(PropertyNames.DirectionalLightDirection, PropertyControlType.RollBallAndSliders);
			configUI.SetPropertyControlValue(PropertyNames.DirectionalLightIntensity, ControlInfoPropertyNames.DisplayName, "Directional Light Intensity");
			configUI.SetPropertyControlValue(PropertyNames.DirectionalLightIntensity, ControlInfoPropertyNames.LargeChangeValue, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.DirectionalLightIntensity, ControlInfoPropertyNames.SmallChangeValue, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.DirectionalLightIntensity, ControlInfoPropertyNames.UpDownIncrement, 0.01);
			configUI.SetPropertyControlValue(PropertyNames.Specularity, ControlInfoPropertyNames.DisplayName, "Specularity");
			configUI.SetPropertyControlValue(PropertyNames.Specularity, ControlInfoPropertyNames.LargeChangeValue, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.Specularity, ControlInfoPropertyNames.SmallChangeValue, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.Specularity, ControlInfoPropertyNames.UpDownIncrement, 0.01);
			configUI.SetPropertyControlValue(PropertyNames.SpecularConcentration, ControlInfoPropertyNames.DisplayName, "Specular Concentration (Exponent)");
			configUI.SetPropertyControlValue(PropertyNames.SpecularConcentration, ControlInfoPropertyNames.LargeChangeValue, 0.25);
			configUI.SetPropertyControlValue(PropertyNames.SpecularConcentration, ControlInfoPropertyNames.SmallChangeValue, 0.05);
			configUI.SetPropertyControlValue(PropertyNames.SpecularConcentration, ControlInfoPropertyNames.UpDownIncrement, 0.01);

			return configUI;
		}

		/// <summary>
		/// Runs before any OnRender call for a settings change, so all smoothing finishes here and
		/// rendering only reads the buffer. The button values fit in a byte because their range is
		/// 0..255.
		/// </summary>
		protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs) {
			hasDialog = true;

			Repetitions = newToken.GetProperty<Int32Property>(PropertyNames.Repetitions).Value;
			SmoothTexture = (byte)newToken.GetProperty<Int32Property>(PropertyNames.SmoothTexture).Value;
			ResetTexture = (byte)newToken.GetProperty<Int32Property>(PropertyNames.ResetTexture).Value;
			MakeTransparentFar = newToken.GetProperty<BooleanProperty>(PropertyNames.MakeTransparentFar).Value;
			DoNotMoveFar = newToken.GetProperty<BooleanProperty>(PropertyNames.DoNotMoveFar).Value;
			ShowShading = newToken.GetProperty<BooleanProperty>(PropertyNames.ShowShading).Value;
			ShowAsOpaque = newToken.GetProperty<BooleanProperty>(PropertyNames.ShowAsOpaque).Value;
			TextureHeightScale = newToken.GetProperty<DoubleProperty>(PropertyNames.TextureHeightScale).Value;
			AmbientLightIntensity = newToken.GetProperty<DoubleProperty>(PropertyNames.AmbientLightIntensity).Value;
			DirectionalLightDirection = newToken.GetProperty<DoubleVector3Property>(PropertyNames.DirectionalLightDirection).Value;
			DirectionalLightIntensity = newToken.GetProperty<DoubleProperty>(PropertyNames.DirectionalLightIntensity).Value;
			Specularity = newToken.GetProperty<DoubleProperty>(PropertyNames.Specularity).Value;
			SpecularConcentration = newToken.GetProperty<DoubleProperty>(PropertyNames.SpecularConcentration).Value;

			bool prevShowShading = doShading;
			ProcessOnSetRenderInfo(DstArgs.Surface, SrcArgs.Surface);
			if (!hasDialog && prevShowShading) {
				doShading = false;
				ShowHeightsInSelection(EnvironmentParameters.GetSelection(srcArgs.Surface.Bounds));
			}

			base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
		}

		private void ProcessOnSetRenderInfo(Surface dst, Surface src) {
			InitVariables(dst, src);

			// A new buffer, or a change to the transparent-as-far mode, copies the source again,
			// because that mode changes how heights are read. A change to DoNotMoveFar alone only
			// switches the smoothing rule and keeps the current heights.
			if (zBuf == null || MakeTransparentFar != zBuf.MakeTransparentFar) {
				if (zBuf == null) {
					zBuf = new ZBuf();
				}
				zBuf.DoNotMoveFar = DoNotMoveFar;
				zBuf.MakeTransparentFar = MakeTransparentFar;
				CopySrcToZBuf();
			}
			else {
				zBuf.DoNotMoveFar = DoNotMoveFar;
			}

			ProcessStartOrReset();
		}

		private void InitVariables(Surface dst, Surface src) {
			Dst = dst;
			Src = src;

			// The light setup only happens when shading is on, so Shade must never run unless
			// doShading is true.
			doShading = hasDialog && ShowShading;
			if (doShading) {
				SetUpShading();
			}
		}

		private void GetDirectionalLightDirection(Tuple<double, double, double> dir) {
			double longitude = degToRad * dir.Item2;
			double latitude = degToRad * dir.Item3;

			// The name says cosine, but this is sin(latitude). The third component runs from 0
			// to 90, measured from the vertical, so 0 gives the light (0, 0, 1) pointing straight
			// down onto the surface.
			double cosLatitude = Math.Sin(latitude);
			lX = (float)(-Math.Cos(longitude) * cosLatitude);
			lY = (float)(-Math.Sin(longitude) * cosLatitude);
			lZ = (float)Math.Cos(latitude);
		}

		/// <summary>
		/// Turns a 2D offset into a unit light vector. Both zero means straight down, (0, 0, 1).
		/// Otherwise the offset is scaled and lZ fills in the rest so the vector has length one.
		/// </summary>
		private void GetDirectionalLightDirection(Pair<double, double> dir) {
			double longitude = -dir.First;
			double latitude = -dir.Second;
			if (longitude == 0 && latitude == 0) {
				lX = lY = 0;
				lZ = 1;
				return;
			}

			double lx = Math.Abs(longitude);
			double ly = Math.Abs(latitude);
			// Example: inputs (-0.5, -0.5) give lx = ly = 0.5 and a factor of about 0.7071. Then
			// lX = lY ≈ 0.3536 and lZ = sqrt(1 - 0.25) ≈ 0.866. For (1, 0) the factor is 0.999999,
			// so the value under the root stays just above zero.
			double factor = 0.999999 * Math.Sqrt(Math.Max(lx, ly) / (lx + ly));
			longitude *= factor;
			latitude *= factor;
			lX = (float)longitude;
			lY = (float)latitude;
			lZ = (float)Math.Sqrt(1.0 - longitude * longitude - latitude * latitude);
		}

		/// <summary>
		/// Splits the directional intensity between a diffuse part, (1 - spec) * intensity, and a
		/// specular part, spec * intensity * 255. The specular part adds straight to 0..255 channel
		/// values, while the diffuse part multiplies the color.
		/// </summary>
		private void SetUpShading() {
			float dirInt = (float)DirectionalLightIntensity;
			float spec = (float)Specularity;
			float specFriction = spec * dirInt;
			specB = specG = specR = specFriction * specRescale;
			specular = spec != 0.0f;
			specExp = SpecularConcentration;
			GetDirectionalLightDirection(DirectionalLightDirection);
			specFriction = (1.0f - spec) * dirInt;
			dirB = dirG = dirR = specFriction;
			ambB = ambG = ambR = (float)AmbientLightIntensity;
			// Turns the 0..0xffffff height units from the ZBuf indexer into scaled units. A
			// full-range height step then counts as TextureHeightScale units.
			zScale = zRescale * (float)TextureHeightScale;
			nzScale = 0.5f * zScale;
		}

		/// <summary>
		/// The reset check runs first. If both buttons changed in the same update, CheckReset moves
		/// the smooth baseline forward, so the reset happens and no smoothing runs.
		/// </summary>
		private void ProcessStartOrReset() {
			if (CheckReset()) {
				CopySrcToZBuf();
			}

			if (CheckStart()) {
				// A cancel stops between passes. The passes already run stay in the buffer.
				for (int i = 0; i < Repetitions; ++i) {
					if (IsCancelRequested) {
						return;
					}
					zBuf.Smooth();
				}
			}
		}

		/// <summary>
		/// Only the bounding rectangle of the selection is buffered, so later reads must stay
		/// within it or its one-pixel border.
		/// </summary>
		private void CopySrcToZBuf() {
			zBuf.CopySelection(Src, EnvironmentParameters.GetSelection(Src.Bounds).GetBoundsInt());
		}

		/// <summary>
		/// The first call only records the current value. A later change returns true once, then
		/// updates both baselines so the same value does not trigger again.
		/// </summary>
		private bool CheckStart() {
			if (previousStart == -1) {
				previousStart = SmoothTexture;
			}
			if (previousStart != SmoothTexture) {
				previousStart = SmoothTexture;
				previousReset = ResetTexture;
				return true;
			}
			return false;

		}

		/// <summary>
		/// Works the same way as CheckStart, for the Reset button. It also moves the smooth
		/// baseline, which drops any Smooth click made in the same update.
		/// </summary>
		private bool CheckReset() {
			if (previousReset == -1) {
				previousReset = ResetTexture;
			}
			if (previousReset != ResetTexture) {
				previousReset = ResetTexture;
				previousStart = SmoothTexture;
				return true;
			}
			return false;
		}

		protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props) {
			// Change the effect's window title
			props[ControlInfoPropertyNames.WindowTitle].Value = "Texture Smoother";
			// Add help button to effect UI
			EffectHelpMenu.HelpMenu.EnableMenuIndirectUI(props, TextureSmootherEffect.Properties.Resources.Help);
			base.OnCustomizeConfigUIWindowProperties(props);
		}

		private void OnWindowHelpButtonClicked(IWin32Window owner, string helpContent) {
			EffectHelpMenu.HelpMenu hm = new EffectHelpMenu.HelpMenu();
			hm.ShowMenu(this, StaticName, StaticIcon, helpContent, 640);
		}

		/// <summary>
		/// Every region in the given range is drawn from the precomputed buffer. No smoothing
		/// happens here.
		/// </summary>
		protected override void OnRender(Rectangle[] rois, int startIndex, int length) {
			if (length == 0) {
				return;
			}

			for (int i = startIndex; i < startIndex + length; ++i) {
				Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
			}
		}

		const int maxZ = zRange;
		const float maxfZ = maxZ;
		/// <summary>
		/// Keeps only the alpha byte of a BGRA value, so the source transparency can be joined with
		/// a 24-bit height.
		/// </summary>
		const uint alphaMask = 0xff000000;
		const float zRangeFrac = 65536f;

		void Render(Surface dst, Surface src, Rectangle rect) {
			if (doShading) {
				Shade(rect);
				return;
			}
			ShowHeights(rect);
		}

		/// <summary>
		/// Writes the rounded heights back as the color channels and keeps each pixel's source
		/// alpha.
		/// </summary>
		void ShowHeights(Rectangle rect) {
			ColorBgra bgra = ColorBgra.Black;
			for (int y = rect.Top; y < rect.Bottom; y++) {
				if (IsCancelRequested) {
					return;
				}
				for (int x = rect.Left; x < rect.Right; x++) {
					uint alpha = alphaMask & Src.GetPointUnchecked(x, y).Bgra;
					bgra.Bgra = alpha | FloatToZ(zBuf[x, y]);
					Dst[x, y] = bgra;
				}
			}
		}

		/// <summary>
		/// Like ShowHeights, but it walks the selection's bounding box and writes only the pixels
		/// inside the selection region.
		/// </summary>
		void ShowHeightsInSelection(PdnRegion selection) {
			Rectangle rect = selection.GetBoundsInt();
			ColorBgra bgra = ColorBgra.Black;
			for (int y = rect.Top; y < rect.Bottom; y++) {
				if (IsCancelRequested) {
					return;
				}
				for (int x = rect.Left; x < rect.Right; x++) {
					if (selection.IsVisible(x, y)) {
						uint alpha = alphaMask & Src.GetPointUnchecked(x, y).Bgra;
						bgra.Bgra = alpha | FloatToZ(zBuf[x, y]);
						Dst[x, y] = bgra;
					}
				}
			}
		}

		void Shade(Rectangle rect) {
			ColorBgra bgra = ColorBgra.Black;
			for (int y = rect.Top; y < rect.Bottom; y++) {
				if (IsCancelRequested) {
					return;
				}
				for (int x = rect.Left; x < rect.Right; x++) {
					// With ShowAsOpaque the shaded white keeps its full alpha. Otherwise the
					// source pixel's alpha is applied.
					Dst[x, y] = ShowAsOpaque ? Shade(x, y) : Shade(x, y).NewAlpha(Src[x, y].A);
				}
			}
		}

		/// <summary>
		/// Rounds by adding 0.5 and clamps the result to 0..zRange before it goes into the low 24
		/// bits.
		/// </summary>
		uint FloatToZ(float f) {
			int i = (int)(f + 0.5f);
			if (i < 0) {
				i = 0;
			}
			else if (i > zRange) {
				i = zRange;
			}
			return (uint)i;
		}

		/// <summary>
		/// A central difference. It reads the neighbors on both sides, which is why ZBuf keeps a
		/// one-pixel border around the selection.
		/// </summary>
		void GetSurfaceGradient(int x, int y, out float dX, out float dY) {
			dX = nzScale * (zBuf[x + 1, y] - zBuf[x - 1, y]);
			dY = nzScale * (zBuf[x, y + 1] - zBuf[x, y - 1]);
		}

		ColorBgra Shade(int x, int y) {
			float dX, dY;
			GetSurfaceGradient(x, y, out dX, out dY);
			// The normal of the height surface z = h(x, y) points along (dX, dY, 1). Dividing by
			// its length makes it a unit vector, and denom itself is the z component.
			float denom = 1.0f / (float)Math.Sqrt(1f + dX * dX + dY * dY);
			float nX = dX * denom;
			float nY = dY * denom;
			return Shade(shadeColor, nX, nY, denom);
		}

		/// <summary>
		/// Per-channel light factors set by SetUpShading. The channels are always equal here,
		/// because the light is white.
		/// </summary>
		private float ambB, ambG, ambR;
		private float dirB, dirG, dirR;
		private float specB, specG, specR;
		private bool specular;
		private double specExp;

		/// <summary>
		/// Ambient plus Lambert diffuse light: cosIJ is N·L, clamped at zero so surfaces facing
		/// away from the light get only ambient light. A zero-alpha color is returned unchanged.
		/// </summary>
		ColorBgra Shade(ColorBgra pixelColor, float nX, float nY, float nZ) {
			float blue = pixelColor.B;
			float green = pixelColor.G;
			float red = pixelColor.R;
			byte alpha = pixelColor.A;
			if (alpha == 0) {
				return pixelColor;
			}

			float cosIJ = nX * lX + nY * lY + nZ * lZ;
			if (cosIJ < 0.0f) {
				cosIJ = 0.0f;
			}
			float newBlue = (ambB + cosIJ * dirB) * blue;
			float newGreen = (ambG + cosIJ * dirG) * green;
			float newRed = (ambR + cosIJ * dirR) * red;

			if (specular) {
				// The z component of the reflected light, 2(N·L)N - L, which is the cosine to a
				// viewer looking straight down. It is raised to SpecularConcentration to narrow
				// the highlight.
				float cosRI = 2.0f * cosIJ * nZ - lZ;
				if (cosRI > 0.0f) {
					float reflection = (float)Math.Pow(cosRI, specExp);
					newBlue += (reflection * specB);
					newGreen += (reflection * specG);
					newRed += (reflection * specR);
				}
			}

			// The 0.5 makes the byte cast below round to the nearest value instead of truncating.
			newBlue += 0.5f;
			newGreen += 0.5f;
			newRed += 0.5f;
			// If any channel would overflow a byte, all three are scaled by the same factor, so
			// the color keeps its ratios instead of being clipped one channel at a time.
			if (newBlue >= 256f || newGreen >= 256f || newRed >= 256f) {
				RescaleColor(ref newBlue, ref newGreen, ref newRed);
			}

			return ColorBgra.FromBgra((byte)newBlue, (byte)newGreen, (byte)newRed, alpha);
		}

		/// <summary>
		/// Just under 256, so after rescaling the largest channel casts to 255 and never wraps to
		/// 0.
		/// </summary>
		const float maxColor = 255.9f;

		/// <summary>
		/// Example: channels 300.5, 300.5, 150.5 give a factor of 255.9 / 300.5 ≈ 0.8516, which
		/// yields 255.9, 255.9 and about 128.2, so 255, 255 and 128 as bytes.
		/// </summary>
		void RescaleColor(ref float b, ref float g, ref float r) {
			float max = b;
			if (max < g) {
				max = g;
			}
			if (max < r) {
				max = r;
			}
			float factor = maxColor / max;
			r *= factor;
			g *= factor;
			b *= factor;
		}

		/// <summary>
		/// Holds heights times 8, which gives 3 fractional bits for repeated averaging. The arrays
		/// are (width + 2) by (height + 2), with a fixed one-cell border taken from the pixels
		/// around the selection.
		/// </summary>
		class ZBuf
		{
			public ZBuf() {
				zBuf = zOutBuf = null;
				makeTransparentFar = false;
				doNotMoveFar = false;
			}

			public bool MakeTransparentFar {
				get {
					return makeTransparentFar;
				}
				set {
					makeTransparentFar = value;
				}
			}

			public bool DoNotMoveFar {
				get {
					return doNotMoveFar;
				}
				set {
					doNotMoveFar = value;
				}
			}

			/// <summary>
			/// Fills the interior from the selection and the border from the rows and columns just
			/// outside it. Where the selection touches the image edge, the edge pixel is used
			/// again.
			/// </summary>
			public void CopySelection(Surface surf, Rectangle selection) {
				srcSurf = surf;
				left = selection.Left;
				right = selection.Right;
				top = selection.Top;
				bottom = selection.Bottom;
				width = selection.Width;
				height = selection.Height;
				// The arrays are reallocated only when the size changes. Otherwise they are
				// overwritten in place.
				if (Width != width || Height != height) {
					zWidth = width + 2;
					zHeight = height + 2;
					zBuf = new uint[zWidth, zHeight];
					zOutBuf = new uint[zWidth, zHeight];
				}
				// Example: a selection starting at x = 0 gives edgeLeft = 0, so the left border
				// copies column 0. edgeRight starts one past the last column and is clamped to
				// Width - 1.
				edgeLeft = left - 1;
				edgeRight = right;
				edgeTop = top - 1;
				edgeBottom = bottom;
				if (edgeLeft < 0) {
					edgeLeft = 0;
				}
				if (edgeRight >= surf.Width) {
					edgeRight = surf.Width - 1;
				}
				if (edgeTop < 0) {
					edgeTop = 0;
				}
				if (edgeBottom >= surf.Height) {
					edgeBottom = surf.Height - 1;
				}
				zBuf[0, 0] = SurfZ(edgeLeft, edgeTop);
				int ri;
				for (int i = 0; i < width; i++) {
					zBuf[i + 1, 0] = SurfZ(i + left, edgeTop);
				}
				zBuf[zWidth - 1, 0] = SurfZ(edgeRight, edgeTop);
				for (int j = 0; j < height; j++) {
					ri = j + 1;
					int y = j + top;
					zBuf[0, ri] = SurfZ(edgeLeft, y);
					for (int i = 0; i < width; i++) {
						zBuf[i + 1, ri] = SurfZ(i + left, y);
					}
					zBuf[zWidth - 1, ri] = SurfZ(edgeRight, y);
				}
				ri = zHeight - 1;
				zBuf[0, ri] = SurfZ(edgeLeft, edgeBottom);
				for (int i = 0; i < width; i++) {
					zBuf[i + 1, ri] = SurfZ(i + left, edgeBottom);
				}
				zBuf[zWidth - 1, ri] = SurfZ(edgeRight, edgeBottom);

				// The border is copied into the output buffer too, because Smooth writes only
				// interior cells and then swaps the two arrays. Without this, the border would
				// hold stale or zero values after the first swap.
				ri = zHeight - 1;
				for (int i = 0; i < zWidth; i++) {
					zOutBuf[i, 0] = zBuf[i, 0];
					zOutBuf[i, ri] = zBuf[i, ri];
				}
				int rr = zWidth - 1;
				for (int j = 1; j < ri; j++) {
					zOutBuf[0, j] = zBuf[0, j];
					zOutBuf[rr, j] = zBuf[rr, j];
				}
			}

			/// <summary>
			/// Every cell reads only the old buffer and writes only the new one, so the result does
			/// not depend on scan order. The swap then makes the new values current.
			/// </summary>
			public void Smooth() {
				uint[,] b;
				for (int y = 1; y <= height; y++) {
					for (int x = 1; x <= width; x++) {
						AdjustZs(x, y);
					}
				}
				b = zOutBuf;
				zOutBuf = zBuf;
				zBuf = b;
			}

			/// <summary>
			/// Weights the center 4/8 and each of the four neighbors 1/8. The + 4 rounds before the
			/// shift, since + binds tighter than &gt;&gt;. The largest sum, 8 * (0xffffff &lt;&lt;
			/// 3), still fits in a uint.
			/// </summary>
			void AdjustZs(int x, int y) {
				uint z, ze, zn, zs, zw, EvenAverage, OddAverage;
				if (doNotMoveFar) {
					z = zBuf[x, y];
					if (z == 0) {
						zOutBuf[x, y] = z;
						return;
					}
					zn = zBuf[x, y - 1];
					zs = zBuf[x, y + 1];
					zw = zBuf[x - 1, y];
					ze = zBuf[x + 1, y];
					// A zero height is treated as far and is never moved. If either cell of a
					// vertical or horizontal pair is zero, the pair counts as two copies of the
					// center. Example: center 800, north 0, south 1000, west 800, east 800 gives
					// (3200 + 1600 + 1600 + 4) >> 3 = 800, while the plain rule gives 725.
					EvenAverage = (zn == 0 || zs == 0) ? z + z : zn + zs;
					OddAverage = (zw == 0 || ze == 0) ? z + z : zw + ze;
					zOutBuf[x, y] = (z << 2) + EvenAverage + OddAverage + 4 >> 3;
				}
				else {
					uint z0 = zBuf[x, y];
					uint zn0 = zBuf[x, y - 1];
					uint zs0 = zBuf[x, y + 1];
					uint zw0 = zBuf[x - 1, y];
					uint ze0 = zBuf[x + 1, y];
					zOutBuf[x, y] = (z0 << 2) + zn0 + zs0 + zw0 + ze0 + 4 >> 3;
				}
			}

			/// <summary>
			/// Takes the 24-bit height from the BGRA value and shifts it up by 3 for the fractional
			/// bits. When z equals the whole value, the alpha byte is zero, so with
			/// makeTransparentFar a fully transparent pixel becomes height 0.
			/// </summary>
			uint SurfZ(int x, int y) {
				uint bgra = srcSurf.GetPointUnchecked(x, y).Bgra;
				uint z = zRange & bgra;
				if (makeTransparentFar && z == bgra) {
					z = 0;
				}
				return z << 3;
			}

			/// <summary>
			/// Takes image coordinates, moves them into buffer indices through the one-cell border,
			/// and rounds away the 3 fractional bits. Coordinates from left - 1 through right are
			/// valid.
			/// </summary>
			public int this[int x, int y]
			{
				get {
					return (int)((zBuf[x - left + 1, y - top + 1] + 4u) >> 3);
				}
			}

			/// <summary>
			/// Derived from the current array minus its border. CopySelection compares it with the
			/// new size to decide whether to reallocate.
			/// </summary>
			public int Width
			{
				get {
					return (zBuf == null) ? 0 : zBuf.GetLength(0) - 2;
				}
			}

			public int Height
			{
				get {
					return (zBuf == null) ? 0 : zBuf.GetLength(1) - 2;
				}
			}

			private uint[,] zBuf, zOutBuf;
			private Surface srcSurf;
			private int left, right, top, bottom;
			private int width, height;
			private int zWidth, zHeight;
			private int edgeLeft, edgeRight, edgeTop, edgeBottom;
			private bool makeTransparentFar;
			private bool doNotMoveFar;
		}
	}
}
