using PaintDotNet;
using PaintDotNet.Effects;
using System;
using System.Drawing;
using System.Windows.Forms;

using TextureMergerEffect.Properties;
using UtensilsPDN;

namespace TextureMergerEffect
{
	[EffectCategory(EffectCategory.Effect)]
	[PluginSupportInfo(typeof(UtensilsPDN.PropertyBasedEffectEZ.PluginSupportInfo), DisplayName = "Texture Merger")]
	public class TextureMergerEffectPlugin : PropertyBasedEffectEZ
	{
		// EffectInfo is shared by every effect built on PropertyBasedEffectEZ, so each new instance sets
		// it to this effect's settings: field initializers run before the base constructor reads it.
		private readonly bool effectInfoSet = SetEffectInfo();

		static bool SetEffectInfo()
		{
			EffectInfo.MenuName = "Texture Merger";
			EffectInfo.TitleBarName = "Texture Merger";
			EffectInfo.Submenu = "Height Map";
			EffectInfo.Uri = "http://forums.getpaint.net/index.php?/topic/110518-texture-merger/";
			EffectInfo.HelpMenuHeight = 640;
			EffectInfo.HelpMenuText = Resources.Help;
			EffectInfo.Icon = Resources.Icon;
			return true;
		}

		#region Control Values

		// clipboard image controls
		private int ImgSource;
		private double ImgScale = 1.0;
		private double ImgXYProp;
		private Pair<double, double> ImgOffset = new Pair<double,double>(0.0, 0.0);
		private double ImgRotation;
		private int ImgMappingMethod;
		private bool TexScaleDisplacementScale;
		private bool TexScaleHeightRange;
		private double TexHeightScale = 10.0;
		private double TexDisplacementScale = 1.0;

		// height merging controls
		private int MergeMethod;
		private bool AlphaBlendCbZ;
		private bool MakeWindowZTransparent;

		private bool Antialias;
		private bool ShowShading;

		// ambient and directional lights, and specular
		private ColorBgra AmbLightColor = ColorBgra.FromBgr(0, 0, 0);
		private ColorBgra DirLightColor = ColorBgra.FromBgr(255, 255, 255);

		private Tuple<double, double, double> DirLightDirection = new Tuple<double, double, double>(0, 0, 0);
		private double DirLightIntensity = 1.0;
		private double Specularity = 0.2;
		private double SpecularConcentration = 8.0;

		private int AntialiasQuality = 4;

		private bool UseHighPrecision = true;

		private int MergedAlphaSource = 1;

		private double WinZScale = 1.0;
		private double CbZScale = 1.0;

		/// <summary>
		/// Heights span 0 to 2^24-1, so in high-precision output a height fits the 24 colour bits
		/// of a pixel and the alpha byte stays free.
		/// </summary>
		const int zRange = 0xffffff;	// height map range of 2^24
		const float zMax = (float)zRange;
		const float zRescale = 1.0f / (float)zRange;

		/// <summary>
		/// Maps the full height range onto 0..255 for low-precision output. For example, zRange
		/// maps to 255.
		/// </summary>
		const float zToByteScale = (float)byte.MaxValue / (float)zRange;
		const double degToRad = Math.PI / 180.0;

		const int cRange = 0xff;
		const float lRescale = 1.0f / (float)cRange;
		const float specRescale = (float)cRange;
		const float alphaRescale = 1.0f / (float)cRange;

		const double MaxXYScale = 12.0;

		/// <summary>
		/// The order of each choice list is the stored control value; the switches and tests below
		/// use these positions.
		/// </summary>
		string[] ImgSourceChoices = { "Clipboard", "Clipboard (Clamped)", "Clipboard (Tiled)", "Clipboard (Alternately Tiled)",
			"Clipboard (Brick Tiled)" };
		string[] AlphaSourceChoices = { "All Opaque", "Window Alpha", "Clipboard Alpha", "Composite Alpha" };
		string[] MappingMethodChoices = {"No Displacement", "Surface Offset 1", "Surface Offset 2", "Gradient",
			"Gradient-Z", "Refraction", "Reflection", "Reflection (with Re-Reflection)", "Reflection (Ignore Height)",
			"Faux Reflection", "Faux Reflection (Ignore Height)" };
		/// <summary>
		/// Index 5 and index 7 both merge with ZMergeClipboard. Only index 7 is cast to
		/// MergeZTypes.ZMergeClipboard and so turns displacement off. Index 5,
		/// ZMergeDisplacedClipboard, keeps it.
		/// </summary>
		string[] MergingMethodChoices = {"Add", "Subtract", "Multiply", "Maximum", "Minimum", "Clipboard", "Window",
			"Clipboard (No Displacement)" };

		/// <summary>
		/// The entries must stay in the same order as MergingMethodChoices and MergeZTypes, because
		/// MergeMethod indexes this array and is also cast to MergeZTypes.
		/// </summary>
		MergeWinAndCbZ[] MergeZMethods = {new MergeWinAndCbZ(ZMergeAdd), new MergeWinAndCbZ(ZMergeSubtract),
			new MergeWinAndCbZ(ZMergeMultiply), new MergeWinAndCbZ(ZMergeMaximum), new MergeWinAndCbZ(ZMergeMinimum),
			new MergeWinAndCbZ(ZMergeClipboard), new MergeWinAndCbZ(ZMergeWindow), new MergeWinAndCbZ(ZMergeClipboard) };

		/// <summary>
		/// The values are matched by position to MergeMethod, so their order must not change.
		/// </summary>
		private enum MergeZTypes
		{
			ZMergeAdd,
			ZMergeSubtract,
			ZMergeMultiply,
			ZMergeMaximum,
			ZMergeMinimum,
			ZMergeDisplacedClipboard,
			ZMergeWindow,
			ZMergeClipboard
		}

		readonly ColorBgra WhitePixel = ColorBgra.White;

		/// <summary>
		/// Chosen so that ImgXYProp = ±1 gives an x/y scale ratio of 1/sqrt(12) or sqrt(12):
		/// (1.8117 - 1) / (1.8117 + 1) ≈ 0.2887. That makes the extremes differ by a factor of 12,
		/// matching MaxXYScale.
		/// </summary>
		readonly float XYPropConst = (float)((Math.Sqrt(12.0) + 1.0) / (Math.Sqrt(12.0) - 1.0));

		bool ImgOffsetToWindow = true;

