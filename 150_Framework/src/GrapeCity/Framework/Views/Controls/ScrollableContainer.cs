/*
 * Hosts one content element that exposes IScrollContent, and keeps its logical viewport in step
 * with a pair of lazily created scroll bars, a corner gripper, a middle-button mouse navigator,
 * the wheel, keys and pan gestures. Layout (OnLayout) sizes the content to the client area minus
 * any visible bars, then copies the content's overflow into the bars' ranges. Bar moves are pushed
 * into the content's LogicViewPort, and the content's LogicViewPortChanged event pushes positions
 * back into the bars. A lock counter and two flags stop that two-way sync from feeding back into
 * itself. The nested panel is a ready content type that scrolls by shifting its own children.
 */
using GrapeCity.Framework.Drawing;
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Forms;
using GrapeCity.Framework.Views.Windows;

namespace GrapeCity.Framework.Views.Controls
{
	[Serializable]
	internal class ScrollableContainer : ControlBase
	{
		/// <summary>
		/// Content that scrolls by moving its children: the bounding box of all IVisual children is
		/// the logical area, and the panel's own Size is the visible window.
		/// </summary>
		internal class ScrollContentPanel : ControlBase, IScrollContent
		{
			/// <summary>
			/// Returns the union of the bounds of every child that exposes IVisual, or
			/// Rectangle.Empty when there is none. The inner loop reuses i, so once the first
			/// visual is found the inner pass covers all children and the outer loop ends with it.
			/// </summary>
			private Rectangle CalculateCombindRectangle()
			{
				Rectangle result = Rectangle.Empty;
				int count = base.Children.Count;
				for (int i = 0; i < count; i++)
				{
					IVisual visual = base.Children[i].Query<IVisual>();
					if (visual != null)
					{
						result = new Rectangle(visual.Location, visual.Size);
						count = base.Children.Count;
						for (i = 0; i < count; i++)
						{
							visual = base.Children[i].Query<IVisual>();
							if (visual != null)
							{
								result = Rectangle.Union(result, new Rectangle(visual.Location, visual.Size));
							}
						}
					}
				}
				return result;
			}

			/// <summary>
			/// Width and height of the children's combined bounds; it changes when children are
			/// added, moved or resized.
			/// </summary>
			public System.Drawing.Size LogicSize
			{
				get
				{
					return CalculateCombindRectangle().Size;
				}
			}

			/// <summary>
			/// The viewport position is the negated top-left of the children's bounds: if the union
			/// starts at (-30, -10), the view is scrolled to (30, 10). The viewport size is always
			/// the panel's Size.
			/// </summary>
			public Rectangle LogicViewPort
			{
				get
				{
					Point location = CalculateCombindRectangle().Location;
					location.X = -location.X;
					location.Y = -location.Y;
					return new Rectangle(location, Size);
				}
				set
				{
					// Setting moves every visual child by the negated location difference: going
					// from X 30 to X 50 shifts each child 20 pixels left, so the getter then
					// reports 50. A value that differs only in size moves nothing but still raises
					// the event.
					Rectangle logicViewPort = LogicViewPort;
					if (logicViewPort != value)
					{
						int count = base.Children.Count;
						for (int i = 0; i < count; i++)
						{
							IVisual visual = base.Children[i].Query<IVisual>();
							if (visual == null)
							{
								continue;
							}
							System.Drawing.Point location = visual.Location;
							location.Offset(-(value.X - logicViewPort.X), -(value.Y - logicViewPort.Y));
							visual.Location = location;
						}
						OnLogicViewPortChanged(EventArgs.Empty);
					}
				}
			}

			public event EventHandler LogicSizeChanged;

			protected virtual void OnLogicSizeChanged(EventArgs e)
			{
				if (this.LogicSizeChanged != null)
				{
					this.LogicSizeChanged(this, e);
				}
			}

			public event EventHandler LogicViewPortChanged;

			protected virtual void OnLogicViewPortChanged(EventArgs e)
			{
				if (this.LogicViewPortChanged != null)
				{
					this.LogicViewPortChanged(this, e);
				}
			}

			/// <summary>
			/// One page of scrolling is the panel's visible height; the granularity of 1 means any
			/// pixel offset is a valid stop.
			/// </summary>
			public int ViewVerticalUnitSize => Size.Height;

			public int ViewVerticalGranularity => 1;

			public int ViewHorizontalUnitSize => Size.Width;

			public int ViewHorizontalGranularity => 1;

			public int MouseWheelChange => 5;

			/// <summary>
			/// Raising LogicSizeChanged on focus changes makes a listening container run its layout
			/// again.
			/// </summary>
			protected override void OnGotFocus(FocusEventArgs e)
			{
				OnLogicSizeChanged(EventArgs.Empty);
				base.OnGotFocus(e);
			}

			protected override void OnLostFocus(FocusEventArgs e)
			{
				OnLogicSizeChanged(EventArgs.Empty);
				base.OnLostFocus(e);
			}
		}

		/// <summary>
		/// Navigator window that passes each message it gets, after its own handling, to the owning
		/// container's ReceiveWndMessage.
		/// </summary>
		private class ContainerMouseNavigator : MouseNavigator
		{
			private ScrollableContainer scrollableect;

			public ContainerMouseNavigator(ScrollableContainer ect, MouseNavigator.IMouseNavigatorResources resources)
				: base(resources)
			{
				scrollableect = ect;
			}

			public ContainerMouseNavigator(ScrollableContainer ect)
			{
				scrollableect = ect;
			}

			protected override void WndProc(ref Message m)
			{
				base.WndProc(ref m);
				scrollableect.ReceiveWndMessage(ref m);
			}
		}

		private ScrollBarMode _horizontalScrollBarMode;

		private ScrollBarMode _verticalScrollBarMode;

		private bool _smoothScroll;

		private bool _showMouseNavigator;

		private bool _showSizeGripper;

		private SizeGripMode _sizeGripperMode;

		private bool _useCrossMouseNavigatorMode;

		private int _mouseWheelChange;

		private MouseNavigator _mouseNavigator;

		private HorizontalScrollBar _horizontalScrollBar;

		private VerticalScrollBar _verticalScrollBar;

		private ControlBase _gripper;

		private IElement _content;

		private EventHandler _logicSizeChanged;

		private EventHandler _logicViewPortChanged;

		private EventHandler _contentViewSizeChanged;

		/// <summary>
		/// Nesting counter. While it is above zero, OnScrollBarViewPortChanged ignores bar changes,
		/// so setting bar ranges does not scroll the content.
		/// </summary>
		private int _scrollBarViewLock;

		/// <summary>
		/// Set when a key stops the mouse navigator, so that the key's KeyPress and KeyUp are
		/// swallowed as well. PreviewKeyUp clears it.
		/// </summary>
		private bool _isKillKeyMessage;

		/// <summary>
		/// Windows virtual-key code of the Alt (menu) key, which does not end navigation.
		/// </summary>
		private const int VK_MENU = 18;

		/// <summary>
		/// True while a navigator or pan gesture writes the content viewport directly; bar changes
		/// during that time are not applied back to the content.
		/// </summary>
		private bool _mouseNavigatorSetValue;

