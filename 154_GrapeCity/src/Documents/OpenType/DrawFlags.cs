/*
 * Single-bit int flags meant to be OR-ed into one mask. They cover bits 0–4 and 11–14, with None
 * as zero; bits 5–10 have no name here.
 */
using System.Security.Cryptography;

namespace GrapeCity.Documents.OpenType
{
    internal static class DrawFlags
    {
        public const int None = 0;
        public const int Flag1 = 1;
        public const int Flag2 = 2;
        public const int Flag4 = 4;
        public const int Flag8 = 8;
        public const int Flag16 = 16;
        public const int Flag2048 = 2048;
        public const int Flag4096 = 4096;
        public const int Flag8192 = 8192;
        public const int Flag16384 = 16384;
    }
}