		/// <summary>
		/// The returned control indexes follow creation order. The rules at the end disable index
		/// ranges, so inserting or reordering controls changes which controls those rules reach.
		/// </summary>
		protected override void ProcessControlValues()
		{
			// Clipboard image controls.

			int imgSourceIdx = pc.DropDownList("Clipboard Image", ref ImgSource, ImgSourceChoices);

			pc.DoubleSliderDecimalPlaces = 4;
			pc.DoubleSlider("Clipboard Image Size", ref ImgScale, 0, 10.0);

			pc.DoubleSlider("Clipboard Image XY Proportion", ref ImgXYProp, -1.0, 1.0);

			pc.PanSliderDecimalPlaces = 3;
			pc.PanSliderStandardBounds("Clipboard Image Offset", ref ImgOffset);

			pc.AngleChooserDecimalPlaces = 1;
			int imgRotationIdx = pc.AngleChooser("Clipboard Image Rotation", ref ImgRotation);

			// Height-Map Mapping controls.
			int mapMethodIdx = pc.DropDownList("Clipboard Image Mapping Method", ref ImgMappingMethod,
				MappingMethodChoices);
			int scaleDispIdx = pc.CheckBox("Scale Mapping Displacement by One-Tenth", ref TexScaleDisplacementScale);
			pc.DoubleSlider("Mapping Displacement", ref TexDisplacementScale, 0, 50.0);

			// Merged height-map controls

			pc.CheckBox("Scale Merged Height-Map Height by Ten", ref TexScaleHeightRange);

			pc.DoubleSliderDecimalPlaces = 3;
			pc.DoubleSlider("Merged Height-Map Height", ref TexHeightScale, 0.0, 100.0);

			pc.DoubleSlider("Merged Height-Map Height Curvature", ref TexHeightCurvature, -1.0, 1.0);

			int mergedAlphaIdx = pc.DropDownList("Merged Height-Map Alpha Source", ref MergedAlphaSource, AlphaSourceChoices);

			// Height-Map Merging controls.
			int mergeMethodIdx = pc.DropDownList("Height Merge Method", ref MergeMethod, MergingMethodChoices);
			int AlphaBlendCbZIdx = pc.CheckBox("Weight Clipboard Heights by Opacity", ref AlphaBlendCbZ);
			int transWinZIdx = pc.CheckBox("Make Unmodified Window Heights Transparent", ref MakeWindowZTransparent);

			// Window Height-Map controls

			pc.DoubleSliderDecimalPlaces = 4;
			int winHeightIdx = pc.DoubleSlider("Window Height-Map Height", ref WinZScale, 0, 2.0);

			pc.DoubleSlider("Window Height-Map Height Offset", ref WinZOffset, -1.0, 1.0);

			pc.DoubleSliderDecimalPlaces = 3;
			int winCurvatureIdx = pc.DoubleSlider("Window Height-Map Height Curvature", ref WinZCurvature, -1.0, 1.0);

			// Clipboard Height-Map controls
			int cbDirIdx = pc.CheckBox("Invert Clipboard Height-Map Range", ref CbInvertRange);
			pc.CheckBox("Scale Clipboard Height-Map Height by One-Tenth", ref CbScaleZRange);

			pc.DoubleSliderDecimalPlaces = 4;
			pc.DoubleSlider("Clipboard Height-Map Height", ref CbZScale, 0, 2.0);

			pc.DoubleSlider("Clipboard Height-Map Height Offset", ref CbZOffset, -1.0, 1.0);

			pc.DoubleSliderDecimalPlaces = 3;
			int cbCurvatureIdx = pc.DoubleSlider("Clipboard Height-Map Height Curvature", ref CbZCurvature, -1.0, 1.0);

			// Antialias CheckBox
			int antialiasIdx = pc.CheckBox("Antialias", ref Antialias);
			// Antialias Quality slider
			int antialiasQIdx = pc.IntegerSlider("Antialias Quality", ref AntialiasQuality, 2, 6);

			// Controls for Shading.
			pc.CheckBoxPrefix = "                ---------- Shading Controls ----------              ";
			int ShowShadingIdx = pc.CheckBox("Show Shading (Disable Before Exiting)", ref ShowShading);
			pc.ColorWheel("Ambient Light Color", ref AmbLightColor);
			pc.ColorWheel("Directional Light Color", ref DirLightColor);

			pc.RollRotateControlDecimalPlaces = 1;
			pc.RollRotateControl("Directional Light Direction (Use Outer Ring to Reverse)", ref DirLightDirection);
			pc.DoubleSlider("Directional Light Intensity", ref DirLightIntensity, 0.0, 6.0);
			pc.DoubleSliderDecimalPlaces = 3;
			pc.DoubleSlider("Specularity", ref Specularity, 0.0, 1.0);
			pc.DoubleSliderDecimalPlaces = 2;
			int specExpIdx = pc.DoubleSlider("Specular Concentration (Exponent)", ref SpecularConcentration, 1.0, 100.0);

			// These rules use the index ranges captured above. For example,
			// RangeToArray(winHeightIdx, winCurvatureIdx) also covers the window height-offset
			// slider that lies between them.
			if (pc.IsAddMode) {
				var mapMethodIdxTest = pc.ListValueMatchRule(mapMethodIdx, 0);
				pc.DisableControlsIfMatch(mapMethodIdxTest, scaleDispIdx, scaleDispIdx + 1);

				pc.EnableControlsIfCheckBoxChecked(antialiasIdx, antialiasQIdx);

				pc.EnableControlsIfCheckBoxChecked(ShowShadingIdx, pc.RangeToArray(ShowShadingIdx + 1, specExpIdx));

				// Merge methods 6 (Window) and 7 (Clipboard, no displacement) ignore mapping,
				// alpha source and weighting, so those controls are disabled.
				var mergeMethodAlphaTest = pc.ListValueMatchRule(mergeMethodIdx, 6, 7);
				var mergeMethodDispTest = pc.ListValueMatchRule(mergeMethodIdx, 7);
				var mergeMethodOnlyTest = pc.ListValueMatchRule(mergeMethodIdx, 6);

				pc.DisableControlsIfMatch(mergeMethodAlphaTest, mapMethodIdx, mergedAlphaIdx, AlphaBlendCbZIdx,
					transWinZIdx);
				pc.DisableControlsIfMatch(mergeMethodDispTest, pc.RangeToArray(winHeightIdx, winCurvatureIdx));
				pc.DisableControlsIfMatch(mergeMethodOnlyTest, pc.RangeToArray(imgSourceIdx, imgRotationIdx));
				pc.DisableControlsIfMatch(mergeMethodOnlyTest, pc.RangeToArray(cbDirIdx, cbCurvatureIdx));
			}
		}

		#endregion

		#region Pixel Settings

		bool copySrc;
		float winZFactor0, winZFactor1, winZFactor2;
		float cbZFactor0, cbZFactor1, cbZFactor2;

		float zCurveScale, zCurveOffset;
		bool zIsCurved;

		// these rescale the window height map
		private double TexHeightCurvature = 0.0;
		private double WinZOffset = 0.0;
		private double WinZCurvature = 0.0;

		// these rescale the clipboard height map
		private bool CbInvertRange = false;
		private bool CbScaleZRange = false;
		private double CbZOffset = 0.0;
		private double CbZCurvature = 0.0;

		float fSrcMaxX, fSrcMaxY;
		bool alphaOpaque, alphaFromWin, alphaFromCb, alphaFromComposite;
		bool useWindowAlpha, useClipboardAlpha;

		delegate void GetDisplacement(float x, float y, float z, float dX, float dY, out float tx, out float ty);
		GetDisplacement getDisplacement;

