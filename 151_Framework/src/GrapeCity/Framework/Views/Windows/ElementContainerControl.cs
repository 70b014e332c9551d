/*
 * Hosts a tree of lightweight framework elements inside one Windows Forms control and turns the
 * control's mouse, keyboard, focus, gesture and context-menu events into element messages. Most
 * overridden event handlers ask GetElementMessageDispatchOrder whether the element message goes
 * before or after the base handler, then route it through IElement.Dispatcher, an
 * ElementContainerDispatcher by default. That dispatcher wraps the message and sends it down the
 * DispatchingElementMessagePipe, whose pump either processes it at once or queues it behind a
 * posted window message. The mouse, keyboard, caret, IME, display and gesture devices are all
 * created together the first time the dispatcher is read, and their properties return null before
 * that. The control also maps its font, colors, enabled state, cursor and right-to-left setting
 * onto element environment variables, and it disposes its child elements and IME with itself.
 */
namespace GrapeCity.Framework.Views.Windows {
    using System;
    using ControlBase = GrapeCity.Framework.Views.Controls.ControlBase;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Collections.Generic;
    using FrameworkControl = GrapeCity.Framework.Spread.InputMan.CellType.Forms.FrameworkControl;
    // This control names the routed message (message, arguments, routing context) ElementMessage and the message id
    // global::ElementMessage; the other framework files call the first MessageEventArgs.
    using ElementMessage = global::MessageEventArgs;
    using MessageWords = GrapeCity.Framework.Spread.InputMan.CellType.NumberTranslator;
 
    /// <summary>
    /// Keeps the control out of the designer toolbox. The element interfaces are implemented
    /// explicitly, so devices, dispatcher, children and environment are reached only through casts
    /// to those interface types.
    /// </summary>
    [ToolboxItem(false)]
    public class ElementContainerControl : FrameworkControl, IElementContainer, IElement, IChaos, IElementEnvironment, IHostControl, IMessageProcessor, IWin32Window {
        /// <summary>
        /// Pump for this container. Post queues the message and posts PumpMessageId to the
        /// control's window so it is processed later. Send processes a message at once, except that
        /// a RunPump message is swapped for the oldest queued one, so each Post is matched by
        /// exactly one later RunPump send.
        /// </summary>
        class ElementContainerMessagePump : DispatchTargets.ContainerMessagePump {
            /// <summary>
            /// First-in, first-out store of posted messages. Each Post adds one and each RunPump
            /// Send removes one.
            /// </summary>
            Queue<MessageEventArgs> pendingMessages;
            ElementContainerControl owner;
            public ElementContainerMessagePump(ElementContainerControl owner) : base(owner) {
                this.owner = owner;
                pendingMessages = new Queue<MessageEventArgs>();
            }

            public override void Post(MessageEventArgs message) {
                // RunPump is reserved for Send to drain the queue, so it can never be queued
                // itself and posting it throws.
                if (message.Message == DispatchingElementMessagePump.RunPumpMessage) {
                    throw new ExecutionEngineException("You can not post a RunPump message");
                }

                pendingMessages.Enqueue(message);
                // Reading owner.Handle forces the window handle to exist. The posted window
                // message carries no parameters because the payload stays in pendingMessages.
                NativeMethods.PostMessage(owner.Handle, DispatchTargets.ContainerMessagePump.PumpMessageId, 0, 0);

            }

            public override void Send(MessageEventArgs message) {
                if (message.Message == DispatchingElementMessagePump.RunPumpMessage) {
                    // A RunPump send with nothing queued means the pump ran more often than Post
                    // was called, and that throws.
                    if (pendingMessages.Count==0) {
                        throw new ExecutionEngineException("Invalid RunPump message");
                    }
                    // Substitute the oldest queued message: after Post(A) and Post(B), two RunPump
                    // sends process A and then B.
                    message = pendingMessages.Dequeue();
                }

                // Direct sends and replayed posts both end in the base pump's InnerProcess.
                base.InnerProcess(message);
            }
        }
        /// <summary>
        /// Dispatcher handed out by IElement.Dispatcher. SynchronouslyDispatch handles container
        /// bookkeeping through the owner's virtual hooks, hands asynchronously routed messages back
        /// to their source, and otherwise wraps the message, rebasing mouse coordinates where
        /// needed, and sends it through the owner's pipe. AsynchronouslyDispatch posts it instead.
        /// </summary>
        sealed class ElementContainerDispatcher : IElementMessageDispatcher {

            ElementContainerControl owner;

            public ElementContainerDispatcher(ElementContainerControl owner) {
                this.owner = owner;
            }

