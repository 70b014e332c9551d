/*
 * Lays children out in a single horizontal row. Each child is tagged through an attached StripItem
 * property as fixed width, fill with a minimum width, or anything else, which keeps the child's
 * current width. ArrangeChildren walks the leaf children with StripArrangeState.AddEntry,
 * recording sizes with fill entries at zero width. It then shares the leftover width among fill
 * entries and places every entry again from the left. MeasureChildren walks the same children with
 * StripMeasureState.Accumulate to total the widths. The parent's horizontal space from LayoutBase
 * is the gap between neighbours, and every child gets the full area height.
 */
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Views.Layout;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

internal class StripRuler : LayoutBase
{
    /// <summary>
    /// 获取元素的尺
    /// </summary>
    /// <param name="element">元素</param>
    /// <returns>尺</returns>
    public static new StripItem GetHorizontalSpace(IElement element)
    {
        // Returns the StripItem attached to the element, or null when the stored value is not one.
        // This static method hides the LayoutBase one, so the spacing lookups below call
        // LayoutBase.GetHorizontalSpace explicitly.
        return AttachedProps.a(element, StripItemProperty) as StripItem;
    }

    /// <summary>
    /// 设置元素的尺
    /// </summary>
    /// <param name="element">元素</param>
    /// <param name="item">尺</param>
    public static void SetItem(IElement element, StripItem item)
    {
        AttachedProps.b(element, StripItemProperty, item);
    }

    /// <summary>
    /// 更新布局
    /// </summary>
    /// <param name="parent">父控件</param>
    /// <param name="bounds">边界</param>
    /// <param name="context">布局上下文</param>
    public override void ArrangeChildren(IElement parent, Rectangle bounds, ContainerHandler context)
    {
        var state = new StripRuler.StripArrangeState();
        state.Area = bounds;
        state.Entries = new List<StripRuler.StripEntry>();
        state.Fillers = new List<StripRuler.StripEntry>();
        state.Spacing = LayoutBase.GetHorizontalSpace(parent);
        state.Cursor = state.Area.Location;
        LayoutBase.ArrangeLeafChildren(parent, context, new LayoutBase.ArrangeCallback(state.AddEntry));

        var hasFillers = state.Fillers.Count > 0;


        // After AddEntry the cursor sits past every entry plus one spacing each, so adding one
        // Spacing back leaves the width free for fillers. For example, an area 100 wide with
        // spacing 4, one fixed item of 40 and two fillers gives 100 - (40+4+0+4+0+4) + 4 = 52.
        if (hasFillers)
        {
            //无宽度尺一共的有资格大小
            var remaining = state.Area.Right - state.Cursor.X + state.Spacing;

            // Each pass splits what is left evenly. A filler whose minimum exceeds the share is
            // pinned at MinWidth, removed, and triggers another pass over the rest. Continuing the
            // example with minimums 30 and 0: the share is 26, so index 1 gets 26, and index 0 is
            // pinned at 30, leaving 22. The next pass gives index 1 a width of 22.
            while (hasFillers)
            {
                hasFillers = false;

                //估算的单个无宽度尺的平均宽度
                int average = remaining / state.Fillers.Count;

                //余数
                int remainder = remaining % state.Fillers.Count;

                //逐渐分配并减少
                for (int index = state.Fillers.Count - 1; index >= 0; index--)
                {
                    var entry = state.Fillers[index];
                    var filler = entry.Item as FillStripItem;
                    // When the other items already overflow the area, the share is zero or
                    // negative, so each filler ends at its MinWidth.
                    if (average < filler.MinWidth)
                    {
                        entry.Size = new Size(filler.MinWidth, entry.Size.Height);
                        remaining -= filler.MinWidth;
                        state.Fillers.RemoveAt(index);
                        hasFillers = state.Fillers.Count > 0;
                    }
                    else if (remainder > 0)
                    {
                        // Leftover pixels go one each to the fillers visited first, which are the
                        // last in the list: 53 across two fillers gives 27 to the later one and 26
                        // to the earlier.
                        entry.Size = new Size(average + 1, entry.Size.Height);

                        //不断递减，直到分配完余数
                        remainder--;
                    }
                    else
                    {
                        entry.Size = new Size(average, entry.Size.Height);
                    }
                }
            }
        }

        //依次分配位置
        state.Cursor = state.Area.Location;
        // Positions from AddEntry were computed with fillers at zero width, so every entry is
        // placed again from the left edge with its final size before Arrange applies its bounds.
        foreach (var entry in state.Entries)
        {
            entry.Location = state.Cursor;
            state.Cursor.X = state.Cursor.X + entry.Size.Width + state.Spacing;
            entry.Arrange();
        }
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
        var state = new StripRuler.StripMeasureState();
        state.Total = 0;
        state.HasFill = false;
        state.Spacing = LayoutBase.GetHorizontalSpace(parent);
        LayoutBase.ArrangeLeafChildren(parent, context, new LayoutBase.ArrangeCallback(state.Accumulate));
        // Drops the trailing spacing added by the last entry: spacing 4 with widths 30 and 20
        // totals 58 and becomes 54. With no children, the result is clamped to 0.
        state.Total = Math.Max(0, state.Total - state.Spacing);

        // When a filler exists and the content fits, the whole constrained size is reported so
        // fillers can stretch. Otherwise the content width is reported with the constrained
        // height.
        if (state.Total < constrainedSize.Width & state.HasFill)
            return constrainedSize;

        return new Size(state.Total, constrainedSize.Height);
    }