		// true for all but Mapping Type 0 (No Displacement)
		bool doMapping;

		delegate void GetClipboardLocation(float x, float y, out float cbX, out float cbY);
		GetClipboardLocation getClipboardLocation;

		delegate float MergeWinAndCbZ(float winZ, float cbZ);
		MergeWinAndCbZ mergeWinAndCbZ;

		bool makeWindowZTransparent;
		bool alphaBlendCbZ;
		bool zFromWindow;
		bool noZMerge;
		bool needCbAlphaForDepth, needMergedAlphaForShading;

		#endregion

		#region Initial Setup

		// used in SetupRendering() to hold setup information
		private Surface Src, Dst, Img;

		// used to retain computed affine transformation parameters between
		// SetupRendering() and Render().
		private float scale, Mxx, Mxy, Mxw, Myx, Myy, Myw;

		private int srcMaxX, srcMaxY;
		private float fSrcWidth, fSrcHeight;

		// convert heightmap color values into height value reductions (adjust
		// heightmap depth).
		private float texHeightScale, dScale, nzScale, zScale;

		// clipboard image tiling sizes
		private float tileSizeX, tileSizeY, tileMaxX, tileMaxY, tileAltSizeX, tileAltSizeY, tileBrickShiftX, tileBrickSizeY;

		// light source direction components
		private float lX, lY, lZ;

		// set in SrcImageHasTransparency()
		private bool checkedForTransparency, hasTransparency;

		bool showedCbErrorMsg;

		// subpixel stuff
		private int ssXSamples, ssYSamples, ssSamples, ssTwiceSamples;
		private float ssXStart, ssYStart, ssXStep, ssYStep;
		private double ssSamplesRecip;

