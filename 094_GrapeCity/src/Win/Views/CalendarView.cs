/*
 * Hosts a calendar made of child unit views, either MonthView children (one per month) or YearView
 * children (one per year) depending on Data.CalendarType, together with an optional scroll-bar
 * navigator, a today legend and accessible objects for the parts it paints itself. Layout runs
 * from OnLayout through CalculateCalendarLayout and SetScrollBarLayout, which carve the client
 * area into a grid of equal cells. Scroll, Zoom and the timer ticks rewrite the Year/Month or
 * Value of the shared Data collections and raise Scrolled. When animation is allowed they snapshot
 * the state before and after, then redraw frames straight into the host window by temporarily
 * putting the snapshots back into those same collections. OnCalendarTypeChanged swaps the visible
 * views and carries the focus, selection and range between the month and year collections.
 */
using System;
using System.Collections.Generic;


using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using GestureType = GrapeCity.Framework.GestureType;


using GrapeCity.Framework.Spread.InputMan.CellType.Accessibility;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using Control = System.Windows.Forms.Control;
using Graphics = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics;

namespace GrapeCity.Win.Views
{
    using Bitmap = System.Drawing.Bitmap;
    /// <summary>
    /// IViewのCalendarViewです。
    /// </summary>
    internal class CalendarView : GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control
    {
        #region AccessibleObject
        /// <summary>
        /// Base accessible object for elements that are drawn inside the calendar rather than being
        /// separate windows. The name and parent can be assigned from outside, and both fall back
        /// to the base implementation when unset. Navigation goes to the shared tree helper, and
        /// the object always reports zero children, so each derived object is a leaf in the
        /// accessibility tree.
        /// </summary>
        internal class LogicViewAccessibleObject
            : AccessibleObject
        {
            
            /// <summary>
            /// アクセシビリティのNameプロパティを文字列をゲット／セットする
            /// </summary>
            public override string Name
            {
                get
                {
                    // A null or empty assigned name falls back to the base Name, so assigning an
                    // empty string cannot blank out the name.
                    if (string.IsNullOrEmpty(_name))
                    {
                        return base.Name;
                    }
                    return this._name;
                }
                set
                {
                    this._name = value;
                }
            }
            /// <summary>
            /// Holds the name assigned through the setter; it stays null until something assigns
            /// it.
            /// </summary>
            private string _name;

            /// <summary>
            /// Set only through AssignParent. While it is null, Parent falls back to base.Parent.
            /// </summary>
            private AccessibleObject _parent;

            /// <summary>
            /// アクセシビリティのParentプロパティをゲットする
            /// </summary>
            public override AccessibleObject Parent
            {
                get
                {
                    if (this._parent != null)
                        return this._parent;
                    return base.Parent;
                }
            }

            public override AccessibleObject Navigate(AccessibleNavigation navdir)
            {
                // Sibling and child navigation is delegated to AccessibleTreeNavigationHelper with
                // this object as the starting point, so every derived object navigates the same
                // way.
                return AccessibleTreeNavigationHelper.Navigate(navdir, this);
            }

            
            /// <summary>
            /// アクセシビリティのParentプロパティをセットする
            /// </summary>
            /// <param name="parent">AccessibleObject</param>
            public void AssignParent(AccessibleObject parent)
            {
                this._parent = parent;
            }

            /// <summary>
            /// アクセシビリティのGetChildCountメソッドの処理を行う
            /// </summary>
            /// <returns>ChildCountを返す</returns>
            public override int GetChildCount()
            {
                // Leaf element: no accessible children are exposed.
                return 0;
            }
        }
        /// <summary>
        /// Accessible object for the Outlook-style left and right arrows that a MonthView paints
        /// directly. Bounds, State and DoDefaultAction all dereference the owner month view, so
        /// AssignOwner must be called before any of them is used; the lazily created instances on
        /// CalendarView do not call it themselves.
        /// </summary>
        internal class CalendarDirectPaintNavigateButtonAccessibleObject : LogicViewAccessibleObject
        {
            /// <summary>
            /// アクセシビリティのRoleプロパティを取得する
            /// </summary>
            public override AccessibleRole Role
            {
                get
                {
                    return AccessibleRole.PushButton;
                }
            }

            /// <summary>
            /// アクセシビリティのDefaultActionプロパティを取得する
            /// </summary>
            public override string DefaultAction
            {
                get
                {
                    return "Press";
                }
            }

            /// <summary>
            /// アクセシビリティのBoundsプロパティを取得する
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    // The rectangle starts empty and is filled only for the two arrow types, so
                    // any other button type yields an empty size at whatever location follows.
                    Rectangle bounds = Rectangle.Empty;
                    if (this._buttonType == CalendarUnitView.UnitHeader.ButtonType.LeftArrow)
                    {
                        bounds = this._ownerMonthView.LeftArrowButtonBounds;
                    }
                    else if (this._buttonType == CalendarUnitView.UnitHeader.ButtonType.RightArrow)
                    {
                        bounds = this._ownerMonthView.RightArrowButtonBounds;
                    }

                    // Screen conversion is possible only when the month view is hosted in a
                    // WinForms Control; otherwise the bounds stay in the view's own coordinates.
                    if (this._ownerMonthView.Container is Control)
                    {
                        // Two steps are needed: the visual point is first mapped into the
                        // container's client coordinates and then to screen coordinates through
                        // the host control, because accessibility clients expect screen bounds.
                        Point location = this._ownerMonthView.PointVisualToContainer(bounds.Location);
                        Point screenpoint = (this._ownerMonthView.Container as Control).PointToScreen(location);
                        bounds.Location = screenpoint;
                    }
                    return bounds;
                }
            }

            /// <summary>
            /// アクセシビリティのStateプロパティを取得する
            /// </summary>
            public override AccessibleStates State
            {
                get
                {
                    // Flags are ORed onto the base state. Pressed is added only when the pushed
                    // flag of the arrow this object stands for is set, so the left object never
                    // reports the right arrow's press.
                    AccessibleStates state = base.State;
                    if (this._buttonType == CalendarUnitView.UnitHeader.ButtonType.LeftArrow && this._ownerMonthView.IsLeftArrowButtonPushed)
                    {
                        state |= AccessibleStates.Pressed;
                    }
                    else if (this._buttonType == CalendarUnitView.UnitHeader.ButtonType.RightArrow && this._ownerMonthView.IsRightArrowButtonPushed)
                    {
                        state |= AccessibleStates.Pressed;
                    }
                    // Unavailable and Invisible follow the whole month view, not the single arrow.
                    if (!this._ownerMonthView.Enabled)
                    {
                        state |= AccessibleStates.Unavailable;
                    }
                    if (!this._ownerMonthView.Visible)
                    {
                        state |= AccessibleStates.Invisible;
                    }
                    return state;
                }
            }

