using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Expressions;

namespace GrapeCity.Documents.Excel.Template
{
  internal enum TraversalOrder
  {
    Left,
    Top,
    Root,
  }

  /// <summary>
  /// The stages run in declaration order; Calculated comes after Expanded.
  /// </summary>
  internal enum ExpansionState
  {
    NotExpanded,
    InQueue,
    Expanding,
    Expanded,
    Calculated,
  }

  internal interface INode : IEnumerable
  {
    IItemReader Parser { get; }

    bool Contains(INode node);

    INode Left { get; set; }

    INode Right { get; set; }

    Workbook2 Kind { get; set; }
  }

  /// <summary>
  /// Reads the items for the given range strings, starting from index, for the given node.
  /// </summary>
  internal interface IItemReader
  {
    IReadOnlyList<IItem> ReadItems(string[] range, int index, QueryOptions context, INode node);
  }

  internal interface IItem
  {
    object Value { get; set; }
    INode Node { get; }
  }

  /// <summary>
  /// A reference can point at a header cell rather than a data cell, which changes how it is
  /// resolved.
  /// </summary>
  internal enum CellRegionKind
  {
    /// <summary>
    /// Reference to a normal cell.
    /// </summary>
    Cell,
    /// <summary>
    /// Reference as a row header cell.
    /// </summary>
    RowHeader,
    /// <summary>
    /// Reference as a column header cell.
    /// </summary>
    ColumnHeader,
  }
}
