/*
 * Holds a twips-per-inch factor and two code sets, JC_ codes 0 to 6 and ULCODE_ codes 0 to 11,
 * each set using every number in its range once.
 */
namespace DataDynamics.EvviRio
{
    internal static class WPConst
    {
        /// <summary>
        /// Divide twips by this to get inches, e.g. 720 twips gives 0.5; because it is a float, the
        /// division keeps the fraction.
        /// </summary>
        public const float TwipsPerInch = 1440f;
        public const int JC_CENTER = 1;
        public const int JC_DISTRIB = 6;
        public const int JC_HIGH = 5;
        public const int JC_LEFT = 0;
        public const int JC_LEFTRIGHT = 3;
        public const int JC_MEDIUM = 4;
        public const int JC_RIGHT = 2;
        public const int ULCODE_DASH = 7;
        public const int ULCODE_DASHD = 9;
        public const int ULCODE_DASHDD = 10;
        public const int ULCODE_DOT = 8;
        public const int ULCODE_DOTTED = 4;
        public const int ULCODE_DOUBLE = 3;
        public const int ULCODE_HAIR = 5;
        public const int ULCODE_NONE = 0;
        public const int ULCODE_SINGLE = 1;
        public const int ULCODE_THICK = 6;
        public const int ULCODE_WAVE = 11;
        public const int ULCODE_WORD = 2;
    }
}
