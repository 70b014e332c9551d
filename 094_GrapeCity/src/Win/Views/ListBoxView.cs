/*
 * Implements a scrollable, owner-drawn list box: items live in a ListBoxItemCollection that gives
 * each item its owner and a dirty flag, and each change notification that gets through re-runs
 * LayoutData and informs a ListBoxSelectionIterator, which holds selection and focus state.
 * Geometry uses two spaces: logical space, where item i occupies the row starting at i *
 * ItemSize.Height, and view space, which is logical space shifted back by ViewPort.Location, the
 * scroll offset. Repaints go either through OnPaintControl, which draws every item overlapping the
 * clip via a layout enumerator, or through DirectRefreshDirtyItems, which paints only the indices
 * queued in _dirtyItems straight onto the container window. Mouse and keyboard input is turned
 * into item indices and handed to the selection iterator, while the IScrollable members expose
 * LogicSize and ViewPort so an outside scroller can drive the view.
 */
namespace GrapeCity.Win.Views
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Text;
	using System.ComponentModel;
	using GrapeCity.Framework.Spread.InputMan.CellType;
	using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
	using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
	using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
	using GrapeCity.Framework.Spread.InputMan.CellType.Views;
	using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
	using Win.Spread.InputMan.CellType;
	using Win.Views.Drawing;
	using Control = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;
	using ControlStyles = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles;
	using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;

	/// <summary>
	/// Represents the base implementation of a list box control.
	/// </summary>
	internal class ListBoxView : Control, IScrollable
	{
        /// <summary>
        /// One row of the list: wraps an arbitrary value, keeps per-item paint state in a flag set
        /// and draws itself using its owner's font and colors; the owner is not serialized, so a
        /// deserialized item draws nothing until a collection reattaches it.
        /// </summary>
        [Serializable()]
        internal class ListBoxItem
		{
            /// <summary>
            /// Bit positions inside Attributes for the three per-item states exposed by Dirty,
            /// Highlighted and Focused.
            /// </summary>
            private const FlagSet.Flags AttrDirty = FlagSet.Flags.Flag1;
			private const FlagSet.Flags AttrHighlighted = FlagSet.Flags.Flag2;
            private const FlagSet.Flags AttrFocused = FlagSet.Flags.Flag3;

			/// <summary>
			/// Represents the defalut prefix space.
			/// </summary>
			public static readonly int PrefixPadding = 2;
			/// <summary>
			/// Represents the defalut suffix space.
			/// </summary>
			public static readonly int SuffixPadding = 2;

            /// <summary>
            /// Packs the dirty, highlighted and focused states into one value instead of three bool
            /// fields.
            /// </summary>
            private FlagSet Attributes;

			object _value;
            [NonSerialized]
			ListBoxView _owner;

			/// <summary>
			/// Creates a new instance of the ListBoxView.ListBoxItem class.
			/// </summary>
			/// <param name="value">The value of item.</param>
			public ListBoxItem(object value)
			{
				this._value = value;
			}

            /// <summary>
            /// Gets or sets a value indicating whether the item should be repainted.
            /// </summary>
			public bool Dirty
			{
                get { return Attributes[AttrDirty]; }
                set { Attributes[AttrDirty] = value; }
			}

            /// <summary>
            /// Gets or sets a value indicating whether the item is highlighted.
            /// </summary>
			public bool Highlighted
			{
                get { return Attributes[AttrHighlighted]; }
                set { Attributes[AttrHighlighted] = value; }
			}

            /// <summary>
            /// Gets or sets a value indicating whether the item is focused.
            /// </summary>
            public bool Focused
            {
                get { return Attributes[AttrFocused]; }
                set { Attributes[AttrFocused] = value; }
            }

			/// <summary>
			/// Gets or sets the item value.
			/// </summary>
			public object Value
			{
				// Assigning a new value neither marks the item Dirty nor notifies the owner, so
				// the row keeps its old pixels until something repaints it.
				get { return _value; }
				set
				{
					if (_value != value)
					{
						_value = value;
					}
				}
			}

            /// <summary>
            /// Gets item text.
            /// </summary>
            public string Text
            {
                get
                {
                    // A null value shows as an empty row rather than throwing from ToString.
                    if (_value == null)
                    {
                        return string.Empty;
                    }
                    return this.Value.ToString();
                }
            }

			/// <summary>
			/// Gets or sets Owner. The specified ListBoxView instance is owner of the ListBoxItem instance.
			/// </summary>
            internal ListBoxView Owner
			{
				get { return _owner; }
				set { _owner = value; }
			}

            /// <summary>
            /// Draws the item.
            /// </summary>
            public void DrawItem(PaintEventArgs e, Rectangle bounds)
            {
                // Colors and font come from the owner, so a detached item (removed, cleared or
                // just deserialized) is silently skipped.
                if (Owner == null)
                {
                    return;
                }
                Color foreColor = Owner.ForeColor;
                Color backColor = Owner.BackColor;
                // Highlighted items use the system selection colors instead of the owner's, giving
                // selected rows the standard Windows look.
                if (Highlighted)
                {
                    foreColor = SystemColors.HighlightText;
                    backColor = SystemColors.Highlight;
                }

                ComponentRender.FillRectangle(e.Context.GdiplusGraphics, backColor, bounds);

                TextFormat format = TextFormat.Default;
                format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
                format.CompatibleRendering = false;
                format.MeasureTrailingSpace = true;
                format.TextPadding = false;

                // Carriage returns, line feeds and tabs are stripped so multi-line or tabbed
                // values still render as a single line within the fixed row height.
                string str = this.Text;
                str = str.Replace("\r", string.Empty);
                str = str.Replace("\n", string.Empty);
                str = str.Replace("\t", string.Empty);

                // Text is left-aligned, vertically centered and starts PrefixPadding pixels in
                // from the row's left edge.
                TextRender.Draw(e.Context.GdiplusGraphics, str, Owner.Font,
                    new Rectangle(bounds.X + PrefixPadding, bounds.Y, bounds.Width, bounds.Height),
                    ContentAlignment.MiddleLeft, format, foreColor);

                // The focus rectangle needs both the item's focus flag and keyboard focus on the
                // owner, so the focused item shows no dotted frame while the list box itself is
                // unfocused.
                if (Focused && Owner.Focused)
                {
                    ControlPaint.DrawFocusRectangle(e.Context.GdiplusGraphics, bounds);
                }
            }
        }

        /// <summary>
        /// Item collection that attaches items to the owning view as they are added and detaches
        /// them on removal, and that can suppress its change notifications between BeginUpdate and
        /// EndUpdate.
        /// </summary>
        internal class ListBoxItemCollection : CollectionBase<ListBoxItem>
        {
            [NonSerialized]
            private ListBoxView _owner;

            /// <summary>
            /// Nesting depth of BeginUpdate calls; notifications are swallowed while it is above
            /// zero.
            /// </summary>
            [NonSerialized]
            private int _updateCount;

            #region Property

            protected ListBoxView Owner
            {
                get { return _owner; }
            }

            protected virtual bool IsUpdate
            {
                get
                {
                    return _updateCount > 0;
                }
            }

            #endregion

            #region Owner

            internal void SetOwner(ListBoxView owner)
            {
                this._owner = owner;
            }

            #endregion

            #region Update
            /// <summary>
            /// The Refresh "changing" notification is raised before the counter is incremented, so
            /// only the outermost BeginUpdate gets it through; e.g. Begin, Begin, End, End raises
            /// one changing event on the first call and one changed event on the last.
            /// </summary>
            public void BeginUpdate()
            {
                OnUpdate();
                _updateCount++;
            }

            public void EndUpdate()
            {
                // An unmatched EndUpdate with the counter already at zero does nothing; otherwise
                // the counter is lowered first so the final EndUpdate sees IsUpdate false and its
                // Refresh "changed" event reaches the view.
                if (_updateCount > 0)
                {
                    _updateCount--;
                    OnUpdateCompleted();
                }
            }

            protected override void OnCollectionChanging(CollectionChangeEventArgs e)
            {
                if (IsUpdate)
                {
                    return;
                }
                base.OnCollectionChanging(e);
            }

            protected override void OnCollectionChanged(CollectionChangeEventArgs e)
            {
                if (IsUpdate)
                {
                    return;
                }
                base.OnCollectionChanged(e);
            }

            protected virtual void OnUpdate()
            {
                this.OnCollectionChanging(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
            }

            protected virtual void OnUpdateCompleted()
            {
                this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
            }
            #endregion

            #region If Event

            #region OnAddRange
            /// <summary>
            /// Items added as a range are attached to the owner and reset to an unselected,
            /// unfocused, dirty state; whether the array holds items is judged from its first
            /// element only.
            /// </summary>
            protected override void OnAddRange(object[] value)
            {
                base.OnAddRange(value);
                // The null or empty check runs after the base call, so the base class still sees
                // the call for an empty range.
                if (value == null || value.Length == 0)
                {
                    return;
                }

                if (value != null && value[0] is ListBoxItem)
                {
                    ListBoxItem item = null;
                    for (int i = 0; i < value.Length; i++)
                    {
                        item = value[i] as ListBoxItem;
                        item.Owner = this.Owner;
                        item.Highlighted = false;
                        item.Focused = false;

                        item.Dirty = true;
                    }
                }
            }
            #endregion

            #region OnInsertComplete
            /// <summary>
            /// A single inserted item is attached and reset like a range item, and its index is
            /// also queued in the owner's dirty list so the next direct refresh paints it.
            /// </summary>
            protected override void OnInsertComplete(int index, object value)
            {
                base.OnInsertComplete(index, value);

                (value as ListBoxItem).Owner = Owner;
                (value as ListBoxItem).Highlighted = false;
                (value as ListBoxItem).Focused = false;

                (value as ListBoxItem).Dirty = true;
                Owner._dirtyItems.Add(index);
            }
            #endregion

            #region OnRemoveComplete
            /// <summary>
            /// List.Remove drops the first queued entry equal to the removed index, if any, and the
            /// item is detached so a stale reference no longer draws.
            /// </summary>
            protected override void OnRemoveComplete(int index, object value)
            {
                base.OnRemoveComplete(index, value);

                Owner._dirtyItems.Remove(index);
                (value as ListBoxItem).Owner = null;
            }
            #endregion

            #region OnClear
            /// <summary>
            /// The dirty queue is emptied, and every item still held by the collection when this
            /// runs is detached from the owner.
            /// </summary>
            protected override void OnClear()
            {
                base.OnClear();
                Owner._dirtyItems.Clear();
                for (int i = 0; i < this.Count; i++)
                {
                    this[i].Owner = null;
                }
            }
            #endregion

            #region OnSetComplete
            /// <summary>
            /// When an item is replaced in place, ownership moves from the old item to the new one;
            /// paint flags on the new item are left as they were.
            /// </summary>
            protected override void OnSetComplete(int index, object oldValue, object newValue)
            {
                base.OnSetComplete(index, oldValue, newValue);

                (oldValue as ListBoxItem).Owner = null;

                (newValue as ListBoxItem).Owner = Owner;
            }
            #endregion

            #endregion
        }

        /// <summary>
        /// Walks item indices together with their rectangles in view coordinates, one item per
        /// MoveNext, as used by the painting code.
        /// </summary>
        internal interface ILayoutEnumerator
        {
            int CurrentIndex { get; }
            Rectangle CurrentRectangle { get; }
            bool MoveNext();
            void Reset();
        }

        /// <summary>
        /// Enumerates the items whose view-space rectangles lie in a given area, either touching it
        /// (overlapped) or lying fully inside it; it starts at the item under the area's top-left
        /// corner instead of item zero.
        /// </summary>
        internal class ListBoxViewLayoutEnumerator : ILayoutEnumerator
        {
            #region Field
            private ListBoxView _owner;
            private Rectangle _layoutArea = Rectangle.Empty;
            /// <summary>
            /// True selects items that merely intersect the area; false selects only items the area
            /// fully contains.
            /// </summary>
            private bool _overlapped = true;
            /// <summary>
            /// -1 means MoveNext has not been called yet since construction or Reset.
            /// </summary>
            private int _currentIndex = -1;
            private Rectangle _currentRectangle = Rectangle.Empty; 
            #endregion

            #region Constructor
            public ListBoxViewLayoutEnumerator( ListBoxView owner, Rectangle layoutArea, bool overlapped )
            {
                this._owner = owner;
                this._layoutArea = layoutArea;
                this._overlapped = overlapped;
                this.Reset();
            } 
            #endregion

            #region Method

            #region ILayoutEnumerator Members

            public int CurrentIndex
            {
                get { return _currentIndex; }
            }

            public System.Drawing.Rectangle CurrentRectangle
            {
                get { return _currentRectangle; }
            }

            /// <summary>
            /// First call: PointToItem finds the row under the area's top-left corner (it takes
            /// view coordinates and adds the scroll offset); when that misses and the corner lies
            /// left of or above the origin, the walk starts at item 0, otherwise it stays at -1 and
            /// enumeration ends at once. Example: item height 16, ViewPort.Y 40, area (0,0,100,50)
            /// starts at 40 / 16 = 2.
            /// </summary>
            public bool MoveNext()
            {
                // Get first index.
                if (_currentIndex == -1)
                {
                    _currentIndex = _owner.PointToItem(_layoutArea.Location);
                    if (_currentIndex == -1)
                    {
                        if (_layoutArea.Location.X < 0 || _layoutArea.Y < 0)
                        {
                            _currentIndex = 0;
                        }
                    }
                }
                else
                {
                    // Later calls advance one index, but stop for good once the index has reached
                    // the item count, so repeated calls after the end keep returning false.
                    if (_currentIndex >= _owner.Items.Count)
                    {
                        return false;
                    }
                    _currentIndex++;
                }

                // Check indicies
                if (_currentIndex >= 0 && _currentIndex < _owner.Items.Count)
                {
                    while (_currentIndex < _owner.Items.Count)
                    {
                        // Rectangles are in view space, the same space as the layout area.
                        // Continuing the example: item 2 is at y -8 and intersects, items 3 to 5
                        // follow, and item 6 at y 56 lies wholly below the area.
                        _currentRectangle = _owner.GetItemRectangle(_currentIndex);
                        if (_overlapped)
                        {
                            if (_layoutArea.IntersectsWith(_currentRectangle))
                            {
                                return true;
                            }
                        }
                        else if (_layoutArea.Contains(_currentRectangle))
                        {
                            return true;
                        }

                        // Optimization.
                        if (_layoutArea.Y + _layoutArea.Height < _currentRectangle.Location.Y)
                        {
                            _currentIndex = _owner.Items.Count;
                        }

                        _currentIndex++;
                    }
                }

                // When enumeration ends, CurrentRectangle is reset to empty.
                _currentRectangle = System.Drawing.Rectangle.Empty;
                return false;
            }

            public void Reset()
            {
                _currentIndex = -1;
                _currentRectangle = Rectangle.Empty;
            }

            #endregion
            #endregion
        }

        #region Field
        /// <summary>
        /// Created lazily by Items, which also hooks the change events; use the property rather
        /// than this field.
        /// </summary>
        private ListBoxItemCollection _items;
        /// <summary>
        /// Indices of items waiting to be repainted; filled by DirtyItem and by single inserts,
        /// drained by DirectRefreshItems and RefreshItems, and used by GetInvalidRegion.
        /// </summary>
        private List<int> _dirtyItems = new List<int>(); 
        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of the ListBoxView class.
        /// </summary>
        public ListBoxView()
            : base()
        {
            this.BackColor = SystemColors.Window;
            // Row height starts at the pixel height of the current font; the width part keeps
            // whatever ItemSize already holds. The setter also runs LayoutData.
            ItemSize = new Size(ItemSize.Width, new FontHeightCache(this.Font).FontHeightInPixel);
            // Clears the Selectable style through the base control's SetStyle.
            SetStyle(ControlStyles.Selectable, false);
        }
        #endregion

        #region Event
        /// <summary>
        /// Occurs when the SelectedIndex property has changed.
        /// </summary>
        public event EventHandler SelectedIndexChanged
        {
            add
            {
                // Selection-change notifications are stored on the selection iterator, which owns
                // the selection state; the view only forwards subscriptions.
                this.SelectionIterator.SelectedIndexChanged += value;
            }
            remove
            {
                this.SelectionIterator.SelectedIndexChanged -= value;
            }
        }
        #endregion

        #region Property

        /// <summary>
        /// Gets or sets a collection of items contained in the list box control.
        /// </summary>
        public ListBoxItemCollection Items
        {
            get
            {
                // The first access builds the collection, gives it this view as owner and
                // subscribes to its notifications, so every later change re-runs layout and
                // updates selection.
                if (_items == null)
                {
                    _items = new ListBoxItemCollection();
                    _items.SetOwner(this);
                    _items.CollectionChanging += new CollectionChangeEventHandler(OnItemsCollectionChanging);
                    _items.CollectionChanged += new CollectionChangeEventHandler(OnItemsCollectionChanged);
                }
                return _items;
            }
        }

        private Rectangle InnerRectangle
        {
            get
            {
                // Client area minus Padding; items are laid out and hit-tested relative to this
                // rectangle's top-left corner.
                return Alignmentor.DeflateRectangle(this.ClientRectangle, this.Padding);
            }
        }

        private SelectionMode _selectionMode = SelectionMode.One;

        /// <summary>
        /// Gets or sets a value indicating the multiple-selection method used by the list box control.
        /// </summary>
        public SelectionMode SelectionMode
        {
            get { return _selectionMode; }
            set
            {
                // The iterator is told only on an actual change, letting it adjust the current
                // selection to the new mode.
                if (_selectionMode != value)
                {
                    _selectionMode = value;
                    SelectionIterator.OnSelectionModeChanged();
                }
            }
        }

        private ListBoxSelectionIterator _selectionIterator;
        /// <summary>
        /// Gets the selection iterator of the list box control.
        /// </summary>
        protected ListBoxSelectionIterator SelectionIterator
        {
            get
            {
                // Created on first use with a reference to this view, so the selection properties
                // below work even before any items exist.
                if (_selectionIterator == null)
                {
                    _selectionIterator = new ListBoxSelectionIterator(this);
                }
                return _selectionIterator;
            }
        }

        /// <summary>
        /// Gets a selected item with the focus rectangle.
        /// </summary>
        public ListBoxView.ListBoxItem FocusedItem
        {
            get
            {
                return this.SelectionIterator.FocusedItem;
            }
        }

        /// <summary>
        /// Gets or sets the zero-based index of the currently selected item in a list box control.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return this.SelectionIterator.SelectedIndex;
            }
            set
            {
                this.SelectionIterator.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Gets a collection containing the indices of all selected items in a list box control.
        /// </summary>
        /// <remarks>
        /// The indexes of the selected items contained in the collection are ordered in the same way that 
        /// the selected items appear in the list box control.
        /// </remarks>
        public List<int> SelectedIndicies
        {
            get
            {
                return this.SelectionIterator.SelectedIndices;
            }
        }

        /// <summary>
        /// Gets a collection of the currently selected items in the list box control.
        /// </summary>
        public List<ListBoxView.ListBoxItem> SelectedItems
        {
            get
            {
                return this.SelectionIterator.SelectedItems;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether hover selection is enabled in the list box control
        /// </summary>
        public bool EnableHoverSelection
        {
            get
            {
                return this.SelectionIterator.EnableHoverSelection;
            }
            set
            {
                this.SelectionIterator.EnableHoverSelection = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether if selects to null item when cursor move out of range by keyboard.
        /// </summary>
        public bool AllowSelectToNullByKeyboard
        {
            get
            {
                return this.SelectionIterator.AllowSelectToNullByKeyboard;
            }
            set
            {
                this.SelectionIterator.AllowSelectToNullByKeyboard = value;
            }
        }

        #endregion

        #region If Event
        /// <summary>
        /// Suspends painting of the ListBoxView until the ListBoxView.EndUpdate() method is called. 
        /// </summary>
        public void BeginUpdate()
        {
            // Batches item changes: between this call and EndUpdate the collection swallows its
            // notifications, so layout and selection are recomputed once at the end instead of per
            // item.
            Items.BeginUpdate();
        }

        /// <summary>
        /// Resumes painting the list box control after painting is suspended by the ListBoxView.BeginUpdate() method. 
        /// </summary>
        public void EndUpdate()
        {
            Items.EndUpdate();
        }

        private void OnItemsCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // Layout comes first so LogicSize already matches the new item count when the iterator
            // reacts to the change.
            this.LayoutData();
            this.SelectionIterator.OnCollectionChanged();
        }

        private void OnItemsCollectionChanging(object sender, CollectionChangeEventArgs e)
        {
            this.SelectionIterator.OnCollectionChanging();
        }

        /// <summary>
        /// Keeps the scroll offset but resizes ViewPort to the inner area, clamping a negative
        /// width or height to 0 when Padding is larger than the control; the ViewPort setter then
        /// re-runs layout, repaints and raises LogicViewPortChanged.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            Rectangle rectangle = this.InnerRectangle;
            if (rectangle.Width < 0)
            {
                rectangle.Width = 0;
            }
            if (rectangle.Height < 0)
            {
                rectangle.Height = 0;
            }
            this.ViewPort = new Rectangle(this.ViewPort.Location, rectangle.Size);
            base.OnSizeChanged(e);
        }
        protected override void OnPaintControl(PaintEventArgs e)
        {
            // The base paints the control first; items are then drawn over it, clipped to the
            // inner rectangle.
            base.OnPaintControl(e);

            Graphics graphics = e.Context.GdiplusGraphics;
            // The clip is saved before narrowing it to the inner rectangle and restored
            // afterwards, so drawing outside the list area is not affected once items are done.
            Region clip = graphics.Clip;
            graphics.IntersectClip(this.InnerRectangle);

            // Shifting the origin to the inner rectangle's corner makes item rectangles from
            // GetItemRectangle, which are relative to that corner, land in the right place; the
            // reverse shift restores the transform for later painting.
            graphics.TranslateTransform(this.InnerRectangle.X, this.InnerRectangle.Y);
            this.RefreshItems(e);
            graphics.TranslateTransform(-this.InnerRectangle.X, -this.InnerRectangle.Y);

            graphics.Clip = clip;
        }

        /// <summary>
        /// Refreshes the marked items directly.
        /// </summary>
        public void DirectRefreshDirtyItems()
        {
            // Paints dirty rows immediately onto the hosting window rather than waiting for a
            // paint message; without a Windows Forms container there is no window handle, so
            // nothing happens.
            System.Windows.Forms.Control container = this.Container as System.Windows.Forms.Control;
            if (container == null)
            {
                return;
            }

            Graphics graphics = Graphics.FromHwnd(container.Handle);
            Region clip = graphics.Clip;
            // First translates to this view's position inside the container, then clips to the
            // inner rectangle and moves the origin to its corner, matching the setup
            // OnPaintControl uses.
            Point point = this.PointVisualToContainer(Point.Empty);
            graphics.TranslateTransform(point.X, point.Y);
            graphics.IntersectClip(this.InnerRectangle);
            graphics.TranslateTransform(this.InnerRectangle.X, this.InnerRectangle.Y);

            // The clip rectangle passed down covers the whole inner area, but DirectRefreshItems
            // only draws indices from the dirty queue.
            PaintEventArgs e = new PaintEventArgs(new PaintContext(graphics), new Rectangle(Point.Empty, this.InnerRectangle.Size));
            this.DirectRefreshItems(e);

            graphics.TranslateTransform(-this.InnerRectangle.X, -this.InnerRectangle.Y);
            graphics.TranslateTransform(-this.Location.X, -this.Location.Y);
            graphics.Clip = clip;
            // The Graphics was created here from the window handle and the saved clip was taken
            // from it, so both are disposed once drawing is done.
            clip.Dispose();
            graphics.Dispose();
        }

        /// <summary>
        /// Unselects all items in the ListBoxView.
        /// </summary>
        public void ClearSelected()
        {
            this.SelectionIterator.ClearSelected();
        }

        /// <summary>
        /// Selects or clears the selection for the specified item in a ListBoxView.
        /// </summary>
        public void SetSelected(int index, bool value)
        {
            this.SelectionIterator.SetSelected(index, value); ;
        }
        #endregion

        #region Actions

        /// <summary>
        /// When mouse capture ends, whether by button release or otherwise, the iterator commits
        /// its pending selection data.
        /// </summary>
        protected override void OnMouseCaptureChanged(EventArgs e)
		{
            if (!Capture)
            {
                this.SelectionIterator.UpdateSelectionData();
            }
			base.OnMouseCaptureChanged(e);
		}

        #region Mouse & Key
        /// <summary>
        /// Selection changes before base handlers run, so their MouseDown subscribers already see
        /// the new selection.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            OnMouseDownSelection(e);
            base.OnMouseDown(e);
        }
        /// <summary>
        /// Releasing the button completes a click or drag selection.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.SelectionIterator.UpdateSelectionData();
            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
		{
            OnMouseMoveSelection(e);
            base.OnMouseMove(e);
		}

        protected override void OnKeyDown(KeyEventArgs e)
        {
            OnKeyDownSelection(e);
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Arrow, page, Home, End and Space keys drive the iterator. A page is one less than the
        /// rows that fit, e.g. ViewPort height 100 and item height 16 give 100 / 16 - 1 = 5, so one
        /// row stays visible from the previous page.
        /// </summary>
        protected virtual void OnKeyDownSelection(KeyEventArgs e)
        {
            int currentPageSize = ViewPort.Height / ItemSize.Height - 1;
            switch (e.KeyCode)
            {
                case Keys.Left:
                case Keys.Up:
                    SelectionIterator.MovePrevious();
                    break;
                case Keys.Right:
                case Keys.Down:
                    SelectionIterator.MoveNext();
                    break;
                case Keys.PageUp:
                    SelectionIterator.MoveBackward(currentPageSize);
                    break;
                case Keys.PageDown:
                    SelectionIterator.MoveForward(currentPageSize);
                    break;
                case Keys.Home:
                    SelectionIterator.MoveFirst();
                    break;
                case Keys.End:
                    SelectionIterator.MoveLast();
                    break;
                case Keys.Space:
                    SelectionIterator.KeyDownSelectFocusedItem();
                    break;
            }
        }

        /// <summary>
        /// Only the left button selects, and only inside the inner area; the point is made relative
        /// to that area before PointToItem adds the scroll offset, so a click in blank space below
        /// the last item passes -1.
        /// </summary>
        protected virtual void OnMouseDownSelection(MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) != 0)
            {
                Point point = new Point(e.X, e.Y);
                if (InnerRectangle.Contains(point))
                {
                    point.Offset(-InnerRectangle.Left, -InnerRectangle.Top);
                    int index = this.PointToItem(point);
                    this.SelectionIterator.MouseDownTo(index);
                }
            }
        }

        /// <summary>
        /// X is forced to 0 so the hovered item is chosen by vertical position alone, even when the
        /// pointer is right of LogicSize.Width.
        /// </summary>
        protected virtual void OnMouseMoveSelection(MouseEventArgs e)
        {
            Point point = new Point(e.X, e.Y);
            point.Offset(-InnerRectangle.Left, -InnerRectangle.Top);
            if (InnerRectangle.Contains(point))
            {
                int index = this.PointToItem(new Point(0, point.Y));
                this.SelectionIterator.MouseMoveTo(index);
            }
        }

        #endregion
        #endregion

        #region IScrollable Members

        #region Property

        Size IScrollable.LogicSize
        {
            get { return LogicSize; }
        }

        /// <summary>
        /// A negative ViewPort size, possible before the first layout, is reported as an empty size
        /// at the same location so scrollers never see negative extents.
        /// </summary>
        Rectangle IScrollable.LogicViewPort
        {
            get
            {
                if (ViewPort.Width < 0 || ViewPort.Height < 0)
                {
                    return new Rectangle(ViewPort.Location, Size.Empty);
                }
                return ViewPort;
            }
            set
            {
                this.ViewPort = value;
            }
        }

        #endregion

        #region events
        event EventHandler IScrollable.LogicSizeChanged
        {
            add { LogicSizeChanged += value; }
            remove { LogicSizeChanged -= value; }
        }

        event EventHandler IScrollable.LogicViewPortChanged
        {
            add { LogicViewPortChanged += value; }
            remove { LogicViewPortChanged -= value; }
        }
        #endregion

        #region Min/Max Measures

        /// <summary>
        /// A page scroll is the view height minus one row, at least one row, rounded down to whole
        /// rows: height 100 and item 16 give 84, rounded to 80; height 20 gives 4, raised to 16.
        /// </summary>
        int IScrollable.VerticalLargeChange
        {
            get
            {
                int scrollChange = ViewPort.Height - ItemSize.Height;
                if (scrollChange < ItemSize.Height)
                {
                    scrollChange = ItemSize.Height;
                }
                scrollChange -= (scrollChange % ItemSize.Height);
                return scrollChange;
            }
        }

        /// <summary>
        /// A line scroll moves exactly one row.
        /// </summary>
        int IScrollable.VerticalSmallChange
        {
            get { return ItemSize.Height; }
        }

        int IScrollable.HorizonalLargeChange
        {
            get
            {
                // Horizontal paging moves a full view width, clamped to 0 when the width is
                // negative; a small change moves one pixel.
                return ViewPort.Width >= 0 ? ViewPort.Width : 0;
            }
        }

        int IScrollable.HorizonalSmallChange
        {
            get
            {
                return 1;
            }
        }

        int IScrollable.MouseWheelChange
        {
            get
            {
                // One wheel notch scrolls the system's configured number of lines, each one row
                // tall; e.g. 3 lines of 16 pixels gives 48.
                return ItemSize.Height * SystemInformation.MouseWheelScrollLines;
            }
        }
        #endregion

        #endregion

        #region Method
        /// <summary>
        /// Reads the font's average character width through GDI: the font handle is selected into
        /// the default device context, the text metrics are read, the previous font is selected
        /// back before the handle is deleted, and the context is released.
        /// </summary>
        private int GetAverageCharWidth()
        {
            NativeMethods.TEXTMETRIC textMetric = new NativeMethods.TEXTMETRIC();
            IDeviceContext deviceContext = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext;
            IntPtr hdc = deviceContext.GetHdc();
            IntPtr hFont = this.Font.ToHfont();
            IntPtr oldFont = UnsafeNativeMethods.SelectObject(hdc, hFont);
            UnsafeNativeMethods.GetTextMetrics(hdc, out textMetric);
            UnsafeNativeMethods.SelectObject(hdc, oldFont);
            UnsafeNativeMethods.DeleteObject(hFont);
            deviceContext.ReleaseHdc();
            return textMetric.AveCharWidth;
        }

        /// <summary>
        /// Recomputes the scrollable size. Adding ViewPort.Height % ItemSize.Height makes the
        /// largest scroll offset a whole number of rows: 10 items of 16 in a 100-pixel view give
        /// 164, and 164 - 100 = 64 = 4 rows.
        /// </summary>
        public void LayoutData()
		{
            int logicHeight = Items.Count * ItemSize.Height;
			if (ViewPort.Height >= ItemSize.Height)
			{
				// IndentHeight
				logicHeight += ViewPort.Height % ItemSize.Height;
			}
			else
			{
				// When the view is shorter than one row, the height is cut so the largest offset
				// is still (count - 1) rows: count*h - (h - V) - V. An empty list would go
				// negative and is clamped to 0.
				logicHeight -= ItemSize.Height - ViewPort.Height;
				if (logicHeight < 0)
				{
					logicHeight = 0;
				}
			}
			// Width is never less than the view, so a ViewPort wider than ItemSize.Width needs no
			// horizontal scrolling.
			LogicSize = new Size(ViewPort.Width > ItemSize.Width ? ViewPort.Width : ItemSize.Width, logicHeight);
		}
        #endregion

		#region Control Logic

        #region Property

        private Size _itemSize;
        public virtual Size ItemSize
        {
            get { return _itemSize; }
            set
            {
                // Height must be positive because row index math divides by it in PointToItem,
                // keyboard paging and the large-change rounding.
                if (value.Height <= 0)
                {
                    throw new ArgumentOutOfRangeException("ItemSize.Height", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "ItemSize.Height", value.Height.ToString(), 0));
                }

                // Only a real change re-runs layout, so setting the same size again is cheap.
                if (_itemSize != value)
                {
                    _itemSize = value;
                    this.LayoutData();
                }
            }
        }

        private Rectangle _viewPort = Rectangle.Empty;
		/// <summary>
		/// Location is the scroll offset into logical space and Size the visible inner area.
		/// </summary>
		public virtual Rectangle ViewPort
		{
            get { return _viewPort; }
			set
			{
				if (_viewPort != value)
				{
					// Layout runs first, which may change LogicSize and raise LogicSizeChanged
					// before LogicViewPortChanged is raised here.
					_viewPort = value;
					LayoutData();
					Refresh();
                    OnLogicViewPortChanged(EventArgs.Empty);
				}
			}
		}

        private Size _logicSize = Size.Empty;
        public virtual Size LogicSize
        {
            get { return _logicSize; }
            set
            {
                // Setting an equal size is ignored, so LogicSizeChanged fires only on real
                // changes.
                if (_logicSize != value)
                {
                    _logicSize = value;
                    this.Refresh();
                    OnLogicSizeChanged(EventArgs.Empty);
                }
            }
        }
       
        #endregion

		#region Hit Tests

		/// <summary>
		/// View to logic adds the scroll offset; LogicToView below subtracts it, so the two are
		/// exact inverses.
		/// </summary>
		public virtual Rectangle ViewToLogic(Rectangle value)
		{
			value.Offset(ViewPort.Location.X, ViewPort.Location.Y);
			return value;
		}

		public virtual Point ViewToLogic(Point value)
		{
			value.Offset(ViewPort.Location.X, ViewPort.Location.Y);
			return value;
		}

		public virtual Rectangle LogicToView(Rectangle value)
		{
			value.Offset(-ViewPort.Location.X, -ViewPort.Location.Y);
			return value;
		}

		public virtual Point LogicToView(Point value)
		{
			value.Offset(-ViewPort.Location.X, -ViewPort.Location.Y);
			return value;
		}

		/// <summary>
		/// Returns the row under a view-space point, or -1 outside the logical area or past the
		/// last item. Example: item height 16, ViewPort.Y 32, point (5,10) becomes (5,42) and 42 /
		/// 16 = 2.
		/// </summary>
		public int PointToItem(Point point)
		{
            point = ViewToLogic(point);
            if (point.X < 0 || point.Y < 0 || point.X > LogicSize.Width || point.Y > LogicSize.Height)
            {
                return -1;
            }

            var seqindex = point.Y / ItemSize.Height;
            if (seqindex >= 0 && seqindex < Items.Count)
            {
                return seqindex;
            }
            return -1;
		}

        public virtual void ScrollToItem(int index)
        {
            // Scrolls just enough to show an item inside the current page, with the page height
            // trimmed to whole rows unless the view is at most one row tall: height 100 with rows
            // of 16 gives a 96-pixel page.
            this.ScrollToItem(index, new Rectangle(new Point(0, ViewPort.Location.Y), new Size(ViewPort.Width, ViewPort.Height <= ItemSize.Height ? ViewPort.Height : ViewPort.Height - (ViewPort.Height % ItemSize.Height))));
        }

        protected virtual void ScrollToItem(int index, Rectangle bound)
        {
            if (ViewPort.Width <= 0 || ViewPort.Height <= 0)
            {
                return;
            }

            // Empty views and out-of-range indices leave the scroll position untouched.
            if (index < 0 || index >= Items.Count)
            {
                return;
            }

            Point newViewLocation = bound.Location;
            Size size = bound.Size;
            // GetItemRectangle yields view coordinates; converting back gives the row's logical
            // rectangle, comparable with the bound, whose location is a logical scroll position.
            Rectangle rect = this.ViewToLogic(this.GetItemRectangle(index));

            if (rect == Rectangle.Empty)
            {
                return;
            }

            // Check whether the item is contained in content zone.
            if (new Rectangle(newViewLocation, size).Contains(rect))
            {
                return;
            }

            // Vertical.
            if (newViewLocation.Y + size.Height < rect.Bottom)
            {
                newViewLocation.Y = rect.Bottom - size.Height;
            }

            if (newViewLocation.Y > rect.Top)
            {
                newViewLocation.Y = rect.Top;
            }

            // Horizontal.
            if (newViewLocation.X + size.Width < rect.Right)
            {
                newViewLocation.X = rect.Right - size.Width;
            }

            if (newViewLocation.X > rect.Left)
            {
                newViewLocation.X = rect.Left;
            }

            // Translate points to absolute area.
            newViewLocation = new Point(ViewPort.X + (newViewLocation.X - bound.X), ViewPort.Y + (newViewLocation.Y - bound.Y));

            // Set new view port.
            ViewPort = new Rectangle(newViewLocation, ViewPort.Size);
        }

        #region IScrollable member

        public event EventHandler LogicSizeChanged;
        public event EventHandler LogicViewPortChanged;

        protected virtual void OnLogicSizeChanged(EventArgs e)
        {
            if (LogicSizeChanged != null)
            {
                LogicSizeChanged(this, e);
            }
        }

        protected virtual void OnLogicViewPortChanged(EventArgs e)
        {
            if (LogicViewPortChanged != null)
            {
                LogicViewPortChanged(this, e);
            }
        }

        #endregion
        #endregion

		#region Drawing
        /// <summary>
        /// Queues an item for DirectRefreshDirtyItems, but only while the view is visible, the
        /// index is valid and the row overlaps the visible area; the Dirty flag keeps an index from
        /// being queued twice.
        /// </summary>
        public virtual void DirtyItem(int index)
        {
            if (Visible)
            {
                if (index < 0 || index >= Items.Count)
                {
                    return;
                }
                if (!new Rectangle(new Point(0, 0), this.ViewPort.Size).IntersectsWith(GetItemRectangle(index)))
                {
                    return;
                }

                if (Items[index].Dirty == false)
                {
                    Items[index].Dirty = true;
                    this._dirtyItems.Add(index);
                }
            }
        }

        /// <summary>
        /// Paints each queued index still inside the collection, clears its flag and then empties
        /// the whole queue, skipped entries included.
        /// </summary>
        public virtual void DirectRefreshItems(PaintEventArgs e)
        {
            for (int i = 0; i < _dirtyItems.Count; i++)
            {
                int index = _dirtyItems[i];
                if (index >= this.Items.Count)
                {
                    continue;
                }
                DrawItem(index, e, GetItemRectangle(index));
                this.Items[index].Dirty = false;
            }
            this._dirtyItems.Clear();
        }

        /// <summary>
        /// Normal paint path: every row overlapping the clip is drawn, even if not dirty, and is
        /// then taken out of the dirty queue so a later direct refresh does not repaint it.
        /// </summary>
        public virtual void RefreshItems(PaintEventArgs e)
        {
            ILayoutEnumerator enumerator = this.GetContainedItems(e.ClipRectangle, true);

            while (enumerator.MoveNext())
            {
                DrawItem(enumerator.CurrentIndex, e, enumerator.CurrentRectangle);
                Items[enumerator.CurrentIndex].Dirty = false;
                this._dirtyItems.Remove(enumerator.CurrentIndex);
            }
        }

        /// <summary>
        /// Unions each queued item's view-space rectangle into a newly created Region; the region
        /// is not kept by the view.
        /// </summary>
        public virtual Region GetInvalidRegion()
        {
            Region region = new Region();
            for (int i = 0; i < _dirtyItems.Count; i++)
            {
                region.Union(GetItemRectangle(_dirtyItems[i]));
            }
            return region;
        }

        /// <summary>
        /// Override point for custom row drawing; the default lets the item paint itself.
        /// </summary>
        protected virtual void DrawItem(int index, PaintEventArgs e, Rectangle bounds)
        {
            Items[index].DrawItem(e, bounds);
        }

        #region GetContainedItems

        /// <summary>
        /// Rows span the full ViewPort width. Example: index 3, height 16, ViewPort at (0,20) gives
        /// logical (0,48) and view (0,28); invalid indices give Rectangle.Empty.
        /// </summary>
        public Rectangle GetItemRectangle(int index)
        {
            if (index < 0 || index >= Items.Count)
            {
                return Rectangle.Empty;
            }

            Rectangle rectangle =
                new Rectangle(0, index * ItemSize.Height, ViewPort.Width, ItemSize.Height);
            return LogicToView(rectangle);
        }

        /// <summary>
        /// Returns a fresh lazy enumerator; nothing is computed until its first MoveNext.
        /// </summary>
        public virtual ILayoutEnumerator GetContainedItems(Rectangle rect, bool overlapped)
        {
            return new ListBoxViewLayoutEnumerator(this, rect, overlapped);
        }

        #endregion

        #endregion

		#endregion
    }
}