    /// <summary>
    /// 获取布局类型
    /// </summary>
    /// <returns>布局类型</returns>
    public override ElementClass GetDescriptor()
    {
        return StripRulerClass;
    }

    #region 辅助类
    //单元格
    private sealed class StripEntry
    {
        /// <summary>
        /// Pairs the element, whose attached item Item reads on demand, with the arranged element
        /// whose Bounds Arrange sets.
        /// </summary>
        public StripEntry(IElement element, IArrangedElement arrangedElement)
        {
            this.element = element;
            this.arrangedElement = arrangedElement;
        }

        /// <summary>
        /// 大小
        /// </summary>
        public Size Size
        {
            get
            {
                return this.size;
            }

            set
            {
                if (this.size != value)
                {
                    this.size = value;
                }
            }
        }

        /// <summary>
        /// 位置
        /// </summary>
        public Point Location
        {
            get
            {
                return location;
            }
            set
            {
                if (location != value)
                {
                    location = value;
                }
            }
        }

        /// <summary>
        /// 尺
        /// </summary>
        public StripItem Item
        {
            get
            {
                return StripRuler.GetHorizontalSpace(element);
            }
        }

        /// <summary>
        /// 分配位置
        /// </summary>
        public void Arrange()
        {
            arrangedElement.Bounds = new Rectangle(this.Location, Size);
        }
        private IElement element;
        private IArrangedElement arrangedElement;
        private Size size;
        private Point location;
    }

    //更新布局使用的辅助类
    private sealed class StripArrangeState
    {
        public Rectangle Area;
        /// <summary>
        /// Fillers holds the same entry objects as Entries, so widths set during distribution are
        /// seen by the final placement pass.
        /// </summary>
        public List<StripRuler.StripEntry> Fillers;
        public Point Cursor;
        public int Spacing;

        public List<StripRuler.StripEntry> Entries;


        internal void AddEntry(IElement element, IArrangedElement arrangedElement)
        {
            var entry = new StripRuler.StripEntry(element, arrangedElement);
            var item = entry.Item;


            // Fill items start at zero width, and fixed items use their declared width. Anything
            // else, including PlainStripItem or no item at all, keeps the width its bounds already
            // have. Every entry takes the full area height.
            if (item is FillStripItem)
            {
                entry.Size = new Size(0, this.Area.Height); //长度0，后面进行平分逻辑

                this.Fillers.Add(entry);
            }
            else if (item is FixedStripItem)
            {
                var fixedItem = item as FixedStripItem;
                entry.Size = new Size(fixedItem.Width, this.Area.Height);
            }
            else
            {
                entry.Size = new Size(arrangedElement.Bounds.Width, this.Area.Height);
            }

            entry.Location = this.Cursor;
            this.Cursor.X = this.Cursor.X + entry.Size.Width + Spacing;

            Entries.Add(entry);
        }
    }

    //测量布局宽度的辅助类
    private sealed class StripMeasureState
    {
        public int Total;

        public bool HasFill;

        public int Spacing;


        internal void Accumulate(IElement element, IArrangedElement arrangedElement)
        {
            var entry = new StripRuler.StripEntry(element, arrangedElement);
            var item = entry.Item;
            FillStripItem fill = item as FillStripItem; //无宽度尺

            if (fill != null)
            {
                // Fill items add only their minimum and set HasFill. Every entry adds one Spacing,
                // and MeasureChildren removes the last one.
                this.Total += fill.MinWidth;
                this.HasFill = true;
            }
            else
                if (item is FixedStripItem) //固定宽度尺
            {
                var fixedItem = item as FixedStripItem;
                this.Total += fixedItem.Width;
            }
            else
            {
                this.Total += arrangedElement.Bounds.Width;
            }
            this.Total += this.Spacing;
        }
    }
    #endregion

    /// <summary>
    /// Static initializers run in textual order, so StripRulerClass is set before StripItemProperty
    /// is registered with it. Swapping these two lines would pass an uninitialized value.
    /// </summary>
    public static readonly ElementClass StripRulerClass = ElementClass.a(typeof(StripRuler));//layout类型
    public static readonly DependencyProp StripItemProperty = DependencyProp.b("StripRuler", StripRulerClass, typeof(StripItem));//布局属性
}

internal abstract class StripItem
{
    protected StripItem()
    {
    }
}

internal class FixedStripItem : StripItem
{
    public FixedStripItem(int width)
    {
        // Negative widths throw ArgumentOutOfRangeException; zero is accepted.
        if (width < 0)
        {
            throw new ArgumentOutOfRangeException();
        }

        this.width = width;
    }

    public int Width
    {
        get
        {
            return this.width;
        }
    }

    private int width;
}

internal class PlainStripItem : StripItem
{
    public PlainStripItem()
    {
    }
}

internal class FillStripItem : StripItem
{
    public FillStripItem(int minWidth)
    {
        // Negative minimums throw. A minimum of zero lets the filler shrink to nothing when the
        // fixed items use all the space.
        if (minWidth < 0)
        {
            throw new ArgumentOutOfRangeException();
        }

        this.minWidth = minWidth;
    }

    public int MinWidth
    {
        get
        {
            return minWidth;
        }
    }

    private int minWidth;
}
