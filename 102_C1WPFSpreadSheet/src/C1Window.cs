/*
 * Implements a window that floats on a Canvas and can be dragged, resized, maximized, minimized,
 * shown modally and closed. Every canvas maps to one shared Context in a static dictionary, and
 * each window on that canvas reads and changes it: z-order, the active window, a short activation
 * history and the modal windows. fixWindowOrder rebuilds ZIndex values and the modal layer from
 * that Context on the dispatcher after each change. A default canvas is created once and attached
 * to the main window's adorner layer when that window loads. Close runs the cancellable Closing
 * event, the Closed visual state, then OnCloseCompleted, which removes the window from every
 * Context list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;
using C1.Util.Licensing;
using System.Windows.Controls.Primitives;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Represents a window that is embedded into the application and can be closed, minimized, maximized and moved.
    /// </summary>
    [TemplatePart(Name = DragElementName, Type = typeof(FrameworkElement))]
    [TemplatePart(Name = RootElementName, Type = typeof(FrameworkElement))]
    [TemplatePart(Name = CloseElementName, Type = typeof(Button))]
    [TemplatePart(Name = ResizeElementName, Type = typeof(Border))]
    [TemplatePart(Name = ContentElementName, Type = typeof(FrameworkElement))]
    [TemplatePart(Name = MaximizeElementName, Type = typeof(Button))]
    [TemplatePart(Name = MinimizeElementName, Type = typeof(Button))]
    [TemplateVisualState(Name = ActiveStateName, GroupName = ActivationStatesGroupName)]
    [TemplateVisualState(Name = InactiveStateName, GroupName = ActivationStatesGroupName)]
    [TemplateVisualState(Name = FloatingStateName, GroupName = WindowStateStatesGroupName)]
    [TemplateVisualState(Name = MaximizedStateName, GroupName = WindowStateStatesGroupName)]
    [TemplateVisualState(Name = MinimizedStateName, GroupName = WindowStateStatesGroupName)]
    [TemplateVisualState(Name = OpenStateName, GroupName = OpenStatesGroupName)]
    [TemplateVisualState(Name = ClosedStateName, GroupName = OpenStatesGroupName)]
    [TemplateVisualState(Name = DraggedStateName, GroupName = DragStatesGroupName)]
    [TemplateVisualState(Name = StillStateName, GroupName = DragStatesGroupName)]
    [LicenseProvider]
    public partial class C1Window : C1HeaderedContentControl
    {
        /// <summary>
        /// ZIndex given to the default canvas itself. The windows inside it get their own
        /// sequential values starting at 0 from fixWindowOrder.
        /// </summary>
        private const int ZIndex = -10000;
        /// <summary>
        /// Cap on PreviousActiveWindows. OnIsActiveChanged drops the oldest entries once the count
        /// exceeds five.
        /// </summary>
        private const int maxWindowHistory = 5;
        /// <summary>
        /// Part names must match the x:Name values in the control template. They feed both the
        /// TemplatePart attributes and the OnApplyTemplate lookups.
        /// </summary>
        internal const string DragElementName = "Drag";
        internal const string RootElementName = "Root";
        internal const string CloseElementName = "Close";
        internal const string ResizeElementName = "Resize";
        internal const string ContentElementName = "Content";
        internal const string MaximizeElementName = "Maximize";
        internal const string MinimizeElementName = "Minimize";

        internal C1MouseHelper _mouseHelper;
        private C1DragHelper _dragHelper;
        /// <summary>
        /// Shared by every window that does not get another canvas. It is created once by
        /// InitializeDefaultCanvas and registered in _contexts.
        /// </summary>
        internal static Canvas _defaultCanvas;
        /// <summary>
        /// Holds the main window only while waiting for it to load. Becoming null again is what
        /// lets VerifyDefaultCanvasInserted decide that insertion should already have happened.
        /// </summary>
        private static Window _loadingMainWindow;

        internal Canvas _canvas;
        internal Context _context;

        /// <summary>
        /// Windows assigned the same canvas share one Context, so ordering and activation are
        /// coordinated per canvas, not globally.
        /// </summary>
        internal static Dictionary<Canvas, Context> _contexts = new Dictionary<Canvas, Context>();

        /// <summary>
        /// Each component is -1, 0 or 1 for the left/top edge, no edge, or the right/bottom edge
        /// under the pointer. It is set by ResizeMouseMove and cleared when a resize completes.
        /// </summary>
        private Point _resizeDir;
        private bool _resizing;

        /// <summary>
        /// Unclamped size accumulated during a resize. The pointer can overshoot the min/max
        /// bounds, and the window only starts following again once the accumulated value comes back
        /// into range.
        /// </summary>
        private double virtualWidth;
        private double virtualHeight;

        /// <summary>
        /// Bounds saved on entering Maximized and put back on leaving it.
        /// </summary>
        private Rect restore;
        /// <summary>
        /// State before the most recent WindowState change. ToggleMinimized returns to it.
        /// </summary>
        private C1WindowState _previousState;
        private bool _hasSetPreviousState = false;

        /// <summary>
        /// Grows monotonically to the size of the window chrome (window minus content) and serves
        /// as a floor in BoundWidth and BoundHeight.
        /// </summary>
        private Size minSize;
        /// <summary>
        /// Set only by OnCloseCompleted. After that, Show and ShowModal throw, and activation,
        /// dragging, resizing and BringToFront do nothing.
        /// </summary>
        private bool _hasClosed;
        private Storyboard _closeStoryboard;

        /// <summary>
        /// True when Loaded fires while the 100 ms unload timer is still pending, meaning the
        /// window was re-added right after being removed. While it is true BringToFront returns
        /// early, and timer_Tick clears it.
        /// </summary>
        private bool internalLoaded = false;

        private EventHandler winUnloadTimerTickHandler = null;
        private DispatcherTimer timer = null;

        /// <summary>
        /// Creates a new <see cref="C1Window"/>.
        /// </summary>
        public C1Window()
        {
            _resizing = false;
            _throwIsActiveChanged = true;
            _throwWindowStateChanged = true;
            _hasSetPreviousState = false;
            internalLoaded = false;
            winUnloadTimerTickHandler = null;
            timer = null;

            // Makes the theme style registered for C1Window supply the template.
            DefaultStyleKey = typeof(C1Window);

            // Runs on every load, including reloads, so the visual states match the current
            // property values without animating.
            Loaded += (s, e) =>
            {
                ChangeVisualStateActive(false);
                ChangeVisualStateWindowState(false);
                ChangeVisualStateDrag(false);
            };

            SetCustomDefaultValues();


        }
      
        private void SetCustomDefaultValues()
        {
            InitializeDefaultCanvas();

            IsEnabled = true;

            // The final argument (handledEventsToo) lets a click activate the window even if a
            // child already handled it. Marking the event handled keeps it from reaching the
            // window's parents.
            AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler((s, e) =>
            {
                e.Handled = true;
                BringToFront();

                FrameworkElement logicalFocused = PlatformIndependent.C1GetLogicalFocusedElement(this);
                // Pulls focus to the window only when the logically focused element lies outside
                // it.
                if (logicalFocused != null && logicalFocused != this)
                {
                    // Walks visual parents, falling back to logical ones. A Popup with neither
                    // kind of parent is a detached root, so focus inside it is left alone.
                    for (FrameworkElement f = logicalFocused; f != null; f = (VisualTreeHelper.GetParent(f) ?? f.Parent) as FrameworkElement)
                    {
                        if (f == this)
                        { 
                            
                            return;
                        }

                        if (f is Popup && VisualTreeHelper.GetParent(f) == null && f.Parent == null)
                            return;
                    }

                    Focus();
                }
            }), true);
            // The window deactivates only when the newly focused element is not inside it, so
            // moving focus between its own children keeps it active.
            LostFocus += (s, e) =>
            {
                FrameworkElement logicalFocused = PlatformIndependent.C1GetLogicalFocusedElement(this);
                if (!this.IsVisualOrLogicalParentOf(logicalFocused))
                {
                    
                    IsActive = false;
                }
            };

            // Goes through the Canvas setter, which registers the window in the default canvas's
            // Context. The block below may replace it with another canvas.
            Canvas = _defaultCanvas;

            // If we're not in XBAP, we need to override the canvas because the
            // WPF architecture does not actually put "top most" at top
            if (!BrowserInteropHelper.IsBrowserHosted)
            {
                var app = System.Windows.Application.Current;
                // When the main window is not the active one, a new canvas is placed in the active
                // window's adorner layer, and only the first active window found is used.
                if (app != null && app.MainWindow != null && !app.MainWindow.IsActive)
                {
                    foreach (Window w in app.Windows)
                    {
                        if (w.IsActive)
                        {
                            var uie  = w.Content as UIElement;
                            if (uie != null)
                            {
                                var layer = AdornerLayer.GetAdornerLayer(uie);
                                var canvas = new Canvas();
                                layer.Add(new ContentAdorner(uie, canvas));
                                Canvas = canvas;
                            }
                            break;
                        }

                    }

                }
            }

            // The closure keeps the last reported position, and PositionChanged carries the old
            // point. For example, a window first laid out at Left 50 raises the event with (0,0)
            // and then records 50.
            double left = 0;
            double top = 0;
            LayoutUpdated += (s, e) =>
            {
                if (Left != left || Top != top)
                {
                    if (PositionChanged != null)
                        PositionChanged(this, new PositionChangedEventArgs(new Point(left, top)));

                    left = Left;
                    top = Top;
                }
            };

           
            // Each load moves to the Open state, animated from the Closed state set at
            // construction.
            Loaded += (param0, param1) =>
            {
                
                VisualStateManager.GoToState(this, OpenStateName, true);

                if (timer != null)
                {
                    internalLoaded = true;
                }
            };
            // A 100 ms timer starts on every unload, replacing any timer still pending. A Loaded
            // within that window sets internalLoaded, which blocks BringToFront until the tick.
            Unloaded += (param0, param1) =>
            {
                if (timer != null)
                {
                    // Stop timer
                    timer.Stop();
                    // Remove timer's event handler
                    timer.Tick -= winUnloadTimerTickHandler;
                    timer = null;
                }

                // Initialize timer
                timer = new DispatcherTimer();
                // Set timer's interval
                timer.Interval = new TimeSpan(0, 0, 0, 0, 100);
                // Create handler for timer's tick event
                winUnloadTimerTickHandler = new EventHandler(timer_Tick);
                // Subscribe the delegate to timer's tick event
                timer.Tick += winUnloadTimerTickHandler;
                // Start timer
                timer.Start();

            };


            // Starting in Closed gives the first Open transition something to animate from.
            VisualStateManager.GoToState(this, ClosedStateName, false);
        }

        /// <summary>
        /// Ends the reload window by clearing internalLoaded and discarding the one-shot timer.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {

            internalLoaded = false;
            if (timer != null)
            {
                // Stop timer
                timer.Stop();
                // Remove timer's event handler
                timer.Tick -= winUnloadTimerTickHandler;
                timer = null;
            }

        }

        #region Open/Closed Shared Code

        internal override void LicenseCheck()
        {
            LicenseHelper.License(typeof(C1Window), this);
        }
        #endregion




        /// <summary>
        /// Per-canvas state shared by every window on that canvas.
        /// </summary>
        internal class Context
        {
            public C1Window ActiveWindow;
            /// <summary>
            /// Recent activations, oldest first, capped at maxWindowHistory. When a window closes,
            /// the last remaining entry is reactivated.
            /// </summary>
            public List<C1Window> PreviousActiveWindows = new List<C1Window>();

            // sorted in ZIndex order
            public List<C1Window> WindowOrder = new List<C1Window>();

            // ordered by the time they were shown as modal
            public List<C1Window> ModalWindow = new List<C1Window>();
            /// <summary>
            /// A single rectangle per canvas, painted with the top modal window's ModalBackground
            /// and placed just beneath that window.
            /// </summary>
            public Rectangle ModalLayer = new Rectangle();
            public Popup Popup;
        }

        /// <summary>
        /// Hosts an element in an adorner layer so it is drawn over the adorned content and sized
        /// to it.
        /// </summary>
        internal class ContentAdorner : Adorner
        {
            private UIElement Adorning;

            public ContentAdorner(UIElement adorned, UIElement adorning)
                : base(adorned)
            {
                Adorning = adorning;
                AddVisualChild(adorning);
            }

            /// <summary>
            /// Always exactly one child, the hosted element.
            /// </summary>
            protected override int VisualChildrenCount
            {
                get { return 1; }
            }

            protected override Visual GetVisualChild(int index)
            {
                if (index == 0 && Adorning != null)
                {
                    return Adorning;
                }
                else
                    return base.GetVisualChild(index);
            }

            /// <summary>
            /// Stretches the hosted element over the whole adorned area from its origin.
            /// </summary>
            protected override Size ArrangeOverride(Size finalSize)
            {
                Adorning.Arrange(new Rect(new Point(), finalSize));
                return finalSize;
            }
        }

        #region keyboardfocus

        /// <summary>
        /// The window is raised only when the focused element is inside it.
        /// </summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            FrameworkElement logical = PlatformIndependent.C1GetLogicalFocusedElement(this);
            if (this.IsVisualOrLogicalParentOf(logical))
            {
                BringToFront();
            }
        }
        #endregion

        #region Canvas
        /// <summary>
        /// Clears _loadingMainWindow before verifying, so the verification treats loading as
        /// finished.
        /// </summary>
        private static void MainWindowLoaded()
        {
            AddAdorner();

            _loadingMainWindow = null;
            VerifyDefaultCanvasInserted();
        }
        /// <summary>
        /// Returns without attaching when the main window's content is not a UIElement or has no
        /// adorner layer. In that case the verification that follows can throw if windows were
        /// already added.
        /// </summary>
        private static void AddAdorner()
        {
            var uie = _loadingMainWindow.Content as UIElement;
            if (uie == null)
                return;
            var layer = AdornerLayer.GetAdornerLayer(uie);
            if (layer == null)
                return;

            layer.Add(new ContentAdorner(uie, _defaultCanvas));
        }

     

        private static void VerifyDefaultCanvasInserted()
        {
            // Throws only when loading is finished, the canvas already holds children and it still
            // has no visual parent. Both Show and ShowModal call this after adding the window.
            if (_loadingMainWindow == null && _defaultCanvas.Children.Count > 0 && VisualTreeHelper.GetParent(_defaultCanvas) == null)
            {
                throw new InvalidOperationException("Couldn't insert default C1Window canvas into the visual tree. Try setting the canvas manually.");
            }
        }

        /// <summary>
        /// Does nothing after the first call. It is reached from every constructor and from
        /// ThemeResources.
        /// </summary>
        private static void InitializeDefaultCanvas()
        {
            
            if (_defaultCanvas == null)
            {
                
                _defaultCanvas = new Canvas();


                var c = new Context();
                _contexts[_defaultCanvas] = c;

                _defaultCanvas.SetValue(Canvas.ZIndexProperty, ZIndex);

                var app = System.Windows.Application.Current;
                // With no Application or no MainWindow the canvas stays detached and
                // _loadingMainWindow ends up null.
                if (app == null)
                    return;
                _loadingMainWindow = app.MainWindow;
                if (_loadingMainWindow == null)
                {
                    
                    return;
                }
                // Attaches at once if the main window is already loaded; otherwise the attachment
                // is deferred to its Loaded event.
                if (_loadingMainWindow.IsLoaded)
                    MainWindowLoaded();
                else
                    _loadingMainWindow.Loaded += (param0, param1) =>
                    {
                        
                        MainWindowLoaded();
                    };
            }
        }
        private void BringPopupToFront()
        {
        }

        #endregion

        #region Template Code

        // Fires when template part loads.
        private void OnAfterApplyTemplate()
        {
            // Setup Close animation event handler
            var groups = VisualStateManager.GetVisualStateGroups(_elementRoot).Cast<VisualStateGroup>();
            // Finds the Closed state's storyboard in Root's OpenStates group. Its Completed event
            // drives OnCloseCompleted, so removal waits for the closing animation; without one,
            // Close calls OnCloseCompleted directly.
            if (groups != null)
            {
                var group = groups.FirstOrDefault(vsg => vsg.Name == OpenStatesGroupName);
                if (group != null)
                {
                    VisualState state = group.States.Cast<VisualState>().FirstOrDefault(s => s.Name == ClosedStateName);
                    if (state != null && state.Storyboard != null)
                    {
                        _closeStoryboard = state.Storyboard;
                        _closeStoryboard.Completed += (s, e) => OnCloseCompleted();
                    }
                }
            }

            // Records the current bounds, then replays the change handlers so the freshly found
            // parts reflect the current properties. The Floating argument makes a Maximized window
            // maximize now.
            restore = new Rect(Left, Top, this.Width, this.Height);
            OnWindowStateChanged(C1WindowState.Floating);
            OnIsResizableChanged(false);
            OnShowMaximizeButtonChanged(false);
            OnShowMinimizeButtonChanged(false);
            OnShowCloseButtonChanged(false);

            // When Content sits directly in a Border, an AdornerDecorator is slotted in between.
            // That gives the window content its own adorner layer.
            var parentBorder = _elementContent.Parent as Border;
            if (parentBorder != null)
            {
                var decorator = new AdornerDecorator();
                parentBorder.Child = decorator;
                decorator.Child = _elementContent;
            }

            
        }

        private void InitializeDragPart()
        {
            _mouseHelper = new C1MouseHelper(_elementDrag);
            _dragHelper = new C1DragHelper(_elementDrag, C1DragHelperMode.TranslateXY, 1, true, false, false, false);
            _mouseHelper.MouseDoubleClick += (s, e) =>
            {
                // Double-click maximizes only when the window is resizable, which is the same
                // condition that shows the maximize button.
                if (IsResizable) ToggleMaximized();
            };

            // Holds the last pointer position in canvas coordinates between drag events.
            var previousPoint = new Point();
            _dragHelper.DragStarted += (s, e) =>
            {
                IsDragging = true;
                previousPoint = e.GetPosition(_canvas);
            };
            _dragHelper.DragCompleted += (s, e) => IsDragging = false;
            _dragHelper.DragDelta += (s, e) =>
            {
                // The window moves by the difference of pointer positions clamped to [0, canvas
                // size], so it stops following a pointer outside the canvas. For example, on an
                // 800-wide canvas a move from X 790 to 850 adds 10 to Left, not 60.
                if (WindowState != C1WindowState.Maximized && IsDraggable && !_hasClosed)
                {
                    Size canvasSize = new Size(CanvasWidth, CanvasHeight);
                    Point newPoint = e.GetPosition(this._canvas);
                    Left += Math.Min(canvasSize.Width, Math.Max(newPoint.X, 0)) - Math.Min(canvasSize.Width, Math.Max(previousPoint.X, 0));
                    Top += Math.Min(canvasSize.Height, Math.Max(newPoint.Y, 0)) - Math.Min(canvasSize.Height, Math.Max(previousPoint.Y, 0));
                    previousPoint = newPoint;
                    InvalidateMeasure();
                }
            };
        }

        private void InitializeClosePart()
        {
            // Setting DialogResult to Cancel goes through OnDialogResultChanged, which calls
            // Close.
            _elementClose.Click += (s, e) => DialogResult = MessageBoxResult.Cancel;
            
        }

        private void InitializeResizePart()
        {
            // The drag helper only reports deltas. Which edges move is decided beforehand by
            // ResizeMouseMove through _resizeDir.
            var drag = new C1DragHelper(_elementResize, C1DragHelperMode.TranslateXY, 1, true, false, false, false);
            drag.DragStarted += new EventHandler<C1DragStartedEventArgs>(OnResizeStarted);
            drag.DragDelta += new EventHandler<C1DragDeltaEventArgs>(OnResizeDelta);
            drag.DragCompleted += new EventHandler<C1DragCompletedEventArgs>(OnResizeCompleted);
            // Tracks the pointer over the border to pick the cursor and resize direction, but not
            // after the window has closed.
            _elementResize.MouseMove += (s, e) =>
            {
                if (!_hasClosed)
                    ResizeMouseMove(e);
            };

            
            
        }

        private void InitializeMaximizePart()
        {
            _elementMaximize.Click += (s, e) => ToggleMaximized();
        }

        private void InitializeMinimizePart()
        {
            _elementMinimize.Click += (s, e) => ToggleMinimized();
           
        }

        #endregion

        #region Public Instance Members
        /// <summary>
        /// Occurs when user closed window.
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// Occurs when user is closing window.
        /// </summary>
        public event CancelEventHandler Closing;

        /// <summary>
        /// Occurs when user change position of window.
        /// </summary>
        public event EventHandler<PositionChangedEventArgs> PositionChanged;

        /// <summary>
        /// Bring current window to front in window's collection to active it.
        /// </summary>
        public void BringToFront()
        {
            // Moving the window to the end of WindowOrder makes it topmost once fixWindowOrder
            // assigns the indices.
            if (_hasClosed || internalLoaded)
                return;
            // Change zindex stack order
            _context.WindowOrder.Remove(this);
            _context.WindowOrder.Add(this);
            fixWindowOrder();

            IsActive = true;
        }

        /// <summary>
        /// Centers the window on its <see cref="C1Window.Canvas"/>.
        /// </summary>
        public void CenterOnScreen()
        {
            // Deferred to the next layout pass so that ActualWidth and ActualHeight are measured.
            // A window larger than the canvas is pinned at 0; otherwise, for example, a 300-wide
            // window on an 800-wide canvas gets Left 250.
            OnLayout(() =>
            {
                if (CanvasWidth < ActualWidth)
                {
                    Left = 0;
                }
                else
                {
                    Left = (CanvasWidth - ActualWidth) / 2;
                }

                if (CanvasHeight < ActualHeight)
                {
                    Top = 0;
                }
                else
                {
                    Top = (CanvasHeight - ActualHeight) / 2;
                }
            });
        }

        /// <summary>
        /// Shows the window.
        /// </summary>
        public void Show()
        {
            // Showing an already visible window just re-enables it and raises it to the front.
            VerifyCanShow();

            if (!_canvas.Children.Contains(this))
            {
                _canvas.Children.Add(this);
            }

            VerifyDefaultCanvasInserted();
            Visibility = Visibility.Visible;

            IsEnabled = true;

            BringToFront();
            BringPopupToFront();
        }

        /// <summary>
        /// Shows the window as modal, covering the other windows of its canvas with the <see cref="ModalBackground"/> layer.
        /// </summary>
        public void ShowModal()
        {
            VerifyCanShow();

            // ShowModal accepts only windows that are not yet on the canvas or are hidden.
            if (_canvas.Children.Contains(this) && this.Visibility == Visibility.Visible) throw new InvalidOperationException("ShowModal can be called only on hidden windows.");

            if (!_canvas.Children.Contains(this))
            {
                _canvas.Children.Add(this);
            }

            VerifyDefaultCanvasInserted();

            // Removing before adding moves a re-shown window to the end of the list, so it becomes
            // the topmost modal window.
            _context.ModalWindow.Remove(this);
            _context.ModalWindow.Add(this);

            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Cycle);

            // Puts the window above ordinary windows straight away, until fixWindowOrder next runs
            // and assigns sequential values.
            SetValue(Canvas.ZIndexProperty, 100000);

            Visibility = Visibility.Visible;
            IsEnabled = true;
            // If focus fails, IsTabStop is made true briefly so the control itself can take focus.
            // If it still fails, focus is retried on Loaded. IsTabStop is set back to false in
            // both cases.
            if (!Focus())
            {
                IsTabStop = true;
                if (!Focus())
                {
                    RoutedEventHandler handler = null;
                    handler = (s, e) => Focus();
                    Loaded += handler;
                }
                IsTabStop = false;
            }

            BringPopupToFront();
        }

        /// <summary>
        /// Hide the window.
        /// </summary>
        public void Hide()
        {
            // Recomputing the order matters for modal windows: a hidden one no longer counts
            // toward the modal layer.
            Visibility = Visibility.Collapsed;
            IsEnabled = false;
            fixWindowOrder();
        }

        /// <summary>
        /// Close the window. Depend on <see cref="Closing"/> event.
        /// </summary>
        public void Close()
        {
            // Calling Close again after the window has closed does nothing.
            if (_hasClosed)
            {
                return;
            }
            
            // Fire cancelable close event
            if (Closing != null)
            {
                var h = new CancelEventArgs();
                Closing(this, h);
                if (h.Cancel)
                {
                    // Resetting DialogResult to None means a later Cancel or OK is a real property
                    // change again, so it reaches OnDialogResultChanged and retries closing.
                    DialogResult = MessageBoxResult.None;
                    return;
                }
            }

            // When a close storyboard exists, OnCloseCompleted runs from its Completed event
            // instead of here.
            VisualStateManager.GoToState(this, ClosedStateName, true);
            if (_closeStoryboard == null)
            {
                OnCloseCompleted();
            }
        }

        private void OnCloseCompleted()
        {
            // Remove from modal windows
            _context.ModalWindow.Remove(this);

            // If this is the active window, remove the active window. 
            // Ensure the window is removed from the list of inactive windows
            // Activate proper windows
            if (_context.ActiveWindow == this)
            {
                _context.ActiveWindow = null;
            }

            // Remove returns false once no copies remain, so the loop deletes every occurrence.
            // The newest remaining entry is then reactivated.
            while (_context.PreviousActiveWindows.Remove(this)) { }
            if (_context.PreviousActiveWindows.Count > 0)
            {
                _context.PreviousActiveWindows.Last().IsActive = true;
            }

            // Remove from ordering
            _context.WindowOrder.Remove(this);
            fixWindowOrder();

            Visibility = Visibility.Collapsed;
            // Detaching from the canvas's SizeChanged stops a closed window from being
            // repositioned later.
            _canvas.SizeChanged -= CanvasSizeChanged;
            _canvas.Children.Remove(this);

            _hasClosed = true;

            // Focus goes to whichever window became active above, if any.
            if (_context.ActiveWindow != null)
            {
                _context.ActiveWindow.Focus();
            }
            if (Closed != null) Closed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets value that determine containing <see cref="System.Windows.Controls.Canvas"/> that will be use to operate with different <see cref="C1Window"/> instances as container. 
        /// </summary>
        public Canvas Canvas
        {
            get { return _canvas; }
            // The canvas can be changed only before the window is on it and before it closes.
            // Moving the window takes it out of the old canvas's ordering.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                if (_hasClosed || _canvas != null && _canvas.Children.Contains(this))
                {
                    throw new InvalidOperationException("Cannot change Canvas when window has opened");
                }

                if (_canvas != null)
                {
                    _canvas.SizeChanged -= CanvasSizeChanged;
                    _context.WindowOrder.Remove(this);
                    fixWindowOrder();
                }

                _canvas = value;
                _canvas.SizeChanged += CanvasSizeChanged;

                // Reuses the canvas's Context or creates one, appends the window as topmost, then
                // runs the size handler once to clamp its position and size the modal layer.
                if (!_contexts.TryGetValue(_canvas, out _context))
                {
                    _contexts[_canvas] = _context = new Context();
                }
                _context.WindowOrder.Add(this);
                CanvasSizeChanged(_canvas, null);
            }
        }

        private void ToggleMaximized()
        {
            WindowState = (WindowState == C1WindowState.Maximized) ? C1WindowState.Floating : C1WindowState.Maximized;
        }

        private void ToggleMinimized()
        {
            // Un-minimizing returns to the state held before minimizing. For example, Maximized
            // then Minimized stores Maximized, and toggling again restores Maximized.
            WindowState = (WindowState == C1WindowState.Minimized) ? _previousState : C1WindowState.Minimized;
        }

        #endregion

        #region Non public instance members
       

        private void OnLeftChanged(double oldValue)
        {
            // Only the Canvas attached value is rounded to whole pixels. Left keeps fractional
            // drag deltas, so they still add up.
            SetValue(Canvas.LeftProperty, Math.Round(Left));
        }
      
        private void OnTopChanged(double oldValue)
        {
            SetValue(Canvas.TopProperty, Math.Round(Top));
        }

        private void OnIsActiveChanged(bool oldValue)
        {
            if (_hasClosed)     
                return;

            // The current active window goes into the history when this window gives up being
            // active, or when some other window is active and is not already the last entry. That
            // avoids consecutive duplicates.
            if (!IsActive && _context.ActiveWindow == this || _context.ActiveWindow != this && _context.ActiveWindow != null && _context.PreviousActiveWindows.LastOrDefault() != _context.ActiveWindow)
            {
                _context.PreviousActiveWindows.Add(_context.ActiveWindow);
                // Drops the oldest entries so at most five remain.
                while (_context.PreviousActiveWindows.Count > maxWindowHistory)
                {
                    _context.PreviousActiveWindows.RemoveAt(0);
                }
            }

            if (IsActive)
            {
                // Clearing IsActive on the previous window re-enters this method for that window
                // before this one becomes active.
                if (_context.ActiveWindow != this && _context.ActiveWindow != null) _context.ActiveWindow.IsActive = false;
                _context.ActiveWindow = this;
            }
            else if (_context.ActiveWindow == this) _context.ActiveWindow = null;
        }
        
        private void OnWindowStateChanged(C1WindowState oldValue)
        {
            // Set on every change, so ToggleMinimized always returns to the state just before it.
            _previousState = oldValue;
            if (WindowState == C1WindowState.Maximized)
            {
                // Restore bounds are saved only on entering Maximized, so minimizing from
                // Maximized keeps the floating bounds intact.
                restore = new Rect(Left, Top, Width, Height);
                Left = 0;
                Top = 0;

                // Hack. For some reason the IsMeasurenvoZo evaluates to false when this block executes on init of the window for the first time (and WindowState = Maximized).
                // This way, Width is set to CanvasWidth and then changed to PositiveInfinity, even though it should be already PositiveInfinity.
                // Not sure if it this works with ItemsControl too as it doesn't have an IsMeasurenvoZo property. Hence the "old value != new value" logic
                // This implementation doesn't cause the bug and also verifies that we're not in the first change.
                if (_hasSetPreviousState)
                {
                    Width = CanvasWidth;
                    Height = CanvasHeight;
                }

            }
            else if (oldValue == C1WindowState.Maximized)
            {
                Left = restore.Left;
                Top = restore.Top;
                Width = restore.Width;
                Height = restore.Height;
            }

            UpdateResize();
            _hasSetPreviousState = true;
        }

        private void UpdateResize()
        {
            if (_elementResize != null)
            {
                // The resize border takes hits only while the window is both resizable and
                // Floating.
                _elementResize.IsHitTestVisible = IsResizable && WindowState == C1WindowState.Floating;
            }
        }

        private void OnIsResizableChanged(bool oldValue)
        {
            if (_elementResize != null)
            {
                UpdateResize();
            }
            // Maximize visibility also depends on IsResizable, so it is recomputed here. The
            // argument is not read.
            OnShowMaximizeButtonChanged(ShowMaximizeButton);
        }

        private void OnShowMaximizeButtonChanged(bool oldValue)
        {
            // The maximize button is shown only when IsResizable and ShowMaximizeButton are both
            // true.
            if (_elementMaximize != null) _elementMaximize.Visibility = IsResizable && ShowMaximizeButton ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OnShowCloseButtonChanged(bool oldValue)
        {
            if (_elementClose != null) _elementClose.Visibility = ShowCloseButton ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OnShowMinimizeButtonChanged(bool oldValue)
        {
            if (_elementMinimize != null)
                _elementMinimize.Visibility = ShowMinimizeButton ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OnDialogResultChanged(MessageBoxResult oldValue)
        {
            // In the designer, setting DialogResult never closes the window.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                if (DialogResult != MessageBoxResult.None)
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// Auto (NaN) sizes are replaced by the measured size so Resize can do arithmetic on Width
        /// and Height. The virtual copies start from the same values.
        /// </summary>
        private void OnResizeStarted(object sender, C1DragStartedEventArgs e)
        {
            _resizing = true;
            virtualWidth = Width = ActualWidth;
            virtualHeight = Height = ActualHeight;
        }

        private void OnResizeDelta(object sender, C1DragDeltaEventArgs e)
        {
            Resize(e.DeltaTranslation);
        }

        private void OnResizeCompleted(object sender, C1DragCompletedEventArgs e)
        {
            // Clearing the direction makes any stray delta after completion a no-op.
            _resizeDir = new Point();
            _resizing = false;
        }

        private void ResizeMouseMove(MouseEventArgs e)
        {
            if (!_resizing)
            {
                // In right-to-left layout the horizontal axis is mirrored, so the X direction is
                // flipped.
                _resizeDir = GetResizeDirection(e.GetPosition(_elementResize));
                if (FlowDirection == FlowDirection.RightToLeft) _resizeDir.X = -_resizeDir.X;

                // Corners get diagonal cursors, single edges get straight ones, and the interior
                // gets an arrow.
                if (_resizeDir.X == -1 && _resizeDir.Y == -1 || _resizeDir.X == 1 && _resizeDir.Y == 1)
                {
                    _elementResize.Cursor = Cursors.SizeNWSE;
                }
                else if (_resizeDir.X == -1 && _resizeDir.Y == 1 || _resizeDir.X == 1 && _resizeDir.Y == -1)
                {
                    _elementResize.Cursor = Cursors.SizeNESW;
                }
                else if (_resizeDir.X != 0) _elementResize.Cursor = Cursors.SizeWE;
                else if (_resizeDir.Y != 0) _elementResize.Cursor = Cursors.SizeNS;
                else _elementResize.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Dragging the left edge (X -1) by delta.X -20 adds 20 to virtualWidth. If bounds allow,
        /// Width grows by 20 and Left drops by 20, so the right edge stays put. When clamped, Left
        /// moves only by the clamped difference.
        /// </summary>
        internal void Resize(Point delta)
        {
            double xChange = _resizeDir.X * delta.X;
            double yChange = _resizeDir.Y * delta.Y;
            virtualWidth += xChange;
            virtualHeight += yChange;
            double newWidth = BoundWidth(virtualWidth);
            double newHeight = BoundHeight(virtualHeight);
            double diffWidth = newWidth - Width;
            double diffHeight = newHeight - Height;

            if (_resizeDir.X < 0) Left -= diffWidth;
            if (_resizeDir.Y < 0) Top -= diffHeight;
            Width = newWidth;
            Height = newHeight;
        }

        private Point GetResizeDirection(Point pos)
        {
            var xy = new Point();
            // An edge is detected when the pointer is within that side's border thickness; between
            // borders the direction stays 0.
            if (pos.X < _elementResize.BorderThickness.Left) xy.X = -1;
            else if (pos.X >= _elementResize.ActualWidth - _elementResize.BorderThickness.Right) xy.X = 1;
            if (pos.Y < _elementResize.BorderThickness.Top) xy.Y = -1;
            else if (pos.Y >= _elementResize.ActualHeight - _elementResize.BorderThickness.Bottom) xy.Y = 1;
            return xy;
        }

        /// <summary>
        /// The minimum is the largest of MinWidth, Root's MinWidth and the chrome width. For
        /// example, a 300-wide window with 280-wide content forces at least 20.
        /// </summary>
        private double BoundWidth(double width)
        {
            minSize.Width = Math.Max(minSize.Width, ActualWidth - _elementContent.ActualWidth);
            double minWidth = Math.Max(MinWidth, Math.Max(_elementRoot.MinWidth, minSize.Width));
            double maxWidth = Math.Min(MaxWidth, _elementRoot.MaxWidth);
            return Math.Min(Math.Max(width, minWidth), maxWidth);
        }

        private double BoundHeight(double height)
        {
            minSize.Height = Math.Max(minSize.Height, ActualHeight - _elementContent.ActualHeight);
            double minHeight = Math.Max(MinHeight, Math.Max(_elementRoot.MinHeight, minSize.Height));
            double maxHeight = Math.Min(MaxHeight, _elementRoot.MaxHeight);
            return Math.Min(Math.Max(height, minHeight), maxHeight);
        }

        /// <summary>
        /// Before layout, ActualWidth is 0, so an explicit Width, when set, is used instead.
        /// </summary>
        private double CanvasWidth
        {
            get
            {
                if (Canvas.ActualWidth == 0 && !Double.IsNaN(Canvas.Width))
                {
                    return Canvas.Width;
                }
                else
                    return Canvas.ActualWidth;
            }
        }

        private double CanvasHeight
        {
            get
            {
                if (Canvas.ActualHeight == 0 && !Double.IsNaN(Canvas.Height))
                {
                    return Canvas.Height;
                }
                else
                    return Canvas.ActualHeight;
            }
        }

        private void VerifyCanShow()
        {
            if (_hasClosed) throw new InvalidOperationException("Cannot call Show or ShowModal after window has closed.");
        }

        /// <summary>
        /// Deferred through the dispatcher so it runs after the current changes. For example, with
        /// 3 windows and 2 visible modal ones: ZIndex 0 to 2 follow WindowOrder, the modals get 3
        /// and 4, the layer gets 5, and the last modal is raised to 6.
        /// </summary>
        private void fixWindowOrder()
        {
            
            Dispatcher.BeginInvoke(new Action(() =>
            {
                int i = 0;
                foreach (var w in _context.WindowOrder)
                {
                    w.SetValue(Canvas.ZIndexProperty, i++);
                }
                // The modal layer is taken off every time and put back only while at least one
                // modal window is visible.
                _canvas.Children.Remove(_context.ModalLayer);
                // hide modal layer
                var list = _context.ModalWindow.Where(w => w.Visibility == Visibility.Visible).ToList();
                if (list.Count > 0)
                {
                    // move all the modal windows up
                    foreach (var w in list)
                    {
                        w.SetValue(Canvas.ZIndexProperty, i++);
                    }
                    // last modal window up on top, set modal layer on top of windows
                    var modal = list[list.Count - 1];
                    modal.SetValue(Canvas.ZIndexProperty, i + 1);
                    _context.ModalLayer.Fill = modal.ModalBackground;
                    _context.ModalLayer.SetValue(Canvas.ZIndexProperty, i);
                    _canvas.Children.Add(_context.ModalLayer);
                }
            }));
        }

        /// <summary>
        /// Runs the action once on the next LayoutUpdated and then unsubscribes. InvalidateMeasure
        /// makes sure a layout pass happens.
        /// </summary>
        private void OnLayout(Action action)
        {
            EventHandler handler = (s, e) =>
            {
            };
            handler = (s, e) =>
            {
                action();
                LayoutUpdated -= handler;
            };
            LayoutUpdated += handler;
            InvalidateMeasure();
        }

        /// <summary>
        /// A maximized window follows the canvas size. A floating one is pushed back inside, right
        /// and bottom first, then left and top, so a window wider than the canvas ends at 0. For
        /// example, canvas 500, window 600: Left becomes -100, then 0.
        /// </summary>
        internal void CanvasSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (WindowState == C1WindowState.Maximized)
            {
                Width = Canvas.ActualWidth;
                Height = Canvas.ActualHeight;
            }
            else
            {
                if (Left + ActualWidth > Canvas.ActualWidth)
                {
                    Left = Canvas.ActualWidth - ActualWidth;
                }
                if (Top + ActualHeight > Canvas.ActualHeight)
                {
                    Top = Canvas.ActualHeight - ActualHeight;
                }
                if (Left < 0)
                {
                    Left = 0;
                }
                if (Top < 0)
                {
                    Top = 0;
                }
            }

            _context.ModalLayer.Width = Canvas.ActualWidth;
            _context.ModalLayer.Height = Canvas.ActualHeight;
            // Clipping to the canvas bounds keeps windows dragged partly outside from drawing
            // beyond it.
            _canvas.Clip = new RectangleGeometry()
            {
                Rect = new Rect(0, 0, _canvas.ActualWidth, _canvas.ActualHeight)
            };

            fixWindowOrder();
        }
#endregion
    }
}
