/*
 * Turns an array of 1-based indexes into a new 0-based array and leaves the caller's array
 * unchanged.
 */
namespace GrapeCity.Spreadsheet.API.Base1Index
{
    internal static class Helper
    {
        public static int[] CreateBase0Indexes(int[] indexes)
        {
            if (indexes != null)
            {
                // Cloning keeps the input intact, so {3, 5} yields a new {2, 4}.
                var newIndexes = (int[])indexes.Clone();
                for (int i = 0; i < newIndexes.Length; i++)
                {
                    newIndexes[i] -= 1;
                }
                return newIndexes;
            }
            // Null input gives null, not an empty array.
            return null;
        }
    }
}
