/*
 * Implements a Windows Forms toolbox control that lists groups of tools. The selected group's
 * tools fill the space between a stack of group headers at the top and a stack at the bottom.
 * InternalLayout, run from OnLayout, measures the headers, splits them around the selected group
 * and places its tools from _firstVisibleTool onward inside the _background rectangle; Draw paints
 * from those cached rectangles, both for OnPaint and for the bitmaps of the group-switch
 * animation. The mouse handlers call HitTest to find a group, a tool or a thin gap rectangle
 * between tools. They use it to drive hover, selection, ToolClick and drag-and-drop reordering or
 * copying of tools within and between groups. Scrolling only moves _firstVisibleTool, through the
 * wheel, scroll buttons, drag timers or an optional hiding scrollbar; state is persisted through
 * ISerializable or the binary Save/Load pair.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Drawing.Gdi;
using MouseWheelRedirector = GrapeCity.QuaveRen.Viewer.Win.Controls.MouseWheelRedirector;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
	[Serializable,
	ToolboxItem(false),
	ToolboxBitmap(typeof(GroupListbar)),
	Designer(typeof(GroupListbarDesigner)),
	DefaultEvent("ToolClick")]
	public class GroupListbar : UserControl, ISerializable, ISupportInitialize
	{
		#region Fields
		/// <summary>
		/// Small and large image lists; assigning a different instance through the properties
		/// re-runs layout and repaints.
		/// </summary>
		private ImageList _smallImages;
		private ImageList _largeImages;
		/// <summary>
		/// Caption editor, created on first use by the EditCaption property and disposed in
		/// Dispose.
		/// </summary>
		private EditCaption _editor;
		private BackgroundStyle _backgroundStyle;
		private BorderStyle _borderStyles;
		private GroupCollection _groups;
		/// <summary>
		/// Group whose tools occupy _background; in layout it is the last header of the top stack.
		/// </summary>
		private Group _groupSelected;
		private Group _groupHover;
		/// <summary>
		/// First visible group after the selected one, recomputed on every InternalLayout; the
		/// animation uses its header top to bound the tool area being replaced.
		/// </summary>
		private Group _groupAfterSelected;
		/// <summary>
		/// Summed header heights of the stacks below and above the selected group; each visible
		/// group adds its height plus 1 pixel, and the selected group takes 1 back from the top
		/// sum.
		/// </summary>
		private float _sizeBottomRight;
		private float _sizeTopLeft;
		/// <summary>
		/// Drop-target gaps: entry k is the 2-pixel strip just above VisibleTools[k], plus one
		/// trailing strip under the last tool; HitTest returns these rectangles and OnDragDrop maps
		/// them back to insert positions.
		/// </summary>
		private RectangleF[] _betweenTools;
		/// <summary>
		/// Helpers created lazily and shown by OnMouseDown when a press on a group, or on a tool of
		/// a non-reorderable group, is handed off.
		/// </summary>
		private HandleToolCapture _handleToolCapture;
		private HandleGroupCapture _handleGroupCapture;
		/// <summary>
		/// Cursor saved when switching to the hand cursor over a group header, so it can be
		/// restored once the pointer leaves.
		/// </summary>
		private Cursor _cursorPrevious;
		private GroupListbarStyle _groupListbarStyle;
		/// <summary>
		/// Tool pressed in reorder mode; OnMouseUp releases it and clears the field.
		/// </summary>
		private Tool _toolClick;
		private Tool _toolHover;
		/// <summary>
		/// Index into the selected group's VisibleTools of the first tool drawn; every scroll path
		/// changes only this value and re-runs layout.
		/// </summary>
		private int _firstVisibleTool;
		/// <summary>
		/// Set by InternalLayout to the last tool with Visible true from _firstVisibleTool onward;
		/// HitTest and DrawTools stop at this index.
		/// </summary>
		private int _lastVisibleTool;
		/// <summary>
		/// VisibleTools.Count - 1 of the selected group, or -1 when it has no visible tools.
		/// </summary>
		private int _lastTool;
		/// <summary>
		/// Snapshot taken at mouse down for a drag: source group, source tool and its index in the
		/// full Tools list.
		/// </summary>
		private Group _groupMouseDown;
		private Tool _mouseDownTool;
		/// <summary>
		/// True only while a drag started by this control is running; the drag handlers ignore
		/// foreign drags while it is false.
		/// </summary>
		private bool _isInternalDragDrop;
		private ScrollButton _sbTopLeft;
		private ScrollButton _sbBottomRight;
		/// <summary>
		/// Set by layout when a tool reaches past the background bottom; the wheel handler allows
		/// scrolling down while it is true.
		/// </summary>
		private bool _canScrollDown;
		private bool _canScrollUp;
		/// <summary>
		/// Auto-scroll timers enabled by OnDragOver while the pointer is inside the 8-pixel strip
		/// at the top or bottom of the tool area; each 200 ms tick scrolls one tool.
		/// </summary>
		private System.Windows.Forms.Timer _timerTopLeftScroll;
		private System.Windows.Forms.Timer _timerBottomRightScroll;
		private IContainer components;
		/// <summary>
		/// Present only when the control was built with showScrollbar; while present, the 1-pixel
		/// border insets and the scroll buttons are not used.
		/// </summary>
		private HidingScrollbar _scrollbar;

		private Color _gradientStartColor = Color.White;
		private Color _gradientEndColor = Color.Black;
		private RectangleF _bottomRight = RectangleF.Empty;
		private RectangleF _topLeft = RectangleF.Empty;
		private RectangleF _background = RectangleF.Empty;
		private RectangleF _topLeftScrollArea = RectangleF.Empty;
		private RectangleF _bottomRightScrollArea = RectangleF.Empty;
		/// <summary>
		/// Index in _betweenTools of the last gap that was hit, or -1; Draw uses it to shape the
		/// ends of the drop indicator.
		/// </summary>
		private int _dropIndicator = -1;
		/// <summary>
		/// Gap currently marked as the drop position; Empty means no indicator is drawn.
		/// </summary>
		private RectangleF _dropIndicatorRectangle = RectangleF.Empty;
		private bool _flatLook = true;
		/// <summary>
		/// Click count of the last left press; a Button tool toggles Checked only when it is below
		/// 2.
		/// </summary>
		private int _clicks = -1;
		private int _mouseDownToolIndex = -1;
		/// <summary>
		/// Press position, compared with SystemInformation.DragSize to tell a drag from a click.
		/// </summary>
		private Point _pointInitial = Point.Empty;
		private readonly Guid _guidLicense = new Guid(3832397149u, 751, 19673, 169, 146, 221, 2, 98, 252, 185, 71);
		/// <summary>
		/// Both flags are cleared in scrollbar mode, which hides group headers and makes the scroll
		/// button properties return null.
		/// </summary>
		private bool _showGroupButton = true;
		private bool _showScrollButtons = true;
		#endregion

		#region Events
		[
		Category("Action"),
		Browsable(false)]
		public event EventHandler<ToolClickEventArgs> ToolClick;
		[
		Category("Action"),
		Browsable(false)]
		public event EventHandler<GroupChangedEventArgs> GroupChanged;
		[
		Category("Drag Drop"),
		Browsable(false)]
		public event EventHandler DragDropError;
		[
		Category("Designer"),
		Browsable(false)]
		public event EventHandler DesignerSelection;
		internal event EventHandler SelectedGroupChanged;
		#endregion

		#region Constructors
		/// <summary>
		/// The public constructor always uses scroll-button mode.
		/// </summary>
		public GroupListbar() : this(false)
		{
		}
		/// <summary>
		/// With showScrollbar false, the lazily created scroll buttons are wired to scroll one tool
		/// per click; with true, a hiding scrollbar replaces them, headers get zero height, the
		/// look is flat and the wheel redirector is attached.
		/// </summary>
		internal GroupListbar(bool showScrollbar)
		{
			// User painting with double buffering gives flicker-free redraws; ResizeRedraw
			// repaints the whole control on every resize.
			this.SetStyle(
				ControlStyles.UserPaint |
				ControlStyles.ResizeRedraw |
				ControlStyles.Selectable |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.DoubleBuffer, true);

			this.InitializeComponent();

			if (!showScrollbar)
			{
				// Reading this property creates the button as a child control, because
				// _showScrollButtons is still true at this point.
				if (this.TopLeftScrollButton != null)
				{
					this.TopLeftScrollButton.ButtonClick += new EventHandler(this.TopLeftScrollButtonEventHandler);
				}
				if (this.BottomRightScrollButton != null)
				{
					this.BottomRightScrollButton.ButtonClick += new EventHandler(this.BottomRightScrollButtonEventHandler);
				}
			}
			else
			{
				_scrollbar = new HidingScrollbar(this)
				{
					Parent = this,
					ThumbColor = Color.FromArgb(200, 200, 200),
					BackColor = Color.Transparent,
				};
				// _background is still empty here, so the top is 0; InternalLayout moves the
				// scrollbar to the right edge of the tool area later.
				_scrollbar.Location = Point.Round(new PointF(Right - _scrollbar.Width, _background.Top));
				_showGroupButton = false;
				_showScrollButtons = false;
				_borderStyles = BorderStyle.Flat;
				_flatLook = true;
				MouseWheelRedirector.Attach(this);
			}
		}

		/// <summary>
		/// Sums the heights of the tools scrolled past, each plus its 2-pixel gap; for example,
		/// with _firstVisibleTool 2 and tool heights 20 and 30 the offset is 22 + 32 = 54. Returns
		/// 0 when nothing is selected or the index lies past the list.
		/// </summary>
		internal float GetTopOffset()
		{
			if (_groupSelected == null || _firstVisibleTool >= _groupSelected.VisibleTools.Count)
			{
				return 0;
			}
			float topOffset = 0;
			for (int i = 0; i < _firstVisibleTool; i++)
			{
				topOffset += _groupSelected.VisibleTools[i].Bounds.Height + 2;
			}
			return topOffset;
		}

		/// <summary>
		/// Adds the client-coordinate bottom of tool _lastVisibleTool to the scrolled-past height
		/// from GetTopOffset; returns 0 when nothing is selected or the index is out of range.
		/// </summary>
		internal float GetGroupHeight()
		{
			if (_groupSelected == null || _lastVisibleTool >= _groupSelected.VisibleTools.Count)
			{
				return 0;
			}
			return GetTopOffset() + _groupSelected.VisibleTools[_lastVisibleTool].Bounds.Bottom;
		}

		internal float GetBackgroundHeight()
		{
			return _background.Height;
		}

		/// <summary>
		/// Pushes the current scroll offset to the scrollbar; does nothing in scroll-button mode.
		/// </summary>
		private void MoveScrollbar()
		{
			_scrollbar?.SetTopOffset(GetTopOffset());
		}

		/// <summary>
		/// Chains to scroll-button mode, clears groups and selection, then reads the keys that
		/// GetObjectData writes. A SerializationException is caught and ignored, keeping whatever
		/// values were already read; the finally block always repaints.
		/// </summary>
		protected GroupListbar(SerializationInfo info, StreamingContext context) : this(false)
		{
			try
			{
				this.SuspendLayout();
				this.Groups.Clear();
				this._groupSelected = null;
				this._groupHover = null;
				this._groupAfterSelected = null;

				this._backgroundStyle = (BackgroundStyle)info.GetValue("backgroundStyle", typeof(BackgroundStyle));
				this._borderStyles = (BorderStyle)info.GetValue("borderStyles", typeof(BorderStyle));
				this._gradientStartColor = (Color)info.GetValue("gradientStartColor", typeof(Color));
				this._gradientEndColor = (Color)info.GetValue("gradientEndColor", typeof(Color));

				this.BackColor = (Color)info.GetValue("BackColor", typeof(Color));
				this.ForeColor = (Color)info.GetValue("ForeColor", typeof(Color));

				// Replaces the collection object itself, so the collection created by the Groups
				// access above is dropped.
				this._groups = (GroupCollection)info.GetValue("Groups", typeof(GroupCollection));

				if (this.Groups.Count > 0)
				{
					// Selects the first group directly, with no animation and no change events.
					this._groupSelected = this.Groups[0];
				}

				this.ResumeLayout();
			}
			catch (SerializationException)
			{
			}
			finally
			{
				this.Invalidate();
			}
		}

		/// <summary>
		/// Writes the same seven keys the serialization constructor reads; the flat look and the
		/// scroll position are not part of this form.
		/// </summary>
		[System.Security.SecurityCritical, System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("backgroundStyle", this._backgroundStyle, typeof(BackgroundStyle));
			info.AddValue("borderStyles", this._borderStyles, typeof(BorderStyle));
			info.AddValue("gradientStartColor", this._gradientStartColor);
			info.AddValue("gradientEndColor", this._gradientEndColor);

			info.AddValue("BackColor", this.BackColor);
			info.AddValue("ForeColor", this.ForeColor);

			info.AddValue("Groups", this._groups);
		}
		#endregion

		/// <summary>
		/// Disposing components stops and releases both scroll timers. Scroll button handlers are
		/// unhooked here, and the wheel redirector is detached only in scrollbar mode, the only
		/// mode that attached it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
					components = null;
				}
				if (_groups != null)
				{
					_groups.Clear();
				}
				if (_editor != null)
				{
					_editor.Dispose();
				}

				if (this.TopLeftScrollButton != null)
				{
					this.TopLeftScrollButton.ButtonClick -= new EventHandler(this.TopLeftScrollButtonEventHandler);
				}

				if (this.BottomRightScrollButton != null)
				{
					this.BottomRightScrollButton.ButtonClick -= new EventHandler(this.BottomRightScrollButtonEventHandler);
				}

				if (_scrollbar != null)
				{
					MouseWheelRedirector.Detach(this);
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Lets code outside the control's own mouse handling raise ToolClick with a given click
		/// count.
		/// </summary>
		internal void RaiseToolClick(Tool aTool, int numberClicks)
		{
			this.OnToolClicked(new ToolClickEventArgs(aTool, numberClicks));
		}

		internal void RaiseMouseLeave()
		{
			this.OnMouseLeave(EventArgs.Empty);
		}

		/// <summary>
		/// Copies the delegate to a local before the null check, so an unsubscribe between the
		/// check and the call cannot leave a null to invoke.
		/// </summary>
		protected virtual void OnToolClicked(ToolClickEventArgs e)
		{
			var evt = this.ToolClick;
			if (evt != null)
			{
				evt(this, e);
			}
		}

		#region Properties
		internal int FirstVisibleTool => _firstVisibleTool;

		internal Guid Guid => this._guidLicense;

		[Browsable(false)]
		internal ImageList SmallImages
		{
			get
			{
				return this._smallImages;
			}
			set
			{
				if (this._smallImages == value)
				{
					return;
				}

				this._smallImages = value;

				this.PerformLayout();
				this.Invalidate();
			}
		}

		[Browsable(false)]
		internal ImageList LargeImages
		{
			get
			{
				return this._largeImages;
			}
			set
			{
				if (this._largeImages == value)
				{
					return;
				}

				this._largeImages = value;

				this.PerformLayout();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Created on first access and owned by the control, which disposes it.
		/// </summary>
		internal EditCaption EditCaption => this._editor ?? (this._editor = new EditCaption(this));

		internal PointF Offset => PointF.Empty;

		[
		Browsable(false),
		Category("Groups")]
		internal Group Selected
		{
			// Reading has a side effect: when nothing is selected but groups exist, the first
			// group is selected, scrolling is reset and layout runs, without the change events.
			get
			{
				if (this._groupSelected == null && this._groups != null && this._groups.Count > 0)
				{
					this._groupSelected = this._groups[0];
					this._firstVisibleTool = 0;

					this.PerformLayout();
					this.Invalidate();
				}

				return this._groupSelected;
			}
			// A null value clears the selection. A different group is animated into place when a
			// handle exists and something was selected before; otherwise it is set without
			// animation. Either way SelectedGroupChanged and GroupChanged fire, and the same value
			// returns early with no events.
			set
			{
				if (value == null)
				{
					if (this._groupSelected == null)
					{
						return;
					}
					this._groupSelected = null;

					this.PerformLayout();
					this.Invalidate();
				}
				else
				{
					if (this._groupSelected == value)
					{
						return;
					}

					if (!this.IsDisposed)
					{
						// The first selection after empty plays no animation.
						bool bInitialEmpty = this._groupSelected == null;
						RectangleF newBoundsFrom = RectangleF.Empty;
						RectangleF newBoundsTo = RectangleF.Empty;

						int indxSelected = this._groups.IndexOf(this._groupSelected);
						int indxAfterSelected = this._groups.IndexOf(this._groupAfterSelected);
						int indxNew = this._groups.IndexOf(value);
						bool bLeftScrollVisible = false;
						bool bRightScrollVisible = false;
						bool isGoingDown = false;
						Graphics graphics = null;
						Bitmap bitmapNowUp = null;

						// The new group lies above the current one in the list; for example,
						// moving from index 3 to index 1 sets isGoingDown.
						if (indxSelected > indxNew)
						{
							isGoingDown = true;
						}

						// Scroll buttons are child controls, so they are hidden before the
						// snapshots and shown again after the last frame.
						if (!bInitialEmpty)
						{
							if (null != this._sbTopLeft)
							{
								bLeftScrollVisible = this._sbTopLeft.Visible;
								if (this._sbTopLeft.Visible)
								{
									this._sbTopLeft.Visible = false;
								}
							}

							if (null != this._sbBottomRight)
							{
								bRightScrollVisible = this._sbBottomRight.Visible;
								if (this._sbBottomRight.Visible)
								{
									this._sbBottomRight.Visible = false;
								}
							}

							if (isGoingDown)
							{
								// Captures the current appearance, painted by Draw with the old
								// layout, before the selection changes; when a handle exists the
								// screen Graphics made here is reused for the animation frames.
								bitmapNowUp = this.IsHandleCreated ? new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height, graphics = this.CreateGraphics()) : new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);

								Graphics bitmapGraphics = Graphics.FromImage(bitmapNowUp);

								SolidBrush solidBrush = new SolidBrush(this.BackColor);
								bitmapGraphics.FillRectangle(solidBrush, this.ClientRectangle);
								solidBrush.Dispose();

								this.Draw(bitmapGraphics);
								bitmapGraphics.Dispose();

								// Old tool area: from the bottom of the old selected header down
								// to the next header, or to the client bottom when no header
								// follows.
								newBoundsFrom.X = this._groupSelected.Bounds.X;
								newBoundsFrom.Y = this._groupSelected.Bounds.Bottom;
								newBoundsFrom.Width = this._groupSelected.Bounds.Width;

								if (this._groupAfterSelected != null)
								{
									newBoundsFrom.Height = (this._groupAfterSelected.Bounds.Top - newBoundsFrom.Y);
								}
								else
								{
									newBoundsFrom.Height = this.ClientRectangle.Bottom - newBoundsFrom.Y;
								}

								// Target area starts at the bottom of the new group's header and
								// uses the same end as the old area.
								newBoundsTo.Location = value.Bounds.Location;
								newBoundsTo.Y = value.Bounds.Bottom;
								newBoundsTo.Width = value.Bounds.Width;

								if (this._groupAfterSelected != null)
								{
									newBoundsTo.Height = (this._groupAfterSelected.Bounds.Top - newBoundsTo.Y);
								}
								else
								{
									newBoundsTo.Height = this.ClientRectangle.Bottom - newBoundsTo.Y;
								}
							}
						}

						// Assigning before resetting scroll and running layout makes the second
						// snapshot below show the new arrangement.
						this._groupSelected = value;

						this._firstVisibleTool = 0;
						this._lastVisibleTool = 0;
						this.PerformLayout();

						if (this.IsHandleCreated && !bInitialEmpty)
						{
							if (graphics == null)
							{
								graphics = this.CreateGraphics();
							}
							// Snapshot of the appearance after the switch, drawn with the new
							// layout.
							Bitmap bitmap = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height, graphics);
							if (bitmap.Width != this.ClientRectangle.Width || bitmap.Height != this.ClientRectangle.Height)
							{
								bitmap = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height, graphics);
							}
							Graphics gBitmap = Graphics.FromImage(bitmap);

							SolidBrush solidBrush = new SolidBrush(this.BackColor);
							gBitmap.FillRectangle(solidBrush, this.ClientRectangle);
							solidBrush.Dispose();

							this.Draw(gBitmap);
							gBitmap.Dispose();

							float currentTop;
							float bottom = (float)this.ClientRectangle.Bottom;
							// Each of the four frames moves a quarter of the tool area height;
							// with a 200-pixel background that is 50 pixels per frame.
							float heightToMove = (_background.Height / 4.0f);
							RectangleF newFrom;
							RectangleF newTo;
							RectangleF orgFrom = (RectangleF)this.ClientRectangle;
							RectangleF orgTo = (RectangleF)this.ClientRectangle;

							// Moving up the list: a boundary starts at the top of the old tool
							// area and moves down. Above it the new image is copied; below it a
							// shrinking slice of the old image is drawn.
							if (isGoingDown)
							{
								newFrom = newBoundsFrom;
								currentTop = newBoundsFrom.Top;
							}
							else
							{
								// Moving down the list: the target rectangle is rebuilt from the
								// header that followed the old selection. After layout,
								// _groupSelected and _groupAfterSelected refer to the new
								// arrangement, and the boundary starts at the bottom of the new
								// tool area and moves up.
								Group thisSelected = this._groups[indxAfterSelected];
								newBoundsTo.Location = thisSelected.Bounds.Location;
								newBoundsTo.Width = thisSelected.Bounds.Width;
								if (this._groupAfterSelected != null)
								{
									newBoundsTo.Height = (this._groupAfterSelected.Bounds.Bottom - newBoundsTo.Y);
								}
								else
								{
									newBoundsTo.Height = this.ClientRectangle.Bottom - newBoundsTo.Y - 2;
								}

								newBoundsFrom.X = this._groupSelected.Bounds.X;
								newBoundsFrom.Y = this._groupSelected.Bounds.Bottom;
								newBoundsFrom.Width = this._groupSelected.Bounds.Width;

								if (this._groupAfterSelected != null)
								{
									newBoundsFrom.Height = (this._groupAfterSelected.Bounds.Top - newBoundsFrom.Y);
								}
								else
								{
									newBoundsFrom.Height = this.ClientRectangle.Bottom - newBoundsFrom.Y - 2;
								}

								newFrom = newBoundsFrom;
								currentTop = newBoundsFrom.Bottom;
							}

							for (int ms = 0; ms < 4; ms++)
							{
								if (isGoingDown)
								{
									currentTop += heightToMove;
									// Clamped so the slice being drawn never shrinks below 1
									// pixel.
									if (currentTop > newBoundsFrom.Bottom - 1)
									{
										currentTop = newBoundsFrom.Bottom - 1;
									}
									newFrom.Y = currentTop;
									newFrom.Height = newBoundsFrom.Bottom - currentTop;
									newBoundsTo.Height = newFrom.Height;

									orgFrom.Height = currentTop - this.ClientRectangle.Top;
									orgTo.Height = currentTop - this.ClientRectangle.Top;

									graphics.DrawImage(bitmap, orgFrom, orgTo, GraphicsUnit.Pixel);
								}
								else
								{
									currentTop -= heightToMove;
									if (currentTop < newBoundsFrom.Y + 1)
									{
										currentTop = newBoundsFrom.Y + 1;
									}
									newFrom.Y = currentTop;
									newFrom.Height = newBoundsFrom.Bottom - currentTop;
									newBoundsTo.Height = newFrom.Height;
								}

								graphics.DrawImage(isGoingDown ? bitmapNowUp : bitmap, newFrom, newBoundsTo, GraphicsUnit.Pixel);
								// Each frame blocks the UI thread for 15 ms, so a switch holds the
								// thread for about 60 ms plus drawing time.
								System.Threading.Thread.Sleep(15);
							}

							graphics.Dispose();

							// Restores only the buttons that were visible before the animation hid
							// them.
							if (bLeftScrollVisible)
							{
								this._sbTopLeft.Visible = true;
							}
							if (bRightScrollVisible)
							{
								this._sbBottomRight.Visible = true;
							}
						}
					}
				}

				// Internal listeners are told first, then the control repaints, then public
				// GroupChanged handlers receive the resulting selection.
				this.SelectedGroupChanged?.Invoke(this, EventArgs.Empty);

				this.Invalidate();

				if (GroupChanged != null)
				{
					GroupChanged(this, new GroupChangedEventArgs(this._groupSelected));
				}
			}
		}

		[
		Browsable(false),
		Category("Groups"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		internal GroupCollection Groups => this._groups ?? (this._groups = new GroupCollection(this));

		[
		Browsable(false),
		Category("Appearance"),
		DefaultValue(typeof(BackgroundStyle), "Normal")]
		internal BackgroundStyle BackgroundStyle
		{
			get
			{
				return this._backgroundStyle;
			}
			set
			{
				if (this._backgroundStyle == value)
				{
					return;
				}

				// The Picture style requires a background image and throws before changing state
				// if none is set.
				if (BackgroundStyle.Picture == value && this.BackgroundImage == null)
				{
					throw new Exception("Background Image is null");
				}

				this._backgroundStyle = value;
				this.Invalidate();
			}
		}

		[
		Browsable(false),
		Category("Appearance"),
		DefaultValue(true)]
		public bool FlatLook
		{
			get
			{
				return this._flatLook;
			}
			set
			{
				if (this._flatLook == value)
				{
					return;
				}

				this._flatLook = value;
				// Pushed down to the group collection so headers and tools follow the same look.
				_groups.FlatLook = value;

				this.PerformLayout();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Wheel events whose point lies outside the client area are ignored. Each event moves one
		/// tool whatever the size of Delta: negative scrolls down while more tools remain, positive
		/// scrolls up until the first tool. OnMouseMove is called afterwards so hover follows the
		/// content now under the pointer.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (!ClientRectangle.Contains(e.X, e.Y))
			{
				return;
			}

			if (e.Delta < 0)
			{
				if (((this._lastVisibleTool != this._lastTool) || this._canScrollDown) && (this._firstVisibleTool < this._lastTool))
				{
					this._firstVisibleTool++;
					MoveScrollbar();
					this.PerformLayout();
					this.Invalidate();
				}
			}
			else
			{
				if (this._firstVisibleTool > 0)
				{
					this._firstVisibleTool--;
					MoveScrollbar();
					this.PerformLayout();
					this.Invalidate();
				}
			}

			OnMouseMove(e);
		}

		[
		Browsable(false),
		Category("Appearance"),
		DefaultValue(typeof(Color), "White")]
		public Color GradientStartColor
		{
			get
			{
				return this._gradientStartColor;
			}
			set
			{
				if (this._gradientStartColor == value)
				{
					return;
				}

				this._gradientStartColor = value;
				this.Invalidate();
			}
		}

		[
		Browsable(false),
		Category("Appearance"),
		DefaultValue(typeof(BorderStyle), "Normal")]
		internal BorderStyle BorderStyle
		{
			get
			{
				return this._borderStyles;
			}
			set
			{
				if (this._borderStyles == value)
				{
					return;
				}

				this._borderStyles = value;
				this.Invalidate();
			}
		}

		[
		Browsable(false),
		Category("Appearance"),
		DefaultValue(typeof(Color), "Black")]
		public Color GradientEndColor
		{
			get
			{
				return this._gradientEndColor;
			}
			set
			{
				if (this._gradientEndColor == value)
				{
					return;
				}

				this._gradientEndColor = value;
				this.Invalidate();
			}
		}

		internal bool IsMouseDown { get; set; }

		/// <summary>
		/// Returns null when scroll buttons are disabled; otherwise the button is created once as a
		/// child of this control.
		/// </summary>
		internal ScrollButton BottomRightScrollButton => !this._showScrollButtons ? null : this._sbBottomRight ?? (this._sbBottomRight = new ScrollButton(ScrollDirection.Bottom) { Parent = this });

		internal ScrollButton TopLeftScrollButton => !this._showScrollButtons ? null : this._sbTopLeft ?? (this._sbTopLeft = new ScrollButton(ScrollDirection.Top) { Parent = this });

		/// <summary>
		/// Returns a new brush on each read. The Picture style, and any other value, throws, so
		/// Draw reads it only for the three solid and gradient styles.
		/// </summary>
		private Brush BackgroundBrush
		{
			get
			{
				switch (this._backgroundStyle)
				{
					case BackgroundStyle.Normal:
						return new SolidBrush(this.BackColor);
					case BackgroundStyle.GradientHorizontal:
					case BackgroundStyle.GradientVertical:
						LinearGradientMode gradientMode = LinearGradientMode.Horizontal;
						if (_backgroundStyle == BackgroundStyle.GradientVertical)
						{
							gradientMode = LinearGradientMode.Vertical;
						}
						return new LinearGradientBrush(this.ClientRectangle, this._gradientStartColor, _gradientEndColor, gradientMode);
					default:
						throw new InvalidEnumArgumentException("_backgroundStyle");
				}
			}
		}

		internal HandleGroupCapture HandleGroupCapture => this._handleGroupCapture ?? (this._handleGroupCapture = new HandleGroupCapture(this));

		internal HandleToolCapture HandleToolCapture => this._handleToolCapture ?? (this._handleToolCapture = new HandleToolCapture(this));
		#endregion

		/// <summary>
		/// The timers belong to components, so Dispose releases them; their Tick handlers are the
		/// scroll button handlers, so each 200 ms tick scrolls one tool.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();

			this._timerTopLeftScroll = new System.Windows.Forms.Timer(this.components);
			this._timerBottomRightScroll = new System.Windows.Forms.Timer(this.components);

			this._timerTopLeftScroll.Interval = 200;
			this._timerTopLeftScroll.Tick += new EventHandler(this.TopLeftScrollButtonEventHandler);

			this._timerBottomRightScroll.Interval = 200;
			this._timerBottomRightScroll.Tick += new EventHandler(this.BottomRightScrollButtonEventHandler);

			this.Name = "GroupListBar";
			this.Size = new System.Drawing.Size(150, 328);
		}

		/// <summary>
		/// The scrollbar height follows the control height before layout runs, so the scrollbar
		/// spans the control.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			if (_scrollbar != null)
			{
				_scrollbar.Height = Height;
			}
			base.OnSizeChanged(e);
			this.PerformLayout();
			this.Invalidate();
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			this.Invalidate();
		}

		/// <summary>
		/// Moving between a horizontal dock (Top or Bottom) and any other dock swaps width and
		/// height; for example, 150 x 328 docked Top from None becomes 328 x 150. Top to Bottom and
		/// Left to Fill keep the size.
		/// </summary>
		public override DockStyle Dock
		{
			get
			{
				return base.Dock;
			}
			set
			{
				if (this.Dock != value)
				{
					switch (this.Dock)
					{
						case DockStyle.Top:
						case DockStyle.Bottom:
							if ((value != DockStyle.Top) && (value != DockStyle.Bottom))
							{
								int nwidth = this.Size.Width;
								this.Width = this.Height;
								this.Height = nwidth;
							}
							break;

						default:
							if ((value == DockStyle.Top) || (value == DockStyle.Bottom))
							{
								int nwidth = this.Size.Width;
								this.Width = this.Height;
								this.Height = nwidth;
							}
							break;
					}
					base.Dock = value;
				}
			}
		}

		/// <summary>
		/// Goes through the Selected setter, so the switch animation and change events apply.
		/// </summary>
		internal void GroupClicked(Group group)
		{
			this.Selected = group;
		}

		/// <summary>
		/// Returns a Group when the point is in either header stack (the first visible group
		/// containing it, else the current hover group), a Tool from the drawn range, or a gap
		/// RectangleF from _betweenTools; otherwise null. Tools are tested before gaps, and a gap
		/// hit also records its index in _dropIndicator.
		/// </summary>
		public object HitTest(int x, int y)
		{
			if (this._topLeft.Contains(x, y))
			{
				return (
					this.Groups.FirstOrDefault(
						g => g.Visible && g.Bounds.Contains(x, y)
					)
					??
					this._groupHover
				);
			}
			else if (this._background.Contains(x, y))
			{
				if (this.Selected == null)
				{
					return null;
				}
				// If the cached indices run past VisibleTools, the exception is caught and the
				// method falls through to return null.
				try
				{
					Tool tool;
					int count = (_lastVisibleTool + 1);

					for (int i = this._firstVisibleTool; i < count; i++)
					{
						tool = Selected.VisibleTools[i];

						if (tool != null)
						{
							RectangleF bound = tool.HitTestBounds;
							if (bound.Contains(x, y))
							{
								return tool;
							}
						}
					}

					count = ((this._betweenTools != null) ? this._betweenTools.Length : 0);

					for (int j = 0; j < count; j++)
					{
						if (this._betweenTools[j].Contains(x, y))
						{
							this._dropIndicator = j;
							return this._betweenTools[j];
						}
					}
				}
				catch (ArgumentOutOfRangeException)
				{
				}
			}
			else if (this._bottomRight.Contains(x, y))
			{
				return (
					this.Groups.FirstOrDefault(
						g => g.Visible && g.Bounds.Contains(x, y)
					)
					??
					this._groupHover
				);
			}
			return null;
		}

		/// <summary>
		/// Hover on a tool is kept while an internal drag is running, so the dragged source stays
		/// highlighted. Group hover is always cleared, any saved cursor is restored, and in
		/// scrollbar mode the scrollbar is hidden and wheel redirection stops.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			if (_scrollbar != null)
			{
				MouseWheelRedirector.Active = false;
			}
			if (this._toolHover != null && !this._isInternalDragDrop)
			{
				this._toolHover.Hover = false;
				this._toolHover = null;

				if (null != this._cursorPrevious
					&& this.Cursor != this._cursorPrevious)
				{
					this.Cursor = this._cursorPrevious;
					this._cursorPrevious = null;
				}
			}

			if (this._groupHover != null)
			{
				this._groupHover.Hover = false;
				this._groupHover = null;

				if (null != this._cursorPrevious && this.Cursor != Cursors.Default)
				{
					this.Cursor = this._cursorPrevious;
					this._cursorPrevious = null;
				}
			}

			_scrollbar?.Hide();
		}

		/// <summary>
		/// In scrollbar mode the scrollbar is shown and wheel redirection resumes while the pointer
		/// is over the control.
		/// </summary>
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			if (_scrollbar != null)
			{
				MouseWheelRedirector.Active = true;
			}
			_scrollbar?.Show();
		}

		/// <summary>
		/// With a reorder press active, a move beyond DragSize on either axis starts DoDragDrop
		/// with the tool's ToolboxItem, for example 5 pixels when the drag width is 4. DoDragDrop
		/// returns only when the drag ends, and the press state is cleared afterwards. Without a
		/// press it tracks hover: tools get Hover and the saved cursor back, group headers get
		/// Hover and the hand cursor.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (this.IsMouseDown)
			{
				if ((Math.Abs(this._pointInitial.X - e.X) > SystemInformation.DragSize.Width ||
					Math.Abs(this._pointInitial.Y - e.Y) > SystemInformation.DragSize.Height) &&
					this._mouseDownTool.Enabled)
				{
					this._isInternalDragDrop = true;
					this.DoDragDrop(this._mouseDownTool.ToolboxItem, DragDropEffects.Copy | DragDropEffects.Move);
					this.IsMouseDown = false;
					this._toolClick.Pressed = false;
					this._toolClick.Hover = false;
				}
			}
			else
			{
				this._isInternalDragDrop = false;
				object oTemp;
				if ((oTemp = this.HitTest(e.X, e.Y)) != null)
				{
					if ((oTemp) is Tool)
					{
						if (this._toolHover != (Tool)oTemp)
						{
							if (this._toolHover != null)
							{
								this._toolHover.Hover = false;
							}
							this._toolHover = (Tool)oTemp;
							this._toolHover.Hover = true;
						}

						if (null != this._cursorPrevious && this.Cursor != this._cursorPrevious)
						{
							this.Cursor = this._cursorPrevious;
							this._cursorPrevious = null;
						}

						if (this._groupHover != null)
						{
							this._groupHover.Hover = false;
							this._groupHover = null;
						}
					}
					else if (oTemp is Group)
					{
						if (this._groupHover != (Group)oTemp)
						{
							if (this._groupHover != null)
							{
								this._groupHover.Hover = false;
							}
							this._groupHover = (Group)oTemp;
							this._groupHover.Hover = true;
						}

						if (this.Cursor != Cursors.Hand)
						{
							// The cursor in use is saved before the hand replaces it, so leaving
							// the header restores it.
							this._cursorPrevious = this.Cursor;
							this.Cursor = Cursors.Hand;
						}

						if (this._toolHover != null)
						{
							this._toolHover.Hover = false;
							this._toolHover = null;
						}
					}
				}
				else
				{
					if (this._toolHover != null)
					{
						this._toolHover.Hover = false;
						this._toolHover = null;

						if (null != this._cursorPrevious && this.Cursor != this._cursorPrevious)
						{
							this.Cursor = this._cursorPrevious;
							this._cursorPrevious = null;
						}
					}

					if (this._groupHover != null)
					{
						this._groupHover.Hover = false;
						this._groupHover = null;

						if (null != this._cursorPrevious && this.Cursor != this._cursorPrevious)
						{
							this.Cursor = this._cursorPrevious;
							this._cursorPrevious = null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Only the left button is handled here; other buttons go to the base class. Enabled groups
		/// are handed to the group capture helper. Tools of a non-reorderable group go to the tool
		/// capture helper; otherwise the press is recorded for a later click or drag.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				base.OnMouseDown(e);
				return;
			}
			this.Focus();
			object aControl;
			if ((aControl = this.HitTest(e.X, e.Y)) != null)
			{
				if (this.DesignMode && this.DesignerSelection != null)
				{
					// In design mode the hit group or tool is passed as the sender, so the
					// designer can select it.
					this.DesignerSelection(aControl, EventArgs.Empty);
				}
				if (aControl is Group && ((Group)aControl).Enabled)
				{
					this.HandleGroupCapture.Show((Group)aControl);
					return;
				}
				if (aControl is Tool && ((Tool)aControl).Enabled)
				{
					Tool tool = (Tool)aControl;
					if (!this.Selected.Reorder)
					{
						if (tool.Enabled)
						{
							this.HandleToolCapture.Show(tool);
						}
					}
					else
					{
						this._toolClick = tool;
						if (tool.Enabled)
						{
							tool.Pressed = true;
						}
						this.IsMouseDown = true;
						this._clicks = e.Clicks;

						this._mouseDownTool = tool;
						this._groupMouseDown = this._groupSelected;
						// Stored as an index in the full Tools list, because the drop code inserts
						// into and removes from Tools.
						this._mouseDownToolIndex = this._groupSelected.Tools.IndexOf(this._mouseDownTool);

						this._pointInitial.X = e.X;
						this._pointInitial.Y = e.Y;
					}
				}
			}
		}

		/// <summary>
		/// Acts only after a reorder-mode press. A Button tool toggles Checked on a single click,
		/// and ToolClick fires when the pointer moved less than DragSize on at least one axis. For
		/// example, 10 pixels sideways but 1 pixel down still counts as a click when the drag
		/// height is above 1.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (!this.IsMouseDown)
			{
				return;
			}
			this._toolClick.Pressed = false;

			if (this._toolClick is Button && this._clicks < 2)
			{
				((Button)this._toolClick).Checked = !((Button)this._toolClick).Checked;
			}

			if (Math.Abs(this._pointInitial.X - e.X) < SystemInformation.DragSize.Width ||
				Math.Abs(this._pointInitial.Y - e.Y) < SystemInformation.DragSize.Height)
			{
				if (this._toolClick.Enabled)
				{
					this.RaiseToolClick(this._toolClick, this._clicks);
				}
			}

			this._toolClick = null;
			this.IsMouseDown = false;
		}

		/// <summary>
		/// Handles only drags started by this control. It stops the auto-scroll timers and removes
		/// the indicator, then converts the screen drop point to client coordinates. A hit on a gap
		/// inserts there; a point with no hit appends to the end of the selected group.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			base.OnDragDrop(drgevent);

			if (!this._isInternalDragDrop)
			{
				return;
			}

			this._isInternalDragDrop = false;
			this._timerTopLeftScroll.Enabled = false;
			this._timerBottomRightScroll.Enabled = false;
			if (!this._dropIndicatorRectangle.IsEmpty)
			{
				this._dropIndicatorRectangle = (RectangleF)System.Drawing.Rectangle.Empty;
				this.Invalidate(System.Drawing.Rectangle.Round(this._background));
			}

			System.Drawing.Point pointActualClientPosition = System.Drawing.Point.Empty;
			pointActualClientPosition.X = drgevent.X;
			pointActualClientPosition.Y = drgevent.Y;
			pointActualClientPosition = this.PointToClient(pointActualClientPosition);
			object oTemp;

			if ((oTemp = this.HitTest(pointActualClientPosition.X, pointActualClientPosition.Y)) != null)
			{
				if ((oTemp) is RectangleF)
				{
					RectangleF rectangleTemp = (RectangleF)oTemp;

					// KeyState bit 8 is the Ctrl key in WinForms: held means copy, otherwise move.
					if ((drgevent.KeyState & 8) == 0)
					{
						drgevent.Effect = DragDropEffects.Move;
					}
					else
					{
						drgevent.Effect = DragDropEffects.Copy;
					}

					// The gap is found by value equality. A gap past _lastVisibleTool means
					// append. Any other gap is mapped from its VisibleTools index to a Tools index
					// so hidden tools keep their places; for example, with Tools [A, B hidden, C],
					// the gap before C maps to Tools index 2.
					int index = -1;
					int count = this._betweenTools.Length;
					int i = 0;

					for (; i < count; i++)
					{
						if (rectangleTemp == this._betweenTools[i])
						{
							index = i;
							break;
						}
					}

					if (index > this._lastVisibleTool)
					{
						index = this._groupSelected.Tools.Count;
					}
					else
					{
						index = this._groupSelected.Tools.IndexOf(this._groupSelected.VisibleTools[index]);
					}

					// Dropping a tool at its own position or just after it in the same group would
					// not move it, so DragDropError is raised instead.
					if (index > -1
						&& !((index == this._mouseDownToolIndex || index == this._mouseDownToolIndex + 1)
							&& this._groupSelected == this._groupMouseDown))
					{
						if (index < this._groupSelected.Tools.Count)
						{
							if (drgevent.Effect == DragDropEffects.Move)
							{
								// The tool is inserted before its old entry is removed. When it
								// lands before the original, the original has shifted by one; for
								// example, a tool at 3 dropped at gap 1 is inserted at 1 and the
								// old entry is removed at 4.
								this._groupSelected.Tools.Insert(index, this._mouseDownTool);

								if (this._groupSelected == this._groupMouseDown)
								{
									if (i < this._mouseDownToolIndex)
									{
										this._groupSelected.Tools.RemoveAt(this._mouseDownToolIndex + 1);
									}
									else
									{
										this._groupSelected.Tools.RemoveAt(this._mouseDownToolIndex);
									}
								}
								else
								{
									// Across groups, the tool is removed from its source group at
									// the index recorded on mouse down.
									this._groupMouseDown.Tools.RemoveAt(this._mouseDownToolIndex);
								}
							}
							else if (drgevent.Effect == DragDropEffects.Copy)
							{
								// Copy inserts a clone and leaves the source group unchanged.
								Tool toolTemp = this._mouseDownTool.Clone();
								this._groupSelected.Tools.Insert(index, toolTemp);
							}
						}
						else
						{
							if (drgevent.Effect == DragDropEffects.Move)
							{
								this._groupSelected.Tools.Add(this._mouseDownTool);

								if (this._groupSelected == this._groupMouseDown)
								{
									if (i < this._mouseDownToolIndex)
									{
										this._groupSelected.Tools.RemoveAt(this._mouseDownToolIndex + 1);
									}
									else
									{
										this._groupSelected.Tools.RemoveAt(this._mouseDownToolIndex);
									}
								}
								else
								{
									this._groupMouseDown.Tools.RemoveAt(this._mouseDownToolIndex);
								}
							}
							else if (drgevent.Effect == DragDropEffects.Copy)
							{
								Tool toolTemp = this._mouseDownTool.Clone();
								this._groupSelected.Tools.Add(toolTemp);
							}
						}
						this.PerformLayout();
						this.Invalidate();
					}
					else if (DragDropError != null)
					{
						DragDropError(this, EventArgs.Empty);
					}
				}
			}
			else
			{
				if ((drgevent.KeyState & 8) == 0)
				{
					drgevent.Effect = DragDropEffects.Move;
				}
				else
				{
					drgevent.Effect = DragDropEffects.Copy;
				}
				// With no hit, the last gap index is compared with the source index; for example,
				// with five visible tools the array has six gaps and index is 5.
				int index = this._betweenTools.Length - 1;

				if (drgevent.Effect == DragDropEffects.Move)
				{
					this._groupSelected.Tools.Add(this._mouseDownTool);
					if (this._groupSelected == this._groupMouseDown)
					{
						if (index < this._mouseDownToolIndex)
						{
							this._groupSelected.Tools.RemoveAt(this._mouseDownToolIndex + 1);
						}
						else
						{
							this._groupSelected.Tools.RemoveAt(this._mouseDownToolIndex);
						}
					}
					else
					{
						this._groupMouseDown.Tools.RemoveAt(this._mouseDownToolIndex);
					}
				}
				else if (drgevent.Effect == DragDropEffects.Copy)
				{
					Tool toolTemp = this._mouseDownTool.Clone();
					this._groupSelected.Tools.Add(toolTemp);
				}
				this.PerformLayout();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Handles only internal drags, and the effect stays None unless a valid target is found.
		/// The auto-scroll timers run while the pointer is in the top or bottom 8-pixel strip. A
		/// gap shows the indicator and allows Move or Copy, a tool only gets hover, and a header
		/// switches to that group. A point below the last gap allows an append.
		/// </summary>
		protected override void OnDragOver(DragEventArgs drgevent)
		{
			base.OnDragOver(drgevent);
			if (!this._isInternalDragDrop)
			{
				return;
			}
			drgevent.Effect = DragDropEffects.None;

			System.Drawing.Point pointActualClientPosition = System.Drawing.Point.Empty;
			pointActualClientPosition.X = drgevent.X;
			pointActualClientPosition.Y = drgevent.Y;
			pointActualClientPosition = this.PointToClient(pointActualClientPosition);

			if (this._bottomRightScrollArea.Contains(pointActualClientPosition.X, pointActualClientPosition.Y))
			{
				if (!this._timerBottomRightScroll.Enabled)
				{
					this._timerBottomRightScroll.Enabled = true;
				}
			}
			else if (this._timerBottomRightScroll.Enabled)
			{
				this._timerBottomRightScroll.Enabled = false;
			}

			if (this._topLeftScrollArea.Contains(pointActualClientPosition.X, pointActualClientPosition.Y))
			{
				if (!this._timerTopLeftScroll.Enabled)
				{
					this._timerTopLeftScroll.Enabled = true;
				}
			}
			else if (this._timerTopLeftScroll.Enabled)
			{
				this._timerTopLeftScroll.Enabled = false;
			}

			object oTemp;
			if ((oTemp = this.HitTest(pointActualClientPosition.X, pointActualClientPosition.Y)) != null)
			{
				if ((oTemp) is RectangleF)
				{
					if (this._toolHover != null)
					{
						this._toolHover.Hover = false;
						this._toolHover = null;
					}

					this._dropIndicatorRectangle = (RectangleF)oTemp;
					if ((drgevent.KeyState & 8) == 0)
					{
						drgevent.Effect = DragDropEffects.Move;
					}
					else
					{
						drgevent.Effect = DragDropEffects.Copy;
					}
					this.Invalidate(System.Drawing.Rectangle.Round(this._background));
				}
				else if (oTemp is Tool)
				{
					Tool tool = (Tool)oTemp;

					if (!this._dropIndicatorRectangle.IsEmpty)
					{
						this._dropIndicatorRectangle = (RectangleF)System.Drawing.Rectangle.Empty;
						this.Invalidate(System.Drawing.Rectangle.Round(this._background));
					}
					if (tool != this._toolHover)
					{
						if (this._toolHover != null)
						{
							this._toolHover.Hover = false;
						}
						this._toolHover = tool;
						this._toolHover.Hover = true;
					}
				}
				else
				{
					if (!this._dropIndicatorRectangle.IsEmpty)
					{
						this._dropIndicatorRectangle = (RectangleF)System.Drawing.Rectangle.Empty;
						this.Invalidate(System.Drawing.Rectangle.Round(this._background));
					}
					if (this._toolHover != null)
					{
						this._toolHover.Hover = false;
						this._toolHover = null;
					}

					if (oTemp is Group)
					{
						Group grp = (Group)oTemp;
						if (grp.Enabled)
						{
							// Shrinking the header by 3 pixels on each side means the group
							// switches only when the pointer is well inside its header, not when
							// it grazes an edge.
							System.Drawing.Rectangle rectTemp = System.Drawing.Rectangle.Round(grp.Bounds);
							rectTemp.Inflate(-3, -3);
							if (rectTemp.Contains(pointActualClientPosition))
							{
								this.Selected = grp;
							}
						}
					}
				}
			}
			else
			{
				// Nothing was hit, so the trailing gap after the last tool becomes the candidate,
				// and it is used only when the pointer is below it.
				this._dropIndicator = this._betweenTools.Length - 1;
				RectangleF rectangle = this._betweenTools[this._dropIndicator];
				if (pointActualClientPosition.Y > rectangle.Bottom)
				{
					if ((drgevent.KeyState & 8) == 0)
					{
						drgevent.Effect = DragDropEffects.Move;
					}
					else
					{
						drgevent.Effect = DragDropEffects.Copy;
					}
					this._dropIndicatorRectangle = rectangle;
					this.PerformLayout();
					this.Invalidate(System.Drawing.Rectangle.Round(this._background));
				}
				else
				{
					if (!this._dropIndicatorRectangle.IsEmpty)
					{
						this._dropIndicatorRectangle = (RectangleF)System.Drawing.Rectangle.Empty;
						this.Invalidate(System.Drawing.Rectangle.Round(this._background));
					}
				}

				if (this._toolHover != null)
				{
					this._toolHover.Hover = false;
					this._toolHover = null;
				}
			}
		}

		/// <summary>
		/// Ends the internal drag when the pointer leaves: timers stop and any indicator is erased.
		/// </summary>
		protected override void OnDragLeave(EventArgs e)
		{
			base.OnDragLeave(e);
			if (!this._isInternalDragDrop)
			{
				return;
			}

			this._isInternalDragDrop = false;
			this._timerTopLeftScroll.Enabled = false;
			this._timerBottomRightScroll.Enabled = false;
			if (!this._dropIndicatorRectangle.IsEmpty)
			{
				this._dropIndicatorRectangle = (RectangleF)System.Drawing.Rectangle.Empty;
				this.Invalidate(System.Drawing.Rectangle.Round(this._background));
			}
		}

		protected override void InitLayout()
		{
			base.InitLayout();
			this.PerformLayout();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);

			this.InternalLayout();
		}

		/// <summary>
		/// Lays out in three passes: header heights, the header and tool area rectangles, then tool
		/// positions and scroll state. For example, three 24-pixel headers with the second selected
		/// give a top stack of 25 + 25 - 1 = 49 and a bottom stack of 25. With nothing selected,
		/// every header goes to the top stack.
		/// </summary>
		internal void InternalLayout()
		{
			if (this.IsDisposed)
			{
				return;
			}

			bool getBetween = false;

			this._sizeTopLeft = 0.0f;
			this._sizeBottomRight = 0.0f;
			this._groupAfterSelected = null;

			SizeF theSize;
			// A reference Graphics lets measuring work before a window handle exists; either kind
			// is disposed at the end.
			Graphics graphics = this.IsHandleCreated ? this.CreateGraphics() : GrapeCity.QuaveRen.Drawing.Gdi.SafeGraphics.CreateReferenceGraphics();

			foreach (Group group in this.Groups)
			{
				group.SetListControl(this);
				if (group.Visible)
				{
					// Without group buttons a header measures zero, but the 1-pixel spacing is
					// still counted.
					theSize = _showGroupButton ? group.CalcSize(graphics, this.ClientRectangle) : SizeF.Empty;

					if (getBetween)
					{
						this._sizeBottomRight += (theSize.Height + 1);
					}
					else
					{
						this._sizeTopLeft += (theSize.Height + 1);
					}

					if (group == this._groupSelected)
					{
						getBetween = true;
						this._sizeTopLeft--;
					}
					else if (getBetween && this._groupAfterSelected == null)
					{
						this._groupAfterSelected = group;
					}
				}
			}

			// In scroll-button mode the areas are inset 1 pixel to leave room for the border.
			this._topLeft = (RectangleF)this.ClientRectangle;
			if (_scrollbar == null)
			{
				this._topLeft.Inflate(-1, -1);
			}
			this._bottomRight = this._topLeft;
			this._background = this._topLeft;

			this._topLeft.Height = this._sizeTopLeft;
			this._bottomRight.Y = this._bottomRight.Bottom - this._sizeBottomRight;
			this._bottomRight.Height = this._sizeBottomRight;
			// The tool area runs from the top stack down to the bottom stack. With no bottom
			// stack, for example an inset client height of 326 and a top stack ending at 50 give a
			// height of 326 - 50 = 276.
			this._background.Y = this._topLeft.Bottom;
			if (this._sizeBottomRight > 0)
			{
				this._background.Height = this._bottomRight.Y - this._background.Y;
			}
			else
			{
				this._background.Height = this._background.Height - this._background.Y;
			}

			if (_scrollbar == null)
			{
				this._background.Inflate(-1, -1);
			}

			// Headers are placed one after another from the top; after the selected group,
			// placement jumps to the start of the bottom stack.
			PointF dLocation = this._topLeft.Location;
			foreach (Group group in this.Groups.Where(g => g.Visible))
			{
				group.Location = dLocation;
				theSize = group.Size;
				dLocation.Y += theSize.Height + 1;

				if (group == this._groupSelected)
				{
					dLocation = this._bottomRight.Location;
				}
			}

			if (_scrollbar != null)
			{
				_scrollbar.Location = Point.Round(new PointF(this._background.Right - _scrollbar.ThumbWidth, _background.Top));
			}

			// Tools are laid out only when a group is selected and the tool area has size.
			// RecheckFirstVisibleTool may pull the scroll position back first, and
			// FindVisibleTools is called before VisibleTools is read.
			if (this._groupSelected != null && this._background.IsEmpty == false)
			{
				this.RecheckFirstVisibleTool(graphics);
				this._groupSelected.FindVisibleTools();

				bool barstayed = false;
				dLocation = this._background.Location;
				dLocation.Y += 2;

				SizeF sizeTemp;
				Tool toolTemp;

				int toolCount = this._groupSelected.VisibleTools.Count;

				// The gap array is reallocated only when the visible tool count changes; otherwise
				// its entries are overwritten in place.
				if (this._betweenTools == null || toolCount + 1 != this._betweenTools.Length)
				{
					this._betweenTools = new RectangleF[toolCount + 1];
				}

				RectangleF bounds = this._background;
				if (_scrollbar == null)
				{
					bounds.Inflate(-1, -1);
				}

				// Every tool from _firstVisibleTool on is positioned, including those past the
				// bottom of the tool area, since drawing is clipped to that area.
				this._lastTool = toolCount - 1;
				this._lastVisibleTool = this._lastTool;
				for (int ptr = this._firstVisibleTool; ptr < toolCount; ptr++)
				{
					toolTemp = this._groupSelected.VisibleTools[ptr];
					toolTemp.ParentControl = this;
					toolTemp.Group = this._groupSelected;

					if (toolTemp.Visible)
					{
						this._lastVisibleTool = ptr;
						sizeTemp = toolTemp.CalcSize(graphics, bounds);

						#region [Calculate Between]

						// Gap ptr is the 2-pixel strip just above tool ptr, which is the spacing
						// left by the previous tool.
						this._betweenTools[ptr].Location = dLocation;
						this._betweenTools[ptr].Y -= ((ptr == this._firstVisibleTool) ? 2 : 2);
						this._betweenTools[ptr].Width = _background.Width;
						this._betweenTools[ptr].Height = ((ptr == this._firstVisibleTool) ? 2 : 2);

						// The trailing gap sits directly under the last tool, so a drop can append
						// after it.
						if (ptr == this._lastTool)
						{
							if ((this._lastTool != 0) || (1 == toolCount))
							{
								this._betweenTools[this._lastTool + 1].Location = dLocation;
								this._betweenTools[this._lastTool + 1].Y += sizeTemp.Height;
								this._betweenTools[this._lastTool + 1].Width = _background.Width;
								this._betweenTools[this._lastTool + 1].Height = 2;
							}
						}

						#endregion

						toolTemp.Location = dLocation;
						// Advances by the height truncated to an integer plus the 2-pixel gap; a
						// tool 23.6 pixels high moves the next one down by 25.
						dLocation.Y += (int)sizeTemp.Height + 2;

						// The first tool whose bottom passes the tool area marks overflow, which
						// enables scrolling down, the bottom drag strip and the down button.
						if (!barstayed && toolTemp.Bounds.Bottom > this._background.Bottom)
						{
							barstayed = true;
							this._lastVisibleTool = ptr;
						}
					}
				}
				this._canScrollDown = barstayed;

				if (barstayed)
				{
					// Bottom 8-pixel strip of the tool area; while a drag hovers over it,
					// OnDragOver runs the down timer.
					this._bottomRightScrollArea = this._background;
					this._bottomRightScrollArea.Y = this._bottomRightScrollArea.Bottom - 8;
					this._bottomRightScrollArea.Height = 8;

					if (this.BottomRightScrollButton != null)
					{
						// Placed 2 pixels inside the bottom-right corner of the tool area, and
						// shown only if it fits entirely inside that area.
						this.BottomRightScrollButton.Location = Point.Round(new PointF(this._background.Right - this.BottomRightScrollButton.Width - 2, this._background.Bottom - this.BottomRightScrollButton.Height - 2));
						if (this._background.Contains(this.BottomRightScrollButton.Bounds))
						{
							if (_showScrollButtons && !this.BottomRightScrollButton.Visible)
							{
								this.BottomRightScrollButton.Show();
							}
						}
						else
						{
							if (this.BottomRightScrollButton.Visible)
							{
								this.BottomRightScrollButton.Hide();
							}
						}
					}
				}
				else if (this.BottomRightScrollButton != null && this.BottomRightScrollButton.Visible)
				{
					this.BottomRightScrollButton.Hide();
					this._bottomRightScrollArea = RectangleF.Empty;
				}

				// Once scrolled past the first tool, the top 8-pixel strip and the up button
				// become active.
				if (this._firstVisibleTool != 0)
				{
					this._topLeftScrollArea = this._background;
					_topLeftScrollArea.Height = 8;

					if (TopLeftScrollButton != null)
					{
						TopLeftScrollButton.Location = Point.Round(new PointF(this._background.Right - TopLeftScrollButton.Width - 2, this._background.Top + 2));
						if (this._background.Contains(this.TopLeftScrollButton.Bounds))
						{
							if (!this.TopLeftScrollButton.Visible)
							{
								this.TopLeftScrollButton.Show();
							}
						}
						else
						{
							if (this.TopLeftScrollButton.Visible)
							{
								this.TopLeftScrollButton.Hide();
							}
						}
					}
				}
				else if (this.TopLeftScrollButton != null && this.TopLeftScrollButton.Visible)
				{
					this.TopLeftScrollButton.Hide();
					this._topLeftScrollArea = RectangleF.Empty;
				}
			}
			else
			{
				// With no selection or an empty tool area, all scroll state is cleared and both
				// buttons are hidden.
				this._canScrollDown = false;
				if (this.BottomRightScrollButton != null && this.BottomRightScrollButton.Visible)
				{
					this.BottomRightScrollButton.Hide();
				}
				this._bottomRightScrollArea = System.Drawing.RectangleF.Empty;
				if (this.TopLeftScrollButton != null && this.TopLeftScrollButton.Visible)
				{
					this.TopLeftScrollButton.Hide();
				}
				this._topLeftScrollArea = System.Drawing.RectangleF.Empty;
			}

			graphics.Dispose();
		}

		/// <summary>
		/// Paints the header stack backgrounds, the group headers, the border, the tool area fill,
		/// the selected group's tools, the drop indicator and the empty-list text. It is used both
		/// by OnPaint and by the animation snapshots into bitmaps.
		/// </summary>
		private void Draw(Graphics graphics)
		{
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
			graphics.SmoothingMode = SmoothingMode.HighQuality;

			if (this._sizeTopLeft > 0 && graphics.IsVisible(this._topLeft))
			{
				graphics.FillRectangle(SystemBrushes.Control, this._topLeft);
			}

			if (this._sizeBottomRight > 0 && graphics.IsVisible(this._bottomRight))
			{
				graphics.FillRectangle(SystemBrushes.Control, this._bottomRight);
			}

			if (_showGroupButton)
			{
				foreach (Group group in this.Groups.Where(g => g.Visible))
				{
					group.Draw(graphics);
				}
			}

			if (this._borderStyles == BorderStyle.Normal)
			{
				ControlDraw.DrawBorder(
					graphics,
					this.ClientRectangle,
					new PenDescriptor(SystemColors.ControlDark, 1),
					new PenDescriptor(SystemColors.ControlDark, 1),
					new PenDescriptor(SystemColors.ControlLightLight, 1),
					new PenDescriptor(SystemColors.ControlLightLight, 1));
			}

			if (graphics.IsVisible(this._background))
			{
				switch (this._backgroundStyle)
				{
					case BackgroundStyle.Normal:
					case BackgroundStyle.GradientHorizontal:
					case BackgroundStyle.GradientVertical:
						graphics.FillRectangle(this.BackgroundBrush, this._background);
						break;

					case BackgroundStyle.Picture:
						if (this.BackgroundImage != null)
						{
							graphics.DrawImage(this.BackgroundImage, this._background);
						}
						else
						{
							// The Picture style with no image falls back to Normal silently; the
							// next paint fills with the back color.
							this._backgroundStyle = BackgroundStyle.Normal;
						}
						break;
				}

				if (this._groupSelected != null)
				{
					RectangleF rectTemp = this._background;
					// Clipping to the tool area keeps partly scrolled tools off the headers; the
					// clip stays in effect for the rest of Draw.
					graphics.IntersectClip(rectTemp);
					this._groupSelected.DrawTools(graphics, this._firstVisibleTool, this._lastVisibleTool);

					if (!this._dropIndicatorRectangle.IsEmpty)
					{
						// Builds a bar with short vertical end marks from the gap rectangle, inset
						// 2 pixels sideways and moved down 4. For a gap at (1, 48, 148, 2) the bar
						// is at y 52 from x 3 to 147, with ends reaching y 48 and y 56. The first
						// gap drops the upward ends and the last gap drops the downward ends.
						int indexLast = this._betweenTools.Length - 1;
						rectTemp = this._dropIndicatorRectangle;
						PointF[] lines = new PointF[8];
						rectTemp.Inflate(-2, 0);
						rectTemp.Offset(0, 4);

						lines[0].X = rectTemp.X + 6;
						lines[0].Y = rectTemp.Y;

						if (this._dropIndicator == 0)
						{
							lines[1].X = rectTemp.X;
							lines[1].Y = rectTemp.Y;
						}
						else
						{
							lines[1].X = rectTemp.X;
							lines[1].Y = rectTemp.Y - 4;
						}

						if (indexLast == this._dropIndicator)
						{
							lines[2].X = rectTemp.X;
							lines[2].Y = rectTemp.Y;
						}
						else
						{
							lines[2].X = rectTemp.X;
							lines[2].Y = rectTemp.Y + 4;
						}

						lines[3].X = rectTemp.X + 6;
						lines[3].Y = rectTemp.Y;
						lines[4].X = rectTemp.Right - 6;
						lines[4].Y = rectTemp.Y;

						if (this._dropIndicator == 0)
						{
							lines[5].X = rectTemp.Right;
							lines[5].Y = rectTemp.Y;
						}
						else
						{
							lines[5].X = rectTemp.Right;
							lines[5].Y = rectTemp.Y - 4;
						}

						if (indexLast == this._dropIndicator)
						{
							lines[6].X = rectTemp.Right;
							lines[6].Y = rectTemp.Y;
						}
						else
						{
							lines[6].X = rectTemp.Right;
							lines[6].Y = rectTemp.Y + 4;
						}

						lines[7].X = rectTemp.Right - 6;
						lines[7].Y = rectTemp.Y;

						using (GraphicsPath path = new GraphicsPath(FillMode.Winding))
						{
							path.AddLines(lines);
							graphics.FillPath(Brushes.Black, path);
							graphics.DrawPath(Pens.Black, path);
						}
					}
				}
			}

			// When there are no groups, the resource text is word-wrapped to the client width and
			// drawn from the top-left corner.
			if (this.Groups.Count == 0)
			{
				string text = CommonResources.ToolBoxEmptyText;
				Point dPoint = Point.Round(this._topLeft.Location);
				Size sizeString = TextRenderer.MeasureText(
					graphics,
					text,
					this.Font,
					new Size(this.ClientRectangle.Width, 0),
					TextFormatFlags.HorizontalCenter
					| TextFormatFlags.VerticalCenter
					| TextFormatFlags.WordBreak
				);

				TextRenderer.DrawText(
					graphics,
					text,
					this.Font,
					new Rectangle(dPoint, sizeString),
					this.ForeColor,
					TextFormatFlags.HorizontalCenter
					| TextFormatFlags.VerticalCenter
					| TextFormatFlags.WordBreak
				);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			this.Draw(e.Graphics);
		}

		/// <summary>
		/// Shared by the down button click and the bottom drag timer tick.
		/// </summary>
		private void BottomRightScrollButtonEventHandler(object sender, EventArgs e)
		{
			this.ScrollDown(1);
		}

		private void TopLeftScrollButtonEventHandler(object sender, EventArgs e)
		{
			this.ScrollUp(1);
		}

		/// <summary>
		/// No-op at the top; otherwise moves the first visible tool back by steps and re-runs
		/// layout.
		/// </summary>
		internal void ScrollUp(int steps)
		{
			if (this._firstVisibleTool <= 0)
			{
				return;
			}

			this._firstVisibleTool -= steps;

			this.PerformLayout();
			this.Invalidate();
		}

		/// <summary>
		/// In scroll-button mode, stops once everything fits and the down button is hidden; in
		/// every mode, stops once the first visible tool has reached the last tool.
		/// </summary>
		internal void ScrollDown(int steps)
		{
			if (((this._lastVisibleTool == this._lastTool) && _scrollbar == null && !this.BottomRightScrollButton.Visible)
				|| (this._firstVisibleTool >= this._lastTool))
			{
				return;
			}

			this._firstVisibleTool += steps;

			this.PerformLayout();
			this.Invalidate();
		}

		/// <summary>
		/// Measures every tool at its height plus 2 and sums those from _firstVisibleTool on. If
		/// scrolled with room left over, it steps back while the previous tool fits. For example, a
		/// 200-pixel area, first index 3, five tools of 32 gives free space 200 - 64 - 2 = 134, and
		/// stepping continues down to index 0 with 38 left.
		/// </summary>
		private void RecheckFirstVisibleTool(Graphics graphics)
		{
			float[] heights = new float[this._groupSelected.Tools.Count];
			float visibleToolHeight = 0f;
			float calcSizeHeight = 0.0f;

			for (int i = 0; i < this._groupSelected.Tools.Count; i++)
			{
				calcSizeHeight = this._groupSelected.Tools[i].CalcSize(graphics, this._background).Height + 2;
				heights[i] = calcSizeHeight;

				if (i >= this._firstVisibleTool)
				{
					visibleToolHeight += calcSizeHeight;
				}
			}
			if (this._firstVisibleTool > 0 && this._background.Height > visibleToolHeight)
			{
				float freeSpace = (this._background.Height - visibleToolHeight - 2);

				for (int i = this._firstVisibleTool - 1; i >= 0; i--)
				{
					if (freeSpace > heights[i] && this._firstVisibleTool > 0)
					{
						this._firstVisibleTool--;
						MoveScrollbar();
						visibleToolHeight += heights[i];
						freeSpace -= heights[i];
					}
					else
					{
						break;
					}
				}
			}

			if (this._showScrollButtons)
			{
				SetScrollButtonVisibleForEachTool(visibleToolHeight);
			}
		}

		/// <summary>
		/// Every tool of the selected group gets the same flag: true when scrolled or when the
		/// tools overflow the tool area.
		/// </summary>
		private void SetScrollButtonVisibleForEachTool(float visibleToolHeight)
		{
			if (this._firstVisibleTool > 0 || this._background.Height < visibleToolHeight)
			{
				foreach (Tool tool in this._groupSelected.Tools)
				{
					tool.ScrollButtonVisible = true;
				}
			}
			else
			{
				foreach (Tool tool in this._groupSelected.Tools)
				{
					tool.ScrollButtonVisible = false;
				}
			}
		}

		#region Save/Load
		/// <summary>
		/// Writes with a Unicode BinaryWriter: the stream's starting position, then border and
		/// background styles, gradient colors as ARGB, the flat look, the group count and each
		/// group in order. Load reads the same sequence.
		/// </summary>
		public void Save(Stream stream)
		{
			BinaryWriter bw = new BinaryWriter(stream, System.Text.Encoding.Unicode);
			long i64StartPosition = stream.Position;
			bw.Write(i64StartPosition);

			bw.Write((int)this._borderStyles);
			bw.Write((int)this._backgroundStyle);

			bw.Write(this._gradientStartColor.ToArgb());
			bw.Write(this._gradientEndColor.ToArgb());

			bw.Write(this._flatLook);

			int count = this._groups.Count;
			bw.Write(count);

			foreach (Group group in this._groups)
			{
				group.Save(bw);
			}
		}

		/// <summary>
		/// Reads the sequence that Save writes, after clearing groups, selection and scrolling. The
		/// leading position is read only to move past it, and the first loaded group is selected
		/// directly without animation or change events.
		/// </summary>
		public void Load(Stream stream)
		{
			this.SuspendLayout();
			// Reading Groups creates the collection if needed, so the Add calls below have one to
			// fill.
			this.Groups.Clear();
			this._groupSelected = null;
			this._groupHover = null;
			this._groupAfterSelected = null;
			this._firstVisibleTool = 0;
			BinaryReader br = new BinaryReader(stream, System.Text.Encoding.Unicode);
			long i64StartPosition = br.ReadInt64();

			this._borderStyles = (BorderStyle)br.ReadInt32();
			this._backgroundStyle = (BackgroundStyle)br.ReadInt32();

			this._gradientStartColor = Color.FromArgb(br.ReadInt32());
			this._gradientEndColor = Color.FromArgb(br.ReadInt32());

			this._flatLook = br.ReadBoolean();

			int count = br.ReadInt32();
			{
				Group group;
				int ptr = 0;

				for (; ptr < count; ptr++)
				{
					group = new Group();
					group.Load(br);
					this._groups.Add(group);
				}
			}

			if (count > 0)
			{
				this._groupSelected = this.Groups[0];
			}

			// Resuming layout runs InternalLayout for the loaded groups.
			this.ResumeLayout();
		}
		#endregion

		#region ISupportInitialize Members

		/// <summary>
		/// Both ISupportInitialize members are empty, so batch initialization changes nothing.
		/// </summary>
		public void BeginInit()
		{

		}

		public void EndInit()
		{

		}

		#endregion
	}
}