		/// <summary>
		/// Runs before Render and fills every field that the per-pixel code reads. Render reads
		/// them from many calls, so nothing here may depend on the rectangle being rendered.
		/// </summary>
		protected override void SetupRendering(Surface dst, Surface src)
		{
			// SetupRendering() precedes Render()... but I don't use
			// rect, merely the entire dst and src images

			Dst = dst;
			Src = src;

			if (Antialias) {
				SetupForSubpixels(AntialiasQuality, AntialiasQuality);
			}

			// Bounds come from the destination, which has the same size as the source. Height
			// lookups clamp to 0..fSrcMaxX and 0..fSrcMaxY.
			int w = Dst.Width, h = Dst.Height;
			srcMaxX = w - 1;
			srcMaxY = h - 1;
			fSrcWidth = (float)w;
			fSrcHeight = (float)h;
			fSrcMaxX = (float)srcMaxX;
			fSrcMaxY = (float)srcMaxY;

			// Specularity splits the directional light. A fraction s goes to the specular
			// highlight and (1 - s) to diffuse light, so raising specularity dims diffuse light.
			float dirLightScale = (float)Specularity;
			float scaledLight = dirLightScale * (float)DirLightIntensity;
			specB = scaledLight * DirLightColor.B;
			specG = scaledLight * DirLightColor.G;
			specR = scaledLight * DirLightColor.R;
			specular = dirLightScale != 0;
			specExp = SpecularConcentration;

			GetDirectionalLightDirection(DirLightDirection);

			// Diffuse and ambient factors are multiplied by 1/255 because Shade multiplies them by
			// a 0..255 colour. Specular factors are not, because their result is added directly as
			// a colour value.
			scaledLight = (1f - dirLightScale) * lRescale * (float)DirLightIntensity;
			dirB = scaledLight * DirLightColor.B;
			dirG = scaledLight * DirLightColor.G;
			dirR = scaledLight * DirLightColor.R;

			ambB = lRescale * AmbLightColor.B;
			ambG = lRescale * AmbLightColor.G;
			ambR = lRescale * AmbLightColor.R;

			// precompute z mapping params
			float winzScale = (float)WinZScale;
			float winzOffset = zMax * (float)WinZOffset;
			float winzCurvature = -zRescale * (float)WinZCurvature;
			float winzCurveOffset = 1f + (float)WinZCurvature;
			winZFactor0 = winzOffset;
			winZFactor1 = winzScale * winzCurveOffset;
			winZFactor2 = winzScale * winzCurvature;

			float cbzScale = (float)CbZScale;
			if (CbScaleZRange) cbzScale *= 0.1f;

			float cbzOffset = zMax * (float)CbZOffset;
			// Inverting moves the offset by the full scaled range and then negates the scale. A
			// clipboard height of 0 then maps to offset + scale*zMax, and zMax maps to offset.
			if (CbInvertRange) {
				cbzOffset += cbzScale * zMax;
				cbzScale = -cbzScale;
			}

			float cbzCurvature = -zRescale * (float)CbZCurvature;
			float cbzCurveOffset = 1f + (float)CbZCurvature;
			cbZFactor0 = cbzOffset;
			cbZFactor1 = cbzScale * cbzCurveOffset;
			cbZFactor2 = cbzScale * cbzCurvature;
			// ((cbZFactor2 * z) + cbZFactor1) * z + cbZFactor0

			zCurveScale = -zRescale * (float)TexHeightCurvature;
			zCurveOffset = 1f + (float)TexHeightCurvature;
			zIsCurved = TexHeightCurvature != 0.0;

			texHeightScale = (float)TexHeightScale;
			if (TexScaleHeightRange) {
				texHeightScale *= 10f;
			}
			// zScale converts a raw height to the displayed height. Halving it gives nzScale,
			// which turns a central difference over two pixels into a per-pixel slope.
			zScale = zRescale * texHeightScale;
			nzScale = 0.5f * zScale;

			// Check whether we have a Clipboard image...
			float xyPropConst = XYPropConst;
			float dScaleMultiplier = 1f;
			float dScaleOffset = 0f;
			copySrc = false;
			// Img is read from the clipboard only once and then kept for later setups. Without an
			// image, the message is shown only once and Render copies the source unchanged.
			if ((Img == null) && (Img = ClipboardPDN.GetClipboardImage()) == null) {
				if (!showedCbErrorMsg) {
					MessageBox.Show("Texture Merger requires a Clipboard image.", "Texture Merger",
						MessageBoxButtons.OK, MessageBoxIcon.Hand);
					showedCbErrorMsg = true;
				}
				copySrc = true;
				return;
			}

			// ...and setup stuff for it:

			tileSizeX = Img.Width;
			tileSizeY = Img.Height;

			// Alternate tiling uses a period of 2*tileMax, so the edge pixels are not repeated at
			// each mirror seam.
			tileMaxX = tileSizeX - 1f;
			tileMaxY = tileSizeY - 1f;
			tileAltSizeX = 2 * tileMaxX;
			tileAltSizeY = 2 * tileMaxY;
			tileBrickShiftX = 0.5f * tileSizeX;
			tileBrickSizeY = 2 * tileSizeY;

			// set Clipboard image correspondence modes
			switch (ImgSource) {
				case 0:
				default:
					getClipboardLocation = GetClipboardNormal;
					break;
				case 1:
					getClipboardLocation = GetClipboardClamped;
					break;
				case 2:
					getClipboardLocation = GetClipboardTiled;
					break;
				case 3:
					getClipboardLocation = GetClipboardAlternatelyTiled;
					break;
				case 4:
					getClipboardLocation = GetClipboardBrickTiled;
					break;
			}

			doMapping = ImgMappingMethod != 0;
			switch (ImgMappingMethod) {
				case 0:
				default:
					getDisplacement = NoOffset;
					break;
				case 1:
					getDisplacement = SurfaceOffset1;
					break;
				case 2:
					getDisplacement = SurfaceOffset2;
					break;
				case 3:
					getDisplacement = Gradient;
					break;
				case 4:
					getDisplacement = GradientZ;
					break;
				case 5:
					getDisplacement = Refraction;
					break;
				case 6:
					// The reflection modes add texHeightScale to dScale, so the virtual plane sits
					// above the heightmap. The NoZ variants use a negative multiplier and no
					// offset.
					getDisplacement = Reflection;
					dScaleOffset = texHeightScale;
					dScaleMultiplier = 0.1f * dScaleOffset;
					break;
				case 7:
					getDisplacement = ReflectionRereflect;
					dScaleOffset = texHeightScale;
					dScaleMultiplier = 0.1f * dScaleOffset;
					break;
				case 8:
					getDisplacement = ReflectionNoZ;
					dScaleMultiplier = -0.2f * texHeightScale;
					break;
				case 9:
					getDisplacement = FauxReflection;
					dScaleOffset = texHeightScale;
					dScaleMultiplier = 0.1f * dScaleOffset;
					break;
				case 10:
					getDisplacement = FauxReflectionNoZ;
					dScaleMultiplier = -0.2f * texHeightScale;
					break;
			}
			if (TexScaleDisplacementScale) dScaleMultiplier *= 0.1f;
			dScale = dScaleMultiplier * (float)TexDisplacementScale + dScaleOffset;

			// MergeMethod is used both as an enum and as an array index, so it must stay within
			// 0..7.
			MergeZTypes zType = (MergeZTypes)MergeMethod;
			mergeWinAndCbZ = MergeZMethods[MergeMethod];
			zFromWindow = zType == MergeZTypes.ZMergeWindow;

			// some shared conveniences
			noZMerge = zFromWindow || zType == MergeZTypes.ZMergeClipboard;
			// Window-only and undisplaced-clipboard merges ignore displacement even when a mapping
			// method is chosen.
			if (noZMerge) {
				getDisplacement = NoOffset;
			}

			if (zType == MergeZTypes.ZMergeWindow) {
				alphaOpaque = alphaFromCb = alphaFromComposite = false;
				alphaFromWin = true;
				makeWindowZTransparent = alphaBlendCbZ = false;
			} else if (zType == MergeZTypes.ZMergeClipboard) {
				alphaOpaque = alphaFromWin = alphaFromComposite = false;
				alphaFromCb = true;
				makeWindowZTransparent = alphaBlendCbZ = false;
			} else {
				alphaOpaque = (MergedAlphaSource == 0);
				alphaFromWin = (MergedAlphaSource == 1);
				alphaFromCb = (MergedAlphaSource == 2);
				alphaFromComposite = (MergedAlphaSource == 3);
				makeWindowZTransparent = MakeWindowZTransparent;
				alphaBlendCbZ = AlphaBlendCbZ;
			}

			// test feasibility of using window transparency
			useWindowAlpha = alphaFromWin || alphaFromComposite;
			useClipboardAlpha = alphaFromCb || alphaFromComposite;
			// Window alpha is dropped when the selection is fully opaque. This avoids a per-pixel
			// alpha lookup that would always return 255.
			if (useWindowAlpha && (!SrcImageHasTransparency())) {
				useWindowAlpha = false;
				// window is opaque, so use opaque alpha
				alphaFromWin = alphaFromComposite = false;
				alphaOpaque = true;
			}

			// Clipboard alpha is fetched only when it affects the output height or the alpha.
			needCbAlphaForDepth = useClipboardAlpha || alphaBlendCbZ;
			needMergedAlphaForShading = useClipboardAlpha || makeWindowZTransparent;

			float tempScale = (float)ImgScale;
			// The lower bound keeps 1/tempScale finite when the size slider is at 0.
			if (tempScale < 0.0005f) tempScale = 0.0005f;

			// scale is used here, and to calculate an upper bound on the radius of a pixel
			scale = 1f / tempScale;

			float XYProp = (float)ImgXYProp;
			float x_scale1 = xyPropConst + XYProp;
			float x_scale2 = xyPropConst - XYProp;
			float xScaleIn, yScaleInv;
			xScaleIn = x_scale2 / x_scale1;
			yScaleInv = 1f / xScaleIn;
			// Normalises the anisotropic scale by the RMS of the x and y factors, so changing the
			// proportion keeps the overall size roughly constant.
			scale *= (float)Math.Sqrt(0.5 * (xScaleIn * xScaleIn + yScaleInv * yScaleInv));
			float x_scale_div = scale * xScaleIn;
			float y_scale_div = scale * yScaleInv;

			float offX = (float)ImgOffset.First;
			float offY = (float)ImgOffset.Second;

			int left, right, top, bottom;
			if (ImgOffsetToWindow) {
				left = 0;
				right = w;
				top = 0;
				bottom = h;
			} else {
				Rectangle selection = base.EnvironmentParameters.GetSelection(Src.Bounds).GetBoundsInt();
				left = selection.Left;
				right = selection.Right;
				top = selection.Top;
				bottom = selection.Bottom;
			}

			// minor but needed calculations:

			// source bounds: half integral size
			float hsrcWidth = 0.5f * (right - left);
			float hsrcHeight = 0.5f * (bottom - top);

			// source offset
			float sxOffset = 0.5f * (right + left);
			float syOffset = 0.5f * (bottom + top);

			// size reduced to radius
			float xhSize = 0.5f * Img.Width;
			float yhSize = 0.5f * Img.Height;
			// size limit on pixel radius
			float xLimit = xhSize / x_scale_div;
			float yLimit = yhSize / y_scale_div;
			// The rotation is negated because the matrix maps window coordinates back into
			// clipboard coordinates.
			if (ImgRotation != 0.0) {
				double radians = -degToRad * ImgRotation;
				float cosine = (float)Math.Cos(radians);
				float sine = (float)Math.Sin(radians);
				// calculate rotation part of transform matrix
				Mxx = x_scale_div * cosine;
				Myy = y_scale_div * cosine;
				Mxy = x_scale_div * sine;
				Myx = -y_scale_div * sine;

				// take absolutes
				float cosineAbs = (float)Math.Abs(cosine);
				float sineAbs = (float)Math.Abs(sine);

				// and correct for rotation
				float xLimitTemp = xLimit;
				xLimit = cosineAbs * xLimit + sineAbs * yLimit;
				yLimit = cosineAbs * yLimit + sineAbs * xLimitTemp;
			} else {
				// or just scale
				Mxx = x_scale_div;
				Myy = y_scale_div;
				Mxy = Myx = 0.0f;
			}

			// correct for source and destination surface offset (the
			// following uses original width/height values):
			float mxOffsetTemp = sxOffset + offX * (xLimit + hsrcWidth);
			float myOffsetTemp = syOffset + offY * (yLimit + hsrcHeight);

			// Translation term chosen so that the window point (sxOffset, syOffset), moved by the
			// offset, maps to the clipboard image centre.
			Mxw = xhSize - Mxx * mxOffsetTemp - Mxy * myOffsetTemp;
			Myw = yhSize - Myx * mxOffsetTemp - Myy * myOffsetTemp;
		}

