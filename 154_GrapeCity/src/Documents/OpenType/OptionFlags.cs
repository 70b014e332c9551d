/*
 * Names ten int bits, 1 through 512, plus None. OR-ing all of them gives 1023, so every
 * combination stays below 1024.
 */
using System.Security.Cryptography;

namespace GrapeCity.Documents.OpenType
{
    internal static class OptionFlags
    {
        public const int None = 0;
        public const int Flag1 = 1;
        public const int Flag2 = 2;
        public const int Flag4 = 4;
        public const int Flag8 = 8;
        public const int Flag16 = 16;
        public const int Flag32 = 32;
        public const int Flag64 = 64;
        public const int Flag128 = 128;
        public const int Flag256 = 256;
        public const int Flag512 = 512;
    }
}
