// Stand-in for GTA V and its script host ScriptHookVDotNet v2: the vector type the script uses.
using System;

namespace GTA.Math
{
    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.X * f, a.Y * f, a.Z * f); }

        public float Length() { return (float)System.Math.Sqrt(X * X + Y * Y + Z * Z); }

        public Vector3 Normalized
        {
            get { float l = Length(); return l == 0f ? this : this * (1f / l); }
        }

        public float DistanceTo(Vector3 other) { return (this - other).Length(); }

        public static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }

        /// <summary>
        /// Prints as (x, y, z) with up to two decimals, where the library's Vector3 prints as "X:…
        /// Y:… Z:…".
        /// </summary>
        public override string ToString() { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", X, Y, Z); }
    }
}
