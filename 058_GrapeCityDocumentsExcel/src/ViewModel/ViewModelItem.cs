/*
 * Models a tree of positioned visual items that render into DrawingElement trees. Each item keeps
 * its position in its parent's coordinates and its size, plus two dirty flags. InvalidateLayout
 * and InvalidateChildren raise those flags and mark every ancestor's children dirty, so Refresh
 * from the root reaches whatever changed. CreateElement refreshes first, then builds a container
 * of cloned content and child elements shifted by each child's X and Y. Hit testing and region
 * invalidation walk the same tree, converting coordinates into each child's local space.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal abstract class ViewModelItem
    {
        public bool HitTestEnabled { get => hitTestEnabled; set => hitTestEnabled = value; }
        /// <summary>
        /// A change in visibility marks the parent's children dirty, because BuildElement and
        /// HitTest skip hidden children.
        /// </summary>
        public bool Visible2
        {
            get => visible;
            set
            {
                if (visible != value)
                {
                    visible = value;
                    Parent?.InvalidateChildren();
                }
            }
        }
        /// <summary>
        /// Setting Bounds always runs OnBoundsChanged, even when the values do not change.
        /// </summary>
        public DoubleRect Bounds { get => new DoubleRect(x, y, width, height); set { x = value.X; y = value.Y; width = value.Width; height = value.Height; OnBoundsChanged(); } }
        public DoubleRect LocalBounds => new DoubleRect(0, 0, Width, Height);
        public bool IsGroup { get => isGroup; set => isGroup = value; }
        protected DrawingElement Content { get => content; set => content = value; }
        private ViewModelItem parent;
        private ChildItemList children;
        private double x;
        private double y;
        private double width;
        private double height;

        public ViewModelItem Parent => parent;
        /// <summary>
        /// The child list is created on first access. Internal code reads the children field
        /// directly to avoid allocating an empty list.
        /// </summary>
        public ChildItemList Children { get { if (children == null) children = new ChildItemList(this); return children; } }
        /// <summary>
        /// Setting X or Y only stores the value; no invalidation runs, unlike Width, Height, Size
        /// and Bounds.
        /// </summary>
        public double X { get => x; set { if (x != value) x = value; } }
        public double Y { get => y; set { if (y != value) y = value; } }
        public double Width { get => width; set { if (width != value) { width = value; OnBoundsChanged(); } } }
        public double Height { get => height; set { if (height != value) { height = value; OnBoundsChanged(); } } }
        public DoubleSize Size { get => new DoubleSize(width, height); set { width = value.Width; height = value.Height; OnBoundsChanged(); } }
        /// <summary>
        /// Both flags start true, so the first Refresh runs OnUpdateLayout and refreshes all
        /// children.
        /// </summary>
        protected bool LayoutDirty = true;
        protected bool ChildrenDirty = true;
        private bool visible = true;
        private bool hitTestEnabled = true;
        private bool isGroup;
        private DrawingElement content;
        public DrawingElement CreateElement()
        {
            Refresh();

            return BuildElement();
        }

        /// <summary>
        /// Content is cloned so the returned tree never shares it. Visible children are rendered
        /// and shifted by their X and Y. A lone element is returned unwrapped unless IsGroup is
        /// set, a group is clipped to 0,0,Width,Height, and nothing to draw gives null.
        /// </summary>
        protected virtual DrawingElement BuildElement()
        {
            var result = new DrawingContainer();

            if (Content != null)
                result.Elements.Add(Content.Clone());

            if (children != null)
            {
                foreach (var item in Children)
                {
                    if (item.Visible2)
                    {
                        var itemResult = item.CreateElement();
                        if (itemResult != null)
                        {
                            itemResult.Translate(item.X, item.Y);
                            result.Elements.Add(itemResult);
                        }
                    }
                }
            }

            if (result.Elements.Count > 0)
            {
                if (result.Elements.Count == 1 && !IsGroup)
                {
                    var item = result.Elements[0];
                    result.Elements.RemoveAt(0);
                    return item;
                }
                else
                {
                    if (IsGroup) result.Clip = new DoubleRect(0.0, 0.0, Width, Height);
                    return result;
                }
            }

            return null;
        }

        protected virtual void OnLayoutInvalidated()
        {
        }

        protected virtual void OnChildrenInvalidated()
        {
        }

        public void InvalidateLayout()
        {
            LayoutDirty = true;
            Parent?.InvalidateChildren();
            OnLayoutInvalidated();
        }

        /// <summary>
        /// Dirtiness propagates up to the root, so a Refresh started at the top descends to this
        /// item.
        /// </summary>
        public void InvalidateChildren()
        {
            ChildrenDirty = true;
            Parent?.InvalidateChildren();
            OnChildrenInvalidated();
        }

        public void Refresh()
        {
            if (LayoutDirty || ChildrenDirty)
            {
                if (LayoutDirty)
                {
                    OnUpdateLayout();
                    LayoutDirty = false;
                }

                if (ChildrenDirty)
                {
                    // Every child is refreshed, hidden ones included; each child returns at once
                    // if neither of its flags is set.
                    foreach (var item in Children)
                        item.Refresh();
                    ChildrenDirty = false;
                }
            }
        }

        protected virtual void OnUpdateLayout()
        {
        }

        /// <summary>
        /// The region is in this item's coordinates. For each overlapping child, the overlap is
        /// shifted into the child's space. Example: a child at (10, 10) sized 20x20 and region (0,
        /// 0, 15, 15) overlap at (10, 10, 5, 5), which becomes (0, 0, 5, 5) for the child.
        /// </summary>
        public void InvalidateRegion(DoubleRect region)
        {
            LayoutDirty = true;
            Parent?.InvalidateChildren();
            foreach (var item in Children)
            {
                if (item.Bounds.OverlapsStrictly(region))
                {
                    var itemRegion = item.Bounds.Intersect(region);
                    itemRegion.Offset(-item.X, -item.Y);
                    item.InvalidateRegion(itemRegion);
                }
            }

            OnLayoutInvalidated();
        }

        protected virtual void OnBoundsChanged()
        {
            InvalidateLayout();
        }

        /// <summary>
        /// Only proper ancestors are checked, so an item is not its own ancestor.
        /// </summary>
        public bool HasAncestor(ViewModelItem ancestor)
        {
            for (var node = Parent; node != null; node = node.Parent)
            {
                if (node == ancestor)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Only the back-link is set; the item is not added to or removed from any child list,
        /// which ChildItemList handles.
        /// </summary>
        public void SetParent(ViewModelItem newParent)
        {
            parent = newParent;
        }

        public T FindAncestor<T>() where T : ViewModelItem
        {
            for (var node = Parent; node != null; node = node.Parent)
            {
                if (node is T)
                    return node as T;
            }

            return null;
        }

        /// <summary>
        /// Pre-order, depth-first traversal that includes this item itself when it matches T.
        /// </summary>
        public IEnumerable<T> GetDescendants<T>() where T : ViewModelItem
        {
            if (this is T)
                yield return this as T;
            if (children != null && children.Count > 0)
            {
                foreach (var child in children)
                {
                    foreach (var item in child.GetDescendants<T>())
                        yield return item;
                }
            }
        }

        /// <summary>
        /// Adds the offset of this item and of each ancestor except the root. Example: an item at
        /// (5, 5) inside a child at (10, 0) of the root maps (0, 0) to (15, 5).
        /// </summary>
        public DoubleRect TransformToRoot(DoubleRect rect)
        {
            for (var node = this; node.Parent != null; node = node.Parent)
                rect.Offset(node.X, node.Y);
            return rect;
        }

        /// <summary>
        /// The point is in this item's local coordinates. A leaf returns itself without any bounds
        /// check. Children are tried from last to first, so the one drawn on top wins, and each
        /// gets the point shifted into its own space. When no child reports a hit, this item is
        /// returned only if the point lies inside its own size; otherwise the result is null.
        /// </summary>
        public virtual object HitTest(double pointX, double pointY)
        {
            if (children == null || children.Count == 0)
                return this;

            for (var index = Children.Count - 1; index >= 0; index--)
            {
                var child = Children[index];
                if (child.Visible2 && child.HitTestEnabled)
                {
                    if (child.Bounds.Contains(pointX, pointY))
                    {
                        var hit = child.HitTest(pointX - child.X, pointY - child.Y);
                        if (hit != null)
                            return hit;
                    }
                }
            }

            if (pointX >= 0 && pointX < Width && pointY >= 0 && pointY < Height)
                return this;

            return null;
        }
    }
}
