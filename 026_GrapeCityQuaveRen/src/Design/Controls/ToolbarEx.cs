/*
 * Draws a horizontal toolbar of items and lays them out lazily: inserting or removing items, item
 * changes and layout passes only clear a validity flag and request a repaint. EnsureLayoutItems
 * then rebuilds every item's Bounds before painting or during OnLayout. Visible items are ordered
 * so left-aligned ones come first, and the right-aligned group is pushed against the right edge
 * when there is room. Painting goes through a swappable IToolbarExRenderer; the default one uses
 * the colors of the toolbar's ControlRendering. The file also holds the argument types passed to
 * renderers, an item that shows an animated wait image, and a push button that hosts a focusable
 * child control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls.Toolbar;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.Controls
{
	/// <summary>
	/// An extended toolbar control.
	/// </summary>
	internal class ToolbarEx : Panel, ILayoutElement
	{
		/// <summary>
		/// Assigned to Height in the constructor; GetDesiredSize reports the current Height, so a
		/// stack layout keeps the toolbar at this height unless it is changed.
		/// </summary>
		private readonly int DefaultToolbarHeight = 26;
		public static readonly Size DefaultItemSize = new Size(20, 20);

		public sealed class ItemCommandArgs
		{
			private readonly ToolbarExItem _item;

			public ItemCommandArgs(ToolbarExItem item)
			{
				_item = item;
			}

			public ToolbarExItem Item => _item;
		}
		public delegate void ItemCommandHandler(ToolbarEx sender, ItemCommandArgs e);

		private readonly ToolbarExItemCollection _items;
		private IToolbarExRenderer _renderer;
		/// <summary>
		/// False means item positions are stale; the next paint or layout pass recomputes them in
		/// EnsureLayoutItems.
		/// </summary>
		private bool _isLayoutValid;
		private ToolTip _toolTip;

		/// <summary>
		/// Owner-drawn, double-buffered painting; layout starts valid because the new item
		/// collection is empty.
		/// </summary>
		public ToolbarEx(IServiceProvider serviceProvider, IThemeManager themeManager = null)
		{
			SetStyle(ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.ResizeRedraw | ControlStyles.Selectable |
						  ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

			AccessibleRole = AccessibleRole.ToolBar;
			_items = new ToolbarExItemCollection(this);
			_renderer = new ToolbarExDefaultRenderer();
			ControlRendering = new ControlRendering(serviceProvider, themeManager);
			_isLayoutValid = true;
			_toolTip = new ToolTip();
			CausesValidation = false;
			TabStop = false;
			Height = DefaultToolbarHeight;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Positions must be current before items paint at their Bounds.
			EnsureLayoutItems();
			var renderArgs = new ToolbarExRenderArgs(this, new Rectangle(0, 0, Width, Height), e.Graphics);
			Renderer.RenderToolbarBackground(renderArgs);
			foreach (ToolbarExItem item in Items)
			{
				if (item.Visible)
				{
					var itemRect = item.Bounds;
					item.PaintInternal(e.Graphics, itemRect);
				}
			}
		}

		/// <summary>
		/// Sets the item's parent, copies its text to the tooltip of the control it hosts, and
		/// marks the layout stale.
		/// </summary>
		internal void OnItemsInsertItem(int index, ToolbarExItem item)
		{
			item.Parent = this;
			if (item.Control != null)
			{
				_toolTip.SetToolTip(item.Control, item.Text);
			}
			InvalidateLayout();
		}

		internal void OnItemsRemoveItem(int index, ToolbarExItem item)
		{
			item.Parent = null;
			if (item.Control != null)
			{
				_toolTip.SetToolTip(item.Control, string.Empty);
			}
			InvalidateLayout();
		}

		internal void OnItemsTextChanged(ToolbarExItem item)
		{
			if (item.Control != null)
			{
				_toolTip.SetToolTip(item.Control, item.Text);
			}
		}

		internal void OnItemsClearItems()
		{
			foreach (ToolbarExItem item in Items)
			{
				item.Parent = null;
			}
			InvalidateLayout();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// Hover highlighting is computed from the cursor position at paint time, so every
			// mouse move repaints the toolbar and its children.
			Invalidate(true);
		}

		public ToolbarExItemCollection Items => _items;

		public IToolbarExRenderer Renderer
		{
			get => _renderer;
			set
			{
				_renderer = value;
				Invalidate(true);
			}
		}

		public event ItemCommandHandler ItemCommand;

		/// <summary>
		/// Gets whether or not the toolbar shows its focus cues (ie "rings").
		/// </summary>
		public new bool ShowFocusCues => base.ShowFocusCues;

		internal void OnItemCommand(ToolbarExItem item)
		{
			if (ItemCommand != null)
				ItemCommand(this, new ItemCommandArgs(item));
		}

		internal ControlRendering ControlRendering { get; set; }

		internal void InvalidateItem(ToolbarExItem item)
		{
			// Marks the whole layout stale rather than only the item's rectangle, because a change
			// to one item can shift the others.
			_isLayoutValid = false;
			InvalidateSafely();
		}

		private void InvalidateSafely()
		{
			// If called from a thread other than the UI thread, it re-enters itself on the UI
			// thread with a blocking Invoke, because Invalidate must run there.
			if (InvokeRequired)
			{
				MethodInvoker method = InvalidateSafely;
				Invoke(method);
				return;
			}

			Invalidate(true);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			// Recomputed on every layout pass, for example after a resize, because right-aligned
			// positions depend on ClientSize.Width.
			InvalidateLayout();
			EnsureLayoutItems();
			base.OnLayout(levent);
		}
		private void InvalidateLayout()
		{
			_isLayoutValid = false;
			Invalidate();
		}

		private void EnsureLayoutItems()
		{
			if (_isLayoutValid)
			{
				return;
			}

			// sort items
			ToolbarExItem[] sortedItems = Items.ToArray();
			// Stable insertion sort by Alignment; Left sorts before Right. Example: [R1, L1, L2]
			// becomes [L1, R1, L2] and then [L1, L2, R1]. Hidden items are never picked up to
			// move, but visible items can still shift past them.
			for (int i = 0; i < sortedItems.Length; i++)
			{
				ToolbarExItem item = sortedItems[i];
				if (item.Visible)
				{
					int newIndex = i;
					// shift previous items down
					while (newIndex > 0 &&
						 item.Alignment < sortedItems[newIndex - 1].Alignment)
					{
						sortedItems[newIndex] = sortedItems[newIndex - 1];
						newIndex--;
					}
					// insert item
					sortedItems[newIndex] = item;
				}
			}

			// perform layout using sorted items
			for (int i = 0; i < sortedItems.Length; i++)
			{
				if (sortedItems[i].Visible)
				{
					// TabIndex follows the sorted order. Items are centered vertically: a height
					// of 26 and an item height of 20 give y = 3. Items taller than the toolbar are
					// clamped to y = 0.
					int x = GetItemPlacement(sortedItems, i);
					ToolbarExItem item = sortedItems[i];
					item.TabIndex = i;
					int y = Math.Max(0, (Height - item.Bounds.Height) / 2);
					item.Bounds = new Rectangle(x, y, item.Bounds.Width, item.Bounds.Height);
				}
			}

			_isLayoutValid = true;
		}

		private int GetItemPlacement(ToolbarExItem[] items, int itemIndex)
		{
			// x starts at one spacing and adds width plus spacing for each visible item before
			// this one. At the first visible right-aligned item, the spare width is added once.
			// Example: width 200, two 20-pixel items (left, then right), spacing 2: the total is
			// 46 and the spare width is 154. The left item sits at x = 2. The right item is placed
			// at 2 + 22 + 154 = 178, leaving 2 pixels at the right edge.
			int xPos = Renderer.ItemSpacing;
			bool fixRightItemsPadding = false;

			for (int i = 0; i <= itemIndex; i++)
			{
				ToolbarExItem item = items[i];
				if (!item.Visible) continue;

				if (item.Alignment == LeftRightAlignment.Right &&
					 fixRightItemsPadding == false)
				{
					int diff = ClientSize.Width - GetTotalItemWidth();

					// When the items do not fit, the right-aligned group directly follows the
					// left-aligned group.
					if (diff > 0)
					{
						xPos += diff;
					}
					fixRightItemsPadding = true;
				}

				// Stops before adding this item's own width, so the result is its left edge.
				if (i == itemIndex) break;
				xPos += item.Bounds.Width + Renderer.ItemSpacing;
			}
			return xPos;
		}

		/// <summary>
		/// One leading spacing, plus width and spacing for each visible item; the sum does not
		/// depend on order.
		/// </summary>
		private int GetTotalItemWidth()
		{
			int width = Renderer.ItemSpacing;
			foreach (ToolbarExItem item in Items)
			{
				if (item.Visible)
				{
					width += item.Bounds.Width + Renderer.ItemSpacing;
				}
			}
			return width;
		}

		/// <summary>
		/// Fills whatever width the stack layout offers and keeps its own height.
		/// </summary>
		public Size GetDesiredSize(Size availableSize)
		{
			return new Size(availableSize.Width, Height);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _toolTip != null)
			{
				_toolTip.Dispose();
				_toolTip = null;
			}
			base.Dispose(disposing);
		}
	}

	internal class ToolbarExRenderArgs
	{
		private readonly ToolbarEx _toolbar;
		private readonly Graphics _graphics;
		private readonly Rectangle _bounds;

		public ToolbarExRenderArgs(ToolbarEx toolbar, Rectangle bounds, Graphics graphics)
		{
			_bounds = bounds;
			_toolbar = toolbar;
			_graphics = graphics;
		}

		public Graphics Graphics => _graphics;

		public Rectangle Bounds => _bounds;

		public ToolbarEx Toolbar => _toolbar;

		public ControlRendering ControlRendering => Toolbar.ControlRendering;
	}

	internal class ToolbarExDefaultRenderer : IToolbarExRenderer
	{
		public ToolbarExDefaultRenderer()
		{
		}

		public void RenderToolbarBackground(ToolbarExRenderArgs e)
		{
			// A 90-degree gradient fills the background from top to bottom, going from the start
			// color to the end color.
			using (var brush = new System.Drawing.Drawing2D.LinearGradientBrush(e.Bounds, e.ControlRendering.Colors.ToolbarBackgroundStart, e.ControlRendering.Colors.ToolbarBackgroundEnd, 90f))
			{
				e.Graphics.FillRectangle(brush, e.Bounds);
			}
		}

		public void RenderToolbarButton(ToolbarExItemRenderArgs e)
		{
			if (!e.Item.Visible)
			{
				return;
			}
			// Enabled items get a filled background when hovered or selected. SelectedHighlight is
			// used only when the item is both hovered and selected; otherwise the Selected color
			// is used.
			if (e.Item.Enabled)
			{
				Color color = e.ControlRendering.Colors.Selected;
				if (e.IsMouseOver)
				{
					if (e.Item.Selected)
					{
						color = e.ControlRendering.Colors.SelectedHighlight;
					}
					using (SolidBrush brush = new SolidBrush(color))
					{
						e.Graphics.FillRectangle(brush, e.Bounds);
					}
				}
				else if (e.Item.Selected)
				{
					using (SolidBrush brush = new SolidBrush(color))
					{
						e.Graphics.FillRectangle(brush, e.Bounds);
					}
				}
			}
			if (e.Item.Enabled)
			{
				if (e.IsMouseOver || e.Item.Selected)
				{
					using (Pen pen = new Pen(e.ControlRendering.Colors.ActiveCaptionStart, 1F))
					{
						Rectangle rect = e.Item.Bounds;
						// DrawRectangle draws one pixel beyond the width and height, so the border
						// is shrunk to stay inside the item.
						rect.Width -= 1;
						rect.Height -= 1;
						e.Graphics.DrawRectangle(pen, rect);
					}
				}
			}
			// The item must be a ToolbarItemBase, because this direct cast throws otherwise. The
			// image is centered: a 16-pixel image in 20-pixel bounds is offset by 2.
			Image image = ((ToolbarItemBase)e.Item).Image;
			if (image != null)
			{
				int x = e.Bounds.Left + Math.Max(0, (e.Bounds.Width - image.Width) / 2);
				int y = e.Bounds.Top + Math.Max(0, (e.Bounds.Height - image.Height) / 2);
				var rect = new Rectangle(x, y, image.Width, image.Height);
				if (e.Item.Enabled)
				{
					e.ControlRendering.DrawImage(e.Graphics, image, rect);
				}
				else
				{
					e.ControlRendering.DrawImageDisabled(e.Graphics, image, rect);
				}
			}
			if (e.Focused)
			{
				Rectangle focusRect = e.Bounds;
				focusRect.Inflate(-1, -1);
				ControlPaint.DrawFocusRectangle(e.Graphics, focusRect);
			}
		}

		public void RenderSeparator(ToolbarExItemRenderArgs e)
		{
		}

		/// <summary>
		/// Pixels placed before the first item, between items and after the last item.
		/// </summary>
		public int ItemSpacing => 2;
	}

	internal class ToolbarExItemRenderArgs : ToolbarExRenderArgs
	{
		private readonly ToolbarExItem _item;

		public ToolbarExItemRenderArgs(ToolbarEx toolbar, Rectangle bounds, Graphics graphics, ToolbarExItem item)
			: base(toolbar, bounds, graphics)
		{
			_item = item;
		}

		public ToolbarExItem Item => _item;

		/// <summary>
		/// Evaluated at render time from the current cursor position, converted to toolbar client
		/// coordinates.
		/// </summary>
		public bool IsMouseOver => Item.Bounds.Contains(Toolbar.PointToClient(Cursor.Position));

		public bool Focused => Item.Focused && Toolbar.ShowFocusCues;
	}

	/// <summary>
	/// Toolbar item for displaying an animated image.
	/// </summary>
	internal sealed class ToolbarAnimatedImageItem : ToolbarExItem
	{
		private bool _isDisposed;
		private Bitmap _waitImage;
		private bool _currentlyAnimating;

		public ToolbarAnimatedImageItem()
		{
			// create wait image indicator
			_waitImage = CommonResources.wait;
			Bounds = new Rectangle(0, 0, _waitImage.Width, _waitImage.Height);

			// animate the image
			ImageAnimator.Animate(_waitImage, FrameChangedHandler);
		}

		private void FrameChangedHandler(object sender, EventArgs e)
		{
			// Frame events come from the image animator, not the UI thread. The parent is captured
			// once, checked for being alive and having a handle (which BeginInvoke needs), and
			// then asked to repaint only this item's area asynchronously.
			var parent = Parent;
			if (parent != null && !parent.Disposing && !parent.IsDisposed && parent.IsHandleCreated)
			{
				parent.BeginInvoke(new MethodInvoker(() =>
				{
					parent.Invalidate(Bounds);
				}));
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// start or stop the animation according to the item's visible and enabled state
			AnimateImage();
			// make sure the image exists
			if (_waitImage != null)
			{
				// update the animation frame
				ImageAnimator.UpdateFrames(_waitImage);
				// paint the image
				e.Graphics.DrawImage(_waitImage, Bounds);
			}
		}
		private void AnimateImage()
		{
			AnimateImage(Visible && Enabled); // animate only while the item is visible and enabled
		}

		private void AnimateImage(bool animate) // keep animation in step with the requested state
		{
			// Acts only on a state change, so Animate and StopAnimate are not repeated. The flag
			// changes only when an image exists.
			if (animate != _currentlyAnimating)
			{
				if (animate)
				{
					// start the animation
					if (_waitImage != null)
					{
						ImageAnimator.Animate(_waitImage, FrameChangedHandler);
						_currentlyAnimating = animate;
					}
				}
				else
				{
					// stop the animation
					if (_waitImage != null)
					{
						ImageAnimator.StopAnimate(_waitImage, FrameChangedHandler);
						_currentlyAnimating = animate;
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The guard makes disposal run once. The animation is stopped before the image it uses
			// is disposed.
			if (!_isDisposed)
			{
				if (disposing)
				{
					AnimateImage(false);
				}
				// clean up wait image
				if (_waitImage != null)
				{
					_waitImage.Dispose();
					_waitImage = null;
				}
				_isDisposed = true;
			}
			base.Dispose(disposing);
		}
	}

	internal class ToolbarButton : ToolbarItemBase
	{
		/// <summary>
		/// A hosted child control gives the button focus, keyboard handling, click handling and a
		/// tooltip target.
		/// </summary>
		private readonly ToolbarButtonControl _buttonControl;

		public ToolbarButton()
		{
			_buttonControl = new ToolbarButtonControl(this);
			Bounds = new Rectangle(0, 0, 20, 20);
		}

		internal override Control Control => _buttonControl;


		/// <summary>  
		/// Toolbar button control.
		/// </summary>
		private sealed class ToolbarButtonControl : Control
		{
			private readonly ToolbarItemBase _owner;

			public ToolbarButtonControl(ToolbarItemBase owner)
			{
				_owner = owner;
				SetStyle(ControlStyles.UserPaint | ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor
					| ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
				SetStyle(ControlStyles.Opaque, false);
				BackColor = Color.Transparent;
				AccessibleRole = AccessibleRole.PushButton;
			}

			protected override void OnClick(EventArgs e)
			{
				try
				{
					// Focus is taken when validation is on or the owner forces it. If validation
					// is on and focus did not move (for example, the previous control cancelled
					// validation), the click is dropped.
					if (CausesValidation || _owner.ForceFocus)
					{
						Focus();
					}
				}
				catch (NullReferenceException)
				{
					// ignore: caused by underlying NativeWindow when clicking toolbar button to close viewer, regardless of CausesValidation setting
				}
				if (!Focused && CausesValidation)
				{
					return;
				}
				base.OnClick(e);
				try
				{
					// Errors from the owner's click handling are shown as a warning box instead of
					// propagating out of the event.
					_owner.OnClick();
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message, CommonResources.WarningCaption,
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}

			/// <summary>
			/// Repaints so the focus cue appears or disappears.
			/// </summary>
			protected override void OnGotFocus(EventArgs e)
			{
				base.OnGotFocus(e);
				Invalidate();
			}

			protected override void OnLostFocus(EventArgs e)
			{
				base.OnLostFocus(e);
				Invalidate();
			}

			protected override void OnMouseEnter(EventArgs e)
			{
				// Repaints so the hover state follows the pointer.
				base.OnMouseEnter(e);
				Invalidate();
			}

			protected override void OnMouseLeave(EventArgs e)
			{
				base.OnMouseLeave(e);
				Invalidate();
			}

			protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
			{
				// Enter or Space, without modifiers, runs the same focus and validation path as a
				// mouse click and is reported as handled.
				if (keyData == Keys.Return || keyData == Keys.Space)
				{
					OnClick(EventArgs.Empty);
					return true;
				}
				return base.ProcessCmdKey(ref msg, keyData);
			}
		}
	}
}
