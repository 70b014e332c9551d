using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Enables scrolling based in a mouse-wheel-based gesture. Simulates scroll primitives with animations frame by frame.
    /// </summary>
    public class C1ScrollHelper
    {
        UIElement _element;
        bool _scrollStarted = false;
        bool _handleMouseWheel = true;
        C1PointerDeviceType _pointerType;
        double _cumulativeScroll;
        double _targetScroll;
        RoutedEventArgs _firstEventArgs;
        bool _continuousScroll = true;
        bool _avoidIfCtrlPressed = true;

        EventHandler<C1ScrollStartedEventArgs> _scrollStarted1;
        EventHandler<C1ScrollDeltaEventArgs> _scrollDelta;
        EventHandler<C1ScrollCompletedEventArgs> _scrollCompleted;
        /// <summary>
        /// Enables scrolling based in a mouse-wheel-based gesture. Simulates scroll primitives with animations frame by frame
        /// </summary>
        /// <param name="element">The element that can be used to bring/scroll into view.</param>
        /// <param name="avoidIfCtrlPressed">Do not scroll if CTRL keyboard key is pressed.</param>
        /// <param name="continuousScroll">Scroll is animated or not.</param>
        /// <param name="handleMouseWheel">Set <see cref="RoutedEventArgs.Handled"/> to TRUE in mouse wheel event.</param>
        public C1ScrollHelper(UIElement element, bool avoidIfCtrlPressed = true, bool continuousScroll = true, bool handleMouseWheel = true)
        {
            _element = element;
            _handleMouseWheel = handleMouseWheel;
            _continuousScroll = continuousScroll;
            _avoidIfCtrlPressed = avoidIfCtrlPressed;
            InitializeScroll();
        }
        /// <summary>
        /// Raised when pointer movements have been detected and a scroll is beginning to be processed.
        /// </summary>
        public event EventHandler<C1ScrollStartedEventArgs> ScrollStarted
        {
            add { _scrollStarted1 = (EventHandler<C1ScrollStartedEventArgs>)Delegate.Combine(_scrollStarted1, value); }
            remove { _scrollStarted1 = (EventHandler<C1ScrollStartedEventArgs>)Delegate.Remove(_scrollStarted1, value); }
        }
        /// <summary>
        /// Raised frame by frame when <see cref="ScrollStarted"/> is raised, free-moving pointers have ended and an animation is running.
        /// </summary>
        public event EventHandler<C1ScrollDeltaEventArgs> ScrollDelta
        {
            add { _scrollDelta = (EventHandler<C1ScrollDeltaEventArgs>)Delegate.Combine(_scrollDelta, value); }
            remove { _scrollDelta = (EventHandler<C1ScrollDeltaEventArgs>)Delegate.Remove(_scrollDelta, value); }
        }
        /// <summary>
        /// Raised when all subsequent pointers have ended.
        /// </summary>
        public event EventHandler<C1ScrollCompletedEventArgs> ScrollCompleted
        {
            add { _scrollCompleted = (EventHandler<C1ScrollCompletedEventArgs>)Delegate.Combine(_scrollCompleted, value); }
            remove { _scrollCompleted = (EventHandler<C1ScrollCompletedEventArgs>)Delegate.Remove(_scrollCompleted, value); }
        }

        private void InitializeScroll()
        {
            _scrollStarted = false;
            // Subscribed in the constructor. The element then holds a reference to this helper
            // until FinalizeScroll detaches it.
            _element.MouseWheel += OnMouseWheel;
        }

        /// <summary>
        /// MUST be called when this object is not used anymore. Otherwise event handler will be being called forever.
        /// </summary>
        public void FinalizeScroll()
        {
            _element.MouseWheel -= OnMouseWheel;
        }

        private void Start(RoutedEventArgs originalArgs)
        {
            // Closes any running scroll first, so every ScrollStarted is followed by exactly one
            // ScrollCompleted.
            if (_scrollStarted)
                Complete(originalArgs);
            // start new scroll manipulation
            _cumulativeScroll = 0;
            _targetScroll = 0;
            _scrollStarted = true;
            _pointerType = C1InputEventArgs.GetPointerType(originalArgs);
            _firstEventArgs = originalArgs;
            RaiseScrollStarted(originalArgs);
            // Complete unsubscribes under the same flag. The flag never changes after
            // construction, so adding and removing stay paired.
            if (_continuousScroll)
                CompositionTarget.Rendering += OnRendering;
        }
        private void OnRendering(object sender, EventArgs e)
        {
            // Each frame moves one tenth of the remaining distance. For example, with a target of
            // 120 from 0, the first frame gives a delta of 12 (total 12) and the next gives 10.8
            // (total 22.8).
            var delta = (_targetScroll - _cumulativeScroll) / 10;
            _cumulativeScroll += delta;
            // Frames have no input event of their own, so every frame reports the wheel event that
            // started the scroll.
            RaiseScrollDelta(_firstEventArgs, _cumulativeScroll, delta);

            // animation ended
            if (Math.Abs(delta) < 0.1)
            {
                Complete(null);
            }
        }

        internal void Complete(RoutedEventArgs originalArgs = null)
        {
            if (_scrollStarted)
            {
                // The flag is cleared before unsubscribing and raising the event. A handler that
                // calls Complete again, directly or through the delta args, therefore does
                // nothing.
                _scrollStarted = false;
                if (_continuousScroll)
                    CompositionTarget.Rendering -= OnRendering;
                RaiseScrollCompleted(originalArgs, _cumulativeScroll);
            }
        }

        private void OnMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // When avoidIfCtrlPressed is set, a Ctrl+wheel is ignored completely and left
            // unhandled for other listeners.
            if(!_avoidIfCtrlPressed || !KeyboardUtil.Ctrl)
            {
                if (!_scrollStarted)
                {
                    Start(e);
                }
                var scroll = e.Delta;
                if (_continuousScroll)
                {
                    // Wheel events that arrive during the animation only push the target further.
                    // Motion continues from the current position without a new ScrollStarted.
                    _targetScroll += scroll;
                }
                else
                {
                    // In non-animated mode every wheel event is its own started, delta and
                    // completed cycle, and the delta equals e.Delta.
                    _cumulativeScroll += (scroll);
                    RaiseScrollDelta(e, _cumulativeScroll, scroll);
                    Complete(e);
                }
                if (_handleMouseWheel)
                    e.Handled = true;
            }
        }
        private void RaiseScrollStarted(RoutedEventArgs originalArgs)
        {
            // The sender is the element, not this helper; the helper is reachable through the
            // args.
            _scrollStarted1?.Invoke(_element, new C1ScrollStartedEventArgs(this, originalArgs, _pointerType));
        }

        private void RaiseScrollDelta(RoutedEventArgs originalArgs, double cumulativeScroll, double deltaScroll)
        {
            _scrollDelta?.Invoke(_element, new C1ScrollDeltaEventArgs(this, originalArgs, _pointerType, deltaScroll, cumulativeScroll));
        }

        private void RaiseScrollCompleted(RoutedEventArgs originalArgs, double cumulativeScroll)
        {
            _scrollCompleted?.Invoke(_element, new C1ScrollCompletedEventArgs(this, originalArgs, _pointerType, cumulativeScroll));
        }
    }
}
