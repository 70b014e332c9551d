using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Views;
using System.ComponentModel;

namespace GrapeCity.Win.Windows
{
    /// <summary>
    /// Defines the base class for controls, which act as parent controls for views.
    /// </summary>
    internal class ContainerControl : ViewContainer
    {
        /// <summary>
        /// Message styles stored on each dispatch stack item: internal means this container's own
        /// window procedure runs the message, dispatch means the control's original procedure does.
        /// </summary>
        private const int MessageStyleInternal = 0;
        private const int MessageStyleDispatch = 1;

        /// <summary>
        /// Win32 message identifiers this container intercepts; the values must match the Windows
        /// message numbers exactly, since they are compared with Message.Msg.
        /// </summary>
        private const int wmSize = 0x0005;
        private const int wmPaint = 0x000F;
        private const int wmEraseBkgnd = 0x0014;
        private const int wmSetCursor = 0x0020;
        private const int wmWindowPosChanged = 0x0047;
        private const int wmContextMenu = 0x007B;
        private const int wmNcPaint = 0x0085;
        private const int wmNcLButtonDown = 0x00A1;
        private const int wmNcLButtonUp = 0x00A2;
        private const int wmNcLButtonDblClk = 0x00A3;
        private const int wmNcRButtonDown = 0x00A4;
        private const int wmNcRButtonUp = 0x00A5;
        private const int wmNcRButtonDblClk = 0x00A6;
        private const int wmNcMButtonDown = 0x00A7;
        private const int wmNcMButtonUp = 0x00A8;
        private const int wmNcMButtonDblClk = 0x00A9;
        private const int wmMouseMove = 0x0200;
        private const int wmLButtonDown = 0x0201;
        private const int wmLButtonUp = 0x0202;
        private const int wmLButtonDoubleClick = 0x0203;
        private const int wmRButtonDown = 0x0204;
        private const int wmRButtonUp = 0x0205;
        private const int wmRButtonDoubleClick = 0x0206;
        private const int wmMButtonDown = 0x0207;
        private const int wmMButtonUp = 0x0208;
        private const int wmMButtonDoubleClick = 0x0209;
        private const int wmPrint = 0x0317;
        private const int wmThemeChanged = 0x031A;

        private LocalWindow _localWindow = null;
        private NativeWindow _nativeWindow = new NativeWindow();

        /// <summary>
        /// Constructor with no argument.
        /// Create an instance without associating a control and a view.
        /// </summary>
        public ContainerControl()
            : this(null, null)
        {
        }

        /// <summary>
        /// Constructor with a base view as an argument.
        /// Create an instance without associating a control and with the specified view as the top-level one of the view tree.
        /// </summary>
        /// <param name="view">A base view to be associated with this instance as the top-level one of the view tree.
        /// If null is specified, a new base view is created and associated with this instance.
        /// In either case, the resulting view is accessible through TopLevelView property.</param>
        public ContainerControl(BaseView view)
            : this(null, view)
        {
        }

        /// <summary>
        /// Constructor with a control and a base view as arguments.
        /// Create an instance with the specified control and the specified view as the top-level one of the view tree.
        /// </summary>
        /// <param name="control">The control to be associated with this instance.</param>
        /// <param name="view">A base view to be associated with this instance as the top-level one of the view tree.
        /// If null is specified, a new base view is created and associated with this instance.
        /// In either case, the resulting view is accessible through TopLevelView property.</param>
        public ContainerControl(Control control, BaseView view)
            : base(view)
        {
            // The local window must exist before Attach, because Subclass and UnSubclass release
            // its handle.
            _localWindow = new LocalWindow(this);
            Attach(control);
        }

        #region Container properties

        /// <summary>
        /// Gets the message style of the message currently being dispatched.
        /// </summary>
        protected internal int MessageStyle
        {
            get
            {
                // With an empty dispatch stack there is no message in flight, so internal handling
                // is assumed; otherwise the style of the innermost message being dispatched wins.
                return (DispatchMessageStack.Count == 0) ? MessageStyleInternal : ((ContextMessageItem)DispatchMessageStack.Peek()).MessageStyle;
            }
        }

