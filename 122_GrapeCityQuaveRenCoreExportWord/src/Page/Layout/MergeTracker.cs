/*
 * Merges vertical runs of equal text boxes in a grid by growing the row span of the first cell in
 * the run. For each grid column index it keeps the cell and text box last recorded there. Apply
 * compares each incoming item with that entry, so a run is only found between successive calls for
 * the same column.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
  internal sealed class MergeTracker
  {
    /// <summary>
    /// One entry per grid column, sized by the constructor; a default entry has both parts null and
    /// matches nothing.
    /// </summary>
    private readonly CellTextPair<TableCell2, ITextBox>[] lastCells;

    public MergeTracker(int size)
    {
      lastCells = new CellTextPair<TableCell2, ITextBox>[size];
    }

    public bool Apply(IReportItem contentItem, int gridCellIndex, TableCell2 gridCell, MergePolicy autoMerge)
    {
      // With Never, every column the cell spans is cleared so that later rows cannot continue a
      // run across it.
      if (autoMerge == MergePolicy.Never)
      {
        for (int index = gridCellIndex; index < gridCellIndex + gridCell.ColumnSpan; index++)
          lastCells[index] = default;

        return false;
      }
      bool merged = false;
      if (contentItem is ITextBox textBox)
      {
        // A merge needs both the same value and the same name. The stored entry is not replaced,
        // so three equal rows in a row raise the first cell's RowSpan by two.
        if (lastCells[gridCellIndex].Item1 != null && lastCells[gridCellIndex].Item2 != null && lastCells[gridCellIndex].Item2.ContentValue == textBox.ContentValue && lastCells[gridCellIndex].Item2.Name == textBox.Name)
        {
          ++lastCells[gridCellIndex].Item1.RowSpan;
          merged = true;
        }
        else
          lastCells[gridCellIndex] = new CellTextPair<TableCell2, ITextBox>(gridCell, textBox);
      }
      else
      {
        // Any non-text item ends the runs in all the columns it spans.
        for (int index = gridCellIndex; index < gridCellIndex + gridCell.ColumnSpan; index++)
          lastCells[index] = default;
      }
      return merged;
    }

    private struct CellTextPair<T0, T1>
    {
      public readonly T0 Item1;

      public readonly T1 Item2;

      public CellTextPair(T0 item1, T1 item2)
      {
        Item1 = item1;
        Item2 = item2;
      }
    }
  }
}
