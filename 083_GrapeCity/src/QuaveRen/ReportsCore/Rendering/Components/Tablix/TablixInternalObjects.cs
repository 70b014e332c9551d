/*
 * Builds the runtime objects of a tablix (its body, cells, columns, corner, headers and
 * hierarchies) from the page report model definitions and a data scope. TablixBody pairs each
 * runtime column leaf and row leaf of its owner with the definition found at that leaf's DefIndex.
 * It first checks that the definition counts match the number of leaf members in the definition
 * hierarchies. Rows receive the shared column data. Cells, corner cells and headers create their
 * report items through the rendering context, bound to the scope they are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
  /// <summary>
  /// Each collection is built on first read and kept in its field, so later reads return the same
  /// instance.
  /// </summary>
  internal sealed class TablixBody : ITablixBody
  {
    private readonly Tablix _owner;
    private IItemCollection<ITablixColumn> _columnCollection;
    private IItemCollection<ITablixRow> _rowCollection;
    private IItemCollection<RowColumnData<TablixColumn>> _columnsData;

    public TablixBody(Tablix owner)
    {
      _owner = owner;
    }

    /// <summary>
    /// Reading this forces ColumnsData, so the first access also runs the column count check and
    /// can throw ReportException.
    /// </summary>
    public IItemCollection<ITablixColumn> ColumnCollection =>
      _columnCollection ?? (_columnCollection = ColumnsData.Select(column => (ITablixColumn)column.RuntimeObject).ToItemCollection());

    /// <summary>
    /// GetRows is not an iterator, so its count check runs on the first read of RowCollection. The
    /// row objects themselves come from the deferred Select.
    /// </summary>
    public IItemCollection<ITablixRow> RowCollection => _rowCollection ?? (_rowCollection = GetRows().ToLazyItemCollection());

    public bool IgnoreCellPageBreaks => false;

    private IItemCollection<RowColumnData<TablixColumn>> ColumnsData
    {
      get
      {
        if (_columnsData != null)
          return _columnsData;
        var columnDefs = _owner.Definition.TablixBody.TablixColumns;
        var columnHierarchy = _owner.Definition.TablixColumnHierarchy;
        // Leaves are counted in the definition hierarchy, not among runtime leafs. For example,
        // one top member with two childless children gives two leaves, so exactly two
        // TablixColumns are required.
        var leafMembers = columnHierarchy.TablixMembers.CollectLeafNodes(m => m.IsLeaf(), m => m.TablixMembers, false).ToList();
        if (columnDefs.Count != leafMembers.Count)
          throw new ReportException("Validation: Expected the same number of column definitions and leaf members");
        // Each runtime leaf looks up its column definition by its member's DefIndex. The result
        // therefore has one entry per item of the owner's ColumnLeafs, in that order, and several
        // entries can share one definition.
        return _columnsData = _owner.ColumnLeafs.Select(leaf =>
            new RowColumnData<TablixColumn>
            {
              RuntimeObject = new TablixColumn(columnDefs[leaf.DataMember.DefIndex]),
              Member = leaf.DataMember
            }).ToItemCollection();
      }
    }

    private IEnumerable<ITablixRow> GetRows()
    {
      var rowDefs = _owner.Definition.TablixBody.TablixRows;
      var rowHierarchy = _owner.Definition.TablixRowHierarchy;
      var leafMembers = rowHierarchy.TablixMembers.CollectLeafNodes(m => m.IsLeaf(), m => m.TablixMembers, false).ToList();
      if (rowDefs.Count != leafMembers.Count)
        throw new ReportException("Validation: Expected the same number of row definitions and leaf members");
      // Every row receives the same cached ColumnsData instance. Reading it here also runs the
      // column validation before any row is built.
      return _owner.RowLeafs.Select(leaf => (ITablixRow)new TablixRow(_owner, rowDefs[leaf.DataMember.DefIndex], leaf.DataMember, ColumnsData));
    }

    /// <summary>
    /// Pairs a runtime object with the data member whose DefIndex selected its definition.
    /// </summary>
    internal struct RowColumnData<TRuntimeObject>
    {
      public TRuntimeObject RuntimeObject;
      public TablixDataMember Member;
    }
  }

  internal sealed class TablixCell : RenderComponent, ITablixCell
  {
    /// <summary>
    /// The definition and the data cell are both required. CellContents stays null when the
    /// definition has no contents, and the report item is created against the data cell's scope.
    /// </summary>
    public TablixCell(ReportRenderingContext renderingContext, GrapeCity.QuaveRen.PageReportModel.TablixCell cellDef, IDataScopeInternal dataCell)
    {
      if (cellDef == null)
        throw new ArgumentNullException(nameof(cellDef));
      if (dataCell == null)
        throw new ArgumentNullException(nameof(dataCell));
      var reportItemDef = cellDef.CellContents?.ReportItem;
      DataElementName = cellDef.DataElementName;
      DataElementOutput = ConvertRdlDataElementOutput(cellDef, reportItemDef);
      AutoMerge = cellDef.AutoMerge;
      if (cellDef.CellContents != null)
      {
        var reportItem = renderingContext.CreateReportItem(reportItemDef, dataCell);
        CellContents = new CellContents(cellDef.CellContents, reportItem);
      }
    }

    public ICellContents CellContents { get; private set; }

    public string DataElementName { get; private set; }

    public GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput DataElementOutput { get; private set; }

    public bool AutoMerge { get; private set; }

    /// <summary>
    /// Auto is resolved here to Output before the shared conversion runs. Every other value is
    /// passed to RenderTools together with the cell's report item definition, which may be null.
    /// </summary>
    private static GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput ConvertRdlDataElementOutput(GrapeCity.QuaveRen.PageReportModel.TablixCell cellDef, GrapeCity.QuaveRen.PageReportModel.ReportItem reportItemDef)
    {
      if (cellDef.DataElementOutput == GrapeCity.QuaveRen.PageReportModel.DataElementOutput.Auto)
      {
        return GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput.Output;
      }

      return RenderTools.ConvertRdlDataElementOutput(cellDef.DataElementOutput, reportItemDef);
    }
  }

  internal sealed class TablixColumn : ITablixColumn
  {
    internal TablixColumn(GrapeCity.QuaveRen.PageReportModel.TablixColumn column)
    {
      if (column == null)
        throw new ArgumentNullException(nameof(column));
      Width = column.Width;
    }

    public Length Width { get; private set; }
  }

  /// <summary>
  /// All corner rows and cells are built eagerly in the constructor, and every corner report item
  /// is bound to the single dataScope passed in.
  /// </summary>
  internal sealed class TablixCorner : ITablixCorner
  {
    public TablixCorner(ReportRenderingContext renderingContext, GrapeCity.QuaveRen.PageReportModel.TablixCorner definition, IDataScopeInternal dataScope)
    {
      RowCollection = definition.TablixCornerRows.Select(row => (ITablixCornerRow)new CornerRow(row, dataScope, renderingContext)).ToItemCollection();
    }

    public IItemCollection<ITablixCornerRow> RowCollection { get; private set; }

    private sealed class CornerRow : ITablixCornerRow
    {
      public CornerRow(GrapeCity.QuaveRen.PageReportModel.TablixCornerRow row, IDataScopeInternal dataScope, ReportRenderingContext renderingContext)
      {
        // One CornerCell is produced per TablixCornerCell definition, in definition order.
        CellCollection = row.TablixCornerCell.Select(cell =>
          {
            var reportItem = cell.CellContents.IfNotNull(contents => contents.ReportItem)
              .IfNotNull(item => renderingContext.CreateReportItem(item, dataScope));
            return (ITablixCornerCell)new CornerCell(cell, reportItem);
          }).ToItemCollection();
      }

      public IItemCollection<ITablixCornerCell> CellCollection { get; private set; }
    }

    private sealed class CornerCell : ITablixCornerCell
    {
      public CornerCell(GrapeCity.QuaveRen.PageReportModel.TablixCornerCell cell, IReportItem reportItem)
      {
        CellContents = cell.CellContents.IfNotNull(cc => new CellContents(cc, reportItem));
      }

      public ICellContents CellContents { get; private set; }
    }
  }

  internal sealed class TablixHeader : ITablixHeader
  {
    /// <summary>
    /// Unlike TablixCell, a header always creates a report item from its CellContents; spanCount is
    /// stored as given, without checks.
    /// </summary>
    public TablixHeader(ReportRenderingContext renderingContext, GrapeCity.QuaveRen.PageReportModel.TablixHeader headerDef, IDataScopeInternal dataMember, int spanCount)
    {
      if (headerDef == null)
        throw new ArgumentNullException(nameof(headerDef));
      var reportItemDef = headerDef.CellContents.ReportItem;
      var reportItem = renderingContext.CreateReportItem(reportItemDef, dataMember);
      Size = headerDef.Size;
      CellContents = new CellContents(headerDef.CellContents, reportItem);
      SpanCount = spanCount;
    }

    public ICellContents CellContents { get; private set; }
    public Length Size { get; private set; }
    public int SpanCount { get; private set; }
  }

  internal sealed class TablixHierarchy : ITablixHierarchy
  {
    /// <summary>
    /// Members are wrapped in a lazy item collection, so they are produced from the enumerable only
    /// as the collection is read.
    /// </summary>
    public TablixHierarchy(IEnumerable<ITablixMember> members, IList<int> levelSizes)
    {
      MemberCollection = members.ToLazyItemCollection();
      LevelSizes = levelSizes.ToItemCollection();
    }

    public IItemCollection<ITablixMember> MemberCollection { get; private set; }
    public IItemCollection<int> LevelSizes { get; private set; }
  }

  internal static class TablixExt
  {
    /// <summary>
    /// Null and empty child lists both count as a leaf. TablixBody uses this as the leaf predicate
    /// when validating definition counts.
    /// </summary>
    public static bool IsLeaf(this GrapeCity.QuaveRen.PageReportModel.TablixMember member)
    {
      return member.TablixMembers == null || member.TablixMembers.Count == 0;
    }
  }
}