		/// <summary>
		/// The light vector points from the light toward the surface, hence the sign in reverse. At
		/// elevation 0, lZ is ∓1 and the light is straight overhead.
		/// </summary>
		private void GetDirectionalLightDirection(Tuple<double, double, double> dir)
		{
			double azimuth = degToRad * dir.Item2;
			double elevation = degToRad * dir.Item3;
			double tempLz = Math.Sin(elevation);
			// reverse direction when the roll exceeds 90 degrees
			float reverse = (Math.Abs(dir.Item1) <= 90.0) ? -1f : 1f;

			lX = reverse * (float)(Math.Cos(azimuth) * tempLz);
			lY = reverse * (float)(Math.Sin(azimuth) * tempLz);
			lZ = -reverse * (float)Math.Cos(elevation);
		}

		/// <summary>
		/// The result is cached across setups. A cancel during the scan returns false without
		/// caching, so a later call scans again.
		/// </summary>
		private bool SrcImageHasTransparency()
		{
			if (checkedForTransparency) {
				return hasTransparency;
			}

			Rectangle rect = base.EnvironmentParameters.GetSelection(Src.Bounds).GetBoundsInt();
			int left = rect.Left, right = rect.Right, bottom = rect.Bottom;

			for (int y = rect.Top; y < bottom; y++) {
				if (base.IsCancelRequested) {
					return false;
				}

				for (int x = left; x < right; x++) {
					// Any alpha below 255 means the selection has transparency. The scan stops at
					// the first such pixel.
					if (Src.GetPointUnchecked(x, y).A != cRange) {
						hasTransparency = true;
						checkedForTransparency = true;
						return true;
					}
				}
			}

			hasTransparency = false;
			checkedForTransparency = true;
			return false;
		}
		#endregion

		protected override void Render(Surface dst, Surface src, Rectangle rect)
		{
			int top = rect.Top, right = rect.Right, bottom = rect.Bottom, left = rect.Left;
			int y, x;
			if (copySrc) {
				for (y = top; y < bottom; y++) {
					if (base.IsCancelRequested) {
						return;
					}
					for (x = left; x < right; x++) {
						dst[x, y] = src[x, y];
					}
				}
				return;
			}

			if (ShowShading) {
				for (y = top; y < bottom; y++) {
					if (base.IsCancelRequested) {
						return;
					}
					for (x = left; x < right; x++) {
						// implements antialiasing
						dst[x, y] = Antialias ? GetShadedMergedPixelAA(x, y) : GetShadedMergedPixel(x, y);
					}
				}
				return;
			}

			ColorBgra pix = ColorBgra.White;
			// compute merged height and alpha for each pixel, then set
			for (y = top; y < bottom; y++) {
				if (base.IsCancelRequested) {
					return;
				}
				for (x = left; x < right; x++) {
					float z;
					uint a;
					if (Antialias) {
						GetMergedZandAlphaAA(x, y, out z, out a);
					} else {
						GetMergedZandAlpha(x, y, out z, out a);
					}

					if (!UseHighPrecision) {
						byte b = (byte)(zToByteScale * z + 0.5f);
						pix = ColorBgra.FromBgra(b, b, b, (byte)a);
					} else {
						// High precision packs alpha into the top byte and the rounded height into
						// the low 24 bits of the BGRA value, so the height ends up in the colour
						// channels.
						pix = ColorBgra.FromUInt32((a << 24) | Math.Min((uint)(z + 0.5f), (uint)zRange));
					}

					dst[x, y] = pix;
				}
			}
		}

		#region Pixel Shading

		private ColorBgra GetShadedMergedPixelAA(int cx, int cy)
		{
			// do subpixel sampling and integrate
			ColorBgra pix = ColorBgra.White;
			float subY = cy - ssYStart;
			int blueSum = 0, greenSum = 0, redSum = 0, alphaSum = 0;
			for (int hy = 0; hy < ssYSamples; hy++) {
				float subX = cx - ssXStart;
				for (int wx = 0; wx < ssXSamples; wx++) {
					pix = GetShadedMergedPixel(subX, subY);
					// do not add transparent pixels
					int alpha = pix.A;
					if (alpha != 0) {
						blueSum += alpha * pix.B;
						greenSum += alpha * pix.G;
						redSum += alpha * pix.R;
						alphaSum += alpha;
					}
					subX += ssXStep;
				}
				subY += ssYStep;
			}

			if (alphaSum == 0) {
				// it's entirely transparent, return any native transparent
				// pixel
				return ColorBgra.FromBgra(0, 0, 0, 0);
			} else {
				// incorporate extra division by ssTwiceSamples
				int extraBits = alphaSum << 1;

				// alpha-weighted average with rounding
				blueSum = ((blueSum << 1) + alphaSum) / extraBits;
				greenSum = ((greenSum << 1) + alphaSum) / extraBits;
				redSum = ((redSum << 1) + alphaSum) / extraBits;

				// and simple average (alpha)
				alphaSum = (extraBits + ssSamples) / ssTwiceSamples;
				return ColorBgra.FromBgra((byte)blueSum, (byte)greenSum, (byte)redSum, (byte)alphaSum);
			}
		}

		// only called if Show Shading is checked
		private ColorBgra GetShadedMergedPixel(float fX, float fY)
		{
			float gradX, gradY;
			GetMergedGradient(fX, fY, out gradX, out gradY);

			// take normal vector and apply lighting
			float scaleFactor = 1f / (float)Math.Sqrt(1f + gradX * gradX + gradY * gradY);
			float nX = gradX * scaleFactor;
			float nY = gradY * scaleFactor;

			uint alpha = byte.MaxValue;
			// The alpha used for shading matches the merged output alpha. Lighting always shades
			// white, so the picture's own colours are not used.
			if (needMergedAlphaForShading) {
				float z;
				GetMergedZandAlpha(fX, fY, out z, out alpha);
			} else if (useWindowAlpha) {
				alpha = (uint)ZSurface.GetAlpha(Src, fX, fY, false);
			}

			if (alpha == 0) {
				return ColorBgra.Transparent;
			}
			ColorBgra pixel = WhitePixel.NewAlpha((byte)alpha);
			return Shade(pixel, nX, nY, scaleFactor);
		}

		#endregion

		#region Transparent Image Utilities

