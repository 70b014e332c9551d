/*
 * Turns a mouse drag into automatic scrolling while the pointer is held outside a "silent" region
 * of a view. A drag action watches mouse, key, focus and control-state events and raises Begin,
 * Pause, Continue and End. The controller starts the roller on Begin and Continue and stops it on
 * End and Pause. While it runs, the roller's Roll events go to a processor that shifts the view's
 * logical viewport. The roller's step size comes from how far the mouse is past the silent
 * region's edge, as measured by an element-based distance object. Two factory methods wire these
 * pieces together, one for an editor view and one for a list.
 */
namespace GrapeCity.Win.Views
{
    #region 导入命名空间

    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
    using GrapeCity.Win.Views.MVC;
    using Control = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;

    #endregion 导入命名空间

    /// <summary>
    /// Owns one drag source, one roller and one processor, and relays events between them; it keeps
    /// no drag state of its own. Instances are built only through the static factory methods,
    /// because the constructor is private.
    /// </summary>
    internal class DragRollController : INotifyPropertyChanged, IDisposable
    {

        #region MyMember

        private DragRollController()
        {
        }

        /// <summary>
        /// Each of the drag action and the roller is subscribed to only while it is assigned, and
        /// the property setters swap those subscriptions.
        /// </summary>
        private IDragAction _dragAction;
        private Roller _roller;
        private IRollProcessor _rollProcesser;
        private bool _enabled = true;

        #endregion MyMember

        #region MyProperties

        public IDragAction Drag
        {
            get
            {
                return _dragAction;
            }
            set
            {
                // Assigning the same instance again returns early, so handlers are never attached
                // twice and no change notification is raised.
                if (_dragAction == value) return;
                if (_dragAction != null)
                {
                    _dragAction.Begin -= OnDragBegin;
                    _dragAction.End -= OnDragEnd;
                    _dragAction.Continue -= OnDragContinue;
                    _dragAction.Pause -= OnDragPause;
                }
                _dragAction = value;
                if (_dragAction != null)
                {
                    _dragAction.Begin += OnDragBegin;
                    _dragAction.End += OnDragEnd;
                    _dragAction.Continue += OnDragContinue;
                    _dragAction.Pause += OnDragPause;
                }
                OnPropertyChanged(new PropertyChangedEventArgs("Drag"));
            }
        }

        public Roller Roller
        {
            get
            {
                return _roller;
            }
            set
            {
                if (_roller == value) return;
                if (_roller != null)
                {
                    _roller.Roll -= OnRoll;
                    // The outgoing roller is stopped as well as detached, so it cannot keep
                    // scrolling after it has been replaced.
                    _roller.Stop();
                }
                _roller = value;
                if (_roller != null)
                {
                    _roller.Roll += OnRoll;
                }
                OnPropertyChanged(new PropertyChangedEventArgs("Roller"));
            }
        }

        public IRollProcessor Processor
        {
            get { return _rollProcesser; }
            // Unlike Drag and Roller, there are no events to rewire here, so the setter only
            // stores the value and notifies.
            set
            {
                _rollProcesser = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Processor"));
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                // Disabling stops a running roller at once. Re-enabling does not restart it;
                // rolling resumes only on the next Begin or Continue from the drag action.
                if (!_enabled)
                {
                    if (Roller != null && Roller.IsRolling)
                        Roller.Stop();
                }
            }
        }

        #endregion MyProperties

        #region Event Handlers

        /// <summary>
        /// Begin and Continue both start the roller, and End and Pause both stop it, so a paused
        /// drag looks the same as an ended one to the roller. While Enabled is false, every drag
        /// event is ignored.
        /// </summary>
        private void OnDragBegin(object sender, EventArgs e)
        {
            if (Roller != null && Enabled)
                Roller.Start();
        }

        private void OnDragEnd(object sender, EventArgs e)
        {
            if (Roller != null && Enabled)
                Roller.Stop();
        }

        private void OnDragContinue(object sender, EventArgs e)
        {
            if (Roller != null && Enabled)
                Roller.Start();
        }

