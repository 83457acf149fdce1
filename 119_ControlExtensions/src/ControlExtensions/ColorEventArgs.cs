using System;
using System.Drawing;

namespace ControlExtensions
{
    /// <summary>
    /// Carries the colour of a colour event.
    /// </summary>
    public class ColorEventArgs : EventArgs
    {
        public Color Color { get; private set; }

        public ColorEventArgs(Color color)
        {
            Color = color;
        }
    }
}