		// integer scaled alpha multiplication, rounding at the end
		private static int MultiplyAlpha(int a0, int a1)
		{
			// (t + (t >> 8)) >> 8 approximates t/255 with rounding. For example, 255*255 + 128 =
			// 65153, giving (65153 + 254) >> 8 = 255.
			int temp = a0 * a1 + 128;
			return (temp + (temp >> 8)) >> 8;
		}

		// integer scaled alpha compositing, rounding at the end
		private static int CompositeAlpha(int a0, int a1)
		{
			// scale by 255^2, add rounding number
			int temp = a0 * a1 + 128;
			// sum alphas, subtract their product divided by 255
			return (a0 + a1 - ((temp + (temp >> 8)) >> 8));
		}

		#endregion

		#region Pixel Merging

		// return an average of the heights and transparencies of a set of
		// subpixels.
		private void GetMergedZandAlphaAA(int cx, int cy, out float outZ, out uint outA)
		{
			// do subpixel sampling and integrate
			uint totalAlpha = 0;
			double totalHeight = 0;
			float subY = cy - ssYStart;
			for (int hy = 0; hy < ssYSamples; hy++) {
				float subX = cx - ssXStart;
				for (int wx = 0; wx < ssXSamples; wx++) {
					float height; uint alpha;
					GetMergedZandAlpha(subX, subY, out height, out alpha);
					// integration
					totalAlpha += alpha;
					totalHeight += height;
					subX += ssXStep;
				}
				subY += ssYStep;
			}

			// the ss... variables are set in SetupForSubpixels
			outZ = (uint)(ssSamplesRecip * totalHeight + 0.5);
			outA = (uint)(ssSamplesRecip * totalAlpha + 0.5);
		}

		// return the merged z value and alpha for a location
		private void GetMergedZandAlpha(float fX, float fY, out float outZ, out uint outA)
		{
			// set by the window alpha, if it's used
			float winZ; int winAlpha = 0;
			winZ = useWindowAlpha ? GetWinZandAlpha(fX, fY, out winAlpha) : GetWinZ(fX, fY);

			float xt, yt, xc, yc;
			if (doMapping) {
				// scaled heightmap gradient, various mapping schemes use
				// this or a variant to displace lookup points.
				float gradX, gradY;
				GetWinGradient(fX, fY, out gradX, out gradY);

				// transform the intended position by a certain rule
				getDisplacement(fX, fY, zScale * winZ, gradX, gradY, out xt, out yt);

				// re-center the new point
				xt += fX;
				yt += fY;
			} else {
				// no regular/reflection displacement
				xt = fX;
				yt = fY;
			}

			// transform to input clipboard image coordinates (there's no
			// point setting f values limits, because the matrix
			// multiplication necessarily happens after the displacement)
			xc = Mxx * xt + Mxy * yt + Mxw;
			yc = Myx * xt + Myy * yt + Myw;

			// adjust position in some non-clipped manner across the
			// Clipboard image.
			getClipboardLocation(xc, yc, out xc, out yc);

			// opacity values bound to interval [0, cRange]
			int cbAlpha = 0;

			// determine merged Z values
			if (needCbAlphaForDepth) {
				// clipboard z with opacity
				float cbZ = GetCbZandAlpha(xc, yc, out cbAlpha);

				// Partially transparent clipboard pixels move the window height only part of the
				// way toward the merged height. Fully opaque pixels take the merged height
				// directly.
				if (alphaBlendCbZ && cbAlpha != 0xff) {
					outZ = MergeZWithAlphaBlend(winZ, cbZ, cbAlpha);
				} else {
					outZ = mergeWinAndCbZ(winZ, cbZ);
				}
			} else {
				outZ = mergeWinAndCbZ(winZ, GetCbZ(xc, yc));
			}

			// final alpha (does not affect shading)

			// make unmerged parts of window transparent
			if (makeWindowZTransparent && outZ == winZ) {
				outA = 0;
			} else if (useWindowAlpha) {
				// may set transparency value from window
				outA = (uint)(alphaFromWin ? winAlpha : CompositeAlpha(winAlpha, cbAlpha));
			} else {
				outA = (uint)(alphaOpaque ? cRange : cbAlpha);
			}

			// Z curve stuff
			if (outZ < 0f) outZ = 0f;
			else if (outZ > zMax) outZ = zMax;
			if (zIsCurved) {
				outZ *= zCurveScale * outZ + zCurveOffset;
			}
		}

		private float MergeZWithAlphaBlend(float winZ, float cbZ, int cbA)
		{
			// simplified floating version of blending z
			float outZ = winZ;
			if (cbA != 0) {
				// compute merged height, weight by clipboard alpha, and add
				// the difference to the window Z value
				outZ += lRescale * cbA * (mergeWinAndCbZ(winZ, cbZ) - winZ);
			}
			return outZ;
		}

		// return just the merged z value for a location
		private float GetMergedZ(float fX, float fY)
		{
			// no window alpha here
			float winZ = GetWinZ(fX, fY);

			float xt, yt, xc, yc;
			if (doMapping) {
				// scaled heightmap gradient, various mapping schemes use
				// this or a variant to displace lookup points.
				float gradX, gradY;
				GetWinGradient(fX, fY, out gradX, out gradY);

				// transform the intended position by a certain rule
				getDisplacement(fX, fY, zScale * winZ, gradX, gradY, out xt, out yt);

				// re-center the new point
				xt += fX;
				yt += fY;
			} else {
				// no regular/reflection displacement
				xt = fX;
				yt = fY;
			}

			// transform to input clipboard image coordinates (there's no
			// point setting f values limits, because the matrix
			// multiplication necessarily happens after the displacement)
			xc = Mxx * xt + Mxy * yt + Mxw;
			yc = Myx * xt + Myy * yt + Myw;

			// adjust position in some non-clipped manner across the
			// Clipboard image.
			getClipboardLocation(xc, yc, out xc, out yc);

			float merged_z;
			if (alphaBlendCbZ) {
				// clipboard z with opacity
				int cbAlpha;
				float cbZ = GetCbZandAlpha(xc, yc, out cbAlpha);
				merged_z = MergeZWithAlphaBlend(winZ, cbZ, cbAlpha);
			} else {
				float cbZ = GetCbZ(xc, yc);
				merged_z = mergeWinAndCbZ(winZ, cbZ);
			}

			// Z curve stuff
			if (merged_z < 0f) merged_z = 0f;
			else if (merged_z > zMax) merged_z = zMax;
			if (zIsCurved) {
				merged_z *= zCurveScale * merged_z + zCurveOffset;
			}

			return merged_z;
		}

		#endregion

		#region Subpixel Setup

		#region Subpixel Sampling Setup

		private void SetupForSubpixels(int xSamples, int ySamples)
		{
			ssXSamples = xSamples;
			ssYSamples = ySamples;
			ssSamples = xSamples * ySamples;
			ssSamplesRecip = 1.0 / ssSamples;
			ssTwiceSamples = ssSamples << 1;
			ssXStep = 1f / xSamples;
			ssYStep = 1f / ySamples;
			// Samples are centred in the pixel. For example, with quality 4 the step is 0.25 and
			// the offsets are -0.375, -0.125, 0.125 and 0.375.
			ssXStart = 0.5f * (1f - ssXStep);
			ssYStart = 0.5f * (1f - ssYStep);
		}
		#endregion

