namespace OptionControls
{
    /// <summary>
    /// The X/Y pair a vector option hands back from GetOptionValue.
    /// </summary>
    public struct Vector<T>
    {
        public T X;
        public T Y;

        public Vector(T x, T y)
        {
            X = x;
            Y = y;
        }

        public override string ToString()
        {
            return "(" + X + ", " + Y + ")";
        }
    }
}
