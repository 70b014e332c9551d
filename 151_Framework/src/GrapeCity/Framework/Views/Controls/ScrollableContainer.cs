/*
 * Hosts one content element and scrolls it by moving that element's logical viewport, not by
 * moving the element itself. Scroll bars, a corner gripper, a middle-click navigator window, the
 * mouse wheel and pan gestures all turn user input into a new viewport location. That location is
 * passed through SetLogicViewPorLocation into the content's ILogicContent. The content then raises
 * LogicViewPortChanged or LogicSizeChanged, and the container answers by laying out again or by
 * syncing the scroll bar values. Several flags and a counter stop the bar value updates from
 * feeding back into another viewport move. Content must be set with AssignContent before most
 * members can be used.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Views.Windows;
using HostWindow = GrapeCity.Framework.Views.Windows.ElementContainerControl;

namespace GrapeCity.Framework.Views.Controls
{
	using ScrollBarMode = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBarMode;
	/// <summary>
	/// Container control that keeps its content element filling the padded client area, minus room
	/// for the scroll bars. Almost every member reaches the content through an IChaos query for
	/// ILogicContent, so that query must succeed for any assigned content.
	/// </summary>
	[Serializable]
	internal class ScrollableContainer : ControlBase
	{
		/// <summary>
		/// Content element whose logical extent is the union of its children's bounds. Scrolling it
		/// shifts every visual child, so the children's own coordinates carry the scroll offset.
		/// </summary>
		internal class ScrollableContent : ControlBase, ILogicContent
		{
			/// <summary>
			/// Only the size of the union is reported here; its location is used by LogicViewPort.
			/// </summary>
			public Size LogicSize => GetLogicSize().Size;

			/// <summary>
			/// The viewport location is the union's location negated, and its size is this
			/// element's own Size. For example, if the children's union starts at (-30, -10), the
			/// view is scrolled to (30, 10).
			/// </summary>
			public Rectangle LogicViewPort
			{
				get
				{
					Point ptLocation = GetLogicSize().Location;
					ptLocation.X = -ptLocation.X;
					ptLocation.Y = -ptLocation.Y;
					return new Rectangle(ptLocation, Size);
				}
				set
				{
					// The old viewport is read before any child is moved, because moving the
					// children changes the union and so changes what the getter returns.
					Rectangle rtOldSize = LogicViewPort;
					if (rtOldSize != value)
					{
						for (int i = 0; i < Children.Count; i++)
						{
							IVisual v = ((IChaos)Children[i]).Query<IVisual>();
							if (v != null)
							{
								Point pt = v.Location;
								// Each child moves opposite to the viewport change. Moving the
								// viewport from X=0 to X=20 shifts every child left by 20. The
								// Size part of value is ignored; only its location is applied.
								pt.Offset(-(value.X - rtOldSize.X), -(value.Y - rtOldSize.Y));
								v.Location = pt;
							}
						}
						// The event fires only when the rectangle differs. Moving the children
						// does not raise LogicSizeChanged.
						OnLogicViewPortChanged(EventArgs.Empty);
					}
				}
			}

			public event EventHandler LogicSizeChanged;

			public event EventHandler LogicViewPortChanged;

			/// <summary>
			/// A large step scrolls by one full height or width of this element, a small step by
			/// one pixel, and a wheel notch by 5.
			/// </summary>
			public int VerticalLargeChange => Size.Height;

			public int VerticalSmallChange => 1;

			public int HorizonalLargeChange => Size.Width;

			public int HorizonalSmallChange => 1;

			public int MouseWheelChange => 5;

			/// <summary>
			/// LogicSizeChanged is raised before the base handler runs, so listeners see the new
			/// child already in Children.
			/// </summary>
			protected override void OnElementAdded(ElementEventArgs e)
			{
				OnLogicSizeChanged(EventArgs.Empty);
				base.OnElementAdded(e);
			}

			protected override void OnElementRemoved(ElementEventArgs e)
			{
				OnLogicSizeChanged(EventArgs.Empty);
				base.OnElementRemoved(e);
			}

			/// <summary>
			/// Returns Rectangle.Empty when no child exposes IVisual. Otherwise the result starts
			/// from the first visual child's bounds and is unioned with every visual child,
			/// including that first one again.
			/// </summary>
			private Rectangle GetLogicSize()
			{
				Rectangle logicRect = Rectangle.Empty;
				for (int i = 0; i < Children.Count; i++)
				{
					IVisual v = ((IChaos)Children[i]).Query<IVisual>();
					if (v != null)
					{
						logicRect = new Rectangle(v.Location, v.Size);
						// The inner loop reuses i, so when it ends i equals Children.Count and the
						// outer loop stops after the first visual child is found.
						for (i = 0; i < Children.Count; i++)
						{
							v = ((IChaos)Children[i]).Query<IVisual>();
							if (v != null)
							{
								logicRect = Rectangle.Union(logicRect, new Rectangle(v.Location, v.Size));
							}
						}
					}
				}
				return logicRect;
			}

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
		}

		/// <summary>
		/// Navigator window that reports each message to its owner only after the base window has
		/// processed it.
		/// </summary>
		private class MouseNavigatorWindow : global::MouseNavigatorWindow
		{
			private ScrollableContainer _owner;

			public MouseNavigatorWindow(ScrollableContainer owner, global::MouseNavigatorWindow.IShapeProvider shapeProvider)
				: base(shapeProvider)
			{
				_owner = owner;
			}

			public MouseNavigatorWindow(ScrollableContainer owner)
			{
				_owner = owner;
			}

			protected override void WndProc(ref Message m)
			{
				base.WndProc(ref m);
				_owner.OnMouseNavigatorWndProc(ref m);
			}
		}

		/// <summary>
		/// When true, InternalLayout shortens or offsets the scroll bars according to SizeGripMode
		/// to leave room for a grip.
		/// </summary>
		private bool _showSizeGripper;

		private bool _useCrossMouseNavigatorMode;

		/// <summary>
		/// Non-null only while a navigator window is open; mouse, wheel and key handlers check it
		/// to decide whether to close the navigator first.
		/// </summary>
		private global::MouseNavigatorWindow _mouseNavigator;

		private ScrollBarMode _horizontalScrollBarMode = ScrollBarMode.Automatic;

		private ScrollBarMode _verticalScrollBarMode = ScrollBarMode.Automatic;

		private HorizontalScrollBar _horizontalScrollBar;

		private VerticalScrollBar _verticalScrollBar;

		private ControlBase _gripper;

		private IElement _content;

		private bool _smoothScroll = true;

		/// <summary>
		/// The three handler fields keep single delegate instances, so the same instances can later
		/// be detached from the content.
		/// </summary>
		private EventHandler _logicSizeChanged;

		private EventHandler _logicViewPortChanged;

		private EventHandler _contentViewSizeChanged;

		/// <summary>
		/// Counter that is kept above zero while SetScrollBarBounds changes the bar ranges. Value
		/// changes made during that time must not be treated as user scrolling.
		/// </summary>
		private int _scrollBarViewLock;

		/// <summary>
		/// Set when a key press closes the navigator. It swallows the matching KeyPress and KeyUp,
		/// and KeyUp clears it.
		/// </summary>
		private bool _isKillKeyMessage;

		private bool _showMouseNavigator = true;

		private GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode _sizeGripperMode = GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode.BottomRightConer;

		private const int VK_MENU = 18;

		/// <summary>
		/// True while the navigator or pan handling sets the viewport directly, so the resulting
		/// bar value changes are ignored by OnScrollBarValueChanged.
		/// </summary>
		private bool _mouseNavigatorSetValue;

		/// <summary>
		/// True while a snapped position is pushed back into the bars, with the same suppressing
		/// effect as the navigator flag.
		/// </summary>
		private bool _internalAdjustScrollBarValue;

		/// <summary>
		/// SyncScrollBars overwrites this with the content's own MouseWheelChange, so the value 8
		/// holds only until the first layout with scroll bars.
		/// </summary>
		private int _mouseWheelChange = 8;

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

		/// <summary>
		/// Changing the mode lays the bars out again and repaints the client area; setting the same
		/// value again does nothing.
		/// </summary>
		public virtual ScrollBarMode HorizontalScrollBarMode
		{
			get
			{
				return _horizontalScrollBarMode;
			}
			set
			{
				if (_horizontalScrollBarMode != value)
				{
					_horizontalScrollBarMode = value;
					PerformLayout();
					Refresh(base.ClientRectangle, false);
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
					Refresh(base.ClientRectangle, false);
				}
			}
		}

		public bool IsHorizontalScrollBarShown
		{
			get
			{
				if (_horizontalScrollBar != null)
				{
					return _horizontalScrollBar.Visible;
				}
				return false;
			}
		}

		public bool IsVerticalScrollBarShown
		{
			get
			{
				if (_verticalScrollBar != null)
				{
					return _verticalScrollBar.Visible;
				}
				return false;
			}
		}

		/// <summary>
		/// When false, thumb dragging, navigator movement and panning do not move the viewport
		/// while they are in progress.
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
					Refresh();
				}
			}
		}

		public GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode SizeGripMode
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
					Refresh();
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
		/// Lazily creates the bar through the virtual factory, or creates a default bar if the
		/// factory returns null. The bar starts hidden with range 0..0 and is added to Children.
		/// Just reading this property therefore creates the bar.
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
					_verticalScrollBar.Maximum = 0;
					_verticalScrollBar.Minimum = 0;
					_verticalScrollBar.Value = 0;
					base.Children.Add(_verticalScrollBar);
					_verticalScrollBar.Scroll += OnScrollBarScroll;
					_verticalScrollBar.ValueChanged += OnScrollBarValueChanged;
					// The gripper is added to Children only when the second of the two bars is
					// created; whichever bar is created last adds it.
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
					_horizontalScrollBar.Maximum = 0;
					_horizontalScrollBar.Minimum = 0;
					_horizontalScrollBar.Value = 0;
					base.Children.Add(_horizontalScrollBar);
					_horizontalScrollBar.Scroll += OnScrollBarScroll;
					_horizontalScrollBar.ValueChanged += OnScrollBarValueChanged;
					if (_verticalScrollBar != null)
					{
						base.Children.Add(Gripper);
					}
				}
				return _horizontalScrollBar;
			}
		}

		/// <summary>
		/// Sized from the platform scroll bar dimensions and hidden at first. This getter does not
		/// add the gripper to Children; the scroll bar getters do that.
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
						_gripper = new ScrollbarCornerControl();
					}
					_gripper.Width = VerticalScrollBarWidth;
					_gripper.Height = HorizontalScrollBarHeight;
					_gripper.Visible = false;
				}
				return _gripper;
			}
		}

		/// <summary>
		/// Client size minus padding, with each dimension kept at zero or more. For example, a size
		/// of 10x50 with left and right padding of 8 gives a width of 0, not -6.
		/// </summary>
		private Rectangle ContentArea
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
		/// Returns the existing bar's Maximum when a bar exists. Otherwise it computes the logical
		/// width minus the viewport width, floored at 0. Content is queried before the null check,
		/// so Content must be assigned even when a bar exists.
		/// </summary>
		protected int HorizontalScrollableMaximum
		{
			get
			{
				ILogicContent logicScrollable = ((IChaos)Content).Query<ILogicContent>();
				Size logicSize = AdjustLogicSize(logicScrollable.LogicSize);
				if (_horizontalScrollBar != null)
				{
					return _horizontalScrollBar.Maximum;
				}
				if (logicSize.Width > logicScrollable.LogicViewPort.Width)
				{
					return logicSize.Width - logicScrollable.LogicViewPort.Width;
				}
				return 0;
			}
		}

		protected int HorizontalScrollableMinimum
		{
			get
			{
				if (_horizontalScrollBar != null)
				{
					return _horizontalScrollBar.Minimum;
				}
				return 0;
			}
		}

		protected int VerticalScrollableMaximum
		{
			get
			{
				ILogicContent logicScrollable = ((IChaos)Content).Query<ILogicContent>();
				Size logicSize = AdjustLogicSize(logicScrollable.LogicSize);
				if (_verticalScrollBar != null)
				{
					return _verticalScrollBar.Maximum;
				}
				if (logicSize.Height > logicScrollable.LogicViewPort.Height)
				{
					return logicSize.Height - logicScrollable.LogicViewPort.Height;
				}
				return 0;
			}
		}

		protected int VerticalScrollableMinimum
		{
			get
			{
				if (_verticalScrollBar != null)
				{
					return _verticalScrollBar.Minimum;
				}
				return 0;
			}
		}

		/// <summary>
		/// Turns off the Selectable style, so focus goes to the content rather than to this
		/// container.
		/// </summary>
		public ScrollableContainer()
		{
			_logicSizeChanged = OnLogicSizeChanged;
			_logicViewPortChanged = OnLogicViewPortChanged;
			_contentViewSizeChanged = OnContentViewPortSizeChanged;
			base.SetStyle(ControlStyles.Selectable, false);
		}

		/// <summary>
		/// Detaches the size and viewport handlers from the current content so it no longer holds a
		/// reference back to this container.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && Content != null)
			{
				ILogicContent logicScrollable = ((IChaos)Content).Query<ILogicContent>();
				logicScrollable.LogicSizeChanged -= _logicSizeChanged;
				logicScrollable.LogicViewPortChanged -= _logicViewPortChanged;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Swaps the hosted element: the old one is removed and its handlers are detached, then the
		/// new one is added and subscribed. Passing null only clears the content. The previous
		/// element is returned to the caller.
		/// </summary>
		public IElement AssignContent(IElement content)
		{
			if (Content != null)
			{
				//元々のコンテンツが解除された
				base.Children.Remove(Content);
				ILogicContent logicScrollable = ((IChaos)Content).Query<ILogicContent>();
				logicScrollable.LogicSizeChanged -= _logicSizeChanged;
				logicScrollable.LogicViewPortChanged -= _logicViewPortChanged;
			}
			IElement oldContent = _content;
			_content = content;
			if (Content != null)
			{
				//新しいコンテンツを設定する
				base.Children.Add(Content);
				ILogicContent logicScrollable2 = ((IChaos)Content).Query<ILogicContent>();
				logicScrollable2.LogicSizeChanged += _logicSizeChanged;
				logicScrollable2.LogicViewPortChanged += _logicViewPortChanged;
			}
			PerformLayout();
			// Focus moves to the new content only when this container had focus and the content
			// can take it.
			if (Focused && Content is ControlBase && ((ControlBase)Content).CanFocus)
			{
				((ControlBase)Content).Focus();
			}
			Refresh();
			return oldContent;
		}

		/// <summary>
		/// Factory hooks for derived classes. A null result makes the matching getter create a
		/// default scroll bar or ScrollbarCornerControl.
		/// </summary>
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
		/// Falls back to a large change of 8 when the container has no height or width yet.
		/// </summary>
		protected virtual void DefaultScrollBarConfig()
		{
			VerticalScrollBar.SmallChange = 1;
			VerticalScrollBar.LargeChange = ((base.Size.Height > 0) ? base.Size.Height : 8);
			HorizontalScrollBar.SmallChange = 1;
			HorizontalScrollBar.LargeChange = ((base.Size.Width > 0) ? base.Size.Width : 8);
			MouseWheelChange = 8;
		}

		/// <summary>
		/// Runs after InternalLayout in OnLayout. It copies step sizes from the content, sets the
		/// bar ranges and enables a bar only when the content overflows the viewport on that axis.
		/// </summary>
		private void SyncScrollBars()
		{
			if (_horizontalScrollBar != null || _verticalScrollBar != null)
			{
				ILogicContent logicScrollable = ((IChaos)Content).Query<ILogicContent>();
				Size adjustLogicSize = AdjustLogicSize(logicScrollable.LogicSize);
				// Reading both bar properties here creates whichever bar is still missing, so once
				// one bar exists, both exist after this runs.
				VerticalScrollBar.SmallChange = logicScrollable.VerticalSmallChange;
				VerticalScrollBar.LargeChange = logicScrollable.VerticalLargeChange;
				HorizontalScrollBar.SmallChange = logicScrollable.HorizonalSmallChange;
				HorizontalScrollBar.LargeChange = logicScrollable.HorizonalLargeChange;
				MouseWheelChange = logicScrollable.MouseWheelChange;
				// The counter keeps range-clamping value changes from being treated as user
				// scrolling.
				_scrollBarViewLock++;
				SetScrollBarBounds();
				_scrollBarViewLock--;
				// This matches the Automatic visibility test in InternalLayout. For example, a
				// logical height of 300 with a viewport height of 300 disables the bar.
				if (adjustLogicSize.Height <= logicScrollable.LogicViewPort.Height || adjustLogicSize.Height < logicScrollable.VerticalSmallChange)
				{
					VerticalScrollBar.Enabled = false;
				}
				else
				{
					VerticalScrollBar.Enabled = true;
				}
				if (adjustLogicSize.Width <= logicScrollable.LogicViewPort.Width || adjustLogicSize.Width < logicScrollable.HorizonalSmallChange)
				{
					HorizontalScrollBar.Enabled = false;
				}
				else
				{
					HorizontalScrollBar.Enabled = true;
				}
			}
			// Runs even when neither bar exists, so an out-of-range viewport is still clamped.
			SyncScrollBarsValue();
		}

		/// <summary>
		/// Each Maximum is the logical extent minus the viewport extent, floored at 0. For example,
		/// a logical height of 500 with a viewport height of 200 gives a vertical range of 0..200.
		/// </summary>
		protected virtual void SetScrollBarBounds()
		{
			ILogicContent logicScrollable = ((IChaos)Content).Query<ILogicContent>();
			Size logicSize = AdjustLogicSize(logicScrollable.LogicSize);
			VerticalScrollBar.Minimum = 0;
			VerticalScrollBar.Maximum = (((logicSize.Height - logicScrollable.LogicViewPort.Height < 0) ? 0 : (logicSize.Height - logicScrollable.LogicViewPort.Height)));
			HorizontalScrollBar.Minimum = 0;
			HorizontalScrollBar.Maximum = (((logicSize.Width - logicScrollable.LogicViewPort.Width < 0) ? 0 : (logicSize.Width - logicScrollable.LogicViewPort.Width)));
		}

		private void OnLogicSizeChanged(object sender, EventArgs e)
		{
			//論理サイズが変わったら、表示コントロールの大きさが変わることもあるので、レイアウトする
			PerformLayout();
		}

		private void OnContentViewPortSizeChanged(object sender, EventArgs e)
		{
			//コンテントビューのサイズが変わったら、論理サイズが変わることもあるので、レイアウトする
			PerformLayout();
		}

		/// <summary>
		/// A full layout is needed only when the scrollable range would change. Otherwise only the
		/// bar values are updated.
		/// </summary>
		private void OnLogicViewPortChanged(object sender, EventArgs e)
		{
			if (IsScrollBarBoundsChanged())
			{
				PerformLayout();
			}
			else
			{
				SyncScrollBarsValue();
			}
		}

		/// <summary>
		/// Compares the current range maxima with the overflow computed from the content now. The
		/// overflow is raised to the minimum when it falls below it. For example, a logical height
		/// of 500, a viewport of 200 and a bar Maximum of 300 mean no change. A different value on
		/// either axis returns true.
		/// </summary>
		protected virtual bool IsScrollBarBoundsChanged()
		{
			bool isChange = false;
			ILogicContent logicScrollable = ((IChaos)Content).Query<ILogicContent>();
			Size logicSize = AdjustLogicSize(logicScrollable.LogicSize);
			Size size = new Size(logicSize.Width - logicScrollable.LogicViewPort.Width, logicSize.Height - logicScrollable.LogicViewPort.Height);
			int horizontalMax = HorizontalScrollableMaximum;
			int horizontalMin = HorizontalScrollableMinimum;
			int verticalMax = VerticalScrollableMaximum;
			int verticalMin = VerticalScrollableMinimum;
			if (size.Width < horizontalMin)
			{
				size.Width = horizontalMin;
			}
			if (size.Height < verticalMin)
			{
				size.Height = verticalMin;
			}
			if (size.Width != horizontalMax || size.Height != verticalMax)
			{
				isChange = true;
			}
			return isChange;
		}

		/// <summary>
		/// Without content there is nothing to measure, so only the base layout runs.
		/// </summary>
		protected override void OnLayout(EventArgs e)
		{
			if (Content != null)
			{
				InternalLayout();
				SyncScrollBars();
			}
			base.OnLayout(e);
		}

		protected virtual int HorizontalScrollBarHeight => SystemInformation.HorizontalScrollBarHeight;

		protected virtual int VerticalScrollBarWidth => SystemInformation.VerticalScrollBarWidth;

		/// <summary>
		/// Decides which bars are visible, places the bars and the gripper, and resizes the content
		/// to the space left over. Resizing the content can change its logical size or viewport, so
		/// the whole decision is repeated until both stay the same.
		/// </summary>
		private void InternalLayout()
		{
			int sizeHor = HorizontalScrollBarHeight;
			int sizeVer = VerticalScrollBarWidth;
			ILogicContent logicScrollable = ((IChaos)_content).Query<ILogicContent>();
			// Counts passes so that a layout which keeps changing the content cannot loop forever.
			int loopCount = 0;
			while (true)
			{
				loopCount++;
				Rectangle scrollableContainerRect = ContentArea;
				// Starts as the full content area; the width and height of each visible bar are
				// subtracted from it.
				Size wakeProof = scrollableContainerRect.Size;
				Size size = logicScrollable.LogicSize;
				Rectangle size2 = logicScrollable.LogicViewPort;
				Size logic = AdjustLogicSize(size);
				bool isShownHorizon = false;
				bool isShownVertical = false;
				// A bar is considered only if the area is at least one bar-thickness wide.
				// Otherwise an existing bar is hidden and a missing one is not created.
				if (scrollableContainerRect.Size.Width >= sizeVer)
				{
					if (VerticalScrollBarMode == ScrollBarMode.Shown)
					{
						wakeProof.Width -= sizeVer;
						VerticalScrollBar.Visible = true;
						isShownVertical = true;
					}
					else if (VerticalScrollBarMode == ScrollBarMode.Automatic)
					{
						// Automatic mode shows the bar only when the logical height exceeds the
						// viewport height and is at least one small step.
						if (logic.Height <= logicScrollable.LogicViewPort.Height || logic.Height < logicScrollable.VerticalSmallChange)
						{
							if (_verticalScrollBar != null)
							{
								_verticalScrollBar.Visible = false;
							}
							isShownVertical = false;
						}
						else
						{
							wakeProof.Width -= sizeVer;
							VerticalScrollBar.Visible = true;
							isShownVertical = true;
						}
					}
					else
					{
						if (_verticalScrollBar != null)
						{
							_verticalScrollBar.Visible = false;
						}
						isShownVertical = false;
					}
				}
				else
				{
					if (_verticalScrollBar != null)
					{
						_verticalScrollBar.Visible = false;
					}
					isShownVertical = false;
				}
				if (scrollableContainerRect.Size.Height >= sizeHor)
				{
					if (HorizontalScrollBarMode == ScrollBarMode.Shown)
					{
						wakeProof.Height -= sizeHor;
						HorizontalScrollBar.Visible = true;
						isShownHorizon = true;
					}
					else if (HorizontalScrollBarMode == ScrollBarMode.Automatic)
					{
						if (logic.Width <= logicScrollable.LogicViewPort.Width || logic.Width < logicScrollable.HorizonalSmallChange)
						{
							if (_horizontalScrollBar != null)
							{
								_horizontalScrollBar.Visible = false;
							}
							isShownHorizon = false;
						}
						else
						{
							wakeProof.Height -= sizeHor;
							HorizontalScrollBar.Visible = true;
							isShownHorizon = true;
						}
					}
					else
					{
						if (_horizontalScrollBar != null)
						{
							_horizontalScrollBar.Visible = false;
						}
						isShownHorizon = false;
					}
				}
				else
				{
					if (_horizontalScrollBar != null)
					{
						_horizontalScrollBar.Visible = false;
					}
					isShownHorizon = false;
				}
				// When both viewport dimensions are negative, the content is given a zero size.
				if (logicScrollable.LogicViewPort.Height < 0 && logicScrollable.LogicViewPort.Width < 0)
				{
					wakeProof = new Size(0, 0);
				}
				// The gripper always sits in the bottom-right corner of the content area, whatever
				// SizeGripMode is.
				if (_gripper != null)
				{
					_gripper.Location = new Point(scrollableContainerRect.Right - sizeVer, scrollableContainerRect.Bottom - sizeHor);
					_gripper.Size = new Size(sizeVer, sizeHor);
				}
				if (_horizontalScrollBar != null)
				{
					int widthNum = wakeProof.Width;
					int locationNum = scrollableContainerRect.Left;
					// With a bottom-left grip, the horizontal bar is shortened and moved right by
					// one bar width. If the area is narrower than a bar, the vertical bar is
					// dropped and the content gets the full width.
					if (ShowSizeGrip && SizeGripMode == GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode.BottomLeftConer)
					{
						widthNum -= sizeVer;
						locationNum += sizeVer;
						if (widthNum <= 0)
						{
							widthNum = 0;
						}
						if (scrollableContainerRect.Width < sizeVer)
						{
							isShownVertical = false;
							if (_verticalScrollBar != null)
							{
								_verticalScrollBar.Visible = false;
							}
							wakeProof.Width = scrollableContainerRect.Width;
						}
					}
					else if (ShowSizeGrip && SizeGripMode == GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode.BottomRightConer && !isShownVertical)
					{
						widthNum -= sizeVer;
						if (widthNum <= 0)
						{
							widthNum = 0;
						}
					}
					_horizontalScrollBar.Location = new Point(locationNum, scrollableContainerRect.Bottom - sizeHor);
					_horizontalScrollBar.Size = new Size(widthNum, sizeHor);
				}
				if (_verticalScrollBar != null)
				{
					int heightNum = wakeProof.Height;
					int locationNum = scrollableContainerRect.Top;
					// With a top-right grip, the vertical bar starts one bar height lower. If the
					// remaining height is less than one bar height, the horizontal bar is dropped.
					if (ShowSizeGrip && SizeGripMode == GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode.TopRightConer)
					{
						heightNum -= sizeHor;
						locationNum += sizeHor;
						if (heightNum <= 0)
						{
							heightNum = 0;
						}
						if (scrollableContainerRect.Height - sizeHor < sizeHor)
						{
							isShownHorizon = false;
							if (_horizontalScrollBar != null)
							{
								_horizontalScrollBar.Visible = false;
							}
							wakeProof.Height = scrollableContainerRect.Height;
						}
					}
					else if (ShowSizeGrip && SizeGripMode == GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode.BottomRightConer && !isShownHorizon)
					{
						heightNum -= sizeHor;
						if (heightNum <= 0)
						{
							heightNum = 0;
						}
					}
					_verticalScrollBar.Location = new Point(scrollableContainerRect.Right - sizeVer, locationNum);
					_verticalScrollBar.Size = new Size(sizeVer, heightNum);
				}
				// A top-left grip changes no bar geometry here; it only drops bars that do not
				// fit.
				if (ShowSizeGrip && SizeGripMode == GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode.TopLeftCorner)
				{
					if (scrollableContainerRect.Width < sizeVer)
					{
						isShownVertical = false;
						if (_verticalScrollBar != null)
						{
							_verticalScrollBar.Visible = false;
						}
						wakeProof.Width = scrollableContainerRect.Width;
					}
					if (scrollableContainerRect.Height < sizeHor)
					{
						isShownHorizon = false;
						if (_horizontalScrollBar != null)
						{
							_horizontalScrollBar.Visible = false;
						}
						wakeProof.Height = scrollableContainerRect.Height;
					}
				}
				// The gripper is shown only when both bars are shown; reading Gripper creates it
				// if needed.
				if (isShownVertical && isShownHorizon)
				{
					Gripper.Visible = true;
				}
				else if (_gripper != null)
				{
					_gripper.Visible = false;
				}
				IVisual visual = ((IChaos)Content).Query<IVisual>();
				// While the content is hidden but the container is visible, Shown bars stay
				// visible but disabled and Automatic bars are hidden.
				if (visual != null && !visual.Visible && Visible)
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
				if (visual != null)
				{
					visual.Location = scrollableContainerRect.Location;
					if (visual.Size != wakeProof)
					{
						visual.Size = wakeProof;
					}
				}
				// On the fifth pass all bars and the gripper are hidden and the loop stops, before
				// the convergence check is made.
				if (loopCount > 4)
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
				// The layout has settled when a pass leaves the content's logical size and
				// viewport exactly as they were read at the start of that pass.
				if (size == logicScrollable.LogicSize && size2 == logicScrollable.LogicViewPort)
				{
					break;
				}
			}
		}

		/// <summary>
		/// A middle click inside the content toggles the navigator. An open navigator is closed.
		/// Otherwise a navigator opens when smooth scrolling is on, no context menu is up and some
		/// bar is usable.
		/// </summary>
		protected override void OnPreviewMouseDown(MouseEventArgs e, RoutingContext ex)
		{
			if (!ex.Handled && (object)ex.Destination != this && Content != null)
			{
				bool isContextMenuPopup = false;
				ElementContainerControl container = Container as ElementContainerControl;
				if (container != null)
				{
					isContextMenuPopup = container.IsContextMenuPopup;
				}
				if (!isContextMenuPopup && e.Button == MouseButtons.Middle && SmoothScroll)
				{
					if (_mouseNavigator != null)
					{
						_mouseNavigator.Close();
						ex.Handled = true;
					}
					else if (HorizontalScrollBar.Enabled || VerticalScrollBar.Enabled)
					{
						// When navigator display is off or neither bar is visible, the click
						// passes through unhandled.
						if (!ShowMouseNavigator || (!HorizontalScrollBar.Visible && !VerticalScrollBar.Visible))
						{
							base.OnPreviewMouseDown(e, ex);
							return;
						}
						IVisual visual = ((IChaos)Content).Query<IVisual>();
						if (visual != null)
						{
							Rectangle rectangle = new Rectangle(visual.Location, visual.Size);
							if (!rectangle.Contains(PointContainerToVisual(e.Location)))
							{
								base.OnPreviewMouseDown(e, ex);
								return;
							}
						}
						global::MouseNavigatorWindow.MouseNavigatorMode mode;
						// The mode follows which bars are both visible and enabled: both gives
						// Cross or Round, one gives LeftRight or UpDown, and none lets the click
						// through.
						if (HorizontalScrollBar.Visible && HorizontalScrollBar.Enabled && VerticalScrollBar.Visible && VerticalScrollBar.Enabled)
						{
							if (UseCrossMouseNavigatorMode)
							{
								mode = global::MouseNavigatorWindow.MouseNavigatorMode.Cross;
							}
							else
							{
								mode = global::MouseNavigatorWindow.MouseNavigatorMode.Round;
							}
						}
						else if (HorizontalScrollBar.Visible && HorizontalScrollBar.Enabled)
						{
							mode = global::MouseNavigatorWindow.MouseNavigatorMode.LeftRight;
						}
						else if (VerticalScrollBar.Visible && VerticalScrollBar.Enabled)
						{
							mode = global::MouseNavigatorWindow.MouseNavigatorMode.UpDown;
						}
						else
						{
							base.OnPreviewMouseDown(e, ex);
							return;
						}
						OpenMouseNavigator(Control.MousePosition, mode);
						ContextMenuContainer contextMenuContainer = ((IChaos)Content).Query<ContextMenuContainer>();
						// When a context menu container exists and neither it nor this control
						// takes focus, native focus goes to the navigator window so it still
						// receives keys.
						if (contextMenuContainer != null && !contextMenuContainer.Focus() && !Focus())
						{
							NativeMethods.SetFocus(_mouseNavigator.Handle);
						}
						ex.Handled = true;
					}
				}
			}
			base.OnPreviewMouseDown(e, ex);
		}

		/// <summary>
		/// Any wheel movement while the navigator is open only closes the navigator. With Shift or
		/// Control held, this container does not scroll.
		/// </summary>
		protected override void OnPreviewMouseWheel(MouseEventArgs e, RoutingContext ex)
		{
			if (_mouseNavigator != null)
			{
				_mouseNavigator.Close();
				ex.Handled = true;
				return;
			}
			if ((Container.Keyboard.Modifiers & Keys.Shift) == 0 && (Container.Keyboard.Modifiers & Keys.Control) == 0)
			{
				if (VerticalScrollBar.Visible)
				{
					if (VerticalScrollBar.Enabled)
					{
						// A negative Delta, meaning the wheel turned toward the user, increases
						// the value. The vertical bar takes the wheel whenever it is visible, even
						// if disabled; the horizontal bar is used only when the vertical bar is
						// hidden.
						VerticalScrollBar.Value += ((e.Delta < 0) ? MouseWheelChange : (-MouseWheelChange));
					}
				}
				else if (HorizontalScrollBar.Visible && HorizontalScrollBar.Enabled)
				{
					HorizontalScrollBar.Value += ((e.Delta < 0) ? MouseWheelChange : (-MouseWheelChange));
				}
			}
			base.OnPreviewMouseWheel(e, ex);
		}

		/// <summary>
		/// Any key except Alt closes an open navigator and is consumed.
		/// </summary>
		protected override void OnPreviewKeyDown(KeyEventArgs e, RoutingContext ex)
		{
			if (!ex.Handled && (object)ex.Destination != this && _mouseNavigator != null && e.KeyCode != (Keys)VK_MENU)
			{
				_mouseNavigator.Close();
				_isKillKeyMessage = true;
				ex.Handled = true;
			}
			base.OnPreviewKeyDown(e, ex);
		}

		/// <summary>
		/// Drops the character produced by the key that closed the navigator.
		/// </summary>
		protected override void OnPreviewKeyPress(KeyPressEventArgs e, RoutingContext ex)
		{
			if (_isKillKeyMessage)
			{
				ex.Handled = true;
			}
			base.OnPreviewKeyPress(e, ex);
		}

		protected override void OnPreviewKeyUp(KeyEventArgs e, RoutingContext ex)
		{
			if (_isKillKeyMessage)
			{
				_isKillKeyMessage = false;
				ex.Handled = true;
			}
			base.OnPreviewKeyUp(e, ex);
		}

		/// <summary>
		/// Pressing or releasing a key that reaches this control closes the navigator and gives
		/// focus back to the content.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			CloseMouseNavigator();
			base.OnKeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			CloseMouseNavigator();
			base.OnKeyUp(e);
		}

		/// <summary>
		/// Thumb dragging scrolls live through the Scrolling hooks. Every other scroll type only
		/// has its NewValue rewritten, and the viewport then moves through ValueChanged.
		/// </summary>
		private void OnScrollBarScroll(object sender, ScrollEventArgs e)
		{
			if (Content != null)
			{
				if (e.Type == ScrollEventType.ThumbTrack)
				{
					if (sender == VerticalScrollBar)
					{
						OnVerticalScrollBarScrolling(e.NewValue);
					}
					else if (sender == HorizontalScrollBar)
					{
						OnHorizontalScrollBarScrolling(e.NewValue);
					}
					return;
				}
				OnScrollBarScroll(e);
			}
		}

		/// <summary>
		/// Replaces the bar's own step sizes with the content's. For example, with a vertical small
		/// change of 20 and OldValue 40, SmallIncrement gives NewValue 60.
		/// </summary>
		protected virtual void OnScrollBarScroll(ScrollEventArgs e)
		{
			ILogicContent logicScrollable = ((IChaos)Content).Query<ILogicContent>();
			if (e.Type == ScrollEventType.SmallIncrement)
			{
				e.NewValue = e.OldValue + ((e.ScrollOrientation == ScrollOrientation.HorizontalScroll) ? logicScrollable.HorizonalSmallChange : logicScrollable.VerticalSmallChange);
			}
			else if (e.Type == ScrollEventType.SmallDecrement)
			{
				e.NewValue = e.OldValue - ((e.ScrollOrientation == ScrollOrientation.HorizontalScroll) ? logicScrollable.HorizonalSmallChange : logicScrollable.VerticalSmallChange);
			}
			else if (e.Type == ScrollEventType.LargeIncrement)
			{
				e.NewValue = e.OldValue + ((e.ScrollOrientation == ScrollOrientation.HorizontalScroll) ? logicScrollable.HorizonalLargeChange : logicScrollable.VerticalLargeChange);
			}
			else if (e.Type == ScrollEventType.LargeDecrement)
			{
				e.NewValue = e.OldValue - ((e.ScrollOrientation == ScrollOrientation.HorizontalScroll) ? logicScrollable.HorizonalLargeChange : logicScrollable.VerticalLargeChange);
			}
		}

		/// <summary>
		/// Treats a value change as the end of a scroll only when no range update, navigator, pan
		/// or snapping code is setting the value.
		/// </summary>
		private void OnScrollBarValueChanged(object sender, EventArgs e)
		{
			if (Content != null && _scrollBarViewLock == 0 && !_mouseNavigatorSetValue && !_internalAdjustScrollBarValue)
			{
				if (sender == VerticalScrollBar)
				{
					OnVerticalScrollBarScrollEnd();
				}
				else if (sender == HorizontalScrollBar)
				{
					OnHorizontalScrollBarScrollEnd();
				}
			}
		}

		protected virtual void OnHorizontalScrollBarScrolling(int newValue)
		{
			Point logicPos = GetLogicViewPortLocation(HorizontalScrollBar, newValue);
			SetLogicViewPorLocation(logicPos);
		}

		protected virtual void OnHorizontalScrollBarScrollEnd()
		{
			Point pt = new Point(GetCurrentHorizontalScrollBarPos(), GetCurrentVerticalScrollBarPos());
			SetLogicViewPorLocation(pt);
		}

		/// <summary>
		/// During a vertical drag the Y position is snapped to a multiple of the small change. If
		/// snapping moved it, the bars are resynced first. The flag stays set across both steps so
		/// neither one triggers scroll end.
		/// </summary>
		protected virtual void OnVerticalScrollBarScrolling(int newValue)
		{
			Point logicPos = GetLogicViewPortLocation(VerticalScrollBar, newValue);
			Point adjustPos = logicPos;
			logicPos.Y = AdjustIntegralVertically(logicPos.Y);
			_internalAdjustScrollBarValue = true;
			if (adjustPos != logicPos)
			{
				SyncScrollBarsValue();
			}
			SetLogicViewPorLocation(logicPos);
			_internalAdjustScrollBarValue = false;
		}

		/// <summary>
		/// The viewport moves first and the bars are corrected afterwards, so the bar shows the
		/// snapped position.
		/// </summary>
		protected virtual void OnVerticalScrollBarScrollEnd()
		{
			Point logicPos = new Point(GetCurrentHorizontalScrollBarPos(), GetCurrentVerticalScrollBarPos());
			Point adjustPos = logicPos;
			logicPos.Y = AdjustIntegralVertically(logicPos.Y);
			SetLogicViewPorLocation(logicPos);
			if (adjustPos != logicPos)
			{
				_internalAdjustScrollBarValue = true;
				SyncScrollBarsValue();
				_internalAdjustScrollBarValue = false;
			}
		}

		/// <summary>
		/// Clamps the content's viewport location to the scrollable range. If a bar exists and its
		/// value differs from that location, the bars are updated. Otherwise a viewport outside the
		/// range is moved directly.
		/// </summary>
		protected virtual void SyncScrollBarsValue()
		{
			if (Content == null)
			{
				return;
			}
			ILogicContent logicScrollable = ((IChaos)Content).Query<ILogicContent>();
			Point adjustLogicPos = logicScrollable.LogicViewPort.Location;
			adjustLogicPos = AdjustLogicViewPortLocation(adjustLogicPos);
			if ((_horizontalScrollBar != null || _verticalScrollBar != null) && (GetCurrentHorizontalScrollBarPos() != adjustLogicPos.X || GetCurrentVerticalScrollBarPos() != adjustLogicPos.Y))
			{
				SetCurrentHorizontalScrollBarPos(adjustLogicPos.X);
				SetCurrentVerticalScrollBarPos(adjustLogicPos.Y);
			}
			else if (logicScrollable.LogicViewPort.Location != adjustLogicPos)
			{
				logicScrollable.LogicViewPort = new Rectangle(adjustLogicPos, logicScrollable.LogicViewPort.Size);
			}
		}

		/// <summary>
		/// Turns a bar position into a viewport location. Without smooth scrolling, v is ignored
		/// and the current bar values are used, so a drag does not move the view until it ends.
		/// </summary>
		private Point GetLogicViewPortLocation(ScrollBar2 scrollBar, int v)
		{
			//スクロールバーの位置を、論理部分で考えた位置に変換する
			Point logicPos = Point.Empty;
			if ((object)scrollBar == HorizontalScrollBar)
			{
				if (SmoothScroll)
				{
					logicPos = new Point(v, GetCurrentVerticalScrollBarPos());
				}
				else
				{
					logicPos = new Point(GetCurrentHorizontalScrollBarPos(), GetCurrentVerticalScrollBarPos());
				}
			}
			else if ((object)scrollBar == VerticalScrollBar)
			{
				if (SmoothScroll)
				{
					logicPos = new Point(GetCurrentHorizontalScrollBarPos(), v);
				}
				else
				{
					logicPos = new Point(GetCurrentHorizontalScrollBarPos(), GetCurrentVerticalScrollBarPos());
				}
			}
			logicPos = AdjustLogicViewPortLocation(logicPos);
			return logicPos;
		}

		/// <summary>
		/// The navigator is parented to the host window when there is one. Handlers are attached
		/// after Open, so events raised during Open are not received.
		/// </summary>
		protected void OpenMouseNavigator(Point position, global::MouseNavigatorWindow.MouseNavigatorMode mode)
		{
			_mouseNavigator = new MouseNavigatorWindow(this);
			HostWindow hostWindow = Container as HostWindow;
			if (hostWindow != null)
			{
				_mouseNavigator.Open(hostWindow.Handle, position, mode);
			}
			else
			{
				_mouseNavigator.Open(IntPtr.Zero, position, mode);
			}
			Focus();
			_mouseNavigator.MouseNavigate += OnMouseNavigatorMove;
			_mouseNavigator.Closed += OnMouseNavigatorMoveEnd;
		}

		/// <summary>
		/// Closes and disposes the navigator, clears the field, then returns focus to the content.
		/// </summary>
		protected void CloseMouseNavigator()
		{
			if (_mouseNavigator != null)
			{
				_mouseNavigator.Close();
				_mouseNavigator.Dispose();
				_mouseNavigator = null;
				ControlBase control = ((IChaos)Content).Query<ControlBase>();
				if (control != null && control.CanFocus)
				{
					control.Focus();
				}
			}
		}

		/// <summary>
		/// Offsets the current viewport by the navigator's reported distance, clamps it and applies
		/// it, while bar value changes are suppressed.
		/// </summary>
		private void OnMouseNavigatorMove(object sender, global::MouseNavigatorWindow.MouseNavigateEventArgs e)
		{
			if (SmoothScroll)
			{
				_mouseNavigatorSetValue = true;
				ILogicContent logicScrollable = ((IChaos)Content).Query<ILogicContent>();
				Point pt = logicScrollable.LogicViewPort.Location;
				int offsetX = 0;
				int offsetY = 0;
				// The flags are tested in order, so Up wins over Down and Left over Right when
				// both bits are set.
				if ((e.Direction & global::MouseNavigatorWindow.Direction.Down) != 0)
				{
					offsetY = e.Distance;
				}
				if ((e.Direction & global::MouseNavigatorWindow.Direction.Up) != 0)
				{
					offsetY = -e.Distance;
				}
				if ((e.Direction & global::MouseNavigatorWindow.Direction.Right) != 0)
				{
					offsetX = e.Distance;
				}
				if ((e.Direction & global::MouseNavigatorWindow.Direction.Left) != 0)
				{
					offsetX = -e.Distance;
				}
				pt.Offset(offsetX, offsetY);
				Size logicSize = AdjustLogicSize(logicScrollable.LogicSize);
				// Math.Max is applied last, so if the content is smaller than the viewport the
				// position is 0.
				pt.X = Math.Max(0, Math.Min(logicSize.Width - logicScrollable.LogicViewPort.Width, pt.X));
				pt.Y = Math.Max(0, Math.Min(logicSize.Height - logicScrollable.LogicViewPort.Height, pt.Y));
				OnMouseNavigatorScrolling(pt);
				_mouseNavigatorSetValue = false;
			}
		}

		protected virtual void OnMouseNavigatorScrolling(Point newPos)
		{
			SetLogicViewPorLocation(newPos);
		}

		private void OnMouseNavigatorMoveEnd(object sender, EventArgs e)
		{
			OnMouseNavigatorScrollEnd();
		}

		/// <summary>
		/// When navigation ends, Y snaps to the nearest multiple of the vertical small change, as
		/// it does after a bar scroll.
		/// </summary>
		protected virtual void OnMouseNavigatorScrollEnd()
		{
			Point pt = ((IChaos)Content).Query<ILogicContent>().LogicViewPort.Location;
			Point point = pt;
			pt.Y = AdjustIntegralVertically(pt.Y);
			if (point != pt)
			{
				_internalAdjustScrollBarValue = true;
				SyncScrollBarsValue();
				_internalAdjustScrollBarValue = false;
			}
			SetLogicViewPorLocation(pt);
		}

		private void OnMouseNavigatorWndProc(ref Message m)
		{
			//ナビゲータが破棄されたならば、フィールドをクリアし、ターゲットにフォーカスを復元
			if (m.Msg == 2)
			{
				// Message 2 is WM_DESTROY. The cleanup matches CloseMouseNavigator, except that
				// Close is not called.
				_mouseNavigator.Dispose();
				_mouseNavigator = null;
				ControlBase control = ((IChaos)Content).Query<ControlBase>();
				if (control != null && control.CanFocus)
				{
					control.Focus();
				}
			}
		}

		protected override void OnPreviewGestureNotify(GestureEventArgs e, RoutingContext ex)
		{
			base.OnPreviewGestureNotify(e, ex);
			// Pan gestures are enabled or disabled depending on whether the touch point falls
			// inside the content.
			if ((object)ex.OriginalSource == (object)Container)
			{
				UpdateGestureSupportSettings(ShouldProcessGesture(e.Location));
			}
		}

		protected override void OnPreviewGestureBegin(GestureEventArgs e, RoutingContext ex)
		{
			base.OnPreviewGestureBegin(e, ex);
			if ((object)ex.OriginalSource == (object)Container)
			{
				CloseMouseNavigator();
			}
		}

		protected override void OnPreviewPanBegin(GestureEventArgs e, RoutingContext ex)
		{
			base.OnPreviewPanBegin(e, ex);
			if ((object)ex.OriginalSource == (object)Container)
			{
				// PanTranslation plus the overpan left from earlier steps is applied, and whatever
				// could not be scrolled is stored back as the new overpan.
				e.OverPan = ProcessPanning(e.PanTranslation + e.OverPan);
			}
		}

		protected override void OnPreviewPan(GestureEventArgs e, RoutingContext ex)
		{
			base.OnPreviewPan(e, ex);
			if ((object)ex.OriginalSource == (object)Container)
			{
				e.OverPan = ProcessPanning(e.PanTranslation + e.OverPan);
			}
		}

		protected override void OnPreviewPanEnd(GestureEventArgs e, RoutingContext ex)
		{
			base.OnPreviewPanEnd(e, ex);
			if ((object)ex.OriginalSource == (object)Container)
			{
				// The final movement is applied, the overpan is reset, and Y is snapped.
				ProcessPanning(e.PanTranslation + e.OverPan);
				e.OverPan = Size.Empty;
				OnFinishPanning();
			}
		}

		/// <summary>
		/// Returns true only when the point, converted to visual coordinates, lies inside the
		/// content's bounds; it returns false when the content has no IVisual.
		/// </summary>
		protected virtual bool ShouldProcessGesture(Point pt)
		{
			bool result = false;
			IVisual visual = ((IChaos)Content).Query<IVisual>();
			if (visual != null)
			{
				Rectangle rectangle = new Rectangle(visual.Location, visual.Size);
				if (rectangle.Contains(PointContainerToVisual(pt)))
				{
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Moves the viewport against the pan and returns the part that could not be applied, only
		/// on axes whose bar is usable. For example, with Y at 0 and a pan height of 30, the target
		/// -30 is clamped to 0 and the overpan is 30. With Y at 100, the target is 70 and the
		/// overpan is 0.
		/// </summary>
		private Size ProcessPanning(Size panning)
		{
			Size size = Size.Empty;
			if (SmoothScroll)
			{
				_mouseNavigatorSetValue = true;
				ILogicContent logicScrollable = ((IChaos)Content).Query<ILogicContent>();
				Point logicLocation = logicScrollable.LogicViewPort.Location;
				OnPanning(new Point(logicLocation.X - panning.Width, logicLocation.Y - panning.Height));
				_mouseNavigatorSetValue = false;
				Point adjustLogicPos = logicScrollable.LogicViewPort.Location;
				bool isShownVertical = VerticalScrollBar.Visible && VerticalScrollBar.Enabled;
				bool isShownHorizon = HorizontalScrollBar.Visible && HorizontalScrollBar.Enabled;
				size = new Size(isShownHorizon ? (panning.Width + (adjustLogicPos.X - logicLocation.X)) : 0, isShownVertical ? (panning.Height + (adjustLogicPos.Y - logicLocation.Y)) : 0);
			}
			return size;
		}

		/// <summary>
		/// Clamps each axis to 0..(logical extent minus viewport extent) before moving the
		/// viewport.
		/// </summary>
		protected virtual void OnPanning(Point newPos)
		{
			ILogicContent logicScrollable = ((IChaos)Content).Query<ILogicContent>();
			Size adjustLogicSize = AdjustLogicSize(logicScrollable.LogicSize);
			Size logicViewPortSize = logicScrollable.LogicViewPort.Size;
			int maxVerticalScroll = ((adjustLogicSize.Height - logicViewPortSize.Height < 0) ? 0 : (adjustLogicSize.Height - logicViewPortSize.Height));
			int maxHorizontalScroll = ((adjustLogicSize.Width - logicViewPortSize.Width < 0) ? 0 : (adjustLogicSize.Width - logicViewPortSize.Width));
			if (newPos.X > maxHorizontalScroll)
			{
				newPos.X = maxHorizontalScroll;
			}
			if (newPos.Y > maxVerticalScroll)
			{
				newPos.Y = maxVerticalScroll;
			}
			if (newPos.X < 0)
			{
				newPos.X = 0;
			}
			if (newPos.Y < 0)
			{
				newPos.Y = 0;
			}
			SetLogicViewPorLocation(newPos);
		}

		protected virtual void OnFinishPanning()
		{
			Point pt = ((IChaos)Content).Query<ILogicContent>().LogicViewPort.Location;
			Point point = pt;
			pt.Y = AdjustIntegralVertically(pt.Y);
			if (point != pt)
			{
				_internalAdjustScrollBarValue = true;
				SyncScrollBarsValue();
				_internalAdjustScrollBarValue = false;
			}
			SetLogicViewPorLocation(pt);
		}

		/// <summary>
		/// Pan support is enabled only while the vertical bar is visible and enabled. The supported
		/// gesture list is filled only when it is empty, so settings made elsewhere are kept.
		/// </summary>
		public virtual void UpdateGestureSupportSettings(bool enabled)
		{
			if (Container == null)
			{
				return;
			}
			PanningGestureHandler gestureSupport = (Container.Gesture as PanningGestureHandler);
			if (gestureSupport != null)
			{
				if (enabled)
				{
					bool needGesture = VerticalScrollBar.Visible && VerticalScrollBar.Enabled;
					if (gestureSupport.SupportedGestures == null || gestureSupport.SupportedGestures.Length == 0)
					{
						gestureSupport.SupportedGestures = new GestureType[1]
						{
						GestureType.PAN
						};
						gestureSupport.FlagPanWant = (uint)(1 | 2 | 8 | 0x10);
						gestureSupport.FlagPanBlock = 0u;
					}
					gestureSupport.Enabled = needGesture;
				}
				else
				{
					gestureSupport.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Scrolls both bars back to their minimum, then lays out again.
		/// </summary>
		protected virtual void Reset()
		{
			VerticalScrollBar.Value = VerticalScrollBar.Minimum;
			HorizontalScrollBar.Value = HorizontalScrollBar.Minimum;
			PerformLayout();
		}

		/// <summary>
		/// Hook that lets derived classes report a different logical size. Every range and
		/// visibility calculation in this class goes through it.
		/// </summary>
		protected virtual Size AdjustLogicSize(Size logicSize)
		{
			return logicSize;
		}

		/// <summary>
		/// Clamps a location into the scrollable range. For example, with a horizontal maximum of
		/// 200, (250, -5) becomes (200, 0).
		/// </summary>
		protected virtual Point AdjustLogicViewPortLocation(Point logicPos)
		{
			int maxX = HorizontalScrollableMaximum;
			int minX = HorizontalScrollableMinimum;
			int maxY = VerticalScrollableMaximum;
			int minY = VerticalScrollableMinimum;
			if (logicPos.X > maxX)
			{
				logicPos = new Point(maxX, logicPos.Y);
			}
			if (logicPos.X < minX)
			{
				logicPos = new Point(minX, logicPos.Y);
			}
			if (logicPos.Y > maxY)
			{
				logicPos = new Point(logicPos.X, maxY);
			}
			if (logicPos.Y < minY)
			{
				logicPos = new Point(logicPos.X, minY);
			}
			return logicPos;
		}

		/// <summary>
		/// Only the location is changed; the viewport size stays as the content reports it. Nothing
		/// is set when the location is unchanged, so no event is raised.
		/// </summary>
		private void SetLogicViewPorLocation(Point pos)
		{
			ILogicContent logicScrollable = ((IChaos)Content).Query<ILogicContent>();
			if (logicScrollable.LogicViewPort.Location != pos)
			{
				logicScrollable.LogicViewPort = new Rectangle(pos, logicScrollable.LogicViewPort.Size);
			}
		}

		/// <summary>
		/// Rounds to the nearest multiple of the vertical small change. For example, with a step of
		/// 20, 33 becomes 40 and 29 becomes 20. With the content's default step of 1, values are
		/// unchanged.
		/// </summary>
		protected virtual int AdjustIntegralVertically(int num)
		{
			ILogicContent logicScrollable = ((IChaos)Content).Query<ILogicContent>();
			int halfSize = logicScrollable.VerticalSmallChange >> 1;
			return num + halfSize - (num + halfSize) % logicScrollable.VerticalSmallChange;
		}

		/// <summary>
		/// Hooks that read and write bar positions. SyncScrollBarsValue and the scroll handlers use
		/// them, so derived classes can map bar values differently.
		/// </summary>
		protected virtual int GetCurrentHorizontalScrollBarPos()
		{
			return HorizontalScrollBar.Value;
		}

		protected virtual int GetCurrentVerticalScrollBarPos()
		{
			return VerticalScrollBar.Value;
		}

		protected virtual void SetCurrentVerticalScrollBarPos(int value)
		{
			VerticalScrollBar.Value = value;
		}

		protected virtual void SetCurrentHorizontalScrollBarPos(int value)
		{
			HorizontalScrollBar.Value = value;
		}
	}
}
