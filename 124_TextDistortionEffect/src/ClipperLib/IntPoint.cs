namespace ClipperLib
{
    /// <summary>
    /// A polygon vertex on the integer grid the clipping works on.
    /// </summary>
    public struct IntPoint
    {
        public long X;
        public long Y;

        public IntPoint(long x, long y)
        {
            X = x;
            Y = y;
        }
    }
}
