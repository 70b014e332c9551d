/*
 * Copies every cell of one sparse matrix into another by clearing the destination and visiting
 * only the source's non-empty rows and the non-empty columns within them. The destination's
 * dimensions are not changed, so its indexer drops any cells that fall outside them.
 */
namespace FarPoint.Win.Spread.Model
{
    #region Methods
    internal static class SparseMatrixUtil
    {
        public static void Copy(SparseMatrix src, SparseMatrix dest)
        {
            dest.Clear();
            if (src.DataColumns > 0 || src.DataRows > 0)
            {
                int r = -1;

                while ((r = src.NextNonEmptyRow(r)) >= 0)
                {
                    int c = -1;

                    while ((c = src.NextNonEmptyColumnInRow(r, c)) >= 0)
                    {
                        dest[r, c] = src[r, c];
                    }
                }
            }
        }
    }

    #endregion Methods    
}
