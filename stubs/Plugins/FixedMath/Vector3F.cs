// Stand-in for the fixed-point math plug-in's Vector3F: a 3D vector of Fix32 components.
namespace FixedMath
{
    public struct Vector3F
    {
        public Fix32 x;
        public Fix32 y;
        public Fix32 z;

        public Vector3F(Fix32 x, Fix32 y, Fix32 z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// The squared length, named as the game names it: no square root is taken.
        /// </summary>
        public Fix32 SqrtMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        /// <summary>
        /// The zero vector stays zero.
        /// </summary>
        public Vector3F Normalized
        {
            get
            {
                Fix32 length = Fix32.Sqrt(SqrtMagnitude);
                if (length <= Fix32.Zero)
                {
                    return new Vector3F();
                }
                return new Vector3F(x / length, y / length, z / length);
            }
        }

        public static Fix32 Dot(Vector3F a, Vector3F b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3F operator +(Vector3F a, Vector3F b)
        {
            return new Vector3F(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3F operator -(Vector3F a, Vector3F b)
        {
            return new Vector3F(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3F operator *(Vector3F a, Fix32 scale)
        {
            return new Vector3F(a.x * scale, a.y * scale, a.z * scale);
        }
    }
}