		/// <summary>
		/// True while the container itself moves the bars to match the content, for example after
		/// snapping, so those bar changes are not applied back to the content.
		/// </summary>
		private bool _internalAdjustScrollBarValue;

		public ScrollableContainer()
		{
			_horizontalScrollBarMode = ScrollBarMode.Automatic;
			_verticalScrollBarMode = ScrollBarMode.Automatic;
			_smoothScroll = true;
			_showMouseNavigator = true;
			_sizeGripperMode = SizeGripMode.BottomRightConer;
			_mouseWheelChange = 8;
			// Handlers are cached in fields so the same delegate instances can later be detached
			// from the content.
			_logicSizeChanged = OnLogicSizeChanged;
			_logicViewPortChanged = OnLogicViewPortChanged;
			_contentViewSizeChanged = OnContentViewSizeChanged;
			SetStyle(ControlStyles.Selectable, false);
		}

		/// <summary>
		/// Detaches from the content's events; the content must expose IScrollContent, since the
		/// query result is used without a null check.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && Content != null)
			{
				IScrollContent scrollContent = Content.Query<IScrollContent>();
				scrollContent.LogicSizeChanged -= _logicSizeChanged;
				scrollContent.LogicViewPortChanged -= _logicViewPortChanged;
			}
			base.Dispose(disposing);
		}

		public bool UseCrossMouseNavigatorMode
		{
			get
			{
				return _useCrossMouseNavigatorMode;
			}
			set
			{
				_useCrossMouseNavigatorMode = value;
			}
		}

		public bool ShowMouseNavigator
		{
			get
			{
				return _showMouseNavigator;
			}
			set
			{
				_showMouseNavigator = value;
			}
		}

		public virtual ScrollBarMode HorizontalScrollBarMode
		{
			get
			{
				return _horizontalScrollBarMode;
			}
			set
			{
				// A new mode reruns layout, which shows or hides the bar, and then repaints the
				// client area.
				if (_horizontalScrollBarMode != value)
				{
					_horizontalScrollBarMode = value;
					PerformLayout();
					Refresh(base.ClientRectangle, eraseBackground: false);
				}
			}
		}

		public virtual ScrollBarMode VerticalScrollBarMode
		{
			get
			{
				return _verticalScrollBarMode;
			}
			set
			{
				if (_verticalScrollBarMode != value)
				{
					_verticalScrollBarMode = value;
					PerformLayout();
					Refresh(base.ClientRectangle, eraseBackground: false);
				}
			}
		}

		public bool IsHorizontalScrollBarShown => _horizontalScrollBar != null && _horizontalScrollBar.Visible;

		public bool IsVerticalScrollBarShown => _verticalScrollBar != null && _verticalScrollBar.Visible;

		/// <summary>
		/// When false, thumb drags, the middle-button navigator and pan gestures do not move the
		/// content.
		/// </summary>
		public virtual bool SmoothScroll
		{
			get
			{
				return _smoothScroll;
			}
			set
			{
				if (_smoothScroll != value)
				{
					_smoothScroll = value;
				}
			}
		}

		public bool ShowSizeGrip
		{
			get
			{
				return _showSizeGripper;
			}
			set
			{
				if (_showSizeGripper != value)
				{
					_showSizeGripper = value;
					PerformLayout();
					base.Refresh();
				}
			}
		}

		public SizeGripMode SizeGripMode
		{
			get
			{
				return _sizeGripperMode;
			}
			set
			{
				if (_sizeGripperMode != value)
				{
					_sizeGripperMode = value;
					PerformLayout();
					base.Refresh();
				}
			}
		}

		public IElement Content => _content;

		public int MouseWheelChange
		{
			get
			{
				return _mouseWheelChange;
			}
			set
			{
				_mouseWheelChange = value;
			}
		}

		/// <summary>
		/// Created on first access, from CreateVerticalScrollBar or a default bar. It starts hidden
		/// with zero ranges. Once both bars exist, the one created second adds the gripper, so the
		/// gripper becomes a child only once.
		/// </summary>
		public VerticalScrollBar VerticalScrollBar
		{
			get
			{
				if (_verticalScrollBar == null)
				{
					_verticalScrollBar = CreateVerticalScrollBar();
					if (_verticalScrollBar == null)
					{
						_verticalScrollBar = new VerticalScrollBar();
					}
					_verticalScrollBar.Visible = false;
					_verticalScrollBar.LogicSize = 0;
					_verticalScrollBar.LogicViewPort = 0;
					_verticalScrollBar.ViewPort = 0;
					base.Children.Add(_verticalScrollBar);
					_verticalScrollBar.Scroll += OnScrollBarScroll;
					_verticalScrollBar.ViewPortChanged += OnScrollBarViewPortChanged;
					if (_horizontalScrollBar != null)
					{
						base.Children.Add(Gripper);
					}
				}
				return _verticalScrollBar;
			}
		}

		public HorizontalScrollBar HorizontalScrollBar
		{
			get
			{
				if (_horizontalScrollBar == null)
				{
					_horizontalScrollBar = CreateHorizontalScrollBar();
					if (_horizontalScrollBar == null)
					{
						_horizontalScrollBar = new HorizontalScrollBar();
					}
					_horizontalScrollBar.Visible = false;
					_horizontalScrollBar.LogicSize = 0;
					_horizontalScrollBar.LogicViewPort = 0;
					_horizontalScrollBar.ViewPort = 0;
					base.Children.Add(_horizontalScrollBar);
					_horizontalScrollBar.Scroll += OnScrollBarScroll;
					_horizontalScrollBar.ViewPortChanged += OnScrollBarViewPortChanged;
					if (_verticalScrollBar != null)
					{
						base.Children.Add(Gripper);
					}
				}
				return _horizontalScrollBar;
			}
		}

		/// <summary>
		/// Created on first access, from CreateGripper or a default control, sized to the bar
		/// thicknesses and hidden. LayoutContentScrollBar places it and shows it only when both
		/// bars are visible.
		/// </summary>
		protected ControlBase Gripper
		{
			get
			{
				if (_gripper == null)
				{
					_gripper = CreateGripper();
					if (_gripper == null)
					{
						_gripper = new ThemeColorControl();
					}
					_gripper.Width = VerticalScrollBarWidth;
					_gripper.Height = HorizontalScrollBarHeight;
					_gripper.Visible = false;
				}
				return _gripper;
			}
		}

		/// <summary>
		/// Control area minus padding, clamped to no less than zero. A 100x50 control with 10
		/// padding on each side gives (10, 10, 80, 30).
		/// </summary>
		private Rectangle ClientContent
		{
			get
			{
				Padding padding = base.Padding;
				Rectangle result = new Rectangle(padding.Left, padding.Top, base.Size.Width - padding.Left - padding.Right, base.Size.Height - padding.Top - padding.Bottom);
				if (result.Width < 0)
				{
					result.Width = 0;
				}
				if (result.Height < 0)
				{
					result.Height = 0;
				}
				return result;
			}
		}