		#region Subpixel Sampling Subroutines

		private void GetWinGradient(float x, float y, out float dX, out float dY)
		{
			// Central differences over ±1 pixel. Lookups beyond the edge are clamped in GetWinZ.
			dX = nzScale * (GetWinZ(x + 1f, y) - GetWinZ(x - 1f, y));
			dY = nzScale * (GetWinZ(x, y + 1f) - GetWinZ(x, y - 1f));
		}

		private void GetMergedGradient(float x, float y, out float dX, out float dY)
		{
			dX = nzScale * (GetMergedZ(x + 1f, y) - GetMergedZ(x - 1f, y));
			dY = nzScale * (GetMergedZ(x, y + 1f) - GetMergedZ(x, y - 1f));
		}

		#region Background Displacements

		const float smapB = 0.053f;
		const float smapC = 1.298f;
		const float smapD = 0.322f;
		const float smapC0 = 6.856231f;
		const float smapC1 = 6.075472f;
		const float smapC2 = 49.43396f;
		const float smapC3 = 114.631546f;

		const float maxNegIntercept = -100000f;
		const float negInterceptEpsilon = -1e-05f;

		void NoOffset(float x, float y, float z, float dX, float dY, out float tX, out float tY)
		{
			tX = tY = 0f;
		}

		void SurfaceOffset1(float x, float y, float z, float dX, float dY, out float tX, out float tY)
		{
			// The displacement tends to z*dX for gentle slopes and shrinks as slope grows relative
			// to dScale.
			float denom = (float)Math.Sqrt(1.0f + dX * dX + dY * dY);
			denom = z * dScale / (dScale + denom);
			tX = denom * dX;
			tY = denom * dY;
		}

		void SurfaceOffset2(float x, float y, float z, float dX, float dY, out float tX, out float tY)
		{
			float denom = dX * dX + dY * dY;
			// A rational function of the squared slope. Its value at slope 0 is
			// smapC0*smapC1/smapC3, and it falls toward zero for steep slopes.
			denom = smapC0 * (denom + smapC1) / (denom * (denom + smapC2) + smapC3);
			denom *= dScale * z;
			// apply
			tX = denom * dX;
			tY = denom * dY;
		}

		void Gradient(float x, float y, float z, float dX, float dY, out float tX, out float tY)
		{
			tX = dScale * dX;
			tY = dScale * dY;
		}

		void GradientZ(float x, float y, float z, float dX, float dY, out float tX, out float tY)
		{
			float temp = dScale * z;
			tX = temp * dX;
			tY = temp * dY;
		}

		void Refraction(float x, float y, float z, float dX, float dY, out float tX, out float tY)
		{
			float temp = dX * dX + dY * dY;
			// Based on Snell-type bending with the refraction strength set by dScale. At dScale =
			// 0, denom is 1 and there is no offset.
			float denom = (float)Math.Sqrt(dScale * (1f + temp) + 1f);
			temp = z * (denom - 1f) / (denom + temp);
			tX = temp * dX;
			tY = temp * dY;
		}

		void Reflection(float x, float y, float z, float dX, float dY, out float tX, out float tY)
		{
			float t, curv = 1f - dX * dX - dY * dY;
			// Where the squared slope exceeds 1, the reflected ray points away from the plane. NaN
			// marks that there is no hit.
			t = curv < 0f ? float.NaN : -2f * (dScale - z) / curv;
			tX = t * dX;
			tY = t * dY;
		}

		// reflection that follows rays reflected back into the surface
		// this isn't such a good idea for integral heightmaps!
		void ReflectionRereflect(float x, float y, float z, float dX, float dY, out float tX, out float tY)
		{
			float tHitX = -2f * dX;
			float tHitY = -2f * dY;
			float tHitZ = 1f - dX * dX - dY * dY;
			float t;
			// maximum number of re-reflections
			int iterations = 3;
			// iterate
			while (true) {
				// A positive tHitZ means the reflected ray rises toward the plane at dScale.
				// Otherwise it is followed back down to the surface and reflected again, at most
				// twice.
				if (tHitZ > 0f) {
					// in range, do  z  displacement
					t = (dScale - z) / tHitZ;
					break;
				} else {
					// out of range, do xyz increment
					if (--iterations <= 0) {
						// but only for a fixed lookahead
						t = -z * maxNegIntercept;
						break;
					}

					// increment
					t = -z / (tHitZ + negInterceptEpsilon);
					x += t * tHitX;
					y += t * tHitY;

					// get new normal at new position
					GetWinGradient(x, y, out dX, out dY);

					// update the incident ray
					float A2 = 2 * (tHitZ - dX * tHitX - dY * tHitY);
					float B = 1 + dX * dX + dY * dY;
					tHitX = B * tHitX + A2 * dX;
					tHitY = B * tHitY + A2 * dY;
					tHitZ = B * tHitZ - A2;
				}
			}

			tX = t * tHitX;
			tY = t * tHitY;
		}

		void ReflectionNoZ(float x, float y, float z, float dX, float dY, out float tX, out float tY)
		{
			float curvNoZ = 1f - dX * dX - dY * dY;
			curvNoZ = curvNoZ < 0f ? float.NaN : dScale / curvNoZ;
			tX = curvNoZ * dX;
			tY = curvNoZ * dY;
		}

		void FauxReflection(float x, float y, float z, float dX, float dY, out float tX, out float tY)
		{
			float s = dX * dX + dY * dY;
			float s2 = s * s;
			// A polynomial in the squared slope, (1+s)(1+s²)(1+s⁴), stands in for the 1/(1-s)
			// reflection term. It stays finite where Reflection gives NaN.
			s = -2f * (dScale - z) * (1f + s) * (1f + s2) * (1f + (s2 * s2));
			tX = s * dX;
			tY = s * dY;
		}

		void FauxReflectionNoZ(float x, float y, float z, float dX, float dY, out float tX, out float tY)
		{
			// source z not needed
			float s = dX * dX + dY * dY;
			float s2 = s * s;
			s = dScale * (1f + s) * (1f + s2) * (1f + (s2 * s2));
			tX = s * dX;
			tY = s * dY;
		}
		#endregion

		#endregion

		#endregion

		#region Clipboard Correspondence Functions

		void GetClipboardNormal(float x, float y, out float cbX, out float cbY)
		{
			// Coordinates between the last pixel and the image edge are pulled onto the last
			// pixel. Other out-of-range values pass through to ZSurface unchanged.
			if (x > tileMaxX && x < tileSizeX) x = tileMaxX;
			if (y > tileMaxY && y < tileSizeY) y = tileMaxY;
			cbX = x;
			cbY = y;
		}

		void GetClipboardClamped(float x, float y, out float cbX, out float cbY)
		{
			if (x < 0.0f) {
				x = 0.0f;
			} else if (x > tileMaxX) {
				x = tileMaxX;
			}
			if (y < 0.0f) {
				y = 0.0f;
			} else if (y > tileMaxY) {
				y = tileMaxY;
			}
			cbX = x;
			cbY = y;
		}

