/*
 * Places children in a grid whose row and column sizes come from Ruler lists attached to the
 * parent, with each child's row, column and spans attached to the child. ArrangeChildren removes
 * the gaps from the available height and width and splits the rest with CalculateRealSize in the
 * order fixed, weighted, auto. ToOffsets turns those sizes into start coordinates, and ArrangeCell
 * sets each child's bounds from them. MeasureChildren returns the constraint it is given.
 * FixedRuler, WeightedRuler and AutoRuler are the three ruler kinds the sizing distinguishes.
 */
using GrapeCity.Framework.Views.Layout;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Framework;
using GrapeCity.Framework.Views;

/// <summary>
/// 网格布局
/// </summary>
internal sealed class GridLayout : LayoutBase
{
    #region 布局属性

    /// <summary>
    /// 指定或获取行索引
    /// </summary>
    public static new int GetHorizontalSpace(IElement element)
    {
        // The static GetHorizontalSpace and GetVerticalSpace here hide the LayoutBase ones and
        // read the row and column indexes. Code that needs the parent's gaps calls LayoutBase
        // explicitly.
        return (int)AttachedProps.a(element, RowProperty);
    }

    public static new void SetHorizontalSpace(IElement element, int value)
    {
        AttachedProps.b(element, RowProperty, value);
    }

    /// <summary>
    /// 指定或获取列索引
    /// </summary>
    public static new int GetVerticalSpace(IElement element)
    {
        return (int)AttachedProps.a(element, ColumnProperty);
    }

    public static new void SetVerticalSpace(IElement element, int value)
    {
        AttachedProps.b(element, ColumnProperty, value);
    }

    /// <summary>
    /// 指定或获取跨行数
    /// </summary>
    public static int GetRowSpan(IElement element)
    {
        return (int)AttachedProps.a(element, RowSpanProperty);
    }

    public static void SetRowSpan(IElement element, int value)
    {
        AttachedProps.b(element, RowSpanProperty, value);
    }

    /// <summary>
    /// 指定或获取跨列数
    /// </summary>
    public static int GetColumnSpan(IElement element)
    {
        return (int)AttachedProps.a(element, ColumnSpanProperty);
    }

    public static void SetColumnSpan(IElement element, int value)
    {
        AttachedProps.b(element, ColumnSpanProperty, value);
    }

    /// <summary>
    /// 获取行尺集合
    /// </summary>
    public static System.Collections.Generic.IList<Ruler> GetRowRulers(IElement element)
    {
        // Null rulers count as zero rows or columns in ArrangeChildren and CalculateRealSize.
        return (System.Collections.Generic.IList<Ruler>)AttachedProps.a(element, RowRulersProperty);
    }

    /// <summary>
    /// 设置行尺集合
    /// </summary>
    public static void SetRowRulers(IElement element, System.Collections.Generic.IList<Ruler> rulers)
    {
        AttachedProps.b(element, RowRulersProperty, rulers);
    }

    /// <summary>
    /// 获取列尺集合
    /// </summary>
    public static System.Collections.Generic.IList<Ruler> GetColumnRulers(IElement element)
    {
        return (System.Collections.Generic.IList<Ruler>)AttachedProps.a(element, ColumnRulersProperty);
    }

    /// <summary>
    /// 设置列尺集合
    /// </summary>
    public static void SetColumnRulers(IElement element, System.Collections.Generic.IList<Ruler> rulers)
    {
        AttachedProps.b(element, ColumnRulersProperty, rulers);
    }
    #endregion 布局属性