		/// <summary>
		/// Upper scroll limit. Once the bar exists, this is the range UpdateScrollBarAdapterValue
		/// stored in it. Without a bar, it is the current overflow, content width minus viewport
		/// width, or 0 when the content fits. Content must not be null.
		/// </summary>
		protected int HorizontalMaximum
		{
			get
			{
				IScrollContent logicSize = Content.Query<IScrollContent>();
				System.Drawing.Size outerLogicSize = GetContentSize(logicSize.LogicSize);
				if (_horizontalScrollBar != null)
				{
					return _horizontalScrollBar.LogicSize;
				}
				if (outerLogicSize.Width > logicSize.LogicViewPort.Width)
				{
					return outerLogicSize.Width - logicSize.LogicViewPort.Width;
				}
				return 0;
			}
		}

		/// <summary>
		/// Lower scroll limit: the bar's LogicViewPort, which UpdateScrollBarAdapterValue sets to
		/// 0, or 0 when there is no bar.
		/// </summary>
		protected int HorizontalMinimum
		{
			get
			{
				if (_horizontalScrollBar != null)
				{
					return _horizontalScrollBar.LogicViewPort;
				}
				return 0;
			}
		}

		protected int VerticalMaximum
		{
			get
			{
				IScrollContent logicSize = Content.Query<IScrollContent>();
				System.Drawing.Size outerLogicSize = GetContentSize(logicSize.LogicSize);
				if (_verticalScrollBar != null)
				{
					return _verticalScrollBar.LogicSize;
				}
				if (outerLogicSize.Height > logicSize.LogicViewPort.Height)
				{
					return outerLogicSize.Height - logicSize.LogicViewPort.Height;
				}
				return 0;
			}
		}

		protected int VerticalMinimum
		{
			get
			{
				if (_verticalScrollBar != null)
				{
					return _verticalScrollBar.LogicViewPort;
				}
				return 0;
			}
		}

		public void ResetBackColor()
		{
			BackColor = System.Windows.Forms.Control.DefaultBackColor;
		}

		/// <summary>
		/// Swaps the hosted element and returns the previous one, which may be null. The old
		/// content is removed and unhooked before the new one is added and hooked. Layout runs
		/// next, and focus moves into the new content only if the container had keyboard focus and
		/// the content can take it.
		/// </summary>
		public IElement ReplaceContent(IElement content)
		{
			if (Content != null)
			{
				base.Children.Remove(Content);
				IScrollContent num = Content.Query<IScrollContent>();
				num.LogicSizeChanged -= _logicSizeChanged;
				num.LogicViewPortChanged -= _logicViewPortChanged;
			}
			IElement content2 = _content;
			_content = content;
			if (Content != null)
			{
				base.Children.Add(Content);
				IScrollContent num2 = Content.Query<IScrollContent>();
				num2.LogicSizeChanged += _logicSizeChanged;
				num2.LogicViewPortChanged += _logicViewPortChanged;
			}
			PerformLayout();
			if (IsKeyboardFocused && Content is ControlBase && (Content as ControlBase).CanFocus)
			{
				((InteractiveVisual)(Content as ControlBase)).SetFocus();
			}
			Refresh();
			return content2;
		}

		protected virtual HorizontalScrollBar CreateHorizontalScrollBar()
		{
			return null;
		}

		protected virtual VerticalScrollBar CreateVerticalScrollBar()
		{
			return null;
		}

		protected virtual ControlBase CreateGripper()
		{
			return null;
		}

		/// <summary>
		/// Gives both bars (creating them if needed) a one-pixel small step and a page step equal
		/// to the control size, or 8 when that size is zero.
		/// </summary>
		protected virtual void InitializeScrollBars()
		{
			VerticalScrollBar.SmallChange = 1;
			VerticalScrollBar.LargeChange = ((Size.Height > 0) ? Size.Height : 8);
			HorizontalScrollBar.SmallChange = 1;
			HorizontalScrollBar.LargeChange = ((Size.Width > 0) ? Size.Width : 8);
			MouseWheelChange = 8;
		}

		/// <summary>
		/// Runs only after a bar exists, although the getters below then create the other bar too.
		/// Step sizes and the wheel amount come from the content, so a ScrollContentPanel sets the
		/// wheel change to 5. Ranges are rewritten under the lock, and a bar is enabled only when
		/// the content overflows its viewport and is at least one granularity step long. The
		/// content position is then clamped into the new range.
		/// </summary>
		private void SetScrollBarValue()
		{
			if (_horizontalScrollBar != null || _verticalScrollBar != null)
			{
				IScrollContent logicSize = Content.Query<IScrollContent>();
				System.Drawing.Size outerLogicSize = GetContentSize(logicSize.LogicSize);
				VerticalScrollBar.SmallChange = logicSize.ViewVerticalGranularity;
				VerticalScrollBar.LargeChange = logicSize.ViewVerticalUnitSize;
				HorizontalScrollBar.SmallChange = logicSize.ViewHorizontalGranularity;
				HorizontalScrollBar.LargeChange = logicSize.ViewHorizontalUnitSize;
				MouseWheelChange = logicSize.MouseWheelChange;
				_scrollBarViewLock++;
				UpdateScrollBarAdapterValue();
				_scrollBarViewLock--;
				if (outerLogicSize.Height > logicSize.LogicViewPort.Height && outerLogicSize.Height >= logicSize.ViewVerticalGranularity)
				{
					VerticalScrollBar.Enabled = true;
				}
				else
				{
					VerticalScrollBar.Enabled = false;
				}
				if (outerLogicSize.Width > logicSize.LogicViewPort.Width && outerLogicSize.Width >= logicSize.ViewHorizontalGranularity)
				{
					HorizontalScrollBar.Enabled = true;
				}
				else
				{
					HorizontalScrollBar.Enabled = false;
				}
			}
			UpdateContentLocation();
		}

		/// <summary>
		/// Both bar ranges start at 0 and end at the overflow, clamped at zero: content height 500
		/// with a viewport of 200 gives a vertical range of 0 to 300.
		/// </summary>
		protected virtual void UpdateScrollBarAdapterValue()
		{
			IScrollContent logicSize = Content.Query<IScrollContent>();
			System.Drawing.Size outerLogicSize = GetContentSize(logicSize.LogicSize);
			VerticalScrollBar.LogicViewPort = 0;
			VerticalScrollBar.LogicSize = ((outerLogicSize.Height - logicSize.LogicViewPort.Height < 0) ? 0 : (outerLogicSize.Height - logicSize.LogicViewPort.Height));
			HorizontalScrollBar.LogicViewPort = 0;
			HorizontalScrollBar.LogicSize = ((outerLogicSize.Width - logicSize.LogicViewPort.Width < 0) ? 0 : (outerLogicSize.Width - logicSize.LogicViewPort.Width));
		}

		private void OnLogicSizeChanged(object sender, EventArgs e)
		{
			PerformLayout();
		}

		private void OnContentViewSizeChanged(object sender, EventArgs e)
		{
			PerformLayout();
		}

		/// <summary>
		/// A viewport move whose overflow no longer matches the stored bar ranges needs a full
		/// layout. Otherwise the bars only need to follow the new position.
		/// </summary>
		private void OnLogicViewPortChanged(object sender, EventArgs e)
		{
			if (NeedsLayoutUpdate())
			{
				PerformLayout();
			}
			else
			{
				UpdateContentLocation();
			}
		}

