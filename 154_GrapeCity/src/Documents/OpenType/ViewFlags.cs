/*
 * Four int constants, each above 0xFFFF; 0x25000 sorts between 0x20000 and 0x30000.
 */
using System.Security.Cryptography;

namespace GrapeCity.Documents.OpenType
{
    internal static class ViewFlags
    {
        public const int Hex10000 = 0x10000;
        public const int Hex20000 = 0x20000;
        public const int Hex25000 = 0x25000;
        public const int Hex30000 = 0x30000;
    }
}
