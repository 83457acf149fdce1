/*
 * Declares option enums for unit conversion, direction, background, flood mode, warp, gradient and
 * gallery wrapping, plus the IFilter contract. IFilter covers lifecycle and cloning, opening by
 * file path or preset index and saving to a string, and applying to bitmaps. It also covers
 * drawing into a Graphics layout, preview and scale switches, names by language, size, shape,
 * parameters and brush settings.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Velnefen
{
	public enum SizeConversionType
	{
		PixelToInch,
		InchToPixel,
		PixelToCentimeter,
		CentimeterToPixel,
		InchToCentimeter,
		CentimeterToInch
	}
	
	public enum DirectionType
	{
		Up, 
		Down, 
		Left,
		Right
	}
	
	public enum BackgroundType
	{
		CurrentImage,
		Color,
		Transparent,
		Gradient,
		Image,
		DaliStyle
	}
	
	public enum FloodModeType
	{
		Contiguous,
		Global
	}

	public enum WarpType
	{
		None,
		Arch,
		Bulge,
		Flag,
		RhombusLeft,
		RhombusRight,
		Rise,
		Sink,
		TrapeziumUpper,
		TrapeziumLower,
		TrapeziumLeft,
		TrapeziumRight,
		Wave
	}

	public enum GradientType
	{
		Linear,
		BiLinear,
		Radial,
		Square,
		Polygon
	}

	public enum GalleryWrapType
	{
		Reflection,
		Continuation,
		Color
	}

	public interface IFilter
	{
		void Init();
		void Dispose();
		IFilter Clone();
		
		void Open(string file);
		void Open(int index);
		string Save();
		
		/// <summary>
		/// One overload returns a Bitmap, one takes a second bitmap beside the source, and one
		/// takes the source by ref so the caller's variable can be replaced.
		/// </summary>
		Bitmap Apply(Bitmap srcImg);
		void Apply(Bitmap srcImg, Bitmap orgImg);
		void Apply(ref Bitmap srcImg);
        /// <summary>
        /// Adds a second rectangle and update and thumbnail flags to the shorter overload below.
        /// </summary>
        void Draw(Graphics g, RectangleF layoutRectangle0, RectangleF layoutRectangle, Boolean update, Boolean isThumb, GraphicsPath layoutGraphicsPath, float rotationAngle);
        void Draw(Graphics g, RectangleF layoutRectangle, GraphicsPath layoutGraphicsPath, float rotationAngle);
		void IsPreview(Boolean preview);
		void ScaleFilter(float aScale, Int32 par1);
		void ScaleBack();

        String Name(Int32 language);
		EffectType GetEffectType();
		Int32 PresetCount();

		Int32 GetWidth();
		void SetWidth(Int32 width);
		Int32 GetHeight();
		void SetHeight(Int32 height);

		ShapeType GetShapeType();
		void SetShapeType(ShapeType shapeType);

		Int32 GetParamCount();
        String GetParamName(Int32 language, Int32 index);
		void SetParam(Int32 index);

		Int32 GetBrushIndex();
		void SetBrushIndex(Int32 index);
		Boolean GetBrushInvert();
		void SetBrushInvert(Boolean invert);
	}
}
