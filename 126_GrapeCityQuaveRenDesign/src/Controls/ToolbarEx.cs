/*
 * An owner-drawn toolbar panel that keeps a list of items, lays them out in one row and paints
 * them through a replaceable renderer. ToolbarExItemCollection reports each insert, remove and
 * clear to its owning ToolbarEx, which sets the item's Parent, keeps tooltips in step and marks
 * the layout stale. Items call back through Parent when their state changes. Layout is recomputed
 * lazily before the next paint or during OnLayout: visible left-aligned items go first, and the
 * right-aligned group is pushed against the right edge. ToolbarExDefaultRenderer paints the
 * gradient background and the button states.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Collections;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls.Toolbar;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Design.Win.Internal;
using nr = GrapeCity.QuaveRen.Viewer.Win.Internal.u;


namespace GrapeCity.QuaveRen.Design.Controls
{
	internal class ToolbarEx : Panel, ILayoutElement
	{
		private readonly int _defaultToolbarHeight = nr.ScaleToCurrentDpiY(26);
		private readonly ToolbarExItemCollection _items = null;
		private IToolbarExRenderer _renderer = null;
		/// <summary>
		/// False means item bounds must be recomputed before they are next read. It starts true
		/// because a new toolbar has no items.
		/// </summary>
		private bool _isLayoutValid = false;
		protected readonly IServiceProvider ServiceProvider;
		private ToolTip _toolTip;

		public static Size DefaultItemSize { get; } = nr.ScaleToCurrentDpi(new Size(20, 20));

		public ToolbarEx(IServiceProvider serviceProvider , IThemeManager themeManager = null)
		{
			// The control paints every pixel itself in OnPaint, double-buffered. ResizeRedraw
			// repaints on resize so right-aligned items follow the new width.
			this.SetStyle(
				ControlStyles.UserPaint
				| ControlStyles.AllPaintingInWmPaint
				| ControlStyles.DoubleBuffer
				| ControlStyles.ResizeRedraw
				| ControlStyles.Selectable,
				true);
			this.AccessibleRole = AccessibleRole.ToolBar;

			this._items = new ToolbarExItemCollection(this);
			// A default renderer is always present, so Renderer is never null unless a caller
			// assigns null. It builds its own ControlRendering without a theme manager.
			this._renderer = new ToolbarExDefaultRenderer(serviceProvider);
			this.ServiceProvider = serviceProvider;
			ControlRendering = new ControlRendering(serviceProvider,themeManager);
			this._isLayoutValid = true;
			this._toolTip = new ToolTip();

			this.CausesValidation = false;
			this.TabStop = false;
			this.Height = this._defaultToolbarHeight;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Bounds read in the loop below are only correct once a stale layout has been rebuilt.
			this.EnsureLayoutItems();

			var contextArgs = new ToolbarExRenderArgs(this, new Rectangle(0, 0, this.Width, this.Height), e.Graphics);
			this.Renderer.RenderToolbarBackground(contextArgs);

			foreach (ToolbarExItem item in this.Items)
			{
				if (!item.Visible)
				{
					continue;
				}
				var rect = item.Bounds;
				// Base items draw nothing; subclasses such as ToolbarSeparator override OnPaint
				// and call the renderer.
				item.PaintInternal(e.Graphics, rect);
			}
		}

		internal void OnItemsInsertItem(int index, ToolbarExItem item)
		{
			// Setting Parent lets the item call back InvalidateItem and OnItemsTextChanged when
			// its own properties change.
			item.Parent = this;
			if (item.Control != null)
			{
				_toolTip.SetToolTip(item.Control, item.Text);
			}
			this.InvalidateLayout();
		}

		internal void OnItemsRemoveItem(int index, ToolbarExItem item)
		{
			item.Parent = null;
			if (item.Control != null)
			{
				_toolTip.SetToolTip(item.Control, string.Empty);
			}
			this.InvalidateLayout();
		}

		internal void OnItemsTextChanged(ToolbarExItem item)
		{
			if (item.Control != null)
			{
				_toolTip.SetToolTip(item.Control, item.Text);
			}
		}

		/// <summary>
		/// CollectionBase calls OnClear before the list is emptied, so Items still holds every item
		/// while parents are detached here.
		/// </summary>
		internal void OnItemsClearItems()
		{
			foreach (ToolbarExItem item in this.Items)
			{
				item.Parent = null;
			}
			this.InvalidateLayout();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// Repainting the toolbar and its children on every mouse move lets hover effects
			// follow the pointer.
			base.Invalidate(true);
		}

		public ToolbarExItemCollection Items
		{
			get
			{
				return this._items;
			}
		}

		public IToolbarExRenderer Renderer
		{
			get
			{
				return this._renderer;
			}
			set
			{
				this._renderer = value;
				this.Invalidate(true);
			}
		}

		#region item command event
		public sealed class ItemCommandArgs
		{
			private readonly ToolbarExItem _item;

			public ItemCommandArgs(ToolbarExItem item)
			{
				_item = item;
			}

			public ToolbarExItem Item
			{
				get
				{
					return this._item;
				}
			}
		}

		public delegate void ItemCommandHandler(ToolbarEx sender, ItemCommandArgs e);
		public event ItemCommandHandler ItemCommand;

		public bool ShowFocusCues
		{
			get
			{
				return base.ShowFocusCues;
			}
		}
		#endregion

		internal void OnItemCommand(ToolbarExItem item)
		{
			// With no subscribers, raising a command does nothing.
			if (ItemCommand != null)
			{
				ItemCommand(this, new ItemCommandArgs(item));
			}
		}
		internal ControlRendering ControlRendering { get; set; }

		internal void InvalidateItem(ToolbarExItem item)
		{
			// A single item's change can move every other item, for example when it is hidden, so
			// the whole layout is marked stale.
			this._isLayoutValid = false;
			this.InvalidateSafely();
		}

		private void InvalidateSafely()
		{
			// Invalidation from a worker thread is marshalled to the UI thread with a blocking
			// Invoke that re-enters this method there.
			if (this.InvokeRequired)
			{
				MethodInvoker mi = new MethodInvoker(InvalidateSafely);
				Invoke(mi);
				return;
			}

			this.Invalidate(true);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			// Forces a full recompute on every layout pass, such as a resize, before the base
			// panel lays out child controls.
			this.InvalidateLayout();
			this.EnsureLayoutItems();
			base.OnLayout(levent);
		}

		private void InvalidateLayout()
		{
			this._isLayoutValid = false;
			base.Invalidate();
		}

		private void EnsureLayoutItems()
		{
			if (this._isLayoutValid)
			{
				return;
			}

			// Sorting a copy leaves the collection's own order unchanged.
			ToolbarExItem[] items = this.Items.ToArray();
			for (int index = 0; index < items.Length; index++)
			{
				ToolbarExItem item = items[index];
				if (item.Visible)
				{
					int targetIndex;
					// Insertion sort that moves each visible item ahead of earlier items with a
					// higher Alignment value. With visible [R1, L1, L2], L1 moves ahead of R1,
					// then L2 moves ahead of R1, giving [L1, L2, R1].
					for (targetIndex = index; (targetIndex > 0) && ((int)item.Alignment < (int)items[targetIndex - 1].Alignment); targetIndex--)
					{
						items[targetIndex] = items[targetIndex - 1];
					}
					items[targetIndex] = item;
				}
			}

			for (int index = 0; index < items.Length; index++)
			{
				if (!items[index].Visible)
				{
					continue;
				}
				int left = GetItemPlacement(items, index);

				ToolbarExItem item = items[index];
				// TabIndex is the item's position in the sorted copy, counting hidden items too.
				item.TabIndex = index;
				// Centres the item vertically. A 26-pixel bar with a 20-pixel item gives top 3. An
				// item taller than the bar is clamped to 0.
				int top = Math.Max(0, (this.Height - item.Bounds.Height) / 2);
				item.Bounds = new Rectangle(
					left,
					top,
					item.Bounds.Width,
					item.Bounds.Height
				);
			}

			this._isLayoutValid = true;
		}

		/// <summary>
		/// The left edge is the leading spacing plus width-plus-spacing for each visible item
		/// before it. At the first right-aligned item, the free width is added once. Example with
		/// spacing 2, client width 200, and visible items L and R each 20 wide: the total is
		/// 2+22+22=46 and the free width is 154. L lands at 2, and R lands at 2+22+154=178, ending
		/// 2 pixels from the edge.
		/// </summary>
		private int GetItemPlacement(ToolbarExItem[] items, int itemIndex)
		{
			int left = this.Renderer.ItemSpacing;

			bool isRightShifted = false;
			for (int index = 0; index < itemIndex; index++)
			{
				ToolbarExItem item = items[index];

				if (item.Visible)
				{
					if ((item.Alignment == LeftRightAlignment.Right) && !isRightShifted)
					{
						int totalWidth = this.GetTotalItemWidth();
						int availableWidth = this.ClientSize.Width - totalWidth;
						// When the items overflow the width, no shift happens and right-aligned
						// items simply follow the left ones.
						if (availableWidth > 0)
						{
							left += availableWidth;
						}
						isRightShifted = true;
					}
					left += item.Bounds.Width + this.Renderer.ItemSpacing;
				}
			}

			// Covers the case where this item itself is the first right-aligned one, which the
			// loop above never reaches.
			if (!isRightShifted && (items[itemIndex].Alignment == LeftRightAlignment.Right))
			{
				int availableWidth = this.ClientSize.Width - this.GetTotalItemWidth();
				if (availableWidth > 0)
				{
					left += availableWidth;
				}
			}

			return left;
		}

		private int GetTotalItemWidth()
		{
			// Counts spacing before the first item and after each visible one. Order does not
			// matter here, so the unsorted collection is summed.
			int totalWidth = this.Renderer.ItemSpacing;
			foreach (ToolbarExItem item in this.Items)
			{
				if (item.Visible)
				{
					totalWidth += item.Bounds.Width + this.Renderer.ItemSpacing;
				}
			}
			return totalWidth;
		}

		public Size GetDesiredSize(Size availableSize)
		{
			// Takes all offered width but keeps the toolbar's own height.
			return new Size(availableSize.Width, this.Height);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The tooltip is created per toolbar, so it is released here.
				_toolTip?.Dispose();
				_toolTip = null;
			}

			base.Dispose(disposing);
		}
	}

	internal class ToolbarExDefaultRenderer : IToolbarExRenderer
	{
		private readonly IControlRendering _controlRendering;

		public ToolbarExDefaultRenderer(IServiceProvider serviceProvider)
		{
			_controlRendering = new ControlRendering(serviceProvider,null);
		}

		public void RenderToolbarBackground(ToolbarExRenderArgs e)
		{
			// A 90-degree angle gives a vertical gradient from the start colour at the top to the
			// end colour at the bottom.
			using (var backgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
							e.Bounds,
							e.ControlRendering.Colors.ToolbarBackgroundStart,
							e.ControlRendering.Colors.ToolbarBackgroundEnd,
							90.0f))
				e.Graphics.FillRectangle(backgroundBrush, e.Bounds);
		}

		public void RenderToolbarButton(ToolbarExItemRenderArgs e)
		{
			if (!e.Item.Visible)
			{
				return;
			}

			// Enabled and hovered items are filled with Selected, or with SelectedHighlight when
			// also selected. Enabled, selected, unhovered items get the Selected fill. Disabled
			// items get no fill or border.
			if (e.Item.Enabled)
			{
				Color backColor = e.ControlRendering.Colors.Selected;
				if (e.IsMouseOver)
				{
					if (e.Item.Selected)
					{
						backColor = e.ControlRendering.Colors.SelectedHighlight;
					}
					using (var backBrush = new SolidBrush(backColor))
					{
						e.Graphics.FillRectangle(backBrush, e.Bounds);
					}
				}
				else if (e.Item.Selected)
				{
					using (var backBrush = new SolidBrush(backColor))
					{
						e.Graphics.FillRectangle(backBrush, e.Bounds);
					}
				}
			}

			if (e.Item.Enabled)
			{
				if (e.IsMouseOver || e.Item.Selected)
				{
					using (Pen borderPen = new System.Drawing.Pen(e.ControlRendering.Colors.ActiveCaptionStart, 1.0f))
					{
						// Shrinking by one pixel keeps the 1-pixel pen inside the item. This uses
						// the item's Bounds rather than the render bounds.
						Rectangle bounds = e.Item.Bounds;
						bounds.Width -= 1;
						bounds.Height -= 1;
						e.Graphics.DrawRectangle(borderPen, bounds);
					}
				}

			}

			// Buttons handed to this renderer must derive from ToolbarItemBase; otherwise the cast
			// throws.
			ToolbarItemBase viewerItem = (ToolbarItemBase)e.Item;
			if (viewerItem.Image != null)
			{
				int imgWidth = _controlRendering.ScaleToCurrentDpiX(viewerItem.Image.Width);
				int imgHeight = _controlRendering.ScaleToCurrentDpiX(viewerItem.Image.Height);
				// Centres the image and clamps it to the top-left when it is larger than the
				// button. A 20-pixel button with a 16-pixel image gives an offset of 2.
				int imgX = e.Bounds.Left + Math.Max(0, (e.Bounds.Width - imgWidth) / 2);
				int imgY = e.Bounds.Top + Math.Max(0, (e.Bounds.Height - imgHeight) / 2);
				Rectangle destRect= new Rectangle(imgX, imgY, imgWidth, imgHeight);
				if (e.Item.Enabled)
				{
					e.ControlRendering.DrawImage(e.Graphics, viewerItem.Image, destRect);
				}
				else
				{
					e.ControlRendering.DrawImageDisabled(e.Graphics, viewerItem.Image, destRect);
				}
			}

			if (e.Focused)
			{
				var bounds = e.Bounds;
				// The focus rectangle is inset one pixel so it sits inside the border.
				bounds.Inflate(-1, -1);
				ControlPaint.DrawFocusRectangle(e.Graphics, bounds);
			}
		}

		/// <summary>
		/// With the default renderer, separators take up space but draw nothing.
		/// </summary>
		public void RenderSeparator(ToolbarExItemRenderArgs e)
		{

		}

		public int ItemSpacing
		{
			get
			{
				// This gap is used before the first item, between items and after the last one
				// when totalling widths.
				return 2;
			}
		}
	}

	/// <summary>
	/// Base toolbar item. Its setters report changes to the parent toolbar once attached; while
	/// Parent is null, changes only update fields.
	/// </summary>
	internal class ToolbarExItem : Component
	{
		private ToolbarEx _parent;
		private Rectangle _bounds;
		private LeftRightAlignment _alignment;
		private string _text;
		private object _tag;
		private int _tabIndex;
		private bool _enabled;
		private bool _selected;
		private bool _visible;

		public ToolbarExItem()
		{
			_parent = null;
			_bounds = new Rectangle(0, 0, 0, 0);
			_alignment = LeftRightAlignment.Left;
			_text = "";
			_tag = null;
			_enabled = true;
			_selected = false;
			_visible = true;
		}

		public ToolbarEx Parent
		{
			get
			{
				return this._parent;
			}
			set
			{
				// Reassigning the same parent is a no-op, so neither hook runs.
				if (_parent == value)
				{
					return;
				}
				var oldParent = this._parent;
				var newParent = value;
				// Subclasses see the old and new parents here while the field still holds the old
				// one.
				OnParentChanging(oldParent, newParent);
				this._parent = value;
				this.OnParentChanged();
			}
		}

		protected virtual void OnParentChanging(ToolbarEx oldParent, ToolbarEx newParent)
		{
		}

		protected virtual void OnParentChanged()
		{
		}

		public virtual bool Focused
		{
			get
			{
				return false;
			}
		}

		public Rectangle Bounds
		{
			get
			{
				return this._bounds;
			}
			set
			{
				var different = value != this._bounds;
				this._bounds = value;
				// OnBoundsChanged fires only when the rectangle actually differs.
				if (different)
				{
					this.OnBoundsChanged();
				}
			}
		}

		protected virtual void OnBoundsChanged()
		{
		}

		public LeftRightAlignment Alignment
		{
			get
			{
				return this._alignment;
			}
			set
			{
				this._alignment = value;
			}
		}

		public string Text
		{
			get
			{
				return this._text;
			}
			set
			{
				// The tooltip is refreshed only when the text changes and the item is attached.
				if (String.Compare(_text, value) != 0)
				{
					this._text = value;
					if (_parent != null)
						_parent.OnItemsTextChanged(this);
				}
			}
		}

		public bool Enabled
		{
			get
			{
				return this._enabled;
			}
			set
			{
				// Enabled invalidates only on a real change, whereas Selected and Visible
				// invalidate the parent on every assignment.
				var different = this._enabled != value;
				this._enabled = value;
				if (Parent != null && different)
				{
					Parent.InvalidateItem(this);
				}
			}
		}

		public bool Selected
		{
			get
			{
				return this._selected;
			}
			set
			{
				this._selected = value;
				if (Parent != null)
				{
					Parent.InvalidateItem(this);
				}
			}
		}

		public object Tag
		{
			get
			{
				return this._tag;
			}
			set
			{
				this._tag = value;
			}
		}

		protected virtual void OnPaint(PaintEventArgs e)
		{
		}

		internal void PaintInternal(Graphics graphics, Rectangle bounds)
		{
			// The item bounds travel as the ClipRectangle, which ToolbarSeparator uses as its
			// drawing bounds.
			this.OnPaint(new PaintEventArgs(
				graphics,
				bounds));
		}

		public virtual int TabIndex
		{
			get
			{
				return this._tabIndex;
			}
			set
			{
				this._tabIndex = value;
			}
		}

		public virtual bool Visible
		{
			get
			{
				return this._visible;
			}
			set
			{
				this._visible = value;

				if (Parent != null)
				{
					Parent.InvalidateItem(this);
				}
			}
		}

		internal virtual Control Control
		{
			get
			{
				// With no control, the toolbar skips tooltip handling for this item.
				return null;
			}
		}
	}

	internal sealed class ToolbarExItemCollection : CollectionBase
	{
		private ToolbarEx _owner;

		internal ToolbarExItemCollection(ToolbarEx owner)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			this._owner = owner;
		}

		public void Insert(int index, ToolbarExItem value)
		{
			this.List.Insert(index, value);
		}

		public int Add(ToolbarExItem value)
		{
			return this.List.Add(value);
		}

		public ToolbarExItem this[int index]
		{
			get
			{
				return (ToolbarExItem)this.List[index];
			}
		}

		public bool Contains(ToolbarExItem value)
		{
			return this.List.Contains(value);
		}

		protected override void OnValidate(Object value)
		{
			// Rejects anything that is not an item, including null, on inserts and sets made
			// through List.
			if (!(value is ToolbarExItem))
				throw new ArgumentException("Value must be if type '" + typeof(ToolbarExItem).Name + "'.");
		}

		protected override void OnInsertComplete(int index, Object value)
		{
			// The owner is told after the insert succeeds, so the item is already in the list when
			// layout is invalidated.
			_owner.OnItemsInsertItem(index, (ToolbarExItem)value);
			base.OnInsertComplete(index, value);
		}

		protected override void OnClear()
		{
			_owner.OnItemsClearItems();
			base.OnClear();
		}

		protected override void OnRemoveComplete(int index, Object value)
		{
			_owner.OnItemsRemoveItem(index, (ToolbarExItem)value);
			base.OnRemoveComplete(index, value);
		}

		public ToolbarExItem[] ToArray()
		{
			// Returns a snapshot array that callers can reorder freely.
			return (ToolbarExItem[])InnerList.ToArray(typeof(ToolbarExItem));
		}
	}

	internal class ToolbarSeparator : ToolbarExItem
	{
		public ToolbarSeparator()
		{
			// Separators start at the default item size so layout reserves space for them.
			Bounds = new Rectangle(0, 0, ToolbarEx.DefaultItemSize.Width, ToolbarEx.DefaultItemSize.Height);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// A detached separator has no renderer to draw with, so it paints nothing.
			if (Parent != null)
			{
				Parent.Renderer.RenderSeparator(
					new ToolbarExItemRenderArgs(Parent, e.ClipRectangle, e.Graphics, this));
			}
		}
	}
}