    /// <summary>
    /// 更新布局
    /// </summary>
    /// <param name="parent">父控件</param>
    /// <param name="bounds">边界</param>
    /// <param name="context">布局上下文</param>
    public override void ArrangeChildren(IElement parent, Rectangle bounds, ContainerHandler context)
    {
        var state = new GridLayout.GridArrangeState();
        if (parent == null)
        {
            return;
        }

        // Row gaps come from the parent's vertical space, and column gaps from its horizontal
        // space.
        state.RowGap = LayoutBase.GetVerticalSpace(parent);
        state.ColumnGap = LayoutBase.GetHorizontalSpace(parent);

        System.Collections.Generic.IList<Ruler> rowRulers = GetRowRulers(parent);     // 行尺集合
        System.Collections.Generic.IList<Ruler> columnRulers = GetColumnRulers(parent);  // 列尺集合

        state.RowCount = rowRulers == null ? 0 : rowRulers.Count;
        state.ColumnCount = columnRulers == null ? 0 : columnRulers.Count;

        // 计算实际行列尺寸并准备边界位置数组
        int[] rowSizes = CalculateRealSize(bounds.Height - (state.RowGap * (state.RowCount > 0 ? state.RowCount - 1 : 0)), rowRulers);

        // Gaps sit only between tracks, so the height handed to CalculateRealSize excludes N-1
        // gaps: height 100 with three rows and a gap of 5 leaves 90 to share.
        state.RowOffsets = ToOffsets(rowSizes, bounds.Top, state.RowGap);

        int[] columnSizes = CalculateRealSize(bounds.Width - (state.ColumnGap * (state.ColumnCount > 0 ? state.ColumnCount - 1 : 0)), columnRulers);

        state.ColumnOffsets = ToOffsets(columnSizes, bounds.Left, state.ColumnGap);

        // 遍历子控件并设置其边界
        LayoutBase.ArrangeLeafChildren(parent, context, new LayoutBase.ArrangeCallback(state.ArrangeCell));
    }

    /// <summary>
    /// 测量布局
    /// </summary>
    /// <param name="parent">父控件</param>
    /// <param name="constrainedSize">约束的大小</param>
    /// <param name="context">布局上下文</param>
    /// <returns>期望的大小</returns>
    public override Size MeasureChildren(IElement parent, Size constrainedSize, ContainerHandler context)
    {
        // Reports exactly the constrained size, so the grid takes whatever space it is offered.
        return constrainedSize;
    }

    /// <summary>
    /// 获取布局类型
    /// </summary>
    /// <returns>布局类型</returns>
    public override ElementClass GetDescriptor()
    {
        return GridLayoutClass;
    }

    #region 辅助方法

    /// <summary>
    /// 计算实际每行/列高度数据并转换为边界坐标数组
    /// </summary>
    private static int[] ToOffsets(int[] sizes, int start, int gap)
    {
        // 初始化实际的行/列数组
        int[] offsets = new int[sizes.Length + 1];
        // Offsets has one more slot than sizes. Each entry is a track's start, and the last is the
        // end of the final track plus one gap, which ArrangeCell subtracts. Sizes [20, 40] with
        // start 10 and gap 5 give [10, 35, 80].
        int position = start;
        for (int index = 0; index < sizes.Length; index++)
        {
            // 当前行/列的起始坐标
            offsets[index] = position;

            // 后面的坐标轴递增上一个行/列的实际宽度并累加行/列间的实际间距
            position += sizes[index] + gap;
        }

        offsets[offsets.Length - 1] = position;
        return offsets;
    }

