/*
 * Holds two static lookups on the partial class LP that work independently of each other.
 * BrushEffectTypes returns a fixed set of EffectType values. GetPreviewIndex maps any EffectType
 * to a small integer through one switch: -2, -1, 0 or 1 through 4. Neither method calls the other,
 * so being in the brush list does not ensure a positive index. For example, Curves is in the list
 * and maps to -1, and Sharpen is in the list with no case, so it gets the default 0. Editing one
 * method never updates the other, so a new brush effect usually needs an entry in both.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PaintDotNet;
using PaintDotNet.Rendering;

namespace Velnefen
{
	public partial class LP
	{
		/// <summary>
		/// Builds the set of effect types offered as brush effects. The order is alphabetical
		/// except where case-sensitive sorting places MCGradient after Martini. Several of these
		/// values have no case in GetPreviewIndex, among them Cube, Cyan, Germany, GlowingEdges,
		/// Invert, Laplace, Sobel, Sphere, the Swap variants, TridemK, Whisky2 through Whisky6 and
		/// Yellow. Each of them therefore gets the default index 0.
		/// </summary>
		public static EffectType[] BrushEffectTypes()
		{
			// A new array is allocated on every call, so a caller can reorder or overwrite its
			// copy without affecting later callers. The cost is an allocation each time the list
			// is requested.
			return new EffectType[]
			{
				EffectType.AbstractBackground, EffectType.AddNoise, EffectType.BlackPencil, EffectType.BloodSplatters,
				EffectType.BrightnessContrast, EffectType.BrooklynBridge1, EffectType.BrooklynBridge2, EffectType.BrooklynBridge3,
				EffectType.Buddha1, EffectType.Buddha2, EffectType.Bulge, EffectType.Canvas, EffectType.Checkerboard,
				EffectType.Clouds, EffectType.CocaCola2, EffectType.ColorAccent, EffectType.Contour, EffectType.Cube,
				EffectType.CurledPage, EffectType.Curls, EffectType.Curves, EffectType.Cyan, EffectType.Disco,
				EffectType.Dithering, EffectType.Dots, EffectType.DropShadow, EffectType.EdgePreservingBlur,
				EffectType.Elvis1, EffectType.Elvis2, EffectType.Elvis3, EffectType.Emboss, EffectType.EndlessSummer,
				EffectType.ErrorDiffusion, EffectType.Fire, EffectType.FlagBackground, EffectType.Flags,
				EffectType.FourColorGradient, EffectType.FrameParty0, EffectType.FrameParty1, EffectType.FrameParty2,
				EffectType.FrostedGlass, EffectType.Galatea, EffectType.GammaCorrection, EffectType.GaussianBlur,
				EffectType.Germany, EffectType.Glass, EffectType.Glow, EffectType.GlowingEdges, EffectType.Gradient,
				EffectType.Graffiti, EffectType.Grayscale, EffectType.Green, EffectType.GridLines, EffectType.Guns,
				EffectType.Halftone, EffectType.Hue, EffectType.HueSaturation, EffectType.ImageOnFire,
				EffectType.Impressionism, EffectType.InsideCircles, EffectType.InsideOut, EffectType.InsideSquares,
				EffectType.Invert, EffectType.InvertLuminance, EffectType.Kaleidoscope, EffectType.KarenKain,
				EffectType.Klee, EffectType.Laplace, EffectType.Lichtenstein, EffectType.Magenta, EffectType.Martini,
				EffectType.MCGradient, EffectType.MCGradientBackground, EffectType.MCGradientColorize, EffectType.MCShape,
				EffectType.Mean, EffectType.Median, EffectType.MildredScheel, EffectType.Mondriaan, EffectType.MosaicTiles,
				EffectType.MotionBlur, EffectType.NeonArt, EffectType.NeonGlow, EffectType.NeonGlow2, EffectType.Offset,
				EffectType.OilPainting, EffectType.OldPhotography, EffectType.Outline, EffectType.PictureFrame,
				EffectType.Pixelate, EffectType.Pointillism, EffectType.PopArtGirlsCaramel, EffectType.PopArtGirlsLemon,
				EffectType.PopArtGirlsRed, EffectType.Posterize, EffectType.Psychedelic, EffectType.Puzzle,
				EffectType.RadialBlur, EffectType.Red, EffectType.RedGreenBlue, EffectType.ReliefMap,
				EffectType.ReplaceColor, EffectType.Ripple, EffectType.Sachiko1, EffectType.Sachiko2, EffectType.Sepia,
				EffectType.Shape, EffectType.Sharpen, EffectType.Shift, EffectType.Sketch, EffectType.Skew,
				EffectType.Sobel, EffectType.Solarize, EffectType.SpeedSkater1, EffectType.SpeedSkater2,
				EffectType.SpeedSkater3, EffectType.Sphere, EffectType.SpinBlur, EffectType.Squares, EffectType.Stars,
				EffectType.Stripes, EffectType.SwapBGR, EffectType.SwapBRG, EffectType.SwapGBR, EffectType.SwapGRB,
				EffectType.SwapRBG, EffectType.Swirl, EffectType.Texture, EffectType.TheMatrix, EffectType.Threshold,
				EffectType.ThresholdLines, EffectType.TileReflection, EffectType.TimeWarp, EffectType.ToolsGradient,
				EffectType.TridemK, EffectType.Twist, EffectType.UnsharpMask, EffectType.UserDefined,
				EffectType.WaterReflection, EffectType.Wave, EffectType.Whisky1, EffectType.Whisky2, EffectType.Whisky3,
				EffectType.Whisky4, EffectType.Whisky5, EffectType.Whisky6, EffectType.WillyBrandt, EffectType.Wind,
				EffectType.Yellow, EffectType.YesWeCan, EffectType.ZoomBlur
			};
		}

		/// <summary>
		/// Returns a fixed integer for the given effect type, using one case per listed enum
		/// member. Listed members return -2, -1 or a positive value from 1 to 4. Any member without
		/// a case, including values outside the defined enum range, falls through to default and
		/// returns 0. Worked examples: Grayscale returns 4, DropShadow returns 3, Galatea returns
		/// -2, Cube returns 0.
		/// </summary>
		public static int GetPreviewIndex(EffectType type)
		{
			// Every branch below, default included, assigns result before the single return, which
			// satisfies definite assignment.
			int result;
			// C# rejects duplicate case labels, so each listed member maps to exactly one value.
			// Moving a member from one group to another means editing its single line.
			switch (type)
			{
				// Positive values start here. AbstractBackground is in the brush list and gets 1.
				case EffectType.AbstractBackground: result = 1; break;
				// The -1 entries are mostly non-brush commands such as clip art, animation, file,
				// help and text operations. They are listed explicitly rather than left to
				// default, which keeps them distinct from the 0 that unlisted members receive.
				case EffectType.AddClipArt: result = -1; break;
				case EffectType.AddNoise: result = 1; break;
				case EffectType.AdirondackChair: result = -1; break;
				case EffectType.AdvancedMultiply: result = -1; break;
				// The whole Animation group maps to -1, and none of these members is in the brush
				// list.
				case EffectType.AnimationConvertImageToAnimation: result = -1; break;
				case EffectType.AnimationExport: result = -1; break;
				case EffectType.AnimationExportAllFrames: result = -1; break;
				case EffectType.AnimationExportToAVI: result = -1; break;
				case EffectType.AnimationExportToFlash: result = -1; break;
				case EffectType.AnimationExportToGif: result = -1; break;
				case EffectType.AnimationLayerFrameProperties: result = -1; break;
				case EffectType.AnimationNew: result = -1; break;
				case EffectType.AnimationOpenTemplate: result = -1; break;
				case EffectType.AnimationPreviewInBrowser: result = -1; break;
				case EffectType.AnimationTween: result = -1; break;
				case EffectType.AnimationWizard: result = -1; break;
				case EffectType.AsciiArt: result = -1; break;
				case EffectType.BasicEffect: result = -1; break;
				case EffectType.Batch: result = -1; break;
				case EffectType.BatchWarhol: result = -1; break;
				// BendImage is not among the brush effect types but still gets a positive index.
				// Values here are not limited to members of BrushEffectTypes.
				case EffectType.BendImage: result = 1; break;
				case EffectType.BlackPencil: result = 1; break;
				// 2 is one of the positive values in use; 3 and 4 appear further down.
				// BloodSplatters and BrightnessContrast are both brush effects with index 2.
				case EffectType.BloodSplatters: result = 2; break;
				case EffectType.BrightnessContrast: result = 2; break;
				case EffectType.BrokenGlass: result = 2; break;
				case EffectType.BrooklynBridge1: result = 1; break;
				case EffectType.BrooklynBridge2: result = 1; break;
				case EffectType.BrooklynBridge3: result = 1; break;
				case EffectType.Buddha1: result = 1; break;
				case EffectType.Buddha2: result = 1; break;
				case EffectType.Bulge: result = 1; break;
				case EffectType.Camera: result = -1; break;
				case EffectType.Canvas: result = 1; break;
				case EffectType.CanvasSize: result = -1; break;
				case EffectType.Che: result = -1; break;
				case EffectType.Checkerboard: result = 1; break;
				case EffectType.CircularShape: result = -1; break;
				case EffectType.ClipArt1: result = -1; break;
				case EffectType.ClipArt2: result = -1; break;
				case EffectType.ClipArtCutout: result = -1; break;
				case EffectType.Clouds: result = 2; break;
				case EffectType.CmdPropertiesShape: result = -1; break;
				case EffectType.CmdPropertiesText: result = -1; break;
				case EffectType.CocaCola: result = -1; break;
				case EffectType.CocaCola2: result = 1; break;
				case EffectType.ColorAccent: result = 1; break;
				case EffectType.ColorCount: result = -1; break;
				case EffectType.Contour: result = 2; break;
				case EffectType.Coupe: result = -1; break;
				case EffectType.CurledPage: result = 1; break;
				case EffectType.Curls: result = 2; break;
				// Curves is in the brush list yet maps to -1, the same value given to the
				// non-brush commands.
				case EffectType.Curves: result = -1; break;
				case EffectType.D3Object: result = -1; break;
				case EffectType.Dingbats: result = -1; break;
				case EffectType.Disco: result = 1; break;
				case EffectType.Dithering: result = 1; break;
				case EffectType.DollarSign: result = -1; break;
				case EffectType.Dots: result = 1; break;
				// DropShadow is the first member mapped to 3.
				case EffectType.DropShadow: result = 3; break;
				case EffectType.Earth: result = -1; break;
				case EffectType.EdgePreservingBlur: result = 2; break;
				case EffectType.EditInsertImage: result = -1; break;
				case EffectType.EffectBrowser: result = -1; break;
				case EffectType.Elvis1: result = 1; break;
				case EffectType.Elvis2: result = 1; break;
				case EffectType.Elvis3: result = 1; break;
				case EffectType.Emboss: result = 1; break;
				case EffectType.EndlessSummer: result = 1; break;
				case EffectType.ErrorDiffusion: result = 1; break;
				case EffectType.FileNew: result = -1; break;
				case EffectType.FileOpenAnimation: result = -1; break;
				case EffectType.FileOpenButton: result = -1; break;
				case EffectType.FileOpenFile: result = -1; break;
				case EffectType.FileOpenLogo: result = -1; break;
				case EffectType.FilePageSetup: result = -1; break;
				case EffectType.FilePrint: result = -1; break;
				case EffectType.FilePrintPreview: result = -1; break;
				case EffectType.FileSaveAs: result = -1; break;
				case EffectType.FileSaveImage: result = -1; break;
				case EffectType.FileSaveParameters: result = -1; break;
				case EffectType.Fire: result = 2; break;
				// FlagBackground and Flags are both brush effect types, and both map to -1.
				case EffectType.FlagBackground: result = -1; break;
				case EffectType.Flags: result = -1; break;
				case EffectType.Fold: result = 2; break;
				// FourColorGradient and the three FrameParty entries below are brush effect types
				// mapped to -1.
				case EffectType.FourColorGradient: result = -1; break;
				case EffectType.FractalEditGradient: result = -1; break;
				case EffectType.FrameBrush: result = -1; break;
				case EffectType.FrameEffect: result = -1; break;
				case EffectType.FrameImage: result = -1; break;
				case EffectType.FrameParty0: result = -1; break;
				case EffectType.FrameParty1: result = -1; break;
				case EffectType.FrameParty2: result = -1; break;
				case EffectType.FrostedGlass: result = 1; break;
				// Galatea is one of the few members mapped to -2. The others are GrammyArt, Puzzle
				// and TypoEffect. Only Galatea and Puzzle are in the brush list.
				case EffectType.Galatea: result = -2; break;
				case EffectType.GalleryWrap: result = -1; break;
				case EffectType.GammaCorrection: result = 1; break;
				case EffectType.GaussianBlur: result = 1; break;
				case EffectType.GIFQuality: result = -1; break;
				case EffectType.Glass: result = 1; break;
				case EffectType.Glow: result = 1; break;
				case EffectType.Gradient: result = 1; break;
				case EffectType.Graffiti: result = 3; break;
				case EffectType.GrammyArt: result = -2; break;
				// Grayscale is the first member mapped to 4. RadialStripes, RedGreenBlue, Stripes
				// and WaterReflection share that value.
				case EffectType.Grayscale: result = 4; break;
				case EffectType.GridLines: result = -1; break;
				case EffectType.Guns: result = 2; break;
				case EffectType.Halftone: result = 1; break;
				case EffectType.Hats: result = -1; break;
				case EffectType.HelpAbout: result = -1; break;
				case EffectType.HelpAboutUltimateFractal: result = -1; break;
				case EffectType.HelpEnterKey: result = -1; break;
				case EffectType.HelpIndex: result = -1; break;
				case EffectType.Histogram: result = -1; break;
				case EffectType.HSLFiltering: result = -1; break;
				case EffectType.HSLLinear: result = -1; break;
				case EffectType.Hue: result = 1; break;
				case EffectType.HueSaturation: result = 2; break;
				case EffectType.ImageDistort: result = -1; break;
				case EffectType.ImageOnFire: result = 1; break;
				case EffectType.ImageProperties: result = -1; break;
				case EffectType.Impressionism: result = 1; break;
				case EffectType.InsideCircles: result = 2; break;
				case EffectType.InsideSquares: result = 2; break;
				case EffectType.JPGQuality: result = -1; break;
				case EffectType.JuliaFractal: result = -1; break;
				case EffectType.Kaleidoscope: result = 1; break;
				case EffectType.KarenKain: result = 1; break;
				case EffectType.Klee: result = 2; break;
				case EffectType.LayerProperties: result = -1; break;
				// Lichtenstein is a brush effect type mapped to -1.
				case EffectType.Lichtenstein: result = -1; break;
				case EffectType.MagicPen: result = -1; break;
				case EffectType.MandelbrotFractal: result = -1; break;
				case EffectType.Mao: result = -1; break;
				case EffectType.MapImage: result = -1; break;
				case EffectType.Marilyn: result = -1; break;
				case EffectType.Mars: result = -1; break;
				case EffectType.Martini: result = 1; break;
				// All four MCGradient and MCShape members map to -1, although each appears in the
				// brush list.
				case EffectType.MCGradient: result = -1; break;
				case EffectType.MCGradientBackground: result = -1; break;
				case EffectType.MCGradientColorize: result = -1; break;
				case EffectType.MCShape: result = -1; break;
				case EffectType.Mean: result = 1; break;
				case EffectType.Median: result = 1; break;
				case EffectType.Mercedes: result = -1; break;
				case EffectType.MildredScheel: result = 1; break;
				case EffectType.Moon: result = -1; break;
				case EffectType.MosaicTiles: result = 3; break;
				case EffectType.MotionBlur: result = 2; break;
				case EffectType.Multiply: result = -1; break;
				case EffectType.NeonArt: result = 1; break;
				case EffectType.NeonGlow: result = 1; break;
				// NeonGlow maps to 1 while NeonGlow2 maps to -1, so the two variants differ.
				case EffectType.NeonGlow2: result = -1; break;
				case EffectType.Offset: result = 2; break;
				case EffectType.OilPainting: result = 2; break;
				case EffectType.OldPhotography: result = 1; break;
				case EffectType.OptionsAddToFavorites: result = -1; break;
				case EffectType.OptionsOpenGradient: result = -1; break;
				case EffectType.OptionsOrganizeFavorites: result = -1; break;
				case EffectType.OrganizeClipArt: result = -1; break;
				case EffectType.Outline: result = 2; break;
				case EffectType.OutsideFrame: result = 2; break;
				// Every Panels member maps to 3, and none of them is in the brush list.
				case EffectType.PanelsBasic: result = 3; break;
				case EffectType.PanelsHue: result = 3; break;
				case EffectType.PanelsHueModifier: result = 3; break;
				case EffectType.PanelsNeonArt: result = 3; break;
				case EffectType.PanelsNeonGlow: result = 3; break;
				case EffectType.PanelsPsychedelic: result = 3; break;
				case EffectType.PanelsThreshold: result = 3; break;
				case EffectType.Photobend: result = 1; break;
				case EffectType.Photofold: result = 2; break;
				case EffectType.PhotoMosaicSimple: result = 2; break;
				// PictureFrame, like ReliefMap and Shape further down, is in the brush list but
				// maps to -1.
				case EffectType.PictureFrame: result = -1; break;
				case EffectType.Pixelate: result = 1; break;
				case EffectType.Pointillism: result = 2; break;
				case EffectType.PopArtGirlsCaramel: result = 1; break;
				case EffectType.PopArtGirlsLemon: result = 1; break;
				case EffectType.PopArtGirlsRed: result = 1; break;
				case EffectType.Posterize: result = 1; break;
				case EffectType.PrintSize: result = -1; break;
				case EffectType.Psychedelic: result = 2; break;
				// Puzzle is a brush effect type mapped to -2.
				case EffectType.Puzzle: result = -2; break;
				case EffectType.RadialBlur: result = 1; break;
				// RadialStripes maps to 4 but is not among the brush effect types.
				case EffectType.RadialStripes: result = 4; break;
				case EffectType.RedEyeRemoval: result = 3; break;
				case EffectType.RedGreenBlue: result = 4; break;
				case EffectType.ReliefMap: result = -1; break;
				case EffectType.ReplaceColor: result = 1; break;
				case EffectType.Resize: result = -1; break;
				case EffectType.Ripple: result = 1; break;
				case EffectType.RotateByAngle: result = -1; break;
				case EffectType.Sachiko1: result = 1; break;
				case EffectType.Sachiko2: result = 1; break;
				case EffectType.Saturation: result = 1; break;
				case EffectType.SelectionClipArt: result = -1; break;
				case EffectType.SelectionOpenPolygon: result = -1; break;
				case EffectType.SelectionSavePolygon: result = -1; break;
				case EffectType.SelectionText: result = -1; break;
				case EffectType.SelfPortrait1: result = -1; break;
				case EffectType.SelfPortrait2: result = -1; break;
				case EffectType.Sepia: result = 1; break;
				case EffectType.Shape: result = -1; break;
				case EffectType.Shape1: result = -1; break;
				case EffectType.ShapeBackground: result = -1; break;
				case EffectType.Shift: result = 2; break;
				case EffectType.Sketch: result = 1; break;
				case EffectType.Skew: result = 2; break;
				case EffectType.SlideShow: result = -1; break;
				case EffectType.Solarize: result = 1; break;
				case EffectType.SolidColor: result = -1; break;
				case EffectType.SpeedSkater1: result = 1; break;
				// SpeedSkater1 maps to 1, while SpeedSkater2 and SpeedSkater3 map to 2, so
				// numbered variants of one effect can differ.
				case EffectType.SpeedSkater2: result = 2; break;
				case EffectType.SpeedSkater3: result = 2; break;
				case EffectType.SpinBlur: result = 1; break;
				case EffectType.Squares: result = 1; break;
				case EffectType.Stars: result = 2; break;
				case EffectType.Stripes: result = 4; break;
				case EffectType.Suitcase: result = -1; break;
				case EffectType.Swirl: result = 1; break;
				case EffectType.Template: result = -1; break;
				case EffectType.TenMarilyns: result = -1; break;
				case EffectType.Text: result = -1; break;
				case EffectType.TextBezier: result = -1; break;
				case EffectType.TextEllipse: result = -1; break;
				case EffectType.TextPolygon: result = -1; break;
				case EffectType.TextPolyline: result = -1; break;
				case EffectType.TextSelectionText: result = -1; break;
				// Texture is a brush effect type mapped to -1.
				case EffectType.Texture: result = -1; break;
				case EffectType.TheMatrix: result = 1; break;
				case EffectType.Threshold: result = 1; break;
				case EffectType.ThresholdLines: result = 2; break;
				case EffectType.TileReflection: result = 3; break;
				case EffectType.TimeWarp: result = 1; break;
				// TransparencyGradient gets 1 without appearing in the brush list.
				case EffectType.TransparencyGradient: result = 1; break;
				case EffectType.Twist: result = 1; break;
				// TypoEffect maps to -2 and is not a brush effect type.
				case EffectType.TypoEffect: result = -2; break;
				case EffectType.UltimateFractal: result = -1; break;
				case EffectType.UnsharpMask: result = 3; break;
				// UserDefined is in the brush list and maps to -1. Wave, a few lines below, does
				// the same.
				case EffectType.UserDefined: result = -1; break;
				case EffectType.VariableBlur: result = -1; break;
				case EffectType.ViewGridProperties: result = -1; break;
				case EffectType.ViewPreviewInBrowser: result = -1; break;
				case EffectType.Watches: result = -1; break;
				case EffectType.Watermark: result = -1; break;
				case EffectType.WaterReflection: result = 4; break;
				case EffectType.Wave: result = -1; break;
				// Only Whisky1 has a case. Whisky2 through Whisky6 are in the brush list but reach
				// default and return 0.
				case EffectType.Whisky1: result = 1; break;
				case EffectType.WillyBrandt: result = 2; break;
				case EffectType.Wind: result = 1; break;
				case EffectType.YesWeCan: result = 1; break;
				case EffectType.ZoomBlur: result = 1; break;
				// The mosaic, collage and Polaroid members from here to OutOfBounds follow
				// ZoomBlur, outside the alphabetical run. All of them map to -1.
				case EffectType.PhotoMosaic: result = -1; break;
				case EffectType.ClipArtMosaic: result = -1; break;
				case EffectType.TextMosaic: result = -1; break;
				case EffectType.PhotoCollage: result = -1; break;
				case EffectType.FilmStripCollage: result = -1; break;
				case EffectType.PostageStampCollage: result = -1; break;
				case EffectType.StampSheetCollage: result = -1; break;
				case EffectType.PictureWallCollage: result = -1; break;
				case EffectType.CollageOfHangingPolaroids: result = -1; break;
				case EffectType.GalateaCollage: result = -1; break;
				case EffectType.VintagePolaroid1: result = -1; break;
				case EffectType.VintagePolaroid2: result = -1; break;
				case EffectType.PolaroidStack: result = -1; break;
				case EffectType.PolaroidDrosteEffect: result = -1; break;
				case EffectType.SinglePhotoPolaroidCollage: result = -1; break;
				case EffectType.BigPicture: result = -1; break;
				case EffectType.InsertImageAsPolaroid: result = -1; break;
				case EffectType.InsertImageAsBendedPhoto: result = -1; break;
				case EffectType.HangingPolaroids: result = -1; break;
				case EffectType.OutOfBounds: result = -1; break;
				// Reached by every member without a case, including any value cast to EffectType
				// that is not a defined member. In that case it returns 0.
				default: result = 0; break;
			}
			// The only exit point; the value comes from exactly one branch above.
			return result;
		}
	}
}
