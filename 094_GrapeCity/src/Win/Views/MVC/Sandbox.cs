/*
 * Hosts a module, view and controller inside one element so they act as a unit. Input messages
 * reach the nested Inputable, which forwards them to the controller with the module and
 * element-space coordinates, then calls Update. Painting goes through the nested Visual to the
 * view. The view receives a SandboxContext for mouse capture, whole-view refresh and screen
 * conversion. Module change notifications collect changed parts in DirtyList, and Refresh
 * invalidates either each part's bounds or the whole view rectangle. The View, Module and
 * Controller setters may run in any order, because each one hands itself to whichever of the
 * others is already set.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Views.MVC
{
    using IElementContainer = GrapeCity.Framework.Spread.InputMan.CellType.Views.IElementContainer;
    internal class Sandbox : GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control
    {
        /// <summary>
        /// The model object; its ObjectChanged event drives repainting, and it is the first
        /// argument of every controller call.
        /// </summary>
        protected INotifyObject _module;
        protected IView _view;
        protected IController _controller;
        protected Inputable _inputable;
        protected Visual _visual;
        protected SandboxContext _context;

        /// <summary>
        /// Set only by a change that needs a redraw; Update refreshes only while it is true and
        /// then resets it.
        /// </summary>
        private bool _moduleDirty;
        /// <summary>
        /// Parts reported as changed since the last Update or paint; a part already in the list is
        /// not added again.
        /// </summary>
        private List<INotifyObject> _dirtyList = new List<INotifyObject>();
        /// <summary>
        /// While true, part-level changes are not collected, because the whole view is about to be
        /// invalidated; Visual.Paint resets it to false.
        /// </summary>
        internal bool NeedRefreshAll;

        /// <summary>
        /// Registering the Inputable and Visual as specialities lets the element framework route
        /// input and painting to them.
        /// </summary>
        public Sandbox()
        {
            // This virtual call runs before any derived constructor body, so an override must not
            // rely on fields that constructor sets.
            this._inputable = CreateInputalbeObject();
            this._visual = new Visual(this);
            this._context = new SandboxContext(this);
            this.Specialities.Add(this._inputable);
            this.Specialities.Add(this._visual);
            this.BackColor = Color.Blue;
        }

        public INotifyObject Module
        {
            get { return _module; }
            set
            {
                // Reassigning the same module does nothing, so the event is never subscribed
                // twice.
                if (_module != value)
                {
                    // Unsubscribing before the swap stops the old module's changes from repainting
                    // this sandbox.
                    if (_module != null)
                        _module.ObjectChanged -= Module_ModuleChanged;

                    _module = value;

                    // The view's own Module setter asks its context to refresh, which repaints
                    // with the new data.
                    if (_view != null)
                        _view.Module = _module;

                    if (_module != null)
                        _module.ObjectChanged += Module_ModuleChanged;
                }
            }
        }

        public IView View
        {
            get { return _view; }
            set
            {
                if (_view != value)
                {
                    // The old view is taken out of Specialities so the framework stops treating it
                    // as part of this element.
                    if (_view != null)
                        this.Specialities.Remove(_view);

                    _view = value;

                    if (value != null)
                        this.Specialities.Add(value);

                    // Skipped when the new view is null.
                    if (_view != null)
                        _view.Context = _context;

                    // The Context assignment above must come first, so that the view's Module
                    // setter can reach this sandbox through Context.Refresh.
                    if (Module != null && _view != null)
                        _view.Module = Module;

                    // When the new view is null, the controller's view is set to null too.
                    if (Controller != null)
                        Controller.View = _view;
                }
            }
        }

        public IController Controller
        {
            get { return _controller; }
            set
            {
                if (_controller != value)
                {
                    _controller = value;
                    // Gives the controller its owner before it receives the view, so both are in
                    // place when input arrives.
                    if (_controller != null)
                        _controller.Owner = this;

                    if (View != null && Controller != null)
                        Controller.View = View;
                }
            }
        }

        internal List<INotifyObject> DirtyList
        {
            get { return this._dirtyList; }
        }

        /// <summary>
        /// Invalidates container areas for what changed; DirtyList decides between per-part bounds
        /// and the whole view rectangle.
        /// </summary>
        public void Refresh()
        {
            IElementContainer handleControl;
            // Walks up the containers until one is a WinForms control. If the chain ends in null
            // first, the element has no window and nothing is invalidated.
            for (handleControl = this.Container; !(handleControl is System.Windows.Forms.Control); handleControl = handleControl.Container)
            {
                if (handleControl == null)
                    return;
            }

            Rectangle invalidateRegion = Rectangle.Empty;

            if (DirtyList.Count > 0)
            {
                foreach (var dirtyObject in DirtyList)
                {
                    // Each part's bounds come from the view. The base View returns
                    // Rectangle.Empty, and such parts are skipped, so a list holding only those
                    // invalidates nothing.
                    invalidateRegion = View.GetBorderOfModule(dirtyObject);
                    if (invalidateRegion != Rectangle.Empty)
                    {
                        // Bounds are in element space, but the container's display expects
                        // container coordinates.
                        invalidateRegion = DisplayDevice.RectangleElementToContainer(this, invalidateRegion);
                        this.Container.Display.Invalidate(invalidateRegion);
                    }
                }
            }
            else
            {
                // With no listed parts, the view's full location and size are invalidated.
                Rectangle validateRegion = new Rectangle(View.Location, View.Size);
                validateRegion = DisplayDevice.RectangleElementToContainer(this, validateRegion);
                this.Container.Display.Invalidate(validateRegion);
            }
        }

        public Point PointToElement(Point p)
        {
            return DisplayDevice.PointContainerToElement(this, p);
        }

        public Point PointToContainer(Point p)
        {
            return DisplayDevice.PointElementToContainer(this, p);
        }

        /// <summary>
        /// Sorts change notifications. A single INotifyObject part is listed once and repainted on
        /// its own. A null DirtyParts switches to whole-view mode. Any other payload, or any part
        /// while NeedRefreshAll is set, calls Update with an empty list, so Refresh invalidates the
        /// whole view.
        /// </summary>
        protected virtual void Module_ModuleChanged(object sender, ObjectChangedEventArgs e)
        {
            if (e.IsNeedRedraw)
            {
                this._moduleDirty = true;

                if ((e.DirtyParts is INotifyObject) && !NeedRefreshAll)
                {
                    // A part already listed is ignored and triggers no Update.
                    if (!DirtyList.Contains(e.DirtyParts as INotifyObject))
                    {
                        this._dirtyList.Add(e.DirtyParts as INotifyObject);
                        this.Update();
                    }
                }
                else if (e.DirtyParts == null)
                {
                    NeedRefreshAll = true;
                    // Emptying the list makes the following Refresh take its whole-view branch.
                    DirtyList.Clear();
                    this.Update();
                }
                else
                {
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Repaints only when a redraw-needing change has arrived. The flag and the list are always
        /// cleared, so the list never carries parts past one Update. Calling it with nothing dirty
        /// only clears them.
        /// </summary>
        protected virtual void Update()
        {
            if (_moduleDirty)
                Refresh();

            this._moduleDirty = false;
            this._dirtyList.Clear();
        }

        protected virtual Inputable CreateInputalbeObject()
        {
            return new Inputable(this);
        }

        /// <summary>
        /// Passes each input message to the controller only when the message is addressed to this
        /// sandbox and a controller exists. Every forwarded call is followed by Update.
        /// </summary>
        protected class Inputable : IInputable
        {
            protected Sandbox _sandBox;
            /// <summary>
            /// Set when a left-button press gives the keyboard device focus. The next MouseMove is
            /// swallowed once and clears it, and LostFocus also clears it.
            /// </summary>
            private bool _gotFocusByLeftButtonDown;

            public Inputable(Sandbox sandBox)
            {
                this._sandBox = sandBox;
            }

            /// <summary>
            /// Builds new args with the location converted from container to element space, keeping
            /// button, clicks and delta. The result is a plain MouseEventArgs, which is why
            /// MouseWheel sets Handled on the original args.
            /// </summary>
            protected MouseEventArgs TransformArgs(MouseEventArgs args)
            {
                if (this._sandBox == null)
                    return args;

                Point screenLocation = this._sandBox.PointToElement(args.Location);
                return new MouseEventArgs(args.Button, args.Clicks, screenLocation.X, screenLocation.Y, args.Delta);
            }

            public virtual void MouseClick(MouseEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    this._sandBox._controller.MouseClick(_sandBox._module, TransformArgs(arguments));
                    this._sandBox.Update();
                }
            }

            public virtual void MouseDoubleClick(MouseEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    this._sandBox._controller.MouseDoubleClick(_sandBox._module, TransformArgs(arguments));
                    this._sandBox.Update();
                }
            }

            public virtual void MouseDown(MouseEventArgs arguments, ElementMessageContext context)
            {
                // False when the sandbox or its controller is missing; a hit in the non-client
                // area leaves focus alone and skips the repaint.
                bool hitVisibleArea = this._sandBox != null && this._sandBox._controller != null && !this._sandBox.Controller.NonclientHitTest(this._sandBox.PointToElement(arguments.Location));

                bool notifyController = false;

                // Nothing at all happens for messages addressed to other elements.
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    // Capture and focus are taken only when no earlier handler has marked the
                    // message handled.
                    if (context.Destination == this._sandBox && !context.Handled)
                    {
                        MouseDevice mouse = this._sandBox.Container.Mouse;
                        // Hit-tests the child element under the press, in element coordinates.
                        IElement hitTestResult = GrapeCity.Framework.Spread.InputMan.CellType.Views.Visual.HitTest(this._sandBox, DisplayDevice.PointContainerToElement(_sandBox, new Point(arguments.X, arguments.Y)));

                        // When the mouse is already captured by an element, capture is left alone
                        // and notifyController stays false, so the controller never sees this
                        // press.
                        if (!mouse.Capture || mouse.CapturedElement == null)
                        {
                            if (mouse.CapturedElement != hitTestResult)
                            {
                                // The captured element becomes the hit-test result, so the moves
                                // and release that follow go to it.
                                mouse.CapturedElement = hitTestResult;

                                if (!mouse.Capture)
                                    mouse.Capture = true;
                            }

                            notifyController = true;

                            if (arguments.Button == MouseButtons.Left)
                            {
                                // Only a left press outside the non-client area moves keyboard
                                // focus.
                                if (hitVisibleArea)
                                {
                                    KeyboardDevice keyboard = mouse.Owner.Keyboard;
                                    keyboard.FocusedElement = hitTestResult;

                                    // The flag is set only when this press is what gave the
                                    // keyboard device focus, because only then is a MouseMove
                                    // expected that should be skipped.
                                    if (!keyboard.Focused)
                                    {
                                        this._gotFocusByLeftButtonDown = true;
                                        keyboard.Focus();
                                    }
                                }
                            }
                        }
                    }

                    // This runs after the hit-tested element was given focus, so the sandbox
                    // itself ends up as the focused element.
                    if (hitVisibleArea)
                        this._sandBox.Container.Keyboard.FocusedElement = this._sandBox;

                    // The controller is called only after capture has been set up for this press.
                    if (notifyController)
                        this._sandBox._controller.MouseDown(_sandBox._module, TransformArgs(arguments));

                    // Presses in the non-client area make no Update call.
                    if (hitVisibleArea)
                        this._sandBox.Update();
                }
            }

            public virtual void MouseUp(MouseEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    this._sandBox._controller.MouseUp(_sandBox._module, TransformArgs(arguments));
                    this._sandBox.Update();
                }
            }

            /// <summary>
            /// The first move after a focusing left press is dropped: the controller is not called
            /// and Update does not run.
            /// </summary>
            public virtual void MouseMove(MouseEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    if (_gotFocusByLeftButtonDown)
                    {
                        _gotFocusByLeftButtonDown = false;
                        return;
                    }
                    this._sandBox._controller.MouseMove(_sandBox._module, TransformArgs(arguments));
                    this._sandBox.Update();
                }
            }

            public virtual void MouseWheel(MouseEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    this._sandBox._controller.MouseWheel(_sandBox._module, TransformArgs(arguments));
                    this._sandBox.Update();
                }

                // Runs even when the wheel was not forwarded. The wheel is marked handled unless
                // Control is held, so Control+wheel stays unhandled and other receivers can still
                // act on it.
                HandledMouseEventArgs handledArgs = arguments as HandledMouseEventArgs;
                if (handledArgs != null && _sandBox != null && _sandBox.Container != null && (_sandBox.Container.Keyboard.Modifiers & Keys.Control) == 0)
                {
                    handledArgs.Handled = true;
                }
            }

            public virtual void MouseEnter(EventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    this._sandBox._controller.MouseEnter(_sandBox._module, arguments);
                    this._sandBox.Update();
                }
            }

            public virtual void MouseHover(EventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    this._sandBox._controller.MouseHover(_sandBox._module, arguments);
                    this._sandBox.Update();
                }
            }

            public virtual void MouseLeave(EventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    this._sandBox._controller.MouseLeave(_sandBox._module, arguments);
                    this._sandBox.Update();
                }
            }

            public virtual void MouseCaptureChanged(EventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    this._sandBox._controller.MouseCaptureChanged(_sandBox._module, arguments);
                    this._sandBox.Update();
                }
            }

            public virtual void KeyDown(KeyEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    this._sandBox._controller.KeyDown(_sandBox._module, arguments);
                    this._sandBox.Update();
                }
            }

            public virtual void KeyPress(KeyPressEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    this._sandBox._controller.KeyPress(_sandBox._module, arguments);
                    this._sandBox.Update();
                }
            }

            public virtual void KeyUp(KeyEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    this._sandBox._controller.KeyUp(_sandBox._module, arguments);
                    this._sandBox.Update();
                }
            }

            public virtual void GotFocus(EventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    this._sandBox._controller.GotFocus(_sandBox._module, arguments);
                    this._sandBox.Update();
                }
            }

            /// <summary>
            /// Clearing the flag here keeps a stale value from swallowing the first move after
            /// focus comes back.
            /// </summary>
            public virtual void LostFocus(EventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    this._sandBox._controller.LostFocus(_sandBox._module, arguments);
                    this._gotFocusByLeftButtonDown = false;
                    this._sandBox.Update();
                }
            }

            /// <summary>
            /// Gesture args are shifted by the element-space position of the container origin, then
            /// forwarded like mouse events.
            /// </summary>
            public virtual void GestureNotify(GestureEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    GestureEventArgs transArgs = GestureEventArgs.TransformArgs(arguments, _sandBox.PointToElement(new Point(0, 0)));
                    this._sandBox._controller.GestureNotify(_sandBox._module, transArgs);
                    this._sandBox.Update();
                }
            }

            public virtual void GestureBegin(GestureEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    GestureEventArgs transArgs = GestureEventArgs.TransformArgs(arguments, _sandBox.PointToElement(new Point(0, 0)));
                    this._sandBox._controller.GestureBegin(_sandBox._module, transArgs);
                    this._sandBox.Update();
                }
            }

            public virtual void GestureEnd(GestureEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    GestureEventArgs transArgs = GestureEventArgs.TransformArgs(arguments, _sandBox.PointToElement(new Point(0, 0)));
                    this._sandBox._controller.GestureEnd(_sandBox._module, transArgs);
                    this._sandBox.Update();
                }
            }

            public virtual void PanBegin(GestureEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    GestureEventArgs transArgs = GestureEventArgs.TransformArgs(arguments, _sandBox.PointToElement(new Point(0, 0)));
                    this._sandBox._controller.PanBegin(_sandBox._module, transArgs);
                    this._sandBox.Update();
                }
            }

            public virtual void Pan(GestureEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    GestureEventArgs transArgs = GestureEventArgs.TransformArgs(arguments, _sandBox.PointToElement(new Point(0, 0)));
                    this._sandBox._controller.Pan(_sandBox._module, transArgs);
                    this._sandBox.Update();
                }
            }

            public virtual void PanEnd(GestureEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    GestureEventArgs transArgs = GestureEventArgs.TransformArgs(arguments, _sandBox.PointToElement(new Point(0, 0)));
                    this._sandBox._controller.PanEnd(_sandBox._module, transArgs);
                    this._sandBox.Update();
                }
            }

            public virtual void PressAndTap(GestureEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    GestureEventArgs transArgs = GestureEventArgs.TransformArgs(arguments, _sandBox.PointToElement(new Point(0, 0)));
                    this._sandBox._controller.PressAndTap(_sandBox._module, transArgs);
                    this._sandBox.Update();
                }
            }

            /// <summary>
            /// The offset is computed again on each call, so when the sandbox moves between
            /// RotateBegin and RotateEnd, each step is relative to its position at that moment.
            /// </summary>
            public virtual void RotateBegin(GestureEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    GestureEventArgs transArgs = GestureEventArgs.TransformArgs(arguments, _sandBox.PointToElement(new Point(0, 0)));
                    this._sandBox._controller.RotateBegin(_sandBox._module, transArgs);
                    this._sandBox.Update();
                }
            }

            public virtual void Rotate(GestureEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    GestureEventArgs transArgs = GestureEventArgs.TransformArgs(arguments, _sandBox.PointToElement(new Point(0, 0)));
                    this._sandBox._controller.Rotate(_sandBox._module, transArgs);
                    this._sandBox.Update();
                }
            }

            public virtual void RotateEnd(GestureEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    GestureEventArgs transArgs = GestureEventArgs.TransformArgs(arguments, _sandBox.PointToElement(new Point(0, 0)));
                    this._sandBox._controller.RotateEnd(_sandBox._module, transArgs);
                    this._sandBox.Update();
                }
            }

            public virtual void TwoFingerTap(GestureEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    GestureEventArgs transArgs = GestureEventArgs.TransformArgs(arguments, _sandBox.PointToElement(new Point(0, 0)));
                    this._sandBox._controller.TwoFingerTap(_sandBox._module, transArgs);
                    this._sandBox.Update();
                }
            }

            public virtual void ZoomBegin(GestureEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    GestureEventArgs transArgs = GestureEventArgs.TransformArgs(arguments, _sandBox.PointToElement(new Point(0, 0)));
                    this._sandBox._controller.ZoomBegin(_sandBox._module, transArgs);
                    this._sandBox.Update();
                }
            }

            public virtual void Zoom(GestureEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    GestureEventArgs transArgs = GestureEventArgs.TransformArgs(arguments, _sandBox.PointToElement(new Point(0, 0)));
                    this._sandBox._controller.Zoom(_sandBox._module, transArgs);
                    this._sandBox.Update();
                }
            }

            public virtual void ZoomEnd(GestureEventArgs arguments, ElementMessageContext context)
            {
                if (this._sandBox != null && this._sandBox._controller != null && context.Destination == this._sandBox)
                {
                    GestureEventArgs transArgs = GestureEventArgs.TransformArgs(arguments, _sandBox.PointToElement(new Point(0, 0)));
                    this._sandBox._controller.ZoomEnd(_sandBox._module, transArgs);
                    this._sandBox.Update();
                }
            }
        }

        /// <summary>
        /// Forwards painting, hit-testing, geometry and visibility to the current view. With no
        /// view, Location and Size read as empty, Contains and Visible return false, and the
        /// setters are ignored.
        /// </summary>
        protected class Visual : IVisual
        {
            private Sandbox _sandBox;

            public Visual(Sandbox sandBox)
            {
                this._sandBox = sandBox;
            }

            void IVisual.Paint(PaintContext context, Rectangle clipRectangle)
            {
                // With no view nothing is painted, and the dirty state is kept.
                if (this._sandBox != null && this._sandBox._view != null)
                {
                    // The view receives a null module list and must paint everything inside the
                    // clip rectangle.
                    this._sandBox._view.Paint(null, context, clipRectangle);
                    // A paint ends whole-view mode, so part-level changes are collected again
                    // afterwards.
                    this._sandBox.NeedRefreshAll = false;
                    this._sandBox.DirtyList.Clear();
                }
            }

            bool IVisual.Contains(Point point)
            {
                // Hit-testing is delegated to the view; the base View tests the point against a
                // rectangle at (0,0) with its Size.
                return this._sandBox != null && this._sandBox._view != null && this._sandBox._view.Contains(point);
            }

            Point IVisual.Location
            {
                get
                {
                    if (this._sandBox != null && this._sandBox._view != null)
                        return this._sandBox._view.Location;

                    return Point.Empty;
                }
                set
                {
                    if (this._sandBox != null && this._sandBox._view != null)
                        this._sandBox._view.Location = value;
                }
            }

            Size IVisual.Size
            {
                get
                {
                    if (this._sandBox != null && this._sandBox._view != null)
                        return this._sandBox._view.Size;

                    return Size.Empty;
                }
                set
                {
                    if (this._sandBox != null && this._sandBox._view != null)
                        this._sandBox._view.Size = value;
                }
            }

            bool IVisual.Visible
            {
                get
                {
                    return this._sandBox != null && this._sandBox._view != null && this._sandBox._view.Visible;
                }
                set
                {
                    if (this._sandBox != null && this._sandBox._view != null)
                        this._sandBox._view.Visible = value;
                }
            }
        }

        /// <summary>
        /// The IContext the sandbox gives to its view. Capture reads and writes the container's
        /// mouse device, so it expects the sandbox to have a container.
        /// </summary>
        internal class SandboxContext : IContext
        {
            private Sandbox _sandBox;

            public SandboxContext(Sandbox sandBox)
            {
                this._sandBox = sandBox;
            }

            bool IContext.Capture
            {
                get
                {
                    return _sandBox.Container.Mouse.Capture;
                }
                set
                {
                    _sandBox.Container.Mouse.Capture = value;
                }
            }

            /// <summary>
            /// Empties the list and enters whole-view mode, so Refresh invalidates the full view;
            /// part changes are ignored until the next paint.
            /// </summary>
            void IContext.Refresh()
            {
                _sandBox.DirtyList.Clear();
                _sandBox.NeedRefreshAll = true;
                _sandBox.Refresh();
            }

            /// <summary>
            /// Converts screen to client coordinates of the host control, then client to element
            /// coordinates. Only the direct container is checked, and if it is not a live WinForms
            /// control with a handle, p is returned unchanged.
            /// </summary>
            Point IContext.ScreenToView(Point p)
            {
                Point result = p;
                System.Windows.Forms.Control handle = _sandBox.Container as System.Windows.Forms.Control;

                if (handle != null && !handle.IsDisposed && handle.IsHandleCreated)
                {
                    result = handle.PointToClient(p);
                    result = _sandBox.PointToElement(result);
                }
                return result;
            }

            /// <summary>
            /// The reverse of ScreenToView: element to container, then container to screen. Unlike
            /// ScreenToView, it returns Point.Empty when there is no live handle.
            /// </summary>
            Point IContext.ViewtoScreen(Point p)
            {
                Point result = Point.Empty;
                System.Windows.Forms.Control handle = _sandBox.Container as System.Windows.Forms.Control;

                if (handle != null && !handle.IsDisposed && handle.IsHandleCreated)
                {
                    result = _sandBox.PointToContainer(p);
                    return handle.PointToScreen(result);
                }
                return result;
            }

            internal Sandbox SandBox
            {
                get { return this._sandBox; }
            }
        }
    }
}