    /// <summary>
    /// 计算行/列尺集合的实际高度数组
    /// </summary>
    /// <remarks>
    /// 计算过程：
    /// 1、首先计算绝对行/列尺的高度
    /// 2、其次用剩余总高度计算百分比行/列尺的高度，这里分为两步
    ///     a、第一步：再按次数累加百分比行/列尺的相对高度
    ///     b、第二步：用累加后的相对高度乘以剩余总高度得到实际高度
    /// 3、最后计算自动行/列尺的高度（均分剩余总高度）
    /// </remarks>
    public static int[] CalculateRealSize(int size, System.Collections.Generic.IList<Ruler> rulers)
    {
        // No rulers yields an empty array. ToOffsets turns that into a single offset, and
        // ArrangeCell then finds no tracks.
        if (rulers == null)
        {
            return new int[0];
        }

        // Worked through: size 101 with rulers Fixed 20, Weighted 0.5, Auto, Auto produces [20,
        // 40, 20, 21].
        int[] realSizes = new int[rulers.Count];
        realSizes.Initialize();

        for (int i = 0; i < rulers.Count; i++)
        {
            // 绝对行/列尺的实际高度
            if (rulers[i] is FixedRuler)
            {
                // Fixed lengths are truncated to int and taken off the budget first. If they use
                // it all up, weighted and auto tracks stay at 0.
                realSizes[i] = (int)(rulers[i] as FixedRuler).Length;
                size -= realSizes[i];
            }
        }

        if (size <= 0)
        {
            return realSizes;
        }

        // 百分比行/列尺的相对高度的累加值
        float accumulated = 0;

        // 总高度中减去固定大小高度后的剩余总高度
        float leftHeight = size;

        // 自动行/列尺的个数
        int autoSizeIndex = 0;

        // Each weight multiplies the height left after fixed tracks, not after earlier weighted
        // ones, so weights of 0.5 and 0.5 take all of it. The fraction lost when truncating stays
        // in accumulated and carries into the next weighted track: from 81, a weight of 0.5 gives
        // 40 and carries 0.5.
        for (int i = 0; i < rulers.Count; i++)
        {
            if (rulers[i] is WeightedRuler)
            {
                accumulated += (rulers[i] as WeightedRuler).Weight * leftHeight;

                realSizes[i] = (int)accumulated;

                size -= realSizes[i];

                accumulated -= realSizes[i];
            }
            else if (rulers[i] is AutoRuler)
            {
                // 记录自动行/列尺的个数
                autoSizeIndex++;
            }
        }
        // Weights summing above 1 can push size below zero. The method then returns without giving
        // auto tracks any height.
        if (size <= 0)
        {
            return realSizes;
        }
        // 如果有自动行/列尺
        if (autoSizeIndex != 0)
        {
            // 用于计算每个自动行/列尺的实际高度
            float aveSize = size / (float)autoSizeIndex;

            // 相对高度的累加值
            accumulated = 0;
            // Auto tracks share what remains equally, again carrying fractions forward: 41 across
            // two auto tracks gives 20 and then 21.
            for (int i = 0; i < rulers.Count; i++)
            {
                if (rulers[i] is AutoRuler)
                {
                    // 相对高度累加
                    accumulated += aveSize;
                    realSizes[i] = (int)accumulated;

                    size -= realSizes[i];
                    accumulated -= realSizes[i];
                }
            }

            // 总高度中减去自动行/列尺后的剩余高度
            // 把剩余总高度追加到最后一个自动行/列尺中，缓解四舍五入两个多余像素的问题
            if (size > 0)
            {
                // Only auto tracks receive this leftover, so a grid without auto tracks can leave
                // part of the size unassigned.
                for (int i = rulers.Count - 1; i >= 0; i--)
                {
                    if (rulers[i] is AutoRuler)
                    {
                        realSizes[i] += size;
                        break;
                    }
                }
            }
        }

        return realSizes;
    }

    #endregion 辅助方法

    //网格布局类型
    public static readonly ElementClass GridLayoutClass = ElementClass.a(typeof(GridLayout));//layout类型
    /// <summary>
    /// GridLayoutClass is initialized first, since static initializers run in textual order, so
    /// each property below registers against an existing class.
    /// </summary>
    public static readonly DependencyProp RowProperty = DependencyProp.b("Row", GridLayoutClass, (typeof(int)));//行序号
    public static readonly DependencyProp ColumnProperty = DependencyProp.b("Column", GridLayoutClass, (typeof(int)));//列序号
    public static readonly DependencyProp RowSpanProperty = DependencyProp.b("RowSpan", GridLayoutClass, (typeof(int)));//行跨度
    public static readonly DependencyProp ColumnSpanProperty = DependencyProp.b("ColumnSpan", GridLayoutClass, (typeof(int)));//列跨度
    public static readonly DependencyProp RowRulersProperty = DependencyProp.b("RowRulers", GridLayoutClass, typeof(System.Collections.Generic.IList<Ruler>));//行尺集合
    public static readonly DependencyProp ColumnRulersProperty = DependencyProp.b("ColumnRulers", GridLayoutClass, typeof(System.Collections.Generic.IList<Ruler>));//列尺集合

