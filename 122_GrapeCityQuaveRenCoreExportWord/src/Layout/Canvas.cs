/*
 * Wraps report items in one absolutely positioned box. Each constructor turns the items into
 * CanvasItem children, takes their bounding box as the canvas position and size, then shifts every
 * child so its Left and Top are offsets from the canvas origin. Lines get fixed boxes. Other items
 * are widened by half their borders and can stretch into the parent's space. An undefined canvas
 * size falls back to the Parent's size, and a defined side under 1pt is raised to 1pt.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Export.Word.Extensions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout
{
    internal sealed class Canvas : ILayoutItem
    {
        private Length _width;
        private Length _height;
        private readonly List<CanvasItem> _items = new List<CanvasItem>();
        private static readonly Length MinItemSize = new Length("1pt");

        public Canvas(IReportItem item)
        {
            var canvasItem = CreateCanvasItem(item, this);

            Left = canvasItem.Left;
            Top = canvasItem.Top;
            _width = canvasItem.Width;
            _height = canvasItem.Height;

            // The canvas has taken over the child's absolute position, so the child now sits at
            // the canvas origin.
            canvasItem.Left = Length.Zero;
            canvasItem.Top = Length.Zero;

            _items.Add(canvasItem);

            PatchSize();
        }

        public Canvas(IEnumerable<IReportItem> items)
        {
            _items.AddRange(items.Select(x => CreateCanvasItem(x, this)));

            // Bounding box: items at Left 1in Width 2in and at Left 2in Width 3in give Left 1in
            // and a width of 5in minus 1in, which is 4in.
            Left = _items.Min(x => x.Left);
            Top = _items.Min(x => x.Top);
            _width = _items.Max(x => x.Left + x.Width) - Left;
            _height = _items.Max(x => x.Top + x.Height) - Top;

            foreach (var item in _items)
            {
                // Rebases each child onto the canvas origin; in that example the children move to
                // 0in and 1in.
                item.Left -= Left;
                item.Top -= Top;
            }

            PatchSize();
        }

        private void PatchSize()
        {
            if (!_width.IsUndefined && _width < MinItemSize)
                _width = MinItemSize;
            if (!Height.IsUndefined && Height < MinItemSize)
                _height = MinItemSize;
        }

        public Length Left { get; set; }

        public Length Top { get; set; }

        public Length Width
        {
            get
            {
                if (_width.IsUndefined && Parent != null)
                {
                    return Parent.Width;
                }

                return _width;
            }
        }

        public Length Height
        {
            get
            {
                if (_height.IsUndefined && Parent != null)
                {
                    return Parent.Height;
                }

                return _height;
            }
        }

        public ILayoutItem Parent { get; set; }

        public ReadOnlyCollection<CanvasItem> Items => _items.AsReadOnly();

        private static CanvasItem CreateCanvasItem(IReportItem item, Canvas canvas)
        {
            return item is ILine ? (CanvasItem) new LineCanvasItem(item as ILine, canvas) : new StretchableCanvasItem(item, canvas);
        }

        private sealed class LineCanvasItem : CanvasItem
        {
            public LineCanvasItem(ILine line, Canvas canvas) : base(line, canvas)
            {
                // An undefined line dimension becomes zero instead of stretching into the parent
                // like other items.
                if (line.Width.IsUndefined)
                {
                    _width = Length.Zero;
                }

                if (line.Height.IsUndefined)
                {
                    _height = Length.Zero;
                }
            }
        }

        private sealed class StretchableCanvasItem : CanvasItem
        {
            private readonly Length _leftBorderWidth;
            private readonly Length _rightBorderWidth;

            public StretchableCanvasItem(IReportItem item, Canvas canvas) : base(item, canvas)
            {
                if (!Left.IsUndefined)
                {
                    // Half of a border lies outside the item box, so an item at Left 10pt with a
                    // 2pt left border starts at 9pt.
                    _leftBorderWidth = Length.FromTwips(item.Style.GetActualLeftBorderWidth().ToTwips() / 2, Length.Unit.Point);
                    Left -= _leftBorderWidth;
                }

                if (!Width.IsUndefined)
                {
                    _rightBorderWidth = Length.FromTwips(item.Style.GetActualRightBorderWidth().ToTwips() / 2, Length.Unit.Point);
                    // An item of Width 100pt with a 2pt left border and a 4pt right border grows
                    // to 103pt.
                    _width = Width + _leftBorderWidth + _rightBorderWidth;
                }
            }

            public override Length Width
            {
                get
                {
                    // Without its own width, the item stretches from its Left to the parent's
                    // right edge, or takes the whole parent width when either value is undefined.
                    if (ReportItem != null && ReportItem.Width.IsUndefined && Parent != null)
                    {
                        return Parent.Width.IsUndefined || Left.IsUndefined ? Parent.Width : Parent.Width - Left;
                    }
                    return _width;
                }
            }

            public override Length Height
            {
                get
                {
                    if (ReportItem.Height.IsUndefined && Parent != null)
                    {
                        return Parent.Height.IsUndefined || Top.IsUndefined ? Parent.Height : Parent.Height - Top;
                    }

                    return _height;
                }
            }

            /// <summary>
            /// Adds the left border half back so the position is the item's own. For example, 9pt
            /// plus 1pt is 200 twips, which in a 4000-twip parent gives 50 permiles.
            /// </summary>
            public override int RelativeLeft => (int) ((Left + _leftBorderWidth).ToTwips() * Permiles / Parent.Width.ToTwips());

            /// <summary>
            /// Removes both border halves so the result reflects the declared width.
            /// </summary>
            public override int RelativeWidth => (int) ((Width - _rightBorderWidth - _leftBorderWidth).ToTwips() * Permiles / Parent.Width.ToTwips());
        }
    }
}
