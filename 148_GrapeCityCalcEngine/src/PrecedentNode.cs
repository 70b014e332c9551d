/*
 * Describes one range that a formula depends on: a rectangle of rows and columns on a Source, plus
 * PrecedentFlags. SetValues puts corners in order so Row is at most Row2 and Column at most
 * Column2, which the count and containment members rely on; the two-argument form sets all four
 * coordinates to -1. Comparer gives a full order so nodes can be sorted and compared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.CalcEngine
{
  [StructLayout(LayoutKind.Auto)]
  internal struct PrecedentNode
  {
    internal static IComparer<PrecedentNode> Comparer = new PrecedentNodeComparer();

    public int Row;
    public int Column;
    public int Row2;
    public int Column2;
    public IComparable Source;
    public PrecedentFlags Flags;

    internal bool IsSame(IReferenceSource refSource, int r, int c)
    {
      // Nodes flagged AffectNoData never match; otherwise the source and all four coordinates must
      // equal the given cell.
      return ((Flags & PrecedentFlags.AffectNoData) == 0) && refSource == Source && Row == r && Row2 == r && Column == c && Column2 == c;
    }

    internal bool IsSame(IReferenceSource refSource, int r, int c, int r2, int c2)
    {
      return ((Flags & PrecedentFlags.AffectNoData) == 0) && refSource == Source && Row == r && Row2 == r2 && Column == c && Column2 == c2;
    }

    /// <summary>
    /// Flags must match apart from ValueDependent. For a node without AbsoluteReference, this node
    /// must span every row (0 to int.MaxValue) and cover its columns; otherwise it must cover the
    /// node's whole rectangle.
    /// </summary>
    internal bool Contains(ref PrecedentNode node)
    {
      if ((Flags & ~PrecedentFlags.ValueDependent) == (node.Flags & ~PrecedentFlags.ValueDependent) && Source == node.Source)
      {
        if ((node.Flags & PrecedentFlags.AbsoluteReference) == 0)
        {
          return (Row == 0 && Row2 == int.MaxValue) && (Column <= node.Column && Column2 >= node.Column2);
        }
        else
        {
          return (Row <= node.Row && Row2 >= node.Row2) && (Column <= node.Column && Column2 >= node.Column2);
        }
      }
      return false;
    }

    internal int RowCount
    {
      // Example: rows 2 to 4 give 3; setting it keeps Row and moves Row2.
      get { return Row2 - Row + 1; }
      set { Row2 = Row + value - 1; }
    }

    internal int ColumnCount
    {
      get { return Column2 - Column + 1; }
      set { Column2 = Column + value - 1; }
    }

    internal bool IsSingleRow()
    {
      return Row == Row2;
    }

    internal bool IsSingleColumn()
    {
      return Column == Column2;
    }

    internal bool IsSingleCell()
    {
      return Row == Row2 && Column == Column2;
    }

    internal bool ContainsColumn(int column)
    {
      return Column <= column && column <= Column2;
    }

    internal bool ContainsRow(int row)
    {
      return Row <= row && row <= Row2;
    }

    public void SetValues(IComparable source, PrecedentFlags flags)
    {
      // -1 in every coordinate marks a node with no range.
      Row = Column = Row2 = Column2 = -1;
      Source = source;
      Flags = flags;
    }

    public void SetValues(int r, int c, int r2, int c2, IComparable source, PrecedentFlags flags)
    {
      if (r <= r2)
      {
        Row = r;
        Row2 = r2;
      }
      else
      {
        Row = r2;
        Row2 = r;
      }
      if (c <= c2)
      {
        Column = c;
        Column2 = c2;
      }
      else
      {
        Column = c2;
        Column2 = c;
      }
      Source = source;
      Flags = flags;
    }

    private sealed class PrecedentNodeComparer : IComparer<PrecedentNode>
    {
      public int Compare(PrecedentNode x, PrecedentNode y)
      {
        // Order: top-left corner, then bottom-right, then flags, then Source with null sorting
        // first.
        var result = x.Row - y.Row;
        if (result == 0)
        {
          result = x.Column - y.Column;
          if (result == 0)
          {
            result = x.Row2 - y.Row2;
            if (result == 0)
            {
              result = x.Column2 - y.Column2;
              if (result == 0)
              {
                result = (int)x.Flags - (int)y.Flags;
                if (result == 0)
                {
                  if (x.Source == null)
                  {
                    return y.Source == null ? 0 : -1;
                  }
                  return y.Source == null ? 1 : x.Source.CompareTo(y.Source);
                }
              }
            }
          }
        }
        return result;
      }
    }
  }
}
