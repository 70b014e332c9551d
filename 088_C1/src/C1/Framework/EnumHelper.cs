/*
 * Checks whether an integer lies within an inclusive range, as an enum value would, and can also
 * cap how many bits it has set, for flag enums.
 */
namespace C1.Framework
{
    internal static class EnumHelper
    {
        private static int CountOfBitsOn(uint dw)
        {
            int num = 0;
            while (dw > 0)
            {
                // Each pass clears the lowest set bit, so the loop runs once per set bit; 0b1010
                // becomes 0b1000, then 0, giving 2.
                dw &= dw - 1;
                num++;
            }
            return num;
        }

        public static bool IsValid(int enumValue, int minValueOfEnum, int maxValueOfEnum)
            => enumValue >= minValueOfEnum && enumValue <= maxValueOfEnum;

        public static bool IsValid(int enumValue, int minValueOfEnum, int maxValueOfEnum, int maxNumberOfBitsOn) =>
            enumValue >= minValueOfEnum && enumValue <= maxValueOfEnum && CountOfBitsOn((uint)enumValue) <= maxNumberOfBitsOn;
    }
}
