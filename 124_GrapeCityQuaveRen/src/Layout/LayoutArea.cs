/*
 * Base for a positioned layout node that also serves as a cell and as a fragment. New picks an
 * interactive or a plain implementation depending on whether the content owner is interactive.
 * Each implementation keeps its own child collection, which starts empty and is replaced wholesale
 * by SetChildren. Bounds carry position and size, while the arrangement and one more byte live in
 * a compact two-byte struct shared with subclasses. An area counts as visible unless its report
 * item is hidden and no collapsible child is visible.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Layout;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Layout
{
    internal abstract class LayoutArea : ILayoutAreaCollapsible, ILayoutAreaInternal, ICell, IFragment
    {
        protected LayoutAreaData _rawData;

        public abstract IContentRange ContentRange { get; set; }
        public abstract IReadOnlyList<ILayoutArea> Children { get; }
        internal abstract void SetChildren<T>(IEnumerable<T> kids) where T : ILayoutArea;

        public static LayoutArea New(Rect<int> bounds, IContentRange content, ILayoutArea parent, Arrangement2 arrangement)
        {
            // A null content range always yields the non-interactive form.
            return content != null && ReportItemExtensions.IsInteractive(content.Owner) ? 
                (LayoutArea) new InteractiveImpl(bounds, parent, arrangement) {ContentRange = content} : 
                new NonInteractiveImpl(bounds, parent, arrangement) {ContentRange = content};
        }

        protected LayoutArea(Rect<int> bounds, ILayoutArea parent, Arrangement2 arrangement)
        {
            Arrangement = arrangement;
            Bounds = bounds;
            Parent = parent;
        }

        /// <summary>
        /// As a cell, the area is its own content and always spans one row and one column.
        /// </summary>
        ILayoutArea ICell.Content { get { return this; } }
        int ICell.RowSpan { get { return 1; } }
        int ICell.ColSpan { get { return 1; } }

        /// <summary>
        /// As a fragment, the size comes from Bounds and the item is the owning report item.
        /// </summary>
        object IFragment.Item { get { return this.ReportItem; } }
        int IFragment.Width { get { return Bounds.Width; } }
        int IFragment.Height { get { return Bounds.Height; } }
        Size<int> IFragment.Size { get { return Bounds.Size; } }

        /// <summary>
        /// Stored in the first byte of the raw data, so arrangement values must fit in a byte.
        /// </summary>
        public Arrangement2 Arrangement { get { return (Arrangement2)_rawData.Data0; } set { _rawData.Data0 = (byte)value; } }
        public Rect<int> Bounds { get; private set; }
        public float Left { get { return Bounds.Left; } }
        public float Top { get { return Bounds.Top; } }
        public float Width { get { return Bounds.Width; } }
        public float Height { get { return Bounds.Height; } }
        /// <summary>
        /// Setting Location or Size rebuilds Bounds and keeps the other half unchanged.
        /// </summary>
        public Point<int> Location { get { return Bounds.Location; } set { Bounds = new Rect<int>(value, Bounds.Size); } }
        public Size<int> Size { get { return Bounds.Size; } set { Bounds = new Rect<int>(Bounds.Location, value); } }
        public string Name => ReportItem?.Name ?? "";
        public IReportItem ReportItem { get { return ContentRange?.Owner; } }
        public ILayoutArea Parent { get; set; }
        /// <summary>
        /// Walks up the parent chain, so an area with no parent and no override has no page.
        /// </summary>
        public virtual ILayoutPage Page { get { return Parent?.Page; } }

        /// <summary>
        /// Each of these tests requires all bits of its flag to be set, not just some of them.
        /// </summary>
        public bool IsFirstHorizontally { get { return (Arrangement & Arrangement2.HFirst) == Arrangement2.HFirst; } }
        public bool IsLastHorizontally { get { return (Arrangement & Arrangement2.HLast) == Arrangement2.HLast; } }
        public bool IsFirstVertically { get { return (Arrangement & Arrangement2.VFirst) == Arrangement2.VFirst; } }
        public bool IsLastVertically { get { return (Arrangement & Arrangement2.VLast) == Arrangement2.VLast; } }

        public virtual bool IsInteractive { get { return false; } }
        public virtual IList<InteractiveArea> InteractivityAreas { get { return null; } }

        /// <summary>
        /// Recursive through HasVisibleChild: a hidden item still counts as visible when any
        /// collapsible child reports visible, and an area without a report item is always visible.
        /// </summary>
        public bool Visible { get { return ReportItem == null || !ReportItem.Hidden || HasVisibleChild(this); } }

        private static bool HasVisibleChild(ILayoutArea area)
        {
            // Children that are not ILayoutAreaCollapsible are ignored.
            return area.Children != null && area.Children.OfType<ILayoutAreaCollapsible>().Any(child => child.Visible);
        }

        private class NonInteractiveImpl : LayoutArea
        {
            private IItemCollection<ILayoutArea> _children;
            public NonInteractiveImpl(Rect<int> bounds, ILayoutArea parent, Arrangement2 arrangement) : base(bounds, parent, arrangement)
            {
                _children = ItemCollectionExtensions.Empty<ILayoutArea>();
            }

            public override IContentRange ContentRange { get; set; }

            public override IReadOnlyList<ILayoutArea> Children => _children;
            internal override void SetChildren<T>(IEnumerable<T> kids) => _children = kids.Cast<ILayoutArea>().ToItemCollection();
        }

        private class InteractiveImpl : LayoutArea
        {
            private IItemCollection<ILayoutArea> _children;
            public InteractiveImpl(Rect<int> bounds, ILayoutArea parent, Arrangement2 arrangement) : base(bounds, parent, arrangement)
            {
                _children = ItemCollectionExtensions.Empty<ILayoutArea>();
            }

            public override IContentRange ContentRange { get; set; }
            public override bool IsInteractive => true;
            /// <summary>
            /// The list is created on first read, so it exists only once something asks for it.
            /// </summary>
            public override IList<InteractiveArea> InteractivityAreas => _interactivityAreas ?? (_interactivityAreas = new List<InteractiveArea>());
            private IList<InteractiveArea> _interactivityAreas;

            public override IReadOnlyList<ILayoutArea> Children => _children;
            internal override void SetChildren<T>(IEnumerable<T> kids) => _children = kids.Cast<ILayoutArea>().ToItemCollection();
        }

        /// <summary>
        /// Explicit layout packs the two bytes at offsets 0 and 1. Data0 holds the arrangement, and
        /// subclasses may use Data1, as TextFragment does for its single-line flag.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        protected struct LayoutAreaData
        {
            [FieldOffset(0)]
            public byte Data0;

            [FieldOffset(1)]
            public byte Data1;
        }
    }
}
