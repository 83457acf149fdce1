// Stand-in for the host's palettes service: the current palette is a plain default of 96 colours
// (16 x 6): a row of greys from black to white, then rows of 16 hues (every 22.5 degrees) at full
// colour, darker, darkest, paler and palest.
using System.Collections.Generic;
using System.Linq;

namespace PaintDotNet.AppModel
{
    public interface IPalettesService
    {
        IReadOnlyList<ColorBgra> CurrentPalette { get; }
    }

    public sealed class PalettesService : IPalettesService
    {
        private static readonly (int S, int V)[] rows = { (100, 100), (100, 70), (100, 40), (50, 100), (25, 100) };

        public IReadOnlyList<ColorBgra> CurrentPalette { get; } =
            Enumerable.Range(0, 16).Select(i => ColorBgra.FromBgr((byte)(i * 17), (byte)(i * 17), (byte)(i * 17)))
            .Concat(rows.SelectMany(r => Enumerable.Range(0, 16).Select(i => ColorBgra.FromColor(new HsvColor(i * 45 / 2, r.S, r.V).ToColor()))))
            .ToArray();
    }
}
