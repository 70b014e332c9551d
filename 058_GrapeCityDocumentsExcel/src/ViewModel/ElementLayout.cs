/*
 * Builds a measure-then-arrange layout tree and turns it into drawing elements. Each LayoutElement
 * computes a DesiredSize from an offered size, then is given a rectangle and produces a
 * DrawingElement in Visual, translated to its final position in pixels. Panels (overlay, grid,
 * stack and item-generating stack) measure their children, place them by alignment, and gather the
 * children's visuals into a DrawingContainer. Composite controls (frame, splitter, scroll bar,
 * slider track, scroll area, collapsible text) build a private panel tree once in their
 * constructors and pass both layout passes to it. Measure must run on a tree before Arrange,
 * because panels place children by their DesiredSize and GridPanel reuses the row and column sizes
 * it computes while measuring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.Extensions.Logging;

// ReSharper disable RedundantCast
// ReSharper disable RedundantAssignment
// ReSharper disable RedundantBoolCompare
// ReSharper disable SuggestUseVarKeywordEvident
// ReSharper disable CheckNamespace
// ReSharper disable RedundantNameQualifier
// ReSharper disable AssignNullToNotNullAttribute
// ReSharper disable AccessToStaticMemberViaDerivedType
// ReSharper disable InconsistentNaming
// ReSharper disable VirtualMemberNeverOverridden.Global
// ReSharper disable IdentifierTypo

namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Holds no layout state of its own; it is the enclosing scope for the protected nested layout
    /// types, so subclasses can build trees from them.
    /// </summary>
    internal class ElementLayout : ViewModelItem
    {
        /// <summary>
        /// Shared by the nested TextElement, which logs before rejecting a null Text, and
        /// ImageElement, which logs bytes that fail to decode.
        /// </summary>
        private static readonly ILogger Logger = LogHelper.GetLogger<ElementLayout>();

        /// <summary>
        /// Four edge lengths in points, used as element margins. The setters are public and Empty
        /// returns one shared static instance, so code that needs a different margin should assign
        /// a new Thickness rather than change the properties of one that may be shared.
        /// </summary>
        protected class Thickness
        {
            public Thickness(double left, double top, double right, double bottom)
            {
                Left2 = left;
                Top2 = top;
                Right2 = right;
                Bottom2 = bottom;
            }

            /// <summary>
            /// Mirrors the pair onto the opposite edges. For example, (1, 2) gives left 1, top 2,
            /// right 1, bottom 2.
            /// </summary>
            public Thickness(double left, double top) : this(left, top, left, top)
            {
            }

            public Thickness(double length) : this(length, length, length, length)
            {
            }

            /// <summary>
            /// Returns the same all-zero instance on every call; FrameElement assigns it to the
            /// face when collapsing.
            /// </summary>
            public static Thickness Empty
            {
                get { return EmptyMargin; }
            }

            public double Left2 { get; set; }

            public double Top2 { get; set; }

            public double Right2 { get; set; }

            public double Bottom2 { get; set; }

            private static readonly Thickness EmptyMargin = new Thickness(0, 0, 0, 0);
        }

        /// <summary>
        /// Base node of the layout tree. Width, Height and the Min and Max values use NaN to mean
        /// "not set", and Clamp skips every NaN. DesiredSize is written only by Measure, while
        /// ArrangedSize and Visual are written by Arrange and the ArrangeContent overrides, so a
        /// panel can read a child's DesiredSize only after measuring it.
        /// </summary>
        protected class LayoutElement
        {
            public string Name { get; set; }

            /// <summary>
            /// Only Visible and Collapsed exist. A Collapsed element measures to zero and is
            /// arranged to the shared empty visual without calling ArrangeContent.
            /// </summary>
            public Visibility VisibilityState { get; set; } = Visibility.Visible;

            public double Height { get; set; } = double.NaN;

            public double Width { get; set; } = double.NaN;

            public double MaxHeight { get; set; } = double.NaN;

            public double MaxWidth { get; set; } = double.NaN;

            public double MinHeight { get; set; } = double.NaN;

            public double MinWidth { get; set; } = double.NaN;

            /// <summary>
            /// Doesn't decide whether the element is drawn: when true, Arrange wraps the visual in
            /// a DrawingContainer clipped to the arranged size, so content larger than the slot is
            /// cut off.
            /// </summary>
            public bool IsVisible { get; set; }

            /// <summary>
            /// Set and cleared only by ElementCollection. A non-null Parent makes any further Add
            /// or Insert into a panel throw, so an element has to be removed from one panel before
            /// it can join another.
            /// </summary>
            public LayoutElement Parent { get; set; }

            public DoubleSize DesiredSize { get; protected set; }

            public DoubleSize ArrangedSize { get; protected set; }

            /// <summary>
            /// Each element gets its own zero margin instance, so changing its edges doesn't affect
            /// other elements.
            /// </summary>
            public Thickness Margin { get; set; } = new Thickness(0, 0, 0, 0);

            /// <summary>
            /// Stretch is the default on both axes, so a panel gives an element its whole slot
            /// unless the element opts into Left, Center, Top and so on.
            /// </summary>
            public VerticalAlignment VerticalPlacement { get; set; } = VerticalAlignment.Stretch;

            public HorizontalAlignment HorizontalPlacement { get; set; } = HorizontalAlignment.Stretch;

            public DrawingElement Visual { get; protected set; }

            /// <summary>
            /// Shared sentinel for "nothing to draw". Arrange compares Visual against it by
            /// reference and returns before clipping or translating, so this single instance is
            /// never moved.
            /// </summary>
            protected static readonly DrawingElement emptyVisual = new DrawingContainer();

            /// <summary>
            /// Collapsed elements report a zero DesiredSize, so parent panels lay them out as
            /// taking no space. Visible elements are measured with their margin included.
            /// </summary>
            public void Measure(DoubleSize availableSize)
            {
                if (this.VisibilityState == Visibility.Visible)
                {
                    DesiredSize = MeasureWithMargin(availableSize);
                    return;
                }

                DesiredSize = default(DoubleSize);
            }

            /// <summary>
            /// Takes the margin away from the offered size, clamps, measures the content, clamps
            /// the result and adds the margin back. For example, with margin (1, 1, 2, 2), 100x50
            /// offered and no size limits, the content is offered 97x47; if it wants 30x10, the
            /// desired size is 33x13. Unlike ArrangeWithMargin, the reduced size isn't floored at
            /// zero here.
            /// </summary>
            protected DoubleSize MeasureWithMargin(DoubleSize availableSize)
            {
                double horizontalMargin = Margin.Left2 + Margin.Right2;
                double verticalMargin = Margin.Top2 + Margin.Bottom2;
                double width = availableSize.Width - horizontalMargin;
                double height = availableSize.Height - verticalMargin;

                // Clamping before measuring means a fixed Width or a MaxWidth also limits the
                // space offered to the content.
                Clamp(ref width, ref height);

                var size = MeasureContent(new DoubleSize(width, height));
                double measuredWidth = size.Width;
                double measuredHeight = size.Height;

                // Clamping again makes explicit sizes win over the content. For example, a scroll
                // bar with Width 25 desires 25 wide plus margin, whatever its inner tree asks for.
                Clamp(ref measuredWidth, ref measuredHeight);

                return new DoubleSize(measuredWidth + horizontalMargin, measuredHeight + verticalMargin);
            }

            /// <summary>
            /// Fixed Width or Height replaces the value first, then Max is applied and then Min, so
            /// Min wins when the two conflict. For example, with MinWidth 7 and MaxWidth 11, an
            /// incoming width of 20 becomes 11 and 3 becomes 7. A fixed Width is still subject to
            /// Min and Max.
            /// </summary>
            private void Clamp(ref double width, ref double height)
            {
                if (!double.IsNaN(this.Width))
                {
                    width = this.Width;
                }

                if (!double.IsNaN(this.Height))
                {
                    height = this.Height;
                }

                if (!double.IsNaN(this.MaxWidth))
                {
                    width = Math.Min(width, this.MaxWidth);
                }

                if (!double.IsNaN(this.MinWidth))
                {
                    width = Math.Max(width, this.MinWidth);
                }

                if (!double.IsNaN(this.MaxHeight))
                {
                    height = Math.Min(height, this.MaxHeight);
                }

                if (!double.IsNaN(this.MinHeight))
                {
                    height = Math.Max(height, this.MinHeight);
                }
            }

            /// <summary>
            /// Leaf elements that don't override this, such as RectangleElement and
            /// FillStrokeElement, desire only their margin and any explicit Width or Height, so
            /// they rely on Stretch alignment or fixed sizes to get space.
            /// </summary>
            protected virtual DoubleSize MeasureContent(DoubleSize availableSize)
            {
                return default(DoubleSize);
            }

            /// <summary>
            /// Places the element in the given rectangle. Collapsed elements get the empty visual
            /// and zero size and skip their content entirely.
            /// </summary>
            public void Arrange(DoubleRect rect)
            {
                if (VisibilityState == Visibility.Collapsed)
                {
                    this.Visual = emptyVisual;
                    this.ArrangedSize = default(DoubleSize);
                    return;
                }

                // ArrangeContent has to run first because it is the step that sets Visual, which
                // the steps below clip and translate.
                this.ArrangedSize = ArrangeWithMargin(rect.Size);

                if (ReferenceEquals(emptyVisual, this.Visual))
                {
                    return;
                }

                // Wrapping replaces Visual with the clipping container, so the translation below
                // moves the container together with its clipped content.
                if (IsVisible)
                {
                    var clipped = new DrawingContainer
                    {
                        Clip = new DoubleRect(0d, 0d, FormulaUtil.PointsToPixels(ArrangedSize.Width, -1),
                            FormulaUtil.PointsToPixels(ArrangedSize.Height, -1))
                    };
                    clipped.Elements.Add(this.Visual);
                    this.Visual = clipped;
                }

                // The margin shifts the visual inside the rectangle given by the parent. Sizes
                // here are in points and are converted to pixels only for the translation.
                double top = rect.Top + Margin.Top2;
                double left = rect.Left + Margin.Left2;

                this.Visual.Translate(FormulaUtil.PointsToPixels(left, -1), FormulaUtil.PointsToPixels(top, -1));
            }

            /// <summary>
            /// Returns what ArrangeContent reports, without adding the margin back, so ArrangedSize
            /// is the inner size. For example, a 100x20 slot with margin (0.5, 0, 0.5, 0) arranges
            /// the content at 99x20, which is then clamped by any explicit sizes.
            /// </summary>
            protected DoubleSize ArrangeWithMargin(DoubleSize size)
            {
                double width = size.Width;
                double height = size.Height;

                width -= Margin.Left2 + Margin.Right2;
                width = Math.Max(0, width);
                height -= Margin.Top2 + Margin.Bottom2;
                height = Math.Max(0, height);
                Clamp(ref width, ref height);

                return ArrangeContent(new DoubleSize(width, height));
            }

            /// <summary>
            /// Default for elements with nothing to draw: it uses the shared empty visual and
            /// accepts the offered size as is.
            /// </summary>
            protected virtual DoubleSize ArrangeContent(DoubleSize size)
            {
                this.Visual = emptyVisual;

                return size;
            }

            /// <summary>
            /// Used to build the messages of the exceptions that ElementCollection throws, for
            /// example "&lt;No name&gt; As RectangleElement".
            /// </summary>
            public override string ToString()
            {
                string name = this.Name;

                if (string.IsNullOrEmpty(name))
                {
                    name = "<No name>";
                }

                return name + " As " + GetType().Name;
            }
        }

        /// <summary>
        /// Overlay panel: every child is offered the panel's whole area and is placed within it by
        /// its own alignment. Visuals are collected in child order, after the optional background
        /// fill.
        /// </summary>
        protected class LayoutPanel : LayoutElement
        {
            private readonly ElementCollection _children;

            public LayoutPanel()
            {
                // The collection keeps a reference to this panel so it can set each added child's
                // Parent to it.
                _children = new ElementCollection(this);
            }

            public ElementCollection Children
            {
                get { return _children; }
            }

            public Color2? Background { get; set; }

            /// <summary>
            /// Each child is measured with the full offered size, and the panel desires the largest
            /// width and largest height among them. For example, children of 10x40 and 30x5 give
            /// 30x40. With no children the result is zero.
            /// </summary>
            protected override DoubleSize MeasureContent(DoubleSize availableSize)
            {
                double width = 0d;
                double height = 0d;

                foreach (LayoutElement child in this.Children)
                {
                    child.Measure(availableSize);

                    var childSize = child.DesiredSize;

                    width = Math.Max(width, childSize.Width);
                    height = Math.Max(height, childSize.Height);
                }

                return new DoubleSize(width, height);
            }

            /// <summary>
            /// Stretch children get the full panel length on that axis, while other children get
            /// their desired length, capped at the panel length and offset by alignment. For
            /// example, in a 100-wide panel a 30-wide child gets x 35 when centered and x 70 when
            /// right-aligned; a 120-wide centered child gets x -10 and a slot width of 100.
            /// </summary>
            protected override DoubleSize ArrangeContent(DoubleSize size)
            {
                var container = new DrawingContainer();
                double width = size.Width;
                double height = size.Height;

                // The background is added first, so it comes before every child visual in the
                // container.
                AddBackgroundVisual(container, size);

                foreach (LayoutElement child in this.Children)
                {
                    var childSize = child.DesiredSize;
                    double x = HorizontalOffset(child.HorizontalPlacement, width, childSize.Width);
                    double y = VerticalOffset(child.VerticalPlacement, height, childSize.Height);
                    double cellWidth = child.HorizontalPlacement == HorizontalAlignment.Stretch
                        ? width
                        : Math.Min(width, childSize.Width);
                    double cellHeight = child.VerticalPlacement == VerticalAlignment.Stretch
                        ? height
                        : Math.Min(height, childSize.Height);

                    child.Arrange(new DoubleRect(x, y, cellWidth, cellHeight));

                    // The child's Visual is read after its Arrange, which may have replaced it
                    // with a clipping container and has already translated it to its slot.
                    container.Elements.Add(child.Visual);
                }

                this.Visual = container;

                // The panel always reports the full size it was given, whatever its children
                // occupy.
                return new DoubleSize(width, height);
            }

            /// <summary>
            /// Fills the panel's own area starting at 0,0, since the panel's whole container is
            /// translated afterwards by Arrange. Nothing is added when Background has no value.
            /// </summary>
            protected void AddBackgroundVisual(DrawingContainer container, DoubleSize size)
            {
                if (this.Background.HasValue)
                {
                    var fill = new BackgroundFill(
                        new DoubleRect(0d, 0d, FormulaUtil.PointsToPixels(size.Width, -1),
                            FormulaUtil.PointsToPixels(size.Height, -1)),
                        this.Background.Value, null);
                    container.Elements.Add((DrawingElement) fill);
                }
            }

            /// <summary>
            /// Stretch and Top both start at 0; Center splits the slack and Bottom uses all of it.
            /// For example, 100 available and 30 long gives 35 centered and 70 at the bottom. The
            /// slack is negative when the child is longer than the space, so the offset can be
            /// negative.
            /// </summary>
            protected static double VerticalOffset(VerticalAlignment alignment, double available, double length)
            {
                switch (alignment)
                {
                    case VerticalAlignment.Top:
                        return 0d;
                    case VerticalAlignment.Center:
                        return (available - length) / 2d;
                    case VerticalAlignment.Bottom:
                        return available - length;
                    case VerticalAlignment.Stretch:
                        return 0d;
                    default:
                        return 0d;
                }
            }

            /// <summary>
            /// Same rule as VerticalOffset on the horizontal axis: Stretch and Left give 0, Center
            /// gives half the slack and Right gives all of it.
            /// </summary>
            protected static double HorizontalOffset(HorizontalAlignment alignment, double available, double length)
            {
                switch (alignment)
                {
                    case HorizontalAlignment.Stretch:
                        return 0d;
                    case HorizontalAlignment.Left:
                        return 0d;
                    case HorizontalAlignment.Center:
                        return (available - length) / 2d;
                    case HorizontalAlignment.Right:
                        return available - length;
                    default:
                        return 0d;
                }
            }

            /// <summary>
            /// List of child elements that keeps each child's Parent in step with its membership:
            /// adding attaches the child to the owner, and removing or clearing detaches it.
            /// </summary>
            public class ElementCollection : IList<LayoutElement>, IReadOnlyList<LayoutElement>
            {
                private readonly LayoutPanel _owner;
                private readonly List<LayoutElement> _items = new List<LayoutElement>();

                public ElementCollection(LayoutPanel owner)
                {
                    this._owner = owner;
                }

                public LayoutElement this[int index]
                {
                    get { return _items[index]; }
                    // The replaced child is detached before the new one is attached, and Attach
                    // throws if the new element already has a parent.
                    set
                    {
                        _items[index].Parent = null;
                        Attach(value);
                        _items[index] = value;
                    }
                }

                public int Count
                {
                    get { return _items.Count; }
                }

                public bool IsReadOnly
                {
                    // Passes through the inner List, which is never read-only, so callers always
                    // see false.
                    get { return ((ICollection<LayoutElement>) _items).IsReadOnly; }
                }

                /// <summary>
                /// Attaching first means an element that is rejected by Attach is never added to
                /// the list.
                /// </summary>
                public void Add(LayoutElement item)
                {
                    Attach(item);
                    _items.Add(item);
                }

                /// <summary>
                /// Every child is detached before the list is emptied, so each can be added to
                /// another panel afterwards. ContentWrapper relies on this when its content is
                /// replaced.
                /// </summary>
                public void Clear()
                {
                    foreach (LayoutElement item in _items)
                    {
                        item.Parent = null;
                    }

                    _items.Clear();
                }

                public bool Contains(LayoutElement item)
                {
                    return _items.Contains(item);
                }

                public void CopyTo(LayoutElement[] array, int arrayIndex)
                {
                    _items.CopyTo(array, arrayIndex);
                }

                public IEnumerator<LayoutElement> GetEnumerator()
                {
                    return ((IEnumerable<LayoutElement>) _items).GetEnumerator();
                }

                public int IndexOf(LayoutElement item)
                {
                    return _items.IndexOf(item);
                }

                public void Insert(int index, LayoutElement item)
                {
                    Attach(item);
                    _items.Insert(index, item);
                }

                /// <summary>
                /// Rejects any element that already has a parent, which also covers adding the same
                /// element twice to one panel, and rejects the owning panel itself. Only the direct
                /// self case is checked. A null element throws NullReferenceException when its
                /// Parent is read.
                /// </summary>
                private void Attach(LayoutElement element)
                {
                    if (element.Parent != null)
                    {
                        throw new InvalidOperationException("Element '" + element + "' already has a parent.");
                    }

                    if (ReferenceEquals(element, this._owner))
                    {
                        throw new InvalidOperationException("Unable to add '" + element + "' to itself.");
                    }

                    element.Parent = this._owner;
                }

                /// <summary>
                /// Parent is cleared before the list is searched, so the item is detached even when
                /// the list doesn't contain it and false is returned.
                /// </summary>
                public bool Remove(LayoutElement item)
                {
                    item.Parent = null;
                    return _items.Remove(item);
                }

                public void RemoveAt(int index)
                {
                    _items[index].Parent = null;
                    _items.RemoveAt(index);
                }

                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                {
                    return ((System.Collections.IEnumerable) _items).GetEnumerator();
                }
            }
        }

        /// <summary>
        /// Length of one grid row or column: Auto sizes to content, Pixel is a fixed length, and
        /// Star takes a weighted share of the remaining space. Star weights are rounded to a whole
        /// number of at least 1, for example 2.5 becomes 3 (midpoint away from zero) and 0.3
        /// becomes 1. Auto and Pixel values are kept as given.
        /// </summary>
        protected class GridLength
        {
            private readonly GridUnitType _gridUnitType;
            private readonly double _value;

            /// <summary>
            /// Auto2 and Star2 return shared instances. GridLength is immutable, so sharing one
            /// instance between several definition lists has no side effects.
            /// </summary>
            public static GridLength Auto2
            {
                get { return s_auto; }
            }

            public static GridLength Star2
            {
                get { return s_star; }
            }

            public GridLength(GridUnitType gridUnitType, double value)
            {
                _gridUnitType = gridUnitType;

                if (gridUnitType == GridUnitType.Star)
                {
                    value = Math.Max(Math.Round(value, 0, MidpointRounding.AwayFromZero), 1);
                }

                this._value = value;
            }

            public GridUnitType UnitType
            {
                get { return _gridUnitType; }
            }

            public double Length
            {
                get { return _value; }
            }

            private static readonly GridLength s_auto = new GridLength(GridUnitType.Auto, 0d);

            private static readonly GridLength s_star = new GridLength(GridUnitType.Star, 1d);
        }

        /// <summary>
        /// Grid panel whose hiding properties reuse the base names: Children returns the column
        /// definitions and Background returns the row definitions. The real child elements and
        /// background fill are reached through base.Children, or by casting to LayoutPanel as
        /// ArrowScrollBar and ScrollArea do. A child's cell comes from the attached row and column
        /// values set with SetRow and SetColumn.
        /// </summary>
        protected class GridPanel : LayoutPanel
        {
            private readonly IList<GridLength> _columnDefinitions = new List<GridLength>();
            private readonly IList<GridLength> _rowDefinitions = new List<GridLength>();

            /// <summary>
            /// Actual row and column lengths in points, filled by MeasureContent and read by
            /// ArrangeContent. Arrange therefore depends on a prior measure of the same grid;
            /// before any measure these arrays are null.
            /// </summary>
            private double[] _rowActualLengths;
            private double[] _columnActualLengths;

            public new IList<GridLength> Children
            {
                get { return _columnDefinitions; }
            }

            public new IList<GridLength> Background
            {
                get { return _rowDefinitions; }
            }

            protected double[] RowSizes
            {
                get { return _rowActualLengths; }
                set { _rowActualLengths = value; }
            }

            protected double[] ColumnSizes
            {
                get { return _columnActualLengths; }
                set { _columnActualLengths = value; }
            }

            /// <summary>
            /// Attached row indexes kept outside the elements. The table is static and shared by
            /// every grid, and its keys are held weakly, so an entry doesn't keep an element alive
            /// after it is dropped.
            /// </summary>
            private static readonly ConditionalWeakTable<LayoutElement, StrongBox<int>> GridRowMap =
                new ConditionalWeakTable<LayoutElement, StrongBox<int>>();

            private static readonly ConditionalWeakTable<LayoutElement, StrongBox<int>> GridColumnMap =
                new ConditionalWeakTable<LayoutElement, StrongBox<int>>();

            /// <summary>
            /// The old entry is removed first because Add throws on an existing key. Values of 0 or
            /// less aren't stored, and GetRow returns 0 when no entry is found, so negative rows
            /// also read back as 0.
            /// </summary>
            public static void SetRow(LayoutElement element, int value)
            {
                GridRowMap.Remove(element);

                if (value > 0)
                {
                    GridRowMap.Add(element, new StrongBox<int>(value));
                }
            }

            public static int GetRow(LayoutElement element)
            {
                StrongBox<int> strongRef;

                if (!GridRowMap.TryGetValue(element, out strongRef) || strongRef == null)
                {
                    return 0;
                }

                return strongRef.Value;
            }

            /// <summary>
            /// Same storage rule as SetRow: only positive columns are stored, and anything else
            /// reads back as column 0.
            /// </summary>
            public static void SetColumn(LayoutElement element, int value)
            {
                GridColumnMap.Remove(element);

                if (value > 0)
                {
                    GridColumnMap.Add(element, new StrongBox<int>(value));
                }
            }

            public static int GetColumn(LayoutElement element)
            {
                StrongBox<int> strongRef;

                if (!GridColumnMap.TryGetValue(element, out strongRef) || strongRef == null)
                {
                    return 0;
                }

                return strongRef.Value;
            }

            /// <summary>
            /// The arrays always have at least one slot, so an axis without definitions acts as one
            /// implicit row or column. The steps run in a fixed order: Pixel lengths are copied in,
            /// children touching an Auto cell are measured and grow it, Star cells share what is
            /// left, and children in non-Auto cells are measured again at their cell size. The
            /// desired size is the sum of the lengths, for example columns [Star, Auto] with a
            /// 25-wide child in the Auto column and 100 available give 75 + 25 = 100.
            /// </summary>
            protected override DoubleSize MeasureContent(DoubleSize availableSize)
            {
                if (this.Children.Count == 0 && this.Background.Count == 0) // 退化模式
                {
                    return base.MeasureContent(availableSize);
                }

                RowSizes = new double[Math.Max(1, this.Background.Count)];
                ColumnSizes = new double[Math.Max(1, this.Children.Count)];

                PreprocessGridUnitSize(RowSizes, ColumnSizes);

                MeasureAutoGridUnit(availableSize, RowSizes, ColumnSizes);

                // Stars have to be allocated after the Pixel and Auto lengths are known, because
                // they only share the space left over once those are taken.
                AllocateStarGridUnitActualSize(this.Background, RowSizes, availableSize.Height);
                AllocateStarGridUnitActualSize(this.Children, ColumnSizes, availableSize.Width);

                AdjustSize(RowSizes, ColumnSizes);

                return new DoubleSize(
                    ColumnSizes.Sum(),
                    RowSizes.Sum()
                );
            }

            /// <summary>
            /// Measures each child that sits in a non-Auto row or column again, at the cell size
            /// found above, so its DesiredSize fits the cell used during arrange. Children in an
            /// Auto-by-Auto cell keep the size from MeasureAutoGridUnit.
            /// </summary>
            private void AdjustSize(double[] rows, double[] cols)
            {
                foreach (LayoutElement child in base.Children)
                {
                    // GetFitIndex clamps the attached index into the defined range. For example,
                    // row 5 with three row definitions becomes 2, and any row becomes 0 when there
                    // are no definitions (Count - 1 is -1, raised to 0).
                    int row = GetFitIndex(this.Background, GetRow(child));
                    int column = GetFitIndex(this.Children, GetColumn(child));

                    var r1 = GetDefinition(this.Background, row);
                    var r2 = GetDefinition(this.Children, column);
                    bool rr1 = r1.UnitType != GridUnitType.Auto;
                    bool rr2 = r2.UnitType != GridUnitType.Auto;

                    if (rr1 || rr2)
                    {
                        var size = new DoubleSize(cols[column], rows[row]);

                        child.Measure(size);
                    }
                }
            }

            /// <summary>
            /// The star sum is below 1 only when there are no Star units, since every Star weight
            /// is at least 1; then only an axis with no definitions gets the whole available length
            /// in its implicit slot. Otherwise the remaining length is split by weight, and nothing
            /// is assigned when Pixel and Auto lengths already use all the space. For example,
            /// weights [1, 2, 1] with 20 left give 5, 10 and 5.
            /// </summary>
            private static void AllocateStarGridUnitActualSize(
                IList<GridLength> gridUnits,
                double[] actualLengths,
                double availableSize)
            {
                double starSum = gridUnits.Where(unit => unit.UnitType == GridUnitType.Star)
                    .Select(unit => unit.Length).Sum();

                if (starSum < 1)
                {
                    if (gridUnits.Count == 0)
                    {
                        actualLengths[0] = availableSize;
                    }

                    return;
                }

                // Pixel and Auto slots already hold their lengths and Star slots are still 0 at
                // this point, so this sum is exactly what the non-star units use.
                double restLength = availableSize - actualLengths.Sum();

                if (restLength <= 0)
                {
                    return;
                }

                double perSize = restLength / starSum;

                for (var i = 0; i < gridUnits.Count; i++)
                {
                    var unit = gridUnits[i];

                    if (unit.UnitType == GridUnitType.Star)
                    {
                        actualLengths[i] = perSize * unit.Length;
                    }
                }
            }

            /// <summary>
            /// A child touching an Auto row or column is measured with the grid's whole offered
            /// size, not its cell, and each Auto cell grows to the largest child in it. For
            /// example, a child in an Auto row and a Star column only raises that row's height; its
            /// width is left to the star allocation. When several children share an Auto cell, the
            /// largest one sets its size.
            /// </summary>
            private void MeasureAutoGridUnit(DoubleSize availableSize, double[] rows, double[] cols)
            {
                foreach (LayoutElement child in base.Children)
                {
                    int row = GetFitIndex(this.Background, GetRow(child));
                    int column = GetFitIndex(this.Children, GetColumn(child));

                    var r1 = GetDefinition(this.Background, row);
                    var r2 = GetDefinition(this.Children, column);

                    bool ra1 = r1.UnitType == GridUnitType.Auto;
                    bool ra2 = r2.UnitType == GridUnitType.Auto;

                    if (ra1 || ra2)
                    {
                        child.Measure(availableSize);

                        var childSize = child.DesiredSize;

                        if (ra1)
                        {
                            rows[row] = Math.Max(rows[row], childSize.Height);
                        }

                        if (ra2)
                        {
                            cols[column] = Math.Max(cols[column], childSize.Width);
                        }
                    }
                }
            }

            /// <summary>
            /// An axis with no definitions is treated as Star, which matches the single slot that
            /// AllocateStarGridUnitActualSize fills with all the available length.
            /// </summary>
            private GridLength GetDefinition(IList<GridLength> definitions, int index)
            {
                if (definitions.Count == 0)
                {
                    return GridLength.Star2;
                }

                return definitions[index];
            }

            /// <summary>
            /// Used for rows and columns alike despite the parameter name.
            /// </summary>
            private static int GetFitIndex(IList<GridLength> definitions, int row)
            {
                return Math.Max(0, Math.Min(definitions.Count - 1, row));
            }

            /// <summary>
            /// Only Pixel units are written here; Auto and Star slots keep the 0 of the newly
            /// allocated arrays until the later steps fill them.
            /// </summary>
            private void PreprocessGridUnitSize(double[] rows, double[] cols)
            {
                for (var i = 0; i < this.Background.Count; i++)
                {
                    var unit = this.Background[i];

                    if (unit.UnitType == GridUnitType.Pixel)
                    {
                        rows[i] = unit.Length;
                    }
                }

                for (var i = 0; i < this.Children.Count; i++)
                {
                    var unit = this.Children[i];

                    if (unit.UnitType == GridUnitType.Pixel)
                    {
                        cols[i] = unit.Length;
                    }
                }
            }

            /// <summary>
            /// Places each child in its cell using the lengths saved during measure, not the size
            /// given here. The result: if the grid is arranged at a different size than it was
            /// measured at, the cells keep their measured lengths. Alignment inside a cell works as
            /// in LayoutPanel, except that non-stretched children get their full desired length
            /// without being capped to the cell.
            /// </summary>
            protected override DoubleSize ArrangeContent(DoubleSize size)
            {
                if (this.Children.Count == 0 && this.Background.Count == 0) // 退化模式
                {
                    return base.ArrangeContent(size);
                }

                var container = new DrawingContainer();

                AddBackgroundVisual(container, size);

                // Turns lengths into cell start offsets along each axis.
                double[] cols = AccumulateActualLengths(ColumnSizes);
                double[] rows = AccumulateActualLengths(RowSizes);

                foreach (LayoutElement child in base.Children)
                {
                    var cellSize = child.DesiredSize;
                    int row = GetFitIndex(this.Background, GetRow(child));
                    int column = GetFitIndex(this.Children, GetColumn(child));
                    double cw = ColumnSizes[column];
                    double ch = RowSizes[row];
                    double x = cols[column];
                    double y = rows[row];

                    double tx = x + HorizontalOffset(child.HorizontalPlacement, cw, cellSize.Width);
                    double ty = y + VerticalOffset(child.VerticalPlacement, ch, cellSize.Height);
                    double cellWidth = child.HorizontalPlacement == HorizontalAlignment.Stretch
                        ? cw
                        : cellSize.Width;
                    double cellHeight = child.VerticalPlacement == VerticalAlignment.Stretch
                        ? ch
                        : cellSize.Height;

                    var rect = new DoubleRect(tx, ty, cellWidth, cellHeight);

                    child.Arrange(rect);

                    container.Elements.Add(child.Visual);
                }

                this.Visual = container;

                // The grid reports the size it was given, not the sum of its cell lengths.
                double width = size.Width;
                double height = size.Height;

                return new DoubleSize(width, height);
            }

            /// <summary>
            /// Prefix sums that start at 0. For example, lengths [25, 50, 25] give offsets [0, 25,
            /// 75]; the last length is never needed.
            /// </summary>
            private double[] AccumulateActualLengths(double[] actualLengths)
            {
                double[] offsets = new double[actualLengths.Length];

                for (var i = 1; i < offsets.Length; i++)
                {
                    offsets[i] = offsets[i - 1] + actualLengths[i - 1];
                }

                return offsets;
            }
        }

        /// <summary>
        /// Stacks children end to end. The hiding property Children holds the orientation and
        /// Background holds the truncation flag; the real children come from GetChildren so that
        /// ItemsPanel can supply generated elements.
        /// </summary>
        protected class StackPanel : LayoutPanel
        {
            private Orientation _orientation;
            private bool _truncatedByParent;

            public new Orientation Children
            {
                get { return _orientation; }
                set { _orientation = value; }
            }

            public new bool Background
            {
                get { return _truncatedByParent; }
                set { _truncatedByParent = value; }
            }

            /// <summary>
            /// Sums the children's lengths along the stacking axis and takes the largest length
            /// across it. For example, horizontal children of 10x5 and 20x8 give 30x8. Every child
            /// is offered the panel's full size, not what is left after earlier children.
            /// </summary>
            protected override DoubleSize MeasureContent(DoubleSize availableSize)
            {
                double width = 0;
                double height = 0;

                bool horizontal = this.Children == Orientation.Horizontal;
                int cnt = 0;

                foreach (var child in GetChildren())
                {
                    child.Measure(availableSize);

                    var childSize = child.DesiredSize;

                    if (horizontal)
                    {
                        width += childSize.Width;
                        height = Math.Max(height, childSize.Height);
                    }
                    else
                    {
                        width = Math.Max(width, childSize.Width);
                        height += childSize.Height;
                    }

                    cnt++;

                    // When truncation is on and the running length passes a finite available
                    // length, the remaining children are estimated at the average length so far
                    // and are not measured. For example, a width of 25 with four children where
                    // the first two are 10 and 20 gives 30 after two, then adds (30 / 2) * 2 = 30,
                    // for 60. Children skipped this way keep whatever DesiredSize they had before.
                    if (this.Background)
                    {
                        if (horizontal)
                        {
                            if (availableSize.Width < Double.PositiveInfinity && width > availableSize.Width)
                            {
                                // For ItemsPanel this count is the number of data items.
                                int remainingCnt = GetChildren().Count - cnt;
                                double average = (width / cnt) * remainingCnt;

                                width += average;
                                break;
                            }
                        }
                        else
                        {
                            if (availableSize.Height < Double.PositiveInfinity && height > availableSize.Height)
                            {
                                int remainingCnt = GetChildren().Count - cnt;
                                double average = (height / cnt) * remainingCnt;

                                height += average;
                                break;
                            }
                        }
                    }
                }

                return new DoubleSize(width, height);
            }

            /// <summary>
            /// Returns the base panel's child list by default; ItemsPanel overrides this to return
            /// elements generated from data.
            /// </summary>
            protected virtual IReadOnlyCollection<LayoutElement> GetChildren()
            {
                return base.Children;
            }

            /// <summary>
            /// Lays children out one after another from the origin, each taking its desired length
            /// on the stacking axis. Across the stack, a child is aligned within the whole panel,
            /// and Stretch gives it the panel's full cross length. For example, a vertical stack 50
            /// wide places stretched children of heights 10 and 20 at y 0 and y 10, each 50 wide.
            /// </summary>
            protected override DoubleSize ArrangeContent(DoubleSize size)
            {
                var container = new DrawingContainer();

                double w = size.Width;
                double h = size.Height;
                double width = w;
                double height = h;

                AddBackgroundVisual(container, size);

                double tx = 0;
                double ty = 0;
                bool horizontal = this.Children == Orientation.Horizontal;

                foreach (var child in this.GetChildren())
                {
                    var cellSize = child.DesiredSize;
                    double x = 0;
                    double y = 0;

                    double cw = cellSize.Width;
                    double ch = cellSize.Height;

                    if (horizontal)
                    {
                        y = VerticalOffset(child.VerticalPlacement, h, ch);

                        if (child.VerticalPlacement == VerticalAlignment.Stretch)
                        {
                            ch = height;
                        }
                    }
                    else
                    {
                        x = HorizontalOffset(child.HorizontalPlacement, w, cw);

                        if (child.HorizontalPlacement == HorizontalAlignment.Stretch)
                        {
                            cw = width;
                        }
                    }

                    // The rectangle is taken before the running offset advances, so each child
                    // starts where the previous one ended.
                    var rect = new DoubleRect(x + tx, y + ty, cw, ch);

                    if (horizontal)
                    {
                        tx += cw;
                    }
                    else
                    {
                        ty += ch;
                    }

                    child.Arrange(rect);

                    container.Elements.Add(child.Visual);

                    // With truncation on, the loop stops after the first child whose end passes
                    // the panel's length. That child has already been arranged and added, so it
                    // can reach past the edge unless an IsVisible ancestor clips it.
                    if (this.Background)
                    {
                        if (horizontal)
                        {
                            if (tx > w)
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (ty > h)
                            {
                                break;
                            }
                        }
                    }
                }

                this.Visual = container;

                // Like the other panels, reports the full size it was given.
                return new DoubleSize(width, height);
            }
        }

        /// <summary>
        /// Stack panel that makes its children from data: the hiding property Children holds the
        /// items and Background holds the factory that turns each item into an element. Both have
        /// to be set before measuring, since GetChildren reads them through ItemsView.
        /// </summary>
        protected class ItemsPanel<TItem, TElement> : StackPanel where TElement : LayoutElement
        {
            private readonly ItemsView _itemsView;
            private IReadOnlyCollection<TItem> _data;
            private IItemFactory<TItem, TElement> _factory;

            public new IReadOnlyCollection<TItem> Children
            {
                get { return _data; }
                set { _data = value; }
            }

            public new IItemFactory<TItem, TElement> Background
            {
                get { return _factory; }
                set { _factory = value; }
            }

            public ItemsPanel()
            {
                _itemsView = new ItemsView(this);
            }

            protected override IReadOnlyCollection<LayoutElement> GetChildren()
            {
                return this._itemsView;
            }

            /// <summary>
            /// Live view over the owner's items rather than a stored list. Each enumeration calls
            /// the factory once per item, and Measure and Arrange each enumerate, so arrange only
            /// sees the DesiredSize set during measure when the factory returns the same element
            /// instances both times. Generated elements aren't added to ElementCollection, so their
            /// Parent stays unset.
            /// </summary>
            private class ItemsView : IReadOnlyCollection<TElement>
            {
                public ItemsView(ItemsPanel<TItem, TElement> owner)
                {
                    this.Owner = owner;
                }

                public ItemsPanel<TItem, TElement> Owner { get; set; }

                public int Count
                {
                    get { return Owner.Children.Count; }
                }

                public IEnumerator<TElement> GetEnumerator()
                {
                    foreach (var item in Owner.Children)
                    {
                        var child = Owner.Background.CreateElement(item);

                        yield return child;
                    }
                }

                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                {
                    return GetEnumerator();
                }
            }
        }

        /// <summary>
        /// Leaf element that measures a string through the value factory, which works in pixels,
        /// and arranges into a ViewModel TextElement drawing element. The fully qualified name is
        /// needed because this nested class has the same name. Wrapping data found during measure
        /// is cached in fields and reused by arrange.
        /// </summary>
        protected class TextElement : LayoutElement
        {
            private readonly IValueFactory _textRenderer;
            private readonly FontStyle2 _style;
            private TextWrapping _textWrapping;
            private readonly double _rowSpacing;
            /// <summary>
            /// The char-column values are the size of the text with each character on its own line,
            /// the single-line values are the unwrapped size, and _overflows records whether
            /// wrapping was needed. All are set only in MeasureContent when wrapping is enabled.
            /// </summary>
            private double _charColumnWidth;
            private double _charColumnHeight;
            private double _singleLineHeight;
            private double _singleLineWidth;
            private bool _overflows;
            private Color2 _foreground = Color2.w;
            private string _text = string.Empty;

            /// <summary>
            /// The style is cloned so that setting FontFamily or FontSize here doesn't change the
            /// caller's style object. The font size starts at 12 points.
            /// </summary>
            public TextElement(IValueFactory renderer, FontStyle2 style)
            {
                _textRenderer = renderer;
                _style = style.Clone();
                FontSize = 12d;
            }

            public string FontFamily
            {
                get { return _style.Name; }
                set { _style.Name = value; }
            }

            /// <summary>
            /// The style keeps the size in pixels; this property converts to and from points.
            /// </summary>
            public double FontSize
            {
                get { return FormulaUtil.PixelsToPoints(_style.Size); }
                set { _style.Size = FormulaUtil.PointsToPixels(value, -1); }
            }

            public string Text
            {
                get { return _text; }
                // Null is logged and rejected, while an empty string is accepted and is measured
                // like "0" so the element keeps a one-line height.
                set
                {
                    if (value == null)
                    {
                        Logger.LogError("TextBlock.Text can't be null.");
                        throw new ArgumentNullException();
                    }

                    this._text = value;
                }
            }

            public Color2 Brush
            {
                get { return _foreground; }
                set { _foreground = value; }
            }

            public TextWrapping Wrapping
            {
                get { return _textWrapping; }
                set { _textWrapping = value; }
            }

            /// <summary>
            /// Measures the unwrapped text first. With NoWrap, or when it fits the offered width,
            /// that size is used. Otherwise the wrapped size is bounded between the single-line
            /// size and the char-column size. The result is converted from pixels to points, with
            /// the height scaled by the row spacing factor.
            /// </summary>
            protected override DoubleSize MeasureContent(DoubleSize availableSize)
            {
                string text = this.Text;

                if (string.IsNullOrEmpty(text))
                {
                    text = "0";
                }
                else
                {
                    text = PreprocessText();
                }

                DoubleSize single;
                DoubleSize multi = _textRenderer.CreateTypedValue(text, this._style, null, false, 0d);

                if (Wrapping == TextWrapping.NoWrap)
                {
                    single = multi;
                }
                else
                {
                    _overflows = multi.Width > availableSize.Width;

                    if (_overflows)
                    {
                        _singleLineHeight = multi.Height + 1;
                        _singleLineWidth = multi.Width + 1;

                        // Joining characters with newlines stacks them one per line, which gives
                        // the narrowest wrapped width and the tallest height the text can have.
                        var size = _textRenderer.CreateTypedValue(string.Join<char>(Environment.NewLine, text),
                            this._style, null, false, 0d);

                        _charColumnWidth = size.Width + 1;
                        _charColumnHeight = size.Height + 1;

                        // The wrap width is never below the char-column width, so wrapping never
                        // asks for a width narrower than the widest single character.
                        single = _textRenderer.CreateTypedValue(text, this._style, null, false,
                            Math.Max(_charColumnWidth, availableSize.Width));

                        var width = Math.Min(_singleLineWidth, Math.Max(single.Width, _charColumnWidth));
                        var height = Math.Min(_charColumnHeight, Math.Max(single.Height, _singleLineHeight));

                        single = new DoubleSize(width, height);
                    }
                    else
                    {
                        single = multi;
                    }
                }

                return new DoubleSize(FormulaUtil.PixelsToPoints(single.Width),
                    FormulaUtil.PixelsToPoints(single.Height * (1 + _rowSpacing)));
            }

            /// <summary>
            /// Whitespace-only text draws nothing, even though it was measured with a non-zero
            /// size. Wrapping is turned on only when measure found an overflow, so arrange depends
            /// on a prior measure of the same text and width.
            /// </summary>
            protected override DoubleSize ArrangeContent(DoubleSize size)
            {
                if (string.IsNullOrWhiteSpace(this.Text))
                {
                    return base.ArrangeContent(size);
                }

                string text = PreprocessText();

                var gl = new global::GrapeCity.Documents.Excel.ViewModel.TextElement
                {
                    Foreground = this.Brush,
                    Text = text,
                    FontSize = this._style.Size,
                    Format = new FontStyleKey {FontName = _style.Name}
                };

                if (Wrapping == TextWrapping.Wrap && _overflows)
                {
                    gl.IsWrapped = true;

                    // A box that is both narrower than one character and shorter than one line
                    // gets the empty visual instead of text.
                    if (size.Width < _charColumnWidth && size.Height < _singleLineHeight)
                    {
                        return base.ArrangeContent(size);
                    }

                    // The arranged size is bounded in the same way as the measured size, and the
                    // result becomes the text's layout box.
                    double width = Math.Min(_singleLineWidth, Math.Max(size.Width, _charColumnWidth));
                    double height = Math.Min(_charColumnHeight, Math.Max(size.Height, _singleLineHeight));

                    gl.TextBounds = new DoubleRect(0d, 0d, width, height);
                }

                // The text is shifted down by the row spacing times the font size in pixels; with
                // zero spacing it isn't moved.
                gl.Translate(0d, _rowSpacing * this._style.Size);
                base.Visual = gl;

                return size;
            }

            /// <summary>
            /// Removes every newline that is followed by two spaces, joining those lines. For
            /// example, "ab\n  cd" becomes "abcd", while a newline not followed by two spaces is
            /// kept.
            /// </summary>
            private string PreprocessText()
            {
                var text = this.Text;

                if (this.Text.Contains("\n"))
                {
                    text = this.Text.Replace("\n  ", "");
                }

                return text;
            }
        }

        /// <summary>
        /// Leaf element that shows an image, scaled down to fit its slot. Setting Data decodes the
        /// bytes at once; bytes that fail to decode are logged and leave no image, so the element
        /// then measures to zero and draws nothing, while Data still returns the bytes.
        /// </summary>
        protected class ImageElement : LayoutElement
        {
            private byte[] _imageBytes;
            private GrapeCity.Documents.Drawing.Image _image;

            public byte[] Data
            {
                get { return this._imageBytes; }
                set
                {
                    _imageBytes = value;

                    if (value == null)
                    {
                        _image = null;
                    }
                    else
                    {
                        try
                        {
                            _image = GrapeCity.Documents.Drawing.Image.FromBytes(value, 0);
                        }
                        catch (Exception e)
                        {
                            Logger.LogWarning(e, "The image format is not supported.");
                            _image = null;
                        }
                    }
                }
            }

            /// <summary>
            /// Starts from the image's own width and height and only ever shrinks them to fit the
            /// offered size. The centering offsets computed here are discarded, since measure needs
            /// only the size.
            /// </summary>
            protected override DoubleSize MeasureContent(DoubleSize availableSize)
            {
                if (_imageBytes == null || ReferenceEquals(_image, null))
                {
                    return base.MeasureContent(availableSize);
                }

                double w = this._image.Width;
                double h = this._image.Height;
                double width = availableSize.Width;
                double height = availableSize.Height;

                double left = 0;
                double top = 0;

                AdjustImageAspect(ref w, ref h, width, height, ref left, ref top);

                return new DoubleSize(w, h);
            }

            protected override DoubleSize ArrangeContent(DoubleSize size)
            {
                if (_imageBytes == null || ReferenceEquals(_image, null))
                {
                    return base.ArrangeContent(size);
                }

                double w = this._image.Width;
                double h = this._image.Height;
                double width = size.Width;
                double height = size.Height;

                double left = 0;
                double top = 0;

                AdjustImageAspect(ref w, ref h, width, height, ref left, ref top);

                // The shape is placed at the centering offsets and sized in pixels, and it draws
                // the original bytes rather than the decoded image.
                var shape = new ImageShape(new DoubleRect(left, top,
                    FormulaUtil.PointsToPixels(w, -1), FormulaUtil.PointsToPixels(h, -1)));

                shape.ImageData = _imageBytes;
                Visual = shape;

                // Returns the scaled image size, which can be smaller than the slot it was given.
                return new DoubleSize(w, h);
            }

            /// <summary>
            /// Shrinks the size proportionally to fit the width, then again to fit the height, and
            /// never enlarges it. For example, a 200x100 image in 100x100 becomes 100x50 with top
            /// offset 25; a 100x200 image in 100x100 becomes 50x100 with left offset 25. Each
            /// offset is set only when its own scaling step runs.
            /// </summary>
            private static void AdjustImageAspect(ref double w, ref double h, double width, double height,
                ref double left, ref double top)
            {
                if (width < w)
                {
                    double scaleW = w / width;

                    w = w / scaleW;
                    h = h / scaleW;

                    top = (height - h) / 2;
                }

                if (height < h)
                {
                    double scaleH = h / height;

                    w = w / scaleH;
                    h = h / scaleH;

                    left = (width - w) / 2;
                }
            }
        }

        /// <summary>
        /// Hosts one content element inside a private overlay panel and passes both layout passes
        /// to that panel, so the content is aligned by its own placement within the wrapper.
        /// Subclasses add Panel into larger trees of their own and override the two passes to go
        /// through those trees instead.
        /// </summary>
        protected class ContentWrapper<TContent> : LayoutElement where TContent : LayoutElement
        {
            private TContent _content;

            public TContent Content
            {
                get { return _content; }
                // Replacing the content clears the whole inner panel, so anything else added to
                // Panel is removed too. The new content must have no parent, and a null value
                // throws from Attach.
                set
                {
                    if (_content != null)
                    {
                        this.Panel.Children.Clear();
                    }

                    _content = value;
                    this.Panel.Children.Add(value);
                }
            }

            protected LayoutPanel Panel
            {
                get { return _panel; }
            }

            protected override DoubleSize MeasureContent(DoubleSize availableSize)
            {
                _panel.Measure(availableSize);

                return _panel.DesiredSize;
            }

            protected override DoubleSize ArrangeContent(DoubleSize size)
            {
                _panel.Arrange(new DoubleRect(0d, 0d, size.Width, size.Height));

                this.Visual = _panel.Visual;

                // Reports the panel's arranged size, which is the given size minus the panel's
                // margin.
                return _panel.ArrangedSize;
            }

            /// <summary>
            /// Field initializers run before any constructor body, including those of derived
            /// classes, so FrameElement, ScrollArea and CollapsibleTextWrapper can use Panel inside
            /// their constructors.
            /// </summary>
            private readonly LayoutPanel _panel = new LayoutPanel();
        }

        /// <summary>
        /// Closes the generic wrapper over LayoutElement so any element can be the content.
        /// </summary>
        protected class SimpleWrapper : ContentWrapper<LayoutElement>
        {
        }

        /// <summary>
        /// Content wrapper drawn as a raised frame: a face fill, two highlight lines on the left
        /// and top, two shadow lines inset on the right and bottom, and two dark shadow lines on
        /// the outer right and bottom edges. Its own layout panel replaces the wrapper's passes and
        /// contains the wrapper's content panel as its last child, so the content comes after all
        /// the frame visuals.
        /// </summary>
        protected class FrameElement : SimpleWrapper
        {
            private LayoutPanel _layout;
            private RectangleElement _leftHighlight;
            private RectangleElement _topHighlight;
            private RectangleElement _rightShadow;
            private RectangleElement _bottomShadow;
            private RectangleElement _rightDarkShadow;
            private RectangleElement _bottomDarkShadow;
            private FillStrokeElement _face;
            private bool _collapsed;

            /// <summary>
            /// Collapsing hides all six edge lines and removes the face margin so the face fills
            /// the frame. Expanding shows them again and sets the face margin to (1, 1, 2, 2),
            /// which differs from the (0.5, 0.5, 1.5, 1.5) set in the constructor.
            /// </summary>
            public bool IsCollapsed
            {
                get { return _collapsed; }
                set
                {
                    // Because of this early return, setting false on a new frame changes nothing
                    // and the constructor's margins stay in place.
                    if (_collapsed == value)
                    {
                        return;
                    }

                    _collapsed = value;

                    if (value)
                    {
                        _face.Margin = Thickness.Empty;
                        _leftHighlight.VisibilityState = Visibility.Collapsed;
                        _topHighlight.VisibilityState = Visibility.Collapsed;
                        _rightShadow.VisibilityState = Visibility.Collapsed;
                        _bottomShadow.VisibilityState = Visibility.Collapsed;
                        _rightDarkShadow.VisibilityState = Visibility.Collapsed;
                        _bottomDarkShadow.VisibilityState = Visibility.Collapsed;
                        return;
                    }

                    _face.Margin = new Thickness(1, 1, 2, 2);
                    _leftHighlight.VisibilityState = Visibility.Visible;
                    _topHighlight.VisibilityState = Visibility.Visible;
                    _rightShadow.VisibilityState = Visibility.Visible;
                    _bottomShadow.VisibilityState = Visibility.Visible;
                    _rightDarkShadow.VisibilityState = Visibility.Visible;
                    _bottomDarkShadow.VisibilityState = Visibility.Visible;
                }
            }

            public FrameElement()
            {
                AddAllControls();
            }

            /// <summary>
            /// The line elements measure only their margins, so along their non-stretched axis they
            /// desire almost no length, and Left, Right, Top and Bottom placement pushes them onto
            /// the matching edge of the frame. The face is added first so that all the lines come
            /// after it in the container.
            /// </summary>
            private void AddAllControls()
            {
                _layout = new LayoutPanel();

                _face = new FillStrokeElement
                {
                    FillBrush = FaceColor,
                    HorizontalPlacement = HorizontalAlignment.Stretch,
                    VerticalPlacement = VerticalAlignment.Stretch,
                    Margin = new Thickness(0.5, 0.5, 1.5, 1.5)
                };
                _layout.Children.Add(_face);

                _leftHighlight = new RectangleElement
                {
                    Fill = HighlightColor,
                    HorizontalPlacement = HorizontalAlignment.Left,
                    VerticalPlacement = VerticalAlignment.Stretch,
                    Margin = new Thickness(0, 0, 0, 1),
                };
                _layout.Children.Add(_leftHighlight);

                _topHighlight = new RectangleElement
                {
                    Fill = HighlightColor,
                    HorizontalPlacement = HorizontalAlignment.Stretch,
                    VerticalPlacement = VerticalAlignment.Top,
                    Margin = new Thickness(0, 0, 1, 0),
                };
                _layout.Children.Add(_topHighlight);

                _rightShadow = new RectangleElement
                {
                    Fill = ShadowColor,
                    HorizontalPlacement = HorizontalAlignment.Right,
                    VerticalPlacement = VerticalAlignment.Stretch,
                    Margin = new Thickness(0, 1, 1, 1),
                };
                _layout.Children.Add(_rightShadow);

                _bottomShadow = new RectangleElement
                {
                    Fill = ShadowColor,
                    HorizontalPlacement = HorizontalAlignment.Stretch,
                    VerticalPlacement = VerticalAlignment.Bottom,
                    Margin = new Thickness(1, 0, 1, 1),
                };
                _layout.Children.Add(_bottomShadow);

                _rightDarkShadow = new RectangleElement
                {
                    Fill = DarkShadowColor,
                    HorizontalPlacement = HorizontalAlignment.Right,
                    VerticalPlacement = VerticalAlignment.Stretch
                };
                _layout.Children.Add(_rightDarkShadow);

                _bottomDarkShadow = new RectangleElement
                {
                    Fill = DarkShadowColor,
                    HorizontalPlacement = HorizontalAlignment.Stretch,
                    VerticalPlacement = VerticalAlignment.Bottom
                };
                _layout.Children.Add(_bottomDarkShadow);

                // Adding the wrapper's own panel here makes this layout its parent, so the content
                // panel can't be added to any other panel.
                _layout.Children.Add(base.Panel);
            }

            protected override DoubleSize MeasureContent(DoubleSize availableSize)
            {
                _layout.Measure(availableSize);

                return _layout.DesiredSize;
            }

            protected override DoubleSize ArrangeContent(DoubleSize size)
            {
                _layout.Arrange(new DoubleRect(0d, 0d, size.Width, size.Height));
                this.Visual = _layout.Visual;

                return _layout.ArrangedSize;
            }

            private static readonly Color2 HighlightColor = Color2.ey;
            private static readonly Color2 ShadowColor = Color2.c(10526880);
            private static readonly Color2 DarkShadowColor = Color2.c(6579300);
            private static readonly Color2 FaceColor = Color2.c(15790320);
        }

        /// <summary>
        /// Frame whose hiding property Content holds an orientation; setting the real wrapped
        /// content needs a cast to ContentWrapper, as ArrowScrollBar does. Its measure returns a
        /// square-like size based on the offered space, rather than the size the content asks for.
        /// </summary>
        protected class SplitterElement : FrameElement
        {
            private Orientation _orientation = Orientation.Horizontal;

            public new Orientation Content
            {
                get { return _orientation; }
                set { _orientation = value; }
            }

            protected override DoubleSize MeasureContent(DoubleSize availableSize)
            {
                // The inner layout still has to be measured so its children have DesiredSize
                // values for arrange, but the size it reports is ignored.
                base.MeasureContent(availableSize);

                double width;
                double height;

                // Horizontal takes the full height and a width no larger than that height, and
                // Vertical does the reverse. For example, 200x17 offered horizontally gives 17x17,
                // and 17x200 offered vertically also gives 17x17.
                if (this.Content == Orientation.Horizontal)
                {
                    width = Math.Min(availableSize.Height, availableSize.Width);
                    height = availableSize.Height;
                }
                else
                {
                    width = availableSize.Width;
                    height = Math.Min(availableSize.Height, availableSize.Width);
                }

                return new DoubleSize(width, height);
            }
        }

        /// <summary>
        /// Scroll bar made of a three-cell grid (start arrow button, slider track, end arrow
        /// button) overlaid by two border lines. Minimum, Maximum and Value are passed straight to
        /// the track, and the orientation setter rebuilds the grid definitions and attached cells
        /// for the new direction.
        /// </summary>
        protected class ArrowScrollBar : LayoutElement
        {
            private LayoutPanel _root;
            private RectangleElement _startBorder;
            private RectangleElement _endBorder;
            private GridPanel _grid;
            private SplitterElement _startSplitter;
            private ArrowHeadElement _startArrow;
            private SplitterElement _endSplitter;
            private ArrowHeadElement _endArrow;
            private SliderTrack _track;
            private Orientation _orientation;

            public ArrowScrollBar()
            {
                BuildLayout();
            }

            public double Minimum
            {
                get { return _track.Minimum; }
                set { _track.Minimum = value; }
            }

            public double Maximum
            {
                get { return _track.Maximum; }
                set { _track.Maximum = value; }
            }

            public double Value
            {
                get { return _track.Value; }
                set { _track.Value = value; }
            }

            /// <summary>
            /// The track's orientation is updated before the layout is rebuilt. A new scroll bar is
            /// already vertical (the field's default value is Vertical and BuildLayout applies the
            /// vertical layout), so setting Vertical again does nothing.
            /// </summary>
            public Orientation SliderOrientation
            {
                get { return this._orientation; }
                set
                {
                    if (this._orientation == value)
                    {
                        return;
                    }

                    this._orientation = value;
                    this._track.SliderOrientation = value;

                    if (this._orientation == Orientation.Vertical)
                    {
                        ApplyVerticalLayout();
                        return;
                    }

                    ApplyHorizontalLayout();
                }
            }

            /// <summary>
            /// Clears the row definitions (the grid's hiding Background property) and appends Auto,
            /// Star and Auto columns, so the arrow buttons size to their content and the track
            /// takes the rest. The start splitter has no attached cell and stays in row 0, column
            /// 0. The borders become lines along the top and bottom.
            /// </summary>
            private void ApplyHorizontalLayout()
            {
                _grid.Margin = new Thickness(0, 0.5, 0, 0.5);
                _grid.Background.Clear();
                _grid.Children.Add(GridLength.Auto2);
                _grid.Children.Add(GridLength.Star2);
                _grid.Children.Add(GridLength.Auto2);
                GridPanel.SetRow(_track, 0);
                GridPanel.SetColumn(_track, 1);
                _startArrow.Direction = ArrowHeadDirection.Left;
                _endArrow.Direction = ArrowHeadDirection.Right;
                _endSplitter.Content = Orientation.Horizontal;
                _startSplitter.Content = Orientation.Horizontal;
                GridPanel.SetRow(_endSplitter, 0);
                GridPanel.SetColumn(_endSplitter, 2);
                _startBorder.HorizontalPlacement = HorizontalAlignment.Stretch;
                _startBorder.VerticalPlacement = VerticalAlignment.Top;
                _startBorder.Margin = new Thickness(0.5, 0, 0.5, 0);
                _endBorder.HorizontalPlacement = HorizontalAlignment.Stretch;
                _endBorder.VerticalPlacement = VerticalAlignment.Bottom;
                _endBorder.Margin = new Thickness(0.5, 0, 0.5, 0);
            }

            /// <summary>
            /// Mirror of the horizontal layout: clears the columns and appends Auto, Star and Auto
            /// rows, with the track in row 1, the end button in row 2, and border lines along the
            /// left and right edges.
            /// </summary>
            private void ApplyVerticalLayout()
            {
                _grid.Margin = new Thickness(0.5, 0, 0.5, 0);
                _grid.Children.Clear();
                _grid.Background.Add(GridLength.Auto2);
                _grid.Background.Add(GridLength.Star2);
                _grid.Background.Add(GridLength.Auto2);
                GridPanel.SetColumn(_track, 0);
                GridPanel.SetRow(_track, 1);
                _startArrow.Direction = ArrowHeadDirection.Up;
                _endArrow.Direction = ArrowHeadDirection.Down;
                _endSplitter.Content = Orientation.Vertical;
                _startSplitter.Content = Orientation.Vertical;
                GridPanel.SetColumn(_endSplitter, 0);
                GridPanel.SetRow(_endSplitter, 2);
                _startBorder.HorizontalPlacement = HorizontalAlignment.Left;
                _startBorder.VerticalPlacement = VerticalAlignment.Stretch;
                _startBorder.Margin = new Thickness(0, 0.5, 0, 0.5);
                _endBorder.HorizontalPlacement = HorizontalAlignment.Right;
                _endBorder.VerticalPlacement = VerticalAlignment.Stretch;
                _endBorder.Margin = new Thickness(0, 0.5, 0, 0.5);
            }

            /// <summary>
            /// The order matters: the grid and track must exist before the arrow buttons are added
            /// to the grid, the root before the borders are added to it, and the vertical layout
            /// runs last because it changes all of these. The casts reach the grid's real child
            /// list, which GridPanel.Children hides.
            /// </summary>
            private void BuildLayout()
            {
                _root = new LayoutPanel();
                _grid = new GridPanel();
                _root.Children.Add(_grid);
                _track = new SliderTrack();
                ((LayoutPanel) _grid).Children.Add(_track);
                CreateArrowButtons();
                CreateBorders();
                ApplyVerticalLayout();
            }

            /// <summary>
            /// Centers the arrow in a 3x3 star grid with weights 1, 2 and 1 on both axes, so the
            /// middle cell gets half of each length. For example, a 20x20 button gives a 10x10
            /// center cell at offset 5, 5. The center GridLength is shared by both lists, which is
            /// harmless because it is immutable.
            /// </summary>
            private GridPanel CreateArrowGrid(LayoutElement content)
            {
                var grid = new GridPanel();
                var center = new GridLength(GridUnitType.Star, 2d);

                grid.Background.Add(GridLength.Star2);
                grid.Background.Add(center);
                grid.Background.Add(GridLength.Star2);
                grid.Children.Add(GridLength.Star2);
                grid.Children.Add(center);
                grid.Children.Add(GridLength.Star2);
                GridPanel.SetColumn(content, 1);
                GridPanel.SetRow(content, 1);
                ((LayoutPanel) grid).Children.Add(content);

                return grid;
            }

            private void CreateArrowButtons()
            {
                // The Min and Max bounds match the two fixed sizes that ArrowHeadElement measures
                // to, 7x6 and 11x9.
                _startArrow = new ArrowHeadElement
                {
                    Fill = ArrowColor,
                    HorizontalPlacement = HorizontalAlignment.Center,
                    VerticalPlacement = VerticalAlignment.Center,
                    MinHeight = 6d,
                    MinWidth = 7d,
                    MaxWidth = 11d,
                    MaxHeight = 9d
                };
                _startSplitter = new SplitterElement();
                ((ContentWrapper<LayoutElement>) _startSplitter).Content = CreateArrowGrid(_startArrow);
                // The buttons start collapsed, so they show only the face fill, without edge
                // lines.
                _startSplitter.IsCollapsed = true;
                ((LayoutPanel) _grid).Children.Add(_startSplitter);

                _endArrow = new ArrowHeadElement
                {
                    Fill = ArrowColor,
                    HorizontalPlacement = HorizontalAlignment.Center,
                    VerticalPlacement = VerticalAlignment.Center,
                    MinHeight = 6d,
                    MinWidth = 7d,
                    MaxWidth = 11d,
                    MaxHeight = 9d
                };
                _endSplitter = new SplitterElement();
                ((ContentWrapper<LayoutElement>) _endSplitter).Content = CreateArrowGrid(_endArrow);
                _endSplitter.IsCollapsed = true;
                ((LayoutPanel) _grid).Children.Add(_endSplitter);
            }

            private void CreateBorders()
            {
                _startBorder = new RectangleElement {Fill = StartBorderColor};
                _root.Children.Add(_startBorder);
                _endBorder = new RectangleElement {Fill = EndBorderColor};
                _root.Children.Add(_endBorder);
            }

            protected override DoubleSize MeasureContent(DoubleSize availableSize)
            {
                _root.Measure(availableSize);

                return _root.DesiredSize;
            }

            protected override DoubleSize ArrangeContent(DoubleSize size)
            {
                _root.Arrange(new DoubleRect(0d, 0d, size.Width, size.Height));
                this.Visual = _root.Visual;

                return _root.ArrangedSize;
            }

            private static readonly Color2 StartBorderColor = Color2.ey;
            private static readonly Color2 EndBorderColor = Color2.c(15790320);
            private static readonly Color2 ArrowColor = Color2.c(6316128);
        }

        /// <summary>
        /// Track fill with a single thumb. Thumb size and position are computed during arrange from
        /// Minimum, Maximum and Value, with the position set through the thumb's margin. Maximum
        /// starts at 100 and Minimum at 0.
        /// </summary>
        protected class SliderTrack : LayoutElement
        {
            /// <summary>
            /// Lower bound on the thumb's length along the track, in points.
            /// </summary>
            private const int MinThumbSize = 9;

            private double _minimum;
            private double _maximum;
            private double _value;
            private LayoutPanel _root;
            private FillStrokeElement _thumb;
            private Orientation _orientation;

            public double Minimum
            {
                get { return _minimum; }
                set { _minimum = value; }
            }

            public double Maximum
            {
                get { return _maximum; }
                set { _maximum = value; }
            }

            public double Value
            {
                get { return _value; }
                set { _value = value; }
            }

            public SliderTrack()
            {
                _maximum = 100d;
                AddAllControls();
            }

            private void AddAllControls()
            {
                _root = new LayoutPanel
                {
                    Background = TrackColor
                };

                _thumb = new FillStrokeElement
                {
                    FillBrush = ThumbColor
                };

                _root.Children.Add(_thumb);

                // Matches the orientation field's default of Vertical, so the thumb starts set up
                // for a vertical track.
                ApplyVerticalLayout();
            }

            public Orientation SliderOrientation
            {
                get { return this._orientation; }
                set
                {
                    if (this._orientation == value)
                    {
                        return;
                    }

                    this._orientation = value;

                    if (this._orientation == Orientation.Vertical)
                    {
                        ApplyVerticalLayout();
                        return;
                    }

                    ApplyHorizontalLayout();
                }
            }

            /// <summary>
            /// The thumb spans the full height, has a fixed width, and is moved along the track
            /// through its left margin.
            /// </summary>
            private void ApplyHorizontalLayout()
            {
                _thumb.VerticalPlacement = VerticalAlignment.Stretch;
                _thumb.HorizontalPlacement = HorizontalAlignment.Left;
                _thumb.Width = MinThumbSize;
                _thumb.Height = double.NaN;
            }

            private void ApplyVerticalLayout()
            {
                _thumb.VerticalPlacement = VerticalAlignment.Top;
                _thumb.HorizontalPlacement = HorizontalAlignment.Stretch;
                _thumb.Height = MinThumbSize;
                _thumb.Width = double.NaN;
            }

            protected override DoubleSize MeasureContent(DoubleSize availableSize)
            {
                _root.Measure(availableSize);

                return _root.DesiredSize;
            }

            /// <summary>
            /// The thumb's properties are updated before the root panel is arranged, so the new
            /// size and margin take effect in this same pass. The thumb's length is the track
            /// length divided by (Maximum - Minimum + 1), at least MinThumbSize. For example, a
            /// vertical track 100 high with range 0 to 100 and Value 50 gives a thumb of 9 (since
            /// 100 / 101 &lt; 9) and a top margin of 50 * 91 / 100 = 45.5. When Minimum is not
            /// below Maximum the thumb is collapsed.
            /// </summary>
            protected override DoubleSize ArrangeContent(DoubleSize size)
            {
                double range = Maximum - Minimum + 1;

                if (Minimum >= Maximum)
                {
                    _thumb.VisibilityState = Visibility.Collapsed;
                }
                else
                {
                    _thumb.VisibilityState = Visibility.Visible;

                    if (SliderOrientation == Orientation.Horizontal)
                    {
                        _thumb.Width = Math.Max(MinThumbSize, size.Width / range);
                        double widthToMove = size.Width - _thumb.Width;
                        double left = (Value - Minimum) * widthToMove / (Maximum - Minimum);
                        _thumb.Margin = new Thickness(left, 0, 0, 0);
                    }
                    else
                    {
                        _thumb.Height = Math.Max(MinThumbSize, size.Height / range);
                        double heightToMove = size.Height - _thumb.Height;
                        double top = (Value - Minimum) * heightToMove / (Maximum - Minimum);
                        _thumb.Margin = new Thickness(0, top, 0, 0);
                    }
                }

                // The root's overlay rules then place the thumb: stretched across the track,
                // aligned to its start, and offset by the margin just set.
                _root.Arrange(new DoubleRect(0d, 0d, size.Width, size.Height));

                this.Visual = _root.Visual;

                return _root.ArrangedSize;
            }

            private static readonly Color2 TrackColor = Color2.c(15790320);
            private static readonly Color2 ThumbColor = Color2.c(13487565);
        }

        /// <summary>
        /// Content area with a vertical scroll bar in a two-column grid (Star for the content, Auto
        /// for a 25-wide bar), plus a border overlaid on top. The grid has IsVisible set, so
        /// everything in it is clipped to the grid's arranged size. The content panel has no
        /// attached column, so it sits in column 0.
        /// </summary>
        protected class ScrollArea : SimpleWrapper
        {
            private LayoutPanel _layout;
            private GridPanel _grid;
            private FillStrokeElement _border;
            private ArrowScrollBar _scrollBar;

            public ScrollArea()
            {
                AddAllControls();
            }

            private void AddAllControls()
            {
                _layout = new LayoutPanel();

                _grid = new GridPanel
                {
                    Margin = new Thickness(0.5, 0.5, 0.5, 0.5),
                    IsVisible = true
                };
                // The first column shares the leftover width and the second sizes to the scroll
                // bar. The cast on the next lines is needed to set the real fill and add real
                // children, which GridPanel's hiding properties would otherwise redirect.
                _grid.Children.Add(GridLength.Star2);
                _grid.Children.Add(GridLength.Auto2);
                ((LayoutPanel) _grid).Background = Color2.ey;
                _layout.Children.Add(_grid);

                _border = new FillStrokeElement
                {
                    StrokeBrush = Color2.w
                };
                _layout.Children.Add(_border);

                _scrollBar = new ArrowScrollBar
                {
                    SliderOrientation = Orientation.Vertical,
                    Width = 25d
                };
                GridPanel.SetColumn(_scrollBar, 1);
                ((LayoutPanel) _grid).Children.Add(_scrollBar);
                ((LayoutPanel) _grid).Children.Add(this.Panel);
            }

            protected override DoubleSize MeasureContent(DoubleSize availableSize)
            {
                _layout.Measure(availableSize);

                return _layout.DesiredSize;
            }

            /// <summary>
            /// Sets the scroll bar's Maximum to the overflow as a fraction of the visible height
            /// before arranging, so the track uses it in this same pass. For example, content 300
            /// high in 100 gives Maximum 2. Content that fits gives 0, which collapses the thumb
            /// because Minimum is not below Maximum. Content must be set before arranging, because
            /// its DesiredSize is read here.
            /// </summary>
            protected override DoubleSize ArrangeContent(DoubleSize size)
            {
                double available = size.Height;
                double contentHeight = base.Content.DesiredSize.Height;
                double overflow = Math.Max(0d, contentHeight - available);

                _scrollBar.Maximum = overflow / available;

                _layout.Arrange(new DoubleRect(0d, 0d, size.Width, size.Height));
                this.Visual = _layout.Visual;

                return _layout.ArrangedSize;
            }
        }

        /// <summary>
        /// Text wrapper with a fill behind the text that IsExpanded shows or hides while also
        /// switching the text color. The content panel is inset by a margin of 2 on the left and 1
        /// at the top. Content must be set before IsExpanded changes, because the setter writes the
        /// text's Brush.
        /// </summary>
        protected class CollapsibleTextWrapper : ContentWrapper<TextElement>
        {
            private LayoutPanel _layout;
            private FillStrokeElement _highlight;
            private bool _expanded;

            public CollapsibleTextWrapper()
            {
                AddAllControls();
            }

            private void AddAllControls()
            {
                _layout = new LayoutPanel();

                _highlight = new FillStrokeElement
                {
                    FillBrush = HighlightColor,
                    VisibilityState = Visibility.Collapsed
                };
                _layout.Children.Add(_highlight);

                base.Panel.Margin = new Thickness(2, 1, 0, 0);
                _layout.Children.Add(base.Panel);
            }

            /// <summary>
            /// The collapsed color is the same value a TextElement starts with, so a new wrapper
            /// already looks collapsed before this is ever set.
            /// </summary>
            public bool IsExpanded
            {
                get { return _expanded; }
                set
                {
                    if (_expanded == value)
                    {
                        return;
                    }

                    _expanded = value;

                    if (value)
                    {
                        _highlight.VisibilityState = Visibility.Visible;
                        base.Content.Brush = ExpandedTextColor;
                        return;
                    }

                    _highlight.VisibilityState = Visibility.Collapsed;
                    base.Content.Brush = CollapsedTextColor;
                }
            }

            protected override DoubleSize MeasureContent(DoubleSize availableSize)
            {
                _layout.Measure(availableSize);

                return _layout.DesiredSize;
            }

            protected override DoubleSize ArrangeContent(DoubleSize size)
            {
                _layout.Arrange(new DoubleRect(0d, 0d, size.Width, size.Height));
                this.Visual = _layout.Visual;

                return _layout.ArrangedSize;
            }

            private static readonly Color2 HighlightColor = Color2.c(30935);
            private static readonly Color2 ExpandedTextColor = Color2.ey;
            private static readonly Color2 CollapsedTextColor = Color2.w;
        }

        /// <summary>
        /// Uses an external FormFieldModel as its visual. Arrange resizes the model's
        /// PaintingBounds to the arranged size in pixels, keeping its location, and then
        /// LayoutElement.Arrange translates that same model object, so both changes are made to the
        /// caller's model.
        /// </summary>
        protected class ContentClipper : LayoutElement
        {
            public FormFieldModel Clip { get; set; }

            protected override DoubleSize MeasureContent(DoubleSize availableSize)
            {
                return base.MeasureContent(availableSize);
            }

            /// <summary>
            /// Without a model this draws nothing and accepts the given size.
            /// </summary>
            protected override DoubleSize ArrangeContent(DoubleSize size)
            {
                if (this.Clip == null)
                {
                    this.Visual = emptyVisual;
                    return base.ArrangeContent(size);
                }

                DoublePoint location = this.Clip.PaintingBounds.Location;

                this.Clip.PaintingBounds = new DoubleRect(location.X, location.Y,
                    FormulaUtil.PointsToPixels(size.Width, -1), FormulaUtil.PointsToPixels(size.Height, -1));
                this.Visual = this.Clip;

                return size;
            }
        }

        /// <summary>
        /// Draws a single line from one corner of its box to the other. A width within about 1 of
        /// the line width (from -0.01 to 2.01) collapses the line to x 0, and the same holds for
        /// height; otherwise both ends are extended by half a point. For example, 1x50 gives a
        /// vertical line from y -0.5 to 50.5, 100x1 gives a horizontal line, and a box thin on both
        /// axes draws nothing.
        /// </summary>
        protected class RectangleElement : LayoutElement
        {
            public Color2 Fill { get; set; }

            public bool IsFlipped { get; set; } = true;

            protected override DoubleSize ArrangeContent(DoubleSize size)
            {
                double x1 = 0d;
                double y1 = 0d;
                double x2 = size.Width;
                double y2 = size.Height;
                int lineWidth = 1;

                if (Math.Abs(x2 - lineWidth) <= 1.01)
                {
                    x2 = 0d;
                }
                else
                {
                    x1 -= 0.5;
                    x2 += 0.5;
                }

                if (Math.Abs(y2 - lineWidth) <= 1.01)
                {
                    y2 = 0d;
                }
                else
                {
                    y1 -= 0.5;
                    y2 += 0.5;
                }

                if (y2 == 0d && x2 == 0d)
                {
                    return base.ArrangeContent(size);
                }

                // Interlocked.Exchange is used as a swap here: y2 takes y1's value and y1 receives
                // the old y2, so the line runs across the other diagonal.
                if (!this.IsFlipped)
                {
                    y1 = Interlocked.Exchange(ref y2, y1);
                }

                this.Visual = new LineShape(FormulaUtil.PointsToPixels(x1, -1), FormulaUtil.PointsToPixels(y1, -1),
                    FormulaUtil.PointsToPixels(x2, -1), FormulaUtil.PointsToPixels(y2, -1), this.Fill);

                return new DoubleSize(size.Width, size.Height);
            }
        }

        /// <summary>
        /// Fills its box, outlines it with a 1-wide stroke, or both. When both are set, the fill
        /// comes first in a container so the stroke follows it. It measures only its margin and
        /// explicit sizes, so it needs Stretch placement or a set Width or Height to cover any
        /// area.
        /// </summary>
        protected class FillStrokeElement : LayoutElement
        {
            public Color2? FillBrush { get; set; }

            public Color2? StrokeBrush { get; set; }

            protected override DoubleSize ArrangeContent(DoubleSize size)
            {
                if (!this.FillBrush.HasValue && !this.StrokeBrush.HasValue)
                {
                    return base.ArrangeContent(size);
                }

                double width = size.Width;
                double height = size.Height;

                BackgroundFill fill = null;

                if (this.FillBrush.HasValue)
                {
                    fill = new BackgroundFill(
                        new DoubleRect(0d, 0d, FormulaUtil.PointsToPixels(width, -1),
                            FormulaUtil.PointsToPixels(height, -1)),
                        this.FillBrush.Value, null);
                }

                StrokeShape stroke = null;

                if (this.StrokeBrush.HasValue)
                {
                    stroke = new StrokeShape(
                        new DoubleRect(0d, 0d, FormulaUtil.PointsToPixels(width, -1),
                            FormulaUtil.PointsToPixels(height, -1)),
                        this.StrokeBrush.Value, 1d);
                }

                if (fill != null && stroke != null)
                {
                    var container = new DrawingContainer();
                    container.Elements.Add((DrawingElement) fill);
                    container.Elements.Add((DrawingElement) stroke);
                    this.Visual = container;
                }
                else if (fill != null)
                {
                    this.Visual = fill;
                }
                else if (stroke != null)
                {
                    this.Visual = stroke;
                }

                return new DoubleSize(width, height);
            }
        }

        /// <summary>
        /// Triangle whose width is twice its height, fitted into the offered size. For example,
        /// 20x15 gives 20x10, because 15 is at least half of 20, while 20x6 gives 12x6. When drawn,
        /// the corners sit one pixel inside the right and bottom edges.
        /// </summary>
        protected class TriangleElement : LayoutElement
        {
            public Color2 Fill { get; set; }

            public bool PointsDown { get; set; }

            protected override DoubleSize MeasureContent(DoubleSize availableSize)
            {
                double width;
                double height;

                if (availableSize.Height >= availableSize.Width / 2)
                {
                    width = availableSize.Width;
                    height = width / 2;
                }
                else
                {
                    height = availableSize.Height;
                    width = height * 2;
                }

                return new DoubleSize(width, height);
            }

            protected override DoubleSize ArrangeContent(DoubleSize size)
            {
                double right = FormulaUtil.PointsToPixels(size.Width, -1) - 1;
                double bottom = FormulaUtil.PointsToPixels(size.Height, -1) - 1;

                DoublePoint[] points;

                // With PointsDown the base runs along the bottom and the tip is at the top center;
                // otherwise the base is along the top and the tip at the bottom center.
                if (this.PointsDown)
                {
                    points = new[]
                    {
                        new DoublePoint(0, bottom), new DoublePoint(right, bottom), new DoublePoint(right / 2, 0)
                    };
                }
                else
                {
                    points = new[]
                    {
                        new DoublePoint(0, 0), new DoublePoint(right, 0), new DoublePoint(right / 2, bottom)
                    };
                }

                Visual = new ShapeGroupScaler(points, this.Fill);

                return size;
            }
        }

        /// <summary>
        /// Chevron in one of two fixed sizes: 11x9 when the offered space holds it, otherwise 7x6.
        /// The six points are built for Up, with the tip near y 1. Right and Down replace each Y by
        /// the pixel width minus Y, and Right and Left then swap X and Y, so Right is both mirrored
        /// and swapped.
        /// </summary>
        protected class ArrowHeadElement : LayoutElement
        {
            public Color2 Fill { get; set; }

            public ArrowHeadDirection Direction { get; set; } = ArrowHeadDirection.Up;

            protected override DoubleSize MeasureContent(DoubleSize availableSize)
            {
                if (availableSize.Width < 11 || availableSize.Height < 9)
                {
                    return new DoubleSize(7, 6);
                }

                return new DoubleSize(11, 9);
            }

            protected override DoubleSize ArrangeContent(DoubleSize size)
            {
                double right = FormulaUtil.PointsToPixels(size.Width, -1);
                double bottom = FormulaUtil.PointsToPixels(size.Height, -1);

                // Below the larger size the chevron's arms and inner notch use smaller offsets
                // (1.5 and 0.5 instead of 2 and 0).
                bool isThin = (size.Width < 11 || size.Height < 9);

                double off = isThin ? 0.5 : 0;
                double off2 = isThin ? 1.5 : 2;

                DoublePoint[] points =
                {
                    new DoublePoint(0, bottom),
                    new DoublePoint(0, bottom - off2),
                    new DoublePoint(right / 2, 1),
                    new DoublePoint(right, bottom - off2),
                    new DoublePoint(right, bottom),
                    new DoublePoint(right / 2, bottom / 2 + off),
                };

                if (this.Direction == ArrowHeadDirection.Right || this.Direction == ArrowHeadDirection.Down)
                {
                    for (var i = 0; i < points.Length; i++)
                    {
                        points[i].Y = right - points[i].Y;
                    }
                }

                if (this.Direction == ArrowHeadDirection.Right || this.Direction == ArrowHeadDirection.Left)
                {
                    for (var i = 0; i < points.Length; i++)
                    {
                        // Interlocked.Exchange is used as a swap: X takes the old Y and Y receives
                        // the old X.
                        points[i].Y = Interlocked.Exchange(ref points[i].X, points[i].Y);
                    }
                }

                Visual = new ShapeGroupScaler(points, this.Fill);

                return size;
            }
        }

        /// <summary>
        /// Desires all of the offered size and draws up to two ScaledShape items over its box, one
        /// for each brush that is set. The start shape is offset by -0.75 pixels on both axes, and
        /// the two shapes are created with different boolean flags.
        /// </summary>
        protected class StrokeCapElement : LayoutElement
        {
            public Color2? StartCapBrush { get; set; }

            public Color2? EndCapBrush { get; set; }

            protected override DoubleSize MeasureContent(DoubleSize availableSize)
            {
                return availableSize;
            }

            protected override DoubleSize ArrangeContent(DoubleSize size)
            {
                if (!this.StartCapBrush.HasValue && !this.EndCapBrush.HasValue)
                {
                    return base.ArrangeContent(size);
                }

                double width = size.Width;
                double height = size.Height;

                ScaledShape startCap = null;

                if (this.StartCapBrush.HasValue)
                {
                    startCap = new ScaledShape(
                        new DoubleRect(-0.75, -0.75, FormulaUtil.PointsToPixels(width, -1),
                            FormulaUtil.PointsToPixels(height, -1)),
                        1d, this.StartCapBrush.Value, true);
                }

                ScaledShape endCap = null;

                if (this.EndCapBrush.HasValue)
                {
                    endCap = new ScaledShape(
                        new DoubleRect(0d, 0d, FormulaUtil.PointsToPixels(width, -1),
                            FormulaUtil.PointsToPixels(height, -1)),
                        1d, this.EndCapBrush.Value, false);
                }

                if (startCap != null && endCap != null)
                {
                    var container = new DrawingContainer();
                    container.Elements.Add((DrawingElement) startCap);
                    container.Elements.Add((DrawingElement) endCap);
                    this.Visual = container;
                }
                else if (startCap != null)
                {
                    this.Visual = startCap;
                }
                else if (endCap != null)
                {
                    this.Visual = endCap;
                }

                return new DoubleSize(width, height);
            }
        }

        protected class PolylineElement : LayoutElement
        {
            public Color2? StartBrush { get; set; }

            public Color2? EndBrush { get; set; }

            public DoublePoint[] Points { get; set; }

            /// <summary>
            /// The desired size comes from the largest point coordinates plus 1, using the point
            /// values as they are. For example, points up to (20, 8) give 21x9. With no brush or no
            /// points it desires nothing.
            /// </summary>
            protected override DoubleSize MeasureContent(DoubleSize availableSize)
            {
                if (!this.StartBrush.HasValue && !this.EndBrush.HasValue || this.Points == null)
                {
                    return base.MeasureContent(availableSize);
                }

                var maxx = 0d;
                var maxy = 0d;

                foreach (var p in this.Points)
                {
                    maxx = Math.Max(maxx, p.X);
                    maxy = Math.Max(maxy, p.Y);
                }

                return new DoubleSize(maxx + 1, maxy + 1);
            }

            /// <summary>
            /// The start brush draws through a ShapeGroupScaler and the end brush through a
            /// ShapeSetScaler on the same points. When both are set they share one container, with
            /// the start shape first.
            /// </summary>
            protected override DoubleSize ArrangeContent(DoubleSize size)
            {
                if (!this.StartBrush.HasValue && !this.EndBrush.HasValue || this.Points == null)
                {
                    return base.ArrangeContent(size);
                }

                ShapeGroupScaler start = null;

                if (this.StartBrush.HasValue)
                {
                    start = new ShapeGroupScaler(this.Points, this.StartBrush.Value);
                }

                ShapeSetScaler end = null;

                if (this.EndBrush.HasValue)
                {
                    end = new ShapeSetScaler(this.Points, this.EndBrush.Value);
                }

                if (start != null && end != null)
                {
                    var container = new DrawingContainer();
                    container.Elements.Add((DrawingElement) start);
                    container.Elements.Add((DrawingElement) end);
                    this.Visual = container;
                }
                else if (start != null)
                {
                    this.Visual = start;
                }
                else if (end != null)
                {
                    this.Visual = end;
                }

                return size;
            }
        }

        protected enum ArrowHeadDirection
        {
            Left,

            Up,

            Right,

            Down,
        }

        protected enum GridUnitType
        {
            Auto,

            Pixel,

            Star,
        }

        /// <summary>
        /// Stretch is the first value, so it is the default for an unset field of this type.
        /// </summary>
        protected enum HorizontalAlignment
        {
            Stretch,

            Left,

            Center,

            Right,
        }

        /// <summary>
        /// Vertical is the first value, so the orientation fields in ArrowScrollBar and SliderTrack
        /// start out Vertical.
        /// </summary>
        protected enum Orientation
        {
            Vertical,

            Horizontal,
        }

        protected enum TextWrapping
        {
            NoWrap,

            Wrap
        }

        protected enum VerticalAlignment
        {
            Stretch,

            Top,

            Center,

            Bottom,
        }

        protected enum Visibility
        {
            Visible,

            Collapsed,
        }

        /// <summary>
        /// Called by ItemsPanel's view once per item on every enumeration of its children.
        /// </summary>
        protected interface IItemFactory<TItem, TElement>
        {
            TElement CreateElement(TItem item);
        }
    }
}
