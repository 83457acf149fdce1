namespace Texture_Object_Rounder
{
    using PaintDotNet;

    /// <summary>
    /// Adds GetAlpha extension method to PDN <see cref="Surface" /> class.
    /// </summary>
    public static class GetAlphaExtension
    {
        /// <summary>
        /// Bilinear sampling on the alpha-channel.
        /// </summary>
        /// <param name="surf">The Surface (extension method target).</param>
        /// <param name="x">The x-coordinate on the surface.</param>
        /// <param name="y">The y-coordinate on the surface.</param>
        /// <param name="wrapLast">If set to true, and x or y reach the last column or row, <paramref name="x"/> or <paramref name="y"/> are wrapped around.</param>
        /// <returns>The alpha value at the given point.</returns>
        public static float GetAlpha(this Surface surf, float x, float y, bool wrapLast = false)
        {
            // The x >= 0 test matters because the int cast truncates toward zero, so -0.5 would
            // otherwise read column 0. Points outside the surface return 0.
            if (x >= 0 && x < surf.Width && y >= 0 && y < surf.Height)
            {
                int x0, x1, y0, y1;
                float i, j;
                int lastX = surf.Width - 1;
                int lastY = surf.Height - 1;
                x0 = (int)x;
                i = x -  x0;
                x1 = x0 + 1;
                // On the last column without wrapping, x1 equals x0, so the right-hand weight
                // lands on the same pixel.
                if (x1 > lastX) x1 = wrapLast ? 0 : lastX;
                y0 = (int)y;
                j = y -  y0;
                y1 = y0 + 1;
                if (y1 > lastY) y1 = wrapLast ? 0 : lastY;
                float val00 = surf.GetPointUnchecked(x0, y0).A;
                float val10 = surf.GetPointUnchecked(x1, y0).A;
                float val01 = surf.GetPointUnchecked(x0, y1).A;
                float val11 = surf.GetPointUnchecked(x1, y1).A;
                float dx00 = val10 - val00;
                float dx01 = val01 - val00;
                // dx11 is the bilinear cross term. For x = 2.25, columns 2 and 3 are weighted 0.75
                // and 0.25.
                float dx11 = val11 - val01 - dx00;
                return val00 + (i * (dx00) + (j * (dx01 + (i * dx11))));
            }
            return 0;
        }
    }
}
