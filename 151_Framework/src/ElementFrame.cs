using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Views.Windows;

/// <summary>
/// The pop-up window of a PopupController: a top-level element container that shows elements
/// beside an owner element (drop-downs, tips). It is a child element of its owner, never takes
/// the activation from its owner's window, and tells its owner's container of the mouse presses
/// made on it through MouseDownMessage.
/// </summary>
[ToolboxItem(false)]
internal class ElementFrame : ElementContainerControl
{
    private const int WS_POPUP = unchecked((int)0x80000000);
    private const int WS_EX_TOPMOST = 0x00000008;
    private const int WS_EX_TOOLWINDOW = 0x00000080;
    private const int WS_EX_NOACTIVATE = 0x08000000;
    private const int CS_DROPSHADOW = 0x00020000;
    private const int WM_MOUSEACTIVATE = 0x0021;
    private const int MA_NOACTIVATE = 3;

    /// <summary>
    /// A mouse press on the frame, sent to the owner's container with the routed message of the
    /// press; the container translates its location from the frame to itself.
    /// </summary>
    public static readonly ElementMessage MouseDownMessage = SharedEvents.Events.Register("ElementFrameMouseDown", typeof(EventArgs), new DefaultMessageTranslator());

    private readonly IElement _owner;
    private bool _showShadow;
    private bool _dropDown;

    public ElementFrame(IElement owner)
    {
        if (owner == null)
        {
            throw new ArgumentNullException("owner");
        }
        _owner = owner;
        Visible = false;
        owner.Children.Add(this);
    }

    public IElement Owner
    {
        get { return _owner; }
    }

    /// <summary>Whether the window casts the system drop shadow; a change recreates a created window.</summary>
    public bool ShowShadow
    {
        get { return _showShadow; }
        set
        {
            if (_showShadow != value)
            {
                _showShadow = value;
                if (IsHandleCreated)
                {
                    RecreateHandle();
                }
            }
        }
    }

    /// <summary>True from Show until Hide: the frame is open.</summary>
    public bool IsDropDown
    {
        get { return _dropDown && !IsDisposed; }
    }

    /// <summary>Raised when the window is destroyed other than by disposing the frame or recreating its handle.</summary>
    public event EventHandler Destroyed;

    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams cp = base.CreateParams;
            cp.Style = WS_POPUP;
            cp.ExStyle |= WS_EX_TOOLWINDOW | WS_EX_TOPMOST | WS_EX_NOACTIVATE;
            cp.Parent = IntPtr.Zero;
            if (_showShadow)
            {
                cp.ClassStyle |= CS_DROPSHADOW;
            }
            return cp;
        }
    }

    /// <summary>Shows the frame where its Location puts it on the screen, without activating it.</summary>
    public new void Show()
    {
        _dropDown = true;
        base.Visible = true;
    }

    public new void Hide()
    {
        _dropDown = false;
        base.Visible = false;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        IElementContainer container = _owner.Container;
        if (container != null && !IsDisposed)
        {
            MessageEventArgs pressed = new MessageEventArgs(MouseDevice.MouseDownMessage, e);
            pressed.Context.Source = this;
            ((IElement)container).Dispatcher.SynchronouslyDispatch(MouseDownMessage, pressed);
        }
    }

    protected override void OnHandleDestroyed(EventArgs e)
    {
        base.OnHandleDestroyed(e);
        if (!RecreatingHandle && !Disposing && !IsDisposed)
        {
            _dropDown = false;
            EventHandler handler = Destroyed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    protected override void WndProc(ref Message m)
    {
        if (m.Msg == WM_MOUSEACTIVATE)
        {
            m.Result = (IntPtr)MA_NOACTIVATE;
            return;
        }
        base.WndProc(ref m);
    }

    protected override void Dispose(bool disposing)
    {
        _dropDown = false;
        if (disposing && _owner.Children.Contains(this))
        {
            _owner.Children.Remove(this);
        }
        base.Dispose(disposing);
    }
}
