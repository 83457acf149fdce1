using System;

namespace HeightToNormal
{
    // A 3D vector of floats; the methods change the vector in place.
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 v, float s)
        {
            return new Vector3(v.x * s, v.y * s, v.z * s);
        }

        public static Vector3 operator +(Vector3 v, float s)
        {
            return new Vector3(v.x + s, v.y + s, v.z + s);
        }

        public void normalize()
        {
            float length = (float)Math.Sqrt(x * x + y * y + z * z);
            x /= length;
            y /= length;
            z /= length;
        }

        public void clamp(float min, float max)
        {
            x = Math.Max(min, Math.Min(max, x));
            y = Math.Max(min, Math.Min(max, y));
            z = Math.Max(min, Math.Min(max, z));
        }

        // Quarter turns about the Y and X axes. Each takes the flat edge vector it is used on
        // (towards the centre from the left, up, right or down neighbour) to +Z:
        // (1,0,0), (0,1,0), (-1,0,0) and (0,-1,0) all become (0,0,1).
        public void rotY90CW()
        {
            float t = x;
            x = -z;
            z = t;
        }

        public void rotY90()
        {
            float t = x;
            x = z;
            z = -t;
        }

        public void rotX90CW()
        {
            float t = y;
            y = -z;
            z = t;
        }

        public void rotX90()
        {
            float t = y;
            y = z;
            z = -t;
        }
    }
}