            public void SynchronouslyDispatch(global::ElementMessage message, object args) {
                var control = owner;
                // Once the owner is disposed every message is dropped, bookkeeping ones included.
                if (control == null || control.IsDisposed) {
                    return;
                }

                // Container and child-collection changes are handled by the owner's hooks and
                // never enter the pipe.
                if (message == SharedEvents.EventKeys.ContainerChanged) {
                    owner.OnElementContainerChanged(EventArgs.Empty);
                    return;
                }
                else if (message == ChildElementCollection.ElementAddedMessage) {
                    // The as cast passes null when the arguments are not ElementEventArgs.
                    owner.OnElementAdded(args as ElementEventArgs);
                    return;
                } else if (message == ChildElementCollection.ElementRemovedMessage) {
                    owner.OnElementRemoved(args as ElementEventArgs);
                    return;
                }

                // An async-dispatch message carries an already routed ElementMessage, which goes
                // back to its own source element's dispatcher and not through this pipe. If args
                // is not an ElementMessage, the message falls through and is forwarded like any
                // other.
                if (message == DispatchTargets.AsynDispatchMessage) {
                    var routed = args as ElementMessage;
                    if (routed != null) {
                        routed.Context.Source.Dispatcher.SynchronouslyDispatch(routed.Message, routed.Arguments);
                        return;
                    }
                }

                ElementMessage forwarded, original;
                original = null;
                // ReDispatch and element-frame mouse-down carry an already routed message. It is
                // re-wrapped here, and its results are copied back to the original once the pipe
                // has processed the wrapper.
                if (message == DispatchTargets.ReDispatchMessage ||
                    message == ElementFrame.MouseDownMessage) {
                    original = args as ElementMessage;
                    object arguments = original.Arguments;

                    // Mouse coordinates are relative to the control that raised them, so the
                    // nearest Control up the element chain is needed to convert them.
                    if (arguments is MouseEventArgs) {
                        Control sourceControl = null;
                        IElement element = original.Context.Source;

                        // Walk from the source element through Container links until one is a
                        // Control. The walk stops at a RootElementContainer or a null container,
                        // and sourceControl then stays null.
                        do {
                            if (element is Control) {
                                sourceControl = element as Control;
                                break;
                            } else {
                                element = element.Container;
                            }

                        } while (element != null && !(element is RootElementContainer));

                        // With no live control to measure against, the coordinates cannot be
                        // rebased, so the message is dropped.
                        if (sourceControl == null || sourceControl.IsDisposed) {
                            return;
                        }

                        // When the source is another control, convert through screen coordinates.
                        // For example, point (10,5) in a control whose client origin is at screen
                        // (200,100) is screen (210,105); with this control's origin at screen
                        // (150,80) it becomes (60,25).
                        if (control != null && sourceControl != control) {
                            var mouseArgs = (arguments as MouseEventArgs);
                            var location = control.PointToClient(sourceControl.PointToScreen(mouseArgs.Location));
                            // A HandledMouseEventArgs keeps its Handled flag. Button, clicks and
                            // wheel delta are copied unchanged, and only the location changes.
                            arguments = arguments is HandledMouseEventArgs ? new HandledMouseEventArgs(mouseArgs.Button, mouseArgs.Clicks, location.X, location.Y, mouseArgs.Delta, (arguments as HandledMouseEventArgs).Handled) : new MouseEventArgs(mouseArgs.Button, mouseArgs.Clicks, location.X, location.Y, mouseArgs.Delta);
                        }
                    }

                    // The wrapper keeps the original message id but carries the possibly rebased
                    // arguments.
                    forwarded = new ElementMessage(original.Message, arguments);
                } else {
                    // Any other message is wrapped with its arguments untouched.
                    forwarded = new ElementMessage(message, args);
                }

                if (forwarded != null) {
                    if (original != null) {
                        forwarded.Context.Source = original.Context.OriginalSource;
                        forwarded.Context.Destination = original.Context.Destination;
                    }

                    // The message enters the pipe with this container as its source, and the
                    // pump's Send processes it before this call returns.
                    forwarded.Context.Source = owner;
                    (owner as IElementContainer).MessagePipe.Pump.Send(forwarded);

                    // Copy the outcome back so whoever dispatched the original sees whether a
                    // handler consumed it: the mouse Handled flag when both sides are
                    // HandledMouseEventArgs, and the context's Handled flag in every case.
                    if (original != null) {
                        if (original.Arguments is HandledMouseEventArgs && forwarded.Arguments is HandledMouseEventArgs) {
                            (original.Arguments as HandledMouseEventArgs).Handled = (forwarded.Arguments as HandledMouseEventArgs).Handled;
                        }

                        original.Context.Handled = forwarded.Context.Handled;
                    }
                }
            }

            public void AsynchronouslyDispatch(global::ElementMessage message, object args) {
                // Bookkeeping messages are never posted, so asking for them asynchronously does
                // nothing.
                if (message == SharedEvents.EventKeys.ContainerChanged ||
                    message == ChildElementCollection.ElementAddedMessage ||
                    message == ChildElementCollection.ElementRemovedMessage) {
                    return;
                }

                // Everything else is wrapped with this container as source and queued through the
                // pump's Post, to run when the matching RunPump send arrives.
                var posted = new ElementMessage(message, args);
                posted.Context.Source = owner;
                (owner as IElementContainer).MessagePipe.Pump.Post(posted);
            }
        }

        /// <summary>
        /// The device fields are filled together in IElement.Dispatcher and stay null until it is
        /// first read.
        /// </summary>
        MouseDevice mouse;
        KeyboardDevice keyboard;
        CaretDevice caret;

        DisplayDevice display;
        ImeDevice ime;
        ContextMenuDispatcher contextMenuDispatcher;
        /// <summary>
        /// Created in the constructor, so it exists before any device or the dispatcher does.
        /// </summary>
        DispatchingElementMessagePipe messagePipe;
        GestureDevice gesture;
        /// <summary>
        /// A non-null value marks that the devices have already been created.
        /// </summary>
        IElementMessageDispatcher dispatcher;
        IElement parent;
        IElementCollection children;
        /// <summary>
        /// Guards the IElement.Parent setter against re-entry while the old parent's
        /// Children.Remove or the new parent's Children.Add runs.
        /// </summary>
        bool settingParent;
        /// <summary>
        /// Starts true. When false, DefaultImeMode reports ImeMode.Disable.
        /// </summary>
        bool imeEnabled = true;
        /// <summary>
        /// Read through IsContextMenuPopup. While true, mouse-leave handling and cursor updates go
        /// ahead even though the control holds mouse capture.
        /// </summary>
        bool contextMenuPopup;
        /// <summary>
        /// When true, Focused reports false, IWin32Window.Handle reports IntPtr.Zero and
        /// DestroyHandle does nothing.
        /// </summary>
        bool handleSuppressed;
        /// <summary>
        /// Shared by client and nonclient enter and leave handlers, so one pass of the pointer
        /// yields one enter message and one leave message.
        /// </summary>
        bool mouseEntered;
        /// <summary>
        /// Back the IMessageProcessor events and keep handlers in the order they were added.
        /// </summary>
        List<MessagePreProcessHandler> preProcessHandlers = new List<MessagePreProcessHandler>();
        List<MessagePostProcessHandler> postProcessHandlers = new List<MessagePostProcessHandler>();

