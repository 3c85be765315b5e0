// Stand-in for the fixed-point math plug-in's Fix32: a Q16.16 number held in a long.
namespace FixedMath
{
    public struct Fix32
    {
        private const int FractionBits = 16;
        private const long One = 1L << FractionBits;

        private readonly long _raw;

        public static readonly Fix32 Zero = new Fix32(0L);

        private Fix32(long raw)
        {
            _raw = raw;
        }

        public Fix32(float value)
        {
            _raw = (long)System.Math.Round(value * (double)One);
        }

        public static implicit operator Fix32(int value)
        {
            return new Fix32((long)value << FractionBits);
        }

        public static implicit operator Fix32(float value)
        {
            return new Fix32(value);
        }

        public static explicit operator int(Fix32 value)
        {
            return (int)(value._raw / One);
        }

        public static explicit operator long(Fix32 value)
        {
            return value._raw / One;
        }

        public static implicit operator float(Fix32 value)
        {
            return (float)((double)value._raw / One);
        }

        public static Fix32 operator +(Fix32 a, Fix32 b)
        {
            return new Fix32(a._raw + b._raw);
        }

        public static Fix32 operator -(Fix32 a, Fix32 b)
        {
            return new Fix32(a._raw - b._raw);
        }

        public static Fix32 operator *(Fix32 a, Fix32 b)
        {
            return new Fix32((a._raw * b._raw) >> FractionBits);
        }

        public static Fix32 operator /(Fix32 a, Fix32 b)
        {
            return new Fix32((a._raw << FractionBits) / b._raw);
        }

        public static bool operator <(Fix32 a, Fix32 b)
        {
            return a._raw < b._raw;
        }

        public static bool operator >(Fix32 a, Fix32 b)
        {
            return a._raw > b._raw;
        }

        public static bool operator <=(Fix32 a, Fix32 b)
        {
            return a._raw <= b._raw;
        }

        public static bool operator >=(Fix32 a, Fix32 b)
        {
            return a._raw >= b._raw;
        }

        /// <summary>
        /// Integer square root on the raw value, so the result is exact to the last fraction bit
        /// and the same on every machine.
        /// </summary>
        public static Fix32 Sqrt(Fix32 value)
        {
            if (value._raw <= 0)
            {
                return Zero;
            }
            ulong n = (ulong)value._raw << FractionBits;
            ulong root = 0;
            ulong bit = 1UL << 62;
            while (bit > n)
            {
                bit >>= 2;
            }
            while (bit != 0)
            {
                if (n >= root + bit)
                {
                    n -= root + bit;
                    root = (root >> 1) + bit;
                }
                else
                {
                    root >>= 1;
                }
                bit >>= 2;
            }
            return new Fix32((long)root);
        }
    }
}