		/// <summary>
		/// Compares the current overflow, raised to the lower limit, with the stored maximum. With
		/// a stored vertical maximum of 300, content growing to 600 over a 200 viewport gives 400,
		/// so the result is true. Without bars, a negative overflow is raised to 0 and matches the
		/// computed maximum of 0.
		/// </summary>
		protected virtual bool NeedsLayoutUpdate()
		{
			IScrollContent logicSize = Content.Query<IScrollContent>();
			System.Drawing.Size outerLogicSize = GetContentSize(logicSize.LogicSize);
			System.Drawing.Size size = new System.Drawing.Size(outerLogicSize.Width - logicSize.LogicViewPort.Width, outerLogicSize.Height - logicSize.LogicViewPort.Height);
			int horizontalMaximum = HorizontalMaximum;
			int horizontalMinimum = HorizontalMinimum;
			int verticalMaximum = VerticalMaximum;
			int verticalMinimum = VerticalMinimum;
			if (size.Width < horizontalMinimum)
			{
				size.Width = horizontalMinimum;
			}
			if (size.Height < verticalMinimum)
			{
				size.Height = verticalMinimum;
			}
			if (size.Width != horizontalMaximum || size.Height != verticalMaximum)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Content-less containers skip the scroll layout; the order matters because
		/// SetScrollBarValue reads the visibility and sizes set by LayoutContentScrollBar.
		/// </summary>
		protected override void OnLayout(EventArgs e)
		{
			if (Content != null)
			{
				LayoutContentScrollBar();
				SetScrollBarValue();
			}
			base.OnLayout(e);
		}

		protected virtual int HorizontalScrollBarHeight => SystemInformation.HorizontalScrollBarHeight;

		protected virtual int VerticalScrollBarWidth => SystemInformation.VerticalScrollBarWidth;

		/// <summary>
		/// Resizing the content can change its own LogicSize or LogicViewPort (the panel's viewport
		/// size is its Size), which can change whether a bar is needed. The pass therefore repeats
		/// until both values come back unchanged. After the fifth pass the loop gives up and hides
		/// both bars and the gripper.
		/// </summary>
		private void LayoutContentScrollBar()
		{
			int horizontalScrollBarHeight = HorizontalScrollBarHeight;
			int verticalScrollBarWidth = VerticalScrollBarWidth;
			IScrollContent logicSize = _content.Query<IScrollContent>();
			System.Drawing.Size logicSize2;
			Rectangle logicViewPort;
			int num = 0;
			do
			{
				num++;
				Rectangle clientContent = ClientContent;
				System.Drawing.Size size = clientContent.Size;
				logicSize2 = logicSize.LogicSize;
				logicViewPort = logicSize.LogicViewPort;
				System.Drawing.Size outerLogicSize = GetContentSize(logicSize2);
				bool flag = false;
				bool showVertical = false;
				// A bar is considered only when the client area is at least as wide as the bar.
				// Shown always takes its width. Automatic takes it only when the content is taller
				// than the viewport and at least one granularity step tall. Other modes hide the
				// bar.
				if (clientContent.Size.Width >= verticalScrollBarWidth)
				{
					if (VerticalScrollBarMode == ScrollBarMode.Shown)
					{
						size.Width -= verticalScrollBarWidth;
						VerticalScrollBar.Visible = true;
						showVertical = true;
					}
					else if (VerticalScrollBarMode == ScrollBarMode.Automatic)
					{
						// For example, in a 300x200 client with 17-pixel bars, content 500x150
						// needs no vertical bar (150 <= 200) but needs a horizontal one (500 >
						// 300). The content becomes 300x183, and the second pass finds the same
						// result and stops.
						if (outerLogicSize.Height <= logicSize.LogicViewPort.Height || outerLogicSize.Height < logicSize.ViewVerticalGranularity)
						{
							if (_verticalScrollBar != null)
							{
								_verticalScrollBar.Visible = false;
							}
							showVertical = false;
						}
						else
						{
							size.Width -= verticalScrollBarWidth;
							VerticalScrollBar.Visible = true;
							showVertical = true;
						}
					}
					else
					{
						if (_verticalScrollBar != null)
						{
							_verticalScrollBar.Visible = false;
						}
						showVertical = false;
					}
				}
				else
				{
					if (_verticalScrollBar != null)
					{
						_verticalScrollBar.Visible = false;
					}
					showVertical = false;
				}
				if (clientContent.Size.Height >= horizontalScrollBarHeight)
				{
					if (HorizontalScrollBarMode == ScrollBarMode.Shown)
					{
						size.Height -= horizontalScrollBarHeight;
						HorizontalScrollBar.Visible = true;
						flag = true;
					}
					else if (HorizontalScrollBarMode == ScrollBarMode.Automatic)
					{
						if (outerLogicSize.Width <= logicSize.LogicViewPort.Width || outerLogicSize.Width < logicSize.ViewHorizontalGranularity)
						{
							if (_horizontalScrollBar != null)
							{
								_horizontalScrollBar.Visible = false;
							}
							flag = false;
						}
						else
						{
							size.Height -= horizontalScrollBarHeight;
							HorizontalScrollBar.Visible = true;
							flag = true;
						}
					}
					else
					{
						if (_horizontalScrollBar != null)
						{
							_horizontalScrollBar.Visible = false;
						}
						flag = false;
					}
				}
				else
				{
					if (_horizontalScrollBar != null)
					{
						_horizontalScrollBar.Visible = false;
					}
					flag = false;
				}
				// A viewport with negative height and width collapses the content area to zero.
				if (logicSize.LogicViewPort.Height < 0)
				{
					if (logicSize.LogicViewPort.Width < 0)
					{
						size = new System.Drawing.Size(0, 0);
					}
				}
				if (_gripper != null)
				{
					// The gripper is always positioned at the client area's bottom-right corner,
					// whatever SizeGripMode says.
					_gripper.Location = new System.Drawing.Point(clientContent.Right - verticalScrollBarWidth, clientContent.Bottom - horizontalScrollBarHeight);
					_gripper.Size = new System.Drawing.Size(verticalScrollBarWidth, horizontalScrollBarHeight);
				}
				if (_horizontalScrollBar != null)
				{
					int width = size.Width;
					int x = clientContent.Left;
					// With a bottom-left grip, the horizontal bar is shortened and shifted right
					// by one bar width. A client narrower than a vertical bar drops the vertical
					// bar and gives the content the full width.
					if (ShowSizeGrip && SizeGripMode == SizeGripMode.BottomLeftConer)
					{
						width -= verticalScrollBarWidth;
						x += verticalScrollBarWidth;
						if (width <= 0)
						{
							width = 0;
						}
						if (clientContent.Width < verticalScrollBarWidth)
						{
							showVertical = false;
							if (_verticalScrollBar != null)
							{
								_verticalScrollBar.Visible = false;
							}
							size.Width = clientContent.Width;
						}
					}
					else if ((ShowSizeGrip && SizeGripMode == SizeGripMode.BottomRightConer) && !showVertical)
					{
						width -= verticalScrollBarWidth;
						if (width <= 0)
						{
							width = 0;
						}
					}
					_horizontalScrollBar.Location = new System.Drawing.Point(x, clientContent.Bottom - horizontalScrollBarHeight);
					_horizontalScrollBar.Size = new System.Drawing.Size(width, horizontalScrollBarHeight);
				}
				if (_verticalScrollBar != null)
				{
					int height = size.Height;
					int y = clientContent.Top;
					if (ShowSizeGrip && SizeGripMode == SizeGripMode.TopRightConer)
					{
						height -= horizontalScrollBarHeight;
						y += horizontalScrollBarHeight;
						if (height <= 0)
						{
							height = 0;
						}
						// With a top-right grip, the horizontal bar is dropped when the client
						// height is less than two bar heights.
						if (clientContent.Height - horizontalScrollBarHeight < horizontalScrollBarHeight)
						{
							flag = false;
							if (_horizontalScrollBar != null)
							{
								_horizontalScrollBar.Visible = false;
							}
							size.Height = clientContent.Height;
						}
					}
					else if ((ShowSizeGrip && SizeGripMode == SizeGripMode.BottomRightConer) && !flag)
					{
						height -= horizontalScrollBarHeight;
						if (height <= 0)
						{
							height = 0;
						}
					}
					_verticalScrollBar.Location = new System.Drawing.Point(clientContent.Right - verticalScrollBarWidth, y);
					_verticalScrollBar.Size = new System.Drawing.Size(verticalScrollBarWidth, height);
				}
				if (ShowSizeGrip && SizeGripMode == SizeGripMode.TopLeftCorner)
				{
					if (clientContent.Width < verticalScrollBarWidth)
					{
						showVertical = false;
						if (_verticalScrollBar != null)
						{
							_verticalScrollBar.Visible = false;
						}
						size.Width = clientContent.Width;
					}
					if (clientContent.Height < horizontalScrollBarHeight)
					{
						flag = false;
						if (_horizontalScrollBar != null)
						{
							_horizontalScrollBar.Visible = false;
						}
						size.Height = clientContent.Height;
					}
				}
				// The gripper appears only when both bars are visible, filling the corner where
				// they meet.
				if (showVertical && flag)
				{
					Gripper.Visible = true;
				}
				else if (_gripper != null)
				{
					_gripper.Visible = false;
				}
				IVisual visual = Content.Query<IVisual>();
				// When the content is hidden but the container is visible, Shown bars stay on
				// screen but disabled and Automatic bars are hidden.
				if (visual != null && !visual.Visible && base.Visible)
				{
					if (VerticalScrollBarMode == ScrollBarMode.Shown)
					{
						VerticalScrollBar.Enabled = false;
					}
					else if (VerticalScrollBarMode == ScrollBarMode.Automatic)
					{
						VerticalScrollBar.Visible = false;
					}
					if (HorizontalScrollBarMode == ScrollBarMode.Shown)
					{
						HorizontalScrollBar.Enabled = false;
					}
					else if (HorizontalScrollBarMode == ScrollBarMode.Automatic)
					{
						HorizontalScrollBar.Visible = false;
					}
				}
				// The content is placed at the top-left of the padded area and sized to what
				// remains after the bars. Assigning the size only on change avoids triggering the
				// content's own size handling needlessly.
				if (visual != null)
				{
					visual.Location = clientContent.Location;
					if (visual.Size != size)
					{
						visual.Size = size;
					}
				}
				if (num > 4)
				{
					if (_gripper != null)
					{
						_gripper.Visible = false;
					}
					if (_horizontalScrollBar != null)
					{
						_horizontalScrollBar.Visible = false;
					}
					if (_verticalScrollBar != null)
					{
						_verticalScrollBar.Visible = false;
					}
					break;
				}
			}
			while (logicSize2 != logicSize.LogicSize || logicViewPort != logicSize.LogicViewPort);
		}

		/// <summary>
		/// Handles only middle clicks aimed at descendants, with smooth scrolling on and no context
		/// menu open. A click while navigation is running stops it. Otherwise navigation starts
		/// only if a bar is enabled, the navigator is allowed, a bar is visible and the click lies
		/// inside the content.
		/// </summary>
		protected override void PreviewMouseDown(MouseEventArgs e, RoutingInfo args)
		{
			if (!args.IsHandled && args.TargetElement != this && Content != null)
			{
				bool flag = false;
				ElementContainerControl elementContainerControl = base.Container as ElementContainerControl;
				if (elementContainerControl != null)
				{
					flag = elementContainerControl.IsContextMenuPopup;
				}
				if (!flag && e.Button == MouseButtons.Middle && SmoothScroll)
				{
					if (_mouseNavigator != null)
					{
						_mouseNavigator.StopNavigation();
						args.IsHandled = true;
					}
					else if (HorizontalScrollBar.Enabled || VerticalScrollBar.Enabled)
					{
						if (!ShowMouseNavigator || (!HorizontalScrollBar.Visible && !VerticalScrollBar.Visible))
						{
							base.PreviewMouseDown(e, args);
							return;
						}
						IVisual visual = Content.Query<IVisual>();
						if (visual != null && !new Rectangle(visual.Location, visual.Size).Contains(PointContainerToVisual(e.Location)))
						{
							base.PreviewMouseDown(e, args);
							return;
						}
						MouseNavigator.MouseNavigatorMode type;
						// The mode follows which bars are both visible and enabled: two bars give
						// Cross or Round, only horizontal gives LeftRight, only vertical gives
						// UpDown.
						if (HorizontalScrollBar.Visible && HorizontalScrollBar.Enabled && VerticalScrollBar.Visible && VerticalScrollBar.Enabled)
						{
							if (UseCrossMouseNavigatorMode)
							{
								type = MouseNavigator.MouseNavigatorMode.Cross;
							}
							else
							{
								type = MouseNavigator.MouseNavigatorMode.Round;
							}
						}
						else if (HorizontalScrollBar.Visible && HorizontalScrollBar.Enabled)
						{
							type = MouseNavigator.MouseNavigatorMode.LeftRight;
						}
						else if (VerticalScrollBar.Visible && VerticalScrollBar.Enabled)
						{
							type = MouseNavigator.MouseNavigatorMode.UpDown;
						}
						else
						{
							base.PreviewMouseDown(e, args);
							return;
						}
						// Control.MousePosition is in screen coordinates, so the navigator is
						// centred on the cursor on screen.
						StartMouseNavigator(System.Windows.Forms.Control.MousePosition, type);
						InteractiveVisual interactiveVisual = Content.Query<InteractiveVisual>();
						// Focus goes to the content, else to the container, else directly to the
						// navigator window.
						if (interactiveVisual != null && !interactiveVisual.SetFocus() && !((InteractiveVisual)this).SetFocus())
						{
							NativeMethods.SetFocus(_mouseNavigator.Handle);
						}
						args.IsHandled = true;
					}
				}
			}
			base.PreviewMouseDown(e, args);
		}

		/// <summary>
		/// While navigation is running, any wheel turn stops it and is consumed. Without Ctrl or
		/// Shift, a visible vertical bar takes the wheel even when disabled, so the horizontal bar
		/// scrolls only when no vertical bar shows. A negative delta moves the position forward by
		/// MouseWheelChange.
		/// </summary>
		protected override void PreviewMouseWheel(MouseEventArgs e, RoutingInfo args)
		{
			if (_mouseNavigator != null)
			{
				_mouseNavigator.StopNavigation();
				args.IsHandled = true;
				return;
			}
			if ((Container.Keyboard.Modifiers & Keys.Control) == Keys.None && (Container.Keyboard.Modifiers & Keys.Shift) == Keys.None)
			{
				if (VerticalScrollBar.Visible)
				{
					if (VerticalScrollBar.Enabled)
					{
						VerticalScrollBar.ViewPort += ((e.Delta < 0) ? MouseWheelChange : (-MouseWheelChange));
					}
				}
				else if (HorizontalScrollBar.Visible && HorizontalScrollBar.Enabled)
				{
					HorizontalScrollBar.ViewPort += ((e.Delta < 0) ? MouseWheelChange : (-MouseWheelChange));
				}
			}
			base.PreviewMouseWheel(e, args);
		}

		protected override void PreviewKeyDown(KeyEventArgs e, RoutingInfo args)
		{
			// Any key but Alt stops a running navigation and is swallowed, together with its
			// KeyPress and KeyUp.
			if (!args.IsHandled && args.TargetElement != this && _mouseNavigator != null && e.KeyCode != (Keys)VK_MENU)
			{
				_mouseNavigator.StopNavigation();
				_isKillKeyMessage = true;
				args.IsHandled = true;
			}
			base.PreviewKeyDown(e, args);
		}

		protected override void PreviewKeyPress(KeyPressEventArgs e, RoutingInfo args)
		{
			if (_isKillKeyMessage)
			{
				args.IsHandled = true;
			}
			base.PreviewKeyPress(e, args);
		}

		protected override void PreviewKeyUp(KeyEventArgs e, RoutingInfo args)
		{
			if (_isKillKeyMessage)
			{
				_isKillKeyMessage = false;
				args.IsHandled = true;
			}
			base.PreviewKeyUp(e, args);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			StopMouseNavigator();
			base.OnKeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			StopMouseNavigator();
			base.OnKeyUp(e);
		}

		/// <summary>
		/// During a thumb drag the content follows the drag value directly. Other scroll types only
		/// have NewValue rewritten, using the content's step sizes.
		/// </summary>
		private void OnScrollBarScroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			if (Content == null)
			{
				return;
			}
			if (e.Type == ScrollEventType.ThumbTrack)
			{
				if (sender == VerticalScrollBar)
				{
					ScrollVerticalTo(e.NewValue);
				}
				else
				{
					if (sender == HorizontalScrollBar)
					{
						ScrollHorizontalTo(e.NewValue);
					}
				}
			}
			else
			{
				ComputeScrollValue(e);
			}
		}

