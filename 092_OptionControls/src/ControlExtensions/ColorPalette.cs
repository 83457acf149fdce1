/*
 * A list of named colors with a lookup that finds a color's position by its ARGB value, plus a
 * shared default palette. The default is built on first read of Default, cached in _default and
 * returned as the same instance on later reads. Each of its 40 entries pairs text from
 * Ui.MapKeyToText with an opaque color.
 */
namespace ControlExtensions {
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

public class ColorPalette : List<ColorPaletteEntry>
{
	/// <summary>
	/// Cache for Default; it stays null until the getter first runs.
	/// </summary>
	private static ColorPalette _default;

	/// <summary>
	/// Returns the index of the first entry whose color has the same ARGB value, or -1 when there
	/// is no match or the color is Color.Empty.
	/// </summary>
	public int IndexOfColor(Color color)
	{
		// Color.Empty skips the scan and falls through to -1.
		if (color != Color.Empty)
		{
			// Comparing ToArgb values rather than Color values lets a named color match an entry
			// made with FromArgb. For example, Color.Red gives 0xFFFF0000 and matches index 16.
			int argb = color.ToArgb();
			for (int i = 0; i < this.Count; i++)
			{
				// Alpha is part of the match, and every default entry has alpha 255, so a
				// semi-transparent color with the same RGB is not found.
				if (this[i].Color.ToArgb() == argb)
				{
					return i;
				}
			}
		}

		return -1;
	}

	/// <summary>
	/// Every caller gets the same list, so an entry added or removed through one reference is seen
	/// through all of them.
	/// </summary>
	public static ColorPalette Default
	{
		get
		{
			// After the first call, no new palette is built.
			if (_default == null)
			{
ColorPalette p = new ColorPalette();

// FromArgb with three arguments sets alpha to 255, and entry order sets the index that
// IndexOfColor returns.
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.000000"), Color.FromArgb(0, 0, 0)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.993300"), Color.FromArgb(153, 51, 0)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.333300"), Color.FromArgb(51, 51, 0)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.003300"), Color.FromArgb(0, 51, 0)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.003366"), Color.FromArgb(0, 51, 102)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.000080"), Color.FromArgb(0, 0, 128)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.333399"), Color.FromArgb(51, 51, 153)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.333333"), Color.FromArgb(51, 51, 51)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.800000"), Color.FromArgb(128, 0, 0)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.FF6600"), Color.FromArgb(255, 102, 0)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.808000"), Color.FromArgb(128, 128, 0)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.008000"), Color.FromArgb(0, 128, 0)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.008080"), Color.FromArgb(0, 128, 128)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.0000FF"), Color.FromArgb(0, 0, 255)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.666699"), Color.FromArgb(102, 102, 153)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.808080"), Color.FromArgb(128, 128, 128)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.FF0000"), Color.FromArgb(255, 0, 0)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.FF9900"), Color.FromArgb(255, 153, 0)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.99CC00"), Color.FromArgb(153, 204, 0)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.339966"), Color.FromArgb(51, 153, 102)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.33CCCC"), Color.FromArgb(51, 204, 204)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.3366FF"), Color.FromArgb(51, 102, 255)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.800080"), Color.FromArgb(128, 0, 128)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.969696"), Color.FromArgb(150, 150, 150)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.FF00FF"), Color.FromArgb(255, 0, 255)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.FFCC00"), Color.FromArgb(255, 204, 0)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.FFFF00"), Color.FromArgb(255, 255, 0)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.00FF00"), Color.FromArgb(0, 255, 0)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.00FFFF"), Color.FromArgb(0, 255, 255)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.00CCFF"), Color.FromArgb(0, 204, 255)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.993366"), Color.FromArgb(153, 51, 102)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.C0C0C0"), Color.FromArgb(192, 192, 192)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.FF99CC"), Color.FromArgb(255, 153, 204)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.FFCC99"), Color.FromArgb(255, 204, 153)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.FFFF99"), Color.FromArgb(255, 255, 153)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.CCFFCC"), Color.FromArgb(204, 255, 204)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.CCFFFF"), Color.FromArgb(204, 255, 255)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.99CCFF"), Color.FromArgb(153, 204, 255)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.CC99FF"), Color.FromArgb(204, 153, 255)));
p.Add(new ColorPaletteEntry(Ui.MapKeyToText("Color.FFFFFF"), Color.FromArgb(255, 255, 255)));

				// The cache is assigned only after all entries are added.
				_default = p;
			}

			return _default;
		}
	}
}
}