    #region 辅助类

    //更新布局
    private sealed class GridArrangeState
    {
        public int RowCount;

        public int[] RowOffsets;

        public int RowGap;

        public int ColumnCount;

        public int[] ColumnOffsets;

        public int ColumnGap;

        /// <summary>
        /// A child keeps its current position and size on any axis where its index lies outside the
        /// tracks. It keeps its current height or width when the span is zero or less.
        /// </summary>
        internal void ArrangeCell(IElement element, IArrangedElement arrangedElement)
        {
            var bounds = arrangedElement.Bounds;
            int row = GridLayout.GetHorizontalSpace(element);
            int column = GridLayout.GetVerticalSpace(element);
            int rowSpan = GridLayout.GetRowSpan(element);
            int columnSpan = GridLayout.GetColumnSpan(element);

            if (row < this.RowCount)
            {
                // 设置控件Top
                bounds.Y = this.RowOffsets[row];

                // The span end is clamped to the last offset, and the gap included in the offsets
                // is removed again. With offsets [10, 35, 80] and gap 5, row 0 with span 1 gets
                // height 20, and span 2 or more gets 65.
                if (rowSpan > 0)
                {
                    // 确保控件子最后一个/行列尺下标不会越界
                    int lastRow = row + rowSpan;
                    if (lastRow >= this.RowOffsets.Length)
                    {
                        // 如果子结点跨最后一行/列，就当作是最后一行列尺
                        lastRow = this.RowOffsets.Length - 1;
                    }

                    // 设置控件高度
                    bounds.Height = this.RowOffsets[lastRow] - this.RowOffsets[row] - this.RowGap;
                }
            }

            // Columns follow the same rules with ColumnOffsets and ColumnGap.
            if (column < ColumnCount)
            {
                // 设置Left
                bounds.X = ColumnOffsets[column];

                if (columnSpan > 0)
                {
                    // 确保控件子最后一个/行列尺下标不会越界
                    int lastColumn = column + columnSpan;
                    if (lastColumn >= ColumnOffsets.Length)
                    {
                        // 如果子结点跨最后一行/列，就当作是最后一行列尺
                        lastColumn = ColumnOffsets.Length - 1;
                    }

                    // 设置控件宽度
                    bounds.Width = ColumnOffsets[lastColumn] - ColumnOffsets[column] - this.ColumnGap;
                }
            }

            // Rectangle is a value type and only the local copy was edited, so the bounds must be
            // written back here to take effect.
            arrangedElement.Bounds = bounds;
        }
    }
    #endregion

}

/// <summary>
/// 行尺基类
/// </summary>
internal abstract class Ruler
{
    /// <summary>
    /// The internal constructor keeps ruler kinds to this assembly.
    /// </summary>
    internal Ruler()
    {
    }
}

/// <summary>
/// 绝对行尺
/// </summary>
internal sealed class FixedRuler : Ruler
{
    /// <summary>
    /// CalculateRealSize truncates Length to int before subtracting it from the budget.
    /// </summary>
    public float Length;

    public FixedRuler(float length)
    {
        this.Length = length;
    }
}

/// <summary>
/// 百分比行尺
/// </summary>
internal sealed class WeightedRuler : Ruler
{
    /// <summary>
    /// Weight is a fraction of the height left after fixed rulers: 0.25 of 80 gives 20.
    /// </summary>
    public float Weight;

    public WeightedRuler(float weight)
    {
        Weight = weight;
    }
}

/// <summary>
/// 自动行尺
/// </summary>
internal sealed class AutoRuler : Ruler
{
    /// <summary>
    /// Carries no data; auto tracks split whatever the fixed and weighted tracks leave.
    /// </summary>
    public AutoRuler()
    {
    }
}
