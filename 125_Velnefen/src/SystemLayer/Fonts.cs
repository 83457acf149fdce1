using System.Drawing;

namespace SystemLayer
{
	/// <summary>
	/// Font lookups of the text tools: the default family, symbol fonts and a safe family lookup.
	/// </summary>
	public static class Fonts
	{
		public const string Arial = "Arial";

		/// <summary>
		/// A symbol font uses the symbol character set (GDI charset 2).
		/// </summary>
		public static bool IsSymbolFont(Font font)
		{
			return font.GdiCharSet == 2;
		}

		public static SizeF MeasureString(Graphics g, Font font, string text)
		{
			return g.MeasureString(text, font);
		}

		/// <summary>
		/// A name that is not installed gives the generic sans serif family.
		/// </summary>
		public static FontFamily GetFontFamily(string name)
		{
			try
			{
				return new FontFamily(name);
			}
			catch (System.ArgumentException)
			{
				return FontFamily.GenericSansSerif;
			}
		}
	}
}
