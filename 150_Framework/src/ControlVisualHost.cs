/*
 * Hosts a Windows Forms control inside a tree of visual elements, keeping the control's parent in
 * step with the nearest containing control and positioning it at an offset computed through the
 * element tree. Location, size, visibility, paint and tracker changes are forwarded to a lazily
 * created ViewPresenter. Raw window messages pass through PreFilterMessage, which turns mouse and
 * keyboard messages into framework input commands and sends them through the container's message
 * pipe. Derived classes can intercept messages through the virtual Try and On hooks, which run
 * only when the presenter passed in is this host's own.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Views;

internal class ControlVisualHost : AttachedProps, GrapeCity.Framework.Drawing.IVisual
{
  private ViewPresenter presenter;
  private bool isChild;
  private Control hostControl;
  private Point location;
  private Size size;
  private bool visible;
  private LocationTracker locationTracker;
  private Visual trackedVisual;
  private int skipCharCount;
  /// <summary>
  /// Size and visibility are copied from the control, but location stays empty, so the first
  /// Location set that differs raises a change. The hidden child visual exists so that the location
  /// tracker can report movements of the tree above this host.
  /// </summary>
  public ControlVisualHost(Control control)
  {
    this.location = Point.Empty;
    this.size = Size.Empty;
    this.visible = true;
    this.trackedVisual = new Visual();
    this.hostControl = control;
    this.size = control.Size;
    this.visible = control.Visible;
    this.Children.Add(this.trackedVisual);
    this.locationTracker = new LocationTracker(this.trackedVisual, null);
    this.locationTracker.Changed += new EventHandler(this.OnTrackerChanged);
  }

  public ControlVisualHost(Control control, bool isChild)
    : this(control)
  {
    this.isChild = isChild;
  }

  protected virtual ViewPresenter CreatePresenter()
  {
    return new ViewPresenter(this);
  }

  /// <summary>
  /// Created on first access, so overriding CreatePresenter decides the presenter type; Dispose
  /// reads the field instead, so it never creates one just to dispose it.
  /// </summary>
  protected ViewPresenter Presenter
  {
    get
    {
      if (this.presenter == null)
        this.presenter = this.CreatePresenter();
      return this.presenter;
    }
  }

  /// <summary>
  /// Walks up the Container chain and returns the first container that is a Control, stopping
  /// before the root container; returns null when there is none.
  /// </summary>
  internal Control ContainingControl
  {
    get
    {
      IElementContainer container;
      for (container = this.Container; container != null && !object.Equals((object) container, (object) ViewRoot.RootContainer); container = container.Container)
      {
        if (container is Control)
          return container as Control;
      }
      return (Control) null;
    }
  }

  /// <summary>
  /// A null parent detaches the control; otherwise the presenter is told of a location change
  /// before the control is added to the new parent.
  /// </summary>
  internal void AttachToControl(Control parent)
  {
    Control control = this.HostControl;
    if (parent == null)
    {
      if (control.Parent == null)
        return;
      control.Parent =  null;
    }
    else
    {
      // Returns early when the control already sits under this parent; otherwise adding it below
      // moves it from any previous parent.
      if (control.Parent == parent)
        return;
      this.OnLocationChanged(EventArgs.Empty);
      parent.Controls.Add(control);
    }
  }

  /// <summary>
  /// Adds the locations of the visual ancestors up to, but not including, the first element
  /// container. For example, Location (5,5) under one visual parent at (10,20) gives (15,25).
  /// Whenever an ancestor's queried visual is this host, the sum restarts from this host's own
  /// location.
  /// </summary>
  internal Point ComputeScreenOffset()
  {
    Point point = this.Location;
    for (IElement parent = this.Parent; parent != null && !(parent is IElementContainer); parent = parent.Parent)
    {
      if ((object) ((IChaos) parent).Query<IVisual>() == (object) this)
        point = this.Location;
      if (parent is IVisual)
        point.Offset((parent as IVisual).Location.X, (parent as IVisual).Location.Y);
    }
    return point;
  }

  /// <summary>
  /// Non-input commands are ignored and return false. Needs a non-null Container. When the pump
  /// finds no targets, the command goes to the container's dispatcher synchronously instead, and
  /// the route's Handled flag is returned either way.
  /// </summary>
  private bool RaiseMessage(CommandId message, object payload)
  {
    if (!InputDevice.IsInputMessage(message))
      return false;
    ElementMessageEventArgs args = new ElementMessageEventArgs(message, payload);
    args.Route.SourceVisual = (IVisual) this;
    args.Route.SourceContainer = this.Container;
    this.Container.MessagePipe.Pump.Send(args);
    if (args.Targets == null || args.Targets.Length == 0)
      this.Container.Dispatcher.SynchronouslyDispatch(message, payload);
    return args.Route.Handled;
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      if (this.presenter != null)
        this.presenter.Dispose();
      if (this.locationTracker != null)
        this.locationTracker.Dispose();
      // Removing the control from its parent's collection takes it out of the form before the
      // reference is dropped.
      if (this.hostControl != null && this.hostControl.Parent != null)
      {
        this.hostControl.Parent.Controls.Remove(this.hostControl);
        this.hostControl.Parent =  null;
      }
      this.hostControl = (Control) null;
    }
    base.Dispose(disposing);
  }

  public void SyncHostLocation()
  {
    this.HostControl.Location = this.ComputeScreenOffset();
  }

  public Control HostControl
  {
    get
    {
      return this.hostControl;
    }
  }

  /// <summary>
  /// A value of -1 latches: once set, the setter ignores every later write, so only the direct
  /// field write for message 269 clears it.
  /// </summary>
  private int SkipCharCount
  {
    get
    {
      return this.skipCharCount;
    }
    set
    {
      if (this.skipCharCount == -1)
        return;
      this.skipCharCount = value;
    }
  }

  public bool IsChild
  {
    get
    {
      return this.isChild;
    }
  }

  void IVisual.Paint(GraphicsContext context, Rectangle clip)
  {
    if (!this.Visible)
      return;
    this.OnPaint(new PaintContextEventArgs(context, clip));
  }

  /// <summary>
  /// Hit testing uses local coordinates, with the origin at this host's top-left corner rather than
  /// at Location.
  /// </summary>
  public bool Contains(Point point)
  {
    return new Rectangle(Point.Empty, this.Size).Contains(point);
  }

  public Point Location
  {
    get
    {
      return this.location;
    }
    set
    {
      // Change notifications are raised only when the value differs, which also applies to Size
      // and Visible below.
      if (!(value != this.location))
        return;
      this.location = value;
      this.OnLocationChanged(EventArgs.Empty);
    }
  }

  public Size Size
  {
    get
    {
      return this.size;
    }
    set
    {
      if (!(value != this.size))
        return;
      this.size = value;
      this.OnSizeChanged(EventArgs.Empty);
    }
  }

  public bool Visible
  {
    get
    {
      return this.visible;
    }
    set
    {
      if (value == this.visible)
        return;
      this.visible = value;
      this.OnVisibleChanged(EventArgs.Empty);
    }
  }

  protected override void SyncParentOnLoad(EventArgs e)
  {
    base.SyncParentOnLoad(e);
    Control containingControl = this.ContainingControl;
    if (containingControl == this.HostControl.Parent)
      return;
    this.AttachToControl(containingControl);
  }

  protected override void OnParentChanged(EventArgs e)
  {
    base.OnParentChanged(e);
    Control containingControl = this.ContainingControl;
    if (containingControl == this.HostControl.Parent)
      return;
    this.AttachToControl(containingControl);
  }

  protected virtual void OnPaint(PaintContextEventArgs e)
  {
    this.Presenter.OnPaint(e);
  }

  protected virtual void OnLocationChanged(EventArgs e)
  {
    this.Presenter.OnLocationChanged(e);
  }

  private void OnTrackerChanged(object sender, EventArgs e)
  {
    this.Presenter.OnLocationChanged(e);
  }

  protected virtual void OnSizeChanged(EventArgs e)
  {
    this.Presenter.OnSizeChanged(e);
  }

  protected virtual void OnVisibleChanged(EventArgs e)
  {
    this.Presenter.OnVisibleChanged(e);
  }

  /// <summary>
  /// For this host's own presenter, translation runs first, and the presenter's filter is consulted
  /// only when translation did not consume the message.
  /// </summary>
  internal bool PreFilterMessage(ViewPresenter presenter, ref Message m)
  {
    if (presenter == this.Presenter)
      return this.TranslateInputMessage(ref m) || presenter.PreFilterMessage(ref m);
    return presenter.PreFilterMessage(ref m);
  }

  /// <summary>
  /// Repeats PeekMessage on the control's handle until no message in the given range remains,
  /// draining them from the queue.
  /// </summary>
  private void RemovePendingMessages(int first, int last)
  {
    if (this.HostControl.IsDisposed)
      return;
    NativeStructs.MSG msg = new NativeStructs.MSG();
    do
      ;
    while (NativeMethods.PeekMessage(ref msg, this.HostControl.Handle, first, last, 1));
  }

  /// <summary>
  /// A true result from TryPreHandleMessage consumes the message, while a true result from
  /// TryHandleMessage stops translation but still lets the message pass on unconsumed.
  /// </summary>
  private bool TranslateInputMessage(ref Message m)
  {
    if (this.TryPreHandleMessage(ref m))
      return true;
    if (this.TryHandleMessage(ref m))
      return false;
    CommandId message = (CommandId) null;
    MouseButtons buttons = MouseButtons.None;
    int clicks = 1;
    int delta = 0;
    switch (m.Msg)
    {
      // Each pair of codes maps to the same command and button; double-click cases set clicks to
      // 2, and the wheel case sets clicks to 0 and takes its delta from the high word of WParam.
      case 161:
      case 513:
        message = MouseDevice.MouseDownMessage;
        buttons = MouseButtons.Left;
        break;
      case 164:
      case 516:
        message = MouseDevice.MouseDownMessage;
        buttons = MouseButtons.Right;
        break;
      case 167:
      case 519:
        message = MouseDevice.MouseDownMessage;
        buttons = MouseButtons.Middle;
        break;
      case 163:
      case 515:
        message = MouseDevice.MouseDoubleClickMessage;
        buttons = MouseButtons.Left;
        clicks = 2;
        break;
      case 166:
      case 518:
        message = MouseDevice.MouseDoubleClickMessage;
        buttons = MouseButtons.Right;
        clicks = 2;
        break;
      case 169:
      case 521:
        message = MouseDevice.MouseDoubleClickMessage;
        buttons = MouseButtons.Middle;
        clicks = 2;
        break;
      case 162:
      case 514:
        message = MouseDevice.MouseUpMessage;
        buttons = MouseButtons.Left;
        break;
      case 165:
      case 517:
        message = MouseDevice.MouseUpMessage;
        buttons = MouseButtons.Right;
        break;
      case 168:
      case 520:
        message = MouseDevice.MouseUpMessage;
        buttons = MouseButtons.Middle;
        break;
      case 522:
        message = MouseDevice.MouseWheelMessage;
        buttons = MouseButtons.None;
        clicks = 0;
        delta = (int) LParamReader.HighWord(m.WParam);
        break;
      case 256:
      case 257:
      case 258:
      case 260:
      case 261:
      case 262:
      {
        // While the skip count is positive, each character message decrements it and passes
        // through without being raised; for example, a count of 2 skips two messages, then events
        // resume. A handler may replace KeyChar, which is written back into WParam.
        if (m.Msg == 258 || m.Msg == 262)
        {
          int pending = this.SkipCharCount;
          if (pending > 0)
          {
            this.SkipCharCount = pending - 1;
            return false;
          }
          KeyPressEventArgs keyPressEventArgs = new KeyPressEventArgs((char) (int) m.WParam);
          this.RaiseMessage(KeyboardDevice.KeyPressMessage, (object) keyPressEventArgs);
          m.WParam = (IntPtr) (int) keyPressEventArgs.KeyChar;
          return keyPressEventArgs.Handled;
        }
        // The current modifier state is combined with the key code, so handlers see, for example,
        // Shift together with the key.
        KeyEventArgs keyEventArgs = new KeyEventArgs((Keys) (int) m.WParam | Control.ModifierKeys);
        if (m.Msg == 256 || m.Msg == 260)
          this.RaiseMessage(KeyboardDevice.KeyDownMessage, (object) keyEventArgs);
        else
          this.RaiseMessage(KeyboardDevice.KeyUpMessage, (object) keyEventArgs);
        // Suppressing the key press drains the matching character messages still queued for the
        // control, so no KeyPress follows this key.
        if (keyEventArgs.SuppressKeyPress)
        {
          this.RemovePendingMessages(258, 258);
          this.RemovePendingMessages(262, 262);
          this.RemovePendingMessages(646, 646);
        }
        return keyEventArgs.Handled;
      }
      case 269:
        this.skipCharCount = 0;
        return false;
      case 270:
        this.SkipCharCount = -1;
        return false;
      default:
        return false;
    }
    // Mouse coordinates come from the low and high words of LParam, relative to the control (wheel
    // messages carry screen coordinates and are first mapped to the control), and are mapped into
    // container coordinates before raising.
    Point point = new Point((int) LParamReader.LowWord(m.LParam), (int) LParamReader.HighWord(m.LParam));
    // Only the wheel message needs the conversion here; the other mouse messages already carry
    // control-relative coordinates.
    if (m.Msg == 522)
      point = this.HostControl.PointToClient(point);
    point = DisplayDevice.PointElementToContainer((IVisual) this, point);
    // Only mouse cases reach this point, because every keyboard and default case returns inside
    // the switch.
    if (message != null)
      return this.RaiseMessage(message, (object) new MouseEventArgs(buttons, clicks, point.X, point.Y, delta));
    return false;
  }

  protected virtual bool TryHandleMessage(ref Message m)
  {
    return false;
  }

  protected virtual bool TryPreHandleMessage(ref Message m)
  {
    return false;
  }

  /// <summary>
  /// The host's hook runs only for its own presenter, but the presenter's post-filter is always
  /// called afterwards.
  /// </summary>
  internal void PostFilterMessage(ViewPresenter presenter, ref Message m)
  {
    if (presenter == this.Presenter)
      this.OnMessageFiltered(ref m);
    presenter.PostFilterMessage(ref m);
  }

  protected virtual void OnMessageFiltered(ref Message m)
  {
  }

  /// <summary>
  /// Same ordering as PreFilterMessage: the host's TryProcessMessage gets the first chance, and the
  /// presenter handles whatever it leaves.
  /// </summary>
  internal bool ProcessUnhandledMessage(ViewPresenter presenter, ref Message m)
  {
    if (presenter == this.Presenter)
      return this.TryProcessMessage(ref m) || presenter.ProcessUnhandledMessage(ref m);
    return presenter.ProcessUnhandledMessage(ref m);
  }

  protected virtual bool TryProcessMessage(ref Message m)
  {
    return false;
  }

  /// <summary>
  /// Observation never stops the presenter from also seeing the message.
  /// </summary>
  internal void ObserveMessage(ViewPresenter presenter, ref Message m)
  {
    if (presenter == this.Presenter)
      this.OnMessageObserved(ref m);
    presenter.ObserveMessage(ref m);
  }

  protected virtual void OnMessageObserved(ref Message m)
  {
  }
}
