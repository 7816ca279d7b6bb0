namespace IXLAVO
{
    /// <summary>
    /// A 32-bit word for SHA1, with arithmetic modulo 2^32. Every operation returns a new
    /// instance, because SHA1 lets several variables share one.
    /// </summary>
    public class Int32C
    {
        private readonly uint value;

        private Int32C(uint value)
        {
            this.value = value;
        }

        public static Int32C createInt32(int value)
        {
            return new Int32C(unchecked((uint)value));
        }

        /// <summary>
        /// Packs four bytes, b1 the most significant.
        /// </summary>
        public static Int32C createInt32Bytes(int b1, int b2, int b3, int b4)
        {
            return new Int32C(unchecked((uint)((b1 & 0xFF) << 24 | (b2 & 0xFF) << 16 | (b3 & 0xFF) << 8 | (b4 & 0xFF))));
        }

        public object clone()
        {
            return new Int32C(value);
        }

        public Int32C ROTL32(int bits)
        {
            return new Int32C(value << bits | value >> (32 - bits));
        }

        public Int32C plus32(Int32C other)
        {
            return new Int32C(unchecked(value + other.value));
        }

        public Int32C and32(Int32C other)
        {
            return new Int32C(value & other.value);
        }

        public Int32C xor32(Int32C other)
        {
            return new Int32C(value ^ other.value);
        }

        public Int32C not32()
        {
            return new Int32C(~value);
        }

        public string formatHex()
        {
            return value.ToString("X8");
        }
    }
}
