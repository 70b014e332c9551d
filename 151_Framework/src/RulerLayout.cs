/*
 * Lays out children in a grid whose row and column tracks come from ruler lists attached to the
 * root element. Each child carries attached row, column and span values. Layout subtracts the gaps
 * between tracks and splits the remaining height and width into track sizes with
 * CalculateRealSize: fixed tracks first, then percentages of the remainder, then auto tracks share
 * what is left. CalculatePosition turns those sizes into start offsets, and each child's Bounds is
 * then set from its cell range. Measure simply returns the available size.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Framework.Views;
using DynamicProperty = GrapeCity.Framework.Spread.InputMan.CellType.Dynamic.DynamicProperty;
using DynamicTypeInfo = GrapeCity.Framework.Spread.InputMan.CellType.Dynamic.DynamicType;

internal sealed class RulerLayout : ElementLayout
{
    public override DynamicTypeInfo GetDynamicType()
    {
        return RulerLayout.ElementType;
    }

    public RulerLayout() : base()
    {
    }


    /// <summary>
    /// Static initialisers run in textual order, so this field must stay above the property keys
    /// that pass it to DynamicProperty.Declare.
    /// </summary>
    public static readonly DynamicTypeInfo ElementType = DynamicTypeInfo.Declare(typeof(RulerLayout));

    #region 附加属性
    /// <summary>
    /// Attached keys: the values are stored on each child through ViewElement and read back during
    /// Layout.
    /// </summary>
    public static readonly DynamicProperty RowKey = DynamicProperty.Declare("Row", RulerLayout.ElementType, typeof(int));

    public static int GetRow(IElement element)
    {
        return (int)ViewElement.GetDynamicProperty(element, RulerLayout.RowKey);
    }

    public static void SetRow(IElement element, int row)
    {
        ViewElement.SetDynamicProperty(element, RulerLayout.RowKey, row);
    }


    public static readonly DynamicProperty ColumnKey = DynamicProperty.Declare("Column", RulerLayout.ElementType, typeof(int));

    public static int GetColumn(IElement element)
    {
        return (int)ViewElement.GetDynamicProperty(element, RulerLayout.ColumnKey);
    }

    public static void SetColumn(IElement element, int column)
    {
        ViewElement.SetDynamicProperty(element, RulerLayout.ColumnKey, column);
    }


    public static readonly DynamicProperty RowSpanKey = DynamicProperty.Declare("RowSpan", RulerLayout.ElementType, typeof(int));

    public static int GetRowSpan(IElement element)
    {
        return (int)ViewElement.GetDynamicProperty(element, RulerLayout.RowSpanKey);
    }

    public static void SetRowSpan(IElement element, int rowSpan)
    {
        ViewElement.SetDynamicProperty(element, RulerLayout.RowSpanKey, rowSpan);
    }


    public static readonly DynamicProperty ColumnSpanKey = DynamicProperty.Declare("ColumnSpan", RulerLayout.ElementType, typeof(int));

    public static int GetColumnSpan(IElement element)
    {
        return (int)ViewElement.GetDynamicProperty(element, RulerLayout.ColumnSpanKey);
    }

    public static void SetColumnSpan(IElement element, int colSpan)
    {
        ViewElement.SetDynamicProperty(element, RulerLayout.ColumnSpanKey, colSpan);
    }


    /// <summary>
    /// The ruler lists are read from the root element being laid out, not from its children.
    /// </summary>
    public static readonly DynamicProperty RowRulersKey = DynamicProperty.Declare("RowRulers", RulerLayout.ElementType, typeof(IList<RulerBase>));

    public static IList<RulerBase> GetRowRulers(IElement element)
    {
        return (IList<RulerBase>)ViewElement.GetDynamicProperty(element, RulerLayout.RowRulersKey);
    }

    public static void SetRowRulers(IElement element, IList<RulerBase> rulers)
    {
        ViewElement.SetDynamicProperty(element, RulerLayout.RowRulersKey, rulers);
    }


    public static readonly DynamicProperty ColumnRulersKey = DynamicProperty.Declare("ColumnRulers", RulerLayout.ElementType, typeof(IList<RulerBase>));

    public static IList<RulerBase> GetColumnRulers(IElement element)
    {
        return (IList<RulerBase>)ViewElement.GetDynamicProperty(element, RulerLayout.ColumnRulersKey);
    }

    public static void SetColumnRulers(IElement element, IList<RulerBase> rulers)
    {
        ViewElement.SetDynamicProperty(element, RulerLayout.ColumnRulersKey, rulers);
    }
    #endregion


    public override void Layout(IElement root, Rectangle rect, ElementFilter constraint)
    {
        if (root == null)
        {
            return;
        }


        // 获得整体的容器的布局参数.
        var verticalSpace = ElementLayout.GetVerticalSpace(root);
        var horizontalSpace = ElementLayout.GetHorizontalSpace(root);

        var rowRulers = RulerLayout.GetRowRulers(root);
        var columnRulers = RulerLayout.GetColumnRulers(root);
        var rowRulerCount = rowRulers == null ? 0 : rowRulers.Count;
        var columnRulerCount = columnRulers == null ? 0 : columnRulers.Count;

        // n tracks have n-1 gaps; for example a height of 100 with 3 rulers and a spacing of 5
        // leaves 90 to distribute.
        var rowSizes = CalculateRealSize(rect.Height - verticalSpace * (rowRulerCount > 0 ? rowRulerCount - 1 : 0), rowRulers);
        var rowRulerPositions = CalculatePosition(rowSizes, rect.Top, verticalSpace);

        var columnSizes = CalculateRealSize(rect.Width - horizontalSpace * (columnRulerCount > 0 ? columnRulerCount - 1 : 0), columnRulers);
        var columnRulerPositions = CalculatePosition(columnSizes, rect.Left, horizontalSpace);

        ElementLayout.LayoutChildElements(root, constraint, (child, element) =>
        {
            var rect = element.Bounds;

            var row = RulerLayout.GetRow(child);
            var column = RulerLayout.GetColumn(child);
            var rowSpan = RulerLayout.GetRowSpan(child);
            var columnSpan = RulerLayout.GetColumnSpan(child);
            // A row index beyond the rulers keeps the element's current Y and Height, and a span
            // of zero or less keeps its current Height.
            if (row < rowRulerCount)
            {
                rect.Y = rowRulerPositions[row];
                if (rowSpan > 0)
                {
                    var nextRowIndex = row + rowSpan;
                    // The span is clamped to the last boundary, which marks the end of the last
                    // track. Subtracting the spacing drops the trailing gap. With sizes
                    // [30,30,30], top 0 and spacing 5, the positions are [0,35,70,105], so row 1
                    // with span 2 gets 105-35-5 = 65.
                    if (nextRowIndex >= rowRulerPositions.Length)
                    {
                        nextRowIndex = rowRulerPositions.Length - 1;
                    }

                    rect.Height = rowRulerPositions[nextRowIndex] - rowRulerPositions[row] - verticalSpace;
                }
            }

            if (column < columnRulerCount)
            {
                rect.X = columnRulerPositions[column];
                if (columnSpan > 0)
                {
                    var nextColumnIndex = column + columnSpan;
                    if (nextColumnIndex >= columnRulerPositions.Length)
                    {
                        nextColumnIndex = columnRulerPositions.Length - 1;
                    }

                    rect.Width = columnRulerPositions[nextColumnIndex] - columnRulerPositions[column] - horizontalSpace;
                }
            }

            element.Bounds = rect;
        });
    }

    /// <summary>
    /// Reports the full available size as needed, whatever the children or rulers are.
    /// </summary>
    public override Size Measure(IElement root, Size availableSize, ElementFilter constraint)
    {
        return availableSize;
    }

    /// <summary>
    /// Returns sizes.Length+1 offsets. Each entry is the start of a track, and the last is where a
    /// following track would start, one spacing past the final track's end.
    /// </summary>
    private static int[] CalculatePosition(int[] sizes, int origin, int space)
    {
        var positions = new int[sizes.Length + 1];

        var step = origin;
        for (var i = 0; i < sizes.Length; i++)
        {
            positions[i] = step;
            step += sizes[i] + space;
        }

        positions[positions.Length - 1] = step;

        return positions;
    }

    /// <summary>
    /// Fixed sizes are truncated to int and taken out first. If nothing remains, percent and auto
    /// tracks stay 0. Percent is multiplied by the remainder after fixed tracks, so 0.25 means a
    /// quarter of it. A null list yields an empty array.
    /// </summary>
    public static int[] CalculateRealSize(int totalSize, IList<RulerBase> rulers)
    {
        if (rulers == null)
        {
            return new int[0];
        }
        var sizes = new int[rulers.Count];
        sizes.Initialize();


        for (var i = 0; i < rulers.Count; i++)
        {
            if (rulers[i] is FixedRuler)
            {
                sizes[i] = (int)(rulers[i] as FixedRuler).Size;
                totalSize -= sizes[i];
            }
        }

        if (totalSize <= 0)
        {
            return sizes;
        }

        // The fractional residue is carried forward so truncation error does not pile up: a
        // remainder of 10 with two 0.25 rulers gives 2 (residue 0.5), then 3.
        var floatResidue = 0f;
        var floatSize = (float)totalSize;

        var fillQuantity = 0;
        for (var i = 0; i < rulers.Count; i++)
        {
            if (rulers[i] is PercentRuler)
            {
                floatResidue += (rulers[i] as PercentRuler).Percent * floatSize;
                sizes[i] = (int)floatResidue;
                totalSize -= sizes[i];
                floatResidue -= sizes[i];
            }
            else if (rulers[i] is AutoRuler)
            {
                fillQuantity++;
            }
        }

        // When the percentages use up the rest, every auto track stays 0.
        if (totalSize <= 0)
        {
            return sizes;
        }

        if (fillQuantity != 0)
        {
            // Auto tracks share the rest in equal float steps with the same carry; 10 split over 4
            // gives 2, 3, 2, 3.
            var fillStep = (float)totalSize / fillQuantity;
            floatResidue = 0f;
            for (var i = 0; i < rulers.Count; i++)
            {
                if (rulers[i] is AutoRuler)
                {
                    floatResidue += fillStep;
                    sizes[i] = (int)floatResidue;
                    totalSize -= sizes[i];
                    floatResidue -= sizes[i];
                }
            }

            // Any pixels still left after truncation go to the last auto ruler. With no auto
            // rulers, the remainder stays unassigned.
            if (totalSize > 0)
            {
                for (var i = rulers.Count - 1; i >= 0; i--)
                {
                    if (rulers[i] is AutoRuler)
                    {
                        sizes[i] += totalSize;
                        break;
                    }
                }
            }
        }

        return sizes;
    }
}
