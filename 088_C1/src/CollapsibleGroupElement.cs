    /// <summary>
    /// Groups ribbon elements and can move them out of its Children collection into a private list
    /// and later put them back. The constructor starts the group collapsed, with a drop-down
    /// allowed, and suppressed. Both hide methods insert at the front of the stored list. With
    /// children A, B, C, two HideLastChild calls leave A shown and B, C stored, and
    /// RestoreHiddenChildren then appends B, C after A. Styling picks a vertical drop-down layout
    /// or a horizontal spread layout, depending on where the group is hosted.
    /// </summary>
    internal class CollapsibleGroupElement : C1.Win.Ribbon.XRibbonElement
    {
        /// <summary>
        /// the child elements that are currently removed from the group
        ///  </summary>
        private readonly System.Collections.Generic.List<C1.Win.Ribbon.XRibbonElement> hiddenChildren;

        private bool isCollapsed;
        internal CollapsibleGroupElement(C1.Win.Ribbon.IRibbonItem item)
            : base(item)
        {
            IsCollapsed = true;
            IsDropDownAllowed = true;

            SetSuppressed(true, false);

            hiddenChildren = new System.Collections.Generic.List<C1.Win.Ribbon.XRibbonElement>();
        }

        /// <summary>
        /// whether the group is collapsed.
        /// </summary>
        internal bool IsCollapsed
        {
            get
            {
                return isCollapsed;
            }

            set
            {
                isCollapsed = value;
            }
        }

        /// <summary>
        /// returns the stored child elements whose drop-down is visible.
        /// </summary>
        /// <returns>IEnumerable of the child buttons</returns>
        internal System.Collections.Generic.IEnumerable<C1.Win.Ribbon.XRibbonElement> GetVisibleHiddenChildren()
        {
            // The filter is lazy: the stored list and each element's IsDropDownVisible are read
            // when the result is enumerated, not when this method is called.
            return System.Linq.Enumerable.Where(hiddenChildren, x => x.IsDropDownVisible);
        }

        /// <summary>
        /// removes all buttons and saves them for when the menu is collapse or expanded again
        /// </summary>
        internal void HideChildren()
        {
            // Inserting at index 0 keeps the current children ahead of any elements hidden earlier
            // by HideLastChild, which came after them in display order.
            hiddenChildren.InsertRange(0, System.Linq.Enumerable.Cast<C1.Win.Ribbon.XRibbonElement>(Children));
            Children.Clear();
        }

        /// <summary>
        /// removes the last child and stores it with the hidden children.
        /// </summary>
        internal void HideLastChild()
        {
            // If the last child is not an XRibbonElement, the cast yields null and nothing is
            // moved.
            C1.Win.Ribbon.XRibbonElement last = Children.Last as C1.Win.Ribbon.XRibbonElement;
            if (last != null)
            {
                Children.Remove(last);
                hiddenChildren.Insert(0, last);
            }
        }

        /// <summary>
        /// populate the children from the stored list of child buttons
        /// </summary>
        internal void RestoreHiddenChildren()
        {
            // Stored elements go after whatever children are currently shown, and the store is
            // then emptied, so a repeat call adds nothing.
            if (hiddenChildren.Count > 0)
            {
                Children.AddRange(hiddenChildren);
                hiddenChildren.Clear();
            }
        }

        internal override bool IsContextMenuHost
        {
            get
            {
                return true;
            }
        }

        public override bool CanAcceptDrop(C1.Win.Ribbon.XRibbonElement element)
        {
            return element is C1.Win.Ribbon.XRibbonToggleButton;
        }

        public override C1.Framework.Element HitTest(System.Drawing.Point point)
        {
            if (!IsInDesignMode())
            {
                return base.HitTest(point);
            }

            if (!Visible)
            {
                return null;
            }

            // In design mode only a child can be returned, never the group itself. The point is
            // moved into the group's coordinates, and children are tried from last to first,
            // skipping any that are not XRibbonElement.
            point.Offset(-Bounds.X, -Bounds.Y);

            for (int i = Children.Count - 1; i >= 0; i--)
            {
                C1.Framework.Element e = Children[i];
                if (e is C1.Win.Ribbon.XRibbonElement)
                {
                    C1.Framework.Element r = e.HitTest(point);
                    if (r != null)
                    {
                        return r;
                    }
                }
            }

            return null;
        }

        internal override void ApplyStyleRecursive(C1.Win.Ribbon.XStyleSet styles)
        {
            base.ApplyStyleRecursive(styles);
            // This check runs first and returns, so it wins over the horizontal case below; if
            // neither set matches, orientation and style stay as the base call left them.
            if (this.IsInExtraOwner || this.IsInItemList || this.IsInStatusBar)
            {
                this.Orientation = System.Windows.Forms.Orientation.Vertical;
                this.Style = styles[C1.Win.Ribbon.XCommonStyles.DropDownToggleGroup];
                return;
            }

            if (this.IsInTopLevelOwner || this.ShowsInlineLayout || this.ShowsCompactMenu)
            {
                this.Orientation = System.Windows.Forms.Orientation.Horizontal;
                this.Style = styles[C1.Win.Ribbon.XCommonStyles.SpreadContents];
            }
        }

        protected override void OnStateChanged(C1.Framework.Element.ElementFlags flags)
        {
            base.OnStateChanged(flags);
            // Since == binds tighter than ^, this is true only when the current IsHot differs from
            // the Hot bit in flags.
            if (IsHot ^ (flags & ElementFlags.Hot) == ElementFlags.Hot)
            {
                UpdateHotState();
            }
        }
    }
