/*
 * Byte-sized bit constants, with no constant for the value 8. Combining them with | yields an int
 * in C#, so the result must be cast back to byte.
 */
using System.Security.Cryptography;

namespace GrapeCity.Documents.OpenType
{
    internal static class BorderFlags
    {
        public const byte Flag1 = 1;
        public const byte Flag2 = 2;
        public const byte Flag4 = 4;
        public const byte Flag16 = 16;
        public const byte Flag32 = 32;
        public const byte Flag64 = 64;
    }
}