		void GetClipboardTiled(float x, float y, out float cbX, out float cbY)
		{
			// The C# % operator keeps the sign of the dividend, so negative results are shifted up
			// by one tile.
			x %= tileSizeX;
			if (x < 0.0f) {
				x += tileSizeX;
			}
			y %= tileSizeY;
			if (y < 0.0f) {
				y += tileSizeY;
			}
			cbX = x;
			cbY = y;
		}

		void GetClipboardAlternatelyTiled(float x, float y, out float cbX, out float cbY)
		{
			// mod by 2*tileMax and reflect the last tile half
			x = (float)Math.Abs(x) % tileAltSizeX;
			if (x > tileMaxX) {
				x = tileAltSizeX - x;
			}
			y = (float)Math.Abs(y) % tileAltSizeY;
			if (y > tileMaxY) {
				y = tileAltSizeY - y;
			}
			cbX = x;
			cbY = y;
		}

		void GetClipboardBrickTiled(float x, float y, out float cbX, out float cbY)
		{
			// mod y, add maximum y if negative
			y %= tileBrickSizeY;
			if (y < 0f) {
				y += tileBrickSizeY;
			}
			// Rows in the second tile height form the shifted brick course, offset by half a tile
			// in x.
			if (y > tileSizeY) {
				// lower half of image: correct y lookup into half-image range
				y -= tileSizeY;
				if (y > tileMaxY) {
					y = tileMaxY;
				}
				// brick the x value
				x += tileBrickShiftX;
			}
			// now tile usually in x
			x %= tileSizeX;
			if (x < 0.0f) {
				x += tileSizeX;
			}
			cbX = x;
			cbY = y;
		}
		#endregion

		#region Z-Merging Routines

		private static float ZMergeAdd(float winZ, float cbZ)
		{
			return winZ + cbZ;
		}

		private static float ZMergeSubtract(float winZ, float cbZ)
		{
			return winZ - cbZ;
		}

		private static float ZMergeMultiply(float winZ, float cbZ)
		{
			// Divides by zRange so that the product of two full-range heights stays within zRange.
			return zRescale * winZ * cbZ;
		}

		private static float ZMergeComposite(float winZ, float cbZ)
		{
			return winZ + cbZ - zRescale * winZ * cbZ;
		}

		private static float ZMergeMaximum(float winZ, float cbZ)
		{
			return (winZ > cbZ) ? winZ : cbZ;
		}

		private static float ZMergeMinimum(float winZ, float cbZ)
		{
			return (winZ < cbZ) ? winZ : cbZ;
		}

		private static float ZMergeWindow(float winZ, float cbZ)
		{
			return winZ;
		}

		private static float ZMergeClipboard(float winZ, float cbZ)
		{
			return cbZ;
		}

		#endregion

		#region Shading

		// max color value used in RescaleColor
		const float maxColor = 255.9f;

		// shading control setup values
		private float ambB, ambG, ambR, dirB, dirG, dirR, specB, specG, specR;
		private bool specular;
		private double specExp;

		private ColorBgra Shade(ColorBgra pixelColor, float nX, float nY, float nZ)
		{
			// diffuse shading
			float B = pixelColor.B;
			float G = pixelColor.G;
			float R = pixelColor.R;
			byte A = pixelColor.A;

			if (A == 0) {
				return pixelColor;
			}

			// dot product
			float NdL = nX * lX + nY * lY + nZ * lZ;
			if (NdL < 0.0f) NdL = 0.0f;

			float blue = (ambB + NdL * dirB) * B;
			float green = (ambG + NdL * dirG) * G;
			float red = (ambR + NdL * dirR) * R;

			// specular highlight
			if (specular) {
				// The z component of the light reflected about the normal, with the viewer on the
				// z axis. Only positive values produce a highlight.
				float NdH = 2.0f * NdL * nZ - lZ;
				if (NdH > 0.0f) {
					float specFactor = (float)Math.Pow(NdH, specExp);
					blue += specFactor * specB;
					green += specFactor * specG;
					red += specFactor * specR;
				}
			}

			// round to nearest
			blue += .5f;
			green += .5f;
			red += .5f;

			// The 0.5 rounding has already been added, so any value of 256 or more would overflow
			// the byte cast.
			if (blue >= 256 || green >= 256 || red >= 256) {
				// if any components saturated
				RescaleColor(ref blue, ref green, ref red);
			}

			return ColorBgra.FromBgra((byte)blue, (byte)green, (byte)red, A);
		}

		private void RescaleColor(ref float b, ref float g, ref float r)
		{
			// scale all components so that the largest one becomes maxColor,
			// preserving the hue of the saturated color.
			float componentMax = b;
			if (componentMax < g) componentMax = g;
			if (componentMax < r) componentMax = r;

			// Scaling to 255.9 keeps the largest channel below 256 after truncation, and keeps the
			// ratios between the channels.
			float scale = maxColor / componentMax;

			// still faster than putting them into an array
			r = r * scale;
			g = g * scale;
			b = b * scale;
		}
		#endregion

		private float GetCbZ(float x, float y)
		{
			float z = ZSurface.GetZ(Img, x, y, true);
			// modified parabola form
			return (cbZFactor2 * z + cbZFactor1) * z + cbZFactor0;
		}

		private float GetCbZandAlpha(float x, float y, out int outAlpha)
		{
			float z;
			ZSurface.GetZandAlpha(Img, x, y, out z, out outAlpha, true);
			// modified parabola form
			return (cbZFactor2 * z + cbZFactor1) * z + cbZFactor0;
		}

		private float GetWinZ(float x, float y)
		{
			// clamp to source bounds
			if (x < 0f) x = 0f;
			else if (x > fSrcMaxX) x = fSrcMaxX;
			if (y < 0f) y = 0f;
			else if (y > fSrcMaxY) y = fSrcMaxY;

			float z = ZSurface.GetZ(Src, x, y, false);
			// modified parabola form
			z = (winZFactor2 * z + winZFactor1) * z + winZFactor0;
			// Window heights are floored at 0 after the offset. Clipboard heights are not floored
			// here and may be negative before merging.
			return z < 0f ? 0f : z;
		}

		private float GetWinZandAlpha(float x, float y, out int outAlpha)
		{
			// clamp to source bounds
			if (x < 0f) x = 0f;
			else if (x > fSrcMaxX) x = fSrcMaxX;

			if (y < 0f) y = 0f;
			else if (y > fSrcMaxY) y = fSrcMaxY;

			float z;
			// The window alpha read here feeds the merged alpha. The coordinates are already
			// clamped, so edge pixels extend outward.
			ZSurface.GetZandAlpha(Src, x, y, out z, out outAlpha, true);
			// modified parabola form
			z = (winZFactor2 * z + winZFactor1) * z + winZFactor0;
			return (z < 0f) ? 0f : z;
		}
	}
}