            /// <summary>
            /// アクセシビリティのDoDefaultActionメソッドの処理を行う
            /// </summary>
            public override void DoDefaultAction()
            {
                // Simulates a real left click at the centre of Bounds, so the arrow behaves
                // exactly as under the mouse. For example, bounds of (100, 200, 20, 16) click at
                // (110, 208). The centre comes from Bounds, so when the host is not a Control the
                // point passed on is the unconverted view point.
                Rectangle rect = this.Bounds;
                Mouse.DoMouseClick(new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2), MouseButtons.Left);
            }

            /// <summary>
            /// Month view that paints the arrow; null until AssignOwner is called.
            /// </summary>
            private MonthView _ownerMonthView;

            /// <summary>
            /// Selects which arrow rectangle and which pushed flag this object reports.
            /// </summary>
            private CalendarUnitView.UnitHeader.ButtonType _buttonType;

            /// <summary>
            /// Binds this object to its month view and arrow type; it must run before Bounds, State
            /// or DoDefaultAction is read.
            /// </summary>
            public void AssignOwner(MonthView monthView, CalendarUnitView.UnitHeader.ButtonType buttonType)
            {
                this._ownerMonthView = monthView;
                this._buttonType = buttonType;
            }
        }
        /// <summary>
        /// Accessible object for a header button of a CalendarUnitView (left/right arrow or zoom
        /// in/out). Unlike the Outlook arrows, these buttons are elements with their own Size,
        /// Location, ButtonState and visibility, so the values are read from the button and the
        /// action is sent to the unit view. AssignOwner must be called before use.
        /// </summary>
        internal class CalendarUnitHeaderButtonAccessibleObject
            : LogicViewAccessibleObject
        {
            public CalendarUnitHeaderButtonAccessibleObject()
            {

            }
            /// <summary>
            /// アクセシビリティのRoleプロパティを取得する
            /// </summary>
            public override AccessibleRole Role
            {
                get
                {
                    return AccessibleRole.PushButton;
                }
            }

            /// <summary>
            /// アクセシビリティのDefaultActionプロパティを取得する
            /// </summary>
            public override string DefaultAction
            {
                get
                {
                    return "Press";
                }
            }

            /// <summary>
            /// アクセシビリティのBoundsプロパティを取得する
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    // The size comes from the button. Its location becomes the screen point only
                    // when the unit view is hosted in a Control; otherwise it stays at (0, 0).
                    Rectangle bounds = new Rectangle(Point.Empty, this._owner.Size);

                    if (this._ownerView.Container is Control)
                    {
                        // The button's Location is mapped through the owning unit view, so it is
                        // taken to be in that view's visual coordinates.
                        Point location = this._ownerView.PointVisualToContainer(this._owner.Location);
                        Point screenpoint = (this._ownerView.Container as Control).PointToScreen(location);
                        bounds.Location = screenpoint;
                    }
                    return bounds;
                }
            }

            /// <summary>
            /// アクセシビリティのStateプロパティを取得する
            /// </summary>
            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates state = base.State;
                    // ButtonState is a flag set, so Pushed is tested by masking and other bits set
                    // at the same time do not hide it.
                    if ((this._owner.ButtonState & GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonState.Pushed) == GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonState.Pushed)
                    {
                        state |= AccessibleStates.Pressed;
                    }
                    if (!this._owner.Enable)
                    {
                        state |= AccessibleStates.Unavailable;
                    }
                    if (!this._owner.Visible)
                    {
                        state |= AccessibleStates.Invisible;
                    }
                    return state;
                }
            }

            /// <summary>
            /// アクセシビリティのDoDefaultActionメソッドの処理を行う
            /// </summary>
            public override void DoDefaultAction()
            {
                // Forward is the starting value, so a button type not listed in the switch also
                // sends Forward.
                CalendarUnitView.UnitHeader.NavigateAction action = CalendarUnitView.UnitHeader.NavigateAction.Forward;
                switch (this._owner.ButtonType)

                {
                    // The left arrow sends Forward and the right arrow sends Backward; what each
                    // action does is decided by the owner view's DoHeaderNavigate.
                    case CalendarUnitView.UnitHeader.ButtonType.LeftArrow:
                        action = CalendarUnitView.UnitHeader.NavigateAction.Forward;
                        break;
                    case CalendarUnitView.UnitHeader.ButtonType.RightArrow:
                        action = CalendarUnitView.UnitHeader.NavigateAction.Backward;
                        break;
                    case CalendarUnitView.UnitHeader.ButtonType.ZoomIn:
                        action = CalendarUnitView.UnitHeader.NavigateAction.ZoomIn;
                        break;
                    case CalendarUnitView.UnitHeader.ButtonType.ZoomOut:
                        action = CalendarUnitView.UnitHeader.NavigateAction.ZoomOut;
                        break;
                }

                // The navigation is invoked directly on the unit view instead of simulating a
                // mouse click, so it does not depend on the button's screen position.
                this._ownerView.DoHeaderNavigate(action);
            }

            /// <summary>
            /// Header button being described; supplies size, location, state and type.
            /// </summary>
            private CalendarUnitView.UnitHeader.UnitHeaderButton _owner;
            /// <summary>
            /// Unit view that owns the button; used for coordinate mapping and to run the
            /// navigation.
            /// </summary>
            private CalendarUnitView _ownerView;

            /// <summary>
            /// Binds the button and its unit view; it must be called before Bounds, State or
            /// DoDefaultAction is used.
            /// </summary>
            public void AssignOwner(CalendarUnitView unitView, CalendarUnitView.UnitHeader.UnitHeaderButton button)
            {
                this._owner = button;
                this._ownerView = unitView;
            }
        }

        /// <summary>
        /// Accessible pane covering the area of the calendar that shows the month or year units.
        /// The navigator bar and the today legend are cut out of its bounds so that they can be
        /// reported as separate elements.
        /// </summary>
        internal class CalendarMonthYearViewAccessibleObject : GrapeCity.Win.Views.CalendarView.LogicViewAccessibleObject
        {
            CalendarView _calendarView;
            public CalendarMonthYearViewAccessibleObject(CalendarView calendarView)
            {
                this._calendarView = calendarView;
            }

            /// <summary>
            /// アクセシビリティのBoundsプロパティをゲットする
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    // Starts from the full view size at (0, 0); the location is replaced by the
                    // screen position only when hosted in a Control.
                    Rectangle bounds = new Rectangle(Point.Empty, this._calendarView.Size);

                    if (this._calendarView.Container is Control)
                    {
                        Point location = this._calendarView.PointVisualToContainer(this._calendarView.Location);
                        Point screenpoint = (this._calendarView.Container as Control).PointToScreen(location);
                        bounds.Location = screenpoint;
                    }

                    // The visible scroll bar is cut away on the side given by
                    // NavigatorOrientation. For Left and Top the origin also moves past the bar;
                    // for Right and Bottom only the size shrinks. Example: a 300-wide view with a
                    // 17-wide bar on the left becomes x + 17 with width 283.
                    if (this._calendarView.ScrollBar.Visible)
                    {
                        Rectangle scrollbounds = new Rectangle(this._calendarView.ScrollBar.Location, this._calendarView.ScrollBar.Size);

                        switch (this._calendarView.Data.NavigatorOrientation)
                        {
                            case NavigatorOrientation.Left:
                                bounds.Offset(scrollbounds.Width, 0);
                                bounds.Width -= scrollbounds.Width;
                                break;
                            case NavigatorOrientation.Top:
                                bounds.Offset(0, scrollbounds.Height);
                                bounds.Height -= scrollbounds.Height;
                                break;
                            case NavigatorOrientation.Right:
                                bounds.Width -= scrollbounds.Width;
                                break;
                            case NavigatorOrientation.Bottom:
                                bounds.Height -= scrollbounds.Height;
                                break;
                        }
                    }

                    // The legend is taken off the height only, with the origin left alone, because
                    // CalculateCalendarLayout places the legend along the bottom of the content
                    // area.
                    if (this._calendarView.Data.ShowToday)
                    {
                        var todayBounds = this._calendarView.Data.TodayLegend.DisplayRectangle;
                        bounds.Height -= todayBounds.Height;
                    }

                    return bounds;
                }
            }

            /// <summary>
            /// アクセシビリティのRoleプロパティをゲットする
            /// </summary>
            public override AccessibleRole Role
            {
                get
                {
                    return AccessibleRole.Pane;
                }
            }

            /// <summary>
            /// アクセシビリティのStateプロパティをゲットする
            /// </summary>
            public override AccessibleStates State
            {
                get
                {
                    // Starts from the base state and adds flags for the view's current visibility,
                    // enablement and focus.
                    AccessibleStates result = base.State;
                    if (!this._calendarView.Visible)
                    {
                        result |= AccessibleStates.Invisible;
                    }
                    if (!this._calendarView.Enabled)
                    {
                        result |= AccessibleStates.Unavailable;
                    }
                    // The pane is always reported as focusable. It is reported as focused when the
                    // view itself or any descendant holds focus.
                    result |= AccessibleStates.Focusable;

                    if (this._calendarView.Focused || this._calendarView.ContainsFocus)
                    {
                        result |= AccessibleStates.Focused;
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Accessible push button for the today legend. It always exists, but reports Invisible
        /// when the legend is not shown.
        /// </summary>
        internal class CalendarTodayButtonAccessibleObject
            : LogicViewAccessibleObject
        {
            /// <summary>
            /// アクセシビリティのDoDefaultActionメソッドの処理を行う
            /// </summary>
            public override void DoDefaultAction()
            {
                // Goes through PerformClickOnTodayLegend, which calls OnClickTodayLegend directly,
                // so it moves to today and raises ClickTodayLegend without the mouse-down check
                // that OnClick applies.
                this._calendarView.PerformClickOnTodayLegend();
            }

            /// <summary>
            /// アクセシビリティのBoundsプロパティをゲットする
            /// </summary>
            public override Rectangle Bounds
            {
                get
                {
                    // DisplayRectangle is computed by CalculateCalendarLayout in view coordinates.
                    // Rectangle is a struct, so changing this copy's location does not move the
                    // legend.
                    Rectangle todayBounds = this._calendarView.Data.TodayLegend.DisplayRectangle;

                    if (this._calendarView.Container is Control)
                    {
                        Point location = this._calendarView.PointVisualToContainer(todayBounds.Location);
                        Point screenpoint = (this._calendarView.Container as Control).PointToScreen(location);
                        todayBounds.Location = screenpoint;
                    }
                    return todayBounds;
                }
            }

            /// <summary>
            /// アクセシビリティのRoleプロパティをゲットする
            /// </summary>
            public override AccessibleRole Role
            {
                get
                {
                    return AccessibleRole.PushButton;
                }
            }

            /// <summary>
            /// アクセシビリティのDefaultActionプロパティをゲットする
            /// </summary>
            public override string DefaultAction
            {
                get
                {
                    return "Press";
                }
            }

            /// <summary>
            /// アクセシビリティのStateプロパティをゲットする
            /// </summary>
            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates result = base.State;
                    // Invisible both when the whole view is hidden and when ShowToday is off.
                    if (!this._calendarView.Visible || !this._calendarView.Data.ShowToday)
                    {
                        result |= AccessibleStates.Invisible;
                    }
                    // Pressed is reported only between a left mouse-down inside the legend and the
                    // next mouse-up.
                    if (this._calendarView.IsMouseDownOnTodayLegend)
                    {
                        result |= AccessibleStates.Pressed;
                    }
                    if (!this._calendarView.Enabled)
                    {
                        result |= AccessibleStates.Unavailable;
                    }
                    return result;
                }
            }

            CalendarView _calendarView;
            public CalendarTodayButtonAccessibleObject(CalendarView calendarView)
            {
                this._calendarView = calendarView;
            }
        }

        #endregion

        #region Constants
        /// <summary>
        /// Frame count for a single unit view. GetFrameCount divides it by the integer square root
        /// of the number of units, so larger grids animate in fewer frames; a 2×2 grid gets 24 / 2
        /// = 12 frames.
        /// </summary>
        private const int ANIMATION_FRAMECOUNT = 24;
        #endregion

        #region Private Fields
        /// <summary>
        /// Accessible objects for the parts the calendar paints itself. Each is created lazily by
        /// its property on first access and then reused.
        /// </summary>
        private CalendarDirectPaintNavigateButtonAccessibleObject _outlookNavigateLeftButtonAccessibleObject;
        private CalendarDirectPaintNavigateButtonAccessibleObject _outlookNavigateRightButtonAccessibleObject;
        private CalendarUnitHeaderButtonAccessibleObject _navigateLeftButtonAccessibleObject;
        private CalendarUnitHeaderButtonAccessibleObject _navigateRightButtonAccessibleObject;
        private CalendarUnitHeaderButtonAccessibleObject _zoomInButtonAccessibleObject;
        private CalendarUnitHeaderButtonAccessibleObject _zoomOutButtonAccessibleObject;
        private CalendarTodayButtonAccessibleObject _todayButtonAccessibleObject;
        private CalendarMonthYearViewAccessibleObject _calendarMonthYearViewAccessibleObject;

        internal bool _preventCalendarTypeChanged = false;
        /// <summary>
        /// Date under the mouse, exposed through MouseMoveDate for other code to read and set.
        /// </summary>
        private DateTime? _mouseMoveDate;

        /// <summary>
        /// Focus date saved when a drag starts; RestoreOriginalStatus puts it back after a release
        /// outside the control.
        /// </summary>
        private DateTime _originalFocusDate;
        /// <summary>
        /// First displayed year and month saved with the focus date; RestoreOriginalStatus scrolls
        /// back to a window starting there.
        /// </summary>
        private int    _originalFirstYear;
        private int    _originalFirstMonth;

        private DateTime? _originalMouseDate;


        /// <summary>
        /// True only while OnCalendarTypeChanged runs. Scroll reads it to treat year-level scrolls
        /// as zoom-led, so no slide animation runs during the switch.
        /// </summary>
        private bool _calendarTypeChanged = false;

        /// <summary>
        /// Created once. SetScrollBarLayout adds it to or removes it from Children depending on
        /// ShowNavigator, and the constructor wires its events.
        /// </summary>
        private CalendarScrollBarView    _scrollBar = new CalendarScrollBarView();
        private CalendarToolTip        _calendarToolTip;

        /// <summary>
        /// Index of the month unit holding the focus date, recorded when a drag leaves the control.
        /// The timer ticks read the same unit after each scroll, so focus stays in the same grid
        /// slot.
        /// </summary>
        private int _monthDataIndex = -1;
        /// <summary>
        /// Day-cell index of the focus date inside that month unit. The ticks move it by ±7 (one
        /// week row) when it lands on a blank cell.
        /// </summary>
        private int _focusDateIndexInMonthView = -1;
        /// <summary>
        /// Forward and backward auto-scroll timers used while a drag is outside the control. The
        /// mouse-move handlers enable at most one of them and set its interval from the pointer's
        /// distance.
        /// </summary>
        internal System.Windows.Forms.Timer  _addForOutOfControlTimer = new System.Windows.Forms.Timer();
        internal System.Windows.Forms.Timer _reduceForOutOfControlTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Year-mode counterparts of the month index fields: the year unit index and month item
        /// index of the focus, re-read after each tick.
        /// </summary>
        private int _yearDataIndex = -1;
        private int _focusMonthIndexInYearView = -1;


        private CalendarUnitView.NavigateTip _navTip;

        /// <summary>
        /// When false, OnPaintControl, OnPaintChildElements and Draw all skip painting.
        /// </summary>
        private bool _redraw = true;


        private DateTime? _originalSelectDate;
        private DateTime? _lastOperateDate;
        private bool    _isNavTipMouseUp;
        /// <summary>
        /// Set by the OriginalSelectDate setter on a real change and cleared by
        /// SetOriginalSelectedDateAfterChangeCalendarType in month mode; in year mode it decides
        /// whether the year selector's origin is reset.
        /// </summary>
        private bool _hasModifiedOriginalSelectedDate = false;

        /// <summary>
        /// Exposed through OperateRS. Changing it redraws the whole view, and it is set to false
        /// when a drag selection starts in a year view.
        /// </summary>
        private bool _operateRS = true;
        private bool _directDrawMerge = false;


        /// <summary>
        /// Button of the current click, recorded in OnPreviewMouseClick and cleared on mouse-up.
        /// OnClick and OnDoubleClick raise date events only when it is Left.
        /// </summary>
        private MouseButtons _mouseButton;

        /// <summary>
        /// Set between BeginChangeCalendarType and EndChangeCalendarType; while it is true
        /// OnScrolled raises nothing.
        /// </summary>
        internal bool _preventEventsWhenChangeCalendarType;
        private bool _scrollOnMouseWheel = true;
        internal Rectangle SizeGripperBounds = Rectangle.Empty;


        /// <summary>
        /// True only after a left mouse-down inside the shown today legend, and reset by the next
        /// mouse-down or mouse-up. OnClick requires it together with the pointer still being on the
        /// legend.
        /// </summary>
        private bool _mouseDownOnTodayLegend;

        /// <summary>
        /// Optional mapping from an actual length to the displayed length, applied to scroll bar
        /// thickness, today legend height and size grip size. When it is null,
        /// CalculateDisplayLength returns the length unchanged.
        /// </summary>
        internal GetDropDownDisplayLength CalculateDisplayLengthDelegate;
        #endregion

        #region Constructors
        public CalendarView() : this(true)
        {
        }

        public CalendarView(bool doubleBuffer)
        {
            // The calendar itself is not a focus target, so focus falls to its children or host.
            SetStyle(GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles.Selectable, false);

            // Scroll bar events drive scrolling, the today button and zooming. Dispose removes the
            // same handlers; a new delegate built from the same instance method compares equal, so
            // the removal matches.
            this._scrollBar.Scroll += new ScrollEventHandler(this.ScrollBarViewScroll);
            this._scrollBar.CurrentButtonClick += new EventHandler(this.ScrollBarViewCurrentButtonClick);
            this._scrollBar.ZoomInButtonClick += new EventHandler(ScrollBarZoomInButtonClick);
            this._scrollBar.ZoomOutButtonClick += new EventHandler(ScrollBarZoomOutButtonClick);

            // Each timer tick performs one auto-scroll step during an outside drag; the interval
            // is set by the mouse-move handlers.
            this._addForOutOfControlTimer.Tick += new EventHandler(AddForOutOfControlTimerTick);
            this._reduceForOutOfControlTimer.Tick += new EventHandler(ReduceForOutOfControlTimerTick);
        }
        #endregion

        
        /// <summary>
        /// アクセシビリティのNavigationLeftボタンをゲットする
        /// </summary>
        public CalendarDirectPaintNavigateButtonAccessibleObject OutlookNavigateLeftButtonAccessibleObject
        {
            get
            {
                // Lazily created on first access. The getter does not assign an owner, so the
                // caller must call AssignOwner before the object reports bounds or state.
                if (this._outlookNavigateLeftButtonAccessibleObject == null)
                {
                    this._outlookNavigateLeftButtonAccessibleObject = new CalendarDirectPaintNavigateButtonAccessibleObject();
                }
                return this._outlookNavigateLeftButtonAccessibleObject;
            }
        }

        /// <summary>
        /// アクセシビリティのNavigationRightボタンをゲットする
        /// </summary>
        public CalendarDirectPaintNavigateButtonAccessibleObject OutlookNavigateRightButtonAccessibleObject
        {
            get
            {
                if (this._outlookNavigateRightButtonAccessibleObject == null)
                {
                    this._outlookNavigateRightButtonAccessibleObject = new CalendarDirectPaintNavigateButtonAccessibleObject();
                }
                return this._outlookNavigateRightButtonAccessibleObject;
            }
        }


        /// <summary>
        /// アクセシビリティのNavigationLeftボタンをゲットする
        /// </summary>
        public CalendarUnitHeaderButtonAccessibleObject NavigateLeftButtonAccessibleObject
        {
            get
            {
                if (this._navigateLeftButtonAccessibleObject == null)
                {
                    this._navigateLeftButtonAccessibleObject = new CalendarUnitHeaderButtonAccessibleObject();
                }
                return this._navigateLeftButtonAccessibleObject;
            }
        }

        /// <summary>
        /// アクセシビリティのNavigationRightボタンをゲットする
        /// </summary>
        public CalendarUnitHeaderButtonAccessibleObject NavigateRightButtonAccessibleObject
        {
            get
            {
                if (this._navigateRightButtonAccessibleObject == null)
                {
                    this._navigateRightButtonAccessibleObject = new CalendarUnitHeaderButtonAccessibleObject();
                }
                return this._navigateRightButtonAccessibleObject;
            }
        }

        /// <summary>
        /// アクセシビリティのZoomInボタンをゲットする
        /// </summary>
        public CalendarUnitHeaderButtonAccessibleObject ZoomInButtonAccessibleObject
        {
            get
            {
                if (this._zoomInButtonAccessibleObject == null)
                {
                    this._zoomInButtonAccessibleObject = new CalendarUnitHeaderButtonAccessibleObject();
                }
                return this._zoomInButtonAccessibleObject;
            }
        }

        /// <summary>
        /// アクセシビリティのZoomOutボタンをゲットする
        /// </summary>
        public CalendarUnitHeaderButtonAccessibleObject ZoomOutButtonAccessibleObject
        {
            get
            {
                if (this._zoomOutButtonAccessibleObject == null)
                {
                    this._zoomOutButtonAccessibleObject = new CalendarUnitHeaderButtonAccessibleObject();
                }
                return this._zoomOutButtonAccessibleObject;
            }
        }

        /// <summary>
        /// アクセシビリティのTodayボタンをゲットする
        /// </summary>
        public CalendarTodayButtonAccessibleObject TodayButtonAccessibleObject
        {
            get
            {
                if (this._todayButtonAccessibleObject == null)
                {
                    // The today object is built with this view, so unlike the button objects it is
                    // usable right away.
                    this._todayButtonAccessibleObject = new CalendarTodayButtonAccessibleObject(this);
                }
                return this._todayButtonAccessibleObject;
            }
        }

        /// <summary>
        /// アクセシビリティのMonthYearViewをゲットする
        /// </summary>
        public CalendarMonthYearViewAccessibleObject CalendarMonthYearViewAccessibilityObject
        {
            get
            {
                if (this._calendarMonthYearViewAccessibleObject == null)
                {
                    this._calendarMonthYearViewAccessibleObject = new CalendarMonthYearViewAccessibleObject(this);
                }
                return this._calendarMonthYearViewAccessibleObject;
            }
        }

        // Performs a click on the Today Legend.
        public void PerformClickOnTodayLegend()
        {
            // Invokes OnClickTodayLegend directly, skipping the position and mouse-down checks
            // that OnClick applies, so it works without any mouse input.
            this.OnClickTodayLegend(EventArgs.Empty);
        }

        public bool IsMouseDownOnTodayLegend
        {
            get { return this._mouseDownOnTodayLegend; }
        }

        #region Events
        public event ClickDateEventHandler DoubleClickDate;
        public event ClickDateEventHandler ClickDate;
        public event ScrolledEventHandler Scrolled;
        internal event EventHandler<CalendarUnitView.NavigateTip.SettingCaptureEventArgs> NavTipSettingCapture;

        public event EventHandler ClickTodayLegend;

        /// <summary>
        /// Relays a nav-tip capture change to subscribers. The month and year view handlers call it
        /// with this view as the sender.
        /// </summary>
        protected virtual void OnNavTipSettingCapture(object sender, CalendarUnitView.NavigateTip.SettingCaptureEventArgs e)
        {
            if (this.NavTipSettingCapture != null)
            {
                this.NavTipSettingCapture(sender, e);
            }
        }

        /// <summary>
        /// Stored in the base Events list under a static key instead of a delegate field; null
        /// handlers are ignored on add and remove.
        /// </summary>
        internal event EventHandler ScrollBarLayoutComplete
        {
            add
            {
                if (value != null)
                {
                    Events.AddHandler(ScrollBarLayoutCompleteKey, value);
                }
            }
            remove
            {
                if (value != null)
                {
                    Events.RemoveHandler(ScrollBarLayoutCompleteKey, value);
                }
            }
        }

        /// <summary>
        /// Used only as an identity key into Events. Being static, it is shared by every instance,
        /// while each instance keeps its own list.
        /// </summary>
        public static readonly object ScrollBarLayoutCompleteKey = new object();

        protected virtual void OnScrollBarLayoutComplete(object sender, EventArgs e)
        {
            // The lookup yields null when nobody has subscribed, and then nothing is raised.
            // SetScrollBarLayout raises this on every call.
            EventHandler handler = Events[ScrollBarLayoutCompleteKey] as EventHandler;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
        #endregion

        #region Destory
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Drops the external length-mapping callback so the disposed view keeps no
                // reference to it.
                this.CalculateDisplayLengthDelegate = null;
                if (this._navTip != null)
                {
                    // Releases any mouse capture the nav tip holds before the view goes away.
                    this._navTip.Capture = false;
                }

                if (this._calendarToolTip != null)
                {
                    this._calendarToolTip.Destory();
                }

                if (this._scrollBar != null)
                {
                    // Unhooks with freshly built delegates, which equal the ones added in the
                    // constructor, and then disposes the scroll bar.
                    this._scrollBar.Scroll -= new ScrollEventHandler(this.ScrollBarViewScroll);
                    this._scrollBar.CurrentButtonClick -= new EventHandler(this.ScrollBarViewCurrentButtonClick);
                    this._scrollBar.ZoomInButtonClick -= new EventHandler(ScrollBarZoomInButtonClick);
                    this._scrollBar.ZoomOutButtonClick -= new EventHandler(ScrollBarZoomOutButtonClick);
                    this._scrollBar.Dispose();
                }

                if (this._addForOutOfControlTimer != null)
                {
                    this._addForOutOfControlTimer.Tick -= new EventHandler(AddForOutOfControlTimerTick);
                    this._addForOutOfControlTimer.Dispose();
                }

                if (this._reduceForOutOfControlTimer != null)
                {
                    this._reduceForOutOfControlTimer.Tick -= new EventHandler(ReduceForOutOfControlTimerTick);
                    this._reduceForOutOfControlTimer.Dispose();
                }

                // Month and year children are unhooked from this view's handlers and disposed.
                // Other children, including the scroll bar handled above, are not disposed here,
                // and Children is not cleared.
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is MonthView)
                    {
                        var month_view = (MonthView)this.Children[i];
                        month_view.Click -= new EventHandler(MonthViewClick);
                        month_view.DoubleClick -= new EventHandler(MonthViewDoubleClick);
                        month_view.NavTipSettingCapture -= this.MonthView_NavTipSettingCapture;
                        month_view.Dispose();
                    }
                    else if (this.Children[i] is YearView)
                    {
                        var year_view = (YearView)this.Children[i];
                        year_view.ClickDate -= new ClickDateEventHandler(YearViewClickDate);
                        year_view.DoubleClickDate -= new ClickDateEventHandler(YearViewDoubleClickDate);
                        year_view.NavTipSettingCapture -= this.YearView_NavTipSettingCapture;
                        year_view.Dispose();
                    }
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Created lazily on first access and then reused.
        /// </summary>
        internal NativeWindowManager NativeWindows
        {
            get
            {
                if (this._nativeWindowManager == null)
                {
                    this._nativeWindowManager = new NativeWindowManager();
                }
                return this._nativeWindowManager;
            }
        }

       
        private NativeWindowManager _nativeWindowManager;


       
        private CalendarData _data;
        /// <summary>
        /// The first read creates a default CalendarData through the setter, so OnDataAttach runs
        /// and month views exist before the data is used.
        /// </summary>
        public CalendarData Data
        {
            get
            {
                if (this._data == null)
                    this.Data = this.CreateDefaultData;
                return this._data;
            }
            set
            {
                // Reference comparison: assigning the instance already held does nothing, not even
                // a refresh.
                if (this._data != value)
                {
                    // Clears the old data's back reference so it stops pointing at this view.
                    if (this._data != null)
                        this._data.View = null;
                    this._data = value;
                    if (this._data != null)
                    {
                        this._data.View = this;
                        // OnDataAttach rebuilds the month views and the scroll bar range for the
                        // new data.
                        this.OnDataAttach();
                    }
                    // Repaints on every real change, including a change to null.
                    Refresh();
                }
            }
        }
        protected Type DataType
        {
            get { return typeof(CalendarData); }
        }
        protected CalendarData CreateDefaultData
        {
            get { return new CalendarData(); }
        }

        /// <summary>
        /// Enabled is pushed down to the scroll bar and to the other children so that the whole
        /// calendar greys out together.
        /// </summary>
        [DefaultValue(true), Browsable(true)]
        public override bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                // Acts only on a real change. The scroll bar is set directly, the loop skips it,
                // and the whole client area is repainted once at the end.
                if (value != this.Enabled)
                {
                    base.Enabled = value;
                    this._scrollBar.Enabled = value;
                    for (int i = 0; i < this.Children.Count; i++)
                    {
                        if (!(this.Children[i] is CalendarScrollBarView))
                            ((GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control)this.Children[i]).Enabled = value;
                    }
                    this.Refresh(this.ClientRectangle, false);
                }
            }
        }

        internal CalendarToolTip CalendarToolTip
        {
            get { return this._calendarToolTip; }
            set { this._calendarToolTip = value; }
        }
        internal CalendarUnitView.NavigateTip NavTip
        {
            get { return this._navTip; }
            set { this._navTip = value; }
        }

        internal DateTime? MouseMoveDate
        {
            get { return this._mouseMoveDate; }
            set { this._mouseMoveDate = value; }
        }

        public bool Redraw
        {
            get
            {
                return this._redraw;
            }
            set
            {
                this._redraw = value;
            }
        }

        internal DateTime OriginalFocusDate
        {
            get { return this._originalFocusDate; }
            set { this._originalFocusDate = value; }
        }

        internal int OriginalFirstYear
        {
            get { return this._originalFirstYear; }
            set { this._originalFirstYear = value; }
        }

        internal int OriginalFirstMonth
        {
            get { return this._originalFirstMonth; }
            set { this._originalFirstMonth = value; }
        }

        internal DateTime? OriginalMouseDate
        {
            get { return this._originalMouseDate; }
            set { this._originalMouseDate = value; }
        }

        public bool IsNavTipMouseUp
        {
            get { return this._isNavTipMouseUp; }
            set { this._isNavTipMouseUp = value; }
        }

        /// <summary>
        /// Virtual so a subclass can override theme detection. GetBorderWidth and
        /// CalculateCalendarLayout use it to draw a Fixed3D border as 1 pixel.
        /// </summary>
        public virtual bool IsThemeActived
        {
            get { return XPTheme.IsActive; }
        }

        internal DateTime? OriginalSelectDate
        {
            get { return this._originalSelectDate; }
            set
            {
                // Only a real change marks the original selection as modified. The mark stays
                // until the next month-mode pass of
                // SetOriginalSelectedDateAfterChangeCalendarType.
                if (this._originalSelectDate != value)
                {
                    this._originalSelectDate = value;
                    this._hasModifiedOriginalSelectedDate = true;
                }
            }
        }

        internal bool OperateRS
        {
            get { return this._operateRS; }
            set
            {
                // Only a real change redraws, and the redraw covers the full view because the flag
                // affects how selection is painted everywhere.
                if (this._operateRS != value)
                {
                    this._operateRS = value;
                    this.Draw(new Rectangle(Point.Empty, this.Size));
                }
            }
        }

        internal DateTime? LastOperateDate
        {
            get { return this._lastOperateDate; }
            set { this._lastOperateDate = value; }
        }

        internal bool DirectDrawMerge
        {
            get { return this._directDrawMerge; }
            set { this._directDrawMerge = value; }
        }

        protected internal CalendarScrollBarView ScrollBar
        {
            get { return this._scrollBar; }
        }

        /// <summary>
        /// The menu is applied to this view and copied to each child present at the time of the
        /// set, except the scroll bar.
        /// </summary>
        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return base.ContextMenuStrip;
            }
            set
            {
                base.ContextMenuStrip = value;
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (!(this.Children[i] is CalendarScrollBarView))
                        ((GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control)this.Children[i]).ContextMenuStrip = value;
                }
            }
        }

        internal MouseButtons MouseButton
        {
            get
            {
                return _mouseButton;
            }
            set
            {
                _mouseButton = value;
            }
        }

        public bool ScrollOnMouseWheel
        {
            get
            {
                return this._scrollOnMouseWheel;
            }
            set
            {
                this._scrollOnMouseWheel = value;
            }
        }

        [ObfuscationAttribute(Exclude = true)]
        public bool CanMouseWheelScroll
        {
            get
            {
                // Wheel scrolling needs ScrollOnMouseWheel and no touch-zoom suspension. The
                // suspension also covers 500 ms after it is lifted, as defined in
                // MouseWheelSuspendedWhenTouchZoom.
                return this.ScrollOnMouseWheel && !this.MouseWheelSuspendedWhenTouchZoom;
            }
        }

        public bool IsTopLevel
        {
            get
            {
                // Top level means this view has no parent element; OnLayout uses it to decide
                // whether to resize itself.
                return this.Parent == null;
            }
        }
        #endregion

        /// <summary>
        /// Makes the MonthView for a month data visible, creating and adding one when none exists
        /// yet. Nothing happens unless the calendar is in MonthDay mode. The click, double-click
        /// and nav-tip handlers are subscribed on both paths, so Show and Hide are expected to
        /// alternate: each call to Show adds one more subscription.
        /// </summary>
        protected virtual void ShowMonthView(MonthDataCollection.MonthData monthData)
        {
            if (monthData == null || this.Data.CalendarType != CalendarType.MonthDay)
                return;

            MonthView month_view = GetMonthView(monthData);
            if (month_view == null)
            {
                month_view = new MonthView(CalendarType.MonthDay);
                month_view.Data       = monthData;
                // The view is added to Children before Parent is set and inherits AutoSize from
                // this view.
                this.Children.Add(month_view);
                month_view.Parent     = this;
                month_view.AutoSize = this.AutoSize;
            }
            else
            {
                month_view.Visible    = true;
            }
            month_view.Click      += new EventHandler(this.MonthViewClick);
            month_view.DoubleClick += new EventHandler(this.MonthViewDoubleClick);
            month_view.NavTipSettingCapture += this.MonthView_NavTipSettingCapture;
        }

        /// <summary>
        /// Relays the child's nav-tip event with this view as the sender.
        /// </summary>
        private void MonthView_NavTipSettingCapture(object sender, CalendarUnitView.NavigateTip.SettingCaptureEventArgs e)
        {
            this.OnNavTipSettingCapture(this, e);
        }

        /// <summary>
        /// Hides the MonthView bound to this month data and unsubscribes its handlers. The view
        /// stays in Children so ShowMonthView can reuse it; a null argument or a missing view does
        /// nothing.
        /// </summary>
        protected virtual void HideMonthView(MonthDataCollection.MonthData monthData)
        {
            if (monthData == null)
                return;
            MonthView month_view = null;
            for (int i = 0; i < this.Children.Count; i++)
            {
                // Views are matched by reference equality of their Data, and the match is then
                // cast to MonthView.
                if (this.Children[i] is CalendarUnitView && ((CalendarUnitView)this.Children[i]).Data == monthData)
                {
                    month_view = (MonthView)this.Children[i];
                    break;
                }
            }

            if (month_view == null)
                return;

            month_view.Click      -= new EventHandler(this.MonthViewClick);
            month_view.DoubleClick -= new EventHandler(this.MonthViewDoubleClick);
            month_view.NavTipSettingCapture -= this.MonthView_NavTipSettingCapture;
            month_view.Visible     = false;
        }

        /// <summary>
        /// Year-mode counterpart of ShowMonthView: reuses or creates the YearView for the year
        /// data, only in YearMonth mode, and subscribes its handlers on every call.
        /// </summary>
        protected virtual void ShowYearView(YearDataCollection.YearData data)
        {
            if (data == null || this.Data.CalendarType != CalendarType.YearMonth)
                return;

            YearView year_view = GetYearView(data);

            if (year_view == null)
            {
                year_view       = new YearView();
                year_view.Data  = data;
                this.Children.Add(year_view);
                year_view.Parent     = this;
                year_view.AutoSize = this.AutoSize;
            }
            else
            {
                year_view.Visible = true;
            }
            year_view.ClickDate      += new ClickDateEventHandler(YearViewClickDate);
            year_view.DoubleClickDate += new ClickDateEventHandler(YearViewDoubleClickDate);
            year_view.NavTipSettingCapture += this.YearView_NavTipSettingCapture;
        }

        void YearView_NavTipSettingCapture(object sender, CalendarUnitView.NavigateTip.SettingCaptureEventArgs e)
        {
            this.OnNavTipSettingCapture(this, e);
        }

        /// <summary>
        /// Hides and unsubscribes the YearView for the data, leaving it in Children. A null
        /// argument makes GetYearView return null, so it does nothing.
        /// </summary>
        protected virtual void HideYearView(YearDataCollection.YearData data)
        {
            YearView year_view = GetYearView(data);
            if (year_view != null)
            {
                year_view.ClickDate      -= new ClickDateEventHandler(YearViewClickDate);
                year_view.DoubleClickDate -= new ClickDateEventHandler(YearViewDoubleClickDate);

                year_view.NavTipSettingCapture -= this.YearView_NavTipSettingCapture;

                year_view.Visible = false;
            }
        }

        /// <summary>
        /// Each press starts by clearing the legend flag, and the flag is set again only for a left
        /// press inside the shown legend. OnClick and the accessible today object read it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            _mouseDownOnTodayLegend = false;

            Point pt = new Point(e.X, e.Y);
            if (this.Data.ShowToday)
            {
                if (this.Data.TodayLegend.DisplayRectangle.Contains(pt) && (e.Button == MouseButtons.Left))
                {
                    _mouseDownOnTodayLegend = true;
                }
            }
        }

        /// <summary>
        /// Keeps the "original selection" in step after a type switch. Entering year mode with a
        /// modified original date resets the year selector's origin to its focused item. Entering
        /// month mode after the selector has recorded an origin takes the current focus date as the
        /// original and clears the modified mark.
        /// </summary>
        private void SetOriginalSelectedDateAfterChangeCalendarType()
        {
            if (this.Data.CalendarType == CalendarType.YearMonth)
            {
                if (this._hasModifiedOriginalSelectedDate)
                {
                    this.Data.YearDatas.Selector.HasSetOriginalItem = false;
                    this.Data.YearDatas.Selector.OriginItem = this.Data.YearDatas.Selector.FocusedItem;
                }
            }
            else
            {
                if (this.Data.YearDatas.Selector.HasSetOriginalItem)
                {
                    this._hasModifiedOriginalSelectedDate = false;
                    // Writes the field, not the property, so the modified mark set above stays
                    // false.
                    this._originalSelectDate = this.Data.FocusDate;
                }
            }
        }
        /// <summary>
        /// Home/End target in a year view, whose 12 month items form rows of 3. Home goes to the
        /// first item of the focus row and End to the last; with Ctrl they go to item 0 and item
        /// 11. Example: item 7 is in row 7 / 3 = 2, so Home gives item 6 and End gives item 8. The
        /// focus date must lie in a displayed year unit, because year_data is dereferenced.
        /// </summary>
        protected internal virtual DateTime GetHomeEndKeyMoveTarget(KeyEventArgs e)
        {
            DateTime date = this.Data.FocusDate;
            YearDataCollection.YearData year_data = null;
            // There is no break, so the last year unit containing the focus date is the one kept.
            for (int i = 0; i < this.Data.YearDatas.Count; i++)
            {
                if (this.Data.YearDatas[i].GetItemIndex(date) != -1)
                {
                    year_data = this.Data.YearDatas[i];
                }
            }
            DateTime? tmp;
            switch (e.KeyCode)
            {
                case Keys.Home:
                    if ((e.Modifiers & Keys.Control) == Keys.Control)
                    {
                        tmp = year_data.GetItemValue(0);
                    }
                    else
                    {
                        int item_index = year_data.GetItemIndex(date);
                        int row_index = item_index / 3;
                        tmp = year_data.GetItemValue(row_index * 3);
                    }
                    // A null item (outside the representable range) falls back to MinDate for
                    // Home.
                    if (tmp.HasValue)
                    {
                        date = tmp.Value;
                    }
                    else
                    {
                        date = this.Data.MinDate;
                    }
                    break;
                case Keys.End:
                    if ((e.Modifiers & Keys.Control) == Keys.Control)
                    {
                        tmp = year_data.GetItemValue(11);
                    }
                    else
                    {
                        int item_index = year_data.GetItemIndex(date);
                        int row_index = item_index / 3;
                        tmp = year_data.GetItemValue(row_index * 3 + 2);
                    }
                    // A null item falls back to MaxDate for End.
                    if (tmp.HasValue)
                    {
                        date = tmp.Value;
                    }
                    else
                    {
                        date = this.Data.MaxDate;
                    }
                    break;
            }

            // Final clamp: above MaxDate becomes MaxDate, and below MinDate becomes the year
            // unit's own MinDate.
            if (date > this.Data.MaxDate)
            {
                date = this.Data.MaxDate;
            }
            if (date < this.Data.MinDate)
            {
                date = year_data.MinDate;
            }
            return date;
        }

        /// <summary>
        /// Begin and End only toggle the flag that stops OnScrolled from raising Scrolled, so they
        /// must bracket the whole switch.
        /// </summary>
        protected virtual void BeginChangeCalendarType()
        {
            this._preventEventsWhenChangeCalendarType = true;
        }

        protected virtual void EndChangeCalendarType()
        {
            this._preventEventsWhenChangeCalendarType = false;
        }
        
        /// <summary>
        /// The scroll bar's zoom-out button switches to the year view and the zoom-in button to the
        /// month view, both through Zoom.
        /// </summary>
        private void ScrollBarZoomOutButtonClick(object sender, EventArgs e)
        {
            Zoom(CalendarType.YearMonth);
        }

        private void ScrollBarZoomInButtonClick(object sender, EventArgs e)
        {
            Zoom(CalendarType.MonthDay);
        }

        /// <summary>
        /// Starts a drag selection in year mode. The current cursor position is used rather than
        /// the event location, converted screen→view→control so that it is comparable with each
        /// child's Location. Only a single click on a real month item inside a year view's item
        /// grid starts the selection, and entering drag mode sets OperateRS to false, which redraws
        /// the view.
        /// </summary>
        protected internal void OnMouseDownSelection(MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) != 0)
            {
                Point pt = CalendarCoordinateConvert.PointScreenToView(this, Control.MousePosition);
                pt = CalendarCoordinateConvert.PointViewToControl(this, pt);
                for (int i = 0; i < this.Data.YearDatas.Count; i++)
                {
                    YearView year_view = GetYearView(this.Data.YearDatas[i]);
                    if (year_view != null)
                    {
                        Rectangle bounds = new Rectangle(year_view.Location, year_view.Size);
                        if (bounds.Contains(pt))
                        {
                            Point point = pt;
                            // Shifts the point into the year view's own coordinates before testing
                            // it against the item grid bounds.
                            point.Offset(-year_view.Location.X, -year_view.Location.Y);
                            if (year_view.Data.InternalLines.Bounds.Contains(point))
                            {
                                int index = year_view.GetDateItemIndex(point);

                                DateTime? newItem = year_view.Data.GetItemValue(index);
                                if (newItem.HasValue && e.Clicks == 1)
                                {
                                    year_view.Data.Selector.MouseDownTo(newItem.Value);

                                    if (year_view.Data.Selector.Dragging)
                                    {
                                        this.OperateRS = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extends a year-mode drag. Outside the client area one of the two timers is chosen to
        /// keep scrolling; inside, both stop and the selector follows the month item under the
        /// cursor.
        /// </summary>
        protected internal void OnMouseMoveSelection(MouseEventArgs e)
        {
            Point point = CalendarCoordinateConvert.PointScreenToView(this, Control.MousePosition);
            if (!this.ClientRectangle.Contains(point))
            {
                // Auto-scroll happens only during a drag, and the focus indexes are captured here
                // for the timer ticks.
                if (!this.Data.YearDatas.Selector.Dragging)
                    return;
                this._yearDataIndex = this.Data.YearDatas.IndexOf(this.Data.FocusDate);
                this._focusMonthIndexInYearView = this.Data.YearDatas[this._yearDataIndex].GetItemIndex(this.Data.FocusDate);

                // Splits the outside area along diagonals through the top-right and bottom-left
                // corners: points further above than to the right, or further left than below,
                // scroll backward; the rest scroll forward. Example with client (0,0,200,150):
                // (250,-80) is 80 above and 51 right, so backward; (250,-20) is 20 above and 51
                // right, and not left, so forward.
                if ((ClientRectangle.Y - point.Y) >= (point.X - (ClientRectangle.X + ClientRectangle.Width - 1)) || (ClientRectangle.X - point.X) > (point.Y - (ClientRectangle.Y + ClientRectangle.Height - 1)))
                {
                    this._addForOutOfControlTimer.Enabled = false;
                    this._reduceForOutOfControlTimer.Enabled = true;

                    int distance = 0;
                    if (point.X < ClientRectangle.X)
                    {
                        distance = ClientRectangle.X - point.X;
                    }
                    if (point.Y < ClientRectangle.Y)
                    {
                        distance = ClientRectangle.Y - point.Y;
                    }
                    // The farther outside, the faster: more than 100 px gives 50 ms, more than 50
                    // px gives 150 ms, otherwise 450 ms. A vertical distance overrides a
                    // horizontal one; a pointer 70 px above ticks every 150 ms.
                    this._reduceForOutOfControlTimer.Interval = distance > 100 ? 50 : (distance > 50 ? 150 : 450);
                }
                else
                {
                    this._reduceForOutOfControlTimer.Enabled = false;
                    this._addForOutOfControlTimer.Enabled = true;

                    int distance = 0;
                    if (point.X >= ClientRectangle.Right)
                    {
                        distance = point.X - ClientRectangle.Right;
                    }
                    if (point.Y >= ClientRectangle.Bottom)
                    {
                        distance = point.Y - ClientRectangle.Bottom;
                    }
                    this._addForOutOfControlTimer.Interval = distance > 100 ? 50 : (distance > 50 ? 150 : 450);
                }
            }
            else
            {
                // Back inside: both timers stop, so auto-scroll ends as soon as the pointer
                // returns.
                this._reduceForOutOfControlTimer.Enabled = false;
                this._addForOutOfControlTimer.Enabled = false;
                    
                // if it is a validate item, then move select pointer
                for (int i = 0; i < this.Data.YearDatas.Count; i++)
                {
                    YearView year_view = GetYearView(this.Data.YearDatas[i]);
                    if (year_view != null)
                    {
                        Point pt = point;
                        pt.Offset(-year_view.Location.X, -year_view.Location.Y);
                        // Unlike mouse-down, the hit test here is against the whole year view
                        // client area, and a null item (outside the range) is skipped.
                        if (year_view.ClientRectangle.Contains(pt))
                        {
                            int val = year_view.GetDateItemIndex(pt);

                            DateTime? newItem = year_view.Data.GetItemValue(val);
                            if (newItem.HasValue)
                            {
                                year_view.Data.Selector.MouseMoveTo(newItem.Value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renders each YearView header into its own bitmap for the zoom and slide animations.
        /// Nothing is drawn when headers are hidden; the loop stops at the first header with zero
        /// width or height, so the list can be shorter than the unit count. The method returns null
        /// when a view's container is not a Control. The caller owns the bitmaps, and a YearView
        /// must exist for each data item.
        /// </summary>
        private List<Bitmap> DrawYearMonthHeader2Bitmap(YearDataCollection yearDatas)
        {
            List<Bitmap> list = new List<Bitmap>();
            // Get header Image
            if (this.Data.ShowHeader)
            {
                for (int i = 0; i < yearDatas.Count; i++)
                {
                    YearView month_view = GetYearView(yearDatas[i]);
                    if (month_view.Header.ClientRectangle.Width == 0) break;
                    if (month_view.Header.ClientRectangle.Height == 0) break;
                    Bitmap buffer = new Bitmap(month_view.Header.ClientRectangle.Width, month_view.Header.ClientRectangle.Height);
                    // A GDI graphics object over the bitmap, clipped to the bitmap itself.
                    Graphics g32 = new Graphics(new ImageDeviceContext(buffer));
                    g32.SetClip(new Rectangle(Point.Empty, new Size(buffer.Width, buffer.Height)));
                    GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font font = null;
                    // The header style also yields a font through the out parameter; that font is
                    // disposed after drawing.
                    Style style = yearDatas[i].GetHeaderStyle(true, out font);
                    Control viewControl = null;
                    if (month_view.Container is Control)
                    {
                        viewControl = month_view.Container as Control;
                    }
                    else
                    {
                        return null;
                    }
                    // The header is drawn with the data's flat style, the font converted to GDI+,
                    // themes from the host control, and the view's own theme and enabled state.
                    month_view.Header.Draw(g32, (yearDatas[i].FlatStyle), style, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font.ToGdiplusFont(font), new XPThemes(viewControl), month_view.IsThemeActived, month_view.Enabled);
                    font.Dispose();
                    g32.Dispose();
                    list.Add(buffer);
                }
            }
            return list;
        }

        /// <summary>
        /// Scrolls the year units by scrollCount years. The method takes a snapshot when animating,
        /// clamps the target to MinDate/MaxDate, shifts the year values, raises Scrolled, moves the
        /// focus if it fell out of view, and then animates or refreshes. When leadByZoom is true
        /// the animation is skipped.
        /// </summary>
        private void ScrollInYearLevel(int scrollCount, bool autoUpdateFocusDate, bool leadByZoom)
        {
            YearViewAnimationSnapshot oldDatas = null;
            if (!leadByZoom && this.SupportsScrollAnimation())
            {
                oldDatas = this.SaveSnapShot() as YearViewAnimationSnapshot;
            }

            int selectDistance;
            int year;
            int month;
            int nextYear;
            int nextMonth;
            this.Data.YearDatas.GetDateRange(out year, out month, out nextYear, out nextMonth);
            int firstMonthInView = 1;
            if (this.Data.CalendarYear == CalendarYear.Fiscal)
            {
                firstMonthInView = (int)(this.Data.FirstMonthInView == Months.Default ? Months.April : this.Data.FirstMonthInView);
            }
            // Backward: the target is the first displayed year plus scrollCount, clamped to
            // MinDate's year and month.
            if (scrollCount < 0)
            {
                int finalYear = year;
                int finalMonth = month;
                finalYear += scrollCount;
                if (finalYear < this.Data.MinDate.Year || (finalYear == this.Data.MinDate.Year && finalMonth < this.Data.MinDate.Month))
                {
                    finalYear = this.Data.MinDate.Year;
                    finalMonth = this.Data.MinDate.Month;
                }
                // The distance is counted in fiscal years when the calendar uses them; a zero
                // distance leaves every value alone.
                selectDistance = GetScrollDistance(new DateTime(year, month, 1), new DateTime(finalYear, finalMonth, 1));
                if (selectDistance != 0)
                {
                    // DateTime cannot hold year 0, so a first unit that would reach year 0 keeps
                    // MinDate as its value and is flagged IsInYearZero. Example: the first unit
                    // shows year 3 and the distance is −3, which gives 0.
                    if (this.Data.YearDatas[0].Value.Year + selectDistance == 0)
                    {
                        this.Data.YearDatas[0].Value = this.Data.MinDate;
                        this.Data.YearDatas[0].IsInYearZero = true;
                    }
                    else
                    {
                        this.Data.YearDatas[0].Value = this.Data.YearDatas[0].Value.AddYears(selectDistance);
                    }
                    for (int i = 1; i < this.Data.YearDatas.Count; i++)
                    {
                        // Each following unit is one year after the previous one. A unit after a
                        // year-zero unit copies its value, so both hold the same DateTime and only
                        // the flag distinguishes them.
                        if (this.Data.YearDatas[i - 1].IsInYearZero)
                        {
                            this.Data.YearDatas[i].Value = this.Data.YearDatas[i - 1].Value;
                        }
                        else
                        {
                            this.Data.YearDatas[i].Value = this.Data.YearDatas[i - 1].Value.AddYears(1);
                        }
                    }
                }

            }
            else
            {
                // Forward: the target is the last displayed month plus scrollCount years, clamped
                // to MaxDate.
                int finalYear = nextYear;
                int finalMonth = nextMonth;
                finalYear += scrollCount;
                if (finalYear > this.Data.MaxDate.Year || (finalYear == this.Data.MaxDate.Year && finalMonth > this.Data.MaxDate.Month))
                {
                    finalMonth = this.Data.MaxDate.Month;
                    finalYear = this.Data.MaxDate.Year;
                }
                DateTime finalDate = new DateTime(finalYear, finalMonth, 1);
                selectDistance = GetScrollDistance(new DateTime(nextYear, nextMonth, 1), finalDate);
                if (selectDistance != 0)
                {
                    for (int i = 0; i < this.Data.YearDatas.Count; i++)
                    {
                        // A year-zero unit's stored value is already one year ahead of the year it
                        // shows, so it moves by distance − 1 and loses the flag. Example: stored
                        // year 1, distance 2 gives year 2, which equals 0 + 2.
                        if (this.Data.YearDatas[i].IsInYearZero)
                        {
                            this.Data.YearDatas[i].Value = this.Data.YearDatas[i].Value.AddYears(selectDistance - 1);
                            this.Data.YearDatas[i].IsInYearZero = false;
                        }
                        else
                        {
                            this.Data.YearDatas[i].Value = this.Data.YearDatas[i].Value.AddYears(selectDistance);
                        }
                    }
                }
            }

            if (selectDistance != 0)
            {
                this.Data.YearDatas.GetDateRange(out year, out month, out nextYear, out nextMonth);
                // Year 0 and year 10000 cannot be built as DateTime, so the range sent with
                // Scrolled is clamped to 0001-01-01 and 9999-12-31.
                DateTime s = year == 0 ? new DateTime(1, 1, 1) : new DateTime(year, month, 1);
                DateTime e = nextYear == 10000 ? new DateTime(9999, 12, 31) : new DateTime(nextYear, nextMonth, DateTime.DaysInMonth(nextYear, nextMonth));
                this.Refresh(this.ClientRectangle, false);
                this.OnScrolled(new ScrolledEventArgs(s, e));
            }

            DateTime newFocusDate = this.Data.FocusDate;
            if (autoUpdateFocusDate)
            {
                // Focus moves only when it lies outside the displayed range. The comparison uses
                // the range read after the shift, or the one read on entry when nothing moved.
                if (newFocusDate.Year < year
                    || (newFocusDate.Year == year && newFocusDate.Month < month)
                    || (newFocusDate.Year > nextYear)
                    || (newFocusDate.Year == nextYear && newFocusDate.Month > nextMonth))
                {
                    // AddYears throws past the DateTime limits; in that case focus goes to MaxDate
                    // when scrolling forward and MinDate when scrolling backward.
                    try
                    {
                        newFocusDate = newFocusDate.AddYears(selectDistance);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        if (selectDistance > 0)
                        {
                            newFocusDate = this.Data.MaxDate;
                        }
                        else
                        {
                            newFocusDate = this.Data.MinDate;
                        }
                    }
                    this.Data.YearDatas.Selector.InternalFocusedItem = newFocusDate;

                    // Only the Buttons and ScrollBar navigators have a scroll bar to resynchronise
                    // with the new position.
                    if ((this.Data.ShowNavigator == CalendarNavigators.Buttons) || (this.Data.ShowNavigator == CalendarNavigators.ScrollBar))
                    {
                        int min, max, currentValue, smallChange, largeChange;
                        this.Data.YearDatas.GenerateInformationForScrollBar(out min, out max, out currentValue, out smallChange, out largeChange);
                        this.SetScrollBar(min, max, smallChange, largeChange, currentValue);
                    }
                }
            }
            // A slide animation from the old snapshot to the new one. reverse is set for backward
            // scrolls so the content moves the other way. Regions are captured here, after the
            // scroll.
            if (!leadByZoom && this.SupportsScrollAnimation())
            {
                bool reverse = scrollCount < 0;
                RegionSnapshot regions = this.GetCurrentRegionSnapshot(CalendarType.YearMonth);
                YearViewAnimationSnapshot newDatas = this.SaveSnapShot() as YearViewAnimationSnapshot;

                this.DrawAnimation(oldDatas, newDatas, regions, reverse);
            }
            else
            {
                this.Refresh();
            }
            this.SetCorrectFocus();
        }
        
        /// <summary>
        /// Difference in fiscal years between two dates. A month before the first fiscal month
        /// counts toward the previous year, and Default is treated as April. Example with an April
        /// start: 2020-03 counts as 2019 and 2021-05 as 2021, giving 2. In calendar-year mode the
        /// first month is January, so no month is ever moved back.
        /// </summary>
        private int GetScrollDistance(DateTime start, DateTime end)
        {
            int firstMonthInView = 1;
            if (this.Data.CalendarYear == CalendarYear.Fiscal)
            {
                firstMonthInView = (int)(this.Data.FirstFiscalMonth == Months.Default ? Months.April : this.Data.FirstFiscalMonth);
            }
            int sta_year = start.Year;
            int sta_month = start.Month;

            int end_year = end.Year;
            int end_month = end.Month;

            if (sta_month < firstMonthInView)
            {
                sta_year--;
            }
            if (end_month < firstMonthInView)
            {
                end_year--;
            }
            return end_year - sta_year;
        }

        /// <summary>
        /// Linear search of Children by reference equality of Data; the match is cast to YearView.
        /// A null argument or no match returns null.
        /// </summary>
        public YearView GetYearView(YearDataCollection.YearData yearData)
        {
            if (yearData == null)
                return null;
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is CalendarUnitView && ((CalendarUnitView)this.Children[i]).Data == yearData)
                {
                    return (YearView)this.Children[i];
                }
            }
            return null;
        }

        protected override Size GetPreferredSize(Size proposedSize)
        {
            // The proposed size is ignored; the data alone decides the preferred size.
            return this.Data.PreferredSize;
        }

        protected internal MonthView GetMonthView(MonthDataCollection.MonthData monthData)
        {
            if (monthData == null)
                return null;
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is CalendarUnitView && ((CalendarUnitView)this.Children[i]).Data == monthData)
                {
                    return (MonthView)this.Children[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Always creates a new YearView, unlike ShowYearView, and does nothing outside YearMonth
        /// mode. Here Parent is set before the view joins Children.
        /// </summary>
        protected internal virtual void AddYearView(YearDataCollection.YearData data)
        {
            if (data == null || this.Data.CalendarType != CalendarType.YearMonth)
                return;

            YearView year_view = new YearView();
            year_view.Data = data;
            year_view.Parent = this;
            this.Children.Add(year_view);
            year_view.AutoSize = this.AutoSize;

            year_view.ClickDate += new ClickDateEventHandler(YearViewClickDate);
            year_view.DoubleClickDate += new ClickDateEventHandler(YearViewDoubleClickDate);
            year_view.NavTipSettingCapture += this.YearView_NavTipSettingCapture;
        }

        /// <summary>
        /// Creates and wires a new MonthView for the month data; it does nothing outside MonthDay
        /// mode, so OnDataAttach adds nothing while in year mode.
        /// </summary>
        protected internal virtual void AddMonthView(MonthDataCollection.MonthData monthData)
        {
            if (monthData == null || this.Data.CalendarType != CalendarType.MonthDay)
                return;

            var month_view = new MonthView(CalendarType.MonthDay);
            month_view.Data = monthData;
            month_view.Parent = this;
            this.Children.Add(month_view);
            month_view.Click += new EventHandler(this.MonthViewClick);
            month_view.DoubleClick += new EventHandler(this.MonthViewDoubleClick);
            month_view.NavTipSettingCapture += this.MonthView_NavTipSettingCapture;

            month_view.AutoSize = this.AutoSize;
        }

        /// <summary>
        /// Unsubscribes the year view and takes it out of Children without disposing it.
        /// </summary>
        protected internal virtual void RemoveYearView(YearDataCollection.YearData data)
        {
            YearView year_view = GetYearView(data);
            if (year_view != null)
            {
                year_view.ClickDate -= new ClickDateEventHandler(YearViewClickDate);
                year_view.DoubleClickDate -= new ClickDateEventHandler(YearViewDoubleClickDate);

                year_view.NavTipSettingCapture -= this.YearView_NavTipSettingCapture;

                this.Children.Remove(year_view);
            }
        }

        private void YearViewClickDate(object sender, ClickDateEventArgs e)
        {
            this.OnClickDate(e);
        }

        private void YearViewDoubleClickDate(object sender, ClickDateEventArgs e)
        {
            this.OnDoubleClickDate(e);
        }

        /// <summary>
        /// Runs after Data.CalendarType has already changed. It swaps the visible unit views,
        /// copies range, selection and focus into the collection for the new mode, and scrolls so
        /// that the focused item sits in the same grid slot as before. Events and layout are
        /// suspended for the duration, and _calendarTypeChanged keeps the scrolls free of
        /// animation.
        /// </summary>
        public void OnCalendarTypeChanged()
        {
            this._calendarTypeChanged = true;
            this.SuspendLayout();
            this.BeginChangeCalendarType();
            int focusIndexInView;
            if ((this.Data.CalendarType == CalendarType.YearMonth))
            {
                // The slot of the month that holds the focus is remembered so the focused year can
                // be placed in the same slot.
                focusIndexInView = this.Data.MonthDatas.IndexOf(this.Data.MonthDatas.FocusDate);
                DateTime focusvalue = this.Data.MonthDatas.FocusDate;
                for (int i = 0; i < this.Data.MonthDatas.Count; i++)
                {
                    this.HideMonthView(this.Data.MonthDatas[i]);
                }
                for (int i = 0; i < this.Data.YearDatas.Count; i++)
                {
                    this.ShowYearView(this.Data.YearDatas[i]);
                }
                this.Data.YearDatas.MaxDate = this.Data.MonthDatas.MaxDate;
                this.Data.YearDatas.MinDate = this.Data.MonthDatas.MinDate;
                this.Data.YearDatas.Selector.InternalSetSelectedDate(this.Data.MonthDatas.SelectedDate);
                DateTime oldFocusdate = this.Data.YearDatas.Selector.FocusedItem;
                this.Data.YearDatas.Selector.InternalSetFocusedItem(focusvalue);
                CalendarUnitView.ScrollLevel scrolllevel = CalendarUnitView.ScrollLevel.Year;
                // First scroll: from the selector's previous focus to the new one, so the focused
                // date's year comes into view.
                int scrollDistance = this.GetScrollDistance(oldFocusdate, focusvalue);
                this.Scroll(scrollDistance, scrolllevel, false, false);
                this.Data.YearDatas.Selector.FirstMonthInView = this.Data.MonthDatas.FirstMonthInView;
                int newFocusIndexInView = this.Data.YearDatas.IndexOf(this.Data.YearDatas.Selector.FocusedItem);
                int offsetDistance = newFocusIndexInView - focusIndexInView;
                // Second scroll: aligns the slots. Example: focus was in slot 1 of the months and
                // its year now sits in slot 3, so the offset 3 − 1 = 2 moves it back to slot 1.
                this.Scroll(offsetDistance, CalendarUnitView.ScrollLevel.Year, false, true);
                if ((this.Data.ShowNavigator == CalendarNavigators.Buttons) || (this.Data.ShowNavigator == CalendarNavigators.ScrollBar))
                {
                    int min, max, currentValue, smallChange, largeChange;
                    this.Data.YearDatas.GenerateInformationForScrollBar(out min, out max, out currentValue, out smallChange, out largeChange);
                    this.SetScrollBar(min, max, smallChange, largeChange, currentValue);
                }
            }
            else if ((this.Data.CalendarType == CalendarType.MonthDay))
            {
                // Month-mode branch: remember the slot of the focused year item and cancel any
                // selection in progress before the year views are hidden.
                focusIndexInView = this.Data.YearDatas.IndexOf(this.Data.YearDatas.Selector.FocusedItem);
                DateTime focusvalue = this.Data.YearDatas.Selector.FocusedItem;
                this.Data.YearDatas.Selector.CancelSelecting();
                for (int i = 0; i < this.Data.YearDatas.Count; i++)
                {
                    this.HideYearView(this.Data.YearDatas[i]);
                }
                for (int i = 0; i < this.Data.MonthDatas.Count; i++)
                {
                    this.ShowMonthView(this.Data.MonthDatas[i]);
                }
                this.Data.MonthDatas.MaxDate = this.Data.YearDatas.MaxDate;
                this.Data.MonthDatas.MinDate = this.Data.YearDatas.MinDate;
                this.Data.MonthDatas.InternalSetSelectedDate(this.Data.YearDatas.Selector.SelectedDate);
                this.Data.MonthDatas.FocusDate = focusvalue;
                this.Data.MonthDatas.FirstMonthInView = this.Data.YearDatas.Selector.FirstMonthInView;
                // Realignment is done only when the month window is free to start anywhere; a
                // 12-month window with a set FirstMonthInView always starts at that month.
                if (this.Data.FirstMonthInView == Months.Default || this.Data.MonthDatas.Count != 12)
                {
                    int offsetIndex = this.Data.MonthDatas.IndexOf(this.Data.MonthDatas.FocusDate);
                    this.Scroll(offsetIndex - focusIndexInView, CalendarUnitView.ScrollLevel.Month, false, true);
                }
                if ((this.Data.ShowNavigator == CalendarNavigators.Buttons) || (this.Data.ShowNavigator == CalendarNavigators.ScrollBar))
                {
                    int min, max, currentValue, smallChange, largeChange;
                    this.Data.MonthDatas.GenerateInformationForScrollBar(out min, out max, out currentValue, out smallChange, out largeChange);
                    this.SetScrollBar(min, max, smallChange, largeChange, currentValue);
                }
            }
            // Data.DelayChangeCalendarType is called only when the hosting control has focus.
            if (this.Container != null && this.Container is Control)
            {
                if (((Control)this.Container).Focused)
                {
                    this.Data.DelayChangeCalendarType();
                }
            }
            // The selection sync runs after both collections hold the new state. Events are
            // re-enabled before layout resumes, the whole client area is repainted, and the flag
            // is cleared last so any scroll during the pending layout also skips animation.
            this.SetOriginalSelectedDateAfterChangeCalendarType();
            this.EndChangeCalendarType();
            this.ResumeLayout(true);
            this.Refresh(this.ClientRectangle, false);
            this._calendarTypeChanged = false;
        }


        /// <summary>
        /// Absolute bevel width from the control style of the collection for the given mode; a
        /// negative width counts the same as a positive one. It is 0 when control styles are not
        /// used.
        /// </summary>
        private int GetBevelWidth(CalendarType calendarType)
        {
            int bevelWidth;
            if ((this.Data.UseControlStyle))
            {
                Style style = ((((int)calendarType) == ((int)CalendarType.MonthDay)) ? this.Data.MonthDatas.GetControlStyle() : this.Data.YearDatas.GetControlStyle());
                bevelWidth = ((style.Bevel.Width < 0) ? -style.Bevel.Width : style.Bevel.Width);
            }
            else
            {
                bevelWidth = 0;
            }
            return bevelWidth;
        }

        /// <summary>
        /// Fixed3D gives 2 pixels, FixedSingle 1 and anything else 0; a Fixed3D border drawn with
        /// the XP theme counts as 1. The style comes from the mode's collection when control styles
        /// are used, and from Data.BorderStyle otherwise.
        /// </summary>
        private int GetBorderWidth(CalendarType calendarType)
        {
            int borderWidth;
            if ((this.Data.UseControlStyle))
            {
                Style style = ((((int)(calendarType)) == ((int)CalendarType.MonthDay)) ? this.Data.MonthDatas.GetControlStyle() : this.Data.YearDatas.GetControlStyle());
                borderWidth = ((style.BorderStyle == (BorderStyle.Fixed3D)) ? 2 : ((style.BorderStyle == (BorderStyle.FixedSingle)) ? 1 : 0));
                if (style.BorderStyle == BorderStyle.Fixed3D && this.Data.RenderWithXPThemeStyle(this.IsThemeActived))
                {
                    borderWidth = 1;
                }
            }
            else
            {
                borderWidth = (this.Data.BorderStyle == (BorderStyle.Fixed3D) ? 2 : ((this.Data.BorderStyle == (BorderStyle.FixedSingle)) ? 1 : 0));
                if (this.Data.BorderStyle == BorderStyle.Fixed3D && this.Data.RenderWithXPThemeStyle(this.IsThemeActived))
                {
                    borderWidth = 1;
                }
            }
            return borderWidth;
        }

        /// <summary>
        /// Removes the navigator bar's current thickness from the rectangle. Top and Left also move
        /// the origin past the bar. Example: (2,2,200,180) with a 17-high bar on top becomes
        /// (2,19,200,163). With no bar-type navigator the rectangle is unchanged.
        /// </summary>
        private Rectangle GetInnerRectangleWithoutScrollBar(Rectangle innerRectangle)
        {
            int topOffset = 0, leftOffset = 0;
            if (this.Data.ShowNavigator == CalendarNavigators.Buttons || this.Data.ShowNavigator == CalendarNavigators.ScrollBar)
            {
                switch (this.Data.NavigatorOrientation)
                {
                    case NavigatorOrientation.Top:
                        topOffset = this.ScrollBar.Height;
                        innerRectangle.Offset(0, topOffset);
                        break;
                    case NavigatorOrientation.Bottom:
                        topOffset = this.ScrollBar.Height;
                        break;
                    case NavigatorOrientation.Left:
                        leftOffset = this.ScrollBar.Width;
                        innerRectangle.Offset(leftOffset, 0);
                        break;
                    case NavigatorOrientation.Right:
                        leftOffset = this.ScrollBar.Width;
                        break;
                }
            }
            innerRectangle.Width -= leftOffset;
            innerRectangle.Height -= topOffset;
            return innerRectangle;
        }

        /// <summary>
        /// Deflates the client area by border plus bevel on every side. Example: a 220×180 client
        /// with border 2 and bevel 1 gives (3,3,214,174).
        /// </summary>
        private Rectangle GetInnerRectangle(CalendarType calendarType)
        {
            Rectangle innerRectangle;
            int bevelWidth = GetBevelWidth(calendarType);
            int borderWidth = GetBorderWidth(calendarType);
            innerRectangle = Rectangle.Inflate(this.ClientRectangle, -borderWidth - bevelWidth, -borderWidth - bevelWidth);
            return innerRectangle;
        }
        
        /// <summary>
        /// 1-based position of the focus month within its year as shown in the year grid. In
        /// calendar years it is the month number. In fiscal years the months before the start are
        /// subtracted and wrapped. Example with an April start: May gives 5 − 3 = 2 and February
        /// gives −1 + 12 = 11. A January start matches no case, so the month is unchanged.
        /// </summary>
        private int GetFiscalFocusItem()
        {
            int itemIndex = this.Data.FocusDate.Month;
            int interval = 0;
            if (this.Data.CalendarYear == CalendarYear.Fiscal)
            {
                switch (this.Data.FirstFiscalMonth)
                {
                    case Months.February:
                        interval = 1;
                        break;
                    case Months.March:
                        interval = 2;
                        break;
                    case Months.Default:
                    case Months.April:
                        interval = 3;
                        break;
                    case Months.May:
                        interval = 4;
                        break;
                    case Months.June:
                        interval = 5;
                        break;
                    case Months.July:
                        interval = 6;
                        break;
                    case Months.August:
                        interval = 7;
                        break;
                    case Months.September:
                        interval = 8;
                        break;
                    case Months.October:
                        interval = 9;
                        break;
                    case Months.November:
                        interval = 10;
                        break;
                    case Months.December:
                        interval = 11;
                        break;
                }
                itemIndex -= interval;
                if (itemIndex <= 0)
                {
                    itemIndex += 12;
                }
            }
            return itemIndex;
        }

        /// <summary>
        /// Bounds of one zoom frame for a focused month cell in a 3-column, 4-row month grid. The
        /// cell grows toward a large rectangle, keeping its relative position: column (p−1) % 3 and
        /// row (p−1) / 3 decide how far left/up and right/down it extends. The fraction is index /
        /// (frameCount − 1) in integer arithmetic, and it is reversed when not going from year to
        /// month. Example: cell (100,50,60,40), big 180×160, position 5 (middle column, second
        /// row), last frame gives (40,10,180,160).
        /// </summary>
        private Rectangle GetAnimationZoomedBounds(Rectangle linesRectangle, int bigRectWidth, int frameIndex, int frameCount, int bigRectHeight, bool Year2Month)
        {
            int index = frameIndex;
            if (!Year2Month)
            {
                index = frameCount - frameIndex - 1;
            }
            int left = 0, top = 0, right = 0, bottom = 0;
            switch (this.GetFiscalFocusItem())
            {
                case 1:
                    left = linesRectangle.Left;
                    top = linesRectangle.Top;
                    // First column, first row: left and top stay fixed, while right and bottom
                    // grow by the full difference to the big size.
                    right = linesRectangle.Right + (bigRectWidth - linesRectangle.Width) * index / (frameCount - 1);
                    bottom = linesRectangle.Bottom + (bigRectHeight - linesRectangle.Height) * index / (frameCount - 1);
                    break;
                case 2:
                    // Middle column: the cell grows by one cell width on each side, which assumes
                    // the big width is three cells.
                    left = linesRectangle.Left - linesRectangle.Width * index / (frameCount - 1);
                    top = linesRectangle.Top;
                    right = linesRectangle.Right + linesRectangle.Width * index / (frameCount - 1);
                    bottom = linesRectangle.Bottom + (bigRectHeight - linesRectangle.Height) * index / (frameCount - 1);
                    break;
                case 3:
                    left = linesRectangle.Left - (bigRectWidth - linesRectangle.Width) * index / (frameCount - 1);
                    top = linesRectangle.Top;
                    right = linesRectangle.Right;
                    bottom = linesRectangle.Bottom + (bigRectHeight - linesRectangle.Height) * index / (frameCount - 1);
                    break;
                case 4:
                    left = linesRectangle.Left;
                    top = linesRectangle.Top - linesRectangle.Height * index / (frameCount - 1);
                    right = linesRectangle.Right + (bigRectWidth - linesRectangle.Width) * index / (frameCount - 1);
                    // Second row: the top moves up one cell height and the bottom takes the
                    // remaining big height minus two cells.
                    bottom = linesRectangle.Bottom + (bigRectHeight - 2 * linesRectangle.Height) * index / (frameCount - 1);
                    break;
                case 5:
                    left = linesRectangle.Left - linesRectangle.Width * index / (frameCount - 1);
                    top = linesRectangle.Top - linesRectangle.Height * index / (frameCount - 1);
                    right = linesRectangle.Right + linesRectangle.Width * index / (frameCount - 1);
                    bottom = linesRectangle.Bottom + (bigRectHeight - 2 * linesRectangle.Height) * index / (frameCount - 1);
                    break;
                case 6:
                    left = linesRectangle.Left - (bigRectWidth - linesRectangle.Width) * index / (frameCount - 1);
                    top = linesRectangle.Top - linesRectangle.Height * index / (frameCount - 1);
                    right = linesRectangle.Right;
                    bottom = linesRectangle.Bottom + (bigRectHeight - 2 * linesRectangle.Height) * index / (frameCount - 1);
                    break;
                case 7:
                    left = linesRectangle.Left;
                    top = linesRectangle.Top - 2 * linesRectangle.Height * index / (frameCount - 1);
                    right = linesRectangle.Right + (bigRectWidth - linesRectangle.Width) * index / (frameCount - 1);
                    bottom = linesRectangle.Bottom + (bigRectHeight - 3 * linesRectangle.Height) * index / (frameCount - 1);
                    break;
                case 8:
                    left = linesRectangle.Left - linesRectangle.Width * index / (frameCount - 1);
                    top = linesRectangle.Top - 2 * linesRectangle.Height * index / (frameCount - 1);
                    right = linesRectangle.Right + linesRectangle.Width * index / (frameCount - 1);
                    bottom = linesRectangle.Bottom + (bigRectHeight - 3 * linesRectangle.Height) * index / (frameCount - 1);
                    break;
                case 9:
                    left = linesRectangle.Left - (bigRectWidth - linesRectangle.Width) * index / (frameCount - 1);
                    top = linesRectangle.Top - 2 * linesRectangle.Height * index / (frameCount - 1);
                    right = linesRectangle.Right;
                    bottom = linesRectangle.Bottom + (bigRectHeight - 3 * linesRectangle.Height) * index / (frameCount - 1);
                    break;
                case 10:
                    left = linesRectangle.Left;
                    top = linesRectangle.Top - 3 * linesRectangle.Height * index / (frameCount - 1);
                    right = linesRectangle.Right + (bigRectWidth - linesRectangle.Width) * index / (frameCount - 1);
                    // Last row: the bottom stays fixed and the top climbs three cell heights,
                    // which assumes the big height is four cells.
                    bottom = linesRectangle.Bottom;
                    break;
                case 11:
                    left = linesRectangle.Left - linesRectangle.Width * index / (frameCount - 1);
                    top = linesRectangle.Top - 3 * linesRectangle.Height * index / (frameCount - 1);
                    right = linesRectangle.Right + linesRectangle.Width * index / (frameCount - 1);
                    bottom = linesRectangle.Bottom;
                    break;
                case 12:
                    left = linesRectangle.Left - (bigRectWidth - linesRectangle.Width) * index / (frameCount - 1);
                    top = linesRectangle.Top - 3 * linesRectangle.Height * index / (frameCount - 1);
                    right = linesRectangle.Right;
                    bottom = linesRectangle.Bottom;
                    break;
            }
            return new Rectangle(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Builds the two images of the focused cell for one zoom frame, both at the cell's content
        /// size. monthItem is the background slice under currentOldRectangle stretched to the cell,
        /// with month foreground drawn over it. yearItem has the background drawn so that, once the
        /// bitmap is stretched into currentNewRectangle, the background lines up, with year
        /// foreground over it. The caller disposes both.
        /// </summary>
        private void GenerateFocusItemForZoomAnimation(Bitmap backgroundImage, Rectangle currentOldRectangle, Rectangle currentNewRectangle, int focusItemIndex, List<Rectangle> lstContentsRectangle, out Bitmap monthItem, out Bitmap yearItem)
        {
            monthItem = new Bitmap(lstContentsRectangle[focusItemIndex].Width, lstContentsRectangle[focusItemIndex].Height);

            System.Drawing.Graphics monthItemGraphics = System.Drawing.Graphics.FromImage(monthItem);
            Bitmap oldLine;
            // Bitmap.Clone throws when the rectangle leaves the image. A rectangle reaching or
            // passing the right or bottom edge falls back to cloning the whole background.
            if (currentOldRectangle.X + currentOldRectangle.Width >= backgroundImage.Width || currentOldRectangle.Y + currentOldRectangle.Height >= backgroundImage.Height)
            {
                oldLine = backgroundImage.Clone(new Rectangle(0, 0, backgroundImage.Width, backgroundImage.Height), PixelFormat.Format32bppArgb);
            }
            else
            {
                oldLine = backgroundImage.Clone(currentOldRectangle, PixelFormat.Format32bppArgb);
            }
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics monthItemGraphicsgdi = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.FromGdiplusGraphics(monthItemGraphics);
            ImageHelper.Draw(monthItemGraphicsgdi, oldLine, new System.Drawing.Rectangle(0, 0, monthItem.Width, monthItem.Height), Color.Gray, ImageSizeMode.Stretch, false, !Enabled);
            // Shifts the origin back by the inner margins and header height so that foreground
            // drawn in view coordinates lands at (0,0); the translation is undone right after.
            monthItemGraphicsgdi.TranslateTransform(-this.Data.YearDatas[focusItemIndex].InnerMargins.Left, -this.Data.YearDatas[focusItemIndex].InnerMargins.Top - GetYearView(this.Data.YearDatas[focusItemIndex]).Header.Size.Height);
            this.DrawContentsForeground(this.Data.MonthDatas, focusItemIndex, monthItemGraphicsgdi);
            monthItemGraphicsgdi.TranslateTransform(this.Data.YearDatas[focusItemIndex].InnerMargins.Left, this.Data.YearDatas[focusItemIndex].InnerMargins.Top + GetYearView(this.Data.YearDatas[focusItemIndex]).Header.Size.Height);

            monthItemGraphicsgdi.Dispose();
            oldLine.Dispose();

            // Scale from the cell to its zoomed bounds. Example: cell (100,50,60,40) and zoomed
            // (40,10,180,160) give factors 3 and 4, so the background is drawn at (20,10) with
            // size 20×10, which lands exactly on the cell once stretched ×3 and ×4.
            float widthFactor = (float)currentNewRectangle.Width / lstContentsRectangle[focusItemIndex].Width;
            float heightFactor = (float)currentNewRectangle.Height / lstContentsRectangle[focusItemIndex].Height;
            float left = (lstContentsRectangle[focusItemIndex].X - currentNewRectangle.X) / widthFactor;
            float top = (lstContentsRectangle[focusItemIndex].Y - currentNewRectangle.Y) / heightFactor;
            float width = lstContentsRectangle[focusItemIndex].Width / widthFactor;
            float height = lstContentsRectangle[focusItemIndex].Height / heightFactor;
            yearItem = new Bitmap(lstContentsRectangle[focusItemIndex].Width, lstContentsRectangle[focusItemIndex].Height);

            System.Drawing.Graphics yearItemGraphics = System.Drawing.Graphics.FromImage(yearItem);
            Bitmap newLine;
            if (lstContentsRectangle[focusItemIndex].X + lstContentsRectangle[focusItemIndex].Width >= backgroundImage.Width || lstContentsRectangle[focusItemIndex].Y + lstContentsRectangle[focusItemIndex].Height >= backgroundImage.Height)
            {
                newLine = backgroundImage.Clone(new Rectangle(0, 0, backgroundImage.Width, backgroundImage.Height), PixelFormat.Format32bppArgb);
            }
            else
            {
                newLine = backgroundImage.Clone(lstContentsRectangle[focusItemIndex], PixelFormat.Format32bppArgb);
            }
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics yearItemGraphicsgdi = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.FromGdiplusGraphics(yearItemGraphics);
            // Adding 0.5 before the int cast rounds the scaled rectangle to the nearest pixel
            // instead of truncating.
            ImageHelper.Draw(yearItemGraphicsgdi, newLine, new System.Drawing.Rectangle((int)(left + 0.5), (int)(top + 0.5), (int)(width + 0.5), (int)(height + 0.5)), Color.Gray, ImageSizeMode.Stretch, false, !Enabled);
            yearItemGraphicsgdi.TranslateTransform(-this.Data.YearDatas[focusItemIndex].InnerMargins.Left, -this.Data.YearDatas[focusItemIndex].InnerMargins.Top - GetYearView(this.Data.YearDatas[focusItemIndex]).Header.Size.Height);
            this.DrawContentsForeground(this.Data.YearDatas, focusItemIndex, yearItemGraphicsgdi);
            yearItemGraphicsgdi.TranslateTransform(this.Data.YearDatas[focusItemIndex].InnerMargins.Left, this.Data.YearDatas[focusItemIndex].InnerMargins.Top + GetYearView(this.Data.YearDatas[focusItemIndex]).Header.Size.Height);

            yearItemGraphicsgdi.Dispose();
            newLine.Dispose();
        }

        /// <summary>
        /// Plays the zoom between month and year views straight onto the host window, clipped to
        /// the inner area. In each frame the focused unit moves between its slot and its cell while
        /// the old and new images cross-fade, the headers cross-fade, and every other unit fades
        /// from old to new content. Both snapshots are disposed at the end. It returns at once when
        /// the container is not a window.
        /// </summary>
        private void DrawZoomAnimation(MonthViewAnimationSnapshot monthSnapshot, YearViewAnimationSnapshot yearSnapshot, RegionSnapshot regions, int focusedItemIndex, bool M2Y)
        {
            IWin32Window iwin = this.Container as IWin32Window;
            if (iwin == null)

                return;

            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(iwin.Handle))
            {
                g.SetClip(regions.InnerRectangle);

                // Content rectangle of the focused unit, taken from the region snapshot captured
                // before the type changed.
                Rectangle currentNewRectangle = regions.LstContentsRectangle[focusedItemIndex];
                ColorMatrix originalColorMatrix = new ColorMatrix();
                ImageAttributes originalImageAttributes = new ImageAttributes();

                ColorMatrix targetColorMatrix = new ColorMatrix();
                ImageAttributes targetImageAttributes = new ImageAttributes();

                // Matrix33 is the alpha multiplier of a GDI+ ColorMatrix; 1 draws fully opaque and
                // 0 fully transparent.
                originalColorMatrix.Matrix33 = 1f;
                targetColorMatrix.Matrix33 = 0f;

                int frameCount = this.GetFrameCount();
                // The focused month's cell inside the year grid.
                Rectangle currentOldRectangle = this.Data.YearDatas.GetItemRectangle(this.Data.FocusDate);
                Rectangle innerRectangle = Rectangle.Empty;
                // The inner rectangle uses the styles of the mode being entered, which
                // Data.CalendarType already reports.
                if (M2Y)
                {
                    innerRectangle = this.GetInnerRectangle(CalendarType.YearMonth);
                }
                else
                {
                    innerRectangle = this.GetInnerRectangle(CalendarType.MonthDay);
                }
                Bitmap backgroundImage = this.GetBackgroundImage(innerRectangle);
                Bitmap animationOldContents = null;
                Bitmap animationNewContents = null;
                if (M2Y)
                {
                    // The snapshot of the mode being left is always passed first, so the out
                    // bitmap holds old content and the returned one holds new content in both
                    // directions.
                    animationNewContents = this.DrawContentsWithBackgroundByZoom(monthSnapshot, yearSnapshot, regions, out animationOldContents);
                }
                else
                {
                    animationNewContents = this.DrawContentsWithBackgroundByZoom(yearSnapshot, monthSnapshot, regions, out animationOldContents);
                }

                for (int frameIndex = 0; frameIndex < frameCount; frameIndex++)
                {
                    int currentOldLeft;
                    int currentOldTop;
                    int currentOldRight;
                    int currentOldBottom;
                    if (M2Y)
                    {
                        // Linear interpolation between the two rectangles. M2Y runs from the slot
                        // toward the cell and the other direction runs from the cell toward the
                        // slot. Integer maths: moving Left from 10 to 100 over 12 frames gives 10
                        // + 90 × 6 / 11 = 59 at frame 6.
                        currentOldLeft = currentNewRectangle.Left - (currentNewRectangle.Left - currentOldRectangle.Left) * frameIndex / (frameCount - 1);
                        currentOldTop = currentNewRectangle.Top - (currentNewRectangle.Top - currentOldRectangle.Top) * frameIndex / (frameCount - 1);
                        currentOldRight = currentNewRectangle.Right - (currentNewRectangle.Right - currentOldRectangle.Right) * frameIndex / (frameCount - 1);
                        currentOldBottom = currentNewRectangle.Bottom - (currentNewRectangle.Bottom - currentOldRectangle.Bottom) * frameIndex / (frameCount - 1);
                    }
                    else
                    {
                        currentOldLeft = currentOldRectangle.Left + (currentNewRectangle.Left - currentOldRectangle.Left) * frameIndex / (frameCount - 1);
                        currentOldTop = currentOldRectangle.Top + (currentNewRectangle.Top - currentOldRectangle.Top) * frameIndex / (frameCount - 1);
                        currentOldRight = currentOldRectangle.Right + (currentNewRectangle.Right - currentOldRectangle.Right) * frameIndex / (frameCount - 1);
                        currentOldBottom = currentOldRectangle.Bottom + (currentNewRectangle.Bottom - currentOldRectangle.Bottom) * frameIndex / (frameCount - 1);
                    }
                    Rectangle currentRectangle = new Rectangle(currentOldLeft, currentOldTop, currentOldRight - currentOldLeft, currentOldBottom - currentOldTop);

                    // Each frame of the focused area is composed off screen and rendered in one
                    // step, which avoids flicker; the buffer is disposed every frame.
                    BufferedGraphics bg = BufferedGraphicsManager.Current.Allocate(g, currentNewRectangle);

                    // The old image fades out with alpha (n − 1 − i) / (n − 1) while the new one
                    // fades in with i / (n − 1). With 12 frames, frame 3 gives 8/11 and 3/11.
                    originalColorMatrix.Matrix33 = (float)(frameCount - 1 - frameIndex) / (float)(frameCount - 1);
                    originalImageAttributes.SetColorMatrix(originalColorMatrix);

                    // Size the whole grid reaches when one cell is scaled up to the slot: slot² /
                    // cell. Example: slot width 180 and cell width 60 give 540, which is three
                    // slots, matching three columns.
                    int newWidth = currentNewRectangle.Width * currentNewRectangle.Width / currentOldRectangle.Width;
                    int newHeight = currentNewRectangle.Height * currentNewRectangle.Height / currentOldRectangle.Height;
                    Rectangle zoomBounds;
                    if (M2Y)
                    {
                        zoomBounds = this.GetAnimationZoomedBounds(currentNewRectangle, newWidth, frameIndex, frameCount, newHeight, false);
                    }
                    else
                    {
                        zoomBounds = this.GetAnimationZoomedBounds(currentNewRectangle, newWidth, frameIndex, frameCount, newHeight, true);
                    }

                    targetColorMatrix.Matrix33 = (float)frameIndex / (float)(frameCount - 1);
                    targetImageAttributes.SetColorMatrix(targetColorMatrix);

                    Bitmap oldEntry = null, newEntry = null;
                    if (backgroundImage != null)
                    {
                        // The background slice is drawn first so that the semi-transparent images
                        // blend over it rather than over the previous frame.
                        bg.Graphics.DrawImage(backgroundImage, currentNewRectangle, currentNewRectangle, System.Drawing.GraphicsUnit.Pixel);
                        this.GenerateFocusItemForZoomAnimation(backgroundImage, currentRectangle, zoomBounds, focusedItemIndex, regions.LstContentsRectangle, out oldEntry, out newEntry);
                        // Month-to-year: month content (oldEntry) fades out at the moving
                        // rectangle while year content (newEntry) fades in at the zoomed bounds.
                        // The other branch reverses the alphas, so year content fades out and
                        // month content fades in.
                        if (M2Y)
                        {
                            bg.Graphics.DrawImage(oldEntry
                                , currentRectangle
                                , 0
                                , 0
                                , oldEntry.Width
                                , oldEntry.Height
                                , System.Drawing.GraphicsUnit.Pixel
                                , originalImageAttributes);
                            bg.Graphics.DrawImage(newEntry
                                , zoomBounds
                                , 0
                                , 0
                                , newEntry.Width
                                , newEntry.Height
                                , System.Drawing.GraphicsUnit.Pixel
                                , targetImageAttributes);
                        }
                        else
                        {
                            bg.Graphics.DrawImage(newEntry
                                , zoomBounds
                                , 0
                                , 0
                                , newEntry.Width
                                , newEntry.Height
                                , System.Drawing.GraphicsUnit.Pixel
                                , originalImageAttributes);
                            bg.Graphics.DrawImage(oldEntry
                                , currentRectangle
                                , 0
                                , 0
                                , oldEntry.Width
                                , oldEntry.Height
                                , System.Drawing.GraphicsUnit.Pixel
                                , targetImageAttributes);
                        }
                    }

                    bg.Render();
                    bg.Dispose();
                    if (oldEntry != null)
                    {
                        oldEntry.Dispose();
                    }
                    if (newEntry != null)
                    {
                        newEntry.Dispose();
                    }

                    // The header cross-fade uses its own matrices. The loop count comes from the
                    // month snapshot's header list, and the year snapshot's list is read at the
                    // same positions.
                    ColorMatrix headerOriginalColorMatrix = new ColorMatrix();
                    ImageAttributes headerOriginalImageAttributes = new ImageAttributes();

                    ColorMatrix headerTargetColorMatrix = new ColorMatrix();
                    ImageAttributes headerTargetImageAttributes = new ImageAttributes();
                    for (int i = 0; i < monthSnapshot.LstHeaderBmp.Count; i++)
                    {
                        BufferedGraphics headerbg = BufferedGraphicsManager.Current.Allocate(g, regions.LstHeaderRectangle[i]);
                        // Each header is cleared to the control colour first so the two
                        // semi-transparent images do not accumulate across frames.
                        headerbg.Graphics.FillRectangle(System.Drawing.SystemBrushes.Control, regions.LstHeaderRectangle[i]);

                        headerOriginalColorMatrix.Matrix33 = (float)(frameCount - 1 - frameIndex) / (float)(frameCount - 1);
                        headerOriginalImageAttributes.SetColorMatrix(headerOriginalColorMatrix);

                        headerTargetColorMatrix.Matrix33 = (float)frameIndex / (float)(frameCount - 1);
                        headerTargetImageAttributes.SetColorMatrix(headerTargetColorMatrix);

                        if (M2Y)
                        {
                            headerbg.Graphics.DrawImage(monthSnapshot.LstHeaderBmp[i]
                                , regions.LstHeaderRectangle[i]
                                , 0
                                , 0
                                , regions.LstHeaderRectangle[i].Width
                                , regions.LstHeaderRectangle[i].Height
                                , System.Drawing.GraphicsUnit.Pixel
                                , headerOriginalImageAttributes);
                            headerbg.Graphics.DrawImage(yearSnapshot.LstHeaderBmp[i]
                                , regions.LstHeaderRectangle[i]
                                , 0
                                , 0
                                , regions.LstHeaderRectangle[i].Width
                                , regions.LstHeaderRectangle[i].Height
                                , System.Drawing.GraphicsUnit.Pixel
                                , headerTargetImageAttributes);
                        }
                        else
                        {
                            headerbg.Graphics.DrawImage(yearSnapshot.LstHeaderBmp[i]
                                , regions.LstHeaderRectangle[i]
                                , 0
                                , 0
                                , regions.LstHeaderRectangle[i].Width
                                , regions.LstHeaderRectangle[i].Height
                                , System.Drawing.GraphicsUnit.Pixel
                                , headerOriginalImageAttributes);
                            headerbg.Graphics.DrawImage(monthSnapshot.LstHeaderBmp[i]
                                , regions.LstHeaderRectangle[i]
                                , 0
                                , 0
                                , regions.LstHeaderRectangle[i].Width
                                , regions.LstHeaderRectangle[i].Height
                                , System.Drawing.GraphicsUnit.Pixel
                                , headerTargetImageAttributes);
                        }

                        headerbg.Render();
                        headerbg.Dispose();
                    }
                    // Every unit except the focused one cross-fades in place from the old content
                    // bitmap to the new one over a fresh background slice.
                    for (int i = 0; i < regions.LstContentsRectangle.Count; i++)
                    {
                        if (i != focusedItemIndex)
                        {
                            BufferedGraphics contentbg = BufferedGraphicsManager.Current.Allocate(g, regions.LstContentsRectangle[i]);

                            originalColorMatrix.Matrix33 = (float)(frameCount - 1 - frameIndex) / (float)(frameCount - 1);
                            originalImageAttributes.SetColorMatrix(originalColorMatrix);

                            contentbg.Graphics.DrawImage(backgroundImage, regions.LstContentsRectangle[i], regions.LstContentsRectangle[i], System.Drawing.GraphicsUnit.Pixel);
                            contentbg.Graphics.DrawImage(animationOldContents
                                , regions.LstContentsRectangle[i]
                                , regions.LstContentsRectangle[i].X
                                , regions.LstContentsRectangle[i].Y
                                , regions.LstContentsRectangle[i].Width
                                , regions.LstContentsRectangle[i].Height
                                , System.Drawing.GraphicsUnit.Pixel
                                , originalImageAttributes);

                            targetColorMatrix.Matrix33 = (float)frameIndex / (float)(frameCount - 1);
                            targetImageAttributes.SetColorMatrix(targetColorMatrix);

                            contentbg.Graphics.DrawImage(animationNewContents
                                , regions.LstContentsRectangle[i]
                                , regions.LstContentsRectangle[i].X
                                , regions.LstContentsRectangle[i].Y
                                , regions.LstContentsRectangle[i].Width
                                , regions.LstContentsRectangle[i].Height
                                , System.Drawing.GraphicsUnit.Pixel
                                , targetImageAttributes);

                            contentbg.Render();
                            contentbg.Dispose();
                        }
                    }
                }

                // The bitmaps built for the animation are released after the last frame, and the
                // snapshots with their header images right after.
                backgroundImage.Dispose();
                animationOldContents.Dispose();
                animationNewContents.Dispose();
            }
            monthSnapshot.Dispose();
            yearSnapshot.Dispose();
        }

        /// <summary>
        /// Switches between month and year views, animating when supported. It returns false and
        /// does nothing when the mode is already the requested one. The old snapshot and regions
        /// must be taken before CalendarType is assigned and the new snapshot after;
        /// GetFocusedItemIndex is read after the switch, so it indexes the mode being entered.
        /// </summary>
        public bool Zoom(CalendarType calendarType)
        {
            if (this.Data.CalendarType == calendarType)
            {
                return false;
            }
            ViewAnimationSnapshot originalDatas = null;
            RegionSnapshot regions = null;
            if (SupportsScrollAnimation())
            {
                originalDatas = this.SaveSnapShot();

                regions = this.GetCurrentRegionSnapshot(this.Data.CalendarType);
            }

            this.Data.CalendarType = calendarType;

            if (SupportsScrollAnimation())
            {
                ViewAnimationSnapshot newDatas = this.SaveSnapShot();

                if (this.Data.CalendarType == CalendarType.MonthDay)
                {
                    // The month snapshot is always passed first, while the last argument tells the
                    // direction: false when zooming in to months and true when zooming out to
                    // years.
                    this.DrawZoomAnimation(newDatas as MonthViewAnimationSnapshot, originalDatas as YearViewAnimationSnapshot, regions, GetFocusedItemIndex(), false);
                }
                else
                {
                    this.DrawZoomAnimation(originalDatas as MonthViewAnimationSnapshot, newDatas as YearViewAnimationSnapshot, regions, GetFocusedItemIndex(), true);
                }
            }
            return true;
        }

        private bool SupportsScrollAnimation()
        {
            // Animation draws through the host's window handle, so it needs a WinForms Control
            // host as well as EnableScrollAnimation.
            return this.Data.EnableScrollAnimation && (this.Container is Control);
        }

        /// <summary>
        /// Index of the unit showing the focus date: month units match on month number only, year
        /// units on Value.Year. The first match wins, and 0 is returned when none matches.
        /// </summary>
        private int GetFocusedItemIndex()
        {
            int index = 0;
            int monthCount = this.Data.MonthDatas.Count;
            int yearCount = this.Data.YearDatas.Count;
            if ((this.Data.CalendarType == CalendarType.MonthDay))
            {
                for (int i = 0; i < monthCount; i++)
                {
                    if (this.Data.MonthDatas[i].Month == this.Data.FocusDate.Month)
                    {
                        index = i;
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < yearCount; i++)
                {
                    if (this.Data.YearDatas[i].Value.Year == this.Data.FocusDate.Year)
                    {
                        index = i;
                        break;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Records what each unit currently shows, plus header bitmaps, so the state can be put
        /// back into the collections while frames are drawn. MonthDay stores year/month lists and
        /// YearMonth stores the year-zero flags and values.
        /// </summary>
        private ViewAnimationSnapshot SaveSnapShot()
        {
            ViewAnimationSnapshot datas = null;
            if (this.Data.CalendarType == CalendarType.MonthDay)
            {
                List<int> years = new List<int>();
                List<int> months = new List<int>();
                for (int i = 0; i < this.Data.MonthDatas.Count; i++)
                {
                    years.Add(this.Data.MonthDatas[i].Year);
                    months.Add(this.Data.MonthDatas[i].Month);
                }
                datas = new MonthViewAnimationSnapshot(this.GetHeaderSnapshotImages(), years, months);
            }
            else
            {
                List<bool> isinYearZero = new List<bool>(this.Data.YearDatas.Count);
                List<DateTime> values = new List<DateTime>(this.Data.YearDatas.Count);
                for (int i = 0; i < this.Data.YearDatas.Count; i++)
                {
                    isinYearZero.Add(this.Data.YearDatas[i].IsInYearZero);
                    values.Add(this.Data.YearDatas[i].Value);
                }
                datas = new YearViewAnimationSnapshot(this.DrawYearMonthHeader2Bitmap(this.Data.YearDatas), isinYearZero, values);
            }
            return datas;
        }

        
        /// <summary>
        /// Rebuilds the month views for newly attached data. Removal runs from the end because each
        /// removal shifts later indices. The scroll bar is configured from the month collection,
        /// and PerformLayout places everything. Only MonthView children are removed here.
        /// </summary>
        protected void OnDataAttach()
        {
            this.SuspendLayout();

            for (int i = this.Children.Count - 1; i >= 0; i--)
            {
                if (this.Children[i] is MonthView)
                    this.RemoveMonthView(((MonthView)this.Children[i]).Data);
            }

            for (int i = 0; i < this.Data.MonthDatas.Count; i++)
                this.AddMonthView(this.Data.MonthDatas[i]);
            this.ScrollBar.FlatStyle = this.Data.FlatStyle;
            this.ResumeLayout();
            // Only the Buttons and ScrollBar navigators use a scroll bar, so only they need its
            // range.
            if ((this.Data.ShowNavigator == CalendarNavigators.Buttons) || (this.Data.ShowNavigator == CalendarNavigators.ScrollBar))
            {
                int min, max, currentValue, smallChange, largeChange;
                this.Data.MonthDatas.GenerateInformationForScrollBar(out min, out max, out currentValue, out smallChange, out largeChange);
                this.SetScrollBar(min, max, smallChange, largeChange, currentValue);
            }
            this.PerformLayout();
        }

        /// <summary>
        /// Decides which keys the calendar handles itself. Escape is kept only when the form has no
        /// CancelButton and Enter only when it has no AcceptButton, leaving those keys to the
        /// form's buttons. Tab is never kept, and every other key is. Without a host Control or
        /// form, Escape and Enter fall through and count as input.
        /// </summary>
        public bool IsInputKey(Keys keyData)
        {
            if ((keyData & Keys.KeyCode) == Keys.Escape && this.Container != null && this.Container is Control)
            {
                Control con = ((Control)this.Container) as Control;
                if (con != null)
                {
                    Form form = con.FindForm();
                    if (form != null)
                    {
                        return form.CancelButton == null;
                    }
                }
            }
            if ((keyData & Keys.KeyCode) == Keys.Enter && this.Container != null && this.Container is Control)
            {
                Control con = ((Control)this.Container) as Control;
                if (con != null)
                {
                    Form form = con.FindForm();
                    if (form != null)
                    {
                        return form.AcceptButton == null;
                    }
                }
            }
            if ((keyData & Keys.KeyCode) == Keys.Tab)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Character version of IsInputKey: Escape (code 27) and carriage return or line feed yield
        /// to the form's Cancel and Accept buttons, Tab is refused, and everything else is input.
        /// </summary>
        public bool IsInputChar(char charCode)
        {
            if (charCode == (char)Keys.Escape && this.Container != null && this.Container is Control)
            {
                Control con = ((Control)this.Container) as Control;
                if (con != null)
                {
                    Form form = con.FindForm();
                    if (form != null)
                    {
                        return form.CancelButton == null;
                    }
                }
            }
            if (charCode == '\r' || charCode == '\n')
            {
                if (this.Container != null && this.Container is Control)
                {
                    Control con = ((Control)this.Container) as Control;
                    if (con != null)
                    {
                        Form form = con.FindForm();
                        if (form != null)
                        {
                            return form.AcceptButton == null;
                        }
                    }
                }
            }
            if (charCode == (char)Keys.Tab)
            {
                return false;
            }
            return true;
        }

        public bool InternalIsInNonClient(Point point)
        {
            return this.IsInNonClient(point);
        }

        /// <summary>
        /// A point counts as non-client when it lies outside the client area, in the border, over
        /// the scroll bar, or over an Outlook navigate or zoom button. The border width here comes
        /// from the month collection style whatever the mode, and ignores bevel and theme.
        /// </summary>
        protected override bool IsInNonClient(Point point)
        {
            BorderStyle borderStyle = this.Data.UseControlStyle
                ? this.Data.MonthDatas.GetControlStyle().BorderStyle
                : this.Data.BorderStyle;
            int borderWidth = (borderStyle == (BorderStyle.Fixed3D) ? 2 : ((borderStyle == (BorderStyle.FixedSingle)) ? 1 : 0));
            Rectangle cr = this.ClientRectangle;
            Rectangle innerRectangle = Rectangle.Inflate(cr, -borderWidth, -borderWidth);

            if (!cr.Contains(point))
                return true;
            if (!innerRectangle.Contains(point))
                return true;

            if (this.Data.ShowNavigator == CalendarNavigators.Buttons || this.Data.ShowNavigator == CalendarNavigators.ScrollBar)
            {
                // The point goes through screen coordinates to express it in the scroll bar's own
                // space.
                Point scrollpoint = CalendarCoordinateConvert.PointViewToScreen(this, point);
                scrollpoint = CalendarCoordinateConvert.PointScreenToView(_scrollBar, scrollpoint);
                Rectangle scrollRectangle = _scrollBar.ClientRectangle;
                if (scrollRectangle.Contains(scrollpoint))
                {
                    return true;
                }
            }

            if (this.Data.ShowNavigator == CalendarNavigators.Outlook)
            {
                Rectangle ro;
                Rectangle lo;
                Rectangle rb;
                Rectangle lb;
                Point navigatorpoint;
                if (this.Data.CalendarType == CalendarType.MonthDay)
                {
                    for (int i = 0; i < this.Data.MonthDatas.Count; i++)
                    {
                        MonthView gv = this.GetMonthView(this.Data.MonthDatas[i]);
                        if (gv != null)
                        {
                            navigatorpoint = CalendarCoordinateConvert.PointViewToScreen(this, point);
                            navigatorpoint = CalendarCoordinateConvert.PointScreenToView(gv, navigatorpoint);
                            // Indexes 1, 2, 4 and 5 of RectanglesInView are treated as navigation
                            // areas; the same indexes are passed with the header rectangle to
                            // DrawTitle when header snapshots are made.
                            Rectangle[] rects = gv.Data.RectanglesInView(gv.ClientRectangle, RectangleFlags.All);
                            lo = rects[1];
                            ro = rects[2];
                            lb = rects[4];
                            rb = rects[5];
                            if (lo.Contains(navigatorpoint) || ro.Contains(navigatorpoint) || lb.Contains(navigatorpoint) || rb.Contains(navigatorpoint))
                            {
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < this.Data.YearDatas.Count; i++)
                    {
                        YearView yv = this.GetYearView(this.Data.YearDatas[i]);
                        if (yv != null)
                        {
                            navigatorpoint = CalendarCoordinateConvert.PointViewToScreen(this, point);
                            navigatorpoint = CalendarCoordinateConvert.PointScreenToView(yv, navigatorpoint);
                            CalendarUnitView.UnitHeader temp = yv.Header;

                            // Only visible header buttons count; CalculateCalendarLayout shows
                            // them only on the first and on the last-in-first-row year unit.
                            if ((temp.LeftArrowButton.Visible && temp.LeftArrowButton.ClientRectangle.Contains(navigatorpoint))
                                || (temp.RightArrowButton.Visible && temp.RightArrowButton.ClientRectangle.Contains(navigatorpoint))
                                || (temp.ZoomInButton.Visible && temp.ZoomInButton.ClientRectangle.Contains(navigatorpoint))
                                || (temp.ZoomOutButton.Visible && temp.ZoomOutButton.ClientRectangle.Contains(navigatorpoint)))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Lays out the whole calendar. It removes border and bevel, lets SetScrollBarLayout take
        /// the navigator strip, applies CalendarMargins, reserves the today legend at the bottom,
        /// and splits the rest into a CalendarDimensions grid of equal cells separated by
        /// InnerSpace. A width or height of 0 or less makes the area empty.
        /// </summary>
        protected virtual void CalculateCalendarLayout()
        {
            Style style = this.Data.MonthDatas.GetControlStyle();
            BorderStyle borderStyle = this.Data.UseControlStyle ? style.BorderStyle : this.Data.BorderStyle;
            int borderWidth = borderStyle == (BorderStyle.Fixed3D) ? 2 : ((borderStyle == (BorderStyle.FixedSingle)) ? 1 : 0);
            if (borderStyle == (BorderStyle.Fixed3D) && this.Data.RenderWithXPThemeStyle(this.IsThemeActived))
            {
                borderWidth = 1;
            }
            Bevel bevel = style.Bevel;
            int bevelWidth = ((int)bevel.Width);
            // The bevel counts only with control styles, and a negative width counts as positive.
            bevelWidth = !this.Data.UseControlStyle ? 0 : (bevelWidth < 0 ? -bevelWidth : bevelWidth);
            Rectangle innerRectangle = Rectangle.Inflate(this.ClientRectangle, -borderWidth - bevelWidth, -borderWidth - bevelWidth);
            if (innerRectangle.Width <= 0 || innerRectangle.Height <= 0)
                innerRectangle = Rectangle.Empty;
            innerRectangle = this.SetScrollBarLayout(innerRectangle);
            Rectangle itemControlRectangle;
            if (innerRectangle.IsEmpty)
                itemControlRectangle = Rectangle.Empty;
            else
            {
                itemControlRectangle = new Rectangle(innerRectangle.X + this.Data.CalendarMargins.Left, innerRectangle.Y + this.Data.CalendarMargins.Top, innerRectangle.Width - this.Data.CalendarMargins.Left - this.Data.CalendarMargins.Right, innerRectangle.Height - this.Data.CalendarMargins.Top - this.Data.CalendarMargins.Bottom);
            }

            int displayTodayHeight;
            if (this.Data.ShowToday)
            {
                displayTodayHeight = this.Data.TodayLegend.PreferredHeight;
                if (itemControlRectangle.Height < displayTodayHeight)
                {
                    displayTodayHeight = itemControlRectangle.Height;
                }

                // The legend's preferred height is capped to the available height, mapped through
                // CalculateDisplayLength, and the legend is placed full-width along the bottom;
                // the unit area shrinks by the same amount.
                displayTodayHeight = this.CalculateDisplayLength(displayTodayHeight);
                this.Data.TodayLegend.DisplayRectangle = new Rectangle(itemControlRectangle.X, itemControlRectangle.Bottom - displayTodayHeight, itemControlRectangle.Width, displayTodayHeight);

                itemControlRectangle.Height -= displayTodayHeight;
            }
                int totalContentHeight = itemControlRectangle.Height;
                // Height taken by the gaps: one InnerSpace between each pair of rows.
                int totalGridLineHeight = (this.Data.CalendarDimensions.Height - 1) * this.Data.InnerSpace.Height;

                int row = totalContentHeight - totalGridLineHeight;
                // Cell height by integer division. Example: 250 high, 2 rows, gap 8 gives (250 −
                // 8) / 2 = 121. A negative result is clamped to 0.
                row = row / this.Data.CalendarDimensions.Height;
                if (row < 0)
                {
                    row = 0;
                }

                int totalContentWidth = itemControlRectangle.Width;
                int totalGridLineWidth = (this.Data.CalendarDimensions.Width - 1) * this.Data.InnerSpace.Width;
                int column = totalContentWidth - totalGridLineWidth;
                column = column / this.Data.CalendarDimensions.Width;
                if (column < 0)
                {
                    column = 0;
                }
                // Pixels left after the cells and gaps; half of them offsets the grid. Example:
                // width 311, 2 columns, gap 10 gives column 150 with 1 pixel left over, and a
                // margin of 1 / 2 = 0.
                int width = totalContentWidth - (this.Data.CalendarDimensions.Width * column) - totalGridLineWidth;
                if (width < 0)
                {
                    width = 0;
                }
                int height = totalContentHeight - (this.Data.CalendarDimensions.Height * row) - totalGridLineHeight;
                if (height < 0)
                {
                    height = 0;
                }
                int heightMargin = height / 2;
                int widthMargin = width / 2;

                MonthView view = null;
            for (int row_index = 0; row_index < this.Data.CalendarDimensions.Height; row_index++)
            {
                for (int col_index = 0; col_index < this.Data.CalendarDimensions.Width; col_index++)
                {
                    if (this.Data.CalendarType == CalendarType.MonthDay)
                    {
                        view = GetMonthView(this.Data.MonthDatas[row_index * this.Data.CalendarDimensions.Width + col_index]);
                        if (view != null)
                        {
                            view.Location = new System.Drawing.Point(itemControlRectangle.X + widthMargin, (itemControlRectangle.Y + heightMargin));
                            // A new size is assigned only when it differs; otherwise the month
                            // view's own layout is run directly.
                            if (view.Size != new Size(column, row))
                            {
                                view.Size = new Size(column, row);
                            }
                            else
                            {
                                view.CalculateMonthLayOut();
                            }
                        }
                    }
                    else
                    {
                        YearView year_view = GetYearView(this.Data.YearDatas[row_index * this.Data.CalendarDimensions.Width + col_index]);
                        if (year_view != null)
                        {
                            // Linear index in row-major order: row × columns + column.
                            int index = row_index * this.Data.CalendarDimensions.Width + col_index;
                            year_view.Header.LeftArrowButton.Visible = false;
                            year_view.Header.ZoomOutButton.Visible = false;
                            year_view.Header.RightArrowButton.Visible = false;
                            year_view.Header.ZoomInButton.Visible = false;

                            // Outlook navigation puts the left arrow and zoom-out on the top-left
                            // unit and the right arrow and zoom-in on the last unit of the first
                            // row. Example: in a 3×2 grid these are units 0 and 2. Zoom buttons
                            // also need ShowZoomButton.
                            if (index == 0)
                            {
                                year_view.Header.LeftArrowButton.Visible = this.Data.ShowNavigator == CalendarNavigators.Outlook;
                                year_view.Header.ZoomOutButton.Visible = this.Data.ShowNavigator == CalendarNavigators.Outlook && this.Data.ShowZoomButton;
                            }
                            if (index == this.Data.CalendarDimensions.Width - 1)
                            {
                                year_view.Header.RightArrowButton.Visible = this.Data.ShowNavigator == CalendarNavigators.Outlook;
                                year_view.Header.ZoomInButton.Visible = this.Data.ShowNavigator == CalendarNavigators.Outlook && this.Data.ShowZoomButton;
                            }

                            year_view.Location = new Point(itemControlRectangle.X + widthMargin, itemControlRectangle.Y + heightMargin);
                            if (year_view.Size != new Size(column, row))
                            {
                                year_view.Size = new Size(column, row);
                            }
                            else
                            {
                                year_view.PerformLayout();
                            }
                        }
                    }
                    // Advances to the next column by one cell plus one gap.
                    widthMargin += column + this.Data.InnerSpace.Width;
                }
                widthMargin = 0;
                heightMargin += row + this.Data.InnerSpace.Height;
            }
        }

        // Lays out the scroll bar and returns the rectangle left for the calendar.
        protected virtual Rectangle SetScrollBarLayout(Rectangle rectangle)
        {
            // Lays out the navigator bar and returns what is left for the calendar. None and
            // Outlook have no bar, so it is removed from Children. Otherwise it is added once,
            // styled as Buttons or ScrollBar, and docked along NavigatorOrientation with a
            // thickness taken from system metrics through CalculateDisplayLength.
            // ScrollBarLayoutComplete is raised on every call.
            if (this.Data.ShowNavigator == CalendarNavigators.None
                || this.Data.ShowNavigator == CalendarNavigators.Outlook)
            {
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is CalendarScrollBarView)
                    {
                        this.Children.Remove(this.Children[i]);
                    }
                }
            }
            else
            {
                int i = 0;
                for (; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is CalendarScrollBarView) break;
                }
                // Reaching the end of the loop means the bar is not yet a child; it is added and
                // takes this view's cursor.
                if (i == this.Children.Count)
                {
                    this.Children.Add(_scrollBar);
                    this._scrollBar.Cursor = this.Cursor;
                }

                this.ScrollBar.Style = this.Data.ShowNavigator == CalendarNavigators.Buttons ? ScrollBarStyle.Button : ScrollBarStyle.ScrollBar;
                // With no room, the bar is collapsed to zero size and hidden, and the empty
                // rectangle is returned.
                if (rectangle.IsEmpty)
                {
                    this._scrollBar.Location = new Point(0, 0);
                    this._scrollBar.Size = new Size(0, 0);
                    this._scrollBar.Visible = false;
                }
                else
                {
                    Point location = Point.Empty;
                    Size size = Size.Empty;
                    switch (this.Data.NavigatorOrientation)
                    {
                        case NavigatorOrientation.Top:
                            {
                                this._scrollBar.Type = ScrollBarType.Horizontal;
                                location = new Point(rectangle.X, rectangle.Y);
                                size = new Size(rectangle.Width, this.DisplayHorizontalScrollBarHeight);
                                rectangle = new Rectangle(rectangle.X, rectangle.Y + this.DisplayHorizontalScrollBarHeight, rectangle.Width, rectangle.Height - this.DisplayHorizontalScrollBarHeight);
                            }
                            break;
                        case NavigatorOrientation.Bottom:
                            {
                                this._scrollBar.Type = ScrollBarType.Horizontal;
                                location = new Point(rectangle.X, rectangle.Y + rectangle.Height - this.DisplayHorizontalScrollBarHeight);
                                size = new Size(rectangle.Width, this.DisplayHorizontalScrollBarHeight);
                                rectangle = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height - this.DisplayHorizontalScrollBarHeight);
                            }
                            break;
                        case NavigatorOrientation.Left:
                            {
                                this._scrollBar.Type = ScrollBarType.Vertical;
                                location = new Point(rectangle.X, rectangle.Y);
                                size = new Size(this.DisplayVerticalScrollBarWidth, rectangle.Height);
                                rectangle = new Rectangle(rectangle.X + this.DisplayVerticalScrollBarWidth, rectangle.Y, rectangle.Width - this.DisplayVerticalScrollBarWidth, rectangle.Height);
                            }
                            break;
                        // Right, and any other value, docks the bar on the right. Example:
                        // (2,2,200,150) with a 17-wide bar puts the bar at (185,2,17,150) and
                        // leaves (2,2,183,150).
                        default: // Right
                            {
                                this._scrollBar.Type = ScrollBarType.Vertical;
                                location = new Point(rectangle.X + rectangle.Width - this.DisplayVerticalScrollBarWidth, rectangle.Y);
                                size = new Size(this.DisplayVerticalScrollBarWidth, rectangle.Height);
                                rectangle = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width - this.DisplayVerticalScrollBarWidth, rectangle.Height);
                            }
                            break;
                    }
                    this._scrollBar.Location = location;
                    this._scrollBar.Size = size;
                    this._scrollBar.Visible = true;
                    // When the bar leaves no positive width or height, the empty rectangle tells
                    // the caller there is no room for units.
                    if (rectangle.Width <= 0 || rectangle.Height <= 0)
                        rectangle = Rectangle.Empty;
                }
            }
            this.OnScrollBarLayoutComplete(this, EventArgs.Empty);
            return rectangle;
        }

        protected override void OnLayout(EventArgs e)
        {
            base.OnLayout(e);
            // A zero-sized view has nothing to lay out, so the grid is not computed.
            if (this.Width <= 0 || this.Height <= 0)
            {
                return;
            }

            if (this.AutoSize)
            {
                // With AutoSize, a WinForms host is resized to the preferred size. Otherwise the
                // view resizes itself when it has no container or is not top level.
                if (this.Container != null && this.Container is Control)
                {
                    Control con = (Control)this.Container;
                    con.Size = this.Data.PreferredSize;
                }
                else
                    if (this.Container == null || !this.IsTopLevel)
                {
                    this.Size = this.Data.PreferredSize;
                }
                else
                    if (this.Container is Control)
                {
                    (this.Container as Control).Size = this.Data.PreferredSize;
                }
            }
            // The grid is recomputed after any auto-sizing, and then the client area is repainted.
            this.CalculateCalendarLayout();
            this.Refresh(this.ClientRectangle, false);
        }

        protected override void OnPaintChildElements(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintContext context, Rectangle clipRectangle)
        {
            // With Redraw off, children are not painted either, so the whole calendar freezes.
            if (!this.Redraw)
                return;
            else
                base.OnPaintChildElements(context, clipRectangle);
        }

        protected override void OnPaintControl(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
        {
            if (!this.Redraw)
                return;
            base.OnPaintControl(e);
            // After the base paint, the data draws itself over the whole client area.
            this.Data.Draw(e.Context.GdiGraphics, this.ClientRectangle);

            FrameElementContainer container = this.Container as FrameElementContainer;
            // When hosted in a frame container with the bar visible, the parent chain is walked up
            // to the DateView. If the size grip sits on the navigator's edge, the grip area,
            // scaled by CalculateDisplayLength, is filled with the system control colour.
            if (container != null && _scrollBar != null && _scrollBar.Visible && Children.Contains(_scrollBar) && this.Parent != null)
            {
                IElement parent = this.Parent;
                while (!(parent is DateView))
                {
                    parent = parent.Parent;
                }

                DateView spreadView = parent as DateView;
                if (spreadView != null && IsSameSide(spreadView.DateHolder.SizeGripMode, this.Data.NavigatorOrientation))
                {
                    Rectangle sizeGripperBounds = GetDisplaySizeGripperBounds(container.GetSizeGripBounds(), container.SizeGripMode);
                    var sizeGripBrush = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SolidBrush(SystemColors.Control);
                    e.Context.GdiGraphics.FillRectangle(sizeGripBrush, sizeGripperBounds);
                    sizeGripBrush.Dispose();
                }
            }
        }

        /// <summary>
        /// 滚动条与SizeGrip是否同向
        /// </summary>
        private bool IsSameSide(GrapeCity.Framework.Spread.InputMan.CellType.Forms.SizeGripMode sizeGripMode, NavigatorOrientation navigatorOrientation)
        {
            switch (navigatorOrientation)
            {
                case NavigatorOrientation.Top:
                    {
                        if (sizeGripMode == SizeGripMode.TopRightConer || sizeGripMode == SizeGripMode.TopLeftCorner)
                            return true;
                        else
                            return false;
                    }
                case NavigatorOrientation.Bottom:
                    {
                        if (sizeGripMode == SizeGripMode.BottomRightConer || sizeGripMode == SizeGripMode.BottomLeftConer)
                            return true;
                        else
                            return false;
                    }
                case NavigatorOrientation.Left:
                    {
                        if (sizeGripMode == SizeGripMode.TopLeftCorner || sizeGripMode == SizeGripMode.BottomLeftConer)
                            return true;
                        else
                            return false;
                    }
                case NavigatorOrientation.Right:
                    {
                        if (sizeGripMode == SizeGripMode.TopRightConer || sizeGripMode == SizeGripMode.BottomRightConer)
                            return true;
                        else
                            return false;
                    }
                default:
                    return false;
            }
        }
        
        /// <summary>
        /// These appearance properties store nothing on the view: each get and set goes straight to
        /// Data, so the drawing code and the view always agree.
        /// </summary>
        public override ImageLayout BackgroundImageLayout
        {
            get
            {
                return this.Data.BackgroundImageLayout;
            }
            set
            {
                this.Data.BackgroundImageLayout = value;
            }
        }

        public override Image BackgroundImage
        {
            get
            {
                return this.Data.BackgroundImage;
            }
            set
            {
                this.Data.BackgroundImage = value;
            }
        }

        public override Color BackColor
        {
            get
            {
                return this.Data.BackColor;
            }
            set
            {
                this.Data.BackColor = value;
            }
        }

        public override Color ForeColor
        {
            get
            {
                return this.Data.ForeColor;
            }
            set
            {
                this.Data.ForeColor = value;
            }
        }
        public override System.Drawing.Font Font
        {
            get
            {
                return this.Data.Font;
            }
            set
            {
                this.Data.Font = value;
            }
        }

        /// <summary>
        /// Same lookup and unsubscription as HideMonthView, but the view is taken out of Children
        /// (not disposed). A null argument or no match does nothing.
        /// </summary>
        protected internal virtual void RemoveMonthView(GrapeCity.Win.Views.MonthData monthData)
        {
            if (monthData == null)
                return;
            MonthView month_view = null;
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is CalendarUnitView && ((CalendarUnitView)this.Children[i]).Data == monthData)
                {
                    month_view = (MonthView)this.Children[i];
                    break;
                }
            }

            if (month_view == null)
                return;

            month_view.Click -= new EventHandler(this.MonthViewClick);
            month_view.DoubleClick -= new EventHandler(this.MonthViewDoubleClick);
            month_view.NavTipSettingCapture -= this.MonthView_NavTipSettingCapture;
            this.Children.Remove(month_view);
        }
        

        /// <summary>
        /// Computes focus movement in month mode without drawing. The target is clamped to
        /// MinDate/MaxDate. When it lies outside the displayed months and autoScroll is set, the
        /// window is rebuilt around it, the scroll bar is resynced and Scrolled is raised. Outputs:
        /// whether months were rewritten, the previous focus, and whether the focus changed.
        /// </summary>
        protected internal virtual void UpdateMonthData(out bool isScroll, out bool isChanged, out DateTime originalFocusDate, DateTime focusDate, bool autoScroll)
        {
            if (focusDate > this.Data.MaxDate)
            {
                focusDate = this.Data.MaxDate;
            }
            else if (focusDate < this.Data.MinDate)
            {
                focusDate = this.Data.MinDate;
            }
            int year;
            int month;
            int nextYear;
            int nextMonth;
            this.Data.MonthDatas.GetDateRange(out year, out month, out nextYear, out nextMonth);
            isScroll = false;
            if ((focusDate.Year < year
                || (focusDate.Year == year && focusDate.Month < month)
                || (focusDate.Year > nextYear)
                || (focusDate.Year == nextYear && focusDate.Month > nextMonth))
                && autoScroll)
            {
                // A 12-month window with a non-zero FirstMonthInView starts at that month in the
                // year containing the target. Example: an April start with target 2022-02 starts
                // at 2021-04.
                if (this.Data.MonthDatas.Count == 12 && (int)this.Data.FirstMonthInView != 0)
                {
                    year = focusDate.Month >= (int)this.Data.FirstMonthInView ? focusDate.Year : focusDate.Year - 1;
                    month = (int)this.Data.FirstMonthInView;
                }
                else
                {
                    // Otherwise, a target before the window becomes the first month and a target
                    // after it becomes the last. Example: 3 months and target 2022-07 start at
                    // 2022-05.
                    if (focusDate.Year < year || (focusDate.Year == year && focusDate.Month < month))
                    {
                        year = focusDate.Year;
                        month = focusDate.Month;
                    }
                    else
                    {
                        year = focusDate.AddMonths(1 - this.Data.MonthDatas.Count).Year;
                        month = focusDate.AddMonths(1 - this.Data.MonthDatas.Count).Month;
                    }
                }

                // Consecutive months are written into each unit, wrapping December to January of
                // the next year.
                for (int i = 0; i < this.Data.MonthDatas.Count; i++)
                {
                    this.Data.MonthDatas[i].Year = year;
                    this.Data.MonthDatas[i].Month = month;
                    if (month + 1 > 12)
                    {
                        year++;
                        month = month + 1 - 12;
                    }
                    else
                    {
                        month++;
                    }
                }

                if ((this.Data.ShowNavigator == CalendarNavigators.Buttons) || (this.Data.ShowNavigator == CalendarNavigators.ScrollBar))
                {
                    int min, max, currentValue, smallChange, largeChange;
                    this.Data.MonthDatas.GenerateInformationForScrollBar(out min, out max, out currentValue, out smallChange, out largeChange);
                    this.SetScrollBar(min, max, smallChange, largeChange, currentValue);
                }
                isScroll = true;

                this.Data.MonthDatas.GetDateRange(out year, out month, out nextYear, out nextMonth);

                DateTime s = year == 0 ? new DateTime(1, 1, 1) : new DateTime(year, month, 1);
                DateTime e = nextYear == 10000 ? new DateTime(9999, 12, 31) : new DateTime(nextYear, nextMonth, DateTime.DaysInMonth(nextYear, nextMonth));
                this.OnScrolled(new ScrolledEventArgs(s, e));
            }
            // Scrolled is raised before the focus changes; the previous focus is captured just
            // before it is replaced.
            originalFocusDate = this.Data.FocusDate;
            isChanged = this.Data.MonthDatas.SetFocusDate(focusDate);
        }

        /// <summary>
        /// Redraws after UpdateMonthData. After a scroll every month view is redrawn. Otherwise
        /// only the old and new focus day cells are repainted, and only when the focus changed and
        /// DirectDrawMerge is off. Units not shown (index −1) are skipped.
        /// </summary>
        protected internal virtual void SetFocusDate(bool isScroll, bool isChanged, DateTime originalFocusDate)
        {
            if (isScroll)
            {
                for (int i = 0; i < this.Data.MonthDatas.Count; i++)
                {
                    GetMonthView(this.Data.MonthDatas[i]).Draw(this.ClientRectangle);
                }
            }
            else
            {
                if (isChanged && !this.DirectDrawMerge)
                {
                    int index = this.Data.MonthDatas.IndexOf(originalFocusDate);
                    if (index != -1)
                    {
                        MonthView view = GetMonthView(this.Data.MonthDatas[index]);
                        if (view != null)
                            view.Draw(this.Data.MonthDatas[index].GetDayUnitRectangle(originalFocusDate));
                    }
                    int newIndex = this.Data.MonthDatas.IndexOf(this.Data.FocusDate);
                    if (newIndex != -1)
                    {
                        MonthView view = GetMonthView(this.Data.MonthDatas[newIndex]);
                        if (view != null)
                            view.Draw(this.Data.MonthDatas[newIndex].GetDayUnitRectangle(this.Data.FocusDate));
                    }
                }
            }
            this.SetCorrectFocus();
        }

        /// <summary>
        /// Split into UpdateMonthData and SetFocusDate so that OnToday can take an animation
        /// snapshot between the data change and the redraw.
        /// </summary>
        protected internal virtual void UpdateFocusDate(DateTime focusDate, bool autoScroll)
        {
            bool isScroll;
            bool isChanged;
            DateTime originalFocusDate;
            this.UpdateMonthData(out isScroll, out isChanged, out originalFocusDate, focusDate, autoScroll);
            this.SetFocusDate(isScroll, isChanged, originalFocusDate);
        }

        /// <summary>
        /// Only the first date is applied, and act is not used. Any exception from the SelectedDate
        /// setter, or from an empty array, is caught and the previous selection stays.
        /// </summary>
        protected virtual void UpdateSelectedDate(DateTime[] selectDates, CollectionChangeAction act)
        {
            if (selectDates == null)
            {
                return;
            }
            try
            {
                this.Data.SelectedDate = selectDates[0];
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills the client area with BackColor and draws BackgroundImage on it; this is the base
        /// of every animation frame.
        /// </summary>
        private void DrawContentsBackground(Graphics g32)
        {
            g32.SetClip(new Rectangle(Point.Empty, new Size(this.ClientRectangle.Width, this.ClientRectangle.Height)));
            CalendarHelper.FillRectangle(g32.DeviceContext.Handle, this.BackColor, this.ClientRectangle);
            
            if ((this.BackgroundImage != null))
            {
                GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ImageRender.Draw(Graphics.ToGdiplusGraphics(g32), this.BackgroundImage, ClientRectangle, this.BackgroundImageLayout);
            }
        }

        /// <summary>
        /// Draws a month unit's week header, days, grid lines and week numbers. Each style call
        /// hands out a font that is disposed afterwards.
        /// </summary>
        private void DrawContentsForeground(MonthDataCollection monthDatas, int monthIndex, Graphics g32)
        {
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font titleFont;
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font dayFont;
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font weekFont;
            Style titleStyle = monthDatas[monthIndex].GetTitleStyle(true, out titleFont);
            Style dayStyle = monthDatas[monthIndex].GetDayStyle(true, out dayFont);
            Style weekStyle = monthDatas[monthIndex].GetWeekIndexStyle(true, out weekFont);

            monthDatas[monthIndex].DrawWeek(g32, titleStyle, titleFont);
            monthDatas[monthIndex].DrawDay(g32, dayStyle, dayFont);
            monthDatas[monthIndex].InternalLines.Draw(g32);
            monthDatas[monthIndex].DrawWeekIndex(g32, weekStyle, weekFont);

            titleFont.Dispose();
            dayFont.Dispose();
            weekFont.Dispose();
        }

        /// <summary>
        /// Draws a year unit's month items and grid lines with the item style's font, which is
        /// disposed after use.
        /// </summary>
        private void DrawContentsForeground(YearDataCollection yearDatas, int yearIndex, Graphics g32)
        {
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font itemFont;
            Style itemStyle = yearDatas[yearIndex].GetItemStyle(true, out itemFont);
            yearDatas[yearIndex].DrawItem(g32, itemStyle, itemFont);
            yearDatas[yearIndex].DisplayedLines.Draw(g32);
            itemFont.Dispose();
        }

        /// <summary>
        /// Horizontal translation that puts a unit's view-local drawing at its content slot, minus
        /// moveOffset. During a scroll the new content is placed one slot width to the right, or to
        /// the left when reversed. Example: slot X 120, width 150, margin 4, offset 30 gives old 86
        /// and new 236; reversed (offset −30) gives old 146 and new −4.
        /// </summary>
        private int GetTransformX(int contentItemIndex, List<Rectangle> lstContentsRectangle, System.Windows.Forms.Padding margins, int moveOffset, bool isScroll, bool? isNewItem, bool? reverse)
        {
            int transformX = lstContentsRectangle[contentItemIndex].X - moveOffset - margins.Left;
            if (isScroll && isNewItem.GetValueOrDefault())
            {
                if (reverse.GetValueOrDefault())
                {
                    transformX -= lstContentsRectangle[contentItemIndex].Width;
                }
                else
                {
                    transformX += lstContentsRectangle[contentItemIndex].Width;
                }
            }
            return transformX;
        }

        /// <summary>
        /// Vertical translation: the header height and top margin are removed because foreground
        /// drawing coordinates include them.
        /// </summary>
        private int GetTransformY(int contentItemIndex, List<Rectangle> lstContentsRectangle, System.Windows.Forms.Padding margins, int headerHeight)
        {
            return lstContentsRectangle[contentItemIndex].Y - headerHeight - margins.Top;
        }

        /// <summary>
        /// Draws one unit for a slide frame, clipped to its slot. The old snapshot is put into the
        /// live collection and drawn shifted by moveOffset, then the new snapshot is drawn one slot
        /// away. The clip is restored at the end. The snapshot types decide between month and year
        /// drawing.
        /// </summary>
        private void DrawContentByScroll(Graphics g32, List<Rectangle> lstContentsRectangle, int contentItemIndex, int moveOffset, int headerHeight, bool reverse, ViewAnimationSnapshot datas, ViewAnimationSnapshot newDatas)
        {
            System.Windows.Forms.Padding margins = new System.Windows.Forms.Padding();
            bool isMonthView = false;
            if (datas is MonthViewAnimationSnapshot && newDatas is MonthViewAnimationSnapshot)
            {
                margins = this.Data.MonthDatas[contentItemIndex].MonthMargins;
                isMonthView = true;
            }
            else
            {
                margins = this.Data.YearDatas[contentItemIndex].InnerMargins;
                isMonthView = false;
            }
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Region region = g32.GetClip();
            g32.SetClip(lstContentsRectangle[contentItemIndex]);

            int transformX = GetTransformX(contentItemIndex, lstContentsRectangle, margins, moveOffset, true, false, false);
            int transformY = GetTransformY(contentItemIndex, lstContentsRectangle, margins, headerHeight);
            if (isMonthView)
            {
                this.UpdateMonthDatas(datas as MonthViewAnimationSnapshot);

                g32.TranslateTransform(transformX, transformY);
                this.DrawContentsForeground(this.Data.MonthDatas, contentItemIndex, g32);
                g32.TranslateTransform(-transformX, -transformY);
            }
            else
            {
                this.UpdateYearDatas(datas as YearViewAnimationSnapshot);

                g32.TranslateTransform(transformX, transformY);
                this.DrawContentsForeground(this.Data.YearDatas, contentItemIndex, g32);
                g32.TranslateTransform(-transformX, -transformY);
            }
            if (reverse)
            {
                transformX = GetTransformX(contentItemIndex, lstContentsRectangle, margins, moveOffset, true, true, true);
                transformY = GetTransformY(contentItemIndex, lstContentsRectangle, margins, headerHeight);
                if (isMonthView)
                {
                    this.UpdateMonthDatas(newDatas as MonthViewAnimationSnapshot);

                    g32.TranslateTransform(transformX, transformY);
                    this.DrawContentsForeground(this.Data.MonthDatas, contentItemIndex, g32);
                    g32.TranslateTransform(-transformX, -transformY);
                }
                else
                {
                    this.UpdateYearDatas(newDatas as YearViewAnimationSnapshot);

                    g32.TranslateTransform(transformX, transformY);
                    this.DrawContentsForeground(this.Data.YearDatas, contentItemIndex, g32);
                    g32.TranslateTransform(-transformX, -transformY);
                }
            }
            else
            {
                transformX = GetTransformX(contentItemIndex, lstContentsRectangle, margins, moveOffset, true, true, false);
                transformY = GetTransformY(contentItemIndex, lstContentsRectangle, margins, headerHeight);
                if (isMonthView)
                {
                    this.UpdateMonthDatas(newDatas as MonthViewAnimationSnapshot);

                    g32.TranslateTransform(transformX, transformY);
                    this.DrawContentsForeground(this.Data.MonthDatas, contentItemIndex, g32);
                    g32.TranslateTransform(-transformX, -transformY);
                }
                else
                {
                    this.UpdateYearDatas(newDatas as YearViewAnimationSnapshot);

                    g32.TranslateTransform(transformX, transformY);
                    this.DrawContentsForeground(this.Data.YearDatas, contentItemIndex, g32);
                    g32.TranslateTransform(-transformX, -transformY);
                }
            }

            // The temporary clip region is disposed after the saved clip is put back.
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Region currentRegion = g32.GetClip();
            g32.SetClip(region);
            currentRegion.Dispose();
        }

        /// <summary>
        /// Renders one full-client bitmap for a slide frame. A reverse scroll negates the offset so
        /// the content moves the other way. The header height is 0 when no header rectangles exist
        /// and is otherwise read per unit. The caller disposes the bitmap.
        /// </summary>
        private Bitmap DrawContentsWithBackgroundByScroll(ViewAnimationSnapshot datas, ViewAnimationSnapshot newDatas, RegionSnapshot regions, int moveOffset, bool reverse)
        {
            List<Rectangle> lstContentsRectangle = regions.LstContentsRectangle;
            List<Rectangle> lstHeaderRectangle = regions.LstHeaderRectangle;
            if (reverse)
            {
                moveOffset = -moveOffset;
            }
            Bitmap backgroundImage = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
            Graphics g32 = new Graphics(new ImageDeviceContext(backgroundImage));
            
            this.DrawContentsBackground(g32);

            int headerHeight = -1;
            if (lstHeaderRectangle == null || lstHeaderRectangle.Count == 0)
            {
                headerHeight = 0;
            }
            for (int i = 0; i < lstContentsRectangle.Count; i++)
            {
                if (headerHeight != 0)
                {
                    headerHeight = lstHeaderRectangle[i].Height;
                }
                this.DrawContentByScroll(g32, lstContentsRectangle, i, moveOffset, headerHeight, reverse, datas, newDatas);
            }

            g32.Dispose();
            return backgroundImage;
        }
        
        /// <summary>
        /// Renders the old and new mode's content, each on its own background, into two full-client
        /// bitmaps for the zoom. The old one goes to the out parameter and the new one is returned.
        /// Only month→year or year→month pairs are expected.
        /// </summary>
        private Bitmap DrawContentsWithBackgroundByZoom(ViewAnimationSnapshot datas, ViewAnimationSnapshot newDatas, RegionSnapshot regions, out Bitmap oldLine)
        {
            List<Rectangle> lstContentsRectangle = regions.LstContentsRectangle;
            List<Rectangle> lstHeaderRectangle = regions.LstHeaderRectangle;

            oldLine = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
            Graphics g32 = new Graphics(new ImageDeviceContext(oldLine));
            this.DrawContentsBackground(g32);

            Bitmap newLine = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);
            Graphics g32Highlight = new Graphics(new ImageDeviceContext(newLine));
            this.DrawContentsBackground(g32Highlight);

            int headerHeight = -1;
            if (lstHeaderRectangle == null || lstHeaderRectangle.Count == 0)
            {
                headerHeight = 0;
            }
            for (int i = 0; i < lstContentsRectangle.Count; i++)
            {
                if (headerHeight != 0)
                {
                    headerHeight = lstHeaderRectangle[i].Height;
                }

                int transformX;
                int transformY;
                // 只会M2Y或Y2M
                if (datas is MonthViewAnimationSnapshot && newDatas is YearViewAnimationSnapshot)
                {
                    transformX = GetTransformX(i, lstContentsRectangle, this.Data.MonthDatas[i].MonthMargins, 0, false, null, null);
                    transformY = GetTransformY(i, lstContentsRectangle, this.Data.MonthDatas[i].MonthMargins, headerHeight);
                    this.UpdateMonthDatas(datas as MonthViewAnimationSnapshot);
                    g32.TranslateTransform(transformX, transformY);
                    this.DrawContentsForeground(this.Data.MonthDatas, i, g32);
                    g32.TranslateTransform(-transformX, -transformY);

                    transformX = GetTransformX(i, lstContentsRectangle, this.Data.YearDatas[i].InnerMargins, 0, false, null, null);
                    transformY = GetTransformY(i, lstContentsRectangle, this.Data.YearDatas[i].InnerMargins, headerHeight);
                    this.UpdateYearDatas(newDatas as YearViewAnimationSnapshot);
                    g32Highlight.TranslateTransform(transformX, transformY);
                    this.DrawContentsForeground(this.Data.YearDatas, i, g32Highlight);
                    g32Highlight.TranslateTransform(-transformX, -transformY);
                }
                else
                {
                    transformX = GetTransformX(i, lstContentsRectangle, this.Data.YearDatas[i].InnerMargins, 0, false, null, null);
                    transformY = GetTransformY(i, lstContentsRectangle, this.Data.YearDatas[i].InnerMargins, headerHeight);
                    this.UpdateYearDatas(datas as YearViewAnimationSnapshot);
                    g32.TranslateTransform(transformX, transformY);
                    this.DrawContentsForeground(this.Data.YearDatas, i, g32);
                    g32.TranslateTransform(-transformX, -transformY);

                    transformX = GetTransformX(i, lstContentsRectangle, this.Data.MonthDatas[i].MonthMargins, 0, false, null, null);
                    transformY = GetTransformY(i, lstContentsRectangle, this.Data.MonthDatas[i].MonthMargins, headerHeight);
                    this.UpdateMonthDatas(newDatas as MonthViewAnimationSnapshot);
                    g32Highlight.TranslateTransform(transformX, transformY);
                    this.DrawContentsForeground(this.Data.MonthDatas, i, g32Highlight);
                    g32Highlight.TranslateTransform(-transformX, -transformY);
                }
            }
            g32.Dispose();
            g32Highlight.Dispose();
            return newLine;
        }

        /// <summary>
        /// Writes snapshot years and months back into the live month units, which is how animation
        /// frames can draw past or future states. The snapshot lists must hold at least Count
        /// entries. In a slide frame the newer snapshot is applied last, so the collection ends in
        /// the post-scroll state.
        /// </summary>
        private void UpdateMonthDatas(MonthViewAnimationSnapshot datas)
        {
            for (int i = 0; i < this.Data.MonthDatas.Count; i++)
            {
                this.Data.MonthDatas[i].Year = datas.Years[i];
                this.Data.MonthDatas[i].Month = datas.Months[i];
            }
        }

        /// <summary>
        /// Year counterpart: restores each unit's year-zero flag and value from the snapshot.
        /// </summary>
        private void UpdateYearDatas(YearViewAnimationSnapshot datas)
        {
            for (int i = 0; i < this.Data.YearDatas.Count; i++)
            {
                this.Data.YearDatas[i].IsInYearZero = datas.IsInYearZero[i];
                this.Data.YearDatas[i].Value = datas.Value[i];
            }
        }

        /// <summary>
        /// Per-unit header and content rectangles in this view's coordinates. With a header,
        /// content starts below it, inside MonthMargins, and runs to the view's bottom. Without
        /// one, rectangle 3 of RectanglesInView is used. Headers are listed only when shown and
        /// non-empty.
        /// </summary>
        private void GetHeaderAndContentRectangles(MonthDataCollection monthDatas, out List<Rectangle> lstContentsRectangle, out List<Rectangle> lstHeaderRectangle)
        {
            lstContentsRectangle = new List<Rectangle>(monthDatas.Count);
            lstHeaderRectangle = new List<Rectangle>(monthDatas.Count);

            for (int i = 0; i < monthDatas.Count; i++)
            {
                MonthView view = GetMonthView(monthDatas[i]);
                Rectangle[] rect = monthDatas[i].RectanglesInView(view.ClientRectangle, RectangleFlags.All);
                Rectangle temp = rect[0];
                Rectangle rectangle;
                if (this.Data.ShowHeader && temp.Width != 0 && temp.Height != 0)
                {
                    rectangle = new Rectangle(temp.X + monthDatas[i].MonthMargins.Left, temp.Y + temp.Height + monthDatas[i].MonthMargins.Top, temp.Width - monthDatas[i].MonthMargins.Left - monthDatas[i].MonthMargins.Right, view.ClientRectangle.Height - temp.Height - monthDatas[i].MonthMargins.Top - monthDatas[i].MonthMargins.Bottom);

                    temp.Offset(view.Location);
                    lstHeaderRectangle.Add(temp);
                }
                else
                {
                    rectangle = rect[3];
                }
                rectangle.Offset(view.Location);
                lstContentsRectangle.Add(rectangle);
            }
        }

        /// <summary>
        /// Year version. Content lies below the header inside InnerMargins. When headers are not
        /// shown the header list becomes null, which the animation treats as having no headers.
        /// </summary>
        private void GetHeaderAndContentRectangles(YearDataCollection yearDatas, out List<Rectangle> lstContentsRectangle, out List<Rectangle> lstHeaderRectangle)
        {
            lstContentsRectangle = new List<Rectangle>(yearDatas.Count);
            lstHeaderRectangle = new List<Rectangle>(yearDatas.Count);

            for (int i = 0; i < yearDatas.Count; i++)
            {
                YearView view = GetYearView(yearDatas[i]);
                Rectangle temp = view.Header.ClientRectangle;
                if (this.Data.ShowHeader && temp.Width != 0 && temp.Height != 0)
                {
                    temp.Offset(view.Location);
                    lstHeaderRectangle.Add(temp);
                }
                else
                {
                    lstHeaderRectangle = null;
                }
                Rectangle rectangle = new Rectangle(view.Header.ClientRectangle.X + yearDatas[i].InnerMargins.Left, view.Header.ClientRectangle.Y + view.Header.ClientRectangle.Height + yearDatas[i].InnerMargins.Top, view.ClientRectangle.Width - yearDatas[i].InnerMargins.Left - yearDatas[i].InnerMargins.Right, view.ClientRectangle.Height - view.Header.ClientRectangle.Height - yearDatas[i].InnerMargins.Top - yearDatas[i].InnerMargins.Bottom);

                rectangle.Offset(view.Location);
                lstContentsRectangle.Add(rectangle);
            }
        }

        /// <summary>
        /// Renders each month unit's title into a bitmap for header cross-fades; the list is empty
        /// when headers are hidden and stops at the first zero-sized header. The caller owns the
        /// bitmaps.
        /// </summary>
        private List<Bitmap> GetHeaderSnapshotImages()
        {
            List<Bitmap> list = new List<Bitmap>();
            if (this.Data.ShowHeader)
            {
                var monthDatas = this.Data.MonthDatas;
                for (int i = 0; i < monthDatas.Count; i++)
                {
                    MonthView view = GetMonthView(monthDatas[i]);
                    Rectangle[] rect = monthDatas[i].RectanglesInView(view.ClientRectangle, RectangleFlags.All);
                    Rectangle temp = rect[0];
                    if (rect[0].Width == 0 || rect[0].Height == 0) break;
                    Bitmap buffer = new Bitmap(temp.Width, temp.Height);
                    Graphics g32 = new Graphics(new ImageDeviceContext(buffer));
                    g32.SetClip(new Rectangle(Point.Empty, new Size(buffer.Width, buffer.Height)));
                    GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font font;
                    Style style = monthDatas[i].GetHeaderStyle(true, out font);
                    monthDatas[i].DrawTitle(g32, style, font, rect[0], rect[1], rect[2], rect[4], rect[5], 0, false);
                    font.Dispose();
                    g32.Dispose();
                    list.Add(buffer);
                }
            }
            return list;
        }

        /// <summary>
        /// Bitmap the size of the inner rectangle, filled with BackColor and the background image,
        /// used behind the zoom frames.
        /// </summary>
        private Bitmap GetBackgroundImage(Rectangle innerRectangle)
        {
            Bitmap buffer = null;
            buffer = new Bitmap(innerRectangle.Width, innerRectangle.Height);
            Graphics g32 = new Graphics(new ImageDeviceContext(buffer));
            g32.SetClip(new Rectangle(Point.Empty, new Size(innerRectangle.Width, innerRectangle.Height)));
            Color backColor = this.BackColor;
            g32.FillRectangle(new ColorBrush(this.BackColor), g32.ClipBound);
            if ((this.BackgroundImage != null))
            {
                ImageHelper.Draw(Graphics.ToGdiplusGraphics(g32), this.BackgroundImage as Bitmap, this.ClientRectangle, this.Data.BackgroundImageLayout);
            }
            g32.Dispose();
            return buffer;
        }

        /// <summary>
        /// Examples: 1 unit gives 24 frames, 4 units 12, 6 units 24 / 2 = 12, 9 units 8 and 12
        /// units 24 / 3 = 8.
        /// </summary>
        private int GetFrameCount()
        {
            int frameCount = ANIMATION_FRAMECOUNT;
            int itemCount = this.Data.CalendarDimensions.Width * this.Data.CalendarDimensions.Height;
            return frameCount / (int)Math.Pow(itemCount, 0.5);
        }

        /// <summary>
        /// Plays a horizontal slide between two snapshots directly on the host window. Each frame
        /// renders every unit's old and new content shifted by a growing offset and cross-fades the
        /// headers. Afterwards the snapshots are disposed and the host is invalidated so normal
        /// painting takes over. It does nothing with no content slots or no Control host.
        /// </summary>
        private void DrawAnimation(ViewAnimationSnapshot oldSnapshot, ViewAnimationSnapshot newSnapshot, RegionSnapshot regions, bool reverse)
        {
            if (regions.LstContentsRectangle.Count < 1)
            {
                return;
            }
            else
            {
                Control con = this.Container as Control;
                if (con == null)// 不支持滚动动画
                {
                    return;
                }
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(con.Handle))
                {
                    g.SetClip(regions.InnerRectangle);

                    int frameCount = this.GetFrameCount();
                    // The step spreads one slot width over the frames and is at least 1 pixel.
                    // Example: width 150 over 12 frames gives 13.
                    int moveOffsetStep = regions.LstContentsRectangle[0].Width / (frameCount - 1);
                    if (moveOffsetStep <= 0)
                    {
                        moveOffsetStep = 1;
                    }
                    ColorMatrix originalColorMatrix = new ColorMatrix();
                    ImageAttributes originalImageAttributes = new ImageAttributes();

                    ColorMatrix targetColorMatrix = new ColorMatrix();
                    ImageAttributes targetImageAttributes = new ImageAttributes();

                    originalColorMatrix.Matrix33 = 1f;
                    targetColorMatrix.Matrix33 = 0f;

                    for (int i = 0; i < frameCount; i++)
                    {
                        int moveOffset = i * moveOffsetStep;
                        // The last frame jumps to the full width so the slide ends exactly
                        // aligned; with width 150 the offsets run 0 to 143 and then 150.
                        if (i == frameCount - 1)
                        {
                            moveOffset = regions.LstContentsRectangle[0].Width;
                        }
                        Bitmap contentBg = this.DrawContentsWithBackgroundByScroll(oldSnapshot, newSnapshot, regions, moveOffset, reverse);
                        // Only the content slots are copied from the frame bitmap, so the gaps and
                        // borders on screen are left alone.
                        System.Drawing.Region clip = new System.Drawing.Region();
                        clip.MakeEmpty();
                        for (int k = 0; k < regions.LstContentsRectangle.Count; k++)
                        {
                            clip.Union(regions.LstContentsRectangle[k]);
                        }
                        System.Drawing.Region oldClip = g.Clip;
                        g.Clip = clip;
                        g.DrawImage(contentBg, Point.Empty);
                        g.Clip = oldClip;
                        clip.Dispose();
                        contentBg.Dispose();

                        for (int j = 0; j < regions.LstContentsRectangle.Count; j++)
                        {
                            // Headers are cross-faded only when they exist and only for units that
                            // have one.
                            if (regions.LstHeaderRectangle != null)
                            {
                                if (regions.LstHeaderRectangle.Count > j)
                                {
                                    BufferedGraphics headerBg = BufferedGraphicsManager.Current.Allocate(g, regions.LstHeaderRectangle[j]);
                                    
                                    headerBg.Graphics.FillRectangle(System.Drawing.SystemBrushes.Control, regions.LstHeaderRectangle[j]);

                                    originalColorMatrix.Matrix33 = (float)(frameCount - 1 - i) / (float)(frameCount - 1);
                                    originalImageAttributes.SetColorMatrix(originalColorMatrix);

                                    headerBg.Graphics.DrawImage(oldSnapshot.LstHeaderBmp[j]
                                        , regions.LstHeaderRectangle[j]
                                        , 0
                                        , 0
                                        , regions.LstHeaderRectangle[j].Width
                                        , regions.LstHeaderRectangle[j].Height
                                        , System.Drawing.GraphicsUnit.Pixel
                                        , originalImageAttributes);

                                    targetColorMatrix.Matrix33 = (float)i / (float)(frameCount - 1);
                                    targetImageAttributes.SetColorMatrix(targetColorMatrix);
                                    headerBg.Graphics.DrawImage(newSnapshot.LstHeaderBmp[j]
                                        , regions.LstHeaderRectangle[j]
                                        , 0
                                        , 0
                                        , regions.LstHeaderRectangle[j].Width
                                        , regions.LstHeaderRectangle[j].Height
                                        , System.Drawing.GraphicsUnit.Pixel
                                        , targetImageAttributes);
                                    headerBg.Render();
                                    headerBg.Dispose();
                                }
                            }
                        }
                    }
                }

                oldSnapshot.Dispose();
                newSnapshot.Dispose();
                con.Invalidate(new Rectangle(Point.Empty, this.Size), false);
            }
        }

        /// <summary>
        /// Layout of the current units for a mode: the inner rectangle without bar and today legend
        /// height, plus the per-unit content and header rectangles.
        /// </summary>
        private RegionSnapshot GetCurrentRegionSnapshot(CalendarType calendarType)
        {
            List<Rectangle> lstContentsRectangle;
            List<Rectangle> lstHeaderRectangle;
            Rectangle innerRectangle;
            if ((calendarType == CalendarType.MonthDay))
            {
                innerRectangle = GetInnerRectangle(CalendarType.MonthDay);
            }
            else
            {
                innerRectangle = GetInnerRectangle(CalendarType.YearMonth);
            }
            innerRectangle = GetInnerRectangleWithoutScrollBar(innerRectangle);
            if (this.Data.ShowToday)
            {
                innerRectangle.Height -= this.Data.TodayLegend.PreferredHeight;
            }

            if ((calendarType == CalendarType.MonthDay))
            {
                GetHeaderAndContentRectangles(this.Data.MonthDatas, out lstContentsRectangle, out lstHeaderRectangle);
            }
            else
            {
                GetHeaderAndContentRectangles(this.Data.YearDatas, out lstContentsRectangle, out lstHeaderRectangle);
            }
            return new RegionSnapshot(lstContentsRectangle, lstHeaderRectangle, innerRectangle);
        }

        /// <summary>
        /// Moves the month window by scrollCount months, clamped to MinDate/MaxDate. When the first
        /// month actually changes, it rewrites every unit, resyncs the scroll bar, raises Scrolled
        /// and, if asked, shifts a focus that left the window. An unchanged window does nothing.
        /// </summary>
        private void ScrollInMonthLevel(int scrollCount, bool autoUpdateFocusDate)
        {
            // Get the range of a window
            int year, month, nextYear, nextMonth;
            this.Data.MonthDatas.GetDateRange(out year, out month, out nextYear, out nextMonth);

            // 计算下个月份的时间
            int finalYear;
            int finalMonth;
            // The new first month is the current one plus scrollCount using year/month arithmetic
            // with one carry. Example: 2021-11 plus 3 gives 14, which wraps to 2022-02; 2021-11
            // minus 14 gives month 11 − 2 = 9 and year −1, so 2020-09.
            if (!((month + scrollCount % 12 > 12 || month + scrollCount % 12 < 1)))
            {
                finalYear = year + scrollCount / 12;
                finalMonth = month + scrollCount % 12;
            }
            else
            {
                finalYear = year + scrollCount / 12 + (scrollCount > 0 ? 1 : -1);
                finalMonth = month + scrollCount % 12 + (scrollCount > 0 ? -12 : 12);
            }

            int startYear;
            int startMonth;
            // Despite its name, start is the last month of the new window, first + Count − 1.
            // Example: 3 units from 2022-02 end at 2022-04.
            if (!((finalMonth + this.Data.MonthDatas.Count - 1 > 12)))
            {
                startYear = finalYear;
                startMonth = finalMonth + this.Data.MonthDatas.Count - 1;
            }
            else
            {
                startYear = finalYear + 1;
                startMonth = finalMonth + this.Data.MonthDatas.Count - 1 - 12;
            }
            // For a fixed 12-month window the last month is kept from falling before MinDate, and
            // the first month is rebuilt from it; the first month's year is then pulled back if it
            // lies beyond MaxDate.
            if (this.Data.MonthDatas.Count == 12 && this.Data.FirstMonthInView != Months.Default)
            {
                if (startYear < this.Data.MinDate.Year || (startYear == this.Data.MinDate.Year && startMonth < this.Data.MinDate.Month))
                {
                    startYear = this.Data.MinDate.Year;
                    if (startMonth < this.Data.MinDate.Month)
                    {
                        startYear++;
                    }
                    if (startMonth - (this.Data.MonthDatas.Count - 1) < 1)
                    {
                        finalYear = startYear - 1;
                        finalMonth = startMonth - (this.Data.MonthDatas.Count - 1) + 12;
                    }
                    else
                    {
                        finalYear = startYear;
                        finalMonth = startMonth - (this.Data.MonthDatas.Count - 1);
                    }
                }
                if (finalYear > this.Data.MaxDate.Year || (finalYear == this.Data.MaxDate.Year && finalMonth > this.Data.MaxDate.Month))
                {
                    finalYear = this.Data.MaxDate.Year;
                    if (finalMonth > this.Data.MaxDate.Month)
                    {
                        finalYear--;
                    }
                }
            }
            else
            {
                // Otherwise the last month is capped at MaxDate's month and the first month
                // rebuilt from it, and then the first month is raised to MinDate. Example: 3
                // units, MaxDate 2022-05, requested 2022-04 becomes 2022-03 to 2022-05.
                if (startYear > this.Data.MaxDate.Year || (startYear == this.Data.MaxDate.Year && startMonth > this.Data.MaxDate.Month))
                {
                    startYear = this.Data.MaxDate.Year;
                    startMonth = this.Data.MaxDate.Month;
                    if (startMonth - (this.Data.MonthDatas.Count - 1) < 1)
                    {
                        finalYear = startYear - 1;
                        finalMonth = startMonth - (this.Data.MonthDatas.Count - 1) + 12;
                    }
                    else
                    {
                        finalYear = startYear;
                        finalMonth = startMonth - (this.Data.MonthDatas.Count - 1);
                    }
                }
                if (finalYear < this.Data.MinDate.Year || (finalYear == this.Data.MinDate.Year && finalMonth < this.Data.MinDate.Month))
                {
                    finalYear = this.Data.MinDate.Year;
                    finalMonth = this.Data.MinDate.Month;
                }
            }
            // 设置到期望的月份
            if ((finalYear != year || finalMonth != month))
            {
                for (int i = 0; i < this.Data.MonthDatas.Count; i++)
                {
                    this.Data.MonthDatas[i].Year = finalYear;
                    this.Data.MonthDatas[i].Month = finalMonth;
                    if (finalMonth + 1 > 12)
                    {
                        finalYear++;
                        finalMonth = finalMonth + 1 - 12;
                    }
                    else
                    {
                        finalMonth++;
                    }
                }

                if ((this.Data.ShowNavigator == CalendarNavigators.Buttons) || (this.Data.ShowNavigator == CalendarNavigators.ScrollBar))
                {
                    int min, max, currentValue, smallChange, largeChange;
                    this.Data.MonthDatas.GenerateInformationForScrollBar(out min, out max, out currentValue, out smallChange, out largeChange);
                    this.SetScrollBar(min, max, smallChange, largeChange, currentValue);
                }

                this.Data.MonthDatas.GetDateRange(out year, out month, out nextYear, out nextMonth);
                DateTime s = year == 0 ? new DateTime(1, 1, 1) : new DateTime(year, month, 1);
                DateTime e = nextYear == 10000 ? new DateTime(9999, 12, 31) : new DateTime(nextYear, nextMonth, DateTime.DaysInMonth(nextYear, nextMonth));
                this.OnScrolled(new ScrolledEventArgs(s, e));
                if (autoUpdateFocusDate)
                {
                    // The check uses the new range. A focus outside it moves by the same number of
                    // months; overflowing AddMonths falls back to MinDate or MaxDate by direction.
                    if (this.Data.FocusDate.Year < year
                        || (this.Data.FocusDate.Year == year && this.Data.FocusDate.Month < month)
                        || (this.Data.FocusDate.Year > nextYear)
                        || (this.Data.FocusDate.Year == nextYear && this.Data.FocusDate.Month > nextMonth))
                    {
                        DateTime newFocusDate;
                        try
                        {
                            newFocusDate = this.Data.FocusDate.AddMonths(scrollCount);
                        }
                        catch
                        {
                            if (scrollCount < 0)
                            {
                                newFocusDate = this.Data.MinDate;
                            }
                            else
                            {
                                newFocusDate = this.Data.MaxDate;
                            }
                        }
                        this.Data.MonthDatas.SetFocusDate(newFocusDate);
                    }
                }
            }
        }

        /// <summary>
        /// MonthView滚动或者由Year->Month放大。
        /// </summary>
        /// <param name="leadByZoomOrFocusDate">scroll called by SetFocusDate/Zoom method</param>
        protected internal virtual void Scroll(int scrollCount, CalendarUnitView.ScrollLevel scrollLevel, bool autoUpdateFocusDate, bool leadByZoomOrFocusDate)
        {
            // A zero scroll does nothing at all: no redraw, no event and no focus fix.
            if (scrollCount == 0)
                return;

            if (scrollLevel == CalendarUnitView.ScrollLevel.Month)
            {
                // Month scrolls run plainly when caused by zoom or focus changes or when animation
                // is unavailable; otherwise they snapshot before and after with the regions taken
                // before, and slide.
                if (leadByZoomOrFocusDate || !this.SupportsScrollAnimation())
                {
                    this.ScrollInMonthLevel(scrollCount, autoUpdateFocusDate);
                    this.Refresh();
                }
                else
                {
                    MonthViewAnimationSnapshot original_datas = this.SaveSnapShot() as MonthViewAnimationSnapshot;
                    RegionSnapshot regions = this.GetCurrentRegionSnapshot(CalendarType.MonthDay);
                    ScrollInMonthLevel(scrollCount, autoUpdateFocusDate);
                    MonthViewAnimationSnapshot new_datas = this.SaveSnapShot() as MonthViewAnimationSnapshot;
                    bool reverse = scrollCount < 0;
                    this.DrawAnimation(original_datas, new_datas, regions, reverse);
                }
                this.SetCorrectFocus();
            }
            else if (scrollLevel == CalendarUnitView.ScrollLevel.Year)
            {
                // Year scrolls count as zoom-led during a type change as well, which turns off
                // their animation inside ScrollInYearLevel.
                if (this._calendarTypeChanged
                    || leadByZoomOrFocusDate)
                {
                    this.ScrollInYearLevel(scrollCount, autoUpdateFocusDate, true);
                }
                else
                {
                    this.ScrollInYearLevel(scrollCount, autoUpdateFocusDate, false);
                }
            }
        }

        
        /// <summary>
        /// Hook with an empty body here; it is called after every scroll and after every focus
        /// redraw in SetFocusDate.
        /// </summary>
        protected virtual void SetCorrectFocus()
        {

        }

        /// <summary>
        /// Returns the unit view showing the focus date. If none does, it returns the first unit
        /// for a date before the end of the window and the last unit otherwise. The GetDateRange
        /// outputs are first year/month then last year/month, whatever the local names say.
        /// </summary>
        public GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control GetDefaultFocusedView()
        {
            if (this.Data.CalendarType == CalendarType.MonthDay)
            {
                for (int i = 0; i < this.Data.MonthDatas.Count; i++)
                {
                    if (this.Data.MonthDatas[i].Year == this.Data.FocusDate.Year
                        && this.Data.MonthDatas[i].Month == this.Data.FocusDate.Month)
                    {
                        return GetMonthView(this.Data.MonthDatas[i]);
                    }
                }
                int finalYear;
                int finalMonth;
                int startYear;
                int startMonth;
                this.Data.MonthDatas.GetDateRange(out finalYear, out finalMonth, out startYear, out startMonth);
                if (this.Data.FocusDate.Year < startYear
                    || (this.Data.FocusDate.Year == startYear && this.Data.FocusDate.Month <= startMonth))
                {
                    return GetMonthView(this.Data.MonthDatas[0]);
                }
                else
                {
                    return GetMonthView(this.Data.MonthDatas[this.Data.MonthDatas.Count - 1]);
                }
            }
            for (int i = 0; i < this.Data.YearDatas.Count; i++)
            {
                if (this.Data.YearDatas[i].GetItemIndex(this.Data.FocusDate) != -1)
                {
                    return GetYearView(this.Data.YearDatas[i]);
                }
            }
            int firstYear;
            int firstMonth;
            int lastYear;
            int lastMonth;
            this.Data.YearDatas.GetDateRange(out firstYear, out firstMonth, out lastYear, out lastMonth);
            if (this.Data.FocusDate.Year < lastYear
                || (this.Data.FocusDate.Year == lastYear && this.Data.FocusDate.Month <= lastMonth))
            {
                return GetYearView(this.Data.YearDatas[0]);
            }
            else
            {
                return GetYearView(this.Data.YearDatas[this.Data.YearDatas.Count - 1]);
            }
        }

        /// <summary>
        /// Month-mode drag tracking. Outside the control, the backward or forward timer is chosen
        /// with the same diagonal rule and distance-based speed as year mode. Inside, focus follows
        /// the day under the pointer, including trailing days of the neighbouring months, without
        /// auto-scrolling.
        /// </summary>
        public virtual void OnMouseMoveDownInValidDay(Point point)
        {
            Rectangle rectangle = this.ClientRectangle;

            if (!rectangle.Contains(point))
            {
                this._monthDataIndex = this.Data.MonthDatas.IndexOf(this.Data.FocusDate);
                this._focusDateIndexInMonthView = this.Data.MonthDatas[this._monthDataIndex].GetDayUnitIndex(this.Data.FocusDate);

                if ((rectangle.Y - point.Y) >= (point.X - (rectangle.X + rectangle.Width - 1))
                    || (rectangle.X - point.X) > (point.Y - (rectangle.Y + rectangle.Height - 1))) // leftCorner
                {
                    this._addForOutOfControlTimer.Enabled = false;
                    this._reduceForOutOfControlTimer.Enabled = true;

                    int distance = 0;
                    if (point.X < rectangle.X)
                    {
                        distance = rectangle.X - point.X;
                    }
                    if (point.Y < rectangle.Y)
                    {
                        distance = rectangle.Y - point.Y;
                    }
                    this._reduceForOutOfControlTimer.Interval = distance > 100 ? 50 : (distance > 50 ? 150 : 450);
                }
                else // rightConer
                {
                    this._reduceForOutOfControlTimer.Enabled = false;
                    this._addForOutOfControlTimer.Enabled = true;

                    int distance = 0;
                    // The forward distance is measured from the right and bottom edges; a vertical
                    // distance overrides a horizontal one.
                    if (point.X >= rectangle.X + rectangle.Width)
                    {
                        distance = point.X - (rectangle.X + rectangle.Width);
                    }
                    if (point.Y >= rectangle.Y + rectangle.Height)
                    {
                        distance = point.Y - (rectangle.Y + rectangle.Height);
                    }
                    this._addForOutOfControlTimer.Interval = distance > 100 ? 50 : (distance > 50 ? 150 : 450);
                }
            }
            else
            {
                this._addForOutOfControlTimer.Enabled = false;
                this._reduceForOutOfControlTimer.Enabled = false;

                for (int i = 0; i < this.Data.MonthDatas.Count; i++)
                {
                    MonthView view = GetMonthView(this.Data.MonthDatas[i]);
                    rectangle = new Rectangle(view.Location, view.Size);
                    if (rectangle.Contains(point))
                    {
                        DateTime? d;
                        MonthDayType type;
                        view.PointInView(CalendarCoordinateConvert.PointControlToView(view, point), out d, out type);
                        if (type == MonthDayType.PreTrail
                            || type == MonthDayType.PostTrail
                            || type == MonthDayType.ValidDay)
                        {
                            if (d.HasValue)
                            {
                                UpdateFocusDate(d.Value, false);
                            }
                        }
                        return;
                    }
                }
            }
        }
        
        /// <summary>
        /// One forward auto-scroll step. It stops both timers once the cursor is back inside. In
        /// month mode it scrolls one month (12 for a fixed 12-month window) and takes the date in
        /// the same unit and cell; a blank cell moves a week down at the start or up at the end,
        /// and an out-of-range cell falls back to MaxDate. The indexes are then re-read from the
        /// new focus for the next tick.
        /// </summary>
        public void AddForOutOfControlTimerTick(object sender, EventArgs e)
        {
            Rectangle r = ClientRectangle;
            if (r.Contains(CalendarCoordinateConvert.PointScreenToView(this, System.Windows.Forms.Cursor.Position)))
            {
                this._addForOutOfControlTimer.Enabled = false;
                this._reduceForOutOfControlTimer.Enabled = false;
                return;
            }
            DateTime? d;
            MonthDayType type;
            if (this.Data.CalendarType == CalendarType.MonthDay)
            {
                this.Scroll((this.Data.MonthDatas.Count == 12 && this.Data.FirstMonthInView != Months.Default) ? 12 : 1, CalendarUnitView.ScrollLevel.Month, false, false);
                // The loop ends on the first real date, or on an out-of-range type. Example: cell
                // 2 blank before the 1st moves to cell 9 in the next row.
                while (true)
                {
                    d = this.Data.MonthDatas[this._monthDataIndex].GetDate(this._focusDateIndexInMonthView, out type);
                    if (type == MonthDayType.OutSide
                        || type == MonthDayType.YearZero
                        || type == MonthDayType.YearTenThousand)
                    {
                        d = this.Data.MaxDate;
                        break;
                    }
                    else if (type == MonthDayType.PreBlank)
                    {
                        this._focusDateIndexInMonthView = this._focusDateIndexInMonthView + 7;
                    }
                    else if (type == MonthDayType.PostBlank)
                    {
                        this._focusDateIndexInMonthView = this._focusDateIndexInMonthView - 7;
                    }
                    else
                    {
                        break;
                    }
                }
                this.UpdateFocusDate(d.Value, false);
                this._monthDataIndex = this.Data.MonthDatas.IndexOf(this.Data.FocusDate);
                this._focusDateIndexInMonthView = this.Data.MonthDatas[this._monthDataIndex].GetDayUnitIndex(this.Data.FocusDate);
            }
            else
            {
                // Year mode scrolls one year and focuses the same month item; an out-of-range item
                // falls back to MaxDate.
                this.Scroll(1, CalendarUnitView.ScrollLevel.Year, false, false);

                DateTime? tmp = this.Data.YearDatas[this._yearDataIndex].GetItemValue(this._focusMonthIndexInYearView);
                DateItemType type2 = this.Data.YearDatas[this._yearDataIndex].GetItemType(this._focusMonthIndexInYearView);
                if (type2 == DateItemType.OutSide
                        || type2 == DateItemType.YearZero
                        || type2 == DateItemType.YearTenThousand)
                {
                    tmp = this.Data.MaxDate;
                }
                this.Data.YearDatas.Selector.InternalFocusedItem = tmp.Value;
                this._yearDataIndex = this.Data.YearDatas.IndexOf(this.Data.FocusDate);
                this._focusMonthIndexInYearView = this.Data.YearDatas[this._yearDataIndex].GetItemIndex(this.Data.FocusDate);
            }
        }

        /// <summary>
        /// Backward mirror of the forward tick: it scrolls back one month (12 for a fixed window)
        /// or one year, and out-of-range cells fall back to MinDate.
        /// </summary>
        public void ReduceForOutOfControlTimerTick(object sender, EventArgs e)
        {
            Rectangle r = ClientRectangle;
            if (r.Contains(CalendarCoordinateConvert.PointScreenToView(this, System.Windows.Forms.Cursor.Position)))
            {
                this._addForOutOfControlTimer.Enabled = false;
                this._reduceForOutOfControlTimer.Enabled = false;
                return;
            }
            DateTime? d;
            MonthDayType type;
            if (this.Data.CalendarType == CalendarType.MonthDay)
            {
                this.Scroll((this.Data.MonthDatas.Count == 12 && this.Data.FirstMonthInView != Months.Default) ? -12 : -1, CalendarUnitView.ScrollLevel.Month, false, false);
                while (true)
                {
                    d = this.Data.MonthDatas[this._monthDataIndex].GetDate(this._focusDateIndexInMonthView, out type);
                    if (type == MonthDayType.OutSide
                        || type == MonthDayType.YearZero
                        || type == MonthDayType.YearTenThousand)
                    {
                        d = this.Data.MinDate;
                        break;
                    }
                    else if (type == MonthDayType.PreBlank)
                    {
                        this._focusDateIndexInMonthView = this._focusDateIndexInMonthView + 7;
                    }
                    else if (type == MonthDayType.PostBlank)
                    {
                        this._focusDateIndexInMonthView = this._focusDateIndexInMonthView - 7;
                    }
                    else
                    {
                        break;
                    }
                }
                this.UpdateFocusDate(d.Value, false);
                this._monthDataIndex = this.Data.MonthDatas.IndexOf(this.Data.FocusDate);
                this._focusDateIndexInMonthView = this.Data.MonthDatas[this._monthDataIndex].GetDayUnitIndex(this.Data.FocusDate);
            }
            else
            {
                this.Scroll(-1, CalendarUnitView.ScrollLevel.Year, false, false);
                DateTime? tmp = this.Data.YearDatas[this._yearDataIndex].GetItemValue(this._focusMonthIndexInYearView);
                DateItemType type2 = this.Data.YearDatas[this._yearDataIndex].GetItemType(this._focusMonthIndexInYearView);
                if (type2 == DateItemType.OutSide
                        || type2 == DateItemType.YearZero
                        || type2 == DateItemType.YearTenThousand)
                {
                    tmp = this.Data.MinDate;
                }
                this.Data.YearDatas.Selector.InternalFocusedItem = tmp.Value;
                this._yearDataIndex = this.Data.YearDatas.IndexOf(this.Data.FocusDate);
                this._focusMonthIndexInYearView = this.Data.YearDatas[this._yearDataIndex].GetItemIndex(this.Data.FocusDate);
            }
        }

        /// <summary>
        /// Ends a month-mode drag. Releasing outside restores the window and focus saved at the
        /// start. Releasing on a day (including trailing days) focuses it with auto-scroll and
        /// selects it; anywhere else inside the control, the current focus is re-applied and
        /// selected.
        /// </summary>
        protected internal virtual void OnMouseUpDownInValidDay(Point point)
        {
            if (!this.ClientRectangle.Contains(point))
            {
                this.RestoreOriginalStatus();
            }
            else
            {
                for (int i = 0; i < this.Data.MonthDatas.Count; i++)
                {
                    MonthView view = GetMonthView(this.Data.MonthDatas[i]);
                    Rectangle bounds = new Rectangle(view.Location, view.Size);
                    if (bounds.Contains(point))
                    {
                        DateTime? d;
                        MonthDayType type;
                        view.PointInView(CalendarCoordinateConvert.PointControlToView(view, point), out d, out type);
                        if (type == MonthDayType.PreTrail
                            || type == MonthDayType.PostTrail
                            || type == MonthDayType.ValidDay)
                        {
                            if (d.HasValue)
                            {
                                UpdateFocusDate(d.Value, true);
                            }
                            UpdateSelectedDate(new DateTime[] { d.Value }, CollectionChangeAction.Remove);
                            return;
                        }
                    }
                }
                UpdateFocusDate(this.Data.FocusDate, true);
                UpdateSelectedDate(new DateTime[] { this.Data.FocusDate }, CollectionChangeAction.Remove);
            }
        }

        /// <summary>
        /// Scrolls back to a window starting at OriginalFirstYear/Month, clamped to
        /// MinDate/MaxDate, and restores the original focus. Example: original 2021-11 with 3 units
        /// ends at 2022-01, and a current first month of 2022-03 gives (2021 − 2022) × 12 + 11 − 3
        /// = −4.
        /// </summary>
        protected internal virtual void RestoreOriginalStatus()
        {
            this._addForOutOfControlTimer.Enabled = false;
            this._reduceForOutOfControlTimer.Enabled = false;

            int year = this.OriginalFirstYear;
            int month = this.OriginalFirstMonth;
            int nextYear = year;
            int nextMonth = month + this.Data.MonthDatas.Count - 1;
            // Carries overflow months into years: month 13 becomes January of the next year.
            for (; nextMonth > 12; nextMonth -= 12)
            {
                nextYear++;
            }
            // Free windows are shifted back under MaxDate and then raised to MinDate. Fixed
            // 12-month windows are instead raised so they do not end before MinDate and then
            // capped to start no later than MaxDate.
            if (this.Data.FirstMonthInView == Months.Default || this.Data.MonthDatas.Count < 12)
            {
                if (nextYear > this.Data.MaxDate.Year || (nextYear == this.Data.MaxDate.Year && nextMonth > this.Data.MaxDate.Month))
                {
                    year = this.Data.MaxDate.Year;
                    month = this.Data.MaxDate.Month + 1 - this.Data.MonthDatas.Count;
                    for (; month <= 0; month += 12)
                    {
                        year--;
                    }
                }
                if (year < this.Data.MinDate.Year || (year == this.Data.MinDate.Year && month < this.Data.MinDate.Month))
                {
                    year = this.Data.MinDate.Year;
                    month = this.Data.MinDate.Month;
                }
            }
            else
            {
                if (nextYear < this.Data.MinDate.Year || ((nextYear == this.Data.MinDate.Year && nextMonth < this.Data.MinDate.Month)))
                {
                    year = this.Data.MinDate.Year;
                    month = this.Data.MinDate.Month + 1 - this.Data.MonthDatas.Count;
                    for (; month <= 0; month += 12)
                    {
                        year--;
                    }
                }
                if (year > this.Data.MaxDate.Year || (year == this.Data.MaxDate.Year && month > this.Data.MaxDate.Month))
                {
                    year = this.Data.MaxDate.Year;
                    month = this.Data.MaxDate.Month;
                }
            }
            int scrollCount = (year - this.Data.MonthDatas[0].Year) * 12 + month - this.Data.MonthDatas[0].Month;
            this.Scroll(scrollCount, CalendarUnitView.ScrollLevel.Month, false, false);
            this.UpdateFocusDate(this.OriginalFocusDate, false);
        }

        /// <summary>
        /// The scroll bar is re-parented to this view on every call, and Value is set last so it is
        /// taken within the new range.
        /// </summary>
        public virtual void SetScrollBar(int mininum, int maxinum, int smallChange, int largeChange, int currentValue)
        {
            this._scrollBar.Parent = this;
            this._scrollBar.Minimum = mininum;
            this._scrollBar.Maximum = maxinum;
            this._scrollBar.SmallChange = smallChange;
            this._scrollBar.LargeChange = largeChange;
            this._scrollBar.Value = currentValue;
        }

        /// <summary>
        /// Applies a scroll bar move. Dragging the thumb (ThumbTrack) is ignored until it produces
        /// another event type. The bar value counts steps from an origin at MinDate (months, or
        /// years for a fixed 12-month window); the current distance from that origin is subtracted,
        /// and the difference is scrolled with focus update.
        /// </summary>
        public void ScrollBarViewScroll(object sender, ScrollEventArgs e)
        {
            if (e.Type == ScrollEventType.ThumbTrack)
            {
                return;
            }
            if (this.Data.CalendarType == CalendarType.MonthDay)
            {
                // case MonthDays: Apply after minus distance of MinDate to MonthDatas in first position;
                // case YearMonths:Minus dist of YearData[0].Value ;
                int year;
                int month;
                if (this.Data.MonthDatas.Count == 12 && this.Data.FirstMonthInView != Months.Default)
                {
                    year = this.Data.MinDate.Month < (int)this.Data.FirstMonthInView ? this.Data.MinDate.Year - 1 : this.Data.MinDate.Year;
                    month = (int)this.Data.FirstMonthInView;
                }
                else
                {
                    year = this.Data.MinDate.Year;
                    month = this.Data.MinDate.Month;
                }
                // Example: MinDate 2020-01 and first unit 2021-03 give distance 14; NewValue 16
                // scrolls +2 months. With a fixed April window and MinDate 2020-02 the origin year
                // is 2019, so a first unit in 2021 gives 2, and NewValue 3 scrolls +12 months.
                int distance = this.Data.MonthDatas.Count == 12 && this.Data.FirstMonthInView != Months.Default
                    ? (this.Data.MonthDatas[0].Year - year)
                    : (this.Data.MonthDatas[0].Year - year) * 12 + (this.Data.MonthDatas[0].Month - month);
                distance = distance < 0 ? 0 : distance;
                int scrollCount = this.Data.MonthDatas.Count == 12 && this.Data.FirstMonthInView != Months.Default ? (e.NewValue - distance) * 12 : (e.NewValue - distance);
                this.Scroll(scrollCount, CalendarUnitView.ScrollLevel.Month, true, false);
            }
            else
            {
                int firstMonthInView = 1;
                if (this.Data.CalendarYear == CalendarYear.Fiscal)
                {
                    firstMonthInView = (int)(this.Data.FirstFiscalMonth == Months.Default ? Months.April : this.Data.FirstFiscalMonth);
                }
                int minYear = this.Data.MinDate.Year;
                int minMonth = this.Data.MinDate.Month;
                if (minMonth < firstMonthInView)
                {
                    minYear--;
                }
                // Year mode: a year-zero first unit counts as year 0. Example: MinDate 2000-05 in
                // calendar years and first unit 2005 with NewValue 7 scroll 7 + 2000 − 2005 = 2.
                int min = (this.Data.YearDatas[0].IsInYearZero ? 0 : this.Data.YearDatas[0].Value.Year);
                int distance = e.NewValue + minYear - min;
                this.Scroll(distance, CalendarUnitView.ScrollLevel.Year, true, false);
            }
        }

        public void ScrollBarViewCurrentButtonClick(object sender, EventArgs e)
        {
            // The bar's current button moves to today (animating when possible), then asks the
            // data to delay the type change.
            this.OnToday(false);
            this.Data.DelayChangeCalendarType();
        }

        /// <summary>
        /// Moves focus and selection to today when today lies within MinDate/MaxDate; otherwise it
        /// does nothing. In month mode with animation (not from the legend) it snapshots, rewrites
        /// the months, slides only if a scroll happened, and then redraws the focus. reverse is set
        /// when today is before the current focus.
        /// </summary>
        public void OnToday(bool fromTodayLegend)
        {
            if (System.DateTime.Today > this.Data.MaxDate || System.DateTime.Today < this.Data.MinDate)
            {
                return;
            }
            if (this.Data.CalendarType == CalendarType.MonthDay)
            {
                if (!fromTodayLegend && this.SupportsScrollAnimation())
                {
                    MonthViewAnimationSnapshot datas = this.SaveSnapShot() as MonthViewAnimationSnapshot;
                    RegionSnapshot regions = this.GetCurrentRegionSnapshot(CalendarType.MonthDay);
                    bool reverse = DateTime.Today.CompareTo(this.Data.FocusDate) < 0;
                    bool isScroll;
                    bool isChanged;
                    DateTime originalFocusDate;
                    this.UpdateMonthData(out isScroll, out isChanged, out originalFocusDate, System.DateTime.Today, true);
                    if (isScroll)
                    {
                        MonthViewAnimationSnapshot newDatas = this.SaveSnapShot() as MonthViewAnimationSnapshot;
                        this.DrawAnimation(datas, newDatas, regions, reverse);
                    }
                    this.SetFocusDate(isScroll, isChanged, originalFocusDate);
                }
                else
                {
                    this.UpdateFocusDate(System.DateTime.Today, true);
                }
                // Selection is set after focus and redraw in both month-mode paths.
                UpdateSelectedDate(new DateTime[] { System.DateTime.Today }, CollectionChangeAction.Add);
            }
            else
            {
                if (!fromTodayLegend && this.SupportsScrollAnimation())
                {
                    YearViewAnimationSnapshot datas = this.SaveSnapShot() as YearViewAnimationSnapshot;
                    RegionSnapshot regions = this.GetCurrentRegionSnapshot(CalendarType.YearMonth);
                    bool reverse = DateTime.Today.CompareTo(this.Data.FocusDate) < 0;
                    bool isScroll = true;
                    // In year mode a slide is needed only when no unit shows today's year.
                    for (int i = 0; i < this.Data.YearDatas.Count; i++)
                    {
                        if (this.Data.YearDatas[i].Value.Year == System.DateTime.Today.Year)
                        {
                            isScroll = false;
                            break;
                        }
                    }

                    this.Data.YearDatas.Selector.FocusedItem = System.DateTime.Today;
                    // If setting the selection throws, the animated path returns before animating
                    // and the plain path ignores the error.
                    try
                    {
                        this.Data.YearDatas.Selector.SelectedDate = System.DateTime.Today;
                    }
                    catch
                    {
                        return;
                    }

                    if (isScroll)
                    {
                        YearViewAnimationSnapshot newDatas = this.SaveSnapShot() as YearViewAnimationSnapshot;
                        this.DrawAnimation(datas, newDatas, regions, reverse);
                    }
                }
                else
                {
                    this.Data.YearDatas.Selector.FocusedItem = System.DateTime.Today;
                    try
                    {
                        this.Data.YearDatas.Selector.SelectedDate = System.DateTime.Today;
                    }
                    catch
                    {

                    }
                }
            }
            
        }

        /// <summary>
        /// Reports the displayed dates. Year 0 and year 10000 are clamped into the DateTime range.
        /// ViewDay covers the displayed months and MinMaxDay also intersects with MinDate/MaxDate.
        /// Other types include the trailing days of a 6-row grid. Year mode covers whole years from
        /// the first to the last unit.
        /// </summary>
        public void GetDatesInView(out DateTime startDate, out DateTime endDate, PickDays type)
        {
            startDate = DateTime.MinValue;
            endDate = DateTime.MinValue;
            if (this.Data.CalendarType == CalendarType.MonthDay)
            {
                int sYear, sMonth, eYear, eMonth;
                this.Data.MonthDatas.GetDateRange(out sYear, out sMonth, out eYear, out eMonth);
                if (sYear <= 0)
                {
                    sYear = 1;
                    sMonth = 1;
                }
                if (eYear >= 10000)
                {
                    eYear = 9999;
                    eMonth = 12;
                }
                if (type == PickDays.ViewDay || type == PickDays.MinMaxDay)
                {
                    startDate = new DateTime(sYear, sMonth, 1);
                    endDate = new DateTime(eYear, eMonth, DateTime.DaysInMonth(eYear, eMonth));
                    if (type == PickDays.MinMaxDay)
                    {
                        startDate = this.Data.MinDate > startDate ? this.Data.MinDate : startDate;
                        endDate = this.Data.MaxDate < endDate ? this.Data.MaxDate : endDate;
                    }
                }
                else
                {
                    int firstDay = (int)(new DateTime(sYear, sMonth, 1).DayOfWeek);
                    int days = DateTime.DaysInMonth(sYear, sMonth);
                    int preInterval;
                    // A 28-day month starting on the first weekday fits exactly four rows; with
                    // EmptyRows.Auto a whole leading week of the previous month is shown.
                    if ((int)this.Data.MonthDatas.InternalFirstDayOfWeek == firstDay && days == 28)
                    {
                        if (this.Data.EmptyRows == EmptyRows.Auto)
                        {
                            preInterval = 7;
                        }
                        else
                        {
                            preInterval = 0;
                        }
                    }
                    else
                    {
                        // Leading cells before the 1st. Example: with Sunday first and a month
                        // starting Wednesday it is 3, so March 2023 starts from February 26.
                        preInterval = firstDay >= (int)this.Data.MonthDatas.InternalFirstDayOfWeek ? firstDay - (int)this.Data.MonthDatas.InternalFirstDayOfWeek : 7 - (int)this.Data.MonthDatas.InternalFirstDayOfWeek + firstDay;
                    }
                    firstDay = (int)(new DateTime(eYear, eMonth, 1).DayOfWeek);
                    days = DateTime.DaysInMonth(eYear, eMonth);
                    int postInterval;
                    if ((int)this.Data.MonthDatas.InternalFirstDayOfWeek == firstDay && days == 28)
                    {
                        if (this.Data.EmptyRows == EmptyRows.Auto)
                        {
                            postInterval = 7;
                        }
                        else
                        {
                            postInterval = 0;
                        }
                    }
                    else
                    {
                        postInterval = firstDay >= (int)this.Data.MonthDatas.InternalFirstDayOfWeek ? firstDay - (int)this.Data.MonthDatas.InternalFirstDayOfWeek : 7 - (int)this.Data.MonthDatas.InternalFirstDayOfWeek + firstDay;
                    }

                    // Next-month days that fill the last unit's six rows. Example: 42 − 3 − 31 =
                    // 8, so a March 2023 unit ends April 8.
                    int lastDay = 6 * 7 - postInterval - days;

                    if (preInterval == 0)
                    {
                        startDate = new DateTime(sYear, sMonth, 1);
                    }
                    else if (sYear > 1 || sMonth > 1)
                    {
                        DateTime tmp = new DateTime(sYear, sMonth, 1).AddMonths(-1);
                        sYear = tmp.Year;
                        sMonth = tmp.Month;
                        startDate = new DateTime(sYear, sMonth, DateTime.DaysInMonth(sYear, sMonth) - preInterval + 1);
                    }
                    else
                    {
                        startDate = new DateTime(sYear, sMonth, 1);
                    }
                    if (lastDay == 0)
                    {
                        endDate = new DateTime(eYear, eMonth, DateTime.DaysInMonth(eYear, eMonth));
                    }
                    else
                    {
                        // December 9999 has no next month, so the range ends on the 31st.
                        if (eYear < 9999 || eMonth < 12)
                        {
                            DateTime tmp = new DateTime(eYear, eMonth, 1).AddMonths(+1);
                            eYear = tmp.Year;
                            eMonth = tmp.Month;
                            endDate = new DateTime(eYear, eMonth, lastDay);
                        }
                        else
                        {
                            endDate = new DateTime(eYear, eMonth, 31);
                        }
                    }
                }
            }
            else
            {
                int sYear, sMonth, eYear, eMonth;
                this.Data.YearDatas.GetDateRange(out sYear, out sMonth, out eYear, out eMonth, false);
                if (sYear <= 0)
                {
                    sYear = 1;
                }
                if (eYear >= 10000)
                {
                    eYear = 9999;
                }
                startDate = new DateTime(sYear, 1, 1);
                endDate = new DateTime(eYear, 12, 31);
                if (type == PickDays.MinMaxDay)
                {
                    startDate = this.Data.MinDate > startDate ? this.Data.MinDate : startDate;
                    endDate = this.Data.MaxDate < endDate ? this.Data.MaxDate : endDate;
                }
            }
        }

        /// <summary>
        /// Date under a point in this view's coordinates. In year mode it is the month item under
        /// the point inside a unit's item grid. In month mode it is the day under the point, where
        /// blank, out-of-range and year 0/10000 cells give null while trailing days of neighbouring
        /// months count.
        /// </summary>
        public DateTime? DateFromPoint(Point point)

        {
            if (this.Data.CalendarType == CalendarType.YearMonth)
            {
                for (int i = 0; i < this.Data.YearDatas.Count; i++)
                {
                    YearView view = GetYearView(this.Data.YearDatas[i]);
                    if (view != null)
                    {
                        Rectangle bounds = new Rectangle(view.Location, view.Size);
                        if (bounds.Contains(point))
                        {
                            Point pt = CalendarCoordinateConvert.PointControlToView(view, point);
                            Rectangle recValid = view.Data.InternalLines.Bounds;
                            if (recValid.Contains(pt))
                            {
                                int index = view.GetDateItemIndex(pt);
                                DateTime? d = view.Data.GetItemValue(index);
                                if (d.HasValue)
                                {
                                    return d.Value;
                                }
                            }
                        }
                    }
                }
                return null;
            }
            else
            {
                int i = 0;
                for (; i < this.Data.MonthDatas.Count; i++)
                {
                    Rectangle bounds = new Rectangle(GetMonthView(this.Data.MonthDatas[i]).Location, GetMonthView(this.Data.MonthDatas[i]).Size);
                    if (bounds.Contains(point))
                    {
                        break;
                    }
                }
                if (i == this.Data.MonthDatas.Count)
                {
                    return null;
                }
                else
                {
                    DateTime? d;
                    MonthDayType type;
                    GetMonthView(this.Data.MonthDatas[i]).PointInView(CalendarCoordinateConvert.PointControlToView(GetMonthView(this.Data.MonthDatas[i]), point), out d, out type);
                    switch (type)
                    {
                        case MonthDayType.OutSide:
                        case MonthDayType.PreBlank:
                        case MonthDayType.PostBlank:
                        case MonthDayType.YearTenThousand:
                        case MonthDayType.YearZero:
                            {
                                return null;
                            }
                    }
                    return d;
                }

            }
        }

        public void ScrollMonth(int monthOffset)
        {
            // Year mode scrolls whole years: the offset is divided by 12 with truncation toward
            // zero, so 13 gives 1 and −5 gives 0.
            if (this.Data.CalendarType == CalendarType.YearMonth)
            {
                this.ScrollYear(monthOffset / 12);
            }
            else
            {
                // With a 12-unit grid and a set FirstMonthInView the offset is scrolled as years.
                if (this.Data.CalendarDimensions.Height * this.Data.CalendarDimensions.Width == 12
                    && this.Data.FirstMonthInView != Months.Default)
                {
                    this.ScrollYear(monthOffset);
                }
                else
                {
                    this.Scroll(monthOffset, CalendarUnitView.ScrollLevel.Month, true, false);
                }
            }
        }

        public void ScrollYear(int yearOffset)
        {
            // Month mode scrolls 12 months per year; both paths update the focus.
            if (this.Data.CalendarType == CalendarType.MonthDay)
            {
                this.Scroll(yearOffset * 12, CalendarUnitView.ScrollLevel.Month, true, false);
            }
            else
            {
                this.Scroll(yearOffset, CalendarUnitView.ScrollLevel.Year, true, false);
            }
        }

        public GrapeCity.Win.Spread.InputMan.CellType.DayOfWeek DayOfWeekFromPoint(Point point)
        {
            DateTime? value = DateFromPoint(point);
            // NotSet when no date is under the point; otherwise the System.DayOfWeek value is cast
            // to the library's DayOfWeek.
            return value.HasValue ? (GrapeCity.Win.Spread.InputMan.CellType.DayOfWeek)value.Value.DayOfWeek : GrapeCity.Win.Spread.InputMan.CellType.DayOfWeek.NotSet;
        }

        protected internal virtual void OnScrolled(ScrolledEventArgs e)
        {
            // Scrolled is not raised while the calendar type is changing.
            if (this.Scrolled != null && !this._preventEventsWhenChangeCalendarType)  // events are suppressed while the calendar type changes
            {
                this.Scrolled(this, e);

            }
        }

        protected virtual void OnClickDate(ClickDateEventArgs e)
        {
            if (this.ClickDate != null)
            {
                this.ClickDate(this, e);
            }
        }

        public void MonthViewClick(object sender, EventArgs e)
        {
            // Month view clicks are handled by this view's OnClick, which works out the date from
            // the cursor itself.
            this.OnClick(e);
        }

        // Records which mouse button made the click.
        protected override void OnPreviewMouseClick(MouseEventArgs e, ElementMessageContext context)
        {
            // Recorded before the base handling so that OnClick, raised later, can require the
            // left button.
            MouseButton = e.Button;
            base.OnPreviewMouseClick(e, context);
        }

        // Clears the recorded mouse button.
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The button and the legend flag are cleared after the base mouse-up handling.
            base.OnMouseUp(e);
            MouseButton = MouseButtons.None;
            _mouseDownOnTodayLegend = false;
        }
        protected override void OnClick(EventArgs e)
        {
            // The cursor position, not event data, decides what was clicked.
            Point p = CalendarCoordinateConvert.PointScreenToView(this, Control.MousePosition);

            if (this.Data.ShowToday)
            {
                // The legend click needs both the earlier mouse-down on the legend and the cursor
                // still on it; the hit test below still runs afterwards.
                if (this.Data.TodayLegend.DisplayRectangle.Contains(p) && _mouseDownOnTodayLegend)
                {
                    OnClickTodayLegend(e);
                }
            }

            GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control child = this.GetChildAtPoint(p, true);
            if (child != null)
            {
                if (child is MonthView)
                {
                    MonthView monthview = (MonthView)child;
                    p = CalendarCoordinateConvert.PointScreenToView(monthview, Control.MousePosition);
                    DateTime? d;
                    MonthDayType type;
                    monthview.PointInView(p, out d, out type);
                    // A mouse-up from the nav tip swallows exactly one click and resets the flag.
                    if (this.IsNavTipMouseUp)
                    {
                        this.IsNavTipMouseUp = false;
                        return;
                    }
                    if (MouseButton == MouseButtons.Left)
                    {
                        // ClickDate is raised only for left clicks on a real or trailing day.
                        if (type == MonthDayType.ValidDay || type == MonthDayType.PreTrail || type == MonthDayType.PostTrail)
                        {
                            if (d.HasValue)
                            {
                                this.OnClickDate(new ClickDateEventArgs(d.Value));
                            }
                        }
                    }
                }
            }
        }

        public GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control GetChildAtPoint(Point point, bool isVisible)
        {
            // The isVisible argument is not used; a hit that is not a Control yields null.
            return Visual.HitTest(this, point) as GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;
        }

        protected virtual void OnClickTodayLegend(EventArgs e)
        {
            // Moves to today without animation, asks the data to delay the type change, and then
            // raises ClickTodayLegend.
            this.OnToday(true);
            this.Data.DelayChangeCalendarType();

            if (this.ClickTodayLegend != null)
            {
                this.ClickTodayLegend(this, e);
            }
        }

        protected virtual void OnDoubleClickDate(ClickDateEventArgs e)
        {
            if (this.DoubleClickDate != null)
            {
                this.DoubleClickDate(this, e);
            }
        }

        public void MonthViewDoubleClick(object sender, EventArgs e)
        {
            // Month view double-clicks are handled by this view's OnDoubleClick, as single clicks
            // are.
            this.OnDoubleClick(e);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            // Same cursor hit test and checks as OnClick, raising DoubleClickDate instead.
            Point p = CalendarCoordinateConvert.PointScreenToView(this, Control.MousePosition);

            GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control child = this.GetChildAtPoint(p, true);
            if (child != null)
            {
                if (child is MonthView)
                {
                    MonthView monthview = (MonthView)child;
                    p = CalendarCoordinateConvert.PointScreenToView(monthview, Control.MousePosition);
                    DateTime? d;
                    MonthDayType type;
                    monthview.PointInView(p, out d, out type);
                    if (this.IsNavTipMouseUp)
                    {
                        this.IsNavTipMouseUp = false;
                        return;
                    }
                    if (MouseButton == MouseButtons.Left)
                    {
                        if (type == MonthDayType.ValidDay || type == MonthDayType.PreTrail || type == MonthDayType.PostTrail)
                        {
                            if (d.HasValue)
                            {
                                this.OnDoubleClickDate(new ClickDateEventArgs(d.Value));
                            }
                        }
                    }
                }
            }
        }

        internal void DeactiveSelectale()
        {
            // Turns off Selectable again, as the constructor does.
            this.SetStyle(GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles.Selectable, false);
        }
        internal void Draw(Rectangle itemRect)
        {
            // Partial repaint of the given rectangle, skipped while Redraw is off.
            if (this.Redraw)
                this.Refresh(itemRect, true);
        }

        /// <summary>
        /// Maps an actual length in pixels to the length to display.
        /// </summary>
        internal delegate int GetDropDownDisplayLength(int actualLength);

        internal int CalculateDisplayLength(int actualHeight)
        {
            // Without a delegate the length is returned unchanged.
            return CalculateDisplayLengthDelegate == null?actualHeight:CalculateDisplayLengthDelegate(actualHeight);
        }

        internal int DisplayHorizontalScrollBarHeight
        {
            // Scroll bar thickness follows the system metric, scaled through the delegate.
            get { return CalculateDisplayLength(SystemInformation.HorizontalScrollBarHeight);}
        }

        internal int DisplayVerticalScrollBarWidth
        {
            get { return CalculateDisplayLength(SystemInformation.VerticalScrollBarWidth); }
        }

        /// <summary>
        /// Scales the grip to its display size while keeping its outer corner fixed: right corners
        /// move X left by the growth and bottom corners move Y up. Example: (283,133,17,17)
        /// bottom-right scaled to 25 gives (275,125,25,25).
        /// </summary>
        private Rectangle GetDisplaySizeGripperBounds(Rectangle sizeGripperBounds, SizeGripMode sizeGripMode)
        {
            Rectangle displaySizeGripperBounds = sizeGripperBounds;
            
            int cx = CalculateDisplayLength(sizeGripperBounds.Width);
            int cy = CalculateDisplayLength(sizeGripperBounds.Height);

            displaySizeGripperBounds.Width = cx;
            displaySizeGripperBounds.Height = cy;

            switch (sizeGripMode)
            {
                case SizeGripMode.BottomRightConer:
                    displaySizeGripperBounds.X = sizeGripperBounds.X - (cx - sizeGripperBounds.Width);
                    displaySizeGripperBounds.Y = sizeGripperBounds.Y - (cy - sizeGripperBounds.Height);
                    break;
                case SizeGripMode.BottomLeftConer:
                    displaySizeGripperBounds.Y = sizeGripperBounds.Y - (cy - sizeGripperBounds.Height);
                    break;
                case SizeGripMode.TopRightConer:
                    displaySizeGripperBounds.X = sizeGripperBounds.X - (cx - sizeGripperBounds.Width);
                    break;
                case SizeGripMode.TopLeftCorner:
                    break;
            }
            return displaySizeGripperBounds;
        }
        [ObfuscationAttribute(Exclude = true)]
        protected override void OnPreviewGestureNotify(GestureEventArgs e, ElementMessageContext context)
        {
            // Only gestures that come from the host container switch gesture support, depending on
            // where they start.
            base.OnPreviewGestureNotify(e, context);
            if (context.OriginalSource == this.Container)
            {
                UpdateGestureSupportSettings(this.ShouldProcessGesture(e.Location));
            }
        }

        /// <summary>
        /// A gesture is handled only inside the view's bounds; in a frame container, a point on the
        /// size grip is excluded.
        /// </summary>
        protected virtual bool ShouldProcessGesture(Point position)
        {
            bool result = false;
            if (new Rectangle(Location, Size).Contains(PointContainerToVisual(position)))
            {
                var frameElementContainer = Container as FrameElementContainer;
                if (frameElementContainer!=null)
                    return !frameElementContainer.GetSizeGripBounds().Contains(PointContainerToVisual(position));
                else
                    result = true;
            }
            return result;
        }

        /// <summary>
        /// Enables or disables gestures on a WindowsGestureDevice host. On the first enable with
        /// nothing configured, zoom and pan are set up with fixed pan flags, and later enables keep
        /// what is there.
        /// </summary>
        public virtual void UpdateGestureSupportSettings(bool enable)
        {
            if (Container == null) return;
            var result = Container.Gesture as WindowsGestureDevice;
            if (result != null)
            {
                if (enable)
                {
                    if (result.SupportedGestures == null || result.SupportedGestures.Length == 0)
                    {
                        result.SupportedGestures = new GestureType[] {GestureType.ZOOM, GestureType.PAN};
                        result.FlagPanWant = 15u;
                        result.FlagPanBlock = 16u;
                    }
                    result.Enabled = true;
                }
                else
                {
                    result.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Time the touch-zoom suspension was lifted; the suspension is extended for 500 ms after
        /// it.
        /// </summary>
        private DateTime _lastTouchTime;
        private bool _mouseWheelSuspendedWhenTouchZoom;

        internal bool MouseWheelSuspendedWhenTouchZoom
        {
            // True while suspended and for 500 ms after the suspension was lifted, so a wheel
            // event just after a touch zoom is ignored. Example: cleared at t, a wheel event at t
            // + 300 ms is still blocked.
            get { return this._mouseWheelSuspendedWhenTouchZoom || (DateTime.Now - this._lastTouchTime).TotalMilliseconds <= 500; }
            set
            {
                // Setting the same value does nothing, so the 500 ms window is not restarted.
                if (this._mouseWheelSuspendedWhenTouchZoom == value)
                    return;
                this._mouseWheelSuspendedWhenTouchZoom = value;
                if (!value)
                {
                    // The time is stamped only when suspension ends, starting the grace period.
                    this._lastTouchTime = DateTime.Now;
                }
            }
        }
    }
}
