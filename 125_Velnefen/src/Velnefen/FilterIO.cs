using System.Drawing;
using System.Globalization;

namespace Velnefen
{
	/// <summary>
	/// Writes and reads the preset strings of the filters: values joined by SEPERATOR, colours as
	/// their ARGB number.
	/// </summary>
	public class FilterIO
	{
		public string SEPERATOR = ";";

		public static string[] Split(string file)
		{
			return file.Split(';');
		}

		public static Color StringToColor(string s)
		{
			return Color.FromArgb(int.Parse(s, CultureInfo.InvariantCulture));
		}

		public string SaveColor1(Color color)
		{
			return color.ToArgb().ToString(CultureInfo.InvariantCulture);
		}

		public string SaveFloat1(float value, int decimals)
		{
			return value.ToString("F" + decimals, CultureInfo.InvariantCulture);
		}

		public string SaveInt3Bool1(int i1, int i2, int i3, bool b1)
		{
			return i1 + SEPERATOR + i2 + SEPERATOR + i3 + SEPERATOR + b1;
		}

		public string SaveInt1Color2(int i1, Color c1, Color c2)
		{
			return i1 + SEPERATOR + SaveColor1(c1) + SEPERATOR + SaveColor1(c2);
		}
	}
}
