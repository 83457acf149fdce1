using System;
using System.Drawing;

namespace Velnefen.ColorSpace
{
	/// <summary>
	/// Random printable colours: any hue, with the lightness range deciding light or dark.
	/// </summary>
	public static class PMS
	{
		public static Color GetColor(Random rand)
		{
			return FromHSL(rand, 0.2, 0.8);
		}

		public static Color GetLightColor(Random rand)
		{
			return FromHSL(rand, 0.6, 0.9);
		}

		public static Color GetDarkColor(Random rand)
		{
			return FromHSL(rand, 0.1, 0.4);
		}

		private static Color FromHSL(Random rand, double minL, double maxL)
		{
			HSL hsl = new HSL();
			hsl.H = rand.Next(360);
			hsl.S = 0.4 + 0.6 * rand.NextDouble();
			hsl.L = minL + (maxL - minL) * rand.NextDouble();
			return ColorConverter.HSL2RGB(hsl);
		}
	}
}
