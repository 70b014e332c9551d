/*
 * Shows a borderless popup at a screen point and turns mouse movement away from that point into
 * repeated navigation events, the way a middle-click pan control works. Open builds the window
 * from an image supplied by an IShapeProvider, takes the mouse capture and starts a 100 ms timer.
 * Each mouse move stores a direction and distance in _dir and _distance, and each timer tick
 * reports them through MouseNavigate. A key press, a mouse button press or loss of capture calls
 * Close, which stops the timer, destroys the handle and raises Closed.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

internal class MouseNavigatorWindow : NativeWindow, System.IDisposable
{
    #region Internal Interface
    //图标管理器
    internal interface IShapeProvider
    {
        Cursor GetCursor(MouseNavigatorMode mode, Direction dir);
        /// <summary>
        /// The result must be an Icon or an Image, or the CreateParams getter throws
        /// NotSupportedException; shapeBorder is the part of the image whose centre goes on the
        /// opening point and whose half-size is the dead zone in OnMouseMove.
        /// </summary>
        object GetShape(MouseNavigatorMode mode, out Rectangle shapeBorder);
    }

    //本地图标管理器
    internal class ResourceCursorProvider : IShapeProvider, IDisposable
    {
        /// <summary>
        /// Only the most recently returned cursor is kept; each call disposes the previous one, so
        /// a caller must not hold an older returned cursor.
        /// </summary>
        private Cursor _cursor;
        private Icon _icon;

        /// <summary>
        /// The direction decides first; only Direction.None falls back to a per-mode neutral
        /// cursor, and Round and Cross share one resource.
        /// </summary>
        public Cursor GetCursor(MouseNavigatorMode mode, Direction dir)
        {
            string resName = null;
            switch (dir)
            {
                case Direction.None:
                    switch (mode)
                    {
                        case MouseNavigatorMode.Round:
                        case MouseNavigatorMode.Cross:
                            resName = "GrapeCity.Framework.Resources.Round.cur";
                            break;
                        case MouseNavigatorMode.LeftRight:
                            resName = "GrapeCity.Framework.Resources.LeftRight.cur";
                            break;
                        case MouseNavigatorMode.UpDown:
                            resName = "GrapeCity.Framework.Resources.UpDown.cur";
                            break;
                    }
                    break;
                case Direction.Left:
                    resName = "GrapeCity.Framework.Resources.Left.cur";
                    break;
                case Direction.Right:
                    resName = "GrapeCity.Framework.Resources.Right.cur";
                    break;
                case Direction.Up:
                    resName = "GrapeCity.Framework.Resources.Up.cur";
                    break;
                case Direction.Down:
                    resName = "GrapeCity.Framework.Resources.Down.cur";
                    break;
                case Direction.UpLeft:
                    resName = "GrapeCity.Framework.Resources.UpLeft.cur";
                    break;
                case Direction.UpRight:
                    resName = "GrapeCity.Framework.Resources.UpRight.cur";
                    break;
                case Direction.DownLeft:
                    resName = "GrapeCity.Framework.Resources.DownLeft.cur";
                    break;
                case Direction.DownRight:
                    resName = "GrapeCity.Framework.Resources.DownRight.cur";
                    break;
            }
            if (_cursor != null)
            {
                _cursor.Dispose();
            }

            // Resources are read from the assembly that defines this class.
            Assembly asm = typeof (ResourceCursorProvider).Assembly;
            _cursor = new Cursor(asm.GetManifestResourceStream(resName));
            return _cursor;
        }

        /// <summary>
        /// The previous icon is disposed before a new one is loaded, so only the latest returned
        /// shape stays usable.
        /// </summary>
        public object GetShape(MouseNavigatorMode mode, out Rectangle shapeBorder)
        {
            if (_icon != null)
            {
                _icon.Dispose();
            }

            Assembly asm = typeof (ResourceCursorProvider).Assembly;
            switch (mode)
            {
                case MouseNavigatorMode.Round:
                case MouseNavigatorMode.Cross:
                    _icon = new Icon(asm.GetManifestResourceStream("GrapeCity.Framework.Resources.Round.ico"));
                    break;
                case MouseNavigatorMode.LeftRight:
                    _icon = new Icon(asm.GetManifestResourceStream("GrapeCity.Framework.Resources.LeftRight.ico"));
                    break;
                case MouseNavigatorMode.UpDown:
                    _icon = new Icon(asm.GetManifestResourceStream("GrapeCity.Framework.Resources.UpDown.ico"));
                    break;
            }
            if (_icon == null)
            {
                shapeBorder = Rectangle.Empty;
            }
            else
            {
                // With this rectangle the centre is at (16,16), so CreateParams puts the window's
                // top-left 16 px left of and 16 px above the opening point, and the dead zone is
                // 14 px on each axis.
                shapeBorder = new Rectangle(2, 2, 28, 28);
            }
            return _icon;
        }

        public void Dispose()
        {
            if (_cursor != null)
            {
                _cursor.Dispose();
            }
            if (_icon != null)
            {
                _icon.Dispose();
            }
        }
    }

    #endregion
    #region Constants

    /// <summary>
    /// Win32 message ids; WM_USER is posted to this window by Open to take the mouse capture.
    /// </summary>
    private const int WM_PAINT = 0x000F;
    private const int WM_KEYDOWN = 0x0100;
    private const int WM_KEYUP = 0x0101;
    private const int WM_CHAR = 0x0102;
    private const int WM_SYSKEYDOWN = 0x0104;
    private const int WM_SYSKEYUP = 0x0105;
    private const int WM_MOUSEMOVE = 0x0200;
    private const int WM_LBUTTONDOWN = 0x0201;
    private const int WM_RBUTTONDOWN = 0x0204;
    private const int WM_MBUTTONDOWN = 0x0207;
    private const int WM_CAPTURECHANGED = 0x0215;
    private const int WM_USER = 0x0400;
    /// <summary>
    /// Combine mode for CombineRgn, which puts the union of the two source regions into the target.
    /// </summary>
    private const int RGN_OR = 3;

    #endregion
    #region Private Fields

    private Timer _timer;
    private IShapeProvider _shapeAndCursorManager;
    private Cursor _curCursor;

    /// <summary>
    /// Bitmap of the current shape, built by CreateParams, painted on WM_PAINT and scanned in
    /// CreateHandle to build the window region.
    /// </summary>
    private Bitmap _mouseNavigator;
    private Rectangle _shapeBorder = Rectangle.Empty;
    /// <summary>
    /// Screen point where the navigator was opened; every distance is measured from here.
    /// </summary>
    private Point _location = new Point(0);
    private IntPtr _hParent = IntPtr.Zero;

    private MouseNavigatorMode _mode = MouseNavigatorMode.Round;
    /// <summary>
    /// Last direction and distance from OnMouseMove, read by timer_Tick.
    /// </summary>
    private Direction _dir;
    private int _distance;

    #endregion
    #region Enums

    [Serializable]
    internal enum MouseNavigatorMode
    {
        LeftRight, UpDown, Round, Cross
    }

    /// <summary>
    /// Flags values let diagonals be unions, so UpLeft is 1|4 = 5 and OnMouseMove can build it as
    /// xDir | yDir.
    /// </summary>
    [Serializable, Flags]
    internal enum Direction
    {
        None = 0x0,
        Left = 0x1,
        Right = 0x2,
        Up = 0x4,
        Down = 0x8,
        UpLeft = Left | Up,
        UpRight = Right | Up,
        DownLeft = Left | Down,
        DownRight = Right | Down
    }

    #endregion
    #region Events

    [Serializable]
    internal class MouseNavigateEventArgs : EventArgs
    {
        public Direction Direction
        {
            get { return _direction; }
        }

        public int Distance
        {
            get { return _distance; }
        }

        public MouseNavigateEventArgs(Direction direction, int distance)
        {
            _direction = direction;
            _distance = distance;
        }

        #region Internal Variables

        private Direction _direction;
        private int _distance;

        #endregion
    }

    //导航鼠标移动事件
    [Serializable]
    internal delegate void MouseNavigateEventHandler(object sender, MouseNavigateEventArgs e);

    public event MouseNavigateEventHandler MouseNavigate;

    public event EventHandler Closed;

    #endregion

    #region Methods

    /// <summary>
    /// A null provider falls back to ResourceCursorProvider; the timer is created here and only
    /// started by Open.
    /// </summary>
    public MouseNavigatorWindow(IShapeProvider shapeAndCursorManager)
    {
        _timer = new Timer();
        _timer.Interval = 100;
        _timer.Tick += timer_Tick;

        _shapeAndCursorManager = shapeAndCursorManager ?? new ResourceCursorProvider();
    }

    public MouseNavigatorWindow()
        : this(null)
    {
    }

    /// <summary>
    /// The finalizer passes false, so no managed objects are touched during finalization.
    /// </summary>
    ~MouseNavigatorWindow()
    {
        Dispose(false);
    }

    public void Dispose()
    {
        GC.SuppressFinalize(this);
        Dispose(true);
    }

    /// <summary>
    /// The provider is disposed whenever it implements IDisposable, including one passed in by the
    /// caller; the native handle is not destroyed here.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (_mouseNavigator != null)
            {
                _mouseNavigator.Dispose();
            }
            if (_shapeAndCursorManager is IDisposable)
            {
                (_shapeAndCursorManager as IDisposable).Dispose();
            }
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
            }
        }
    }

    /// <summary>
    /// Shows the navigator centred on position (screen coordinates) over the parent window, takes
    /// the mouse capture through a posted WM_USER and starts reporting MouseNavigate every tick
    /// while the mouse is away from the centre. Close ends it.
    /// </summary>
    public void Open(IntPtr parent, Point position, MouseNavigatorMode mode)
    {
        // Reopening first closes the current window, which raises Closed.
        if (Handle != IntPtr.Zero)
        {
            Close();
        }
        _hParent = parent;
        _location = position;
        _mode = mode;
        CreateHandle();
        // SW_SHOWNA: shown without taking the activation from the parent.
        NativeMethods.ShowWindow(Handle, 8);
        // Capture is taken later through a posted message that WndProc handles with SetCapture,
        // rather than during Open itself.
        NativeMethods.PostMessage(Handle, WM_USER, 0, 0);
        SetCursor(_mode, Direction.None);
        _timer.Start();
    }

    /// <summary>
    /// ReleaseCapture sends WM_CAPTURECHANGED, which WndProc handles with a nested Close that
    /// destroys the handle and raises Closed; the handle check after it then returns so Closed is
    /// not raised a second time.
    /// </summary>
    public void Close()
    {
        if (Handle == IntPtr.Zero)
        {
            return;
        }
        if (NativeMethods.GetCapture() == Handle)
        {
            NativeMethods.ReleaseCapture();
            if (Handle == IntPtr.Zero)
            {
                return;
            }
        }
        _timer.Stop();
        DestroyHandle();

        OnClosed(EventArgs.Empty);
    }

    protected void CreateHandle()
    {
        // The CreateParams getter loads the shape, so _mouseNavigator is set before its Size is
        // read below.
        CreateHandle(CreateParams);

        Size size = _mouseNavigator.Size;

        IntPtr hr = NativeMethods.CreateRectRgn(0, 0, size.Width, size.Height);

        for (int y = 0; y < size.Height; ++y)
        {
            for (int x = 0; x < size.Width; ++x)
            {
                // This loop skips pixels with nonzero alpha, the next one extends xx over
                // zero-alpha pixels, and the span from x up to xx on row y is ORed into hr. For a
                // row with alpha 255,255,0,0,255 the span is 2 to 4; x then becomes 4 and is moved
                // to 5, reaching the row end.
                while (x < size.Width && //邻接条件
                    _mouseNavigator.GetPixel(x, y).A != 0 //条件成立
                    ) ++x;
                int xx = x + 1;

                while (xx < size.Width && //邻接条件
                    _mouseNavigator.GetPixel(xx, y).A == 0 //条件不成立
                    ) ++xx;
                if (x >= size.Width)
                {
                    break;
                }

                IntPtr hR = NativeMethods.CreateRectRgn(x, y, xx, y + 1);

                NativeMethods.CombineRgn(hr, hr, hR, RGN_OR);
                // CombineRgn has written the union into hr, so the one-row region is deleted.
                NativeMethods.DeleteObject(hR);
                x = xx;
            }
        }

        // After SetWindowRgn succeeds the system owns the region, so hr is not deleted here.
        NativeMethods.SetWindowRgn(Handle, hr, true);

        // A new window reports nothing until the mouse first moves.
        _dir = Direction.None;
        _distance = 0;
    }

    /// <summary>
    /// Rebuilding the handle runs the CreateParams getter again, reloading the shape for the
    /// current _mode.
    /// </summary>
    protected void RecreateHandle()
    {
        base.DestroyHandle();
        CreateHandle();
    }

    /// <summary>
    /// Example with a 28x28 border (half 14), mouse 30 px right and 10 px up: yDir becomes None
    /// because 10 &lt; 14. In Round and Cross mode dis = max(16, -4) = 16 and dir = Right; in
    /// UpDown mode dis is -4, clamped to 0, and dir is None.
    /// </summary>
    protected virtual void OnMouseMove(Point ptScreen)
    {
        Direction xDir = Direction.Right;
        Direction yDir = Direction.Down;
        int dx = ptScreen.X - _location.X;
        int dy = ptScreen.Y - _location.Y;
        if (dx < 0)
        {
            xDir = Direction.Left;
            dx = -dx;
        }
        if (dy < 0)
        {
            yDir = Direction.Up;
            dy = -dy;
        }
        // Inside half the border on an axis, that axis gives no direction.
        if (dx < _shapeBorder.Width / 2)
        {
            xDir = Direction.None;
        }
        if (dy < _shapeBorder.Height / 2)
        {
            yDir = Direction.None;
        }

        Direction dir = Direction.None;
        int dis = 0;
        switch (_mode)
        {
            case MouseNavigatorMode.Round:
                dis = dx - _shapeBorder.Width / 2 > dy - _shapeBorder.Height / 2 ? dx - _shapeBorder.Width / 2 : dy - _shapeBorder.Height / 2;
                dir = xDir | yDir;
                break;
            case MouseNavigatorMode.Cross:
                if (dx - _shapeBorder.Width / 2 > dy - _shapeBorder.Height / 2)
                {
                    dis = dx - _shapeBorder.Width / 2;
                    dir = xDir;
                }
                else
                {
                    dis = dy - _shapeBorder.Height / 2;
                    dir = yDir;
                }
                break;
            case MouseNavigatorMode.LeftRight:
                dis = dx - _shapeBorder.Width / 2;
                dir = xDir;
                break;
            case MouseNavigatorMode.UpDown:
                dis = dy - _shapeBorder.Height / 2;
                dir = yDir;
                break;
        }
        if (dis < 0)
        {
            dis = 0;
        }
        _dir = dir;
        _distance = dis;

        // The cursor is replaced on every move; the default provider loads a new Cursor for each
        // call.
        SetCursor(_mode, _dir);
    }

    protected virtual void OnClosed(EventArgs e)
    {
        if (Closed != null)
        {
            Closed(this, e);
        }
    }

    protected virtual void OnMouseNavigate(MouseNavigateEventArgs e)
    {
        if (MouseNavigate != null)
        {
            MouseNavigate(this, e);
        }
    }

    /// <summary>
    /// Each read disposes the old bitmap and asks the provider again, and sets _shapeBorder as a
    /// side effect. 0x80000000 is WS_POPUP. X and Y put the centre of the shape border on
    /// _location.
    /// </summary>
    protected virtual CreateParams CreateParams
    {
        get
        {
            if (_mouseNavigator != null)
            {
                _mouseNavigator.Dispose();
            }
            object shape = _shapeAndCursorManager.GetShape(_mode,
                out _shapeBorder);
            if (shape is Icon)
            {
                _mouseNavigator = (shape as Icon).ToBitmap();
            }
            else if (shape is Image)
            {
                _mouseNavigator = new Bitmap(shape as Image);
            }
            else
            {
                throw new NotSupportedException();
            }
            return new CreateParams
            {
                Style = unchecked((int)0x80000000),
                Parent = _hParent,
                X = _location.X - (_shapeBorder.Left + _shapeBorder.Width / 2),
                Y = _location.Y - (_shapeBorder.Top + _shapeBorder.Height / 2),
                Width = _mouseNavigator.Width,
                Height = _mouseNavigator.Height
            };
        }
    }

    protected override void WndProc(ref Message m)
    {
        switch (m.Msg)
        {
            case WM_KEYDOWN:
            case WM_KEYUP:
            case WM_CHAR:
            case WM_SYSKEYDOWN:
            case WM_SYSKEYUP:
                Close();
                break;

            case WM_LBUTTONDOWN:
            case WM_RBUTTONDOWN:
            case WM_MBUTTONDOWN:
            case WM_CAPTURECHANGED:
                Close();
                break;

            // Control.MousePosition gives screen coordinates, matching _location.
            case WM_MOUSEMOVE:
                OnMouseMove(Control.MousePosition);
                break;

            case WM_USER:
                NativeMethods.SetCapture(Handle);
                break;

            // The bitmap is drawn unscaled at the window origin before default painting runs.
            case WM_PAINT:
                Graphics g = Graphics.FromHwnd(Handle);
                g.DrawImageUnscaled(_mouseNavigator, Point.Empty);
                g.Dispose();
                break;
        }
        base.WndProc(ref m);
    }

    #endregion
    #region Internal Methods

    /// <summary>
    /// Events repeat every 100 ms while the mouse stays outside the dead zone, even if it does not
    /// move.
    /// </summary>
    void timer_Tick(object sender, EventArgs e)
    {
        if (_dir != Direction.None)
        {
            OnMouseNavigate(new MouseNavigateEventArgs(_dir, _distance));
        }
    }

    /// <summary>
    /// A null cursor from the provider leaves the current cursor as it is.
    /// </summary>
    void SetCursor(MouseNavigatorMode mode, Direction dir)
    {
        _curCursor = _shapeAndCursorManager.GetCursor(mode, dir);
        if (_curCursor != null)
        {
            Cursor.Current = _curCursor;
        }
    }

    #endregion
}