		/// <summary>
		/// Steps come from the content rather than from the bar: OldValue 40 with a LargeIncrement
		/// and a vertical unit size of 200 gives 240. Types other than the four small and large
		/// steps keep their NewValue.
		/// </summary>
		protected virtual void ComputeScrollValue(System.Windows.Forms.ScrollEventArgs e)
		{
			IScrollContent adapter = Content.Query<IScrollContent>();
			if (e.Type == ScrollEventType.SmallIncrement)
			{
				e.NewValue = e.OldValue + ((e.ScrollOrientation == ScrollOrientation.HorizontalScroll) ? adapter.ViewHorizontalGranularity : adapter.ViewVerticalGranularity);
			}
			else if (e.Type == ScrollEventType.SmallDecrement)
			{
				e.NewValue = e.OldValue - ((e.ScrollOrientation == ScrollOrientation.HorizontalScroll) ? adapter.ViewHorizontalGranularity : adapter.ViewVerticalGranularity);
			}
			else if (e.Type == ScrollEventType.LargeIncrement)
			{
				e.NewValue = e.OldValue + ((e.ScrollOrientation == ScrollOrientation.HorizontalScroll) ? adapter.ViewHorizontalUnitSize : adapter.ViewVerticalUnitSize);
			}
			else if (e.Type == ScrollEventType.LargeDecrement)
			{
				e.NewValue = e.OldValue - ((e.ScrollOrientation == ScrollOrientation.HorizontalScroll) ? adapter.ViewHorizontalUnitSize : adapter.ViewVerticalUnitSize);
			}
		}

