/*
 * Builds a canvas from one or more report items, wrapping each as a line or shape layout item
 * whose position is stored relative to the canvas origin. The canvas takes its Left and Top from
 * the items' smallest offsets and its size from their farthest edges, then raises a defined size
 * below 1pt to 1pt. Undefined canvas sizes, and undefined shape sizes, are resolved from the
 * parent chain each time they are read. Shapes are widened by half of each side border, and their
 * relative left and width remove that margin again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
    internal sealed class ReportCanvas : LayoutItem2
    {
        /// <summary>
        /// The smallest width or height a defined canvas size can have after construction.
        /// </summary>
        private static readonly Length MinItemSize = new Length("1pt");

        private readonly List<LayoutItem> itemsField = new List<LayoutItem>();

        private Length widthField;
        private Length heightField;
        private Length leftField;
        private Length topField;
        private LayoutItem2 owner;

        public ReportCanvas(IReportItem item)
        {
            // With a single item, the item's position and size become the canvas's own, and the
            // item is then placed at the canvas origin.
            var container = CreateContainer(item, this);
            Left = container.Left;
            Top = container.Top;

            widthField = container.Width;
            heightField = container.Height;

            container.Left = Length.Zero;
            container.Top = Length.Zero;
            itemsField.Add(container);

            ValidateSize();
        }

        public ReportCanvas(IEnumerable<IReportItem> items)
        {
            // Min and Max throw on an empty sequence, so at least one item is required.
            itemsField.AddRange(items.Select(i => CreateContainer(i, this)));

            // The canvas takes the items' bounding box. For example, items at Left 1in width 2in
            // and Left 2in width 2in give canvas Left 1in and width 3in.
            Left = itemsField.Min(i => i.Left);
            Top = itemsField.Min(i => i.Top);

            widthField = itemsField.Max(i => i.Left + i.Width) - Left;
            heightField = itemsField.Max(i => i.Top + i.Height) - Top;

            // Moves each item into canvas coordinates, so the leftmost and topmost edges sit at
            // zero.
            foreach (var container in itemsField)
            {
                container.Left = container.Left - Left;
                container.Top = container.Top - Top;
            }

            ValidateSize();
        }

        private void ValidateSize()
        {
            if (!widthField.IsUndefined && widthField < MinItemSize)
            {
                widthField = MinItemSize;
            }
            // During construction Parent is still unset, so Height here returns heightField.
            if (!Height.IsUndefined && Height < MinItemSize)
            {
                heightField = MinItemSize;
            }
        }

        public Length Left
        {
            get => leftField;
            set => leftField = value;
        }

        public Length Top
        {
            get => topField;
            set => topField = value;
        }

        public Length Width
        {
            get
            {
                // An undefined width is inherited from the parent when one is set; otherwise the
                // undefined value is returned.
                if (widthField.IsUndefined && Parent != null)
                {
                    return Parent.Width;
                }

                return widthField;
            }
        }

        public Length Height
        {
            get
            {
                if (heightField.IsUndefined && Parent != null)
                {
                    return Parent.Height;
                }

                return heightField;
            }
        }

        public LayoutItem2 Parent
        {
            get => owner;
            set => owner = value;
        }

        /// <summary>
        /// A read-only view over the item list; callers cannot add or remove items through it.
        /// </summary>
        public ReadOnlyCollection<LayoutItem> Items => itemsField.AsReadOnly();

        private static LayoutItem CreateContainer(IReportItem i, ReportCanvas canvas)
        {
            // ILine items become LineItem; every other report item becomes ShapeItem.
            if (i is ILine line)
            {
                return new LineItem(line, canvas);
            }
            return new ShapeItem(i, canvas);
        }

        private sealed class LineItem : LayoutItem
        {
            public LineItem(ILine line, ReportCanvas canvas) : base(line, canvas)
            {
                // Replaces an undefined width or height copied by the base constructor with zero,
                // so the canvas bounding-box arithmetic has a concrete size.
                if (ReportItem.Width.IsUndefined)
                {
                    itemWidth = Length.Zero;
                }

                if (ReportItem.Height.IsUndefined)
                {
                    itemHeight = Length.Zero;
                }
            }
        }

        private sealed class ShapeItem : LayoutItem
        {
            private readonly Length leftMargin;
            private readonly Length rightMargin;

            public ShapeItem(IReportItem item, ReportCanvas canvas) : base(item, canvas)
            {
                // Half of the left border extends the shape leftwards: a 2pt left border moves
                // Left 1pt to the left. When Left is undefined, leftMargin keeps its default
                // value.
                if (!Left.IsUndefined)
                {
                    leftMargin = Length.FromTwips(StyleExtensions2.GetActualLeftBorderWidth(item.Style).ToTwips() / 2f, Length.Unit.Point);
                    Left -= leftMargin;
                }

                if (!Width.IsUndefined)
                {
                    // The width grows by both half-border margins. For example, width 100pt with a
                    // 2pt left border and a 4pt right border becomes 103pt.
                    rightMargin = Length.FromTwips(StyleExtensions2.GetActualRightBorderWidth(item.Style).ToTwips() / 2f, Length.Unit.Point);
                    itemWidth = Width + leftMargin + rightMargin;
                }
            }

            public override Length Width
            {
                get
                {
                    // An undefined shape width fills the parent width remaining after Left. If
                    // Left or the parent width is undefined, it takes the whole parent width.
                    if (ReportItem?.Width.IsUndefined == true && Parent != null)
                    {
                        if (Parent.Width.IsUndefined || Left.IsUndefined)
                        {
                            return Parent.Width;
                        }
                        return Parent.Width - Left;
                    }

                    return itemWidth;
                }
            }

            public override Length Height
            {
                get
                {
                    // An undefined height follows the same rule as Width, using Top and the parent
                    // height.
                    if (ReportItem.Height.IsUndefined && Parent != null)
                    {
                        if (Parent.Height.IsUndefined || Top.IsUndefined)
                        {
                            return Parent.Height;
                        }
                        return Parent.Height - Top;
                    }

                    return itemHeight;
                }
            }

            /// <summary>
            /// Adds leftMargin back, so the relative position refers to the shape's own edge rather
            /// than the border-extended one.
            /// </summary>
            public override int RelativeLeft => (int)(((Left + leftMargin).ToTwips() * Permiles) / Parent.Width.ToTwips());
            /// <summary>
            /// Removes both margins, so the relative width covers the item's own width: 103pt minus
            /// 1pt and 2pt gives 100pt.
            /// </summary>
            public override int RelativeWidth => (int)(((Width - rightMargin - leftMargin).ToTwips() * Permiles) / Parent.Width.ToTwips());
        }
    }
}
