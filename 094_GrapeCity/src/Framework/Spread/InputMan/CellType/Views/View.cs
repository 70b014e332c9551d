/*
 * Routes mouse, keyboard, focus, touch-gesture and context-menu messages into a visual element and
 * turns them into events that handlers can subscribe to. The container delivers each message
 * through the explicit IInputable methods, or through ContextMenuPopup, along with an
 * ElementMessageContext. Most routes first run a Preview hook on the raw arguments. They then
 * raise the local On* method only when this view is the context's Destination and the message is
 * not marked handled. Mouse and gesture arguments are converted into the view's own coordinates
 * before the On* step. The flags _isMouseIn and _isFocusIn turn enter/leave and got/lost-focus
 * messages into MouseIn/MouseOut and FocusIn/FocusOut, while static helpers find an element's
 * container to read or set keyboard focus and mouse capture.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    using System;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

    /// <summary>
    /// Subscribers are kept in the inherited Events store rather than in delegate fields. Each
    /// event's add, remove and raise steps use the same static key below, so a key mismatch would
    /// silently lose handlers.
    /// </summary>
    internal class View : Visual, IInputable
    {
        #region Variables

        /// <summary>
        /// Each key is a distinct new object, and only object identity separates one event's
        /// handler slot in Events from another's; none of them carries data.
        /// </summary>
        private static readonly object EventDragDrop = new object();
        private static readonly object EventDragEnter = new object();
        private static readonly object EventDragLeave = new object();
        private static readonly object EventDragOver = new object();
        private static readonly object EventQueryContinueDrag = new object();
        private static readonly object EventKeyDown = new object();
        private static readonly object EventKeyPress = new object();
        private static readonly object EventKeyUp = new object();
        private static readonly object EventGotFocus = new object();
        private static readonly object EventLostFocus = new object();
        private static readonly object EventMouseClick = new object();
        private static readonly object EventMouseDoubleClick = new object();
        private static readonly object EventMouseDown = new object();
        private static readonly object EventMouseMove = new object();
        private static readonly object EventMouseUp = new object();
        private static readonly object EventMouseWheel = new object();
        private static readonly object EventMouseEnter = new object();
        private static readonly object EventMouseHover = new object();
        private static readonly object EventMouseLeave = new object();
        private static readonly object EventMouseCaptureChanged = new object();
        /// <summary>
        /// Keys for MouseIn, MouseOut, FocusIn and FocusOut, which are raised by the flag logic in
        /// the enter, leave and focus routes rather than straight from a single container message.
        /// </summary>
        private static readonly object EventMouseIn = new object();
        private static readonly object EventMouseOut = new object();
        private static readonly object EventFocusIn = new object();
        private static readonly object EventFocusOut = new object();
        /// <summary>
        /// True from MouseIn until the matching MouseOut. It stops MouseIn from firing again on
        /// each later MouseEnter while IsMouseOver stays true, for example when the pointer moves
        /// back from an element linked by Element.IsAncestor onto this view.
        /// </summary>
        private bool _isMouseIn;
        /// <summary>
        /// True from FocusIn until FocusOut. It is set on the first GotFocus that reaches this view
        /// and cleared only by a LostFocus after which ContainsFocus reads false.
        /// </summary>
        private bool _isFocusIn;
        #endregion

        #region Methods

        #region Events
        #region Interface method

        /// <summary>
        /// The preview receives the original arguments in container coordinates and can set
        /// context.Handled to stop the click. Only the unhandled Destination gets a new
        /// MouseEventArgs whose location went through PointContainerToVisual; Button, Clicks and
        /// Delta are copied unchanged.
        /// </summary>
        void IInputable.MouseClick(MouseEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewMouseClick(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                // For example, if the conversion maps container point (50, 30) to (10, 5),
                // MouseClick handlers see X = 10 and Y = 5 while the preview saw (50, 30).
                var point = PointContainerToVisual(arguments.Location);
                var eventArgs = new MouseEventArgs(arguments.Button, arguments.Clicks, point.X, point.Y, arguments.Delta);

                OnMouseClick(eventArgs);
            }
        }

        /// <summary>
        /// Uses the same route as MouseClick: a preview in container space, then OnMouseDoubleClick
        /// with local coordinates when this view is the unhandled Destination.
        /// </summary>
        void IInputable.MouseDoubleClick(MouseEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewMouseDoubleClick(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                var point = PointContainerToVisual(arguments.Location);
                var eventArgs = new MouseEventArgs(arguments.Button, arguments.Clicks, point.X, point.Y, arguments.Delta);

                OnMouseDoubleClick(eventArgs);
            }
        }

        /// <summary>
        /// Uses the same preview, Destination and coordinate steps as MouseClick, ending in
        /// OnMouseDown.
        /// </summary>
        void IInputable.MouseDown(MouseEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewMouseDown(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                var point = PointContainerToVisual(arguments.Location);
                var eventArgs = new MouseEventArgs(arguments.Button, arguments.Clicks, point.X, point.Y, arguments.Delta);

                OnMouseDown(eventArgs);
            }
        }

        /// <summary>
        /// Uses the same preview, Destination and coordinate steps as MouseClick, ending in
        /// OnMouseUp.
        /// </summary>
        void IInputable.MouseUp(MouseEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewMouseUp(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                var point = PointContainerToVisual(arguments.Location);
                var eventArgs = new MouseEventArgs(arguments.Button, arguments.Clicks, point.X, point.Y, arguments.Delta);

                OnMouseUp(eventArgs);
            }
        }

        /// <summary>
        /// Uses the same preview, Destination and coordinate steps as MouseClick, ending in
        /// OnMouseMove.
        /// </summary>
        void IInputable.MouseMove(MouseEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewMouseMove(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                var point = PointContainerToVisual(arguments.Location);
                var eventArgs = new MouseEventArgs(arguments.Button, arguments.Clicks, point.X, point.Y, arguments.Delta);

                OnMouseMove(eventArgs);
            }
        }

        /// <summary>
        /// Unlike the other mouse routes, this one builds a HandledMouseEventArgs so wheel handlers
        /// can mark the scroll as consumed, and it passes that flag back to the caller's arguments.
        /// </summary>
        void IInputable.MouseWheel(MouseEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewMouseWheel(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                var point = PointContainerToVisual(arguments.Location);
                var handled = false;

                // The incoming arguments may be a plain MouseEventArgs. In that case handled
                // starts false, and any Handled value a handler sets is dropped after
                // OnMouseWheel.
                var handledMouseEventArgs = arguments as HandledMouseEventArgs;

                if (handledMouseEventArgs != null)
                {
                    handled = handledMouseEventArgs.Handled;
                }

                var eventArgs = new HandledMouseEventArgs(arguments.Button, arguments.Clicks, point.X, point.Y, arguments.Delta, handled);

                OnMouseWheel(eventArgs);

                // Writes the result back so the sender can see it. For example, if the incoming
                // Handled is false and a handler sets it to true, the caller's arguments end up
                // true.
                if (handledMouseEventArgs != null)
                {
                    handledMouseEventArgs.Handled = eventArgs.Handled;
                }
            }
        }

        /// <summary>
        /// MouseIn is decided before the preview and the Destination test, so it can fire even when
        /// the enter message is handled or aimed at another element. It fires only when _isMouseIn
        /// changes from false to true, and only if IsMouseOver already reports the pointer over
        /// this view.
        /// </summary>
        void IInputable.MouseEnter(EventArgs arguments, ElementMessageContext context)
        {
            if (!_isMouseIn)
            {
                if (IsMouseOver)
                {
                    _isMouseIn = true;

                    OnMouseIn(arguments);
                }
            }

            OnPreviewMouseEnter(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                OnMouseEnter(arguments);
            }
        }

        void IInputable.MouseHover(EventArgs arguments, ElementMessageContext context)
        {
            OnPreviewMouseHover(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                OnMouseHover(arguments);
            }
        }

        /// <summary>
        /// This runs in the reverse order of MouseEnter: leave handlers run first, then the
        /// MouseOut test. When the pointer moves onto an element for which Element.IsAncestor(this,
        /// hot) holds, this view gets MouseLeave but not MouseOut, because IsMouseOver stays true.
        /// </summary>
        void IInputable.MouseLeave(EventArgs arguments, ElementMessageContext context)
        {
            OnPreviewMouseLeave(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                OnMouseLeave(arguments);
            }

            if (_isMouseIn)
            {
                if (!IsMouseOver)
                {
                    _isMouseIn = false;

                    OnMouseOut(arguments);
                }
            }
        }

        /// <summary>
        /// Capture changes skip the preview step and the Handled check; only the Destination test
        /// gates them.
        /// </summary>
        void IInputable.MouseCaptureChanged(EventArgs arguments, ElementMessageContext context)
        {
            if (ReferenceEquals(context.Destination, this))
            {
                OnMouseCaptureChanged(arguments);
            }
        }

        /// <summary>
        /// Key routes are gated by both context.Handled and the KeyEventArgs' own Handled flag, so
        /// a preview override can stop the key by setting either one.
        /// </summary>
        void IInputable.KeyDown(KeyEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewKeyDown(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled && !arguments.Handled)
            {
                OnKeyDown(arguments);
            }
        }

        /// <summary>
        /// Uses the same double Handled gate as KeyDown, applied to the KeyPressEventArgs flag.
        /// </summary>
        void IInputable.KeyPress(KeyPressEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewKeyPress(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled && !arguments.Handled)
            {
                OnKeyPress(arguments);
            }
        }

        /// <summary>
        /// Uses the same double Handled gate as KeyDown, ending in OnKeyUp.
        /// </summary>
        void IInputable.KeyUp(KeyEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewKeyUp(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled && !arguments.Handled)
            {
                OnKeyUp(arguments);
            }
        }

        /// <summary>
        /// There is no preview step. FocusIn is raised on the first GotFocus that reaches this
        /// view, whatever its Destination or handled state and without any ContainsFocus test.
        /// Later GotFocus messages reach only OnGotFocus until FocusOut resets the flag.
        /// </summary>
        void IInputable.GotFocus(EventArgs arguments, ElementMessageContext context)
        {
            if (!_isFocusIn)
            {
                _isFocusIn = true;

                OnFocusIn(arguments);
            }

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                OnGotFocus(arguments);
            }
        }

        /// <summary>
        /// LostFocus handlers run before the FocusOut test. FocusOut also needs ContainsFocus to
        /// read false, so focus moving to an element linked by Element.IsAncestor keeps _isFocusIn
        /// set and raises no FocusOut.
        /// </summary>
        void IInputable.LostFocus(EventArgs arguments, ElementMessageContext context)
        {
            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                OnLostFocus(arguments);
            }

            if (_isFocusIn)
            {
                if (!ContainsFocus)
                {
                    _isFocusIn = false;

                    OnFocusOut(arguments);
                }
            }
        }

        /// <summary>
        /// The preview sees untransformed arguments. Handlers get the result of
        /// GestureEventArgs.TransformArgs, called with the container origin expressed in this
        /// view's coordinates.
        /// </summary>
        void IInputable.GestureNotify(GestureEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewGestureNotify(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                // PointContainerToVisual(0, 0) gives where the container origin lies in view
                // space. If the conversion only subtracts the view's offset, a view placed at (40,
                // 20) yields (-40, -20).
                var args = GestureEventArgs.TransformArgs(arguments, PointContainerToVisual(new Point(0, 0)));

                OnGestureNotify(args);
            }
        }

        /// <summary>
        /// Uses the same preview, Destination and transform steps as GestureNotify, ending in
        /// OnGestureBegin.
        /// </summary>
        void IInputable.GestureBegin(GestureEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewGestureBegin(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                var args = GestureEventArgs.TransformArgs(arguments, PointContainerToVisual(new Point(0, 0)));

                OnGestureBegin(args);
            }
        }

        /// <summary>
        /// Uses the same preview, Destination and transform steps as GestureNotify, ending in
        /// OnGestureEnd.
        /// </summary>
        void IInputable.GestureEnd(GestureEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewGestureEnd(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                var args = GestureEventArgs.TransformArgs(arguments, PointContainerToVisual(new Point(0, 0)));

                OnGestureEnd(args);
            }
        }

        /// <summary>
        /// Pan messages follow the same route as the other gestures, each with its own empty
        /// preview and handler hook.
        /// </summary>
        void IInputable.PanBegin(GestureEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewPanBegin(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                var args = GestureEventArgs.TransformArgs(arguments, PointContainerToVisual(new Point(0, 0)));

                OnPanBegin(args);
            }
        }

        void IInputable.Pan(GestureEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewPan(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                var args = GestureEventArgs.TransformArgs(arguments, PointContainerToVisual(new Point(0, 0)));

                OnPan(args);
            }
        }

        void IInputable.PanEnd(GestureEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewPanEnd(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                var args = GestureEventArgs.TransformArgs(arguments, PointContainerToVisual(new Point(0, 0)));

                OnPanEnd(args);
            }
        }

        /// <summary>
        /// Uses the same route as the other gestures; the origin conversion is recomputed on every
        /// message, so it follows the view if it moves between messages.
        /// </summary>
        void IInputable.PressAndTap(GestureEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewPressAndTap(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                var args = GestureEventArgs.TransformArgs(arguments, PointContainerToVisual(new Point(0, 0)));

                OnPressAndTap(args);
            }
        }

        /// <summary>
        /// Rotate messages follow the same preview-then-transform route as the other gestures.
        /// </summary>
        void IInputable.RotateBegin(GestureEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewRotateBegin(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                var args = GestureEventArgs.TransformArgs(arguments, PointContainerToVisual(new Point(0, 0)));

                OnRotateBegin(args);
            }
        }

        void IInputable.Rotate(GestureEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewRotate(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                var args = GestureEventArgs.TransformArgs(arguments, PointContainerToVisual(new Point(0, 0)));

                OnRotate(args);
            }
        }

        void IInputable.RotateEnd(GestureEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewRotateEnd(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                var args = GestureEventArgs.TransformArgs(arguments, PointContainerToVisual(new Point(0, 0)));

                OnRotateEnd(args);
            }
        }

        /// <summary>
        /// Uses the same route as the other gestures, ending in OnTwoFingerTap.
        /// </summary>
        void IInputable.TwoFingerTap(GestureEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewTwoFingerTap(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                var args = GestureEventArgs.TransformArgs(arguments, PointContainerToVisual(new Point(0, 0)));

                OnTwoFingerTap(args);
            }
        }

        /// <summary>
        /// Zoom messages follow the same preview-then-transform route as the other gestures.
        /// </summary>
        void IInputable.ZoomBegin(GestureEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewZoomBegin(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                var args = GestureEventArgs.TransformArgs(arguments, PointContainerToVisual(new Point(0, 0)));

                OnZoomBegin(args);
            }
        }

        void IInputable.Zoom(GestureEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewZoom(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                var args = GestureEventArgs.TransformArgs(arguments, PointContainerToVisual(new Point(0, 0)));

                OnZoom(args);
            }
        }

        void IInputable.ZoomEnd(GestureEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewZoomEnd(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled)
            {
                var args = GestureEventArgs.TransformArgs(arguments, PointContainerToVisual(new Point(0, 0)));

                OnZoomEnd(args);
            }
        }
        #endregion
        #region DragDrop

        /// <summary>
        /// Handlers are stored under EventDragDrop in the Events store rather than in a field.
        /// </summary>
        public event EventHandler DragDrop
        {
            add
            {
                Events.AddHandler(EventDragDrop, value);
            }
            remove
            {
                Events.RemoveHandler(EventDragDrop, value);
            }
        }

        public event EventHandler DragEnter
        {
            add
            {
                Events.AddHandler(EventDragEnter, value);
            }
            remove
            {
                Events.RemoveHandler(EventDragEnter, value);
            }
        }

        public event EventHandler DragLeave
        {
            add
            {
                Events.AddHandler(EventDragLeave, value);
            }
            remove
            {
                Events.RemoveHandler(EventDragLeave, value);
            }
        }

        public event EventHandler DragOver
        {
            add
            {
                Events.AddHandler(EventDragOver, value);
            }
            remove
            {
                Events.RemoveHandler(EventDragOver, value);
            }
        }

        public event EventHandler QueryContinueDrag
        {
            add
            {
                Events.AddHandler(EventQueryContinueDrag, value);
            }
            remove
            {
                Events.RemoveHandler(EventQueryContinueDrag, value);
            }
        }
        #endregion
        #region KeyEvent

        /// <summary>
        /// This empty hook runs for every KeyDown that reaches this view, even when another element
        /// is the Destination. An override can therefore inspect the key or set context.Handled or
        /// e.Handled to block it.
        /// </summary>
        protected virtual void OnPreviewKeyDown(KeyEventArgs e, ElementMessageContext context)
        {
        }

        /// <summary>
        /// Fetches the combined delegate stored under EventKeyDown and invokes it if any handler is
        /// subscribed. An override that does not call the base skips those subscribers.
        /// </summary>
        protected virtual void OnKeyDown(KeyEventArgs e)
        {
            var handler = (KeyEventHandler)Events[EventKeyDown];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event KeyEventHandler KeyDown
        {
            add
            {
                Events.AddHandler(EventKeyDown, value);
            }
            remove
            {
                Events.RemoveHandler(EventKeyDown, value);
            }
        }

        protected virtual void OnPreviewKeyPress(KeyPressEventArgs e, ElementMessageContext context)
        {
        }

        /// <summary>
        /// Raises the KeyPress subscribers the same way; e is the caller's own instance, so a
        /// Handled set here is visible to the sender.
        /// </summary>
        protected virtual void OnKeyPress(KeyPressEventArgs e)
        {
            var handler = (KeyPressEventHandler)Events[EventKeyPress];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event KeyPressEventHandler KeyPress
        {
            add
            {
                Events.AddHandler(EventKeyPress, value);
            }
            remove
            {
                Events.RemoveHandler(EventKeyPress, value);
            }
        }

        protected virtual void OnPreviewKeyUp(KeyEventArgs e, ElementMessageContext context)
        {
        }

        /// <summary>
        /// Raises the KeyUp subscribers from their Events slot; no slot means no subscribers, and
        /// the call does nothing.
        /// </summary>
        protected virtual void OnKeyUp(KeyEventArgs e)
        {
            var handler = (KeyEventHandler)Events[EventKeyUp];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event KeyEventHandler KeyUp
        {
            add
            {
                Events.AddHandler(EventKeyUp, value);
            }
            remove
            {
                Events.RemoveHandler(EventKeyUp, value);
            }
        }
        #endregion
        #region FocusEvent

        /// <summary>
        /// Called only for the unhandled Destination, after FocusIn on the first entry.
        /// </summary>
        protected virtual void OnGotFocus(EventArgs e)
        {
            var handler = (EventHandler)Events[EventGotFocus];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called before the FocusOut test in the LostFocus route.
        /// </summary>
        protected virtual void OnLostFocus(EventArgs e)
        {
            var handler = (EventHandler)Events[EventLostFocus];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler GotFocus
        {
            add
            {
                Events.AddHandler(EventGotFocus, value);
            }
            remove
            {
                Events.RemoveHandler(EventGotFocus, value);
            }
        }

        public event EventHandler LostFocus
        {
            add
            {
                Events.AddHandler(EventLostFocus, value);
            }
            remove
            {
                Events.RemoveHandler(EventLostFocus, value);
            }
        }
        #endregion
        #region MouseEvent

        /// <summary>
        /// Receives the original container-space arguments, before any coordinate conversion.
        /// </summary>
        protected virtual void OnPreviewMouseClick(MouseEventArgs e, ElementMessageContext context)
        {
        }

        /// <summary>
        /// Receives arguments already converted to view coordinates.
        /// </summary>
        protected virtual void OnMouseClick(MouseEventArgs e)
        {
            var handler = (MouseEventHandler)Events[EventMouseClick];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event MouseEventHandler MouseClick
        {
            add
            {
                Events.AddHandler(EventMouseClick, value);
            }
            remove
            {
                Events.RemoveHandler(EventMouseClick, value);
            }
        }

        protected virtual void OnPreviewMouseDoubleClick(MouseEventArgs e, ElementMessageContext context)
        {
        }

        protected virtual void OnMouseDoubleClick(MouseEventArgs e)
        {
            var handler = (MouseEventHandler)Events[EventMouseDoubleClick];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event MouseEventHandler MouseDoubleClick
        {
            add
            {
                Events.AddHandler(EventMouseDoubleClick, value);
            }
            remove
            {
                Events.RemoveHandler(EventMouseDoubleClick, value);
            }
        }

        protected virtual void OnPreviewMouseDown(MouseEventArgs e, ElementMessageContext context)
        {
        }

        /// <summary>
        /// Raises the MouseDown subscribers with view-space coordinates.
        /// </summary>
        protected virtual void OnMouseDown(MouseEventArgs e)
        {
            var handler = (MouseEventHandler)Events[EventMouseDown];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event MouseEventHandler MouseDown
        {
            add
            {
                Events.AddHandler(EventMouseDown, value);
            }
            remove
            {
                Events.RemoveHandler(EventMouseDown, value);
            }
        }

        protected virtual void OnPreviewMouseMove(MouseEventArgs e, ElementMessageContext context)
        {
        }

        protected virtual void OnMouseMove(MouseEventArgs e)
        {
            var handler = (MouseEventHandler)Events[EventMouseMove];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event MouseEventHandler MouseMove
        {
            add
            {
                Events.AddHandler(EventMouseMove, value);
            }
            remove
            {
                Events.RemoveHandler(EventMouseMove, value);
            }
        }

        protected virtual void OnPreviewMouseUp(MouseEventArgs e, ElementMessageContext context)
        {
        }

        protected virtual void OnMouseUp(MouseEventArgs e)
        {
            var handler = (MouseEventHandler)Events[EventMouseUp];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event MouseEventHandler MouseUp
        {
            add
            {
                Events.AddHandler(EventMouseUp, value);
            }
            remove
            {
                Events.RemoveHandler(EventMouseUp, value);
            }
        }

        protected virtual void OnPreviewMouseWheel(MouseEventArgs e, ElementMessageContext context)
        {
        }

        /// <summary>
        /// The interface route passes a HandledMouseEventArgs here, although the declared type is
        /// MouseEventArgs. Subscribers can cast e to set Handled, and the route copies that flag
        /// back to the sender.
        /// </summary>
        protected virtual void OnMouseWheel(MouseEventArgs e)
        {
            var handler = (MouseEventHandler)Events[EventMouseWheel];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event MouseEventHandler MouseWheel
        {
            add
            {
                Events.AddHandler(EventMouseWheel, value);
            }
            remove
            {
                Events.RemoveHandler(EventMouseWheel, value);
            }
        }

        protected virtual void OnPreviewMouseEnter(EventArgs e, ElementMessageContext context)
        {
        }

        /// <summary>
        /// Called after the MouseIn decision, so MouseIn subscribers always run before MouseEnter
        /// subscribers for the same message.
        /// </summary>
        protected virtual void OnMouseEnter(EventArgs e)
        {
            var handler = (EventHandler)Events[EventMouseEnter];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler MouseEnter
        {
            add
            {
                Events.AddHandler(EventMouseEnter, value);
            }
            remove
            {
                Events.RemoveHandler(EventMouseEnter, value);
            }
        }

        protected virtual void OnPreviewMouseHover(EventArgs e, ElementMessageContext context)
        {
        }

        protected virtual void OnMouseHover(EventArgs e)
        {
            var handler = (EventHandler)Events[EventMouseHover];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler MouseHover
        {
            add
            {
                Events.AddHandler(EventMouseHover, value);
            }
            remove
            {
                Events.RemoveHandler(EventMouseHover, value);
            }
        }

        protected virtual void OnPreviewMouseLeave(EventArgs e, ElementMessageContext context)
        {
        }

        /// <summary>
        /// Called before the MouseOut test, so MouseLeave subscribers run before MouseOut
        /// subscribers for the same message.
        /// </summary>
        protected virtual void OnMouseLeave(EventArgs e)
        {
            var handler = (EventHandler)Events[EventMouseLeave];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler MouseLeave

        {
            add
            {
                Events.AddHandler(EventMouseLeave, value);
            }
            remove
            {
                Events.RemoveHandler(EventMouseLeave, value);
            }
        }

        /// <summary>
        /// Raises MouseCaptureChanged subscribers; the route calls it for the Destination even when
        /// the context is handled.
        /// </summary>
        protected virtual void OnMouseCaptureChanged(EventArgs e)
        {
            var handler = (EventHandler)Events[EventMouseCaptureChanged];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler MouseCaptureChanged
        {
            add
            {
                Events.AddHandler(EventMouseCaptureChanged, value);
            }
            remove
            {
                Events.RemoveHandler(EventMouseCaptureChanged, value);
            }
        }

        /// <summary>
        /// Gesture hooks are empty virtual pairs with no public event, so only subclasses can react
        /// to gestures; preview hooks get container-space arguments, and handler hooks get
        /// transformed ones.
        /// </summary>
        [Obfuscation(Exclude = true)]
        protected virtual void OnPreviewGestureNotify(GestureEventArgs e, ElementMessageContext context)
        {
        }

        /// <summary>
        /// Receives the arguments returned by GestureEventArgs.TransformArgs.
        /// </summary>
        protected virtual void OnGestureNotify(GestureEventArgs e)
        {
        }

        protected virtual void OnPreviewGestureBegin(GestureEventArgs e, ElementMessageContext context)
        {
        }

        protected virtual void OnGestureBegin(GestureEventArgs e)
        {
        }

        protected virtual void OnPreviewGestureEnd(GestureEventArgs e, ElementMessageContext context)
        {
        }

        protected virtual void OnGestureEnd(GestureEventArgs e)
        {
        }

        protected virtual void OnPreviewPanBegin(GestureEventArgs e, ElementMessageContext context)
        {
        }

        protected virtual void OnPanBegin(GestureEventArgs e)
        {
        }

        protected virtual void OnPreviewPan(GestureEventArgs e, ElementMessageContext context)
        {
        }

        protected virtual void OnPan(GestureEventArgs e)
        {
        }

        protected virtual void OnPreviewPanEnd(GestureEventArgs e, ElementMessageContext context)
        {
        }

        protected virtual void OnPanEnd(GestureEventArgs e)
        {
        }

        protected virtual void OnPreviewPressAndTap(GestureEventArgs e, ElementMessageContext context)
        {
        }

        protected virtual void OnPressAndTap(GestureEventArgs e)
        {
        }

        protected virtual void OnPreviewRotateBegin(GestureEventArgs e, ElementMessageContext context)
        {
        }

        protected virtual void OnRotateBegin(GestureEventArgs e)
        {
        }

        protected virtual void OnPreviewRotate(GestureEventArgs e, ElementMessageContext context)
        {
        }

        protected virtual void OnRotate(GestureEventArgs e)
        {
        }

        protected virtual void OnPreviewRotateEnd(GestureEventArgs e, ElementMessageContext context)
        {
        }

        protected virtual void OnRotateEnd(GestureEventArgs e)
        {
        }

        protected virtual void OnPreviewTwoFingerTap(GestureEventArgs e, ElementMessageContext context)
        {
        }

        protected virtual void OnTwoFingerTap(GestureEventArgs e)
        {
        }

        protected virtual void OnPreviewZoomBegin(GestureEventArgs e, ElementMessageContext context)
        {
        }

        protected virtual void OnZoomBegin(GestureEventArgs e)
        {
        }

        protected virtual void OnPreviewZoom(GestureEventArgs e, ElementMessageContext context)
        {
        }

        protected virtual void OnZoom(GestureEventArgs e)
        {
        }

        protected virtual void OnPreviewZoomEnd(GestureEventArgs e, ElementMessageContext context)
        {
        }

        protected virtual void OnZoomEnd(GestureEventArgs e)
        {
        }
        #endregion
        #endregion

        /// <summary>
        /// Returns false when the container has no mouse service. It also returns false when the
        /// container holds no capture while the native capture query returns a nonzero handle,
        /// meaning some window has captured the mouse. Otherwise it is true when the hot element is
        /// this view or one for which Element.IsAncestor(this, hot) holds.
        /// </summary>
        public bool IsMouseOver
        {
            get
            {
                if (Container.Mouse == null)
                {
                    return false;
                }
                // Hover tracking is suspended while capture is held outside the container's own
                // capture state, so MouseIn cannot start and MouseOut can fire during such a
                // capture.
                if ((Container.Mouse.Capture == false) && (UnsafeNativeMethods.GetCapture() != IntPtr.Zero))
                {
                    return false;
                }
                // The IsAncestor test makes the hover area include the elements it links to this
                // view; this is what keeps MouseOut from firing when the pointer moves onto them.
                return (ReferenceEquals(Container.Mouse.HotElement, this) || Element.IsAncestor(this, Container.Mouse.HotElement));
            }
        }

        /// <summary>
        /// True when this view has focus itself, or when the keyboard service is focused and its
        /// FocusedElement passes Element.IsAncestor with this view first. It is false when there is
        /// no keyboard service.
        /// </summary>
        public bool ContainsFocus
        {
            get
            {
                if (Container.Keyboard == null)
                {
                    return false;
                }
                return (Focused || (Container.Keyboard.Focused && Element.IsAncestor(this, Container.Keyboard.FocusedElement)));
            }
        }

        /// <summary>
        /// Raised once as the pointer comes over this view's hover area, unlike MouseEnter, which
        /// follows each enter message sent to the view.
        /// </summary>
        public event EventHandler MouseIn
        {
            add
            {
                Events.AddHandler(EventMouseIn, value);
            }
            remove
            {
                Events.RemoveHandler(EventMouseIn, value);
            }
        }

        /// <summary>
        /// Called from the MouseEnter route only on the false-to-true change of _isMouseIn.
        /// </summary>
        protected virtual void OnMouseIn(EventArgs e)
        {
            var handler = (EventHandler)Events[EventMouseIn];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raised once the pointer has left the whole hover area that IsMouseOver tests.
        /// </summary>
        public event EventHandler MouseOut
        {
            add
            {
                Events.AddHandler(EventMouseOut, value);
            }
            remove
            {
                Events.RemoveHandler(EventMouseOut, value);
            }
        }

        /// <summary>
        /// Called from the MouseLeave route after _isMouseIn is cleared, so a handler reading
        /// IsMouseOver sees false.
        /// </summary>
        protected virtual void OnMouseOut(EventArgs e)
        {
            var handler = (EventHandler)Events[EventMouseOut];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raised on the first GotFocus after a FocusOut, or on the first GotFocus ever.
        /// </summary>
        public event EventHandler FocusIn
        {
            add
            {
                Events.AddHandler(EventFocusIn, value);
            }
            remove
            {
                Events.RemoveHandler(EventFocusIn, value);
            }
        }

        protected virtual void OnFocusIn(EventArgs e)
        {
            var handler = (EventHandler)Events[EventFocusIn];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raised when a LostFocus leaves neither this view nor any element it links to through
        /// IsAncestor holding focus.
        /// </summary>
        public event EventHandler FocusOut
        {
            add
            {
                Events.AddHandler(EventFocusOut, value);
            }
            remove
            {
                Events.RemoveHandler(EventFocusOut, value);
            }
        }

        protected virtual void OnFocusOut(EventArgs e)
        {
            var handler = (EventHandler)Events[EventFocusOut];

            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Reached as an internal method rather than through IInputable. It uses the same gating as
        /// the key routes, including the arguments' own Handled flag, so a preview can cancel the
        /// popup either way.
        /// </summary>
        internal void ContextMenuPopup(ContextMenuPopupEventArgs arguments, ElementMessageContext context)
        {
            OnPreviewContextMenuPopup(arguments, context);

            if (ReferenceEquals(context.Destination, this) && !context.Handled && !arguments.Handled)
            {
                OnContextMenuPopup(arguments);
            }
        }

        /// <summary>
        /// Empty hook that runs before the Destination test, with the caller's arguments.
        /// </summary>
        protected virtual void OnPreviewContextMenuPopup(ContextMenuPopupEventArgs e, ElementMessageContext context)
        {
        }

        /// <summary>
        /// Empty hook; a subclass supplies the popup behavior for the Destination.
        /// </summary>
        protected virtual void OnContextMenuPopup(ContextMenuPopupEventArgs e)
        {
        }

        /// <summary>
        /// True only when the keyboard service has focus and names this view as FocusedElement. A
        /// view can be FocusedElement while the container lacks focus and still read false here.
        /// </summary>
        public bool Focused
        {
            get
            {
                if (Container.Keyboard == null)
                {
                    return false;
                }
                return (Container.Keyboard.Focused && ReferenceEquals(Container.Keyboard.FocusedElement, this));
            }
        }

        /// <summary>
        /// Delegates to the static helper with this view, so the return value is the IsFocused
        /// re-check.
        /// </summary>
        public bool Focus()
        {
            return Focus(this);
        }

        /// <summary>
        /// Reads true only when capture is on and this view is the captured element. Setting it
        /// goes through SetCapture, so assigning false clears capture whoever holds it.
        /// </summary>
        public bool Capture
        {
            get
            {
                return (Container.Mouse.Capture && ReferenceEquals(Container.Mouse.CapturedElement, this));
            }
            set
            {
                SetCapture(this, value);
            }
        }

        /// <summary>
        /// An element that is itself an IElementContainer is checked against its own keyboard
        /// service; any other element uses its Container's service.
        /// </summary>
        public static bool IsFocused(IElement element)
        {
            IElementContainer container;

            if (element is IElementContainer)
            {
                container = element as IElementContainer;
            }
            else
            {
                container = element.Container;
            }
            return (container.Keyboard.Focused && ReferenceEquals(container.Keyboard.FocusedElement, element));
        }

        /// <summary>
        /// Uses the same container choice as IsFocused, applied to the mouse service. This is the
        /// test the Capture getter uses for a View.
        /// </summary>
        public static bool IsCaptured(IElement element)
        {
            IElementContainer container;

            if (element is IElementContainer)
            {
                container = element as IElementContainer;
            }
            else
            {
                container = element.Container;
            }
            return (container.Mouse.Capture && ReferenceEquals(container.Mouse.CapturedElement, element));
        }

        /// <summary>
        /// When the container already has keyboard focus, only FocusedElement changes. Otherwise
        /// the element is set first and Keyboard.Focus() is called afterward. Either way, the
        /// result is read back through IsFocused rather than assumed.
        /// </summary>
        public static bool Focus(IElement element)
        {
            IElementContainer container;

            if (element is IElementContainer)
            {
                container = element as IElementContainer;
            }
            else
            {
                container = element.Container;
            }
            if (container.Keyboard.Focused)
            {
                container.Keyboard.FocusedElement = element;

                return IsFocused(element);
            }
            // Assigning before Focus() means the element is already named when the keyboard
            // service gains focus. The return value is false if that call leaves the service
            // unfocused.
            container.Keyboard.FocusedElement = element;
            container.Keyboard.Focus();

            return IsFocused(element);
        }

        /// <summary>
        /// Uses the same container choice as the other helpers. Capture belongs to the container's
        /// mouse service, so capturing one element replaces any earlier captured element in that
        /// container.
        /// </summary>
        public static void SetCapture(IElement element, bool capture)
        {
            IElementContainer container;

            if (element is IElementContainer)
            {
                container = element as IElementContainer;
            }
            else
            {
                container = element.Container;
            }
            if (capture)
            {
                // The element is stored before the flag is turned on, so the mouse service never
                // has Capture true with a stale CapturedElement.
                container.Mouse.CapturedElement = element;
                container.Mouse.Capture = true;
            }
            else
            {
                // Releasing clears the element as well as the flag, so IsCaptured and Capture read
                // false for every element afterward, not only for the one passed in.
                container.Mouse.CapturedElement = null;
                container.Mouse.Capture = false;
            }
        }
        #endregion
    }
}