        public ElementContainerControl()
            : base() {
            // The pump gets this control as owner because its Post needs the window handle.
            messagePipe = new DispatchingElementMessagePipe(new ElementContainerMessagePump(this));
            // Double buffering keeps element painting from flickering.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        #region Basic Properties
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected internal bool DesignMode {
            get {
                return base.DesignMode;
            }
        }


        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool IsContextMenuPopup {
            get {
                return contextMenuPopup;
            }
        }
        #endregion

        #region Create Devices

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal virtual IElementMessageDispatcher CreateMessageDispatcher() {
            return new ElementContainerDispatcher(this);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal virtual MouseDevice CreateMouseDevice() {
            return new ElementMouseDevice(this);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal virtual KeyboardDevice CreateKeyboardDevice() {
            return new ElementKeyboardDevice(this);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal virtual ImeDevice CreateImeDevice() {
            // The status-window subscription is made only when an IME is present.
            var imeDevice = new DefaultImeDevice(this);
            if (imeDevice.Ime != null) {
                imeDevice.Ime.StatusWindow.StatusChanged += new EventHandler(StatusWindow_ContextStatusChanged);
            }

            return imeDevice;
        }

        /// <summary>
        /// Whenever the IME status window reports a change, calls OnImeContextStatusChanged by name
        /// through ImeContextInvoker.
        /// </summary>
        void StatusWindow_ContextStatusChanged(object sender, EventArgs e) {
            new ImeContextInvoker(this).Invoke("OnImeContextStatusChanged");
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal virtual CaretDevice CreateCaretDevice() {
            return new CaretController(this);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal virtual DisplayDevice CreateDisplayDevice() {
            return new ControlRedrawer(this);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal virtual GestureDevice CreateGestureDevice() {
            return new PanningGestureHandler(this);
        }

        #endregion

        #region IElement Implements

        /// <summary>
        /// Lazily creates every device and then the dispatcher on first access, which is why any
        /// event handler that routes a message also brings the devices into being. The dispatcher
        /// is assigned last, so a read made while the creators are still running would start
        /// creation again.
        /// </summary>
        IElementMessageDispatcher IElement.Dispatcher {
            get {
                if (dispatcher == null) {
                    mouse=CreateMouseDevice();
                    keyboard = CreateKeyboardDevice();
                    caret = CreateCaretDevice();
                    ime = CreateImeDevice();
                    display = CreateDisplayDevice();
                    contextMenuDispatcher = new ContextMenuDispatcher(this);
                    gesture = CreateGestureDevice();
                    dispatcher = CreateMessageDispatcher();
                }

                return dispatcher;
            }
        }

        /// <summary>
        /// The child collection is created on first access and kept for the control's lifetime.
        /// </summary>
        IElementCollection IElement.Children {
            get {
                if (children == null) {
                    children = new ChildElementCollection(this);
                }

                return children;
            }
        }

        IElement IElement.Parent {
            get {
                return parent;
            }
            // Detaches from the old parent, attaches to the new one, raises ParentChanged, and
            // dispatches ContainerChanged only when the resolved container differs. While the
            // collections are edited, settingParent makes any nested set of Parent return without
            // effect.
            set {
                if (settingParent) {
                    return;
                }

                if (parent != value) {
                    settingParent = true;
                    try {
                        // The old container is captured before anything changes, so the comparison
                        // below sees the before and after values.
                        IElementContainer oldContainer = (this as IElement).Container;

                        if (parent != null) {
                            parent.Children.Remove(this);
                        }
                        // parent is cleared between removal and addition, so a failing Add leaves
                        // the element with no parent rather than the old one.
                        parent = null;

                        if (value != null) {
                            value.Children.Add(this);
                        }
                        parent = value;

                        OnParentChanged(EventArgs.Empty);
                        // Moving between two parents that share the same container raises
                        // ParentChanged but no ContainerChanged.
                        if (oldContainer != (this as IElement).Container) {
                            (this as IElement).Dispatcher.SynchronouslyDispatch(SharedEvents.EventKeys.ContainerChanged, EventArgs.Empty);
                        }
                    } finally {
                        // Resetting in finally keeps the setter usable even if Remove, Add or a
                        // handler throws.
                        settingParent = false;
                    }
                }
            }
        }

        IElementContainer IElement.Container {
            get {
                if (parent != null) {
                    // The nearest ancestor that is an IElementContainer is the parent itself if it
                    // is one, otherwise the parent's own Container. Without a parent the result is
                    // null.
                    return (parent is IElementContainer) ? parent as IElementContainer : parent.Container;
                }

                return null;
            }
        }

        #endregion

        #region IChaos Implements

        T IChaos.Query<T>() {
            // Returns this control for any type it is, a new RoutedCommandPerformer on each
            // CommandPerformer request, and default(T) otherwise.
            if (this is T) { return (T)(object)this; }
            if (typeof(T) == typeof(CommandPerformer)) return (T)(object)new RoutedCommandPerformer();
            return default(T);
        }

        #endregion

        #region Element Container Override Methods

        /// <summary>
        /// The empty hooks below are called by the dispatcher for ContainerChanged, ElementAdded
        /// and ElementRemoved, and derived containers override them.
        /// </summary>
        internal virtual void OnElementContainerChanged(EventArgs e) {
        }

        internal virtual void OnElementAdded(ElementEventArgs e) {
        }

        internal virtual void OnElementRemoved(ElementEventArgs e) {
        }

        #endregion

        #region IElementContainer Members

        /// <summary>
        /// The device getters return null until IElement.Dispatcher has been read.
        /// </summary>
        MouseDevice IElementContainer.Mouse {
            get { return mouse; }
        }

        KeyboardDevice IElementContainer.Keyboard {
            get { return keyboard; }
        }

        CaretDevice IElementContainer.Caret {
            get { return caret; }
        }

        DisplayDevice IElementContainer.Display {
            get { return display; }
        }

        ImeDevice IElementContainer.Ime {
            get { return ime; }
        }

        DispatchingElementMessagePipe IElementContainer.MessagePipe {
            get { return messagePipe; }
        }

        GestureDevice IElementContainer.Gesture {
            get { return gesture; }
        }
        #endregion

        #region IElementEnvironment Implement

        object IElementEnvironment.this[EnvironmentVariable variable] {
            get {
                // Maps six standard variables onto the control's own properties. Any other
                // variable reads as its DefaultValue.
                if (variable == ElementEnvironment.StandardVariables.FontVariable) {
                    return Font;
                }

                if (variable == ElementEnvironment.StandardVariables.BackColorVariable) {
                    return BackColor;
                }

                if (variable == ElementEnvironment.StandardVariables.ForeColorVariable) {
                    return ForeColor;
                }

                if (variable == ElementEnvironment.StandardVariables.EnabledVariable) {
                    return Enabled;
                }

                if (variable == ElementEnvironment.StandardVariables.CursorVariable) {
                    return Cursor;
                }

                if (variable == ElementEnvironment.StandardVariables.RightToLeftVariable) {
                    return RightToLeft;
                }

                return variable.DefaultValue;
            }

            set {
                // Font uses an as cast, so a non-Font value assigns null. The other variables use
                // direct casts, which throw InvalidCastException on a wrong type, and unknown
                // variables are ignored.
                if (variable == ElementEnvironment.StandardVariables.FontVariable) {
                    Font = value as Font;
                    return;
                }

                if (variable == ElementEnvironment.StandardVariables.BackColorVariable) {
                    BackColor = (Color)value;
                    return;
                }

                if (variable == ElementEnvironment.StandardVariables.ForeColorVariable) {
                    ForeColor = (Color)value;
                    return;
                }

                if (variable == ElementEnvironment.StandardVariables.EnabledVariable) {
                    Enabled = (bool)value;
                    return;
                }

                if (variable == ElementEnvironment.StandardVariables.CursorVariable) {
                    Cursor = (Cursor)value;
                    return;
                }

                if (variable == ElementEnvironment.StandardVariables.RightToLeftVariable) {
                    RightToLeft = (RightToLeft)value;
                    return;
                }
            }
        }

        void IElementEnvironment.Reset(EnvironmentVariable variable) {
            // Each variable resets through the matching Control Reset method. EnabledVariable has
            // no such reset and, like unknown variables, is ignored here.
            if (variable == ElementEnvironment.StandardVariables.FontVariable) {
                ResetFont();
                return;
            }

            if (variable == ElementEnvironment.StandardVariables.BackColorVariable) {
                ResetBackColor();
                return;
            }

            if (variable == ElementEnvironment.StandardVariables.ForeColorVariable) {
                ResetForeColor();
                return;
            }

            if (variable == ElementEnvironment.StandardVariables.CursorVariable) {
                ResetCursor();
                return;
            }

            if (variable == ElementEnvironment.StandardVariables.RightToLeftVariable) {
                ResetRightToLeft();
            }
        }

        #endregion

        #region Mouse Message Handler
        /// <summary>
        /// All the routed mouse, keyboard and focus handlers follow one pattern. After dispatches
        /// the element message first and then runs the base handler, which raises the public event.
        /// Before runs the base handler first. Any other order runs only the base handler.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e) {
            switch (GetElementMessageDispatchOrder(MouseDevice.MouseWheelMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseWheelMessage, e);
                    base.OnMouseWheel(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnMouseWheel(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseWheelMessage, e);
                    return;
                default:
                    base.OnMouseWheel(e);
                    break;
            }

        }

        protected override void OnMouseDown(MouseEventArgs e) {
            switch (GetElementMessageDispatchOrder(MouseDevice.MouseDownMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseDownMessage, e);
                    base.OnMouseDown(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnMouseDown(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseDownMessage, e);
                    return;
                default:
                    base.OnMouseDown(e);
                    break;
            }
        }

        internal override void OnNonclientMouseDown(MouseEventArgs e) {
            // Nonclient coordinates go through PointToClient, so they are taken as screen
            // coordinates and elements always receive client coordinates. For example, screen
            // (300,220) over a client origin at screen (250,200) becomes (50,20).
            var location = PointToClient(new Point(e.X, e.Y));
            e = new MouseEventArgs(e.Button, e.Clicks, location.X, location.Y, e.Delta);
            switch (GetElementMessageDispatchOrder(MouseDevice.MouseDownMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseDownMessage, e);
                    base.OnNonclientMouseDown(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnNonclientMouseDown(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseDownMessage, e);
                    return;
                default:
                    base.OnNonclientMouseDown(e);
                    break;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            switch (GetElementMessageDispatchOrder(MouseDevice.MouseMoveMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseMoveMessage, e);
                    base.OnMouseMove(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnMouseMove(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseMoveMessage, e);
                    return;
                default:
                    base.OnMouseMove(e);
                    break;
            }
        }

        internal override void OnNonclientMouseMove(MouseEventArgs e) {
            // Same screen-to-client conversion as for nonclient mouse-down before the move is
            // routed.
            var location = PointToClient(new Point(e.X, e.Y));
            e = new MouseEventArgs(e.Button, e.Clicks, location.X, location.Y, e.Delta);
            switch (GetElementMessageDispatchOrder(MouseDevice.MouseMoveMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseMoveMessage, e);
                    base.OnNonclientMouseMove(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnNonclientMouseMove(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseMoveMessage, e);
                    return;
                default:
                    base.OnNonclientMouseMove(e);
                    break;
            }
        }

        protected override void OnMouseEnter(EventArgs e) {
            // Only the first of the client and nonclient enter events dispatches. When already
            // entered, the base OnMouseEnter is skipped too, so MouseEnter is not raised twice.
            if (!mouseEntered) {
                mouseEntered = true;
                DispatchMouseEnterMessage(e);
            }
        }

        /// <summary>
        /// Unlike the other routed handlers, an order other than After, Before or Disable does
        /// nothing here, not even the base call.
        /// </summary>
        internal virtual void DispatchMouseEnterMessage(EventArgs e) {
            switch (GetElementMessageDispatchOrder(MouseDevice.MouseEnterMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseEnterMessage, e);
                    base.OnMouseEnter(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnMouseEnter(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseEnterMessage, e);
                    return;
                case ElementMessageDispatchOrder.Disable:
                    base.OnMouseEnter(e);
                    return;
            }
        }

        internal override void OnNonclientMouseEnter(EventArgs e) {
            // When already entered, or when the order is neither After nor Before, control falls
            // through to the base call at the end.
            if (!mouseEntered) {
                mouseEntered = true;
                switch (GetElementMessageDispatchOrder(MouseDevice.MouseEnterMessage)) {
                    case ElementMessageDispatchOrder.After:
                        (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseEnterMessage, e);
                        base.OnNonclientMouseEnter(e);
                        return;
                    case ElementMessageDispatchOrder.Before:
                        base.OnNonclientMouseEnter(e);
                        (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseEnterMessage, e);
                        return;
                }
            }

            base.OnNonclientMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e) {
            if (mouseEntered) {
                // Leave is held back while the control has mouse capture unless a context menu is
                // open. mouseEntered then stays true, so a later leave event can still complete
                // it.
                if (!Capture || IsContextMenuPopup) {
                    mouseEntered = false;
                    var mouseDevice = (this as IElementContainer).Mouse as ElementMouseDevice;
                    // A captured element that is also the entered element loses its captured
                    // status when the device itself is not capturing, so no element is left
                    // captured after the pointer has gone.
                    if (mouseDevice != null && mouseDevice.CapturedElement != null && !mouseDevice.Capture && mouseDevice.EnteredElement == mouseDevice.CapturedElement) {
                        mouseDevice.CapturedElement = null;
                    }

                    // EnteredElement is cleared only after the leave message has been routed, so
                    // its handlers still run while it is set.
                    DispatchMouseLeaveMessage(e);
                    if (mouseDevice != null && mouseDevice.EnteredElement != null) {
                        mouseDevice.EnteredElement = null;
                    }
                }
            }
        }

        /// <summary>
        /// Like DispatchMouseEnterMessage, an unlisted order does nothing, not even the base call.
        /// </summary>
        internal virtual void DispatchMouseLeaveMessage(EventArgs e) {
            switch (GetElementMessageDispatchOrder(MouseDevice.MouseLeaveMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseLeaveMessage, e);
                    base.OnMouseLeave(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnMouseLeave(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseLeaveMessage, e);
                    return;
                case ElementMessageDispatchOrder.Disable:
                    base.OnMouseLeave(e);
                    return;
            }
        }

        internal override void OnNonclientMouseLeave(EventArgs e) {
            if (mouseEntered) {
                // While leaving, the base handler runs only for After or Before, and for any other
                // order neither the base handler nor a dispatch runs. The final base call covers
                // the not-entered and still-captured cases.
                if (!Capture || IsContextMenuPopup) {
                    mouseEntered = false;
                    switch (GetElementMessageDispatchOrder(MouseDevice.MouseLeaveMessage)) {
                        case ElementMessageDispatchOrder.After:
                            (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseLeaveMessage, e);
                            base.OnNonclientMouseLeave(e);
                            break;
                        case ElementMessageDispatchOrder.Before:
                            base.OnNonclientMouseLeave(e);
                            (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseLeaveMessage, e);
                            break;
                    }

                    var mouseDevice = (this as IElementContainer).Mouse as ElementMouseDevice;
                    if (mouseDevice != null && mouseDevice.EnteredElement != null) {
                        mouseDevice.EnteredElement = null;
                    }

                    return;
                }
            }

            base.OnNonclientMouseLeave(e);
        }

        protected override void OnMouseHover(EventArgs e) {
            // Hover is passed straight to the base and never becomes an element message.
            base.OnMouseHover(e);
        }

        internal override void OnNonclientMouseHover(EventArgs e) {
            base.OnNonclientMouseHover(e);
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            switch (GetElementMessageDispatchOrder(MouseDevice.MouseUpMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseUpMessage, e);
                    base.OnMouseUp(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnMouseUp(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseUpMessage, e);
                    return;
                default:
                    base.OnMouseUp(e);
                    break;
            }
        }

        internal override void OnNonclientMouseUp(MouseEventArgs e) {
            // Same screen-to-client conversion before the mouse-up is routed.
            var location = PointToClient(new Point(e.X, e.Y));
            e = new MouseEventArgs(e.Button, e.Clicks, location.X, location.Y, e.Delta);
            switch (GetElementMessageDispatchOrder(MouseDevice.MouseUpMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseUpMessage, e);
                    base.OnNonclientMouseUp(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnNonclientMouseUp(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseUpMessage, e);
                    return;
                default:
                    base.OnNonclientMouseUp(e);
                    break;
            }
        }

        protected override void OnMouseClick(MouseEventArgs e) {
            switch (GetElementMessageDispatchOrder(MouseDevice.MouseClickMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseClickMessage, e);
                    base.OnMouseClick(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnMouseClick(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseClickMessage, e);
                    return;
                default:
                    base.OnMouseClick(e);
                    break;
            }
        }

        internal override void OnNonclientMouseClick(MouseEventArgs e) {
            // Same screen-to-client conversion before the click is routed.
            var location = PointToClient(new Point(e.X, e.Y));
            e = new MouseEventArgs(e.Button, e.Clicks, location.X, location.Y, e.Delta);
            switch (GetElementMessageDispatchOrder(MouseDevice.MouseClickMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseClickMessage, e);
                    base.OnNonclientMouseClick(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnNonclientMouseClick(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseClickMessage, e);
                    return;
                default:
                    base.OnNonclientMouseClick(e);
                    break;
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e) {
            switch (GetElementMessageDispatchOrder(MouseDevice.MouseDoubleClickMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseDoubleClickMessage, e);
                    base.OnMouseDoubleClick(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnMouseDoubleClick(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseDoubleClickMessage, e);
                    return;
                default:
                    base.OnMouseDoubleClick(e);
                    break;
            }
        }

        internal override void OnNonclientMouseDoubleClick(MouseEventArgs e) {
            // Same screen-to-client conversion before the double-click is routed.
            var location = PointToClient(new Point(e.X, e.Y));
            e = new MouseEventArgs(e.Button, e.Clicks, location.X, location.Y, e.Delta);
            switch (GetElementMessageDispatchOrder(MouseDevice.MouseDoubleClickMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseDoubleClickMessage, e);
                    base.OnNonclientMouseDoubleClick(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnNonclientMouseDoubleClick(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseDoubleClickMessage, e);
                    return;
                default:
                    base.OnNonclientMouseDoubleClick(e);
                    break;
            }
        }

        protected override void OnMouseCaptureChanged(EventArgs e) {
            switch (GetElementMessageDispatchOrder(MouseDevice.MouseCaptureChangedMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseCaptureChangedMessage, e);
                    base.OnMouseCaptureChanged(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnMouseCaptureChanged(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseCaptureChangedMessage, e);
                    return;
                default:
                    base.OnMouseCaptureChanged(e);
                    break;
            }
        }

        internal override void OnNonclientMouseCaptureChanged(EventArgs e) {
            // Capture changes carry no coordinates, so the nonclient variant needs no conversion.
            switch (GetElementMessageDispatchOrder(MouseDevice.MouseCaptureChangedMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseCaptureChangedMessage, e);
                    base.OnNonclientMouseCaptureChanged(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnNonclientMouseCaptureChanged(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(MouseDevice.MouseCaptureChangedMessage, e);
                    return;
                default:
                    base.OnNonclientMouseCaptureChanged(e);
                    break;
            }
        }

        protected override void OnCursorChanged(EventArgs e) {
            // The new cursor is applied at once, before the CursorChanged event is raised.
            SetCursor();
            base.OnCursorChanged(e);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal virtual void SetCursor() {
            // Sets Cursor.Current only when the handle exists, the pointer is inside the client
            // bounds but not over the nonclient part, and no window holds native capture. Control
            // capture blocks the update unless a context menu is open, matching the leave rules.
            if (IsHandleCreated && !IsDisposed) {
                var mouseLocation = PointToClient(Control.MousePosition);
                if (!Capture || IsContextMenuPopup) {
                    var clientBounds = new Rectangle(0, 0, Width, Height);
                    if (clientBounds.Contains(mouseLocation) && !NonclientHitTest(mouseLocation) && NativeMethods.GetCapture() == IntPtr.Zero) {
                        // The hot element's cursor is used only if it is a ControlBase. Otherwise,
                        // or before the mouse device exists, the control's own Cursor is used.
                        var hotElement = (this as IElementContainer).Mouse != null ? (this as IElementContainer).Mouse.HotElement as ControlBase : null;
                        if (hotElement != null) {
                            Cursor.Current = hotElement.Cursor;
                        } else {
                            Cursor.Current = Cursor;
                        }
                    }
                }
            }
        }
        #endregion

        #region Keyboard Message Handler
        protected override void OnKeyDown(KeyEventArgs e) {
            switch (GetElementMessageDispatchOrder(KeyboardDevice.KeyDownMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(KeyboardDevice.KeyDownMessage, e);
                    base.OnKeyDown(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnKeyDown(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(KeyboardDevice.KeyDownMessage, e);
                    return;
                default:
                    base.OnKeyDown(e);
                    break;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e) {
            switch (GetElementMessageDispatchOrder(KeyboardDevice.KeyPressMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(KeyboardDevice.KeyPressMessage, e);
                    base.OnKeyPress(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnKeyPress(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(KeyboardDevice.KeyPressMessage, e);
                    return;
                default:
                    base.OnKeyPress(e);
                    break;
            }
        }

        protected override void OnKeyUp(KeyEventArgs e) {
            switch (GetElementMessageDispatchOrder(KeyboardDevice.KeyUpMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(KeyboardDevice.KeyUpMessage, e);
                    base.OnKeyUp(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnKeyUp(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(KeyboardDevice.KeyUpMessage, e);
                    return;
                default:
                    base.OnKeyUp(e);
                    break;
            }
        }
        #endregion

        #region Focus Message Handler
        public override bool Focused {
            get {
                // With handles suppressed, the control never reports itself as focused.
                if (handleSuppressed) {
                    return false;
                }

                return base.Focused;
            }
        }

        protected override void OnGotFocus(EventArgs e) {
            // GotFocus goes to the focused element's own dispatcher, not the container's. If no
            // element has focus, or there is no ElementKeyboardDevice yet, only the base handler
            // runs.
            IElement target = null;
            var keyboardDevice = (this as IElementContainer).Keyboard as ElementKeyboardDevice;
            if (keyboardDevice != null) {
                target = keyboardDevice.FocusedElement;
            }

            if (target != null) {
                switch (GetElementMessageDispatchOrder(KeyboardDevice.GotFocusMessage)) {
                    case ElementMessageDispatchOrder.After:
                        target.Dispatcher.SynchronouslyDispatch(KeyboardDevice.GotFocusMessage, e);
                        base.OnGotFocus(e);
                        break;
                    case ElementMessageDispatchOrder.Before:
                        base.OnGotFocus(e);
                        target.Dispatcher.SynchronouslyDispatch(KeyboardDevice.GotFocusMessage, e);
                        break;
                    default:
                        base.OnGotFocus(e);
                        break;
                }
            } else {
                base.OnGotFocus(e);
            }
        }

        protected override void OnLostFocus(EventArgs e) {
            // LostFocus, unlike GotFocus, is routed through the container's dispatcher.
            switch (GetElementMessageDispatchOrder(KeyboardDevice.LostFocusMessage)) {
                case ElementMessageDispatchOrder.After:
                    (this as IElement).Dispatcher.SynchronouslyDispatch(KeyboardDevice.LostFocusMessage, e);
                    base.OnLostFocus(e);
                    return;
                case ElementMessageDispatchOrder.Before:
                    base.OnLostFocus(e);
                    (this as IElement).Dispatcher.SynchronouslyDispatch(KeyboardDevice.LostFocusMessage, e);
                    return;
                default:
                    base.OnLostFocus(e);
                    break;
            }
        }
        #endregion

        #region Geature Message Handler

        /// <summary>
        /// The gesture handlers have no base event to call. They dispatch for After and Before
        /// alike and do nothing for any other order, and OnGesture picks which one runs.
        /// </summary>
        internal virtual void OnGeatureNotify(GestureEventArgs e) {
            var order = GetElementMessageDispatchOrder(GestureDevice.GestureNotifyMessage);
            if (order == ElementMessageDispatchOrder.After || order == ElementMessageDispatchOrder.Before) {
                (this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.GestureNotifyMessage, e);
            }
        }

        internal virtual void OnGeatureBegin(GestureEventArgs e) {
            var order = GetElementMessageDispatchOrder(GestureDevice.GestureBeginMessage);
            if (order == ElementMessageDispatchOrder.After || order == ElementMessageDispatchOrder.Before) {
                (this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.GestureBeginMessage, e);
            }
        }

        internal virtual void OnGeatureEnd(GestureEventArgs e) {
            var order = GetElementMessageDispatchOrder(GestureDevice.GestureEndMessage);
            if (order == ElementMessageDispatchOrder.After || order == ElementMessageDispatchOrder.Before) {
                (this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.GestureEndMessage, e);
            }
        }

        internal virtual void OnPanBegin(GestureEventArgs e) {
            var order = GetElementMessageDispatchOrder(GestureDevice.PanBeginMessage);
            if (order == ElementMessageDispatchOrder.After || order == ElementMessageDispatchOrder.Before) {
                (this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.PanBeginMessage, e);
            }
        }

        internal virtual void OnPan(GestureEventArgs e) {
            var order = GetElementMessageDispatchOrder(GestureDevice.PanMessage);
            if (order == ElementMessageDispatchOrder.After || order == ElementMessageDispatchOrder.Before) {
                (this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.PanMessage, e);
            }
        }

        internal virtual void OnPanEnd(GestureEventArgs e) {
            var order = GetElementMessageDispatchOrder(GestureDevice.PanEndMessage);
            if (order == ElementMessageDispatchOrder.After || order == ElementMessageDispatchOrder.Before) {
                (this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.PanEndMessage, e);
            }
        }

        internal virtual void OnPressAndTap(GestureEventArgs e) {
            var order = GetElementMessageDispatchOrder(GestureDevice.PressAndTapMessage);
            if (order == ElementMessageDispatchOrder.After || order == ElementMessageDispatchOrder.Before) {
                (this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.PressAndTapMessage, e);
            }
        }

        internal virtual void OnRotateBegin(GestureEventArgs e) {
            var order = GetElementMessageDispatchOrder(GestureDevice.RotateBeginMessage);
            if (order == ElementMessageDispatchOrder.After || order == ElementMessageDispatchOrder.Before) {
                (this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.RotateBeginMessage, e);
            }
        }

        internal virtual void OnRotate(GestureEventArgs e) {
            var order = GetElementMessageDispatchOrder(GestureDevice.RotateMessage);
            if (order == ElementMessageDispatchOrder.After || order == ElementMessageDispatchOrder.Before) {
                (this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.RotateMessage, e);
            }
        }

        internal virtual void OnRotateEnd(GestureEventArgs e) {
            var order = GetElementMessageDispatchOrder(GestureDevice.RotateEndMessage);
            if (order == ElementMessageDispatchOrder.After || order == ElementMessageDispatchOrder.Before) {
                (this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.RotateEndMessage, e);
            }
        }

        internal virtual void OnTwoFingerTap(GestureEventArgs e) {
            var order = GetElementMessageDispatchOrder(GestureDevice.TwoFingerTapMessage);
            if (order == ElementMessageDispatchOrder.After || order == ElementMessageDispatchOrder.Before) {
                (this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.TwoFingerTapMessage, e);
            }
        }

        internal virtual void OnZoomBegin(GestureEventArgs e) {
            var order = GetElementMessageDispatchOrder(GestureDevice.ZoomBeginMessage);
            if (order == ElementMessageDispatchOrder.After || order == ElementMessageDispatchOrder.Before) {
                (this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.ZoomBeginMessage, e);
            }
        }

        internal virtual void OnZoom(GestureEventArgs e) {
            var order = GetElementMessageDispatchOrder(GestureDevice.ZoomMessage);
            if (order == ElementMessageDispatchOrder.After || order == ElementMessageDispatchOrder.Before) {
                (this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.ZoomMessage, e);
            }
        }

        internal virtual void OnZoomEnd(GestureEventArgs e) {
            var order = GetElementMessageDispatchOrder(GestureDevice.ZoomEndMessage);
            if (order == ElementMessageDispatchOrder.After || order == ElementMessageDispatchOrder.Before) {
                (this as IElement).Dispatcher.SynchronouslyDispatch(GestureDevice.ZoomEndMessage, e);
            }
        }

        #endregion
        protected override void DestroyHandle() {
            // While handles are suppressed, requests to destroy the window are ignored and it
            // stays alive.
            if (handleSuppressed) {
                return;
            }

            base.DestroyHandle();
        }

        internal virtual ElementMessageDispatchOrder GetElementMessageDispatchOrder(global::ElementMessage message) {
            // Every message defaults to After, so the element message runs before the base
            // handler. Derived containers override this per message.
            return ElementMessageDispatchOrder.After;
        }

        /// <summary>
        /// Hit-tests the element under the point carried in the message. The result is true only
        /// when that element's IPressAndHoldBehavior reports ShouldDisablePressAndHoldBehaviorAt
        /// for the point, and false when there is no element or no behavior.
        /// </summary>
        internal virtual bool IsPressAndHoldEnabled(Message m) {
            // The low and high words of LParam are read as x and y and then converted from screen
            // to client coordinates.
            Point location = new Point((int)MessageWords.LowWord(m.LParam), (int)MessageWords.HighWord(m.LParam));
            location = PointToClient(location);
            var element = VisualElement.HitTest(this, new Point(location.X, location.Y));
            if (element == null) {
                return false;
            }

            var behavior = (element as IChaos).Query<IPressAndHoldBehavior>();
            if (behavior != null && behavior.ShouldDisablePressAndHoldBehaviorAt(location)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Derived containers override this; the base version always returns false.
        /// </summary>
        internal virtual bool CustomTouchBehavior() {
            return false;
        }

        /// <summary>
        /// Gives OnContextMenuPopup the first chance, and only when it leaves Handled false is the
        /// context-menu message dispatched to elements. The return value tells whether either of
        /// them handled the request.
        /// </summary>
        bool ProcessContextMenu(ref Message m) {
            int x = (int)MessageWords.LowWord(m.LParam);
            int y = (int)MessageWords.HighWord(m.LParam);
            bool fromKeyboard = false;
            Point location = Point.Empty;
            // An LParam of -1 marks a menu opened from the keyboard. The location then stays
            // Point.Empty instead of a converted point.
            if ((int)m.LParam == -1) {
                fromKeyboard = true;
            } else {
                location = PointToClient(new Point(x, y));
            }

            var popupArgs = new ContextMenuEventArgs(location, fromKeyboard);
            OnContextMenuPopup(popupArgs);
            if (!popupArgs.Handled) {
                (this as IElement).Dispatcher.SynchronouslyDispatch(ContextMenuDispatcher.ContextMenuMessage, popupArgs);
            }

            return popupArgs.Handled;
        }

        bool OnGesture(ref Message m) {
            GestureEventArgs gestureArgs;
            // The gesture device decodes the window message, and its return value is passed back
            // whichever element handler runs. A null gestureArgs means nothing is routed.
            bool handled = (gesture as PanningGestureHandler).ProcessMessage(ref m, out gestureArgs);
            if (gestureArgs != null) {
                switch (gestureArgs.Type) {
                    case GestureType.NOTIFY:
                        OnGeatureNotify(gestureArgs); break;
                    case GestureType.BEGIN:
                        OnGeatureBegin(gestureArgs); break;
                    case GestureType.END:
                        OnGeatureEnd(gestureArgs); break;
                    case GestureType.PAN:
                        // PAN, ROTATE and ZOOM are split into begin, end and continuing steps by
                        // IsBegin and IsEnd, with IsBegin checked first.
                        if (gestureArgs.IsBegin) {
                            OnPanBegin(gestureArgs);
                        } else if (gestureArgs.IsEnd) {
                            OnPanEnd(gestureArgs);
                        } else {
                            OnPan(gestureArgs);
                        }
                        break;
                    case GestureType.PRESSANDTAP: OnPressAndTap(gestureArgs); break;
                    case GestureType.ROTATE:
                        if (gestureArgs.IsBegin) {
                            OnRotateBegin(gestureArgs);
                        } else if (gestureArgs.IsEnd) {
                            OnRotateEnd(gestureArgs);
                        } else {
                            OnRotate(gestureArgs);
                        }
                        break;
                    case GestureType.TWOFINGERTAP: OnTwoFingerTap(gestureArgs); break;
                    case GestureType.ZOOM:
                        if (gestureArgs.IsBegin) {
                            OnZoomBegin(gestureArgs);
                        } else if (gestureArgs.IsEnd) {
                            OnZoomEnd(gestureArgs);
                        } else {
                            OnZoom(gestureArgs);
                        }
                        break;
                }
            }

            return handled;
        }

        /// <summary>
        /// Hook that runs before elements see a context-menu request. A derived container sets
        /// Handled to stop the dispatch.
        /// </summary>
        internal virtual void OnContextMenuPopup(ContextMenuEventArgs e) {
        }

        #region IMessageProcessor Members
        event MessagePreProcessHandler IMessageProcessor.PreProcess {
            // Add and remove edit the list directly, so a handler added twice is stored twice and
            // each Remove takes out one occurrence.
            add {
                preProcessHandlers.Add(value);
            }
            remove {
                preProcessHandlers.Remove(value);
            }
        }

        event MessagePostProcessHandler IMessageProcessor.PostProcess {
            add {
                postProcessHandlers.Add(value);
            }
            remove {
                postProcessHandlers.Remove(value);
            }
        }

        void IMessageProcessor.DefaultProcess(ref Message m) {
            // Goes straight to DefWndProc, skipping this control's WndProc overrides.
            DefWndProc(ref m);
        }

        void IMessageProcessor.Process(ref Message m) {
            // Runs the full WndProc chain, overrides included.
            WndProc(ref m);
        }

        #endregion

        IntPtr IWin32Window.Handle {
            get {
                // Returns IntPtr.Zero rather than creating a handle when none exists or handles
                // are suppressed. Reading Control.Handle directly would create one.
                if (!this.IsHandleCreated || handleSuppressed) {
                    return IntPtr.Zero;
                }

                return this.Handle;
            }
        }

        #region IHostControl Members

        Control IHostControl.Control {
            // Exposes this instance as the Windows Forms control hosting the elements.
            get { return this; }
        }

        #endregion

        #region Overrides
        protected override void OnPaint(PaintEventArgs e) {
            // Elements are painted before the base OnPaint, so Paint event handlers draw on top.
            // Nothing is painted for the elements until the display device exists.
            if (display != null) {
                using (var context = new GraphicsContext(e.Graphics)) {
                    display.OnPaint(context, e.ClipRectangle);
                }
            }
            base.OnPaint(e);
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                // Reading Children creates the collection if it was never used, in which case the
                // loop sees zero items.
                var elements = (this as IElement).Children;
                for (int i = 0; i < elements.Count; i++) {
                    if (elements[i] is IDisposable) {
                        (elements[i] as IDisposable).Dispose();
                    }
                }
            }

            base.Dispose(disposing);
            // The IME is disposed after the base, for both disposing and finalizing calls. ime is
            // then set to null, so a second Dispose skips this step.
            var imeDevice = ime as DefaultImeDevice;
            if (imeDevice != null && imeDevice.Ime != null) {
                imeDevice.Ime.Dispose();
                this.ime = null;
            }
        }
        #endregion

        #region Ime Mode Proccess
        /// <summary>
        /// Turning the flag on pushes the mode to the IME context through UpdateImeContextMode.
        /// Turning it off only changes what DefaultImeMode returns.
        /// </summary>
        internal bool ImeEnabled {
            get {
                return imeEnabled;
            }
            set {
                if (imeEnabled != value) {
                    imeEnabled = value;
                    if (value) {
                        new ImeContextInvoker(this).Invoke("UpdateImeContextMode");
                    }
                }
            }
        }

        protected override ImeMode DefaultImeMode {
            get {
                // With the IME turned off the default mode is Disable. Otherwise the base default
                // applies.
                if (!imeEnabled) {
                    return ImeMode.Disable;
                }

                return base.DefaultImeMode;
            }
        }

        #endregion
    }

}
