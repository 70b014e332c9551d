/*
 * Int bit flags at bits 1–3, 8 and 9. Bit 0 (value 1) has no name here.
 */
using System.Security.Cryptography;

namespace GrapeCity.Documents.OpenType
{
    internal static class ModeFlags
    {
        public const int None = 0;
        public const int Flag2 = 2;
        public const int Flag4 = 4;
        public const int Flag8 = 8;
        public const int Flag256 = 256;
        public const int Flag512 = 512;
    }
}
