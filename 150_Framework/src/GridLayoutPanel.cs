/*
 * Layout host that places children in a GridLayout of rows and columns, described by Ruler lists
 * with gaps between cells. The panel stores the gaps and rulers, and each child stores its cell
 * coordinates and spans, all through static accessors keyed by the panel or the element. Every
 * setter stores its value and then calls PerformLayout, so LayoutHostControl.OnLayout rearranges
 * the grid.
 */
using System.Collections.Generic;
using GrapeCity.Framework.Views;

class GridLayoutPanel : LayoutHostControl
{
    protected override LayoutBase LayoutEngine
    {
        get { return new GridLayout(); }
    }

    public int RowGap
    {
        get { return LayoutBase.GetHorizontalSpace(this); }
        set
        {
            LayoutBase.SetHorizontalSpace(this, value);
            PerformLayout();
        }
    }

    public int ColumnGap
    {
        get { return LayoutBase.GetVerticalSpace(this); }
        set
        {
            LayoutBase.SetVerticalSpace(this, value);
            PerformLayout();
        }
    }

    public IList<Ruler> RowRulers
    {
        get { return GridLayout.GetRowRulers(this); }
        set
        {
            GridLayout.SetRowRulers(this, value);
            PerformLayout();
        }
    }

    public IList<Ruler> ColumnRulers
    {
        get { return GridLayout.GetColumnRulers(this); }
        set
        {
            GridLayout.SetColumnRulers(this, value);
            PerformLayout();
        }
    }

    public int GetColumn(IElement element)
    {
        return GridLayout.GetHorizontalSpace(element);
    }

    public void SetColumn(IElement element, int value)
    {
        GridLayout.SetHorizontalSpace(element, value);
        PerformLayout();
    }

    public int GetRow(IElement element)
    {
        return GridLayout.GetVerticalSpace(element);
    }

    public void SetRow(IElement element, int value)
    {
        GridLayout.SetVerticalSpace(element, value);
        PerformLayout();
    }

    public int GetColumnSpan(IElement element)
    {
        return GridLayout.GetRowSpan(element);
    }

    public void SetColumnSpan(IElement element, int value)
    {
        GridLayout.SetRowSpan(element, value);
        PerformLayout();
    }

    public int GetRowSpan(IElement element)
    {
        return GridLayout.GetColumnSpan(element);
    }

    public void SetRowSpan(IElement element, int value)
    {
        GridLayout.SetColumnSpan(element, value);
        PerformLayout();
    }

    /// <summary>
    /// Places the element in one cell: SetPosition(e, 2, 0) is the same as SetCell(e, 2, 0, 1, 1),
    /// spanning one column and one row.
    /// </summary>
    public void SetPosition(IElement element, int column, int row)
    {
        SetCell(element, column, row, 1, 1);
    }

    /// <summary>
    /// Stores all four values before a single PerformLayout, so moving an element costs one layout
    /// pass instead of the four that separate SetColumn, SetRow and span calls would run.
    /// </summary>
    public void SetCell(IElement element, int column, int row, int columnSpan, int rowSpan)
    {
        GridLayout.SetHorizontalSpace(element, column);
        GridLayout.SetVerticalSpace(element, row);
        GridLayout.SetRowSpan(element, columnSpan);
        GridLayout.SetColumnSpan(element, rowSpan);
        PerformLayout();
    }
}
