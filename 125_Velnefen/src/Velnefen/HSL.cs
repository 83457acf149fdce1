namespace Velnefen
{
	/// <summary>
	/// Hue in degrees 0..360, saturation and lightness 0..1, as ColorConverter fills them.
	/// </summary>
	public class HSL
	{
		public double H;
		public double S;
		public double L;
	}

	/// <summary>
	/// Channels 0..255; the alpha is kept but ColorConverter reads only red, green and blue.
	/// </summary>
	public class RGB
	{
		public byte Alpha = 255;
		public byte Red;
		public byte Green;
		public byte Blue;

		public RGB()
		{
		}

		public RGB(byte red, byte green, byte blue)
		{
			Red = red;
			Green = green;
			Blue = blue;
		}

		public RGB(byte alpha, byte red, byte green, byte blue)
			: this(red, green, blue)
		{
			Alpha = alpha;
		}
	}
}