		/// <summary>
		/// Bar changes are applied to the content only when they did not come from the container's
		/// own syncing, which is marked by the lock or either flag.
		/// </summary>
		private void OnScrollBarViewPortChanged(object sender, EventArgs e)
		{
			if (Content == null || _scrollBarViewLock != 0)
			{
				return;
			}
			if (!_mouseNavigatorSetValue && !_internalAdjustScrollBarValue)
			{
				if (sender == VerticalScrollBar)
				{
					ApplyVerticalScrollPosition();
				}
				else if (sender == HorizontalScrollBar)
				{
					ApplyHorizontalScrollPosition();
				}
			}
		}

		/// <summary>
		/// With SmoothScroll off, the drag value is ignored and the content stays at the bars'
		/// current positions.
		/// </summary>
		protected virtual void ScrollHorizontalTo(int value)
		{
			Point newLocation = AdjustHCoorForScroll(HorizontalScrollBar, value);
			SetScollPosition(newLocation);
		}

		protected virtual void ApplyHorizontalScrollPosition()
		{
			Point newLocation = new Point(HorizontalScrollPosition(), VerticalScrollPosition());
			SetScollPosition(newLocation);
		}

		/// <summary>
		/// The vertical target is snapped to the content's vertical granularity. The flag keeps bar
		/// changes made during the sync from being applied back to the content.
		/// </summary>
		protected virtual void ScrollVerticalTo(int value)
		{
			Point newLocation = AdjustHCoorForScroll(VerticalScrollBar, value);
			Point point = newLocation;
			newLocation.Y = SnapToScrollStep(newLocation.Y);
			_internalAdjustScrollBarValue = true;
			if (point != newLocation)
			{
				UpdateContentLocation();
			}
			SetScollPosition(newLocation);
			_internalAdjustScrollBarValue = false;
		}

		/// <summary>
		/// The snapped position is written to the content. If snapping moved it, the bars are moved
		/// to match while the flag suppresses the echo.
		/// </summary>
		protected virtual void ApplyVerticalScrollPosition()
		{
			Point newLocation = new Point(HorizontalScrollPosition(), VerticalScrollPosition());
			Point point = newLocation;
			newLocation.Y = SnapToScrollStep(newLocation.Y);
			SetScollPosition(newLocation);
			if (point != newLocation)
			{
				_internalAdjustScrollBarValue = true;
				UpdateContentLocation();
				_internalAdjustScrollBarValue = false;
			}
		}

		/// <summary>
		/// Clamps the content's current viewport location into the scroll range. Bars that differ
		/// from it are moved to it. With no bars, or bars already in place, the clamped location is
		/// written back into the content instead.
		/// </summary>
		protected virtual void UpdateContentLocation()
		{
			if (Content == null)
			{
				return;
			}
			IScrollContent adapter = Content.Query<IScrollContent>();
			Point location = adapter.LogicViewPort.Location;
			location = ClampToScrollRange(location);
			if ((_horizontalScrollBar != null || _verticalScrollBar != null) && (HorizontalScrollPosition() != location.X || VerticalScrollPosition() != location.Y))
			{
				SetHorizontalScrollPosition(location.X);
				SetVerticalScrollPosition(location.Y);
			}
			else if (adapter.LogicViewPort.Location != location)
			{
				adapter.LogicViewPort = new Rectangle(location, adapter.LogicViewPort.Size);
			}
		}

