/*
 * Seven single-bit int flags plus None. All of them together make 127, which still fits a byte or
 * an sbyte.
 */
using System.Security.Cryptography;

namespace GrapeCity.Documents.OpenType
{
    internal static class StyleFlags
    {
        public const int None = 0;
        public const int Flag1 = 1;
        public const int Flag2 = 2;
        public const int Flag4 = 4;
        public const int Flag8 = 8;
        public const int Flag16 = 16;
        public const int Flag32 = 32;
        public const int Flag64 = 64;
    }
}
