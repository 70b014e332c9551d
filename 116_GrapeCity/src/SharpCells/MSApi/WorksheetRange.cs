/*
 * Presents a whole worksheet as a Range: its size and Count come from the worksheet limits,
 * Address is not supported, and Merge and FormatConditions are handed to an AreaRange running from
 * row 0, column 0 to the largest row and column numbers. Enumeration yields only the cells stored
 * in the worksheet's InternalRows. It walks each row's SortedList of cells in turn. Unmerge
 * therefore visits existing cells rather than every position in the grid.
 */
namespace GrapeCity.SharpCells.MSApi
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal;
  using GrapeCity.SharpCells.Implementation;

  [EditorBrowsable(EditorBrowsableState.Never)]
  public class WorksheetRange : Range
  {
    private readonly WorksheetData worksheet;

    public WorksheetRange(WorksheetData worksheet)
    {
      this.worksheet = worksheet;
    }

    public override int Width => WorksheetLimits.MaxColumnNumber;

    public override int Height => WorksheetLimits.MaxRowNumber;

    public override Range Cells => this;

    public override string Address(
      bool rowAbsolute,
      bool columnAbsolute,
      ReferenceStyle ReferenceStyle,
      bool External,
      Range RelativeTo)
    {
      throw new NotSupportedException(ErrorMessages.GetString("WorksheetRangeAddress"));
    }

    public override WorksheetData Worksheet => this.worksheet;

    public override IList Areas => new Range[1] { this };

    public override void Merge(bool across)
    {
      new AreaRange(this.Worksheet, 0, 0, WorksheetLimits.MaxRowNumber, WorksheetLimits.MaxColumnNumber).Merge(across);
    }

    public override FormatConditions FormatConditions
    {
      get
      {
        return new AreaRange(this.Worksheet, 0, 0, WorksheetLimits.MaxRowNumber, WorksheetLimits.MaxColumnNumber).FormatConditions;
      }
    }

    public override void Unmerge()
    {
      // Each stored cell is checked against every merged area, and the keys of the matching areas
      // are collected. Those areas are removed only after the scan, so MergedAreas is not changed
      // while it is being enumerated.
      foreach (Cell cell in this)
      {
        List<WorksheetData.CellAddress> cellAddressList = new List<WorksheetData.CellAddress>();
        foreach (KeyValuePair<WorksheetData.CellAddress, WorksheetData.AreaAddress> mergedArea in this.Worksheet.MergedAreas)
        {
          WorksheetData.AreaAddress areaAddress = mergedArea.Value;
          // The bounds are inclusive on both ends. For example, an area over rows 2..4 and columns
          // 1..3 contains the cell at row 3, column 2, and also the cell at row 4, column 3.
          if (areaAddress.FirstColumn <= cell.Column && areaAddress.LastColumn >= cell.Column && areaAddress.FirstRow <= cell.Row && areaAddress.LastRow >= cell.Row)
            cellAddressList.Add(mergedArea.Key);
        }
        for (int index = 0; index < cellAddressList.Count; ++index)
          this.Worksheet.MergedAreas.Remove(cellAddressList[index]);
        cell.Unmerge();
        cell.CellXf.MergeCells = false;
      }
    }

    public override IEnumerator GetEnumerator()
    {
      return (IEnumerator) new WorksheetRange.Enumerator(this);
    }

    public override int Column => 0;

    public override int Row => 0;

    /// <summary>
    /// This is the product of the limits, not the number of cells the enumerator yields.
    /// </summary>
    public override int Count => WorksheetLimits.MaxRowsCount * WorksheetLimits.MaxColumnsCount;

    private sealed class Enumerator : 
      IEnumerator<Cell>,
      IDisposable,
      IEnumerator
    {
      private readonly WorksheetData ws;
      /// <summary>
      /// A null columnEnumerator means enumeration has not started yet.
      /// </summary>
      private IEnumerator rowEnumerator;
      private IEnumerator columnEnumerator;

      public Enumerator(WorksheetRange range)
      {
        this.ws = range.Worksheet;
        this.Reset();
      }

      /// <summary>
      /// This is valid only after MoveNext has returned true; before that, columnEnumerator is
      /// null.
      /// </summary>
      Cell IEnumerator<Cell>.Current => (Cell) this.columnEnumerator.Current;

      object IEnumerator.Current => this.columnEnumerator.Current;

      public bool MoveNext()
      {
        if (this.rowEnumerator == null)
          return false;
        // On the first call, this starts at the first row. If that row has no cells, control falls
        // through to the loop below.
        if (this.columnEnumerator == null)
        {
          this.rowEnumerator.Reset();
          if (!this.rowEnumerator.MoveNext())
            return false;
          this.columnEnumerator = ((SortedList<int, Cell>) this.rowEnumerator.Current).Values.GetEnumerator();
          this.columnEnumerator.Reset();
          if (this.columnEnumerator.MoveNext())
            return true;
        }
        if (!this.columnEnumerator.MoveNext())
        {
          // Rows whose cell list is empty are skipped. The method returns false once no later row
          // has a cell.
          while (this.rowEnumerator.MoveNext())
          {
            this.columnEnumerator = ((SortedList<int, Cell>) this.rowEnumerator.Current).Values.GetEnumerator();
            this.columnEnumerator.Reset();
            if (this.columnEnumerator.MoveNext())
              return true;
          }
          return false;
        }
        return true;
      }

      public void Reset()
      {
        // InternalRows is re-read here, so a later pass reflects the rows as they stand at that
        // time.
        this.rowEnumerator = this.ws.InternalRows.GetEnumerator();
        this.columnEnumerator = (IEnumerator) null;
      }

      public void Dispose()
      {
      }
    }
  }
}
