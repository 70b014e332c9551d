namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>The sort of a table or an autofilter of the grid control's worksheets.</summary>
    internal class SpreadSort : Sort
    {
        public SpreadSort(ISortOwner owner)
            : base(owner)
        {
        }
    }
}