        private void OnDragPause(object sender, EventArgs e)
        {
            if (Roller != null && Enabled)
                Roller.Stop();
        }

        /// <summary>
        /// Each roller tick becomes a viewport move. The roller itself is passed as sender so the
        /// processor can read its step spacing.
        /// </summary>
        private void OnRoll(object sender, RollEventArgs e)
        {
            if (Processor != null && Enabled)
                Processor.Process(sender, e);
        }

        #endregion

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised by the Drag, Roller and Processor setters. Changing Enabled raises no
        /// notification.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        #endregion INotifyPropertyChanged 成员

        #region IDisposable 成员

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the roller and detaches from it, detaches all four drag handlers, and disposes
        /// the drag action only if it implements IDisposable. The processor is left untouched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_roller != null)
                {
                    _roller.Dispose();
                    _roller.Roll -= OnRoll;
                }
                if (_dragAction != null)
                {
                    _dragAction.Begin -= OnDragBegin;
                    _dragAction.End -= OnDragEnd;
                    _dragAction.Continue -= OnDragContinue;
                    _dragAction.Pause -= OnDragPause;
                    if (_dragAction is IDisposable)
                    {
                        (_dragAction as IDisposable).Dispose();
                    }
                }
            }
        }

        #endregion IDisposable 成员

        #region Static Factory Method

        /// <summary>
        /// Builds the controller for an editor view: a vertical-only roller driven by the mouse
        /// distance from the editor's text area. Each roll moves the editor's viewport.
        /// </summary>
        public static DragRollController CreateEditorDragRollController(EditorView editor)
        {
            var result = new DragRollController();
            var distance = new ElementMouseDistance(editor);
            var mouseDragAction = new ControlMouseDragAction(editor);
            // The Roller setter hooks OnRoll here. From this point, Drag events and Roll ticks
            // flow through the controller.
            result.Roller = new DistanceAwareRoller(distance);
            result.Drag = mouseDragAction;
            result.Processor = new ScrollableRollProcessor(editor);
            result.Roller.HorizontalRollEnabled = false;
            // The distance starts out as int.MinValue to int.MaxValue. Setting the minimum first
            // keeps each setter's check against the other bound satisfied. The result is that one
            // tick moves at most 100 steps either way.
            distance.MinimumDistance = -100;
            distance.MaximumDistance = 100;
            // The silent region is recomputed on every distance query, so it follows resizes and
            // padding or line-height changes without rewiring.
            distance.CustomSlientRegion(() =>
                                            {
                                                var baseClient = Alignmentor.DeflateRectangle(editor.ClientRectangle,
                                                                                              editor.Padding);
                                                int lineHeight = editor.LineHeight;
                                                // The height is trimmed to a whole number of lines.
                                                // For example, a 95-pixel area with 20-pixel lines
                                                // becomes 80 pixels, so scrolling starts as soon as
                                                // the pointer goes below the last fully visible
                                                // line. An area no taller than one line is left as
                                                // it is.
                                                if (baseClient.Height > lineHeight)
                                                    baseClient.Height -= baseClient.Height % lineHeight; //对齐到行高界
                                                return baseClient;
                                            });
            // The editor keeps dragging through key presses and focus loss, ends on another mouse
            // press or a wheel turn, and accepts a drag that starts with a double click.
            mouseDragAction.EndDragOnKeyDown = false;
            mouseDragAction.EndDragOnMouseDown = true;
            mouseDragAction.EndDragOnLostFocus = false;
            mouseDragAction.EndDragWhenMouseWheel = true;
            mouseDragAction.PauseDragOnKeyDown = false;
            mouseDragAction.CanDragWhenDblClick = true;
            return result;
        }

        /// <summary>
        /// Builds the controller for a list. The drag only arms when a press lands inside the list
        /// view's work area, and the same work area is the silent region. So the list scrolls
        /// whenever the pointer leaves its visible items.
        /// </summary>
        public static DragRollController CreateListDragRollController(ListController list)
        {
            var result = new DragRollController();
            var distance = new ElementMouseDistance(list.Owner);
            var mouseDragAction = new ListControllerMouseDragAction(list.Owner);
            mouseDragAction.CustomControlRectangle(() => list.View.WorkArea);
            result.Roller = new DistanceAwareRoller(distance);
            result.Drag = mouseDragAction;
            result.Processor = new ScrollableRollProcessor(list.View);
            distance.MinimumDistance = -100;
            distance.MaximumDistance = 100;
            distance.CustomSlientRegion(() => list.View.WorkArea);
            // EndDragOnKeyDown is cleared before PauseDragOnKeyDown is set, because either setter
            // throws when both would be true. A key press therefore pauses rolling, and the next
            // left-button move continues it.
            mouseDragAction.EndDragOnKeyDown = false;
            mouseDragAction.EndDragOnMouseDown = true;
            mouseDragAction.EndDragOnLostFocus = true;
            mouseDragAction.EndDragWhenMouseWheel = true;
            mouseDragAction.PauseDragOnKeyDown = true;
            mouseDragAction.CanDragWhenDblClick = false;
            result.Roller.HorizontalRollEnabled = false;
            return result;
        }

        #endregion

        #region nested classes

        /// <summary>
        /// Moves an IScrollable's logical viewport by the roll steps, then clamps it to the logical
        /// content size.
        /// </summary>
        internal class ScrollableRollProcessor : IRollProcessor
        {
            private readonly IScrollable _scrollableObj;

            public ScrollableRollProcessor(IScrollable scrollableObj)
            {
                _scrollableObj = scrollableObj;
            }

            /// <summary>
            /// Does nothing without a scrollable target.
            /// </summary>
            public void Process(object sender, RollEventArgs e)
            {
                if (_scrollableObj == null)
                    return;
                var roller = sender as Roller;
                Point moveTo = _scrollableObj.LogicViewPort.Location;
                // Without a Roller sender, the step counts are applied as raw offsets in logical
                // units.
                if (roller == null)
                {
                    moveTo.Offset(e.HorizontalRollSteps, e.VerticalRollSteps);
                }
                else
                {
                    // When the roller's step spacing differs from the target's small-change
                    // values, this tick only copies those values into the roller and does not
                    // move. The first tick after a mismatch is therefore spent synchronizing.
                    if (roller.VerticalStepSpace != _scrollableObj.VerticalSmallChange ||
                        roller.HorizontalStepSpace != _scrollableObj.HorizonalSmallChange)
                    {
                        roller.VerticalStepSpace = _scrollableObj.VerticalSmallChange;
                        roller.HorizontalStepSpace = _scrollableObj.HorizonalSmallChange;
                        return;
                    }
                    // For example, 3 vertical steps at a spacing of 20 move the viewport down 60
                    // units.
                    moveTo.Offset(e.HorizontalRollSteps * roller.HorizontalStepSpace,
                                  e.VerticalRollSteps * roller.VerticalStepSpace);
                }  
                // The far-edge clamp comes first and the zero clamp second, so content smaller
                // than the viewport pins the position to 0. For example, with a content height of
                // 500, a viewport height of 200 and a target Y of 310, the bottom would sit at
                // 510, so Y becomes 300.
                if (moveTo.X + _scrollableObj.LogicViewPort.Width > _scrollableObj.LogicSize.Width)
                    moveTo.X = _scrollableObj.LogicSize.Width - _scrollableObj.LogicViewPort.Width;
                if (moveTo.X < 0) moveTo.X = 0;
                if (moveTo.Y + _scrollableObj.LogicViewPort.Height > _scrollableObj.LogicSize.Height)
                    moveTo.Y = _scrollableObj.LogicSize.Height - _scrollableObj.LogicViewPort.Height;
                if (moveTo.Y < 0) moveTo.Y = 0;
                // Only the location changes, and the viewport size is preserved. The result is
                // written back as a new rectangle.
                _scrollableObj.LogicViewPort = new Rectangle(moveTo, _scrollableObj.LogicViewPort.Size);
                
            }
        }

        /// <summary>
        /// Receives each Roll event from the controller. The sender is the roller that raised it.
        /// </summary>
        internal interface IRollProcessor
        {
            void Process(object sender, RollEventArgs e);
        }

        /// <summary>
        /// A roller that takes its horizontal and vertical distances from an IDistance when one is
        /// set, and falls back to the base Roller's own measurement otherwise.
        /// </summary>
        internal class DistanceAwareRoller : Roller
        {
            public IDistance Distance
            {
                get { return _distance; }
                set { _distance = value; }
            }

            private IDistance _distance;

            public DistanceAwareRoller(IDistance distance)
            {
                _distance = distance;
            }

            protected override int GetHorizontalDistance()
            {
                if (_distance != null)
                {
                    return _distance.HorizontalDistance;
                }
                return base.GetHorizontalDistance();
            }

            protected override int GetVerticalDistance()
            {
                if (_distance != null)
                {
                    return _distance.VerticalDistance;
                }
                return base.GetVerticalDistance();
            }
        }

        /// <summary>
        /// A signed distance per axis. Zero means no roll; the sign gives the direction.
        /// </summary>
        internal interface IDistance
        {
            int HorizontalDistance { get; }
            int VerticalDistance { get; }
        }

        /// <summary>
        /// Begin and Continue make the controller start rolling, and End and Pause make it stop.
        /// IsDragging tells whether a drag is active.
        /// </summary>
        internal interface IDragAction
        {
            event EventHandler Begin;

            event EventHandler End;

            event EventHandler Pause;

            event EventHandler Continue;

            bool IsDragging { get; }
        }

        /// <summary>
        /// Measures how far the mouse pointer is outside a silent rectangle, in the element's own
        /// coordinates. The distance is scaled by Factor and clamped to the Minimum and Maximum
        /// bounds.
        /// </summary>
        internal class ElementMouseDistance : IDistance
        {
            readonly IElement _element;

            private QuerySilentRegion _querySilentRegion;

            public ElementMouseDistance(IElement element)
            {
                if (element == null)
                    throw new ArgumentNullException();
                _element = element;
            }

            /// <summary>
            /// A custom region replaces the default one computed from the element's visual.
            /// RestoreDefaultSlientRegion returns to that default.
            /// </summary>
            public void CustomSlientRegion(QuerySilentRegion customQueryDelegate)
            {
                _querySilentRegion = customQueryDelegate;
            }

            public void RestoreDefaultSlientRegion()
            {
                _querySilentRegion = null;
            }

            internal delegate Rectangle QuerySilentRegion();

            protected IElement Element
            {
                get { return _element; }
            }

            protected Point MousePosition
            {
                get
                {
                    // The screen position is converted to the container's client coordinates only
                    // when the container is a WinForms control, and then mapped into element
                    // coordinates.
                    var mp = System.Windows.Forms.Control.MousePosition;
                    if (_element.Container is System.Windows.Forms.Control)
                        mp = (_element.Container as System.Windows.Forms.Control).PointToClient(mp);
                    return DisplayDevice.PointContainerToElement(_element, mp);
                }
            }

            protected Rectangle SilentArea
            {
                get
                {
                    // A custom delegate wins. Without one, the area is the control's client
                    // rectangle, or a rectangle of the visual's size at the origin. An element
                    // with no visual gives Rectangle.Empty.
                    if (_querySilentRegion != null)
                        return _querySilentRegion();
                    var visual = _element.Query<IVisual>();
                    if (visual != null)
                    {
                        if (visual is Control)
                            return (visual as Control).ClientRectangle;
                        return new Rectangle(Point.Empty, visual.Size);
                    }
                    return Rectangle.Empty;
                }
            }

            private int _maximumDistance = int.MaxValue;

            public int MaximumDistance
            {
                get { return _maximumDistance; }
                set
                {
                    // Each bound is checked against the other, so the order of assignment matters.
                    // For example, setting MaximumDistance to 50 while MinimumDistance is 80
                    // throws.
                    if (value < MinimumDistance)
                        throw new ArgumentOutOfRangeException("MaximumDistance",
                            SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "MaximumDistance",
                                value.ToString(), MinimumDistance));
                    _maximumDistance = value;
                }
            }

            private int _minimumDistance = int.MinValue;

            public int MinimumDistance
            {
                get { return _minimumDistance; }
                set
                {
                    if (value > MaximumDistance)
                        throw new ArgumentOutOfRangeException("MinimumDistance",
                            SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument", "MinimumDistance",
                                value.ToString(), MaximumDistance));
                    _minimumDistance = value;
                }
            }

            private float _factor = 1.0f;

            /// <summary>
            /// Scales the raw pixel distance before clamping. The default of 1.0 leaves it
            /// unchanged.
            /// </summary>
            public float Factor
            {
                get { return _factor; }
                set { _factor = value; }
            }

            /// <summary>
            /// Negative when the pointer is left of the area, positive when it is right of it, and
            /// zero when it is inside either edge. For example, X = 10 with a left edge of 30 gives
            /// -20 before Amend.
            /// </summary>
            public int HorizontalDistance
            {
                get
                {
                    var p = MousePosition;
                    var silent = SilentArea;
                    if (p.X < silent.Left)
                    {
                        return Amend(p.X - silent.Left);
                    }
                    if (p.X > silent.Right)
                        return Amend(p.X - silent.Right);
                    return 0;
                }
            }

            /// <summary>
            /// Same rule on the Y axis. For example, Y = 350 with a bottom of 300 gives 50, and
            /// with the factories' limits Y = 500 gives 200, which is clamped to 100.
            /// </summary>
            public int VerticalDistance
            {
                get
                {
                    var p = MousePosition;
                    var silent = SilentArea;
                    if (p.Y < silent.Top)
                        return Amend(p.Y - silent.Top);
                    else if (p.Y > silent.Bottom)
                        return Amend(p.Y - silent.Bottom);
                    return 0;
                }
            }

            private int Amend(int originalDistance)
            {
                // The cast truncates toward zero, so with a factor of 0.5 a distance of -3 becomes
                // -1.
                var d = (int)((double)originalDistance * _factor);
                if (d > _maximumDistance) return _maximumDistance;
                if (d < _minimumDistance) return _minimumDistance;
                return d;
            }
        }

        /// <summary>
        /// Tracks a left-button drag on a control. A press arms the drag, and the first left-button
        /// move raises Begin. Various control and input events end or pause the drag. Mouse events
        /// come from the element's control, while wheel, key and focus events come from the
        /// handle-focus element's control.
        /// </summary>
        private class ControlMouseDragAction : IDragAction, IDisposable
        {
            #region Member

            private IElement _element;
            private IElement _handleFocusElement;

            private QueryCustomRect _queryCustomRect;

            #endregion

            internal delegate Rectangle QueryCustomRect();

            /// <summary>
            /// One flag set holds both the configuration switches and the runtime state bits
            /// (Dragging, Paused and DraggingButNotStartYet).
            /// </summary>
            private GrapeCity.Framework.Spread.InputMan.CellType.FlagSet Attributes;
            private const FlagSet.Flags AttrCanDragWhenDblClick = FlagSet.Flags.Flag1;
            //默认不允许双击执行Drag动作

            private const FlagSet.Flags AttrEndDragOnKeyDown = FlagSet.Flags.Flag2;
            private const FlagSet.Flags AttrEndDragOnLostFocus = FlagSet.Flags.Flag3;
            private const FlagSet.Flags AttrEndDragOnMouseDown = FlagSet.Flags.Flag4;
            private const FlagSet.Flags AttrEndDragOnMouseWheel = FlagSet.Flags.Flag5;
            private const FlagSet.Flags AttrPauseDragOnKeyDown = FlagSet.Flags.Flag6;
            private const FlagSet.Flags AttrIsCapturealbeDropDownElement = FlagSet.Flags.Flag7;
            private const FlagSet.Flags AttrIsDragging = FlagSet.Flags.Flag32; //拖放动作已经发生
            private const FlagSet.Flags AttrPaused = FlagSet.Flags.Flag31; //拖放动作暂停，仅且仅当AttrIsDragging为真才可生效
            private const FlagSet.Flags AttrDraggingButNotStartYet = FlagSet.Flags.Flag30; //准备拖放，但还未达到拖放条件

            public ControlMouseDragAction(IElement element)
                : this(element, element)
            {
            }

            public ControlMouseDragAction(IElement element, IElement handleFocusElement)
            {
                if (element == null || handleFocusElement == null)
                    throw new ArgumentNullException();
                _element = element;
                _handleFocusElement = handleFocusElement;
                InitializeComponent();
            }

            /// <summary>
            /// Runs from the constructor, so an override also runs during construction.
            /// Subscriptions are made once here and are removed in Dispose.
            /// </summary>
            protected virtual void InitializeComponent()
            {
                var control = _element.Query<Control>();
                if (control != null)
                {
                    control.MouseDown += OnControlMouseDown;
                    control.MouseUp += OnControlMouseUp;
                    control.MouseMove += OnControlMouseMove;
                    control.EnabledChanged += OnControlEnabledChanged;
                    control.VisibleChanged += OnControlVisibleChanged;
                    control.MouseCaptureChanged += OnControlMouseCaptureChanged;
                    control.ParentChanged += OnControlParentChanged;
                    control.ContainerChanged += OnControlContainerChanged;
                }
                control = _handleFocusElement.Query<Control>();
                if (control != null)
                {
                    control.MouseWheel += OnControlMouseWheel;
                    control.KeyDown += OnControlKeyDown;
                    control.LostFocus += OnControlLostFocus;
                }
            }

            protected IElement Element
            {
                get { return _element; }
            }

            protected IElement HandleFocusElement
            {
                get { return _handleFocusElement; }
            }

            public bool CanDragWhenDblClick
            {
                get { return Attributes[AttrCanDragWhenDblClick]; }
                set { Attributes[AttrCanDragWhenDblClick] = value; }
            }

            /// <summary>
            /// EndDragOnKeyDown and PauseDragOnKeyDown exclude each other. Setting one to true
            /// while the other is true throws.
            /// </summary>
            public bool EndDragOnKeyDown
            {
                get { return Attributes[AttrEndDragOnKeyDown]; }
                set
                {
                    if (PauseDragOnKeyDown & value)
                        throw new ArgumentException("EndDragOnKeyDown and PauseDragOnKeyDown can not set to true at the same time.");
                    Attributes[AttrEndDragOnKeyDown] = value;
                }
            }

            public bool EndDragOnLostFocus
            {
                get { return Attributes[AttrEndDragOnLostFocus]; }
                set { Attributes[AttrEndDragOnLostFocus] = value; }
            }

            public bool EndDragOnMouseDown
            {
                get { return Attributes[AttrEndDragOnMouseDown]; }
                set { Attributes[AttrEndDragOnMouseDown] = value; }
            }

            public bool EndDragWhenMouseWheel
            {
                get { return Attributes[AttrEndDragOnMouseWheel]; }
                set { Attributes[AttrEndDragOnMouseWheel] = value; }
            }

            public bool PauseDragOnKeyDown
            {
                get { return Attributes[AttrPauseDragOnKeyDown]; }
                set
                {
                    if (EndDragOnKeyDown & value)
                        throw new ArgumentException("EndDragOnKeyDown and PauseDragOnKeyDown can not set to true at the same time.");
                    Attributes[AttrPauseDragOnKeyDown] = value;
                }
            }

            public bool IsCaptureDropDownElement
            {
                get { return Attributes[AttrIsCapturealbeDropDownElement]; }
                set { Attributes[AttrIsCapturealbeDropDownElement] = value; }
            }

            private bool Dragging
            {
                get { return Attributes[AttrIsDragging]; }
                set { Attributes[AttrIsDragging] = value; }
            }

            private bool DraggingButNotStartYet
            {
                get { return Attributes[AttrDraggingButNotStartYet]; }
                set { Attributes[AttrDraggingButNotStartYet] = value; }
            }

            private bool Paused
            {
                get { return Attributes[AttrPaused]; }
                set { Attributes[AttrPaused] = value; }
            }

            /// <summary>
            /// When set, a press arms the drag only if its location lies inside the returned
            /// rectangle.
            /// </summary>
            public void CustomControlRectangle(QueryCustomRect customQueryDelegate)
            {
                _queryCustomRect = customQueryDelegate;
            }

            public void RestoreDefaultSlientRegion()
            {
                _queryCustomRect = null;
            }

            #region Control Event Inteceptor

            /// <summary>
            /// Each handler of this kind ends an active drag and raises End. For focus loss, the
            /// drag ends only if EndDragOnLostFocus is set.
            /// </summary>
            protected void OnControlLostFocus(object sender, EventArgs e)
            {
                if (IsDragging && EndDragOnLostFocus)
                {
                    Dragging = false;
                    OnEnd(EventArgs.Empty);
                }
            }

            protected void OnControlContainerChanged(object sender, EventArgs e)
            {
                if (IsDragging)
                {
                    Dragging = false;
                    OnEnd(EventArgs.Empty);
                }
            }

            protected void OnControlParentChanged(object sender, EventArgs e)
            {
                if (IsDragging)
                {
                    Dragging = false;
                    OnEnd(EventArgs.Empty);
                }
            }

            /// <summary>
            /// End wins when it is configured. Otherwise, with PauseDragOnKeyDown set, the first
            /// key press raises Pause and later presses do nothing until a left-button move
            /// continues the drag.
            /// </summary>
            protected void OnControlKeyDown(object sender, KeyEventArgs e)
            {
                if (IsDragging)
                {
                    if (EndDragOnKeyDown)
                    {
                        Dragging = false;
                        OnEnd(EventArgs.Empty);
                    }
                    else if (!Paused && PauseDragOnKeyDown)
                    {
                        Paused = true;
                        OnPause(EventArgs.Empty);
                    }
                }
            }

            protected void OnControlMouseWheel(object sender, MouseEventArgs e)
            {
                if (IsDragging && EndDragWhenMouseWheel)
                {
                    Dragging = false;
                    OnEnd(EventArgs.Empty);
                }
            }

            /// <summary>
            /// Besides ending an active drag, losing capture also disarms a press that has not
            /// moved yet, so Begin never fires for it.
            /// </summary>
            protected void OnControlMouseCaptureChanged(object sender, EventArgs e)
            {
                if (IsDragging)
                {
                    Dragging = false;
                    OnEnd(EventArgs.Empty);
                }
                DraggingButNotStartYet = false;
            }

            protected void OnControlVisibleChanged(object sender, EventArgs e)
            {
                if (IsDragging)
                {
                    Dragging = false;
                    OnEnd(EventArgs.Empty);
                }
            }

            protected void OnControlEnabledChanged(object sender, EventArgs e)
            {
                if (IsDragging)
                {
                    Dragging = false;
                    OnEnd(EventArgs.Empty);
                }
            }

            /// <summary>
            /// Only moves with the left button held count. A move either completes an armed press,
            /// resumes a pause, or starts a capture-driven drag.
            /// </summary>
            protected void OnControlMouseMove(object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // First move after an armed press: this is when Begin is raised, not at the
                    // press itself.
                    if (DraggingButNotStartYet && IsDragging)
                    {
                        Paused = false;
                        OnBegin(EventArgs.Empty);
                        DraggingButNotStartYet = false;
                    }
                    else if (IsDragging && Paused)
                    {
                        Paused = false;
                        OnContinue(EventArgs.Empty);
                    }
                    else if (!IsDragging && IsCaptureDropDownElement)//FXB动作开始
                    {
                        // With IsCaptureDropDownElement set, a drag can start from a move alone.
                        // The control takes mouse capture and Begin fires at once, without a press
                        // in this control.
                        var control = _element.Query<Control>();
                        if (control != null)
                        {
                            control.Capture = true;
                            Dragging = true;
                            Paused = false;
                            OnBegin(EventArgs.Empty);
                        }
                    }
                }
            }

            /// <summary>
            /// Releasing the left button ends any drag, even one that was armed but never moved. In
            /// that case End reaches listeners without a prior Begin.
            /// </summary>
            protected void OnControlMouseUp(object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left)
                    if (IsDragging)
                    {
                        Dragging = false;
                        OnEnd(EventArgs.Empty);
                    }
            }

            /// <summary>
            /// A left press arms a drag only when the container holds mouse capture, and only on a
            /// single click unless double clicks are allowed. A press outside the custom rectangle
            /// returns at once, before the end-on-mouse-down check below.
            /// </summary>
            protected void OnControlMouseDown(object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left && (e.Clicks == 1 || CanDragWhenDblClick))
                {
                    if (Element.Container.Mouse.Capture)
                    {
                        if (_queryCustomRect != null)
                            if (!_queryCustomRect().Contains(e.Location))
                                return;
                        // Dragging is set now, so IsDragging is already true, but Begin waits for
                        // the first move through DraggingButNotStartYet.
                        Dragging = true;
                        Paused = false;
                        DraggingButNotStartYet = true;
                        return;
                    }
                }
                // Reached by presses that do not arm a drag, such as another button or a refused
                // double click. These end an active drag when EndDragOnMouseDown is set.
                if (IsDragging && EndDragOnMouseDown)
                {
                    Dragging = false;
                    OnEnd(EventArgs.Empty);
                }
            }

            #endregion

            #region IDragAction 成员

            public event EventHandler Begin;

            public event EventHandler End;

            public event EventHandler Pause;

            public event EventHandler Continue;

            /// <summary>
            /// Becomes true as soon as a press arms the drag, before Begin has been raised.
            /// </summary>
            public bool IsDragging
            {
                get { return Dragging; }
            }

            protected virtual void OnBegin(EventArgs e)
            {
                if (Begin != null)
                {
                    Begin(this, e);
                }
            }

            protected virtual void OnEnd(EventArgs e)
            {
                if (End != null)
                {
                    End(this, e);
                }
            }

            protected virtual void OnPause(EventArgs e)
            {
                if (Pause != null)
                {
                    Pause(this, e);
                }
            }

            protected virtual void OnContinue(EventArgs e)
            {
                if (Continue != null)
                {
                    Continue(this, e);
                }
            }

            #endregion

            #region IDisposable 成员

            /// <summary>
            /// Unhooks the same control events that the base InitializeComponent attached, on both
            /// elements' controls.
            /// </summary>
            public void Dispose()
            {
                var control = _element.Query<Control>();
                if (control != null)
                {
                    control.MouseDown -= OnControlMouseDown;
                    control.MouseUp -= OnControlMouseUp;
                    control.MouseMove -= OnControlMouseMove;
                    control.EnabledChanged -= OnControlEnabledChanged;
                    control.VisibleChanged -= OnControlVisibleChanged;
                    control.MouseCaptureChanged -= OnControlMouseCaptureChanged;
                    control.ParentChanged -= OnControlParentChanged;
                    control.ContainerChanged -= OnControlContainerChanged;
                }
                control = _handleFocusElement.Query<Control>();
                if (control != null)
                {
                    control.MouseWheel -= OnControlMouseWheel;
                    control.KeyDown -= OnControlKeyDown;
                    control.LostFocus -= OnControlLostFocus;
                }
                GC.SuppressFinalize(this);
            }

            #endregion
        }

        /// <summary>
        /// For list-owned elements, takes mouse events from the list controller rather than from a
        /// WinForms control.
        /// </summary>
        private class ListControllerMouseDragAction : ControlMouseDragAction
        {
            public ListControllerMouseDragAction(IElement element)
                : base(element)
            {
            }

            /// <summary>
            /// When the element has a sandbox, only the list controller's mouse and capture events
            /// are hooked. Wheel, key and focus events are not watched in that case, and nothing is
            /// hooked if the sandbox's controller is not a ListController. Without a sandbox, the
            /// base wiring applies.
            /// </summary>
            protected override void InitializeComponent()
            {
                var sandbox = Element.Query<Sandbox>();
                if (sandbox == null)
                {
                    base.InitializeComponent();
                    return;
                }
                var list = sandbox.Controller as ListController;
                if (list != null)
                {
                    list.MouseDown += OnControlMouseDown;
                    list.MouseUp += OnControlMouseUp;
                    list.MouseMove += OnControlMouseMove;
                    list.CaptureChanged += OnControlMouseCaptureChanged;
                }
            }
        }
        #endregion
    }
}
