/*
 * Nine int steps from 100 to 900 in hundreds. Dividing by 100 maps them to 1–9; for example,
 * Level700 / 100 = 7.
 */
using System.Security.Cryptography;

namespace GrapeCity.Documents.OpenType
{
    internal static class LevelStep
    {
        public const int Level100 = 100;
        public const int Level200 = 200;
        public const int Level300 = 300;
        public const int Level400 = 400;
        public const int Level500 = 500;
        public const int Level600 = 600;
        public const int Level700 = 700;
        public const int Level800 = 800;
        public const int Level900 = 900;
    }
}
