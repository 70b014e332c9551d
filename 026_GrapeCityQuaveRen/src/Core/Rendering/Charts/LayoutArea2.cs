/*
 * Represents a rectangular area of a laid-out page that ties integer bounds to the report item
 * owning its content, links to a parent area and holds child areas. The static New factory picks
 * one of two nested subclasses: an interactive one when the content owner is reported interactive,
 * a plain container otherwise. Arrangement flags packed into a byte tell whether the area is first
 * or last along each axis. Visibility of a hidden item falls back to whether any child is visible.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Rendering.Components;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal abstract class LayoutArea2 : ILayoutAreaCollapsible, ILayoutArea, InteractiveLayoutArea, ISpannedCell, LayoutItem
    {
        /// <summary>
        /// Two bytes at fixed offsets; Data0 holds the Arrangement value, so only Arrangement2
        /// values that fit in a byte survive the round trip.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        protected struct LayoutFlags
        {
            [FieldOffset(0)] public byte Data0;

            [FieldOffset(1)] public byte Data1;
        }

        protected LayoutArea2.LayoutFlags layoutFlags;
        private Rect<int> bounds;
        private ILayoutArea parent;

        public abstract IContentRange ContentRange { get; set; }

        /// <summary>
        /// Null content, or content whose owner is not interactive, yields a ContainerArea; only
        /// non-null content with an interactive owner yields an InteractiveLayoutArea. ContentRange
        /// is set after construction through the abstract setter.
        /// </summary>
        public static LayoutArea2 New(Rect<int> bounds, IContentRange content, ILayoutArea parent,
            Arrangement2 arrangement)
        {
            var range = content;
            if (range != null)
            {
                if (ReportItemExtensions3.IsInteractive(content.Owner))
                    return new InteractiveLayoutArea(bounds, parent, arrangement) {ContentRange = content};
            }

            return new ContainerArea(bounds, parent, arrangement) {ContentRange = content};
        }

        protected LayoutArea2(Rect<int> bounds, ILayoutArea parent, Arrangement2 arrangement)
        {
            Arrangement = arrangement;
            Bounds = bounds;
            Parent = parent;
        }

        /// <summary>
        /// As a spanned cell the area always covers one row and one column and is its own content.
        /// </summary>
        ILayoutArea ISpannedCell.Content => this;

        int ISpannedCell.RowSpan => 1;

        int ISpannedCell.ColSpan => 1;

        /// <summary>
        /// The layout item wraps the owning report item and takes its size from Bounds.
        /// </summary>
        object LayoutItem.Item => ReportItem;

        int LayoutItem.Width => Bounds.Width;

        int LayoutItem.Height => Bounds.Height;

        Size<int> LayoutItem.Size => Bounds.Size;

        /// <summary>
        /// Stored as a cast byte in layoutFlags rather than its own field.
        /// </summary>
        public Arrangement2 Arrangement
        {
            get => (Arrangement2) layoutFlags.Data0;
            set => layoutFlags.Data0 = (byte) value;
        }

        public Rect<int> Bounds
        {
            get => bounds;
            private set => bounds = value;
        }

        /// <summary>
        /// Integer bounds are widened to float for these read-only edges.
        /// </summary>
        public float Left => Bounds.Left;

        public float Top => Bounds.Top;

        public float Width => Bounds.Width;

        public float Height => Bounds.Height;

        /// <summary>
        /// Setting Location or Size builds a new Rect that keeps the other half of the current
        /// bounds.
        /// </summary>
        public Point<int> Location
        {
            get => Bounds.Location;
            set => Bounds = new Rect<int>(value, Bounds.Size);
        }

        public Size<int> Size
        {
            get => Bounds.Size;
            set => Bounds = new Rect<int>(Bounds.Location, value);
        }

        /// <summary>
        /// Yields an empty string, never null, when there is no report item or it has no name.
        /// </summary>
        public string Name
        {
            get
            {
                IReportItem item = ReportItem;
                var name = item?.Name;
                if (name == null)
                    name = "";

                return name;
            }
        }

        /// <summary>
        /// Null whenever ContentRange is null.
        /// </summary>
        public IReportItem ReportItem => ContentRange?.Owner;

        public ILayoutArea Parent
        {
            get => parent;
            set => parent = value;
        }

        /// <summary>
        /// Walks up the parent chain; a root area without an override returns null.
        /// </summary>
        public virtual ILayoutPage Page => Parent?.Page;

        /// <summary>
        /// Each of these four checks needs every bit of its flag to be set in Arrangement.
        /// </summary>
        public bool IsFirstHorizontally
        {
            get => (Arrangement & Arrangement2.HFirst) == Arrangement2.HFirst;
        }

        public bool IsLastHorizontally
        {
            get => (Arrangement & Arrangement2.HLast) == Arrangement2.HLast;
        }

        public bool IsFirstVertically
        {
            get => (Arrangement & Arrangement2.VFirst) == Arrangement2.VFirst;
        }

        public bool IsLastVertically
        {
            get => (Arrangement & Arrangement2.VLast) == Arrangement2.VLast;
        }

        public virtual bool IsInteractive => false;

        public virtual IList<InteractiveArea> InteractivityAreas => null;

        public abstract IReadOnlyList<ILayoutArea> Children { get; }

        /// <summary>
        /// An area with no report item, or a shown one, is visible; a hidden item stays visible
        /// only if some child is.
        /// </summary>
        public bool Visible
        {
            get
            {
                var item = ReportItem;
                if (item != null && item.Hidden)
                    return AnyChildVisible(this);

                return true;
            }
        }

        /// <summary>
        /// Only children implementing ILayoutAreaCollapsible count, and a null child list gives
        /// false; for LayoutArea2 children the check recurses through their own Visible.
        /// </summary>
        private static bool AnyChildVisible(ILayoutArea area)
        {
            return area.Children?.OfType<ILayoutAreaCollapsible>().Any(child => child.Visible) == true;
        }

        internal abstract void SetChildren<T0>(IEnumerable<T0> kids)
            where T0 : ILayoutArea;

        /// <summary>
        /// Plain area that keeps its content range and children and reports no interactivity.
        /// </summary>
        private class ContainerArea : LayoutArea2
        {
            private IItemCollection<ILayoutArea> children;
            private IContentRange contentRange;

            public ContainerArea(Rect<int> bounds, ILayoutArea parent, Arrangement2 arrangement) : base(bounds, parent,
                arrangement)
            {
                // Starts with an empty collection so Children is never null before SetChildren
                // runs.
                children = ItemCollectionExtensions.Empty<ILayoutArea>();
            }

            public override IContentRange ContentRange
            {
                get => contentRange;
                set => contentRange = value;
            }

            public override IReadOnlyList<ILayoutArea> Children => children;

            /// <summary>
            /// Replaces the whole child collection with a new one built from the casted sequence;
            /// it does not append.
            /// </summary>
            internal override void SetChildren<T0>(IEnumerable<T0> kids)
            {
                children = ItemCollectionExtensions.ToItemCollection(kids.Cast<ILayoutArea>());
            }
        }

        /// <summary>
        /// Area for interactive content; differs from ContainerArea by reporting IsInteractive and
        /// exposing a list of interactive regions.
        /// </summary>
        private class InteractiveLayoutArea : LayoutArea2
        {
            private IItemCollection<ILayoutArea> children;
            private IList<InteractiveArea> interactivityAreas;
            private IContentRange contentRange;

            public InteractiveLayoutArea(Rect<int> bounds, ILayoutArea parent, Arrangement2 arrangement) : base(bounds, parent,
                arrangement)
            {
                children = ItemCollectionExtensions.Empty<ILayoutArea>();
            }

            public override IContentRange ContentRange
            {
                get => contentRange;
                set => contentRange = value;
            }

            public override bool IsInteractive => true;

            /// <summary>
            /// Created on first read and cached, so every later read returns the same list and
            /// callers can add regions to it.
            /// </summary>
            public override IList<InteractiveArea> InteractivityAreas
            {
                get
                {
                    var areas = interactivityAreas;
                    if (areas == null)
                    {
                        areas = new List<InteractiveArea>();
                        interactivityAreas = areas;
                    }

                    return areas;
                }
            }

            public override IReadOnlyList<ILayoutArea> Children => children;

            internal override void SetChildren<T0>(IEnumerable<T0> kids)
            {
                children = ItemCollectionExtensions.ToItemCollection(kids.Cast<ILayoutArea>());
            }
        }
    }
}
