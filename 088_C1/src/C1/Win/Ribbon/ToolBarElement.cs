/*
 * A ribbon toolbar element that can move its children out of the visible Children collection into
 * a hidden list and back. Collapsing can be done all at once or one trailing child at a time, and
 * expanding restores them. GetActiveElements reports which hidden items are visible in the
 * drop-down. Top and bottom margins are kept in logical units and converted to device units
 * through the ribbon item's DPI support. The conversion happens when the margins are set on a
 * styled element or when the style is reapplied. In design mode, hit testing considers only
 * XRibbonElement children.
 */
using C1.Framework;
using System.Drawing;
using System;
using System.Linq;
using System.Collections.Generic;

namespace C1.Win.Ribbon
{
    internal class ToolBarElement : C1.Win.Ribbon.XRibbonElement
    {
        /// <summary>
        /// Children taken out of view, kept in their original left-to-right order by inserting at
        /// the front.
        /// </summary>
        private List<C1.Win.Ribbon.XRibbonElement> hiddenItems;

        /// <summary>
        /// Logical units before DPI conversion; the defaults are 5 top and 3 bottom.
        /// </summary>
        private int topMargin = 5;

        private int bottomMargin = 3;

        internal ToolBarElement(C1.Win.Ribbon.IRibbonItem a) : base(a)
        {
            this.IsDropDownAllowed = true;
            this.SetSuppressed(true, false);
            hiddenItems = new List<C1.Win.Ribbon.XRibbonElement>();
        }

        /// <summary>
        /// Lazily filtered, so the result reflects the hidden list at the time it is enumerated,
        /// not when this is called.
        /// </summary>
        internal System.Collections.Generic.IEnumerable<C1.Win.Ribbon.XRibbonElement> GetActiveElements()
        {
            return System.Linq.Enumerable.Where<C1.Win.Ribbon.XRibbonElement>(
                (System.Collections.Generic.IEnumerable<C1.Win.Ribbon.XRibbonElement>)this.hiddenItems,
                (System.Func<C1.Win.Ribbon.XRibbonElement, bool>)((C1.Win.Ribbon.XRibbonElement x) =>
                {
                    return x.IsDropDownVisible;
                }));
        }

        internal void CollapseChildren()
        {
            // Inserting at the front keeps order. With Children [A,B] and hidden [C], the result
            // is hidden [A,B,C] and no children.
            this.hiddenItems.InsertRange(0, Children.Cast<C1.Win.Ribbon.XRibbonElement>());
            Children.Clear();
        }

        internal void CollapseLastChild()
        {
            // If the last child is not an XRibbonElement, nothing moves.
            var tr = Children.Last as C1.Win.Ribbon.XRibbonElement;
            if (tr != null)
            {
                Children.Remove(tr);
                // Repeated calls peel from the end. With [A,B,C], two calls leave Children [A] and
                // hidden [B,C].
                this.hiddenItems.Insert(0, tr);
            }
        }

        internal void ExpandChildren()
        {
            if (this.hiddenItems.Count > 0)
            {
                // Appending the hidden list restores the original order after the children still
                // shown.
                Children.AddRange(this.hiddenItems);
                this.hiddenItems.Clear();
            }
        }

        internal int TopMargin
        {
            get
            {
                return this.topMargin;
            }

            set
            {
                this.topMargin = value;

                // Without a style the value is only stored. ApplyStyleRecursive converts it later.
                if (this.Style != null)
                {
                    var th = this.Style.Margins;
                    // Left and right stay as they were. Both top and bottom are reconverted from
                    // their logical values.
                    this.Style.Margins = new Thickness(
                        th.Left,
                        ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(this.topMargin),
                        th.Right,
                        ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(this.bottomMargin));
                    this.RefreshIfVisible();
                }
            }
        }

        internal int BottomMargin
        {
            get
            {
                return this.bottomMargin;
            }

            set
            {
                this.bottomMargin = value;

                if (this.Style != null)
                {
                    var th = this.Style.Margins;
                    this.Style.Margins = new Thickness(
                        th.Left,
                        ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(this.topMargin),
                        th.Right,
                        ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(this.bottomMargin));
                    this.RefreshIfVisible();
                }
            }
        }

        internal override bool IsContextMenuHost =>
            true;

        public override bool CanAcceptDrop(C1.Win.Ribbon.XRibbonElement a)
        {
            // Rejects other toolbars, so toolbars cannot be dropped into one another.
            return a.IsDraggable && !(a is C1.Win.Ribbon.ToolBarElement);
        }

        public override Element HitTest(Point a)
        {
            if (!IsInDesignMode())
                return base.HitTest(a);
            if (!Visible)
                return null;

            // Moves the point into this element's local coordinates before testing the children.
            a.Offset(-Bounds.X, -Bounds.Y);

            // Walks from the last child back, so the later child wins where children overlap. The
            // toolbar itself is never returned, only a hit child or null.
            for (int ta = Children.Count - 1; ta >= 0; ta--)
            {
                var tn = Children[ta];
                if (tn is C1.Win.Ribbon.XRibbonElement)
                {
                    var to = tn.HitTest(a);
                    if (to != null)
                        return to;
                }
            }

            return null;
        }

        internal override void ApplyStyleRecursive(XStyleSet a)
        {
            // Cloned so the margin changes below affect this toolbar's own copy, not the style
            // held in the set.
            this.Style = ((C1.Win.Ribbon.XStyleSet)a)[C1.Win.Ribbon.XCommonStyles.ToolBar].Clone();

            // In compact-menu mode the style set's margins stay. Otherwise left and right become
            // zero and top and bottom come from the logical margins.
            if (!this.ShowsCompactMenu)
            {
                this.Style.Margins = new Thickness(
                    0,
                    ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(this.topMargin),
                    0,
                    ((C1.Win.Ribbon.ISupportDpi)RibbonItem).LogicalToDeviceUnits(this.bottomMargin));
            }
            base.ApplyStyleRecursive(a);
        }

        protected override void OnStateChanged(C1.Framework.Element.ElementFlags a)
        {
            base.OnStateChanged(a);

            // Equality binds tighter than XOR. UpdateHotState runs only when IsHot differs from
            // the Hot bit in the passed flags, e.g. IsHot true with that bit clear.
            if (IsHot ^ ((a & C1.Framework.Element.ElementFlags.Hot) == C1.Framework.Element.ElementFlags.Hot))
            {
                UpdateHotState();
            }
        }
    }
}
