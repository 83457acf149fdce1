/*
 * Plain value structs with two or three float components, or two int components; only Vector2i has
 * a constructor.
 */
namespace IxriVia.Mathematics.LinearAlgebra
{
    public struct Vector2f
    {
        public float X;
        public float Y;
    }

    public struct Vector3f
    {
        public float X;
        public float Y;
        public float Z;
    }

    public struct Vector2i
    {
        public int X;
        public int Y;

        public Vector2i(int x, int y) { X = x; Y = y; }
    }
}
