using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Implements drag and drop by keeping track of sources and targets.
    /// </summary>
    public class C1DragDropManager
    {
        // ** object model

        /// <summary>
        /// Gets or sets the minimum distance the user has to drag to begin the drag operation.
        /// </summary>
        [DefaultValue(8)]
        public int DragThreshold
        {
            get { return _dragThreshold; }
            set { _dragThreshold = value; }
        }

        /// <summary>
        /// Gets or sets whether the manager scrolls automatically while dragging near an edge.
        /// </summary>
        [DefaultValue(true)]
        public bool AutoScroll
        {
            get { return _autoScroll; }
            set { _autoScroll = value; }
        }

        /// <summary>
        /// Gets or sets the distance from the edge that needs scrolling (in pixels).
        /// </summary>
        [DefaultValue(5)]
        public int AutoScrollEdge
        {
            get { return _scrollEdge; }
            set { _scrollEdge = value; }
        }

        /// <summary>
        /// Gets or sets the number of pixels to scroll each time.
        /// </summary>
        [DefaultValue(10)]
        public int AutoScrollStep
        {
            get { return _scrollStep; }
            set { _scrollStep = value; }
        }

        /// <summary>
        /// Gets or sets the delay between each scroll step.
        /// </summary>
        [DefaultValue(120)]
        public int AutoScrollDelay
        {
            get { return _scrollDelay; }
            // A running storyboard picks up the new delay at once. Negative delays are clamped to
            // zero, the same as when the storyboard is first created.
            set { _scrollDelay = value; if (_sbScroll != null) { _sbScroll.Duration = new Duration(TimeSpan.FromMilliseconds(Math.Max(0, value))); } }
        }

        /// <summary>
        /// Gets a reference to the <see cref="Canvas"/> object associated with the
        /// <see cref="C1DragDropManager"/>.
        /// </summary>
        public Canvas Canvas
        {
            // The canvas and markers are created lazily on first access, so customizing them
            // before a drag is allowed.
            get { CreatePopup(); return _canvas; }
        }

        /// <summary>
        /// Gets a reference to the <see cref="Border"/> object that shows
        /// the marker where the drag is coming from.
        /// </summary>
        public Border SourceMarker
        {
            get { CreatePopup(); return _sourceMarker; }
        }

        /// <summary>
        /// Gets a reference to the <see cref="Border"/> object that shows
        /// the drop location marker.
        /// </summary>
        public Border TargetMarker
        {
            get { CreatePopup(); return _targetMarker; }
        }

        /// <summary>
        /// Occurs when the user starts dragging an element registered as a drag source.
        /// </summary>
        public event DragDropEventHandler DragStart;

        /// <summary>
        /// Occurs when the mouse enters a drop target during a drag operation.
        /// </summary>
        public event DragDropEventHandler DragEnter;

        /// <summary>
        /// Occurs when the mouse comes over a drop target during a drag operation.
        /// </summary>
        public event DragDropEventHandler DragOver;

        /// <summary>
        /// Occurs when the mouse leaves a drop target during a drag operation.
        /// </summary>
        public event DragDropEventHandler DragLeave;

        /// <summary>
        /// Occurs when the user releases a drag source while over a drop target.
        /// </summary>
        public event DragDropEventHandler DragDrop;

        /// <summary>
        /// Occurs when the manager does an automatic scroll.
        /// </summary>
        public event DragDropEventHandler DragAutoScroll;

        // ** public methods

        /// <summary>
        /// Clears the list of target elements registered using <see cref="RegisterDropTarget"/>.
        /// </summary>
        public void ClearTargets()
        {
            // Iterate over a copy, because RegisterDropTarget removes entries from _targets and
            // would otherwise change the list while it is being enumerated.
            foreach (UIElement target in new List<UIElement>(_targets))
            {
                RegisterDropTarget(target, false);
            }
        }

        /// <summary>
        /// Clears the list of source elements registered using <see cref="RegisterDragSource"/>.
        /// </summary>
        public void ClearSources()
        {
            // A copy of the keys is needed here, because RegisterDragSource with
            // DragDropEffect.None removes the entry from _sources during the loop.
            foreach (UIElement source in new List<UIElement>(_sources.Keys))
            {
                RegisterDragSource(source, DragDropEffect.None, ModifierKeys.None);
            }
        }

        /// <summary>
        /// Registers or unregisters a <see cref="UIElement"/> as a potential drop target in a drag operation.
        /// </summary>
        /// <param name="target">Element that should receive or no longer receive the dragged content.</param>
        /// <param name="register"><b>True</b> to register the element as a drop target, 
        /// <b>false</b> to unregister it.</param>
        public void RegisterDropTarget(UIElement target, bool register)
        {
            // Registering an element twice adds it only once, and unregistering an element that
            // isn't registered does nothing.
            var i = _targets.IndexOf(target);
            if (register)
            {
                if (i < 0) _targets.Add(target);
            }
            else
            {
                if (i > -1) _targets.RemoveAt(i);
            }
        }

        /// <summary>
        /// Registers a <see cref="UIElement"/> as a potential source for drag operations,
        /// or unregisters the drag source, if the element was previously registered.
        /// </summary>
        /// <param name="source">Element that should start the drag operation.</param>
        /// <param name="effect">Type of drag operation that can be performed on the source.</param>
        /// <param name="keys">Combination of modifier keys that have to be pressed for the drag to start.</param>
        public void RegisterDragSource(UIElement source, DragDropEffect effect, ModifierKeys keys)
        {
            // unregister
            DragSourceInfo info;
            // Any earlier registration is torn down first, so registering the same element again
            // replaces its helper instead of stacking a second DragDelta handler.
            if (_sources.ContainsKey(source))
            {
                // detach
                info = _sources[source];
                _sources.Remove(source);
                // The old helper is finalized after its entry is removed, so it stops driving
                // drags on the element.
                info.DragHelper.FinalizeDrag();
            }

            // register
            if (effect != DragDropEffect.None)
            {
                // add entry
                info = new DragSourceInfo(keys, effect);
                // DragDropEffect.None only unregisters. Any other effect creates a new entry and a
                // new helper.
                _sources[source] = info;

                // event handling
                info.DragHelper = new C1DragHelper(source, C1DragHelperMode.TranslateXY, 1, false, false, false, false);
                info.DragHelper.DragDelta += OnSourceDragDelta;
            }
        }

        /// <summary>
        /// Unregisters a drag source.
        /// </summary>
        public void UnregisterDragSource(UIElement source)
        {
            RegisterDragSource(source, DragDropEffect.None, ModifierKeys.None);
        }

        /// <summary>
        /// Starts the drag drop process.
        /// </summary>
        public void DoDragDrop(UIElement source, MouseEventArgs e, DragDropEffect effect)
        {
            // initialize drag
            _effect = effect;
            _source = source;

            // pull-up canvas to work
            CreatePopup();

            // mark target
            var sz = GetElementSize(source);
            // The target marker gets the source's size plus its own border, so the inner area
            // matches the source element.
            var th = _targetMarker.BorderThickness;
            _targetMarker.Width = sz.Width + th.Left + th.Right;
            _targetMarker.Height = sz.Height + th.Top + th.Bottom;
            OnDragStart(e);
            // DragStart handlers can cancel the drag by setting Effect to None or DragSource to
            // null. ApplyEventParameterValues copies those values back before this check.
            if (_effect == DragDropEffect.None || _source == null)
            {
                return;
            }

            // show markers
            if (e != null)
            {
                UpdateSourceMarkerPosition();
                // The grab point inside the source is remembered, so the marker keeps the same
                // offset under the pointer instead of jumping its corner to the pointer.
                _ptOffset = C1InputEventArgs.GetPosition(e, source);
                UpdateDropMarkerPosition(e);
                _sourceMarkerParent.Visibility = Visibility.Visible;
                _targetMarkerParent.Visibility = Visibility.Visible;
            }
            else
            {
                // With no mouse event there is no position to place the markers at, so they stay
                // hidden and the offset is reset.
                _sourceMarkerParent.Visibility = Visibility.Collapsed;
                _targetMarkerParent.Visibility = Visibility.Collapsed;
                _ptOffset = new Point(0, 0);
            }

            // show adorner
            _adornerLayer = TopMostAdornerLayer(_source);
            // The canvas is only shown when an adorner layer exists above the source. Without one,
            // the markers are not displayed.
            if (_adornerLayer != null)
            {
                _adorner = new UIElementAdorner(_adornerLayer, _canvas);
                _adornerLayer.Add(_adorner);
            }

            // start tracking mouse
            // if we don't capture the mouse (as happens in Win8-touch-pan), 
            // we just won't follow the mouse during the drag operation.
            // the drag operation stopes, but MouseMove/MouseUp events still get delivered.
            // not observed in WPF, but keep the Debug.Assert so if we see it on other platforms we know why...
            var captured = _canvas.TryCaptureMouse();
            // Capture routes MouseMove and MouseLeftButtonUp to the canvas even when the pointer
            // is over other elements.
            System.Diagnostics.Debug.Assert(captured);

            // set focus so we can...
            _saveFocus = PlatformIndependent.GetKeyboardFocusedElement() as Control;

            // ...monitor the keyboard
            _keyMonitor.KeyDown += _canvas_KeyUpDown;
            _keyMonitor.KeyUp += _canvas_KeyUpDown;
            // The invisible button takes focus so Escape, Shift and Ctrl reach _canvas_KeyUpDown.
            // The previously focused control is saved so it can be restored in Finish.
            _keyMonitor.IsTabStop = true;
            _keyMonitor.Focus();

            // initialize visual element states
            _canvas_MouseMove(_canvas, e);
        }
        // returns the top-most AdornerLayer for a visual
        static AdornerLayer TopMostAdornerLayer(Visual v)
        {
            // Walks up to the outermost adorner layer, so the canvas overlays the whole window and
            // not just the nearest decorator.
            var al = AdornerLayer.GetAdornerLayer(v);
            while (true)
            {
                if (al == null) return null;
                var parent = VisualTreeHelper.GetParent(al) as Visual;
                if (parent == null) return al;
                var next = AdornerLayer.GetAdornerLayer(parent);
                // Stops at the last layer found when no further layer exists above it.
                if (next == null) return al;
                al = next;
            }
        }

        // ** event handlers

        // registered drag source being dragged
        private void OnSourceDragDelta(object sender, C1DragDeltaEventArgs e)
        {
            // get relevant info
            DragSourceInfo info;
            // Only registered sources start a drag. The threshold uses the sum of the absolute X
            // and Y movement. For example, 5 + 4 = 9 exceeds the default 8 and starts the drag,
            // while 4 + 4 = 8 does not.
            if (_sources.TryGetValue(sender as UIElement, out info) && (Keyboard.Modifiers & info.Keys) == info.Keys)
            {
                // dragged far enough?
                if (Math.Abs(e.CumulativeTranslation.X) + Math.Abs(e.CumulativeTranslation.Y) > DragThreshold)
                {
                    // start drag/drop
                    e.Complete();
                    // The helper gesture is completed first, so the helper stops translating the
                    // element while the manager takes over the drag.
                    DoDragDrop(sender as UIElement, e.OriginalEventArgs as MouseEventArgs, info.Effect);
                }
            }
        }

        // manager surface dragged
        private void _canvas_MouseMove(object sender, MouseEventArgs e)
        {
            // get ready for scroll viewer access
            _lastMouseEvent = e;

            // create an array of suitable roots
            UIElement firstTarget = null;
            var roots = GetRoots();
            IEnumerable<UIElement> elements;
            foreach (var root in roots)
            {
                // Hit testing uses the position relative to each root, because roots in different
                // windows or popups have different coordinate spaces.
                elements = root.HitTestProjectionWorkaround(C1InputEventArgs.GetPosition(e, root));

                // The top-most element under the pointer is taken first. The nearest registered
                // ancestor, including the element itself, becomes the target.
                var target = (FrameworkElement)System.Linq.Enumerable.FirstOrDefault(elements);

                foreach(var parent in target.GetParents(true))
                {
                    if (_targets.Contains(parent))
                    {
                        firstTarget = parent;
                        break;
                    }
                }
                // The first root that yields a target wins, and the remaining roots are not
                // examined.
                if (firstTarget != null)
                {
                    break;
                }
            }

            // handle enter/leave nicely
            if (_target != firstTarget)
            {
                // DragLeave is raised while _target still holds the old element, so leave handlers
                // see what is being left. DragEnter is raised after the new target is assigned.
                if (_target != null)
                {
                    OnDragLeave(e);
                }
                _target = firstTarget;
                if (_target != null)
                {
                    OnDragEnter(e);
                }
            }
            if (_target != null)
            {
                // DragOver is raised on every move while over a target, including right after
                // DragEnter.
                OnDragOver(e);
            }

            // perform auto-scroll
            PerformAutoScroll(e, roots);

            // update visual feedback
            switch (_target != null ? _effect : DragDropEffect.None)
            {
                // With no target, or when handlers set Effect to None, the marker is dimmed to
                // 0.25 opacity and the default cursor is restored.
                case DragDropEffect.None:
                    _targetMarker.Opacity = 0.25;
                    _canvas.Cursor = null;
                    break;
                case DragDropEffect.Move:
                case DragDropEffect.Copy:
                    _targetMarker.Opacity = 1.0;
                    _canvas.Cursor = Cursors.Hand;
                    break;
            }

            // move marker around
            UpdateDropMarkerPosition(e);
            _targetMarkerParent.Visibility = Visibility.Visible;
        }

        // Resolves the top-most parent for a given element
        static UIElement GetTopMostParent(UIElement element, Dictionary<DependencyObject, DependencyObject> parentsCache)
        {
            // Object - houses the current element in the iteration
            DependencyObject current = element;

            // loop upwards through the visual tree until we find 
            // the last element or the last element other than a Popup element
            while (true)
            {
                DependencyObject parentEntry;
                // Parents are cached for the duration of one GetRoots call, so targets that share
                // ancestors don't walk the same chain twice.
                if (!parentsCache.TryGetValue(current, out parentEntry))
                {
                    parentEntry = VisualTreeHelper.GetParent(current);
                    parentsCache.Add(current, parentEntry);
                }

                if (parentEntry is System.Windows.UIElement)
                {
                    // We found our parent; assign it and continue
                    current = (System.Windows.UIElement)parentEntry;
                }
                else if (parentEntry != null)
                {
                    current = parentEntry as DependencyObject;
                }
                else
                {
                    // Nothing found. We will either return 
                    // or reminse based on the logic below.
                    FrameworkElement fe = current as FrameworkElement;

                    if (fe == null)
                    {
                        break;
                    }

                    // When the visual tree ends at a popup's content, the climb continues through
                    // the logical parent, so popup-hosted targets resolve to the Popup itself.
                    if (fe.Parent is Popup)
                    {
                        current = fe.Parent;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            return current as System.Windows.UIElement;
        }

        // return all visual elements in the tree
        UIElement[] GetRoots()
        {
            // The dictionary removes duplicates, so several targets in the same window produce a
            // single root.
            Dictionary<UIElement, object> hash = new Dictionary<UIElement, object>();
            Dictionary<DependencyObject, DependencyObject> parentsCache = new Dictionary<DependencyObject, DependencyObject>();

            foreach (var c in _targets)
            {
                var root = (FrameworkElement)GetTopMostParent(c, parentsCache);

                // A popup counts as a root only while it is open, and its child is used for hit
                // testing. A window counts only while it is visible. Any other top element is
                // ignored.
                if (root is Popup)
                {
                    var popup = (Popup)root;
                    if (popup.IsOpen)
                    {
                        root = (FrameworkElement)popup.Child;
                        hash[root] = null;
                    }
                }
                else if (root is Window)
                {
                    var window = (Window)root;
                    if (window.IsVisible)
                    {
                        hash[root] = null;
                    }
                }
            }
            var arr = System.Linq.Enumerable.ToArray(hash.Keys);
            return arr;
        }

        // user dropped something
        private void _canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // drop
            if (_target != null)
            {
                // The drop is raised only over a target. Releasing capture afterwards raises
                // LostMouseCapture, and that handler ends the session.
                OnDragDrop(e);
            }

            // release
            _canvas.ReleaseMouseCapture();
        }

        // user pressed ESC or released the mouse outside the canvas?
        private void _canvas_LostMouseCapture(object sender, MouseEventArgs e)
        {
            // simulate mouse leave if capture was lost unexpectedly
            if (_target != null)
            {
                OnDragLeave(e);
            }
            // Every way of losing capture ends here, so Finish always runs once per capture loss.
            Finish();
        }

        // source marker must follow source even if layout changes
        private void _canvas_LayoutUpdated(object sender, EventArgs e)
        {
            // LayoutUpdated fires for any layout pass in the application, so the marker is only
            // updated while the canvas is in the live tree.
            if (!PlatformIndependent.IsInVisualTree(_canvas))
            {
                System.Diagnostics.Debug.WriteLine("DragDropManager: canvas is not in the live visual tree.");
                return;
            }
            UpdateSourceMarkerPosition();
        }

        // Update modifier keys
        private void _canvas_KeyUpDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    if (_target != null)
                    {
                        // Escape sends DragLeave with the last mouse event, because no mouse event
                        // is available from the keyboard.
                        OnDragLeave(_lastMouseEvent);
                    }
                    Finish();
                    break;
                case Key.LeftShift:
                case Key.RightShift:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                    // Replaying the last move lets handlers re-evaluate the effect when a modifier
                    // key changes without the mouse moving.
                    if (_lastMouseEvent != null) _canvas_MouseMove(_canvas, _lastMouseEvent);
                    break;
                default:
                    break;
            }
        }

        // ** private stuff

        // automatic scrolling
        void PerformAutoScroll(MouseEventArgs e, UIElement[] roots)
        {
            if (!_autoScroll)
                return;
            // A ScrollViewer set by an event handler overrides hit testing, and only that viewer
            // is scrolled.
            if (_userScroller != null)
            {
                PerformAutoScroll(e, _userScroller);
                return;
            }

            foreach (var root in roots)
            {
                // Only ScrollViewers that can actually scroll are tried. The loop stops at the
                // first one that moves.
                foreach (var target in root.HitTestProjectionWorkaround(C1InputEventArgs.GetPosition(e, null)))
                {
                    var scroller = target as ScrollViewer;
                    if (scroller != null)
                    {
                        if (scroller.ScrollableHeight > 0 || scroller.ScrollableWidth > 0)
                        {
                            if (PerformAutoScroll(e, scroller))
                                break;
                        }
                    }
                }
            }
        }
        bool PerformAutoScroll(MouseEventArgs e, ScrollViewer scroller)
        {
            // request a scroll
            Point pt = C1InputEventArgs.GetPosition(e, scroller);
            int edge = AutoScrollEdge;
            // Negative steps are clamped to zero. With edge 5 and a viewer 200 wide, X below 5
            // scrolls by -step, X above 195 scrolls by +step, and anything in between does not
            // scroll.
            int step = Math.Max(0, AutoScrollStep);
            Point delta = new Point(0, 0);
            delta.X = pt.X < edge ? -step : (pt.X > scroller.ActualWidth - edge ? +step : 0);
            delta.Y = pt.Y < edge ? -step : (pt.Y > scroller.ActualHeight - edge ? +step : 0);

            // apply delta and raise DragAutoScroll event
            if (delta.X != 0 || delta.Y != 0)
            {
                if (ApplyOffset(e, delta, scroller))
                {
                    // perform auto-scroll after a delay
                    if (_sbScroll == null)
                    {
                        var delay = Math.Max(0, AutoScrollDelay);
                        _sbScroll = new System.Windows.Media.Animation.Storyboard();
                        _sbScroll.Duration = new Duration(TimeSpan.FromMilliseconds(delay));
                        _sbScroll.Completed += _sbScroll_Completed;
                    }
                    // The storyboard is used as a timer. When it completes, the scroll repeats
                    // while the pointer rests near the edge, since no MouseMove arrives while the
                    // pointer is still.
                    _sbScroll.Begin();
                    return true;
                }
            }
            return false;
        }
        bool ApplyOffset(MouseEventArgs e, Point delta, ScrollViewer scroller)
        {
            // calculate current offset and new offset
            Point pt0 = new Point(scroller.HorizontalOffset, scroller.VerticalOffset);
            Point pt1 = pt0; pt1.X += delta.X; pt1.Y += delta.Y;
            // Offsets are clamped to the scrollable range. For example, offset 95 plus step 10
            // with ScrollableWidth 100 becomes 100.
            pt1.X = Math.Max(0, Math.Min(scroller.ScrollableWidth, pt1.X));
            pt1.Y = Math.Max(0, Math.Min(scroller.ScrollableHeight, pt1.Y));

            // exit if nothing to do
            if (scroller.VerticalOffset != pt1.Y || scroller.HorizontalOffset != pt1.X)
            {
                // scroll now
                scroller.ScrollToHorizontalOffset(pt1.X);
                // DragAutoScroll is raised only when an offset actually changed. A false return
                // stops the repeat timer from being restarted.
                scroller.ScrollToVerticalOffset(pt1.Y);

                // raise the event so user can update stuff
                var de = new DragDropEventArgs(e, _source, _target, _effect, scroller);
                OnDragAutoScroll(de);
                return true;
            }
            return false;
        }
        void _sbScroll_Completed(object sender, EventArgs e)
        {
            // sometimes the scrollbars get stuck, so scroll some more...
            if (_lastMouseEvent != null)
            {
                // The scroll continues from the last pointer position. After Finish,
                // _lastMouseEvent is null, so the repetition ends.
                PerformAutoScroll(_lastMouseEvent, GetRoots());
            }
        }

        // marker support
        Size GetElementSize(UIElement e)
        {
            var sz = e.RenderSize;
            // RenderSize can be zero before layout, so ActualWidth and ActualHeight serve as a
            // fallback.
            if (sz.Width == 0 && sz.Height == 0 && e is FrameworkElement)
            {
                var fe = e as FrameworkElement;
                sz = new Size(fe.ActualWidth, fe.ActualHeight);
            }
            return sz;
        }
        void CreatePopup()
        {
            if (_canvas == null)
            {
                _canvas = new Canvas();
                // The canvas is made very large so markers can be placed anywhere within the
                // overlaid window.
                _canvas.Width = _canvas.Height = 30000;
                _canvas.MouseMove += _canvas_MouseMove;
                _canvas.MouseLeftButtonUp += _canvas_MouseLeftButtonUp;
                _canvas.LostMouseCapture += _canvas_LostMouseCapture;
                _canvas.LayoutUpdated += _canvas_LayoutUpdated;

                // helps catch key-up items below
                _keyMonitor = new Button();
                // The button is invisible but still focusable, which is how keyboard input is
                // received during the drag.
                _keyMonitor.Opacity = 0;
                _keyMonitor.IsTabStop = true;
                _canvas.Children.Add(_keyMonitor);

                // elements
                _sourceMarker = new Border();
                var color = System.Windows.Media.Color.FromArgb(0xE0, 0x6E, 0xA0, 0xD7);
                _sourceMarker.Background = GetMarkerBrush(color);
                _sourceMarker.BorderBrush = new SolidColorBrush(color);
                _sourceMarker.BorderThickness = new Thickness(3);
                _sourceMarker.CornerRadius = new CornerRadius(3);
                _sourceMarkerParent = new Border();
                _sourceMarkerParent.Child = _sourceMarker;
                _canvas.Children.Add(_sourceMarkerParent);
                _targetMarker = new Border();
                color = System.Windows.Media.Color.FromArgb(0xFF, 0xFE, 0xB4, 0x56);
                _targetMarker.Background = GetMarkerBrush(color);
                _targetMarker.BorderBrush = new SolidColorBrush(color);
                _targetMarker.BorderThickness = new Thickness(3);
                _targetMarker.CornerRadius = new CornerRadius(3);
                _targetMarkerParent = new Border();
                _targetMarkerParent.Child = _targetMarker;
                _canvas.Children.Add(_targetMarkerParent);

                // markers don't take part in hit-testing
                _sourceMarkerParent.IsHitTestVisible = false;
                _targetMarkerParent.IsHitTestVisible = false;
            }
        }
        Brush GetMarkerBrush(System.Windows.Media.Color c)
        {
            LinearGradientBrush b = new LinearGradientBrush();
            b.StartPoint = new Point(0, 0);
            b.EndPoint = new Point(0, 1);
            for (int i = 0; i < 3; i++)
            {
                GradientStop gs = new GradientStop();
                // Only the RGB part of the color is used. The stop alphas are 50, 100 and 50 at
                // offsets 0, 0.5 and 1, giving a vertical fade that is strongest in the middle.
                gs.Color = System.Windows.Media.Color.FromArgb((byte)(i * (2 - i) * 50 + 50), c.R, c.G, c.B);
                gs.Offset = i / 2.0;
                b.GradientStops.Add(gs);
            }
            return b;
        }
        void UpdateSourceMarkerPosition()
        {
            if (_source == null) return;

            // position
            Point pt = _source.C1TransformToVisual(PlatformIndependent.C1GetRootVisual(_source)).Transform(new Point());
            var th = _sourceMarker.BorderThickness;
            // The marker is shifted out by the border thickness, so its inner area lines up with
            // the source.
            _sourceMarkerParent.SetValue(Canvas.LeftProperty, pt.X - th.Left);
            _sourceMarkerParent.SetValue(Canvas.TopProperty, pt.Y - th.Top);

            // size
            var sz = GetElementSize(_source);
            _sourceMarker.Width = sz.Width + th.Left + th.Right;
            _sourceMarker.Height = sz.Height + th.Top + th.Bottom;

            // clip
            var rc = ((FrameworkElement)_source).GetAccumulatedClip(fe => fe is ScrollViewer);
            // The clip is shifted by the border, since the marker's content starts after its
            // border. An empty clip, such as a source scrolled out of view, hides the marker.
            rc.X += th.Left;
            rc.Y += th.Top;
            _sourceMarker.Clip = new RectangleGeometry() { Rect = rc };
            _sourceMarkerParent.Visibility = rc.Width == 0 || rc.Height == 0
                ? Visibility.Collapsed : Visibility.Visible;
        }
        void UpdateDropMarkerPosition(MouseEventArgs e)
        {
            if (e != null)
            {
                // The position is relative to the root of the element under the pointer, minus the
                // grab offset.
                Point pt = C1InputEventArgs.GetPosition(e, PlatformIndependent.C1GetRootVisual((UIElement)e.OriginalSource) as UIElement);
                _targetMarkerParent.SetValue(Canvas.LeftProperty, pt.X - _ptOffset.X);
                _targetMarkerParent.SetValue(Canvas.TopProperty, pt.Y - _ptOffset.Y);
            }
        }

        // kill drag/drop session and get ready for next one
        void Finish()
        {
            // close adorner
            if (_adorner != null)
            {
                // The adorner is removed from the layer it was added to, and cleared even when no
                // layer was recorded.
                _adorner.Dispose();
                if (_adornerLayer != null)
                {
                    _adornerLayer.Remove(_adorner);
                }
            }
            _adorner = null;

            // kill drag
            _source = _target = null;
            _lastMouseEvent = null;
            // Clearing the current state lets the next DoDragDrop start clean. Registered sources
            // and targets are kept.
            _canvas.Cursor = null;

            // stop listening to keyboard
            _keyMonitor.KeyDown -= _canvas_KeyUpDown;
            _keyMonitor.KeyUp -= _canvas_KeyUpDown;
            if (_saveFocus != null)
            {
                // Focus goes back to the control that had it before the drag, if that was a
                // Control.
                _saveFocus.Focus();
            }
        }

        // ** event raisers

        /// <summary>
        /// Raises the <see cref="DragStart"/> event.
        /// </summary>
        protected virtual void OnDragStart(RoutedEventArgs e)
        {
            if (DragStart != null)
            {
                var ea = new DragDropEventArgs(e, _source, _target, _effect, _userScroller);
                DragStart(this, ea);
                // Handlers may change the effect, source, target or scroller. Those changes are
                // copied back into the manager's state here.
                ApplyEventParameterValues(ea);
            }
        }

        /// <summary>
        /// Raises the <see cref="DragEnter"/> event.
        /// </summary>
        protected virtual void OnDragEnter(RoutedEventArgs e)
        {
            if (DragEnter != null)
            {
                var ea = new DragDropEventArgs(e, _source, _target, _effect, _userScroller);
                DragEnter(this, ea);
                ApplyEventParameterValues(ea);
            }
        }

        /// <summary>
        /// Raises the <see cref="DragOver"/> event.
        /// </summary>
        protected virtual void OnDragOver(RoutedEventArgs e)
        {
            if (DragOver != null)
            {
                var ea = new DragDropEventArgs(e, _source, _target, _effect, _userScroller);
                DragOver(this, ea);
                ApplyEventParameterValues(ea);
            }
        }

        /// <summary>
        /// Raises the <see cref="DragLeave"/> event.
        /// </summary>
        protected virtual void OnDragLeave(RoutedEventArgs e)
        {
            if (DragLeave != null)
            {
                var ea = new DragDropEventArgs(e, _source, _target, _effect, _userScroller);
                DragLeave(this, ea);
                ApplyEventParameterValues(ea);
            }
        }

        /// <summary>
        /// Raises the <see cref="DragDrop"/> event.
        /// </summary>
        protected virtual void OnDragDrop(RoutedEventArgs e)
        {
            if (DragDrop != null)
            {
                var ea = new DragDropEventArgs(e, _source, _target, _effect, _userScroller);
                DragDrop(this, ea);
                ApplyEventParameterValues(ea);
            }
        }

        /// <summary>
        /// Raises the <see cref="DragAutoScroll"/> event.
        /// </summary>
        protected virtual void OnDragAutoScroll(DragDropEventArgs e)
        {
            // The arguments here already carry the scrolled viewer, and values changed by handlers
            // are not copied back.
            if (DragAutoScroll != null) DragAutoScroll(this, e);
        }

        // take over the values the event handlers may have changed
        void ApplyEventParameterValues(DragDropEventArgs ea)
        {
            _effect = ea.Effect;
            _source = ea.DragSource;
            _target = ea.DropTarget;
            _userScroller = ea.ScrollViewer;
        }

        // ** fields
        class DragSourceDictionary : Dictionary<UIElement, DragSourceInfo>
        { // nested class to fix problem adding UnregisterDragSource to XAML
        }
        class DragSourceInfo
        {
            public readonly ModifierKeys Keys;
            public DragDropEffect Effect;
            internal C1DragHelper DragHelper;

            public DragSourceInfo(ModifierKeys keys, DragDropEffect effect)
            {
                Keys = keys;
                Effect = effect;
            }
        }

        DragSourceDictionary _sources = new DragSourceDictionary();
        List<UIElement> _targets = new List<UIElement>();
        int _dragThreshold = 8;
        int _scrollEdge = 5;
        int _scrollStep = 10;
        int _scrollDelay = 120;
        bool _autoScroll = true;
        UIElement _source, _target;     // current source, target
        DragDropEffect _effect;         // current drag/drop effect
        Point _ptOffset;                // position of mouse relative to object being dragged
        Canvas _canvas;                 // hosts the markers (created on demand)
        UIElementAdorner _adorner;      // pulls up the canvas
        AdornerLayer _adornerLayer;     // the active adorner layer (around _source).
        Button _keyMonitor;             // a dummy button that helps monitor Ctrl/Shift keys 
        Control _saveFocus;             // save/restore focus around dragging...       
        Border _sourceMarker;           // marker: semi-transparent rectangle around the drag source
        Border _targetMarker;           // marker: semi-transparent rectangle around the drop target
        Border _sourceMarkerParent;     // hosts the source marker on the canvas
        Border _targetMarkerParent;     // hosts the target marker on the canvas
        MouseEventArgs _lastMouseEvent; // last mouse-move event, so we can scroll
        ScrollViewer _userScroller;
        Storyboard _sbScroll;         // performs scroll after a delay
    }
}