        /// <summary>
        /// Gets the reference to the associated system control.
        /// </summary>
        public Control Control
        {
            get
            {
                return _control;
            }
        }

        private Control _control = null;

        /// <summary>
        /// Gets the associated form by looking for the parent form recursively.
        /// </summary>
        public Form Form
        {
            get
            {
                if (Control != null)
                    return Control.FindForm();
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets whether this instance is in design mode or not.
        /// The design mode of the first sited control, starting from the associated control
        /// and walking up its parents, is returned; false if there is none.
        /// </summary>
        public bool DesignMode
        {
            get
            {
                Control control = Control;
                // Walks up the parent chain because a child control often has no site of its own,
                // while a designer-hosted ancestor does.
                while (control != null)
                {
                    if (control.Site == null)
                        control = control.Parent;
                    else
                        return control.Site.DesignMode;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets or sets whether the enabled state is applied in design time.
        /// Default is true.
        /// </summary>
        public bool ApplyEnableInDesignTime
        {
            get
            {
                return _applyEnableInDesignTime;
            }
            set
            {
                // Refreshes only on a real change, so setting the same value does not cause a
                // repaint.
                if (_applyEnableInDesignTime != value)
                {
                    _applyEnableInDesignTime = value;

                    //  Redraw the associated control
                    if (Control != null)
                        Control.Refresh();
                }
            }
        }

        private bool _applyEnableInDesignTime = true;

        /// <summary>
        /// Gets or sets the cursor that is displayed when the mouse pointer is over this instance.
        /// </summary>
        public Cursor Cursor
        {
            get
            {
                return (TopLevelView != null) ? TopLevelView.Cursor : null;
            }
            set
            {
                if (TopLevelView != null)
                {
                    // Compares against InternalCursor rather than Cursor, so that an inherited or
                    // default cursor is not mistaken for an explicit one.
                    if (TopLevelView.InternalCursor != value)
                    {
                        // Null restores the default cursor instead of storing null as an explicit
                        // cursor.
                        if (value == null)
                            TopLevelView.ResetCursor();
                        else
                            ModifyCursor(TopLevelView, value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the default background color of this instance.
        /// </summary>
        public override Color DefaultBackColor
        {
            get
            {
                return (Control == null) ? SystemColors.Control : Control.BackColor;
            }
        }

        /// <summary>
        /// Gets the default foreground color of this instance.
        /// </summary>
        public override Color DefaultForeColor
        {
            get
            {
                return (Control == null) ? SystemColors.ControlText : Control.ForeColor;
            }
        }

        /// <summary>
        /// Gets the default font of this instance.
        /// </summary>
        public override Font DefaultFont
        {
            get
            {
                return (Control == null) ? System.Windows.Forms.Control.DefaultFont : Control.Font;
            }
        }

        #endregion

        #region Container attributes

        /// <summary>
        /// Gets the location of the associated control.
        /// </summary>
        public override Point Location
        {
            get
            {
                return (Control == null) ? Point.Empty : Control.Location;
            }
            set
            {
                if (Control != null && Control.Location != value)
                    Control.Location = value;
            }
        }

        /// <summary>
        /// Gets the size of the associated control.
        /// </summary>
        public override Size Size
        {
            get
            {
                return (Control == null) ? Size.Empty : Control.Size;
            }
            set
            {
                if (Control != null && Control.Size != value)
                    Control.Size = value;
            }
        }

        /// <summary>
        /// Gets the client rectangle of the associated control.
        /// </summary>
        public override Rectangle ClientRectangle
        {
            get
            {
                return (Control == null) ? Rectangle.Empty : Control.ClientRectangle;
            }
        }

        /// <summary>
        /// Gets whether the native handle has been created or not.
        /// </summary>
        public override bool IsHandleCreated
        {
            get
            {
                return Control != null && Control.IsHandleCreated;
            }
        }

        /// <summary>
        /// Gets whether the associated control is visible or not.
        /// </summary>
        public override bool Visible
        {
            get
            {
                return Control != null && Control.Visible;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the component can respond to user interaction.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return Control != null && Control.Enabled;
            }
            set
            {
                // Compares against the control's state; with no control Enabled reads false, so
                // setting true still reaches the top-level view, while setting false changes
                // nothing.
                if (Enabled != value)
                {
                    if (Control != null)
                        Control.Enabled = value;

                    if (TopLevelView != null)
                        TopLevelView.Enabled = value;
                }
            }
        }

        /// <summary>
        /// Gets whether the associated control has the input focus in the associated form or not.
        /// </summary>
        public virtual bool ControlFocused
        {
            get
            {
                // Unlike the other members, this dereferences Control with no null check, so it
                // requires an attached control.
                Form form = Control.FindForm();
                if (form == null)
                    return false;
                return form.ActiveControl == Control;
            }
        }

        /// <summary>
        /// Gets whether the associated control has the input focus or not.
        /// </summary>
        public override bool Focused
        {
            get
            {
                return Control != null && Control.Focused;
            }
        }

        /// <summary>
        /// Gets whether the associated control or its child controls have the input focus.
        /// </summary>
        public override bool ContainsFocus
        {
            get
            {
                return Control != null && Control.ContainsFocus;
            }
        }

        /// <summary>
        /// Gets or sets whether the associated control has captured the mouse.
        /// </summary>
        public override bool Capture
        {
            get
            {
                return (Control != null) ? Control.Capture : false;
            }
            set
            {
                if (Control != null && Control.Capture != value)
                    Control.Capture = value;
            }
        }

        /// <summary>
        /// Gets the IME mode, if the IME mode is supported.
        /// </summary>
        public override ImeMode ImeMode
        {
            get
            {
                return (Control == null) ? ImeMode.NoControl : Control.ImeMode;
            }
        }

        #endregion

        #region Attach/Detach/Subclass-related functions

        /// <summary>
        /// Attaches to a control to share the layout and other capabilities.
        /// </summary>
        /// <param name="control">The control to be attached to.</param>
        /// <returns>
        /// True if the attachment is done successfully.  Failures due to invalid arguments.
        /// </returns>
        public virtual bool Attach(Control control)
        {
            if (control == null)
                return false;

            // Detaching first releases any earlier subclassing, so one container never hooks two
            // controls at once.
            Detach();
            _control = control;
            // When the handle does not exist yet, subclassing cannot happen here and is expected
            // to happen once the handle is created.
            if (Control.IsHandleCreated)
                Subclass(Control.Handle);
            // Makes the view tree match the control's client area right away instead of waiting
            // for the next size message.
            TopLevelView.Size = ClientRectangle.Size;

            return true;
        }

        /// <summary>
        /// Detaches the existing control.
        /// </summary>
        public virtual void Detach()
        {
            UnSubclass();
            if (Control != null)
                _control = null;
        }

        /// <summary>
        /// Releases the view's handle.
        /// </summary>
        public override void UnSubclass()
        {
            // A zero handle means nothing is subclassed, so a repeated Detach does nothing.
            if (Handle == IntPtr.Zero)
                return;

            // The handle is copied before ReleaseHandle clears it, because it is needed again
            // below.
            IntPtr handle = Handle;
            _localWindow.ReleaseHandle();
            _nativeWindow.ReleaseHandle();

            ReleaseHandle();

            // After releasing, the same handle is assigned to _nativeWindow, so it stays tracked
            // once the container itself no longer owns it.
            _nativeWindow.AssignHandle(handle);
            OnDetachHandle();
        }

        /// <summary>
        /// Called when the associated handle is attached.
        /// </summary>
        protected override void OnAttachHandle()
        {
            // Only a non-default font is pushed to the view tree; views already follow the default
            // font.
            if (Control.Font != System.Windows.Forms.Control.DefaultFont)
            {
                TopLevelView.InternalNotifyFontChanged(EventArgs.Empty);
            }
            base.OnAttachHandle();
        }

        #endregion

        #region Biz codes

        /// <summary>
        /// Shows the associated control.
        /// </summary>
        public override void Show()
        {
            if (this.Control != null)
                this.Control.Show();
        }

        /// <summary>
        /// Hides the associated control.
        /// </summary>
        public override void Hide()
        {
            if (this.Control != null)
                this.Control.Hide();
        }

        /// <summary>
        /// Processes the short-cut key.
        /// </summary>
        /// <param name="msg">The message associated with the short-cut key.</param>
        /// <param name="keyData">The input key.</param>
        /// <returns>
        /// True if the message is processed.
        /// </returns>
        protected virtual bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Shortcut keys go only to the focused view; with no focused view nothing is consumed.
            if (FocusedView != null && FocusedView.InternalProcessCmdKey(ref msg, keyData))
                    return true;

            return false;
        }

        /// <summary>
        /// Processes all messages dispatched to the top level window.
        /// Sub-class may override this member to process a message before the message is dispatched generally.
        /// </summary>
        /// <param name="m">The message, passed by reference, that was dispatched to the top level window.</param>
        /// <returns>
        ///     true    : Consumes the given message.
        ///     false   : Discards the message and processes it with other common procedures.
        /// </returns>
        public virtual bool PreProcessMessage(ref Message m)
        {
            switch (m.Msg)
            {
                /////////////////////////////////////////////
                //  Paint, cursor, context menu and theme messages
                /////////////////////////////////////////////
                case wmPaint:
                case wmSetCursor:
                case wmContextMenu:
                case wmThemeChanged:
                    // These messages are always reported as consumed, so the local window never
                    // passes them on a second time.
                    if (!base.PreProcessMessage(ref m))
                    {
                        // Replaces the top stack item with an internal-style copy, so
                        // DefWindowProc calls made while handling go to the container's default
                        // processing and not back to the control.
                        if (MessageStyle != MessageStyleInternal)
                        {
                            ContextMessageItem item = (ContextMessageItem)DispatchMessageStack.Pop();
                            DispatchMessageStack.Push(CreateMessageItem(item.Message, item.HandledView, MessageStyleInternal));
                        }

                        WindowProc(ref m);
                        PostProcessMessage(ref m);
                    }

                    return true;

                /////////////////////////////////////////////
                //  Mouse button up messages
                /////////////////////////////////////////////
                case wmLButtonUp: case wmRButtonUp: case wmMButtonUp:
                    if (!base.PreProcessMessage(ref m))
                    {
                        // In design mode mouse input is left to the designer instead of the views.
                        if (DesignMode)
                            return false;

                        // The client position is packed into LParam, with x in the low word and y
                        // in the high word.
                        Point mousePoint = new Point(Win32Methods.LoWord(m.LParam), Win32Methods.HiWord(m.LParam));

                        // Views handle a button-up themselves only inside the region the top-level
                        // view reports as non-client; elsewhere false lets the control process it
                        // normally.
                        if (TopLevelView != null && TopLevelView.InternalIsInNonClient(mousePoint))
                        {
                            //  At this point, the current view is able to process the given message.
                            //  Before handling the message, a captured view or an actual hit view can be found.
                            if (MessageStyle != MessageStyleInternal)
                            {
                                ContextMessageItem item = (ContextMessageItem)DispatchMessageStack.Pop();
                                DispatchMessageStack.Push(CreateMessageItem(item.Message, item.HandledView, MessageStyleInternal));
                            }

                            //  Finally, call each view's message handler of mouse
                            WindowProc(ref m);
                            PostProcessMessage(ref m);

                            return true;
                        }

                        return false;
                    }

                    return true;

                case wmMouseMove:
                    if (!base.PreProcessMessage(ref m))
                    {
                        if (DesignMode)
                        {
                            return false;
                        }

                        //  To check whether the mouse move message should be handled or not,
                        //  the mouse position to be applyed for NonClient checking is determined as follows.
                        //  If there's a captured view, the center of the captured view is used.
                        //  If there's no captured view, the mouse position is used.
                        bool inNonClient = false;
                        if (TopLevelView != null)
                        {
                            // While a view has capture, the pointer may be anywhere on screen, so
                            // the captured view's centre decides the routing. Example: a 40x20
                            // view tests the point (20,10) in view coordinates, mapped to the
                            // control.
                            if (CapturedView != null)
                            {
                                //  Use the center of the captured view
                                inNonClient = TopLevelView.InternalIsInNonClient(
                                    CapturedView.PointViewToControl(new Point(CapturedView.Width / 2, CapturedView.Height / 2)));
                            }
                            else
                            {
                                //  Use the mouse position
                                Point mousePoint = new Point(Win32Methods.LoWord(m.LParam), Win32Methods.HiWord(m.LParam));
                                inNonClient = TopLevelView.InternalIsInNonClient(mousePoint);
                            }
                        }

                        if (inNonClient)
                        {
                            //  At this point, the current view is able to process the given message.
                            //  Before handling the message, a captured view or an actual hit view can be found.
                            if (MessageStyle != MessageStyleInternal)
                            {
                                ContextMessageItem item = (ContextMessageItem)DispatchMessageStack.Pop();
                                DispatchMessageStack.Push(CreateMessageItem(item.Message, item.HandledView, MessageStyleInternal));
                            }

                            //  Finally, call each view's message handler of mouse
                            WindowProc(ref m);
                            PostProcessMessage(ref m);

                            return true;
                        }

                        return false;
                    }

                    return true;
            }

            // All other messages use the base pre-processing unchanged.
            return base.PreProcessMessage(ref m);
        }

        /// <summary>
        /// Executes ending process of window procedure of the view container.
        /// Sub-class may override this member to process a message after the message is dispatched generally.
        /// </summary>
        /// <param name="m">The message, passed by reference, that was dispatched to the top level window.  This instance can be modified.</param>
        public virtual void PostProcessMessage(ref Message m)
        {
            if (TopLevelView == null)
                return;

            switch (m.Msg)
            {
                case wmWindowPosChanged:
                    // Keeps the view tree the same size as the control's client area after every
                    // move or resize.
                    TopLevelView.Size = ClientRectangle.Size;
                    break;

                /////////////////////////////////////////////
                //  - Capture-related operation by mouse buttons
                /////////////////////////////////////////////
                //  - Identifying the captured view by mouse-down
                case wmLButtonDown:
                case wmLButtonDoubleClick:
                case wmRButtonDown:
                case wmRButtonDoubleClick:
                case wmMButtonDown:
                case wmMButtonDoubleClick:
                    // Capture goes to the first view that handled the button press, and only if
                    // the control itself holds capture; a second press does not replace an
                    // existing captured view.
                    if (Capture && CapturedView == null)
                        CapturedView = MessageHandledView;
                    break;

                //  - Release the captured view joined by mouse-down
                case wmLButtonUp:
                case wmMButtonUp:
                case wmRButtonUp:
                    // Capture is released on the view that handled the button-up, and only while
                    // some view holds capture.
                    if (CapturedView != null && MessageHandledView != null)
                        MessageHandledView.Capture = false;
                    break;


                /////////////////////////////////////////////
                //  - Capture-related operation by handling non-client messages
                /////////////////////////////////////////////
                //  - Add handled view to the captured view through handling non-client message
                case wmNcLButtonDown:
                case wmNcRButtonDown:
                case wmNcMButtonDown:
                case wmNcLButtonDblClk:
                case wmNcRButtonDblClk:
                case wmNcMButtonDblClk:
                    // Non-client presses start control capture explicitly, so the handling view
                    // keeps receiving the mouse until the matching button-up.
                    Capture = true;
                    if (Capture && CapturedView == null)
                        CapturedView = MessageHandledView;
                    break;

                //  - Release the captured view joined by non-client message
                case wmNcLButtonUp:
                case wmNcMButtonUp:
                case wmNcRButtonUp:
                    Capture = false;
                    if (CapturedView != null && MessageHandledView != null)
                        MessageHandledView.Capture = false;
                    break;
            }

            base.PostProcessMessage(ref m);
        }

        /// <summary>
        /// Calls the window procedure associated with this view container.
        /// </summary>
        /// <param name="m">The message to process.</param>
        protected override void DefWindowProc(ref Message m)
        {
            // The same call goes to different places depending on the style of the message
            // currently in flight.
            if (MessageStyle == MessageStyleInternal)
                base.DefWindowProc(ref m);

            else if (MessageStyle == MessageStyleDispatch)
                ControlWindowProc(ref m);
        }

        /// <summary>
        /// Calls the window procedure of the control to let the control handle its message.
        /// Sub-class may override this member to modify the original behavior.
        /// </summary>
        /// <param name="m">The message to process. This instance can be modified.</param>
        protected virtual void ControlWindowProc(ref Message m)
        {
            if (_localWindow != null)
                _localWindow.InternalCallControlWindowProc(ref m);
        }

        /// <summary>
        /// Presents a handler that processes messages in design time.
        /// </summary>
        /// <param name="m">The message to process.</param>
        /// <returns>
        /// Return true if the given message is ok to handle continuously.
        /// </returns>
        protected virtual bool MessageFilterInDesignTime(ref Message m)
        {
            // In design time, false means these layout, paint and theme messages still go through
            // the full view handling; everything else gets only default processing.
            switch (m.Msg)
            {
                case wmSize:
                case wmPaint:
                case wmWindowPosChanged:
                case wmPrint:
                case wmThemeChanged:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Gives a chance to determine whether the given message should continue to be handled or not.
        /// Sub-class may override this member to modify the default pre-preocess mechanism.
        /// </summary>
        /// <param name="m">The message that was given to the default pre-process mechanism.</param>
        /// <returns>
        ///     false:  When overridden, the message will continue to be handled by this class pre-process mechanism.
        /// </returns>
        protected virtual bool MessageFilter(ref Message m)
        {
            switch (m.Msg)
            {
                // Returning true swallows these messages entirely, so the control never erases its
                // background or paints its frame itself, which avoids flicker under the view
                // painting.
                case wmEraseBkgnd:
                case wmNcPaint:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Resets the cursor.
        /// </summary>
        public void ResetCursor()
        {
            if (TopLevelView != null)
                TopLevelView.ResetCursor();
        }

        /// <summary>
        /// Implementation of MoveFocus.
        /// </summary>
        /// <param name="forward">Specifies the move direction.</param>
        /// <returns>Returns a value indicating whether the focus was moved.</returns>
        public override bool MoveFocus(bool forward)
        {
            if (Control != null && Control.Focused)
            {
                //  Walk up through the container controls that include the control.
                Control c = Control;
                // Walks outward through nested container controls until one of them can move the
                // selection.
                for (System.Windows.Forms.ContainerControl cc = null;
                     c.Parent != null && (cc = c.Parent.GetContainerControl() as System.Windows.Forms.ContainerControl) != null;
                     c = cc)
                {
                    //  If the container control is a Form, the selection may wrap around.
                    if (cc is Form)
                    {
                        // The first attempt does not wrap, so focus can leave a nested form to its
                        // parent.
                        if (cc.SelectNextControl(cc.ActiveControl, forward, true, true, true))
                        {
                            return true;
                        }

                        //  If the current Form is an MDI child or has no parent Form, select from the beginning.
                        if ((((Form)cc).IsMdiChild || cc.ParentForm == null) &&
                            cc.SelectNextControl(null, forward, true, true, false))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (cc.SelectNextControl(cc.ActiveControl, forward, true, true, false))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Implementation of Focus.
        /// </summary>
        /// <returns>Returns a value indicating whether the Focus was moved.</returns>
        public override bool Focus()
        {
            if (Control == null || Control.CanFocus == false)
                return false;

            return Control.Focus();
        }

        /// <summary>
        /// Implementation of Invalidate.
        /// </summary>
        /// <param name="rectangle">Rectangle to be redrawn.</param>
        /// <param name="invalidateChildren">Specifies whether child controls are invalidated too.</param>
        public override void Invalidate(Rectangle rectangle, bool invalidateChildren)
        {
            if (Control != null)
                Control.Invalidate(rectangle, invalidateChildren);
        }

        /// <summary>
        /// Implementation of Invalidate.
        /// </summary>
        /// <param name="region">Region to be redrawn.</param>
        /// <param name="invalidateChildren">Specifies whether child controls are invalidated too.</param>
        public override void Invalidate(Region region, bool invalidateChildren)
        {
            if (Control != null)
                Control.Invalidate(region, invalidateChildren);
        }

        /// <summary>
        /// Implementation of PointToScreen.
        /// </summary>
        /// <param name="point">Point to be converted.</param>
        /// <returns>Returns converted point.</returns>
        public override Point PointToScreen(Point point)
        {
            // Unlike the other conversions, this returns an empty point instead of throwing when
            // no control is attached.
            if (Control == null)
                return Point.Empty;

            return Control.PointToScreen(point);
        }

        /// <summary>
        /// Implementation of PointToClient.
        /// </summary>
        /// <param name="point">Point to be converted.</param>
        /// <returns>Returns converted point.</returns>
        public override Point PointToClient(Point point)
        {
            if (Control == null)
                throw new InvalidOperationException();

            return Control.PointToClient(point);
        }

        /// <summary>
        /// Implementation of RectangleToScreen.
        /// </summary>
        /// <param name="rectangle">Rectangle to be converted.</param>
        /// <returns>Returns converted rectangle.</returns>
        public override Rectangle RectangleToScreen(Rectangle rectangle)
        {
            if (Control == null)
                throw new InvalidOperationException();
            return Control.RectangleToScreen(rectangle);
        }

        /// <summary>
        /// Implementation of RectangleToClient.
        /// </summary>
        /// <param name="rectangle">Rectangle to be converted.</param>
        /// <returns>Returns converted rectangle.</returns>
        public override Rectangle RectangleToClient(Rectangle rectangle)
        {
            if (Control == null)
                throw new InvalidOperationException();
            return Control.RectangleToClient(rectangle);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Processes the messages of the view container.
        /// </summary>
        /// <param name="m">The message to process.</param>
        [Browsable(false)]
        protected override void WndProc(ref Message m)
        {
            // In design mode, messages the filter lets through bypass the view tree completely.
            if (DesignMode && MessageFilterInDesignTime(ref m))
            {
                //  In design time, only do default processes except for only a few messages.
                //  Not to handle user input.
                base.DefWindowProc(ref m);
            }
            else if (MessageStyle == MessageStyleInternal)
                WindowProc(ref m);

            else if (MessageStyle == MessageStyleDispatch)
                base.DefWindowProc(ref m);
        }

        /// <summary>
        /// Pushes the show-window message on the dispatch message stack.
        /// </summary>
        /// <param name="m">The message to process.</param>
        /// <returns>
        /// Always false.
        /// </returns>
        protected override bool WmShowWindow(ref Message m)
        {
            // The pushed item has internal style by default; returning false lets normal
            // processing go on.
            DispatchMessageStack.Push(CreateMessageItem(m, null));

            return false;
        }

        #endregion

        #region Local internal function & class

        /// <summary>
        /// Call the control window procedure with the message to process.
        /// This method must be called only when view container is processing DispatchMessage mode (proceed a WmMessage to subclassed control).
        /// </summary>
        /// <param name="m">Message instance.</param>
        [Browsable(false)]
        internal void InternalCallControlWindowProc(ref Message m)
        {
            ControlWindowProc(ref m);
        }

        /// <summary>
        /// Call ProcessCmdKey() method.
        /// </summary>
        /// <param name="msg">Windows message.</param>
        /// <param name="keyData">Key data.</param>
        /// <returns>Returns the value indicating whether a key was processed.</returns>
        [Browsable(false)]
        public bool InternalProcessCmdKey(ref Message msg, Keys keyData)
        {
            return ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Creates a message item to add in MessageStack or to replace the last item.
        /// </summary>
        /// <param name="message">The message to add.</param>
        /// <param name="handledView">The view that has handled the message in this instance.</param>
        /// <returns>
        /// A new message item to add in MessageStack or to replace the last item.
        /// </returns>
        protected internal override MessageItem CreateMessageItem(Message message, BaseView handledView)
        {
            // The base overload always produces internal-style items.
            return new ContextMessageItem(message, handledView, MessageStyleInternal);
        }

        /// <summary>
        /// Creates a message item to add in MessageStack or to replace the last item.
        /// </summary>
        /// <param name="message">The message to add.</param>
        /// <param name="handledView">The view that has handled the message in this instance.</param>
        /// <param name="messageStyle">Message style (internal or dispatch).</param>
        /// <returns>
        /// A new message item to add in MessageStack or to replace the last item.
        /// </returns>
        protected internal virtual MessageItem CreateMessageItem(Message message, BaseView handledView, int messageStyle)
        {
            return new ContextMessageItem(message, handledView, messageStyle);
        }


        /// <summary>
        /// Handle the unhandled exception.
        /// </summary>
        /// <param name="e">Exception object.</param>
        protected override void OnThreadException(Exception e)
        {
            Application.OnThreadException(e);
        }

        /// <summary>
        /// A native window that routes the messages of the associated control through the view container.
        /// </summary>
        private class LocalWindow : NativeWindow
        {
            private ContainerControl _container = null;

            /// <summary>
            /// Constructor with a view container as an argument.
            /// </summary>
            /// <param name="container">View container to be associated with this instance.</param>
            public LocalWindow(ContainerControl container)
                : base()
            {
                _container = container;
            }

            protected override void WndProc(ref Message m)
            {
                // Messages swallowed by the filter never reach either the control or the views.
                if (_container.MessageFilter(ref m))
                    return;

                if (_container.DesignMode && _container.MessageFilterInDesignTime(ref m))
                {
                    //  In design time, only do default processes except for only a few messages.
                    //  Not to handle user input.
                    base.WndProc(ref m);
                }
                else
                {
                    // True means the container consumed the message, and the control's original
                    // procedure must not run as well.
                    if (_container.PreProcessMessage(ref m))
                        return;

                    // Internal style gives the control's original procedure the message first;
                    // dispatch style sends it through the views.
                    if (_container.MessageStyle == MessageStyleInternal)
                        base.WndProc(ref m);

                    else if (_container.MessageStyle == MessageStyleDispatch)
                        _container.WindowProc(ref m);

                    // Post-processing runs after either path so that capture and size stay in
                    // sync.
                    _container.PostProcessMessage(ref m);
                }
            }

            /// <summary>
            /// A method to call the window procedure of the original control to let it handle the message.
            /// </summary>
            /// <param name="m">Message instance.</param>
            [Browsable(false)]
            internal virtual void InternalCallControlWindowProc(ref Message m)
            {
                // Runs the subclassed control's original window procedure, skipping the overridden
                // WndProc and so avoiding re-entry into the container.
                base.WndProc(ref m);
            }

            /// <summary>
            /// Handle the unhandled exception.
            /// </summary>
            /// <param name="e">Exception object.</param>
            protected override void OnThreadException(Exception e)
            {
                Application.OnThreadException(e);
            }
        }

        /// <summary>
        /// Provides storage space for a message item together with its message style.
        /// </summary>
        public class ContextMessageItem : MessageItem
        {
            private int _messageStyle;

            /// <summary>
            /// Gets the message style of this item.
            /// </summary>
            public int MessageStyle
            {
                get { return this._messageStyle; }
            }

            /// <summary>
            /// Constructor with arguments.
            /// </summary>
            /// <param name="message">The message to add.</param>
            /// <param name="handledView">The view associated with the message.</param>
            /// <param name="messageStyle">The style of the given message.</param>
            public ContextMessageItem(Message message, BaseView handledView, int messageStyle)
                : base(message, handledView)
            {
                this._messageStyle = messageStyle;
            }
        }

        #endregion
    }
}
