/*
 * Implements a horizontal or vertical scroll bar element with two arrow child buttons, a draggable
 * thumb and two clickable track areas, and keeps Minimum, Maximum and Value consistent with each
 * other. Arrow clicks, track presses and their timer repeats, thumb drags, context menu items and
 * InjectScrollEvent all become ScrollEventArgs passed through OnScroll. OnScroll clamps NewValue,
 * raises Scroll and then assigns Value, so Scroll handlers see a request before ValueChanging and
 * ValueChanged fire. Thumb geometry is recomputed on every read from InnerRectangle, ThumbSize and
 * either Value or, during a drag, trackValue. Releasing mouse capture ends both a drag and a track
 * repeat in OnMouseCaptureChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Resources;
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Views.Controls;
using GrapeCity.Framework.Drawing;
using ControlStyles = GrapeCity.Framework.Views.Controls.ControlStyles;
using ButtonState = GrapeCity.Framework.Views.Controls.ButtonState;
using Timer = System.Windows.Forms.Timer;
using ComponentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState;
using IPressAndHoldFilter = GrapeCity.Framework.Views.Windows.IPressAndHoldBehavior;
using ScrollBarType = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBarType;
using CancelableValueEventArgs = GrapeCity.Framework.CancelableValueEventArgs;

/// <summary>
/// Scroll bar control whose arrow buttons are ArrowButton2 children; it also answers the
/// press-and-hold query.
/// </summary>
internal class ScrollBar2 : ControlBase, IPressAndHoldFilter
{
	#region Constructors

	public ScrollBar2() : this(ScrollBarType.Horizontal)
	{
	}

	/// <summary>
	/// Starts with range 0 to 100, LargeChange 10 and SmallChange 1; Minimum and Value keep their
	/// field default of zero.
	/// </summary>
	public ScrollBar2(ScrollBarType type)
	{
		maximum = 100;
		largeChange = 10;
		smallChange = 1;
		flatStyle = FlatStyle.System;
		// Repeat period shared by both arrow buttons and, from its second tick on, by the track
		// repeat timer.
		SCROLLBUTTON_INTERVAL = global::AppFonts.ArrowButtonInterval;

		repeatTimer = new Timer();
		trackOffset = Point.Empty;
		contextMenuPoint = Point.Empty;
		trackStartPoint = Point.Empty;

		// Arrow sizes start from the system scroll bar metrics and can later be changed through
		// ArrowButtonHeight and ArrowButtonWidth.
		arrowButtonHeight = SystemInformation.VerticalScrollBarArrowHeight;
		arrowButtonWidth = SystemInformation.HorizontalScrollBarArrowWidth;

		// Goes through the property so the arrow symbols follow the orientation. Whether or not
		// the setter body runs, the arrows get the right direction, because CreateStartArrowButton
		// and CreateEndArrowButton read Type after it is stored.
		Type = type;

		// Selectable is turned off so the bar does not take selection; EraseBackground is off
		// because OnPaintControl paints the tracks and thumb across InnerRectangle itself.
		SetStyle(ControlStyles.Selectable, false);
		SetStyle(ControlStyles.EraseBackground, false);

		// The timer only drives the repeat of a held press on the track; the arrow buttons repeat
		// through their own Delay and Interval.
		repeatTimer.Tick += new EventHandler(this.OnTimer);

		StartArrowButton.Delay = global::AppFonts.ArrowButtonDelay;
		StartArrowButton.Interval = SCROLLBUTTON_INTERVAL;
		StartArrowButton.Click += new EventHandler(ButtonClick);
		// Both arrows share ButtonClick, which tells them apart by comparing sender with the two
		// properties.
		Children.Add(StartArrowButton);

		EndArrowButton.Delay = global::AppFonts.ArrowButtonDelay;
		EndArrowButton.Interval = SCROLLBUTTON_INTERVAL;
		EndArrowButton.Click += new EventHandler(ButtonClick);
		Children.Add(EndArrowButton);

		// Only the cross-axis thickness is set here, to the arrow size; the length along the
		// scroll direction is left to the caller.
		switch (type)
		{
			case ScrollBarType.Horizontal:
				Height = ArrowButtonHeight;
				break;

			case ScrollBarType.Vertical:
				Width = ArrowButtonWidth;
				break;
		}
	}

	#endregion

	#region Event Event Handlings


	// Event Declarations
	public event ValueChangingHandler ValueChanging;
	public event EventHandler ValueChanged;
	/// <summary>
	/// Raised by OnScroll after NewValue has been clamped and before Value is assigned from it, so
	/// a handler that changes NewValue changes the value that gets stored.
	/// </summary>
	public event ScrollEventHandler Scroll;
	public event EventHandler MaximumChanged;
	public event EventHandler MinimumChanged;
	public event EventHandler TypeChanged;
	/// <summary>
	/// StartTrack and EndTrack bracket a thumb drag: the first is raised in OnMouseDown on the
	/// thumb, the second in OnMouseCaptureChanged once the drag has been committed.
	/// </summary>
	public event EventHandler StartTrack;
	public event EventHandler EndTrack;

	#endregion

	#region Protected Property

	/// <summary>
	/// Created on first read through the virtual factory, so a subclass can supply a different
	/// button; the first read may happen inside the Type setter while the constructor runs.
	/// </summary>
	protected SymbolButton StartArrowButton
	{
		get
		{
			if (startArrowButton == null)
				startArrowButton = CreateStartArrowButton();
			return startArrowButton;
		}
	}

	protected SymbolButton EndArrowButton
	{
		get
		{
			if (endArrowButton == null)
				endArrowButton = CreateEndArrowButton();
			return endArrowButton;
		}
	}

	/// <summary>
	/// Builds the menu on every read, clearing the base menu's items or creating a new menu. Both
	/// orientations use the same handlers and only the labels differ, so Left and Right lead to
	/// OnTopClick and OnBottomClick, and PageLeft and ScrollLeft lead to the Up handlers.
	/// </summary>
	protected override ContextMenuStrip CreateSystemContextMenuStrip
	{
		get
		{
			ContextMenuStrip menu = base.CreateSystemContextMenuStrip;
			if (menu != null)
				menu.Items.Clear();
			else
				menu = new ContextMenuStrip();

			if (Type == ScrollBarType.Vertical)
			{
				menu.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.Here"), null, new EventHandler(this.OnJumpClick)));
				menu.Items.Add(new ToolStripSeparator());
				menu.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.Top"), null, new EventHandler(this.OnTopClick)));
				menu.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.Bottom"), null, new EventHandler(this.OnBottomClick)));
				menu.Items.Add(new ToolStripSeparator());
				menu.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.PageUp"), null, new EventHandler(this.OnPageUpClick)));
				menu.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.PageDown"), null, new EventHandler(this.OnPageDownClick)));
				menu.Items.Add(new ToolStripSeparator());
				menu.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.ScrollUp"), null, new EventHandler(this.OnScrollUpClick)));
				menu.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.ScrollDown"), null, new EventHandler(this.OnScrollDownClick)));
			}
			else
			{
				menu.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.Here"), null, new EventHandler(this.OnJumpClick)));
				menu.Items.Add(new ToolStripSeparator());
				menu.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.Left"), null, new EventHandler(this.OnTopClick)));
				menu.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.Right"), null, new EventHandler(this.OnBottomClick)));
				menu.Items.Add(new ToolStripSeparator());
				menu.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.PageLeft"), null, new EventHandler(this.OnPageUpClick)));
				menu.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.PageRight"), null, new EventHandler(this.OnPageDownClick)));
				menu.Items.Add(new ToolStripSeparator());
				menu.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.ScrollLeft"), null, new EventHandler(this.OnScrollUpClick)));
				menu.Items.Add(new ToolStripMenuItem(SR.GetString("ContextMenu.ScrollRight"), null, new EventHandler(this.OnScrollDownClick)));
			}
			return menu;
		}
	}

	#endregion
	
	#region Fields

	/// <summary>
	/// When set, presses and hovering on the thumb and track are ignored and the thumb is not
	/// painted; the arrow buttons keep working.
	/// </summary>
	private bool onlyButtons;
	private int currentValue;
	private ScrollBarType scrollBarType;
	private int maximum;
	private int minimum;
	private int largeChange;
	private int smallChange;
	private FlatStyle flatStyle;
	protected int SCROLLBUTTON_INTERVAL;
	/// <summary>
	/// Extra distance around ClientRectangle within which a thumb drag keeps following the pointer;
	/// beyond it the thumb stays put.
	/// </summary>
	private const int TrackMargin = 138;
	private SymbolButton startArrowButton;
	private SymbolButton endArrowButton;
	private Timer repeatTimer;
	/// <summary>
	/// True from a left press on the thumb until mouse capture is lost; while true, ThumbRectangle
	/// places the thumb from trackValue instead of Value.
	/// </summary>
	private bool thumbTracking;
	private bool thumbHover;
	/// <summary>
	/// Pointer position relative to the thumb's top-left corner at the press, subtracted in
	/// OnMouseMove so the thumb keeps the same grip point instead of jumping.
	/// </summary>
	private Point trackOffset;
	/// <summary>
	/// Value the dragged thumb currently stands for; it is sent as NewValue of each ThumbTrack
	/// event and of the final ThumbPosition event.
	/// </summary>
	private int trackValue;
	/// <summary>
	/// True while the track (not the thumb) is held, which makes OnPaintControl draw the half on
	/// the pressed side as pressed.
	/// </summary>
	private bool trackPressing;
	/// <summary>
	/// Side of the thumb where the track was pressed: true for the start side (paging toward
	/// Minimum), false for the end side.
	/// </summary>
	private bool decrementPressed;
	/// <summary>
	/// Marks the first timer tick after a track press, which swaps the initial delay for the repeat
	/// interval.
	/// </summary>
	private bool firstTick;
	/// <summary>
	/// Press position in element coordinates, recorded before the context menu opens and read by
	/// OnJumpClick.
	/// </summary>
	private Point contextMenuPoint;
	/// <summary>
	/// Pointer position of the thumb press; the first move event reported at that same point is
	/// skipped once.
	/// </summary>
	private Point trackStartPoint;
	private int arrowButtonHeight;
	private int arrowButtonWidth;

	#endregion

	#region Public Property

	/// <summary>
	/// The new style is pushed to both arrow buttons, and layout and paint are redone because
	/// ThumbSize and the thumb's minimum drawable length depend on it.
	/// </summary>
	public virtual FlatStyle FlatStyle
	{
		get
		{
			return this.flatStyle;
		}
		set
		{
			if (this.flatStyle != value)
			{
				this.flatStyle = value;
				StartArrowButton.FlatStyle = value;
				EndArrowButton.FlatStyle = value;
				PerformLayout();
				Refresh();
			}
		}
	}

	public virtual bool OnlyButtons
	{
		get
		{
			return this.onlyButtons;
		}
		set
		{
			if (this.onlyButtons != value)
			{
				this.onlyButtons = value;
				Refresh();
			}
		}
	}

	/// <summary>
	/// Switches the arrow symbols to the new axis, raises TypeChanged, then lays out again so
	/// ResetLayout positions the buttons along the new axis.
	/// </summary>
	public virtual ScrollBarType Type
	{
		get
		{
			return this.scrollBarType;
		}
		set
		{
			if (this.scrollBarType != value)
			{
				this.scrollBarType = value;
				if (Type == ScrollBarType.Horizontal)
				{
					StartArrowButton.SymbolDirection = SymbolDirection.Left;
					EndArrowButton.SymbolDirection = SymbolDirection.Right;
				}
				else
				{
					StartArrowButton.SymbolDirection = SymbolDirection.Up;
					EndArrowButton.SymbolDirection = SymbolDirection.Down;
				}
				OnTypeChanged(EventArgs.Empty);
				PerformLayout();
				Refresh();
			}
		}
	}

	/// <summary>
	/// Keeps Minimum &lt;= Value &lt;= Maximum. Example: range 0..100 with Value 50 and Maximum set
	/// to -5; Minimum becomes -5 first (its setter sees -5 &gt; -5 false and stops), then Value is
	/// clamped to -5, and only after that is MaximumChanged raised.
	/// </summary>
	public int Maximum
	{
		get
		{
			return this.maximum;
		}
		set
		{
			if (this.maximum != value)
			{
				this.maximum = value;
				if (this.maximum < Minimum)
					Minimum = this.maximum;

				if (this.maximum < Value)
					Value = this.maximum;

				Refresh();
				OnMaximumChanged(EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Mirror of Maximum: raising Minimum above Maximum pulls Maximum up to it, then Value is
	/// lifted to at least the new Minimum before MinimumChanged fires.
	/// </summary>
	public int Minimum
	{
		get
		{
			return this.minimum;
		}
		set
		{
			if (this.minimum != value)
			{
				this.minimum = value;
				if (this.minimum > Maximum)
					Maximum = this.minimum;

				if (this.minimum > Value)
					Value = this.minimum;

				Refresh();
				OnMinimumChanged(EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Zero is accepted and only negatives throw; the check runs only when the value differs from
	/// the current one.
	/// </summary>
	public int LargeChange
	{
		get
		{
			return this.largeChange;
		}
		set
		{
			if (this.largeChange != value)
			{
				if (value < 0)
				{
					throw new ArgumentException("The assigned value is less than zero.");
				}
				this.largeChange = value;
				Refresh();
			}
		}
	}

	public int SmallChange
	{
		get
		{
			return this.smallChange;
		}
		set
		{
			if (this.smallChange != value)
			{
				if (value < 0)
				{
					throw new ArgumentException("The assigned value is less than zero.");
				}
				this.smallChange = value;
				Refresh();
			}
		}
	}

	public int Value
	{
		get
		{
			return this.currentValue;
		}
		set
		{
			// 如果给的是一个超过范围的，矫正
			if (value > Maximum)
				value = Maximum;
			else if (value < Minimum)
				value = Minimum;

			if (this.currentValue != value)
			{
				// 拥有正确的值，触发 Changing 事件
				CancelableValueEventArgs e = new CancelableValueEventArgs(false, value);
				OnValueChanging(e);
				// A cancelled ValueChanging leaves currentValue untouched and raises no
				// ValueChanged; callers such as OnScroll do not learn that the value was refused.
				if (e.Cancel)
					return;

				this.currentValue = value;
				OnValueChanged(EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Calls ResetLayout directly, so the arrow buttons are resized and moved at once without a
	/// full layout pass.
	/// </summary>
	public int ArrowButtonHeight
	{
		get
		{
			return this.arrowButtonHeight;
		}
		set
		{
			if (this.arrowButtonHeight != value)
			{
				if (value < 0)
				{
					throw new ArgumentException("The assigned value is less than zero.");
				}
				this.arrowButtonHeight = value;
				ResetLayout();
			}
		}
	}

	public int ArrowButtonWidth
	{
		get
		{
			return this.arrowButtonWidth;
		}
		set
		{
			if (this.arrowButtonWidth != value)
			{
				if (value < 0)
				{
					throw new ArgumentException("The assigned value is less than zero.");
				}
				this.arrowButtonWidth = value;
				ResetLayout();
			}
		}
	}

	/// <summary>
	/// Pushes the color to every ControlBase child, which includes both arrow buttons, so they
	/// match the track.
	/// </summary>
	public override Color BackColor
	{
		get
		{
			return base.BackColor;
		}
		set
		{
			base.BackColor = value;
			for (int i = 0; i < Children.Count; i++)
			{
				if (Children[i] is ControlBase)
				{
					(Children[i] as ControlBase).BackColor = value;
				}
			}
		}
	}

	#endregion

	#region OnDispose
	/// <summary>
	/// The repeat timer is owned by this control and is disposed with it.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && this.repeatTimer != null)
		{
			this.repeatTimer.Dispose();
		}
		base.Dispose(disposing);
	}
	#endregion

	#region Public Method

	/// <summary>
	/// Lets outside code drive the bar with its own scroll event; it takes the same clamp, notify
	/// and assign path as user input.
	/// </summary>
	public void InjectScrollEvent(ScrollEventArgs se)
	{
		OnScroll(se);
	}

	#endregion

	#region Protected Methods

	/// <summary>
	/// Picks Left for a horizontal bar and Up for a vertical one from the current Type.
	/// </summary>
	protected virtual SymbolButton CreateStartArrowButton()
	{
		SymbolDirection direction = (Type == ScrollBarType.Horizontal) ? SymbolDirection.Left : SymbolDirection.Up;
		return new ArrowButton2(direction);
	}

	protected virtual SymbolButton CreateEndArrowButton()
	{
		SymbolDirection direction = (Type == ScrollBarType.Horizontal) ? SymbolDirection.Right : SymbolDirection.Down;
		return new ArrowButton2(direction);
	}

	protected virtual void OnStartTrack()
	{
		if (StartTrack != null)
		{
			StartTrack(this, EventArgs.Empty);
		}
	}

	protected virtual void OnEndTrack()
	{
		if (EndTrack != null)
		{
			EndTrack(this, EventArgs.Empty);
		}
	}

	#endregion

	#region event of Paint, Mouse, OnLayout, OnSizeChanged

	/// <summary>
	/// Paints nothing when InnerRectangle is empty, which happens when the arrow buttons take the
	/// whole length.
	/// </summary>
	protected override void OnPaintControl(ClipPaintEventArgs pe)
	{
		if (InnerRectangle.Width > 0)
		{
			if (InnerRectangle.Height > 0)
			{
				ControlTheme scrolltheme = UITheme.CreateTheme(this);
				ScrollBarElement2 renderer = new ScrollBarElement2();
				renderer.Theme = scrolltheme;
				renderer.Orientation = (Type == ScrollBarType.Horizontal) ? RenderOrientation.Horizontal : RenderOrientation.Vertical;
				// The clip is saved because the thumb is cut out of it below; it is restored at
				// the end so later painting is not clipped.
				System.Drawing.Region saveClip = pe.Context.GdiplusGraphics.Clip;
				if (this.Enabled && !this.OnlyButtons)
				{
					if (!ThumbRectangle.IsEmpty)
					{
						renderer.ThumbButton.State = ThumbState;

						if ((this.thumbHover && this.thumbTracking))
						{
							renderer.Gripper.State = ComponentState.Pressed2;
						}
						else if (this.thumbHover)
						{
							renderer.Gripper.State = ComponentState.Over;
						}

						// Minimum inner length needed to draw the thumb at all: 8 with the system
						// style and a supported renderer, otherwise 6.
						int flatwidth = (FlatStyle == FlatStyle.System) ? (IsRendererSupported ? 8 : 6) : 6;

						if ((Type == ScrollBarType.Horizontal && InnerRectangle.Width >= flatwidth) || Type == ScrollBarType.Vertical && InnerRectangle.Height >= flatwidth)
						{
							renderer.ThumbButton.Draw(pe.Context.GdiplusGraphics, ThumbRectangle);
							renderer.Gripper.Draw(pe.Context.GdiplusGraphics, ThumbRectangle);
							// Excluding the thumb from the clip lets the two track halves drawn
							// afterwards cover InnerRectangle without painting over the thumb.
							pe.Context.GdiplusGraphics.ExcludeClip(ThumbRectangle);
						}
					}
				}

				// The inner area is split at the thumb's centre: temp2 is the start-side (upper or
				// left) track and temp the end-side track. With an empty ThumbRectangle the split
				// falls at coordinate 0.
				Rectangle temp, temp2;
				temp = temp2 = InnerRectangle;
				if (Type == ScrollBarType.Horizontal)
				{
					int x = ThumbRectangle.X + ThumbRectangle.Width / 2;
					temp2.Width = x - temp2.X;
					temp.Width = temp.Right - x;
					temp.X = x;
				}
				else
				{
					int y = ThumbRectangle.Y + ThumbRectangle.Height / 2;
					temp2.Height = y - temp2.Y;
					temp.Height = temp.Bottom - y;
					temp.Y = y;
				}

				// A disabled bar draws both halves inactive; while the track is held, the half on
				// the pressed side is drawn pressed and the other normal.
				if (!Enabled)
				{
					renderer.LowerTrack.State = ComponentState.Inactive;
					renderer.UpperTrack.State = ComponentState.Inactive;
				}
				else if (this.trackPressing && !this.OnlyButtons)
				{
					if (!ThumbRectangle.IsEmpty)
					{
						if (this.decrementPressed)
						{
							renderer.UpperTrack.State = ComponentState.Pressed2;
							renderer.LowerTrack.State = ComponentState.Normal2;
						}
						else
						{
							renderer.UpperTrack.State = ComponentState.Normal2;
							renderer.LowerTrack.State = ComponentState.Pressed2;
						}
					}
				}

				renderer.UpperTrack.Draw(pe.Context.GdiplusGraphics, temp2);
				renderer.LowerTrack.Draw(pe.Context.GdiplusGraphics, temp);
				pe.Context.GdiplusGraphics.Clip = saveClip;
			}
		}
	}

	/// <summary>
	/// A left press on the thumb starts a drag; a left press elsewhere on the track pages once
	/// toward the pointer and starts the repeat timer.
	/// </summary>
	protected override void OnMouseDown(MouseEventArgs e)
	{
		if ((e.Button & MouseButtons.Left) != 0 && !this.OnlyButtons)
		{
			if (!ThumbRectangle.IsEmpty)
			{
				// Capture keeps move and release events coming to this control when the pointer
				// leaves it during the drag or press.
				Capture = true;
				Rectangle thumb = ThumbRectangle;
				if (thumb.Contains(new Point(e.X, e.Y)))
				{
					thumbTracking = true;
					trackOffset = new Point(e.X, e.Y);
					trackOffset.Offset(-thumb.X, -thumb.Y);
					trackValue = Value;
					trackStartPoint = new Point(e.X, e.Y);
					OnStartTrack();
					// An opening ThumbTrack with NewValue equal to Value tells listeners a drag
					// has begun without moving anything.
					ScrollEventArgs se = new ScrollEventArgs(
						ScrollEventType.ThumbTrack,
						Value,
						Value,
						(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
					OnScroll(se);
					Refresh(InnerRectangle, false);
				}
				else
				{
					trackPressing = true;
					if (this.Type == ScrollBarType.Horizontal)
					{
						// Pointer beyond the thumb's leading edge pages toward Maximum, otherwise
						// toward Minimum. NewValue may overshoot the range; OnScroll clamps it.
						if (e.X > thumb.Left)
						{
							this.decrementPressed = false;
							if (Value < Maximum)
							{
								ScrollEventArgs se = new ScrollEventArgs(
									ScrollEventType.LargeIncrement,
									Value,
									Value + LargeChange,
									(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
								OnScroll(se);
							}
						}
						else
						{
							this.decrementPressed = true;
							if (Value > Minimum)
							{
								ScrollEventArgs se = new ScrollEventArgs(
									ScrollEventType.LargeDecrement,
									Value,
									Value - LargeChange,
									(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
								OnScroll(se);
							}
						}
					}
					else
					{
						if (e.Y > thumb.Top)
						{
							this.decrementPressed = false;
							if (Value < Maximum)
							{
								ScrollEventArgs se = new ScrollEventArgs(
									ScrollEventType.LargeIncrement,
									Value,
									Value + LargeChange,
									(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
								OnScroll(se);
							}
						}
						else
						{
							this.decrementPressed = true;
							if (Value > Minimum)
							{
								ScrollEventArgs se = new ScrollEventArgs(
									ScrollEventType.LargeDecrement,
									Value,
									Value - LargeChange,
									(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
								OnScroll(se);
							}
						}
					}

					// The first repeat waits the system double-click time; OnTimerTick then
					// switches the timer to SCROLLBUTTON_INTERVAL.
					if (Capture)
					{
						repeatTimer.Interval = SystemInformation.DoubleClickTime;
						this.firstTick = true;
						repeatTimer.Start();
					}
					Refresh(InnerRectangle, false);
				}
			}
		}
		base.OnMouseDown(e);
	}

	/// <summary>
	/// Only clears the captured element; the cleanup of a drag or of a track repeat is done in
	/// OnMouseCaptureChanged rather than here.
	/// </summary>
	protected override void OnMouseUp(MouseEventArgs e)
	{
		if ((e.Button & MouseButtons.Left) != 0 && !this.OnlyButtons)
		{
			if (!ThumbRectangle.IsEmpty)
			{
				// 解除鼠标捕获
				if (Container.Mouse != null)
				{
					Container.Mouse.CapturedElement = null;
				}
			}
		}
		base.OnMouseUp(e);
	}

	protected override void OnMouseCaptureChanged(EventArgs e)
	{
		if (thumbTracking)
		{
			thumbTracking = false;
			thumbHover = false;
			trackOffset = Point.Empty;
			// Commits the drag: ThumbPosition carries the last trackValue, then EndScroll closes
			// the sequence, and EndTrack is raised only after the repaint.
			ScrollEventArgs se = new ScrollEventArgs(
				ScrollEventType.ThumbPosition,
				Value,
				trackValue,
				(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
			OnScroll(se);
			OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll,
				Value, Value,
				(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll));
			Refresh(InnerRectangle, false);
			OnEndTrack();
		}
		else
		{
			// The end of a track press: stopping the timer ends the paging repeat, and EndScroll
			// is raised for this path too.
			if (trackPressing)
			{
				trackPressing = false;
			}
			if (repeatTimer != null)
				repeatTimer.Stop();

			OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll,
				Value, Value,
				(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll));
			Refresh(InnerRectangle, false);
		}

		base.OnMouseCaptureChanged(e);
	}

	/// <summary>
	/// While dragging, maps the pointer to trackValue and sends it as a ThumbTrack event; without a
	/// button held, it updates the thumb hover highlight.
	/// </summary>
	protected override void OnMouseMove(MouseEventArgs e)
	{
		if (thumbTracking)
		{
			// Skips drag handling when the thumb fills the whole inner area, since there is no
			// room to move it.
			if (InnerRectangle != ThumbRectangle)
			{
				// The first move reported at the press point carries no movement and is dropped,
				// with trackStartPoint cleared so later moves back to that point are handled
				// normally.
				if (this.trackStartPoint == new Point(e.X, e.Y))
				{
					this.trackStartPoint = Point.Empty;
					base.OnMouseMove(e);
					return;
				}

				// The client area grows by TrackMargin on every side; while the pointer stays
				// inside it, the thumb follows.
				Rectangle client = ClientRectangle;
				client.Inflate(TrackMargin, TrackMargin);
				if (client.Contains(new Point(e.X, e.Y)))
				{
					Point mp = new Point(e.X, e.Y);
					mp.Offset(-trackOffset.X, -trackOffset.Y);
					trackValue = 0;
					client = InnerRectangle;
					if (Type == ScrollBarType.Horizontal)
					{
						// Maps the thumb's left edge over the free travel. Example: range 0..100,
						// inner area Left 17 and Width 200, thumb width 18, pointer at x 108 with
						// grip offset 9 gives 100 * (99 - 17) / 182 = 45. The long cast keeps the
						// product from overflowing.
						trackValue = (int)((long)(Maximum - Minimum) * (mp.X - client.Left) / (client.Width - ThumbRectangle.Width)) + Minimum;
						if (trackValue < Minimum)
						{
							trackValue = Minimum;
						}
						if (trackValue > Maximum)
						{
							trackValue = Maximum;
						}
					}

					if (Type == ScrollBarType.Vertical)
					{
						// The vertical path uses a fraction clamped to 0..1 instead of clamping
						// the result; with range 0..100, a fraction of 0.455 gives trackValue 45.
						double len = (double)(mp.Y - client.Top) / (double)(client.Height - ThumbRectangle.Height);
						if (len < 0)
						{
							len = 0;
						}
						if (len > 1)
						{
							len = 1;
						}
						trackValue = (int)((Maximum - Minimum) * len) + Minimum;
					}
				}
				else
				{
					// Outside the margin, trackValue takes the current Value, which each
					// ThumbTrack has already moved along, so the thumb stops where it was.
					trackValue = Value;
				}

				// Each ThumbTrack goes through OnScroll, so Value follows the drag live, not only
				// when it ends.
				ScrollEventArgs se = new ScrollEventArgs(
					ScrollEventType.ThumbTrack,
					Value,
					trackValue,
					(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
				OnScroll(se);
				Refresh(InnerRectangle, false);
			}
		}

		// Hover is tracked only while no left button is down, and only the thumb's area is
		// repainted when it changes.
		if ((e.Button & MouseButtons.Left) == 0 && !this.OnlyButtons)
		{
			if (!ThumbRectangle.IsEmpty)
			{
				if (ThumbRectangle.Contains(e.X, e.Y))
				{
					if (!thumbHover)
					{
						thumbHover = true;
						Refresh(ThumbRectangle, false);
					}
				}
				else if (thumbHover)
				{
					thumbHover = false;
					Refresh(ThumbRectangle, false);
				}
			}
		}
		base.OnMouseMove(e);
	}

	/// <summary>
	/// Entering the bar highlights both arrow buttons together, not only the one under the pointer;
	/// OnMouseOut removes the highlight from both.
	/// </summary>
	protected override void OnMouseIn(EventArgs e)
	{
		if ((StartArrowButton.ButtonState & ButtonState.Over) != ButtonState.Over)
		{
			StartArrowButton.ButtonState |= ButtonState.Over;
			StartArrowButton.Refresh();
		}
		if ((EndArrowButton.ButtonState & ButtonState.Over) != ButtonState.Over)
		{
			EndArrowButton.ButtonState |= ButtonState.Over;
			EndArrowButton.Refresh();
		}
		base.OnMouseIn(e);
	}

	protected override void OnMouseOut(EventArgs e)
	{
		if ((StartArrowButton.ButtonState & ButtonState.Over) == ButtonState.Over)
		{
			StartArrowButton.ButtonState &= ~ButtonState.Over;
			StartArrowButton.Refresh();
		}
		if ((EndArrowButton.ButtonState & ButtonState.Over) == ButtonState.Over)
		{
			EndArrowButton.ButtonState &= ~ButtonState.Over;
			EndArrowButton.Refresh();
		}
		base.OnMouseOut(e);
	}

	/// <summary>
	/// Clears the thumb highlight when the pointer leaves, since OnMouseMove no longer runs to do
	/// it.
	/// </summary>
	protected override void OnMouseLeave(EventArgs e)
	{
		if (thumbHover)
		{
			thumbHover = false;
			Refresh(ThumbRectangle, false);
		}
		base.OnMouseLeave(e);
	}

	/// <summary>
	/// A size change triggers a layout, which reaches ResetLayout through OnLayout.
	/// </summary>
	protected override void OnSizeChanged(EventArgs e)
	{
		PerformLayout();
		base.OnSizeChanged(e);
	}

	protected override void OnLayout(EventArgs e)
	{
		ResetLayout();
		base.OnLayout(e);
	}

	protected virtual void OnValueChanging(CancelableValueEventArgs e)
	{
		if (ValueChanging != null)
		{
			ValueChanging(this, e);
		}
	}

	/// <summary>
	/// Repaints before handlers run, so ValueChanged listeners see the bar already drawn at the new
	/// value.
	/// </summary>
	protected virtual void OnValueChanged(EventArgs e)
	{
		Refresh();
		if (ValueChanged != null)
		{
			ValueChanged(this, e);
		}
	}

	/// <summary>
	/// Every scroll path goes through here. NewValue is clamped to the range before Scroll handlers
	/// see it, and the Value assignment afterwards clamps again and may still be cancelled by
	/// ValueChanging.
	/// </summary>
	protected virtual void OnScroll(ScrollEventArgs e)
	{
		if (e.NewValue < Minimum)
			e.NewValue = Minimum;
		else if (e.NewValue > Maximum)
			e.NewValue = Maximum;

		if (Scroll != null)
			Scroll(this, e);

		Value = e.NewValue;
	}

	protected virtual void OnTypeChanged(EventArgs e)
	{
		if (TypeChanged != null)
		{
			TypeChanged(this, e);
		}
	}

	protected virtual void OnMaximumChanged(EventArgs e)
	{
		if (MaximumChanged != null)
		{
			MaximumChanged(this, e);
		}
	}

	protected virtual void OnMinimumChanged(EventArgs e)
	{
		if (MinimumChanged != null)
		{
			MinimumChanged(this, e);
		}
	}
	#endregion
	
	#region ContextMenu event

	/// <summary>
	/// Centres the thumb on the point where the context menu was opened, then sends ThumbTrack,
	/// ThumbPosition and EndScroll in that order.
	/// </summary>
	private void OnJumpClick(object sender, EventArgs e)
	{
		Point mousePos = this.contextMenuPoint;
		Rectangle mThumbRect = ThumbRectangle;
		// Shifting by half the thumb size makes the computed value place the thumb's centre, not
		// its corner, at the press point.
		mousePos.Offset(-mThumbRect.Width / 2, -mThumbRect.Height / 2);
		Rectangle client = InnerRectangle;
		int x = Value;
		// Returns without raising events when there is no inner area to map against.
		if (client.Width <= 0 || client.Height <= 0)
			return;

		// Example: range 0..100, LargeChange 10, inner Left 17 and Width 200, thumb width 18,
		// press at x 126 gives 117, and (117 - 17) * 110 / 200 + 0 = 55; values beyond Maximum are
		// clamped by OnScroll.
		if (Type == ScrollBarType.Horizontal)
			x = (int)((long)(mousePos.X - client.Left) * ((long)Maximum - Minimum + LargeChange) / client.Width + Minimum);
		else if (Type == ScrollBarType.Vertical)
			x = (int)((long)(mousePos.Y - client.Top) * ((long)Maximum - Minimum + LargeChange) / client.Height + Minimum);

		ScrollEventArgs se = new ScrollEventArgs(
			ScrollEventType.ThumbTrack,
			Value,
			x,
			(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
		OnScroll(se);
		se = new ScrollEventArgs(
			ScrollEventType.ThumbPosition,
			Value,
			Value,
			(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
		OnScroll(se);
		OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll,
			Value, Value,
			(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll));
		Refresh();
	}

	/// <summary>
	/// Sends First toward Minimum, then EndScroll with the value that was actually stored.
	/// </summary>
	private void OnTopClick(object sender, EventArgs e)
	{
		ScrollEventArgs se = new ScrollEventArgs(
			ScrollEventType.First,
			Value,
			Minimum,
			(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
		OnScroll(se);
		OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll,
			Value, Value,
			(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll));
	}

	private void OnBottomClick(object sender, EventArgs e)
	{
		ScrollEventArgs se = new ScrollEventArgs(
			ScrollEventType.Last,
			Value,
			Maximum,
			(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
		OnScroll(se);
		OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll,
			Value, Value,
			(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll));
	}

	/// <summary>
	/// NewValue may fall below Minimum here; OnScroll clamps it before raising Scroll.
	/// </summary>
	private void OnPageUpClick(object sender, EventArgs e)
	{
		ScrollEventArgs se = new ScrollEventArgs(
			ScrollEventType.LargeDecrement,
			Value,
			Value - LargeChange,
			(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
		OnScroll(se);
		OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll,
			Value, Value,
			(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll));
	}

	private void OnPageDownClick(object sender, EventArgs e)
	{
		ScrollEventArgs se = new ScrollEventArgs(
			ScrollEventType.LargeIncrement,
			Value,
			Value + LargeChange,
			(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
		OnScroll(se);
		OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll,
			Value, Value,
			(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll));
	}

	private void OnScrollUpClick(object sender, EventArgs e)
	{
		ScrollEventArgs se = new ScrollEventArgs(
			ScrollEventType.SmallDecrement,
			Value,
			Value - SmallChange,
			(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
		OnScroll(se);
		OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll,
			Value, Value,
			(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll));
	}

	private void OnScrollDownClick(object sender, EventArgs e)
	{
		ScrollEventArgs se = new ScrollEventArgs(
			ScrollEventType.SmallIncrement,
			Value,
			Value + SmallChange,
			(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
		OnScroll(se);
		OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll,
			Value, Value,
			(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll));
	}

	protected override void OnContextMenuPopup(ContextMenuEventArgs e)
	{
		base.OnContextMenuPopup(e);
	}

	/// <summary>
	/// Marks the menu event handled while the left button is down, and records the pointer in
	/// element coordinates for OnJumpClick.
	/// </summary>
	protected override void OnPreviewContextMenuPopup(ContextMenuEventArgs e, RoutingContext re)
	{
		if ((Container.Mouse.Buttons & MouseButtons.Left) == MouseButtons.Left)
		{
			e.Handled = true;
		}

		this.contextMenuPoint = DisplayDevice.PointContainerToElement(this, Container.Mouse.Position);
		base.OnPreviewContextMenuPopup(e, re);
	}
	#endregion
	
	#region Sub Object Methods

	/// <summary>
	/// Client area minus both arrow buttons along the scroll axis, or Rectangle.Empty when nothing
	/// positive remains.
	/// </summary>
	protected virtual Rectangle InnerRectangle
	{
		get
		{
			Rectangle client = ClientRectangle;
			if (Type == ScrollBarType.Horizontal)
			{
				client.Offset(StartArrowButton.Width, 0);
				client.Width -= StartArrowButton.Width + EndArrowButton.Width;
			}
			else if (Type == ScrollBarType.Vertical)
			{
				client.Offset(0, StartArrowButton.Height);
				client.Height -= StartArrowButton.Height + EndArrowButton.Height;
			}

			if (client.Width <= 0 || client.Height <= 0)
			{
				client = Rectangle.Empty;
			}
			return client;
		}
	}

	/// <summary>
	/// Thumb length proportional to LargeChange over the range plus LargeChange, with a lower
	/// bound; Size.Empty when Minimum equals Maximum.
	/// </summary>
	protected virtual Size ThumbSize
	{
		get
		{
			Rectangle client = this.InnerRectangle;
			Size thumb = client.Size;
			if (this.Minimum == this.Maximum)
			{
				return Size.Empty;
			}

            // The larger minimum thumb length is used only with these theme factories, or with the
            // style-dispatch factory under the system style.
            bool isFlat = FlatStyle == FlatStyle.System && this.UITheme is StyleDispatchThemeFactory
                || (this.UITheme is ClassicThemeFactory
                || this.UITheme is GradientThemeFactory)
                || this.UITheme is ModernThemeFactory;

			if (Type == ScrollBarType.Horizontal)
			{
				// Example: LargeChange 10, inner width 200, range 0..100 gives (10 * 200 + 1) /
				// 110 = 18 pixels.
				thumb.Width = (this.LargeChange * client.Width + 1) / (Maximum - Minimum + LargeChange);
				int maxw = 6;
				if (isFlat)
				{
					if (IsRendererSupported)
					{
						if (Environment.OSVersion.Version.Major >= 6)
						{
							maxw = SystemInformation.HorizontalScrollBarThumbWidth;
						}
						else
						{
							maxw = 8;
						}
					}
				}
				// The computed length never drops below maxw, which is 6, 8 or the system thumb
				// metric depending on theme, renderer support and OS major version.
				if (thumb.Width < maxw)
				{
					thumb.Width = maxw;
				}

				// When the inner length is no more than maxw the length becomes 0, and
				// ThumbRectangle then returns an empty rectangle.
				if (client.Width <= maxw)
				{
					thumb.Width = 0;
				}
			}

			if (Type == ScrollBarType.Vertical)
			{
				thumb.Height = (this.LargeChange * client.Height + 1) / (Maximum - Minimum + LargeChange);
				int maxw = 6;
				if (isFlat)
				{
					if (IsRendererSupported)
					{
						if (Environment.OSVersion.Version.Major >= 6)
						{
							maxw = SystemInformation.VerticalScrollBarThumbHeight;
						}
						else
						{
							maxw = 8;
						}
					}
				}
				if (thumb.Height < maxw)
				{
					thumb.Height = maxw;
				}

				if (client.Height <= maxw)
				{
					thumb.Height = 0;
				}
			}
			return thumb;
		}
	}

	/// <summary>
	/// Builds a new ClassicTheme2 on every read only to ask whether it is supported.
	/// </summary>
	private bool IsRendererSupported
	{
		get
		{
			return new ClassicTheme2().IsSupported;
		}
	}

	/// <summary>
	/// Starts from a state chosen by thumbTracking, then adds Over while hovered and Inactive while
	/// disabled.
	/// </summary>
	protected ComponentState ThumbState
	{
		get
		{
			ComponentState state = (ComponentState)(((thumbTracking) ? 1 : 0));
			if (thumbHover)
			{
				state |= ComponentState.Over;
			}

			if (!this.Enabled)
			{
				state |= ComponentState.Inactive;
			}

			return state;
		}
	}

	protected Rectangle ThumbRectangle
	{
		get
		{
			Rectangle client = this.InnerRectangle;
			if (this.Minimum == this.Maximum)
			{
				return Rectangle.Empty;
			}

			// During a drag the thumb is placed from trackValue so it follows the pointer before
			// Value is stored.
			int value = (this.thumbTracking) ? this.trackValue : this.Value;
			value -= this.Minimum;

			if (Type == ScrollBarType.Horizontal)
			{
				int width = ThumbSize.Width;
				if (width <= 0)
					return Rectangle.Empty;

				// Example: value 50 above Minimum, inner width 200, thumb width 18, range 100
				// gives 50 * 182 / 100 = 91 pixels from the inner left edge. The long cast avoids
				// overflow on large ranges.
				int x = (int)((long)value * (client.Width - width) / (Maximum - Minimum)) + client.Left;
				if (x < client.Left)
				{
					x = client.Left;
				}
				// The clamps keep the thumb inside the inner area even when the value lies outside
				// the range.
				if ((x + width) > client.Right)
				{
					x = client.Right - width;
				}
				client.X = x;
				client.Width = width;
			}

			if (Type == ScrollBarType.Vertical)
			{
				int height = ThumbSize.Height;
				if (height <= 0)
					return Rectangle.Empty;

				int y = (int)((long)value * (client.Height - height) / (Maximum - Minimum)) + client.Top;
				if (y < client.Top)
				{
					y = client.Top;
				}
				if ((y + height) > client.Bottom)
				{
					y = client.Bottom - height;
				}
				client.Y = y;
				client.Height = height;
			}
			return client;
		}
	}
	#endregion

	#region Private Methods

	/// <summary>
	/// Sizes both arrow buttons from ArrowButtonHeight and ArrowButtonWidth, then places the start
	/// button at the origin and the end button against the far edge.
	/// </summary>
	protected virtual void ResetLayout()
	{
		if (Type == ScrollBarType.Horizontal)
		{
			StartArrowButton.Height = EndArrowButton.Height = ArrowButtonHeight;
			StartArrowButton.Width = EndArrowButton.Width = ArrowButtonWidth;
			// When the bar is shorter than both arrows, each gets half the length. Example: width
			// 30 with 17-pixel arrows gives 15 each, so InnerRectangle becomes empty.
			if (ClientRectangle.Width < StartArrowButton.Width + EndArrowButton.Width)
			{
				StartArrowButton.Width = EndArrowButton.Width = ClientRectangle.Width / 2;
			}
		}
		else
		{
			StartArrowButton.Width = EndArrowButton.Width = ArrowButtonWidth;
			StartArrowButton.Height = EndArrowButton.Height = ArrowButtonHeight;
			if (ClientRectangle.Height < StartArrowButton.Height + EndArrowButton.Height)
			{
				StartArrowButton.Height = EndArrowButton.Height = ClientRectangle.Height / 2;
			}
		}

		if (Type == ScrollBarType.Horizontal)
		{
			StartArrowButton.Location = new Point(0, 0);
			EndArrowButton.Location = new Point(ClientRectangle.Right - EndArrowButton.Width, 0);
		}
		else if (Type == ScrollBarType.Vertical)
		{
			StartArrowButton.Location = new Point(0, 0);
			EndArrowButton.Location = new Point(0, ClientRectangle.Bottom - EndArrowButton.Height);
		}
	}

	/// <summary>
	/// Moves Value by SmallChange toward the clicked arrow's end, clamped to the range, and raises
	/// SmallDecrement or SmallIncrement followed by EndScroll only when the value would actually
	/// change.
	/// </summary>
	protected void ButtonClick(object sender, EventArgs e)
	{
		if (sender == (object)StartArrowButton)
		{
			// 下面部分限制 NewValue 最值在 minimum ~ maximum 之间
			int NewValue = (this.Value - this.SmallChange);
			if (NewValue > this.Maximum)
			{
				NewValue = this.Maximum;
			}
			else if (NewValue < this.Minimum)
			{
				NewValue = this.Minimum;
			}

			if (Value != NewValue)
			{
				// 数值不相同的时候才进入事件
				ScrollEventArgs se = new ScrollEventArgs(
					ScrollEventType.SmallDecrement,
					Value,
					NewValue,
					(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
				OnScroll(se);
				OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll,
					Value, Value,
					(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll));
			}
		}
		else if (sender == (object)EndArrowButton)
		{
			int NewValue = (this.Value + this.SmallChange);
			// Guards against int overflow: with Value 2147483647 and SmallChange 1 the sum wraps
			// negative, so it is set to int.MaxValue and then clamped to Maximum.
			if ((this.Value > 0) && (this.SmallChange > 0) && (NewValue < 0))
			{
				NewValue = int.MaxValue;
			}

			// 下面部分限制 NewValue 最值在 minimum ~ maximum 之间
			if (NewValue > this.Maximum)
			{
				NewValue = this.Maximum;
			}
			else if (NewValue < this.Minimum)
			{
				NewValue = this.Minimum;
			}

			if (Value != NewValue)
			{
				// 数值不相同的时候才进入事件
				ScrollEventArgs se = new ScrollEventArgs(
					ScrollEventType.SmallIncrement,
					Value,
					NewValue,
					(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
				OnScroll(se);

				OnScroll(new ScrollEventArgs(ScrollEventType.EndScroll,
					Value, Value,
					(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll));
			}
		}
		// Repaints even when the value did not change.
		this.Refresh();
	}

	// 时间处理
	private void OnTimer(object sender, EventArgs e)
	{
		OnTimerTick();
	}

	protected virtual void OnTimerTick()
	{
		// Does nothing while the control belongs to the default root container.
		if (this.Container == global::RootElementContainer.Default)
			return;
		
		// The first tick came after the double-click delay; the timer restarts with the faster
		// repeat interval.
		if (this.firstTick)
		{
			this.firstTick = false;
			repeatTimer.Stop();
			repeatTimer.Interval = SCROLLBUTTON_INTERVAL;
			repeatTimer.Start();
		}

		// Narrows the inner area to the track part between the thumb and the pressed end,
		// recomputed from the thumb's current position on every tick.
		Rectangle client = InnerRectangle;
		if (this.Type == ScrollBarType.Horizontal)
		{
			if (this.decrementPressed)
			{
				client.Width = ThumbRectangle.Left - client.Left;
			}
			else
			{
				client.Width -= ThumbRectangle.Right - client.X;
				client.X = ThumbRectangle.Right;
			}
		}
		else
		{
			if (this.decrementPressed)
			{
				client.Height = this.ThumbRectangle.Top - client.Top;
			}
			else
			{
				client.Height -= this.ThumbRectangle.Bottom - client.Y;
				client.Y = this.ThumbRectangle.Bottom;
			}
		}

		// Paging repeats only while the pointer stays in that part. Once the thumb has moved under
		// or past the pointer the part no longer contains it, paging stops and the pressed
		// highlight goes off.
		Point point = PointContainerToVisual(Container.Mouse.Position);
		if (client.Contains(point))
		{
			// Steps by LargeChange, clamped to the range, and raises no event when already at the
			// limit.
			if (this.decrementPressed)
			{
				int value = Value - LargeChange;
				if (value > Maximum)
				{
					value = Maximum;
				}
				else if (value < Minimum)
				{
					value = Minimum;
				}
				if (Value != value)
				{
					ScrollEventArgs se = new ScrollEventArgs(
						ScrollEventType.LargeDecrement,
						Value,
						value,
						(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
					OnScroll(se);
				}
			}
			else
			{
				int value = Value + LargeChange;
				if (value > Maximum)
				{
					value = Maximum;
				}
				else if (value < Minimum)
				{
					value = Minimum;
				}
				if (Value != value)
				{
					ScrollEventArgs se = new ScrollEventArgs(
						ScrollEventType.LargeIncrement,
						Value,
						value,
						(Type == ScrollBarType.Horizontal) ? ScrollOrientation.HorizontalScroll : ScrollOrientation.VerticalScroll);
					OnScroll(se);
				}
			}

			if (client.Contains(point))
			{
				this.trackPressing = true;
			}
			else
			{
				this.trackPressing = false;
			}
		}
		else
		{
			this.trackPressing = false;
		}
		this.Refresh(InnerRectangle, false);
	}

	/// <summary>
	/// Inverts the red, green and blue channels and keeps alpha.
	/// </summary>
	private Color GetInvertColor(Color clr)
	{
		return Color.FromArgb(clr.A, 255 - clr.R, 255 - clr.G, 255 - clr.B);
	}
	#endregion

	#region ArrowButton2 Class

	/// <summary>
	/// Arrow button that is never selectable and always shows a triangle, drawn with the scroll bar
	/// renderer's end buttons.
	/// </summary>
	internal class ArrowButton2 : SymbolButton
	{
		public ArrowButton2() : base(SymbolType.Triangle, SymbolDirection.Left)
		{
			SetStyle(ControlStyles.Selectable, false);
		}

		public ArrowButton2(SymbolDirection symbolDir) : base(SymbolType.Triangle, symbolDir)
		{
			SetStyle(ControlStyles.Selectable, false);
		}

		/// <summary>
		/// The getter always reports Triangle, whatever value the setter passes to the base class.
		/// </summary>
		public override SymbolType Symbol
		{
			get
			{
				return SymbolType.Triangle;
			}
			set
			{
				base.Symbol = value;
			}
		}

		/// <summary>
		/// Left and Up arrows are drawn as the renderer's upper button and Right and Down as its
		/// lower button, with the orientation taken from the symbol direction.
		/// </summary>
		protected override void OnPaintControl(ClipPaintEventArgs e)
		{
			ComponentState state = ConvertToComponentState(ButtonState);
			ControlTheme ctTheme = UITheme.CreateTheme(this);
			Rectangle rectDraw = ClientRectangle;
			ScrollBarElement2 renderer = new ScrollBarElement2(ctTheme, ComponentState.Normal2,
				(SymbolDirection == SymbolDirection.Left || SymbolDirection == SymbolDirection.Right) ? RenderOrientation.Horizontal : RenderOrientation.Vertical);

			if (SymbolDirection == SymbolDirection.Left || SymbolDirection == SymbolDirection.Up)
			{
				renderer.UpperButton.State = state;
				renderer.UpperButton.Draw(e.Context.GdiplusGraphics, rectDraw);
			}
			else
			{
				renderer.LowerButton.State = state;
				renderer.LowerButton.Draw(e.Context.GdiplusGraphics, rectDraw);
			}
		}

		/// <summary>
		/// With a ClassicTheme or ThemedRenderer, flags accumulate, except that Over replaces
		/// everything set before it. Otherwise the last matching flag wins, so Pushed beats Hover,
		/// Hover beats Over, Over beats Checked, and Checked beats Inactive.
		/// </summary>
		protected override ComponentState ConvertToComponentState(ButtonState state)
		{
			ComponentState comp = ComponentState.Normal2;
			ControlTheme ctTheme = UITheme.CreateTheme(this);
			if (ctTheme is ClassicTheme || ctTheme is ThemedRenderer)
			{
				if ((state & ButtonState.Inactive) == ButtonState.Inactive)
				{
					comp |= ComponentState.Inactive;
				}
				if ((state & ButtonState.Checked) == ButtonState.Checked)
				{
					comp |= ComponentState.Pressed2;
				}
				if ((state & ButtonState.Over) == ButtonState.Over)
				{
					comp = ComponentState.Hover;
				}
				if ((state & ButtonState.Hover) == ButtonState.Hover)
				{
					comp |= ComponentState.Over;
				}
				if ((state & ButtonState.Pushed) == ButtonState.Pushed)
				{
					comp |= ComponentState.Pressed2;
				}
			}
			else
			{
				if ((state & ButtonState.Inactive) == ButtonState.Inactive)
				{
					comp = ComponentState.Inactive;
				}
				if ((state & ButtonState.Checked) == ButtonState.Checked)
				{
					comp = ComponentState.Pressed2;
				}
				if ((state & ButtonState.Over) == ButtonState.Over)
				{
					comp = ComponentState.Hover;
				}
				if ((state & ButtonState.Hover) == ButtonState.Hover)
				{
					comp = ComponentState.Over;
				}
				if ((state & ButtonState.Pushed) == ButtonState.Pushed)
				{
					comp = ComponentState.Pressed2;
				}
			}
			return comp;
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged(e);
		}
	}

	#endregion

	#region FlatStyle 环境变量

	/// <summary>
	/// Exposes FlatStyle as the element's FlatStyle environment variable; setting it goes through
	/// the property, so the arrow buttons and layout follow.
	/// </summary>
	protected override object GetElementVariable(EnvironmentVariable property)
	{
		if (property == ElementEnvironment.StandardVariables.FlatStyleVariable)
		{
			return this.FlatStyle;
		}
		return base.GetElementVariable(property);
	}

	protected override void SetElementVariable(EnvironmentVariable property, object value)
	{
		if (property == ElementEnvironment.StandardVariables.FlatStyleVariable)
		{
			this.FlatStyle = (FlatStyle)value;
		}
		base.SetElementVariable(property, value);
	}

	/// <summary>
	/// Resetting the variable sets Flat, although the constructor starts with System.
	/// </summary>
	protected override void ResetElementVariable(EnvironmentVariable property)
	{
		if (property == ElementEnvironment.StandardVariables.FlatStyleVariable)
		{
			this.FlatStyle = FlatStyle.Flat;
		}
		base.ResetElementVariable(property);
	}

	#endregion
	
	#region IPressAndHoldFilter 实现

	/// <summary>
	/// Reports true for every position, so press and hold is disabled anywhere on the bar.
	/// </summary>
	bool IPressAndHoldFilter.ShouldDisablePressAndHoldBehaviorAt(Point containerMousePosition)
	{
		return true;
	}

	#endregion
}
