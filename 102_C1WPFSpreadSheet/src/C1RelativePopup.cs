/*
 * Positions a WPF Popup next to a target element by trying caller-supplied anchor pairs in order
 * and keeping the first placement that fits inside the root's window-size element. C1RelativePopup
 * takes over the popup's placement, recomputes its location when the target, root or popup child
 * changes size and when the host window moves, and can close the popup once the target is clipped.
 * The Opened and Closed handlers attach and detach those listeners, so they are only active while
 * the popup is open. C1RelativePopupPresenter can keep a popup's measured size from shrinking, and
 * C1SplitButton is a drop-down whose template Button raises its own Click event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Holds one popup and one target element for its lifetime; the constructor subscribes to the
    /// popup's events, so an instance lives as long as those handlers do.
    /// </summary>
    internal class C1RelativePopup
    {
        private bool _closeWhenRelativeNotVisible;

        private FrameworkElement _root;
        private Popup _popup;
        private FrameworkElement _relativeTo;
        /// <summary>
        /// Returns the anchor pairs to try, in order of preference; UpdateLocation throws if the
        /// list is empty.
        /// </summary>
        private Func<List<AnchorMatching>> _getLocations;
        /// <summary>
        /// Offset that is subtracted from the computed position and applied as a negative render
        /// transform; defaults to the popup's own position.
        /// </summary>
        private Func<Point> _getPosition;
        private Func<Point> _getReferencePosition;

        private double _overlapHorizontal;
        private double _overlapVertical;
        private bool _ignoreFlowDirection;

        internal bool _dontConstrain;

        /// <summary>
        /// Set once in the constructor; selects the drop-down placement branch in UpdateLocation.
        /// </summary>
        private bool _hasPopupParent;

        public C1RelativePopup(FrameworkElement relativeTo, Func<List<AnchorMatching>> getLocations, Func<Point> getPosition, Func<Point> getReferencePosition, Popup popup)
            :this(relativeTo, getLocations, getPosition, getReferencePosition, popup, 0, 0, false, true)
        {
         
        }

        /// <summary>
        /// The shorter overloads pass zero overlap and autoClose false, and the two without
        /// ignoreFlowDirection pass true for it.
        /// </summary>
        public C1RelativePopup(FrameworkElement relativeTo, Func<List<AnchorMatching>> getLocations, Popup popup)
            : this(relativeTo, getLocations, null, null, popup, 0, 0, false, true)
        {
        }

        public C1RelativePopup(FrameworkElement relativeTo, Func<List<AnchorMatching>> getLocations, Popup popup, bool ignoreFlowDirection)
            : this(relativeTo, getLocations, null, null, popup, 0, 0, false, ignoreFlowDirection)
        {
        }

        public C1RelativePopup(FrameworkElement relativeTo, Func<List<AnchorMatching>> getLocations, Func<Point> getPosition, Func<Point> getReferencePosition, Popup popup, bool ignoreFlowDirection)
            : this(relativeTo, getLocations, getPosition, getReferencePosition, popup, 0, 0, false, ignoreFlowDirection)
        {
        }

        public C1RelativePopup(FrameworkElement relativeTo, Func<List<AnchorMatching>> getLocations, Func<Point> getPosition, Func<Point> getReferencePosition, Popup popup, double overlapHorizontal, double overlapVertical, bool autoClose, bool ignoreFlowDirection)
        {
            _closeWhenRelativeNotVisible = true;
            if (relativeTo == null)
                throw new ArgumentNullException("relativeTo");
            if (popup == null)
                throw new ArgumentNullException("child/popup");
            if (getLocations == null)
                throw new ArgumentNullException("getLocations", "Should provide a function to get the locations to try.");

            _popup = popup;
            // The root is read here and again on every open, because the target can be moved under
            // a different root visual in between.
            _root = (FrameworkElement)PlatformIndependent.C1GetRootVisual(relativeTo);
            // True when some element found by GetParents is the direct content of a Popup, that
            // is, the target sits inside another popup.
            _hasPopupParent = relativeTo.GetParents(true).Where(p => p.Parent is Popup).Count() > 0;

            // Relative placement means the offsets written by UpdateLocation are measured from the
            // target's top-left corner.
            _popup.Placement = PlacementMode.Relative;
            _popup.PlacementTarget = relativeTo;
            _relativeTo = relativeTo;
            // This subscription is never removed, so the target's size changes reposition the
            // popup for the object's whole life; UpdateLocation does nothing while the popup is
            // closed unless forced.
            _relativeTo.SizeChanged += UpdateLocationHandler;
            _getLocations = getLocations;
            // Null functions fall back to the private defaults below, so the delegates are never
            // null after construction.
            _getPosition = getPosition ?? new Func<Point>(GetPosition);
            _getReferencePosition = getReferencePosition ?? new Func<Point>(GetReferencePosition);
           
            _ignoreFlowDirection = ignoreFlowDirection;
            _overlapHorizontal = overlapHorizontal;
            _overlapVertical = overlapVertical;

            _popup.Opened += delegate(object s, EventArgs a)
            {
                var oldroot = _root;
                _root = (FrameworkElement)PlatformIndependent.C1GetRootVisual(relativeTo);
                _popup.Placement = PlacementMode.Relative;
                _popup.PlacementTarget = relativeTo;

                // When the root visual changed since the last open, toggling IsOpen off and on
                // reopens the popup, which raises Opened again under the new root.
                if (oldroot != _root)
                {
                    _popup.IsOpen = false;
                    _popup.IsOpen = true;
                }

                // Listeners are attached on every open and detached on every close, so each open
                // adds exactly one subscription per event.
                AttachEvents();
                UpdateLocation();
            };
            _popup.Closed += (s, a)=> { DetachEvents(); };
            _closeWhenRelativeNotVisible = autoClose;
        }

        private void UpdateLocationHandler(object sender, EventArgs e)
        {
            UpdateLocation();
        }

        /// <summary>
        /// Setting VerticalOffset to a different value and back makes the Popup place itself again,
        /// so it follows the window when the window moves.
        /// </summary>
        private void rootWindow_LocationChanged(object sender, EventArgs e)
        {
            double t = _popup.VerticalOffset;
            _popup.VerticalOffset = t + 1;
            _popup.VerticalOffset = t;
        }

        /// <summary>
        /// Uses the root's first visual child as the area the popup must fit in; the root must have
        /// at least one visual child.
        /// </summary>
        internal static FrameworkElement GetWindowSizeElement(FrameworkElement el)
        {
            el = (FrameworkElement)VisualTreeHelper.GetChild(el, 0);
            return el;
        }

        /// <summary>
        /// Does nothing unless the popup is open or force is true, and unless its child is a
        /// FrameworkElement.
        /// </summary>
        internal void UpdateLocation(bool force=false)
        {
            if ((force || _popup.IsOpen) && _popup.Child is FrameworkElement)
            {
                FrameworkElement ch = _popup.Child as FrameworkElement;

                FlowDirection origFlowDirection = _popup.FlowDirection;
                FlowDirection desiredFlowDirection = _ignoreFlowDirection ? FlowDirection.LeftToRight : origFlowDirection;

                // Transform and offsets are reset to zero before the candidates are tested, so no
                // earlier placement shifts the new one.
                _popup.RenderTransform = null;
                _popup.HorizontalOffset = 0;
                _popup.VerticalOffset = 0;

                // DesiredSize is the child's last measured size; the popup is not measured again
                // here.
                var size = ch.DesiredSize;
                var rootSize = GetWindowSizeElement(_root).ActualSize();
                // With auto-close on, a target that is even partly clipped closes the popup and
                // stops positioning.
                if (!IsOnScreen(_relativeTo) && _closeWhenRelativeNotVisible)
                {
                    _popup.IsOpen = false;
                    return;
                }

                var matchedLocations = _getLocations();
                if(matchedLocations.Count == 0)
                    throw new InvalidOperationException(string.Format("Function {0} should provide at least one preferred location", _getLocations.ToString()));
                var position = new Point();
                int index = 0;
                bool outOfBorders = false;
                // Tries the candidates in order and stops at the first that fits; if none fits,
                // the last candidate's position is kept. For example, with three candidates where
                // the first two overflow the root, the third is used even if it overflows too.
                for(;;)
                {
                    var match = matchedLocations[index];
                    position = PopupUtil.TestPosition(ch, match.MoveableElementAnchor, _relativeTo, match.FixedElementAnchor, _getReferencePosition(), _overlapHorizontal, _overlapVertical, desiredFlowDirection);

                    outOfBorders = OutOfBorders(position, size, rootSize, desiredFlowDirection);

                    ++index;
                    if (!outOfBorders || index >= matchedLocations.Count) break;
                }

                // offset
                var offset = _getPosition();
                // In right-to-left flow, X grows leftward, so both the offset and the position are
                // mirrored before they are applied.
                if (desiredFlowDirection == FlowDirection.RightToLeft)
                {
                    offset.X *= -1;
                    position.X *= -1;
                }
                // The render transform moves the popup back by the offset, and the offsets below
                // add position minus offset.
                _popup.RenderTransform = new TranslateTransform() { X = -offset.X, Y = -offset.Y };

                // Offsets come from the chosen position unless the target is a drop-down that
                // itself sits inside a popup.
                if (!this._hasPopupParent || !(_relativeTo is C1DropDown))
                {
                    // Skipping the write when the values match leaves the offset at the zero it
                    // was reset to, which equals their difference. For example, position (120, 40)
                    // and offset (20, 0) give HorizontalOffset 100 and VerticalOffset 40.
                    if(position.X != offset.X)
                        _popup.HorizontalOffset = position.X - offset.X;

                    if (position.Y != offset.Y)
                        _popup.VerticalOffset = position.Y - offset.Y;
                }
                else
                {
                    switch((_relativeTo as C1DropDownButton).DropDownDirection)
                    {
                        case DropDownDirection.AboveOrBelow:
                        case DropDownDirection.ForceAbove:
                            _popup.VerticalOffset = -ch.ActualHeight;
                            break;
                        case DropDownDirection.BelowOrAbove:
                        case DropDownDirection.ForceBelow:
                            _popup.VerticalOffset = _relativeTo.ActualHeight;
                            break;
                    }
                }
            }
        }

        /*
         * limit the size of the popup child to the space available in the window.
        */
        private void ConstrainPopupChild()
        {
            FrameworkElement ch = _popup.Child as FrameworkElement;
            if (ch == null) return;

            if(_dontConstrain)
            {
                ch.ClearValue(FrameworkElement.MaxWidthProperty);
                ch.ClearValue(FrameworkElement.MaxHeightProperty);
                return;
            }

            var matchedLocations = _getLocations();
            if (matchedLocations.Count == 0)
                throw new InvalidOperationException(string.Format("Function {0} should provide at least one preferred location", _getLocations.ToString()));

            GeneralTransform gt = _relativeTo.C1TransformToVisual(null);
            Point p = gt.Transform(new Point(0, 0));

            double wai = 0;         // width available
            double wdmax =0;        // largest available height
            VerticalAlignment propopupVerticalAlignment = VerticalAlignment.Top;
            foreach (var match in matchedLocations)
            {
                double anchorPointX = p.X;
                double dw = 0;  // width desired

                if (match.FixedElementAnchor == Anchor.Center)
                {
                    anchorPointX += _relativeTo.ActualWidth * 0.5;
                }
                else if (match.FixedElementAnchor == Anchor.TopRight || match.FixedElementAnchor == Anchor.BottomRight)
                {
                    anchorPointX += _relativeTo.ActualWidth;
                }

                dw = anchorPointX;
                if (match.MoveableElementAnchor == Anchor.Center)
                {
                    dw = Math.Min(anchorPointX, GetWindowSizeElement(_root).ActualWidth - anchorPointX) * 2;
                }
                else if (match.MoveableElementAnchor == Anchor.BottomLeft || match.MoveableElementAnchor == Anchor.TopLeft)
                {
                    dw = GetWindowSizeElement(_root).ActualWidth - anchorPointX;
                }
                wai = Math.Max(wai, dw);
                
                double wd = p.Y;      // height desired
                VerticalAlignment verticalAlignment = VerticalAlignment.Bottom;
                if (match.FixedElementAnchor == Anchor.Center)
                {
                    wd += _relativeTo.ActualHeight * 0.5;
                }
                else if(match.FixedElementAnchor == Anchor.BottomLeft || match.FixedElementAnchor == Anchor.BottomRight)
                {
                    wd += _relativeTo.ActualHeight;
                }

                if (match.MoveableElementAnchor == Anchor.Center)
                {
                    wd = Math.Min(wd, GetWindowSizeElement(_root).ActualHeight - wd) * 2;
                }
                else if (match.MoveableElementAnchor == Anchor.TopLeft || match.MoveableElementAnchor == Anchor.TopRight)
                {
                    verticalAlignment = VerticalAlignment.Top;
                    wd = GetWindowSizeElement(_root).ActualHeight - wd;
                }

                if (wdmax < wd)
                {
                    wdmax = wd;
                    propopupVerticalAlignment = verticalAlignment;
                }
            }

            ch.MaxWidth = wai;
            ch.MaxHeight = wdmax;

            C1RelativePopupPresenter popupPresenter = ch as C1RelativePopupPresenter;
            if(popupPresenter != null)
            {
                FrameworkElement contentFE = popupPresenter.Content as FrameworkElement;
                if(contentFE != null)
                {
                    contentFE.VerticalAlignment = propopupVerticalAlignment;
                }
            }
        }


        /// <summary>
        /// Default for the offset function: the popup's own position as reported by PopupUtil.
        /// </summary>
        private Point GetPosition()
        {
            return PopupUtil.GetPosition(_popup, new Point());
        }

        /// <summary>
        /// Default for the reference-position function passed to PopupUtil.TestPosition: the
        /// target's position.
        /// </summary>
        private Point GetReferencePosition()
        {
            return PopupUtil.GetPosition(_relativeTo, new Point());
        }

        /// <summary>
        /// Listens for root and child size changes, and for window moves when the app is not hosted
        /// in a browser and the root is a Window.
        /// </summary>
        private void AttachEvents()
        {
            _root.SizeChanged += UpdateLocationHandler;
            if (_popup.Child is FrameworkElement) ((FrameworkElement)_popup.Child).SizeChanged += UpdateLocationHandler;
            if (!BrowserInteropHelper.IsBrowserHosted)
            {
                Window w = _root as Window;
                if (w != null) w.LocationChanged += rootWindow_LocationChanged;
            }
        }

        /// <summary>
        /// Must mirror AttachEvents exactly, otherwise closed popups keep receiving updates.
        /// </summary>
        private void DetachEvents()
        {
            _root.SizeChanged -= UpdateLocationHandler;
            if (_popup.Child is FrameworkElement) ((FrameworkElement)_popup.Child).SizeChanged -= UpdateLocationHandler;
            if (!BrowserInteropHelper.IsBrowserHosted)
            {
                Window w = _root as Window;
                if (w != null) w.LocationChanged -= rootWindow_LocationChanged;
            }
        }

        /// <summary>
        /// In left-to-right flow, location is the popup's left edge; in right-to-left it is the
        /// right edge and the popup extends leftward. For example, in right-to-left flow X = 80
        /// with width 100 gives 80 - 100 &lt; 0, so it is out of borders.
        /// </summary>
        private bool OutOfBorders(Point location, Size size, Size borderSize, FlowDirection flowDir)
        {
            if(flowDir == FlowDirection.LeftToRight)
            {
                if ((location.X < 0) || (location.Y < 0) || (location.X + size.Width > borderSize.Width))
                    return true;
                return ((location.Y + size.Height) > borderSize.Height);
            }
            else
            {
                if ((location.X - size.Width < 0) || (location.Y < 0) || (location.X > borderSize.Width))
                    return true;
                return ((location.Y + size.Height) > borderSize.Height);
            }
        }

        /// <summary>
        /// Counts the element as on screen only when its accumulated clip rectangle starts at or
        /// before (0,0) and reaches its full ActualWidth and ActualHeight, so clipping on any side
        /// means not on screen.
        /// </summary>
        private bool IsOnScreen(FrameworkElement element)
        {
            Rect screen = element.GetAccumulatedClip(null);
            return screen.Top <= 0 && screen.Left <= 0 && screen.Bottom >= element.ActualHeight && screen.Right >= element.ActualWidth;
        }

    }

    /// <summary>
    /// ContentPresenter whose reported size can be kept from shrinking between measure passes,
    /// depending on AutoSizeMode.
    /// </summary>
    internal class C1RelativePopupPresenter : ContentPresenter
    {
        /// <summary>
        /// Defaults to GrowAndShrink, in which MeasureOverride returns the base size unchanged.
        /// </summary>
        public static readonly DependencyProperty AutoSizeModeProperty =
            DependencyProperty.Register("AutoSizeMode", typeof(AutoSizeMode),
            typeof(C1RelativePopupPresenter), new PropertyMetadata(C1.WPF.SpreadSheet.AutoSizeMode.GrowAndShrink));

        public AutoSizeMode AutoSizeMode
        {
            get
            {
                return (AutoSizeMode)GetValue(AutoSizeModeProperty);
            }

            set
            {
                SetValue(AutoSizeModeProperty, value);
            }
        }

        /// <summary>
        /// Resets the cached size to 0x0 so the next measure starts growing from the content's
        /// current size; it does not request a new measure itself.
        /// </summary>
        public void InvalidateAutoSize()
        {
            _cachedSize = new Size();
        }

        Size _cachedSize = new Size();

        /// <summary>
        /// GrowOnly keeps the largest width and height seen so far. For example, measures of
        /// 200x100 and then 150x120 report 200x120. GrowHorizontally keeps only the largest width
        /// and takes the height as measured.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            Size s = base.MeasureOverride(availableSize);

            if (AutoSizeMode == C1.WPF.SpreadSheet.AutoSizeMode.GrowOnly)
            {
                _cachedSize = new Size(
                    Math.Max(_cachedSize.Width, s.Width),
                    Math.Max(_cachedSize.Height, s.Height));

                return _cachedSize;
            }
            else if (AutoSizeMode == C1.WPF.SpreadSheet.AutoSizeMode.GrowHorizontally)
            {
                _cachedSize = new Size(
                    Math.Max(_cachedSize.Width, s.Width),
                    s.Height);

                return _cachedSize;
            }

            return s;
        }
    }

    /// <summary>
    /// A drop down that also contains a Button.
    /// </summary>
    [TemplatePart(Name = ButtonElementName, Type = typeof(Button))]
    [LicenseProvider()]
    public class C1SplitButton : C1DropDown
    {
        /// <summary>
        /// Name of the required template part; OnApplyTemplate reports an error when it is missing
        /// or not a Button.
        /// </summary>
        internal const string ButtonElementName = "Button";

        /// <summary>
        /// Occurs when the button is clicked.
        /// </summary>
        public event RoutedEventHandler Click;

        /// <summary>
        /// True only after a template has been applied without errors.
        /// </summary>
        internal bool _isLoaded;
        internal Button _elementButton;

        internal override void LicenseCheck()
        {
            C1.Util.Licensing.LicenseHelper.License(typeof(C1SplitButton), this);
        }

        /// <summary>
        /// Called once per applied template; each new template supplies a new Button, which gets
        /// its own handler.
        /// </summary>
        private void InitializeButtonPart()
        {
            _elementButton.Click += (s, e) => 
            {
                // The click reaches subscribers with the inner button as sender and its event
                // args.
                if (this.Click != null)
                {
                    // when click event called, divert to C1SplitButton.Click
                    Click(s, e);
                }
            };
        }

        /// <summary>
        /// Initialize a new instance of C1SplitButton.
        /// </summary>
        public C1SplitButton()
        {
            DefaultStyleKey = typeof(C1SplitButton);
        }

        /// <summary>
        /// Applies the control template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // GetTemplateChild appends any problems to this string, so an empty string at the end
            // means every part was found.
            string errors = string.Empty;
            base.OnApplyTemplate();

            _isLoaded = true;

            _elementButton = GetTemplateChild<Button>(C1SplitButton.ButtonElementName, true, ref errors);
            if (_elementButton != null)
                InitializeButtonPart();

            // On template errors the control is marked not loaded; it returns quietly when no
            // template is set or in design mode, and otherwise throws with the collected details.
            if (!string.IsNullOrEmpty(errors))
            {
                _isLoaded = false;
                if (Template == null) return;

                if (!PlatformIndependent.IsInDesignMode(this))
                {
                    throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Template cannot be applied to {0}.\nDetails: {1}", "C1SplitButton", errors));
                }
            }
        }

        /// <summary>
        /// Fetches a named template part, records an error if it is required and missing or of the
        /// wrong type, and returns null when the cast to T fails.
        /// </summary>
        private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class
        {
            DependencyObject obj = GetTemplateChild(childName);
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, obj, required, ref errors);
            return obj as T;
        }

        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class
        {
            object resource = root.Resources[resourceName];
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, resource, required, ref errors);
            return resource as T;
        }

        private static System.Windows.Media.Animation.Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors)
        {
            return GetTemplateChildResource<System.Windows.Media.Animation.Storyboard>(root, resourceName, required, ref errors);
        }
    }
}
