/*
 * Marks rows hidden by filtering. The worksheet's own auto filter and each table's auto filter OR
 * their result bitmap into the shared hidden-row bitmap over the given index range, and Process
 * always returns false.
 */
namespace GrapeCity.Spreadsheet.Layout
{
    internal sealed class AutoFilterLayoutExecutor : LayoutExecutor
    {
        public override bool Process(Worksheet worksheet, int startIndex, int endIndex, IndexBitmap hiddenRowBitmap, bool isRow = true)
        {
            AutoFilter autoFilter = worksheet._layoutManager._autoFilter;

            if (autoFilter != null)
            {
                Merge(autoFilter, startIndex, endIndex, hiddenRowBitmap);
            }

            if (worksheet._listTables != null)
            {
                Tables tables = worksheet._listTables;
                for (int i = 0, length = tables.Count; i < length; i++)
                {
                    if ((autoFilter = tables[i]._autoFilter) != null)
                    {
                        Merge(autoFilter, startIndex, endIndex, hiddenRowBitmap);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Skipped when the filter has no filter columns, and when its result bitmap is the target
        /// itself, since OR-ing a bitmap into itself changes nothing.
        /// </summary>
        private void Merge(AutoFilter autoFilter, int startIndex, int endIndex, IndexBitmap hiddenRowBitmap)
        {
            int filterColumnsLength = autoFilter._filterColumnsLength;
            if (filterColumnsLength != 0)
            {
                IndexBitmap bitmap = autoFilter.GetResultStorage();
                if (bitmap != hiddenRowBitmap)
                {
                    hiddenRowBitmap.Or(bitmap, startIndex, endIndex);
                }
            }
        }
    }
}
