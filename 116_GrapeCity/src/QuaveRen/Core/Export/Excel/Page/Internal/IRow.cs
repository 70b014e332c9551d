/*
 * Declares an editable row with a height, outline properties and cells addressed by column index.
 * It can get or create a styled cell or a value cell, split, delete or clear one column, or clear
 * the whole row.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal interface IRow : IOutlineProperties
    {
        float Height { get; set; }

        IStyledCell this[int colIndex]
        {
            get;
        }

        IStyledCell GetOrCreateStyledCell(int colIndex);
        ICell GetOrCreateCell(int colIndex);

        void SplitColumn(int colIndex);
        void DeleteColumn(int colIndex);
        void ClearColumn(int colIndex);
        void Clear();
    }
}