		/// <summary>
		/// Builds the target point of a thumb drag for either bar, keeping the other axis at its
		/// bar's position, and clamps it into range.
		/// </summary>
		private Point AdjustHCoorForScroll(ScrollBarBase sender, int value)
		{
			Point result = Point.Empty;
			if (sender == HorizontalScrollBar)
			{
				if (SmoothScroll)
				{
					result = new Point(value, VerticalScrollPosition());
				}
				else
				{
					result = new Point(HorizontalScrollPosition(), VerticalScrollPosition());
				}
			}
			else if (sender == VerticalScrollBar)
			{
				if (SmoothScroll)
				{
					result = new Point(HorizontalScrollPosition(), value);
				}
				else
				{
					result = new Point(HorizontalScrollPosition(), VerticalScrollPosition());
				}
			}
			result = ClampToScrollRange(result);
			return result;
		}

		/// <summary>
		/// Center is in screen coordinates. The navigator window gets the container window's handle
		/// when there is one, or IntPtr.Zero otherwise.
		/// </summary>
		protected void StartMouseNavigator(Point Center, MouseNavigator.MouseNavigatorMode NavigatorMode)
		{
			_mouseNavigator = new ContainerMouseNavigator(this);
			if (base.Container is ContainerWindow)
			{
				_mouseNavigator.Create((base.Container as ContainerWindow).Handle, Center, NavigatorMode);
			}
			else
			{
				_mouseNavigator.Create(IntPtr.Zero, Center, NavigatorMode);
			}
			((InteractiveVisual)this).SetFocus();
			_mouseNavigator.MouseNavigate += OnMouseNavigator;
			_mouseNavigator.NavigationStopped += OnMouseNavigatorClose;
		}

		/// <summary>
		/// Stops and disposes the navigator, then hands focus back to the content when it can take
		/// it. Content must be non-null while a navigator exists.
		/// </summary>
		protected void StopMouseNavigator()
		{
			if (_mouseNavigator != null)
			{
				_mouseNavigator.StopNavigation();
				_mouseNavigator.Dispose();
				_mouseNavigator = null;
				ControlBase controlBase = Content.Query<ControlBase>();
				if (controlBase != null && controlBase.CanFocus)
				{
					((InteractiveVisual)controlBase).SetFocus();
				}
			}
		}

		/// <summary>
		/// Turns direction flags into an offset: Down|Right with distance 12 moves (12, 12). If
		/// both opposite flags are set, Up and Left override Down and Right. The content then
		/// raises LogicViewPortChanged, whose handler clamps the position and moves the bars, with
		/// the flag keeping those bar changes from coming back.
		/// </summary>
		private void OnMouseNavigator(object sender, MouseNavigator.MouseNavigateEventArgs e)
		{
			if (SmoothScroll)
			{
				_mouseNavigatorSetValue = true;
				IScrollContent logicSize = Content.Query<IScrollContent>();
				Point value = logicSize.LogicViewPort.Location;
				int width = 0;
				int height = 0;
				if ((e.Direction & MouseNavigator.Direction.Down) != 0)
				{
					height = e.Distance;
				}
				if ((e.Direction & MouseNavigator.Direction.Up) != 0)
				{
					height = -e.Distance;
				}
				if ((e.Direction & MouseNavigator.Direction.Right) != 0)
				{
					width = e.Distance;
				}
				if ((e.Direction & MouseNavigator.Direction.Left) != 0)
				{
					width = -e.Distance;
				}
				value.Offset(width, height);
				ScrollToPoint(value);
				_mouseNavigatorSetValue = false;
			}
		}

		protected virtual void ScrollToPoint(Point newCoor)
		{
			SetScollPosition(newCoor);
		}

		private void OnMouseNavigatorClose(object sender, EventArgs e)
		{
			SyncContentLocation();
		}

		/// <summary>
		/// Runs when navigation ends: the vertical position is snapped to the granularity, and the
		/// bars are synced first if snapping changed it.
		/// </summary>
		protected virtual void SyncContentLocation()
		{
			IScrollContent logicSize = Content.Query<IScrollContent>();
			Point location = logicSize.LogicViewPort.Location;
			Point point = location;
			location.Y = SnapToScrollStep(location.Y);
			if (point != location)
			{
				_internalAdjustScrollBarValue = true;
				UpdateContentLocation();
				_internalAdjustScrollBarValue = false;
			}
			SetScollPosition(location);
		}

		/// <summary>
		/// On message 2 from the navigator window, the navigator reference is disposed and cleared,
		/// and focus returns to the content.
		/// </summary>
		private void ReceiveWndMessage(ref Message m)
		{
			if (m.Msg == 2)
			{
				_mouseNavigator.Dispose();
				_mouseNavigator = null;
				ControlBase controlBase = Content.Query<ControlBase>();
				if (controlBase != null && controlBase.CanFocus)
				{
					((InteractiveVisual)controlBase).SetFocus();
				}
			}
		}

		protected override void PreviewGesture01(GestureEventArgs e, RoutingInfo args)
		{
			base.PreviewGesture01(e, args);
			// Gestures are acted on only when routed from the container root. This one allows
			// panning only when the touch point lies inside the content.
			if (args.RootElement == Container)
			{
				EnablePanGesture(IsPointInContent(e.Location));
			}
		}

		protected override void PreviewGesture02(GestureEventArgs e, RoutingInfo args)
		{
			base.PreviewGesture02(e, args);
			if (args.RootElement == Container)
			{
				StopMouseNavigator();
			}
		}

		protected override void PreviewGesture04(GestureEventArgs e, RoutingInfo args)
		{
			base.PreviewGesture04(e, args);
			if (args.RootElement == Container)
			{
				// The pan amount plus any earlier unconsumed pan is applied, and whatever could
				// not be scrolled is kept in OverPan.
				e.OverPan = ChangeElementPosition(e.PanTranslation + e.OverPan);
			}
		}

		protected override void PreviewGesture05(GestureEventArgs e, RoutingInfo args)
		{
			base.PreviewGesture05(e, args);
			if (args.RootElement == Container)
			{
				e.OverPan = ChangeElementPosition(e.PanTranslation + e.OverPan);
			}
		}

		protected override void PreviewGesture06(GestureEventArgs e, RoutingInfo args)
		{
			base.PreviewGesture06(e, args);
			if (args.RootElement == Container)
			{
				// Applies the final pan, discards any leftover and snaps the position to the
				// vertical granularity.
				ChangeElementPosition(e.PanTranslation + e.OverPan);
				e.OverPan = System.Drawing.Size.Empty;
				RefreshContentPosition();
			}
		}

