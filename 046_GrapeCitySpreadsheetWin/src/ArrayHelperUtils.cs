/*
 * Hands a ranged array clone to the CalcEngine ArrayHelper.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Win
{
    internal static class ArrayHelperUtils
    {
        public static T[] Clone<T>(T[] source, int index, int length)
        {
            return ArrayHelper.Clone(source, index, length);
        }
    }
}
