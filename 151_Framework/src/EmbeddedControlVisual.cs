/*
 * Hosts a Windows Forms control inside an element tree and keeps the two in step. The element's
 * Location, Size and Visible values, and ancestor moves reported by an AncestorWatcher, are
 * forwarded to a lazily created ControlWrapper. The control itself is moved into the nearest
 * ancestor container that is a Control whenever the element's parent or container changes. The
 * wrapper passes native messages back through the Pre/Post process methods, where mouse button,
 * wheel and keyboard messages of the control become element input messages sent through the
 * container's message pipe. A true result tells the caller the message was consumed, and
 * subclasses can hook each stage through virtual methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using GrapeCity.Framework.Views;
using GrapeCity.Framework.Drawing;

/// <summary>
/// Acts both as a view element in the tree and as an IVisual whose painting and hit testing are
/// delegated to the wrapped control.
/// </summary>
internal class EmbeddedControlVisual : ViewElement, IVisual
{
    /// <summary>
    /// Win32 message identifiers for non-client mouse, keyboard, IME and client mouse messages;
    /// PM_REMOVE makes PeekMessage take the message out of the queue.
    /// </summary>
    private const int WM_NCMOUSEMOVE = 0x00A0;
    private const int WM_NCLBUTTONDOWN = 0x00A1;
    private const int WM_NCLBUTTONUP = 0x00A2;
    private const int WM_NCLBUTTONDBLCLK = 0x00A3;
    private const int WM_NCRBUTTONDOWN = 0x00A4;
    private const int WM_NCRBUTTONUP = 0x00A5;
    private const int WM_NCRBUTTONDBLCLK = 0x00A6;
    private const int WM_NCMBUTTONDOWN = 0x00A7;
    private const int WM_NCMBUTTONUP = 0x00A8;
    private const int WM_NCMBUTTONDBLCLK = 0x00A9;
    private const int WM_KEYDOWN = 0x0100;
    private const int WM_KEYUP = 0x0101;
    private const int WM_CHAR = 0x0102;
    private const int WM_SYSKEYDOWN = 0x0104;
    private const int WM_SYSKEYUP = 0x0105;
    private const int WM_SYSCHAR = 0x0106;
    private const int WM_IME_STARTCOMPOSITION = 0x010D;
    private const int WM_IME_ENDCOMPOSITION = 0x010E;
    private const int WM_MOUSEMOVE = 0x0200;
    private const int WM_LBUTTONDOWN = 0x0201;
    private const int WM_LBUTTONUP = 0x0202;
    private const int WM_LBUTTONDBLCLK = 0x0203;
    private const int WM_RBUTTONDOWN = 0x0204;
    private const int WM_RBUTTONUP = 0x0205;
    private const int WM_RBUTTONDBLCLK = 0x0206;
    private const int WM_MBUTTONDOWN = 0x0207;
    private const int WM_MBUTTONUP = 0x0208;
    private const int WM_MBUTTONDBLCLK = 0x0209;
    private const int WM_MOUSEWHEEL = 0x020A;
    private const int WM_IME_CHAR = 0x0286;
    private const int PM_REMOVE = 1;

    ControlWrapper wrapper;
    /// <summary>
    /// Only the two-argument constructor sets this; it is exposed read-only through
    /// AllowSubclassChildWindow.
    /// </summary>
    bool allowSubclassChildWindow = false;
    Control embededControl = null;
    /// <summary>
    /// Starts at Point.Empty: the constructor copies the control's size and visibility but not its
    /// location.
    /// </summary>
    Point location = Point.Empty;
    Size size = Size.Empty;
    bool visible = true;
    AncestorWatcher ancestorWatcher;
    /// <summary>
    /// Child element whose ancestors are watched, so moves anywhere above this element raise a
    /// location change.
    /// </summary>
    VisualElement elementContainer = new VisualElement();

    /// <summary>
    /// Count of upcoming WM_CHAR/WM_SYSCHAR messages to let pass without a KeyPress dispatch; -1 is
    /// a locked state that the property setter will not leave, and only WM_IME_STARTCOMPOSITION
    /// resets it by writing the field directly to 0.
    /// </summary>
    int extraKeyPressMessageState;

    /// <summary>
    /// The control's current Size and Visible become the element's initial values, and ancestor
    /// changes are routed to the wrapper's location handler.
    /// </summary>
    public EmbeddedControlVisual(Control a)
    {
        embededControl = a;
        size = a.Size;
        visible = a.Visible;

        Children.Add(elementContainer);
        ancestorWatcher = new AncestorWatcher(elementContainer, null);
        ancestorWatcher.Changed += OnLocationChanged;
    }

    public EmbeddedControlVisual(Control a, bool b)
        : this(a)
    {
        allowSubclassChildWindow = b;
    }

    /// <summary>
    /// Override to supply a different wrapper; it is called once, on first use of
    /// EmbeddedControlWrapper, not from the constructor.
    /// </summary>
    protected virtual ControlWrapper CreateControlWrapper()
    {
        return new ControlWrapper(this);
    }

    protected ControlWrapper EmbeddedControlWrapper
    {
        get
        {
            if (wrapper == null)
                wrapper = CreateControlWrapper();

            return wrapper;
        }
    }

    /// <summary>
    /// Walks the Container chain upward and returns the first container that is itself a Control;
    /// stops with null at the end of the chain or at RootElementContainer.Default, so a root
    /// container is never used as host.
    /// </summary>
    internal Control EnvironmentContainerControl
    {
        get
        {
            IElementContainer c = Container;
            Control control = null;

            for (; c != null && !object.Equals(c, RootElementContainer.Default); c = c.Container)
            {
                if (c is Control)
                {
                    control = c as Control;
                    break;
                }
            }

            return control;
        }
    }

    /// <summary>
    /// Null detaches the control from its current parent; a different non-null host gets a location
    /// notification first and then receives the control in its Controls collection. Passing the
    /// current parent does nothing.
    /// </summary>
    internal void SetEnvironmentContainerControl(Control a)
    {
        Control e = this.EmbededControl;

        if (a == null)
        {
            if (e.Parent != null)
                e.Parent = null;
        }
        else if (e.Parent != a)
        {
            this.OnLocationChanged(EventArgs.Empty);

            a.Controls.Add(e);
        }
    }

    /// <summary>
    /// Sums Location with the Location of every IVisual ancestor up to, but not including, the
    /// first IElementContainer. For example Location (5,5) under visuals at (10,20) and (3,4) gives
    /// (18,29). If an ancestor resolves to this element through Query, the sum restarts from
    /// this.Location before that ancestor's own offset is added.
    /// </summary>
    internal Point GetVisualOffset()
    {
        Point p = Location;

        for (IElement el = Parent; el != null && !(el is IElementContainer); el = el.Parent)
        {
            if (el.Query<IVisual>() == this)
            {
                p = this.Location;
            }

            if (el is IVisual)
                p.Offset((el as IVisual).Location.X, (el as IVisual).Location.Y);
        }

        return p;
    }

    /// <summary>
    /// Only input messages are sent; they go through the container's message pump, and when the
    /// pump computed no route the container's dispatcher delivers them synchronously. The result is
    /// the Handled flag set by whoever received the message; other messages return false.
    /// </summary>
    bool DispatchInput(ElementMessage a, object b)
    {
        if (InputDeviceBase.IsInputMessage(a))
        {
            MessageEventArgs args = new MessageEventArgs(a, b);
            args.Context.Source = this;
            args.Context.Source = Container;
            Container.MessagePipe.Pump.Send(args);

            if (args.Route == null || args.Route.Length == 0)
                this.Container.Dispatcher.SynchronouslyDispatch(a, b);

            return args.Context.Handled;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Releases the wrapper and the ancestor watcher and removes the control from its parent, but
    /// does not dispose the control itself.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (wrapper != null)
                wrapper.Dispose();

            if (ancestorWatcher != null)
                ancestorWatcher.Dispose();

            if ((embededControl != null) && (embededControl.Parent != null))
            {
                Control parent = embededControl.Parent;
                parent.Controls.Remove(embededControl);
                embededControl.Parent = null;
            }

            embededControl = null;
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Places the control at the summed offset computed by GetVisualOffset, in the coordinates of
    /// the hosting container.
    /// </summary>
    public void UpdateControlLocation()
    {
        EmbededControl.Location = GetVisualOffset();
    }

    public Control EmbededControl
    {
        get { return embededControl; }
    }

    /// <summary>
    /// The setter ignores every assignment once the value is -1.
    /// </summary>
    private int ExtraKeyPressMessageState
    {
        get { return extraKeyPressMessageState; }

        set
        {
            if (extraKeyPressMessageState != -1)
                extraKeyPressMessageState = value;
        }
    }

    public bool AllowSubclassChildWindow
    {
        get { return allowSubclassChildWindow; }
    }

    /// <summary>
    /// Nothing is drawn while Visible is false; otherwise the wrapper paints with the given clip
    /// rectangle.
    /// </summary>
    void IVisual.Paint(GraphicsContext dc, Rectangle a)
    {
        if (Visible)
        {
            OnPaint(new ClipPaintEventArgs(dc, a));
        }
    }

    /// <summary>
    /// Tests in local coordinates with the origin at (0,0); with Size (100,20), (99,19) is inside
    /// and (100,0) is outside, since Rectangle.Contains excludes the right and bottom edges.
    /// </summary>
    public bool Contains(Point a)
    {
        return new Rectangle(Point.Empty, Size).Contains(a);
    }

    /// <summary>
    /// Location, Size and Visible raise their change notifications only when the new value differs,
    /// so setting the same value does not reach the wrapper.
    /// </summary>
    public Point Location
    {
        get
        {
            return location;
        }
        set
        {
            if (value != location)
            {
                location = value;
                OnLocationChanged(EventArgs.Empty);
            }
        }
    }

    public Size Size
    {
        get
        {
            return size;
        }
        set
        {
            if (value != size)
            {
                size = value;
                OnSizeChanged(EventArgs.Empty);
            }
        }
    }

    public bool Visible
    {
        get
        {

            return visible;
        }

        set
        {
            if (value != visible)
            {
                visible = value;
                OnVisibleChanged(EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Re-resolves the host control after a container change and moves the control only when the
    /// host differs from its current parent.
    /// </summary>
    protected override void OnContainerChanged(EventArgs a)
    {
        base.OnContainerChanged(a);
        Control c = this.EnvironmentContainerControl;

        if (c != EmbededControl.Parent)
            SetEnvironmentContainerControl(c);
    }

    /// <summary>
    /// Same re-resolution as for a container change, since a new parent can put the element under a
    /// different container.
    /// </summary>
    protected override void OnParentChanged(EventArgs a)
    {
        base.OnParentChanged(a);
        Control c = this.EnvironmentContainerControl;

        if (c != EmbededControl.Parent)
            SetEnvironmentContainerControl(c);
    }

    protected virtual void OnPaint(ClipPaintEventArgs a)
    {
        EmbeddedControlWrapper.OnElemenetPaint(a);
    }

    protected virtual void OnLocationChanged(EventArgs a)
    {
        EmbeddedControlWrapper.OnElementLocationChanged(a);
    }

    /// <summary>
    /// Handler for the AncestorWatcher's Changed event; it forwards straight to the wrapper.
    /// </summary>
    void OnLocationChanged(object sender, EventArgs e)
    {
        EmbeddedControlWrapper.OnElementLocationChanged(e);
    }

    protected virtual void OnSizeChanged(EventArgs a)
    {
        EmbeddedControlWrapper.OnElementSizeChanged(a);
    }

    protected virtual void OnVisibleChanged(EventArgs a)
    {
        EmbeddedControlWrapper.OnElementVisibleChanged(a);
    }

    /// <summary>
    /// For this element's own wrapper the element translation runs first, and the wrapper's native
    /// pre-processing is skipped when that already consumed the message; any other wrapper goes
    /// directly to its own pre-processing.
    /// </summary>
    internal bool PreProcessControlMessage(ControlWrapper wrapper, ref Message a)
    {
        if (wrapper == EmbeddedControlWrapper)
        {
            return OnElementPreProcessMessage(ref a) || wrapper.PreProcessNativeWindowMessage(ref a);
        }
        else
        {
            return wrapper.PreProcessNativeWindowMessage(ref a);
        }
    }

    /// <summary>
    /// Drains every queued message in the given range for the control's window, so it never sees
    /// them; nothing is done once the control is disposed.
    /// </summary>
    void RemoveMessages(int wMsgFilterMin, int wMsgFilterMax)
    {
        if (!(EmbededControl).IsDisposed)
        {
            NativeTypes.MessageBuffer msg = new NativeTypes.MessageBuffer();

            while (NativeMethods.PeekMessage(ref msg, EmbededControl.Handle,
                wMsgFilterMin, wMsgFilterMax, PM_REMOVE))
            {
                // loop through, discard msg
            }
        }
    }

    /// <summary>
    /// Subclass hooks run first: PreProcessEmbededControlMessage can consume the message, and
    /// PreDispatchEmbededControlMessage returning true skips the translation but still returns
    /// false.
    /// </summary>
    private bool OnElementPreProcessMessage(ref Message a)
    {
        if (PreProcessEmbededControlMessage(ref a))
            return true;

        if (!PreDispatchEmbededControlMessage(ref a))
        {
            ElementMessage routedEvent = null;
            EventArgs args = EventArgs.Empty;

            switch (a.Msg)
            {
                // Mouse
                case WM_NCLBUTTONDOWN:
                // Client and non-client button messages share one branch. The lParam low word is x
                // and the high word is y (0x00140032 gives (50,20)), and the point is then mapped
                // from element to container coordinates.
                case WM_LBUTTONDOWN:
                    Point p = new Point((int)MessageWords.LowWord(a.LParam), (int)MessageWords.HighWord(a.LParam));
                    p = DisplayDevice.PointElementToContainer(this, p);

                    routedEvent = MouseDevice.MouseDownMessage;
                    args = new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0);
                    break;

                case WM_NCRBUTTONDOWN:
                case WM_RBUTTONDOWN:
                    p = new Point((int)MessageWords.LowWord(a.LParam), (int)MessageWords.HighWord(a.LParam));
                    p = DisplayDevice.PointElementToContainer(this, p);
                    routedEvent = MouseDevice.MouseDownMessage;
                    args = new MouseEventArgs(MouseButtons.Right, 1, p.X, p.Y, 0);
                    break;

                case WM_NCMBUTTONDOWN:
                case WM_MBUTTONDOWN:
                    p = new Point((int)MessageWords.LowWord(a.LParam), (int)MessageWords.HighWord(a.LParam));
                    p = DisplayDevice.PointElementToContainer(this, p);
                    routedEvent = MouseDevice.MouseDownMessage;
                    args = new MouseEventArgs(MouseButtons.Middle, 1, p.X, p.Y, 0);
                    break;

                case WM_NCLBUTTONDBLCLK:
                case WM_LBUTTONDBLCLK:
                    p = new Point((int)MessageWords.LowWord(a.LParam), (int)MessageWords.HighWord(a.LParam));
                    p = DisplayDevice.PointElementToContainer(this, p);
                    routedEvent = MouseDevice.MouseDoubleClickMessage;
                    args = new MouseEventArgs(MouseButtons.Left, 2, p.X, p.Y, 0);
                    break;

                case WM_NCRBUTTONDBLCLK:
                case WM_RBUTTONDBLCLK:
                    p = new Point((int)MessageWords.LowWord(a.LParam), (int)MessageWords.HighWord(a.LParam));
                    p = DisplayDevice.PointElementToContainer(this, p);
                    routedEvent = MouseDevice.MouseDoubleClickMessage;
                    args = new MouseEventArgs(MouseButtons.Right, 2, p.X, p.Y, 0);
                    break;

                case WM_NCMBUTTONDBLCLK:
                case WM_MBUTTONDBLCLK:
                    p = new Point((int)MessageWords.LowWord(a.LParam), (int)MessageWords.HighWord(a.LParam));
                    p = DisplayDevice.PointElementToContainer(this, p);
                    routedEvent = MouseDevice.MouseDoubleClickMessage;
                    args = new MouseEventArgs(MouseButtons.Middle, 2, p.X, p.Y, 0);
                    break;

                case WM_NCLBUTTONUP:
                case WM_LBUTTONUP:
                    p = new Point((int)MessageWords.LowWord(a.LParam), (int)MessageWords.HighWord(a.LParam));
                    p = DisplayDevice.PointElementToContainer(this, p);
                    routedEvent = MouseDevice.MouseUpMessage;
                    args = new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0);
                    break;

                case WM_NCRBUTTONUP:
                case WM_RBUTTONUP:
                    p = new Point((int)MessageWords.LowWord(a.LParam), (int)MessageWords.HighWord(a.LParam));
                    p = DisplayDevice.PointElementToContainer(this, p);
                    routedEvent = MouseDevice.MouseUpMessage;
                    args = new MouseEventArgs(MouseButtons.Right, 1, p.X, p.Y, 0);
                    break;

                case WM_NCMBUTTONUP:
                case WM_MBUTTONUP:
                    p = new Point((int)MessageWords.LowWord(a.LParam), (int)MessageWords.HighWord(a.LParam));
                    p = DisplayDevice.PointElementToContainer(this, p);
                    routedEvent = MouseDevice.MouseUpMessage;
                    args = new MouseEventArgs(MouseButtons.Middle, 1, p.X, p.Y, 0);
                    break;

                // Mouse moves produce no routed event, so they fall through and return false.
                case WM_NCMOUSEMOVE:
                case WM_MOUSEMOVE:
                    break;

                case WM_MOUSEWHEEL:
                    p = new Point((int)MessageWords.LowWord(a.LParam), (int)MessageWords.HighWord(a.LParam));
                    p = DisplayDevice.PointElementToContainer(this, p);
                    routedEvent = MouseDevice.MouseWheelMessage;
                    // The wheel delta is taken from the high word of wParam, with no button and a
                    // click count of 0.
                    args = new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, (int)MessageWords.HighWord(a.WParam));
                    break;

                // Keyboard
                case WM_KEYDOWN:
                case WM_KEYUP:
                case WM_CHAR:
                case WM_SYSKEYDOWN:
                case WM_SYSKEYUP:
                case WM_SYSCHAR:
                    KeyEventArgs eKeyEventArgs = null;
                    KeyPressEventArgs kpe = null;
                    IntPtr keyDownIntPtr = IntPtr.Zero;

                    // While the pass-through count is positive each character message uses up one
                    // count and goes to the control undispatched.
                    if (a.Msg == WM_CHAR || a.Msg == WM_SYSCHAR)
                    {
                        if (ExtraKeyPressMessageState > 0)
                        {
                            --ExtraKeyPressMessageState;
                            return false;
                        }

                        kpe = new KeyPressEventArgs((char)a.WParam);
                        DispatchInput(KeyboardDevice.KeyPressMessage, kpe);

                        // Handlers may replace KeyChar; the possibly changed character is written
                        // back into wParam so the control receives that character.
                        keyDownIntPtr = (IntPtr)kpe.KeyChar;
                    }
                    else
                    {
                        // The key code from wParam is combined with the modifier keys held at this
                        // moment.
                        eKeyEventArgs = new KeyEventArgs((Keys)(int)a.WParam | Control.ModifierKeys);

                        if (a.Msg == WM_KEYDOWN || a.Msg == WM_SYSKEYDOWN)
                        {
                            DispatchInput(KeyboardDevice.KeyDownMessage, eKeyEventArgs);
                        }
                        else
                        {
                            DispatchInput(KeyboardDevice.KeyUpMessage, eKeyEventArgs);
                        }
                    }

                    if (kpe != null)
                    {
                        a.WParam = keyDownIntPtr;
                        return kpe.Handled;
                    }
                    else
                    {
                        // SuppressKeyPress removes pending character messages, including IME
                        // characters, from the control's queue, so no KeyPress follows this key
                        // down.
                        if (eKeyEventArgs.SuppressKeyPress)
                        {
                            RemoveMessages(WM_CHAR, WM_CHAR);
                            RemoveMessages(WM_SYSCHAR, WM_SYSCHAR);
                            RemoveMessages(WM_IME_CHAR, WM_IME_CHAR);
                        }
                        return eKeyEventArgs.Handled;
                    }

                case WM_IME_STARTCOMPOSITION:
                    // Writes the field directly because the property setter would refuse to leave
                    // the -1 state.
                    extraKeyPressMessageState = 0;
                    break;

                case WM_IME_ENDCOMPOSITION:
                    ExtraKeyPressMessageState = -1;
                    break;

                default:
                    break;

            }

            // Only the mouse branches set a routed event; keyboard messages have already returned
            // above.
            if (routedEvent != null)
                return DispatchInput(routedEvent, args);
        }

        return false;
    }

    /// <summary>
    /// Subclass hook; returning true skips the built-in translation, but the message is still not
    /// reported as consumed.
    /// </summary>
    protected virtual bool PreDispatchEmbededControlMessage(ref Message a)
    {
        return false;
    }

    /// <summary>
    /// Subclass hook; returning true consumes the message before any translation.
    /// </summary>
    protected virtual bool PreProcessEmbededControlMessage(ref Message a)
    {
        return false;
    }

    /// <summary>
    /// The subclass hook runs only for this element's own wrapper, then the wrapper's native
    /// post-processing always runs.
    /// </summary>
    internal void PostProcessControlMessage(ControlWrapper wrapper, ref Message a)
    {
        if (wrapper == EmbeddedControlWrapper)
            PostProcessEmbededControlMessage(ref a);

        wrapper.PostProcessNativeWindowMessage(ref a);
    }

    protected virtual void PostProcessEmbededControlMessage(ref Message a)
    {
    }

    /// <summary>
    /// Same order as PreProcessControlMessage, applied to messages of the control's child windows.
    /// </summary>
    internal bool PreProcessChildrenControlMessage(ControlWrapper wrapper, ref Message a)
    {
        if (wrapper == EmbeddedControlWrapper)
            return PreProcessChildControlNativeMessage(ref a) || wrapper.PreProcessChildrenNativeWindowMessage(ref a);
        else
            return wrapper.PreProcessChildrenNativeWindowMessage(ref a);
    }

    protected virtual bool PreProcessChildControlNativeMessage(ref Message a)
    {
        return false;
    }

    /// <summary>
    /// Child-window counterpart of PostProcessControlMessage: the subclass hook runs first for the
    /// own wrapper, and the wrapper always runs afterwards.
    /// </summary>
    internal void PostProcessChildrenControlMessage(ControlWrapper wrapper, ref Message a)
    {
        if (wrapper == EmbeddedControlWrapper)
            PostProcessChildControlNativeMessage(ref a);

        wrapper.PostProcessChildrenNativeWindowMessage(ref a);
    }

    protected virtual void PostProcessChildControlNativeMessage(ref Message a)
    {
    }
}
