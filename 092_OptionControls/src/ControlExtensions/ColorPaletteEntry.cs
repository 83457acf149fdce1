/*
 * Pairs a display name with a color; the constructor fills both public fields, which stay writable
 * afterwards.
 */
using System.Drawing;

namespace ControlExtensions
{
    public class ColorPaletteEntry
    {
        public string Name;
        public Color Color;

        public ColorPaletteEntry(string name, Color color)
        {
            this.Name = name;
            this.Color = color;
        }
    }
}
