/*
 * Nine consecutive int levels from 1 to 9. Subtracting 1 gives a zero-based index 0–8 into a
 * nine-element array.
 */
using System.Security.Cryptography;

namespace GrapeCity.Documents.OpenType
{
    internal static class Priority
    {
        public const int Level1 = 1;
        public const int Level2 = 2;
        public const int Level3 = 3;
        public const int Level4 = 4;
        public const int Level5 = 5;
        public const int Level6 = 6;
        public const int Level7 = 7;
        public const int Level8 = 8;
        public const int Level9 = 9;
    }
}