		protected virtual bool IsPointInContent(Point pointToContainer)
		{
			bool result = false;
			IVisual visual = Content.Query<IVisual>();
			if (visual != null && new Rectangle(visual.Location, visual.Size).Contains(PointContainerToVisual(pointToContainer)))
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Dragging by v moves the viewport by -v, clamped to the content. The result is the part
		/// not applied: Y 10 with v.Height 30 targets -20, clamps to 0, moves -10 and returns 20.
		/// Axes without a visible, enabled bar report 0. With SmoothScroll off nothing moves and
		/// Size.Empty is returned.
		/// </summary>
		private System.Drawing.Size ChangeElementPosition(System.Drawing.Size v)
		{
			System.Drawing.Size result = System.Drawing.Size.Empty;
			if (SmoothScroll)
			{
				_mouseNavigatorSetValue = true;
				IScrollContent logicSize = Content.Query<IScrollContent>();
				Point location = logicSize.LogicViewPort.Location;
				ClampScrollPoint(new Point(location.X - v.Width, location.Y - v.Height));
				_mouseNavigatorSetValue = false;
				Point location2 = logicSize.LogicViewPort.Location;
				bool flag = VerticalScrollBar.Visible && VerticalScrollBar.Enabled;
				bool flag2 = HorizontalScrollBar.Visible && HorizontalScrollBar.Enabled;
				result = new System.Drawing.Size(flag2 ? (v.Width + (location2.X - location.X)) : 0, flag ? (v.Height + (location2.Y - location.Y)) : 0);
			}
			return result;
		}

		/// <summary>
		/// Limits are taken from the content's own overflow, clamped at zero, rather than from the
		/// bar ranges. The upper limits are applied before the lower ones, so a point never ends
		/// below 0.
		/// </summary>
		protected virtual void ClampScrollPoint(Point point)
		{
			IScrollContent logicSize = Content.Query<IScrollContent>();
			System.Drawing.Size outerLogicSize = GetContentSize(logicSize.LogicSize);
			System.Drawing.Size viewSize = logicSize.LogicViewPort.Size;
			int maxY = (outerLogicSize.Height - viewSize.Height < 0) ? 0 : (outerLogicSize.Height - viewSize.Height);
			int maxX = (outerLogicSize.Width - viewSize.Width < 0) ? 0 : (outerLogicSize.Width - viewSize.Width);
			if (point.X > maxX)
			{
				point.X = maxX;
			}
			if (point.Y > maxY)
			{
				point.Y = maxY;
			}
			if (point.X < 0)
			{
				point.X = 0;
			}
			if (point.Y < 0)
			{
				point.Y = 0;
			}
			SetScollPosition(point);
		}

		protected virtual void RefreshContentPosition()
		{
			Rectangle location = Content.Query<IScrollContent>().LogicViewPort;
			Point value = location.Location;
			location.Y = SnapToScrollStep(location.Y);
			if (value != location.Location)
			{
				_internalAdjustScrollBarValue = true;
				UpdateContentLocation();
				_internalAdjustScrollBarValue = false;
			}
			SetScollPosition(location.Location);
		}

		/// <summary>
		/// The gesture list is filled with PAN, with fixed option values, only when it is empty; an
		/// existing list is kept. Even when enabling is requested, gestures stay off unless the
		/// vertical bar is visible and enabled.
		/// </summary>
		public virtual void EnablePanGesture(bool enable)
		{
			if (Container == null)
			{
				return;
			}
			GestureSettings val = Container.Gesture as GestureSettings;
			if (val != null)
			{
				if (enable)
				{
					int enable2 = (!VerticalScrollBar.Visible || !VerticalScrollBar.Enabled) ? 0 : 1;
					if (val.GestureList == null || val.GestureList.Length == 0)
					{
						val.GestureList = new GestureType[1]
						{
							GestureType.PAN
						};
						val.GestureOption = 27u;
						val.InertiaOption = 0u;
					}
					val.Enabled = enable2 != 0;
				}
				else
				{
					val.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Moves each bar to its lower limit (the start of the range), which scrolls the content
		/// back through the bar change handler, then lays out again.
		/// </summary>
		protected virtual void Reset()
		{
			VerticalScrollBar.ViewPort = VerticalScrollBar.LogicViewPort;
			HorizontalScrollBar.ViewPort = HorizontalScrollBar.LogicViewPort;
			PerformLayout();
		}

		/// <summary>
		/// Maps the content's logical size to the size used for all scroll ranges; the default uses
		/// it as it is.
		/// </summary>
		protected virtual System.Drawing.Size GetContentSize(System.Drawing.Size innerLogicSize)
		{
			return innerLogicSize;
		}

		/// <summary>
		/// Upper limits are applied before lower ones, so a lower limit wins if it ever exceeds the
		/// upper one.
		/// </summary>
		protected virtual Point ClampToScrollRange(Point newLocation)
		{
			int horizontalMaximum = HorizontalMaximum;
			int horizontalMinimum = HorizontalMinimum;
			int verticalMaximum = VerticalMaximum;
			int verticalMinimum = VerticalMinimum;
			if (newLocation.X > horizontalMaximum)
			{
				newLocation = new Point(horizontalMaximum, newLocation.Y);
			}
			if (newLocation.X < horizontalMinimum)
			{
				newLocation = new Point(horizontalMinimum, newLocation.Y);
			}
			if (newLocation.Y > verticalMaximum)
			{
				newLocation = new Point(newLocation.X, verticalMaximum);
			}
			if (newLocation.Y < verticalMinimum)
			{
				newLocation = new Point(newLocation.X, verticalMinimum);
			}
			return newLocation;
		}

		/// <summary>
		/// Only the location changes; the viewport keeps its size. Equal locations are skipped, so
		/// no event fires for them.
		/// </summary>
		private void SetScollPosition(Point NewCoor)
		{
			IScrollContent logicSize = Content.Query<IScrollContent>();
			if (logicSize.LogicViewPort.Location != NewCoor)
			{
				logicSize.LogicViewPort = new Rectangle(NewCoor, logicSize.LogicViewPort.Size);
			}
		}

		/// <summary>
		/// Rounds to the nearest multiple of the vertical granularity g: with g 20, 47 becomes 40
		/// (57 - 17) and 51 becomes 60 (61 - 1). With g 1 the value is unchanged. A granularity of
		/// zero makes the modulo throw DivideByZeroException.
		/// </summary>
		protected virtual int SnapToScrollStep(int value)
		{
			IScrollContent logicSize = Content.Query<IScrollContent>();
			int verticalGranularity = logicSize.ViewVerticalGranularity;
			return value + verticalGranularity / 2 - (value + verticalGranularity / 2) % logicSize.ViewVerticalGranularity;
		}

		/// <summary>
		/// Scroll positions are read from and written to the bars' ViewPort, so these accessors
		/// create the bars on first use.
		/// </summary>
		protected virtual int HorizontalScrollPosition()
		{
			return HorizontalScrollBar.ViewPort;
		}

		protected virtual int VerticalScrollPosition()
		{
			return VerticalScrollBar.ViewPort;
		}

		protected virtual void SetVerticalScrollPosition(int newPosY)
		{
			VerticalScrollBar.ViewPort = newPosY;
		}

		protected virtual void SetHorizontalScrollPosition(int newPosX)
		{
			HorizontalScrollBar.ViewPort = newPosX;
		}
	}
}
