/*
 * Builds one tablix body row: its height comes from the row definition, and its cells are created
 * on demand, one per leaf column, and cached. Each cell pairs the definition cell picked by the
 * column member's DefIndex with the data that tablix.Data returns for the row scope and that
 * column member.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  using System;
  using System.Collections.Generic;
  using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix;
  using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
  using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
  using GrapeCity.QuaveRen.PageReportModel;
  using Tablix = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix.Tablix;

  internal sealed class TablixRowNode : RenderComponentBase, ITablixRow
  {
    private Length height;
    private IItemCollection<ITablixCell> cells;

    public TablixRowNode(Tablix tablix, TablixRow rowDef, TablixMemberScope rowMember,
      IItemCollection<TablixBody2.LeafEntry<TablixColumnModel>> columns)
    {
      if (tablix == null)
      {
        throw new ArgumentNullException(nameof(tablix));
      }

      if (rowDef == null)
      {
        throw new ArgumentNullException(nameof(rowDef));
      }

      Height = rowDef.Height;
      Cells = new CellCollection2(tablix, rowDef, rowMember, columns);
    }

    public Length Height
    {
      get => height;
      private set => height = value;
    }

    public IItemCollection<ITablixCell> Cells
    {
      get => cells;
      private set => cells = value;
    }

    /// <summary>
    /// Fixed-size cache with one slot per leaf column; a slot stays null until the indexer first
    /// builds its cell.
    /// </summary>
    private class CellCollection2 : IItemCollection<ITablixCell>
    {
      private readonly Tablix tablix;
      private readonly TablixRow rowDef;
      private readonly TablixCellModel[] cells;
      private readonly TablixMemberScope rowMember;
      private readonly IItemCollection<TablixBody2.LeafEntry<TablixColumnModel>> columns;

      public CellCollection2(Tablix tablix, TablixRow rowDef, TablixMemberScope rowMember,
        IItemCollection<TablixBody2.LeafEntry<TablixColumnModel>> columns)
      {
        this.tablix = tablix;
        this.rowDef = rowDef;
        this.rowMember = rowMember;
        this.columns = columns;

        cells = new TablixCellModel[this.columns.Count];
      }

      /// <summary>
      /// Enumeration goes through the indexer, so a full pass builds every remaining cell.
      /// </summary>
      public IEnumerator<ITablixCell> GetEnumerator()
      {
        for (int i = 0; i < Count; i++)
          yield return this[i];
      }

      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        => GetEnumerator();

      public int Count => cells.Length;

      public ITablixCell this[int index]
      {
        get
        {
          // Valid indexes run from 0 to columns.Count - 1, the same as the array length set in the
          // constructor.
          if (index < 0 || index >= columns.Count)
            throw new ArgumentOutOfRangeException(nameof(index));

          var cell = cells[index];
          if (cell != null)
            return cells[index];

          var cm = columns[index].Member;
          // The leaf column's DefIndex, not the position index, selects the definition cell in
          // rowDef.TablixCells; the content is looked up by row scope and column member.
          var contentIndex = cm.DefIndex;

          var content = tablix.Data.GetCell(rowMember, cm);
          var dcCell = new TablixCellModel(tablix.Program.RenderingContext,
            rowDef.TablixCells[contentIndex], content);
          // The new model is stored before it is returned, so later reads of the same index give
          // the same instance.
          return cells[index] = dcCell;
        }
      }
    }
  }
}
