/*
 * Sort direction for slicer items: Ascending (0) or Descending (1).
 */
namespace GrapeCity.Documents.Excel
{
    public enum SlicerSortOrder
    {
        Ascending,
        Descending
    }
}
