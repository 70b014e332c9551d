/*
 * Shows a shaped popup window centred on a point and turns the mouse's offset from that point into
 * a direction and a distance, which a 100 ms timer keeps reporting through the MouseNavigate
 * event. Open creates or recreates the native window. During that, CreateParams asks the style for
 * a shape image and base box, and CreateHandle cuts the window region from the bitmap's
 * transparent pixels. The window then takes mouse capture, and each mouse move rewrites the shared
 * direction, distance and cursor fields. Certain keyboard and button messages call Close, which
 * releases capture, stops the timer, destroys the handle and raises Closed.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    /// <summary>MouseNavigatorウィンドウを提供します。</summary>
    internal class MouseNavigator : NativeWindow, IDisposable
    {
        /// <summary>
        /// Dead-zone rectangle, filled in by CreateParams from the style's GetShape. Half its width
        /// and height set how far the mouse must move before a direction counts.
        /// </summary>
        private Rectangle _baseBox = Rectangle.Empty;
        /// <summary>
        /// Centre point given to Open. OnMouseMove measures mouse offsets from here.
        /// </summary>
        private Point _location = new Point(0, 0);
        private IntPtr _parent = IntPtr.Zero;
        private MouseNavigatorMode _mode = MouseNavigatorMode.Round;
        /// <summary>
        /// Fires every 100 ms while open. Each tick raises MouseNavigate with the latest direction
        /// and distance.
        /// </summary>
        private Timer _repeator;
        private MouseNavigator.IMouseNavigatorStyle _style;
        private Cursor _cursor;
        /// <summary>
        /// Bitmap copy of the style's shape, owned by this instance. It is replaced on every
        /// CreateParams call and disposed in Dispose.
        /// </summary>
        private Bitmap _shape;
        /// <summary>
        /// Written by OnMouseMove and read by the timer. Open and CreateHandle reset both fields to
        /// None and 0, so no event fires until the mouse leaves the dead zone.
        /// </summary>
        private MouseNavigator.Direction _direction;
        private int _distance;

        /// <summary>
        /// Raised on every timer tick while the direction is not None, carrying the current
        /// direction and distance.
        /// </summary>
        public event MouseNavigator.MouseNavigateEventHandler MouseNavigate;

        /// <summary>
        /// Raised by Close after the handle has been destroyed.
        /// </summary>
        public event EventHandler Closed;

        /// <summary>スタイルを指定して、MouseNavigatorインスタンスを初期化します。</summary>
        public MouseNavigator(MouseNavigator.IMouseNavigatorStyle style)
        {
            this._repeator = new Timer();
            // 100 ms between MouseNavigate events while the mouse stays outside the dead zone.
            this._repeator.Interval = 100;
            this._repeator.Tick += new EventHandler(this.RepeatorElapsedEventHandler);
            // A null style falls back to the default one. Any IDisposable style, caller-supplied
            // or not, is disposed together with this instance.
            this._style = style ?? (MouseNavigator.IMouseNavigatorStyle) new MouseNavigator.DefaultMouseNavigatorStyle();
        }

        /// <summary>デフォルトのスタイルを使ってMouseNavigatorインスタンスを初期化します。</summary>
        public MouseNavigator()
          : this((MouseNavigator.IMouseNavigatorStyle) null)
        {
        }

        /// <summary>MouseNavigatorオブジェクトのファイナライザです。Disposeメソッドから呼び出し、リソースを解放します。</summary>
        ~MouseNavigator() => this.Dispose(false);

        /// <summary>このインスタンスが使用中のすべてリソースを解放します。</summary>
        public void Dispose()
        {
            // Only the disposing path releases anything, so suppressing finalization first loses
            // nothing.
            GC.SuppressFinalize((object) this);
            this.Dispose(true);
        }

        /// <summary>このインスタンスが使用するリソースを解放します。</summary>
        protected virtual void Dispose(bool disposing)
        {
            // The finalizer path releases nothing here.
            if (!disposing)
                return;
            if (this._shape != null)
                this._shape.Dispose();
            if (this._style is IDisposable style)
                style.Dispose();
            if (this._repeator == null)
                return;
            this._repeator.Stop();
            this._repeator.Dispose();
        }

        /// <summary>MouseNavigatorインスタンスを、指定した位置にポップアップ形式で表示します。</summary>
        /// <param name="parent">親ウィンドウのハンドル。</param>
        /// <param name="location">ウィンドウを表示する座標。</param>
        public void Open(IntPtr parent, Point location, MouseNavigatorMode mode)
        {
            // The shape and region depend on the mode and the parent. A changed mode or parent
            // needs a new handle, while an unchanged one reuses the existing window.
            if (this.Handle == IntPtr.Zero)
            {
                this._mode = mode;
                this._parent = parent;
                this.CreateHandle();
            }
            else if (this._parent != parent || this._mode != mode)
            {
                this._mode = mode;
                this._parent = parent;
                this.RecreateHandle();
            }
            // Location, direction and distance are reset on every Open, so a reused window starts
            // with no movement.
            this._location = location;
            this._direction = MouseNavigator.Direction.None;
            this._distance = 0;
            // Centres the base box on the location. With the default 28×28 box and a location of
            // (100,100), the window goes to (86,86).
            int x = this._location.X - this._baseBox.Width / 2;
            int y = this._location.Y - this._baseBox.Height / 2;
            // On OS major version 6 or later the window is shifted one more pixel up and left.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                --x;
                --y;
            }
            UnsafeNativeMethods.SetWindowPos(this.Handle, -1, x, y, this._shape.Width, this._shape.Height, 80U);
            this.SetCursor(this._mode, this._direction);
            // Capture is taken when WndProc handles this posted message, not here, so it happens
            // only once the window processes its queue.
            UnsafeNativeMethods.PostMessage(this.Handle, 1024, 0, 0);
            // Stopping before starting restarts the 100 ms interval when Open is called on a
            // window that is already open.
            this._repeator.Stop();
            this._repeator.Start();
        }

        /// <summary>MouseNavigatorインスタンスを閉じます。</summary>
        public void Close()
        {
            // Closing a window that has no handle does nothing and raises no Closed event.
            if (this.Handle == IntPtr.Zero)
                return;
            if (UnsafeNativeMethods.GetCapture() == this.Handle)
                UnsafeNativeMethods.ReleaseCapture();
            // Releasing capture can lead back into Close through WndProc, which may already have
            // destroyed the handle, so the handle is checked again.
            if (this.Handle == IntPtr.Zero)
                return;
            this._repeator.Stop();
            this.DestroyHandle();
            this.OnClosed(EventArgs.Empty);
        }

        /// <summary>このインスタンスのハンドルを作成し、ウィンドウの領域を作成します。</summary>
        protected void CreateHandle()
        {
            // Reading CreateParams loads the shape and base box for the current mode, so _shape is
            // valid from here on.
            this.CreateHandle(this.CreateParams);
            Size size = this._shape.Size;
            // Starts from a region covering the whole bitmap. Each horizontal run of fully
            // transparent pixels is then combined into it, and the result becomes the window
            // region.
            IntPtr dest = UnsafeNativeMethods.CreateRectRgn(0, 0, size.Width, size.Height);
            for (int y = 0; y < size.Height; ++y)
            {
                int x1 = 0;
                while (true)
                {
                    // For each row, x1 skips non-transparent pixels and x2 extends over the
                    // transparent run after it. For alphas [255,0,0,255,0] in a 5-wide row, the
                    // runs are 1..3 and 4..5, and then x1 reaches 5 and the row ends.
                    while (x1 < size.Width && this._shape.GetPixel(x1, y).A != 0)
                        ++x1;
                    // x2 starts one past x1, so a run always covers at least one pixel.
                    int x2 = x1 + 1;
                    while (x2 < size.Width && this._shape.GetPixel(x2, y).A == 0)
                        ++x2;
                    if (x1 >= size.Width)
                        break;
                    IntPtr rect = UnsafeNativeMethods.CreateRectRgn(x1, y, x2, y + 1);
                    UnsafeNativeMethods.CombineRgn(dest, dest, rect, 3);
                    // Each temporary run region is deleted once combined. Only the accumulated
                    // region is kept.
                    UnsafeNativeMethods.DeleteObject(rect);
                    x1 = x2;
                }
            }
            // The window takes the combined region, and CreateHandle clears direction and distance
            // again.
            UnsafeNativeMethods.SetWindowRgn(this.Handle, dest, true);
            this._direction = MouseNavigator.Direction.None;
            this._distance = 0;
        }

        /// <summary>ウィンドウのハンドルを再作成します。</summary>
        protected void RecreateHandle()
        {
            // Destroying first makes CreateHandle read CreateParams again, which reloads the shape
            // for the new mode.
            this.DestroyHandle();
            this.CreateHandle();
        }

        /// <summary>
        /// Splits the offset from the centre into horizontal and vertical parts. An axis counts
        /// only once its absolute offset reaches half the base box size on that axis. The mode then
        /// picks which axes give the direction and the distance.
        /// </summary>
        protected virtual void OnMouseMove(Point point)
        {
            MouseNavigator.Direction direction1 = MouseNavigator.Direction.Right;
            MouseNavigator.Direction direction2 = MouseNavigator.Direction.Down;
            int num1 = point.X - this._location.X;
            int num2 = point.Y - this._location.Y;
            if (num1 < 0)
            {
                direction1 = MouseNavigator.Direction.Left;
                num1 = -num1;
            }
            if (num2 < 0)
            {
                direction2 = MouseNavigator.Direction.Up;
                num2 = -num2;
            }
            // Dead zone: with a 28-wide box, an offset of 13 gives no horizontal direction, but 14
            // does.
            if (num1 < this._baseBox.Width / 2)
                direction1 = MouseNavigator.Direction.None;
            if (num2 < this._baseBox.Height / 2)
                direction2 = MouseNavigator.Direction.None;
            MouseNavigator.Direction direction3 = MouseNavigator.Direction.None;
            int num3 = 0;
            // Distance is measured from the dead-zone edge. With a 28×28 box and an offset of
            // (+30,−20), Round gives UpRight with distance max(16,6)=16. Cross gives Right with
            // 16, LeftRight gives Right with 16, and UpDown gives Up with 6.
            switch (this._mode)
            {
                case MouseNavigator.MouseNavigatorMode.LeftRight:
                    num3 = num1 - this._baseBox.Width / 2;
                    direction3 = direction1;
                    break;
                case MouseNavigator.MouseNavigatorMode.UpDown:
                    num3 = num2 - this._baseBox.Height / 2;
                    direction3 = direction2;
                    break;
                case MouseNavigator.MouseNavigatorMode.Round:
                    // Round ORs both axis flags, so a None axis (0) leaves a single direction. The
                    // distance comes from whichever axis is further past its edge.
                    num3 = num1 - this._baseBox.Width / 2 > num2 - this._baseBox.Height / 2 ? num1 - this._baseBox.Width / 2 : num2 - this._baseBox.Height / 2;
                    direction3 = direction1 | direction2;
                    break;
                case MouseNavigator.MouseNavigatorMode.Cross:
                    // Cross keeps only the axis further past its edge. On a tie, the vertical axis
                    // wins.
                    if (num1 - this._baseBox.Width / 2 > num2 - this._baseBox.Height / 2)
                    {
                        num3 = num1 - this._baseBox.Width / 2;
                        direction3 = direction1;
                        break;
                    }
                    num3 = num2 - this._baseBox.Height / 2;
                    direction3 = direction2;
                    break;
            }
            // Offsets inside the dead zone give negative values, which are clamped so the reported
            // distance is never below 0.
            if (num3 < 0)
                num3 = 0;
            this._direction = direction3;
            this._distance = num3;
            // The cursor is refreshed on every move so that it follows the new direction.
            this.SetCursor(this._mode, this._direction);
        }

        /// <summary>Closedイベントのハンドラを呼び出します。</summary>
        protected virtual void OnClosed(EventArgs e)
        {
            if (this.Closed == null)
                return;
            this.Closed((object) this, e);
        }

        /// <summary>MouseNavigateイベントのハンドラを呼び出します。</summary>
        protected virtual void OnMouseNavigate(MouseNavigator.MouseNavigateEventArgs e)
        {
            if (this.MouseNavigate == null)
                return;
            this.MouseNavigate((object) this, e);
        }

        /// <summary>
        /// Each read disposes the previous bitmap and loads a new shape and base box for _mode. It
        /// runs whenever a handle is created or recreated.
        /// </summary>
        protected virtual CreateParams CreateParams
        {
            get
            {
                if (this._shape != null)
                    this._shape.Dispose();
                object shape = this._style.GetShape(this._mode, out this._baseBox);
                // An Icon is converted with ToBitmap and an Image is copied into a new Bitmap, so
                // the bitmap kept here is independent of the style's object. Any other result,
                // including null, throws NotSupportedException.
                switch (shape)
                {
                    case Icon _:
                        this._shape = (shape as Icon).ToBitmap();
                        break;
                    case Image _:
                        this._shape = new Bitmap(shape as Image);
                        break;
                    default:
                        throw new NotSupportedException();
                }
                // Positions the window so that the centre of the base box, including its Left and
                // Top offset, falls on the location. Its size matches the bitmap.
                CreateParams createParams = new CreateParams
                {
                    Style = int.MinValue,
                    Parent = this._parent,
                    X = this._location.X - (this._baseBox.Left + this._baseBox.Width / 2),
                    Y = this._location.Y - (this._baseBox.Top + this._baseBox.Height / 2),
                    Width = this._shape.Width,
                    Height = this._shape.Height
                };
                return createParams;
            }
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                // Each message in this group closes the navigator. The message is still passed on
                // to the base WndProc afterwards.
                case 256:
                case 257:
                case 258:
                case 260:
                case 261:
                case 513:
                case 516:
                case 519:
                case 533:
                    this.Close();
                    break;
                // The screen position of the mouse is used, in the same coordinates as the
                // location passed to Open.
                case 512:
                    this.OnMouseMove(Control.MousePosition);
                    break;
                // The message that Open posts, used to take mouse capture.
                case 1024:
                    UnsafeNativeMethods.SetCapture(this.Handle);
                    break;
                // Repaints by drawing the shape bitmap unscaled at the window origin.
                case 15:
                    Graphics graphics = Graphics.FromHwnd(this.Handle);
                    graphics.DrawImageUnscaled((Image) this._shape, Point.Empty);
                    graphics.Dispose();
                    break;
            }
            base.WndProc(ref m);
        }

        private void RepeatorElapsedEventHandler(object sender, EventArgs e)
        {
            // While the mouse is inside the dead zone, ticks raise nothing.
            if (this._direction == MouseNavigator.Direction.None)
                return;
            this.OnMouseNavigate(new MouseNavigator.MouseNavigateEventArgs(this._direction, this._distance));
        }

        private void SetCursor(
          MouseNavigator.MouseNavigatorMode mode,
          MouseNavigator.Direction direction)
        {
            this._cursor = this._style.GetCursor(mode, direction);
            // A null cursor from the style leaves the current cursor unchanged.
            if (this._cursor == (Cursor) null)
                return;
            Cursor.Current = this._cursor;
        }

        /// <summary>MouseNavigatorの形状を定義するインターフェイスです。</summary>
        internal interface IMouseNavigatorStyle
        {
            /// <summary>指定したモードと向きに基づいてCursorオブジェクトを返します。</summary>
            Cursor GetCursor(MouseNavigator.MouseNavigatorMode mode, MouseNavigator.Direction direction);

            /// <summary>指定したモードに基づいて形状情報を返します。</summary>
            object GetShape(MouseNavigator.MouseNavigatorMode mode, out Rectangle baseBox);
        }

        /// <summary>MouseNavigatorの形状を定義するインターフェイスを実装した、デフォルトのMouseNavigatorStyleクラスです。</summary>
        internal class DefaultMouseNavigatorStyle : MouseNavigator.IMouseNavigatorStyle, IDisposable
        {
            /// <summary>
            /// Owned by this style. Each GetCursor or GetShape call disposes the previous object,
            /// so a returned value is valid only until the next call of the same method.
            /// </summary>
            private Cursor _cursor;
            private Icon _shape;

            /// <summary>指定したモードと向きに基づいてCursorオブジェクトを返します。</summary>
            public Cursor GetCursor(
              MouseNavigator.MouseNavigatorMode mode,
              MouseNavigator.Direction direction)
            {
                string name = (string) null;
                // With no direction the cursor depends on the mode, and Round and Cross share one
                // cursor. Any other direction picks a cursor for that direction alone.
                switch (direction)
                {
                    case MouseNavigator.Direction.None:
                        switch (mode)
                        {
                            case MouseNavigator.MouseNavigatorMode.LeftRight:
                                name = "GrapeCity.Framework.Spread.InputMan.CellType.Resources.LeftRight.cur";
                                break;
                            case MouseNavigator.MouseNavigatorMode.UpDown:
                                name = "GrapeCity.Framework.Spread.InputMan.CellType.Resources.UpDown.cur";
                                break;
                            case MouseNavigator.MouseNavigatorMode.Round:
                            case MouseNavigator.MouseNavigatorMode.Cross:
                                name = "GrapeCity.Framework.Spread.InputMan.CellType.Resources.Round.cur";
                                break;
                        }
                        break;
                    case MouseNavigator.Direction.Left:
                        name = "GrapeCity.Framework.Spread.InputMan.CellType.Resources.Left.cur";
                        break;
                    case MouseNavigator.Direction.Up:
                        name = "GrapeCity.Framework.Spread.InputMan.CellType.Resources.Up.cur";
                        break;
                    case MouseNavigator.Direction.Right:
                        name = "GrapeCity.Framework.Spread.InputMan.CellType.Resources.Right.cur";
                        break;
                    case MouseNavigator.Direction.Down:
                        name = "GrapeCity.Framework.Spread.InputMan.CellType.Resources.Down.cur";
                        break;
                    case MouseNavigator.Direction.UpLeft:
                        name = "GrapeCity.Framework.Spread.InputMan.CellType.Resources.UpLeft.cur";
                        break;
                    case MouseNavigator.Direction.UpRight:
                        name = "GrapeCity.Framework.Spread.InputMan.CellType.Resources.UpRight.cur";
                        break;
                    case MouseNavigator.Direction.DownLeft:
                        name = "GrapeCity.Framework.Spread.InputMan.CellType.Resources.DownLeft.cur";
                        break;
                    case MouseNavigator.Direction.DownRight:
                        name = "GrapeCity.Framework.Spread.InputMan.CellType.Resources.DownRight.cur";
                        break;
                }
                if (this._cursor != (Cursor) null)
                    this._cursor.Dispose();
                // Cursors are loaded from resources embedded in this class's assembly.
                Assembly assembly = typeof (MouseNavigator.DefaultMouseNavigatorStyle).Assembly;
                this._cursor = new Cursor(assembly.GetManifestResourceStream(name));
                return this._cursor;
            }

            /// <summary>指定したモードに基づいて形状情報を返します。</summary>
            public object GetShape(MouseNavigator.MouseNavigatorMode mode, out Rectangle baseBox)
            {
                // The previous icon is disposed before loading. MouseNavigator copies it into its
                // own bitmap, so this disposal does not affect the window.
                if (this._shape != null)
                    this._shape.Dispose();
                Assembly assembly = typeof (MouseNavigator.DefaultMouseNavigatorStyle).Assembly;
                switch (mode)
                {
                    case MouseNavigator.MouseNavigatorMode.LeftRight:
                        this._shape = new Icon(assembly.GetManifestResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.LeftRight.ico"));
                        break;
                    case MouseNavigator.MouseNavigatorMode.UpDown:
                        this._shape = new Icon(assembly.GetManifestResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.UpDown.ico"));
                        break;
                    case MouseNavigator.MouseNavigatorMode.Round:
                    // Round and Cross share the same shape.
                    case MouseNavigator.MouseNavigatorMode.Cross:
                        this._shape = new Icon(assembly.GetManifestResourceStream("GrapeCity.Framework.Spread.InputMan.CellType.Resources.Round.ico"));
                        break;
                }
                // When an icon is loaded, the base box is the same 28×28 rectangle at offset (2,2)
                // for every mode.
                if (this._shape == null)
                    baseBox = Rectangle.Empty;
                else
                    baseBox = new Rectangle(2, 2, 28, 28);
                return (object) this._shape;
            }

            /// <summary>すべてのリソースを解放します。</summary>
            public void Dispose()
            {
                // Releases the last cursor and icon handed out, if any.
                if (this._cursor != (Cursor) null)
                    this._cursor.Dispose();
                if (this._shape == null)
                    return;
                this._shape.Dispose();
            }
        }

        /// <summary>MouseNavigateEventのデータを表します。</summary>
        [Serializable]
        internal class MouseNavigateEventArgs : EventArgs
        {
            /// <summary>
            /// Immutable snapshot of the direction and distance at the timer tick that created it.
            /// </summary>
            private MouseNavigator.Direction _direction;
            private int _distance;

            /// <summary>向きを取得します。</summary>
            public MouseNavigator.Direction Direction => this._direction;

            /// <summary>距離を取得します。</summary>
            public int Distance => this._distance;

            /// <summary>向きと距離を指定して、クラスのインスタンスを初期化します。</summary>
            public MouseNavigateEventArgs(MouseNavigator.Direction direction, int distance)
            {
                this._direction = direction;
                this._distance = distance;
            }
        }

        /// <summary>
        /// Bit flags: the horizontal bits (Left, Right) and vertical bits (Up, Down) are ORed into
        /// the diagonal values. Round mode produces these by combining the per-axis results.
        /// </summary>
        [Serializable]
        [Flags]
        internal enum Direction
        {
            None = 0,
            Left = 1,
            Right = 2,
            Up = 4,
            Down = 8,
            UpLeft = Up | Left, // 0x00000005
            UpRight = Up | Right, // 0x00000006
            DownLeft = Down | Left, // 0x00000009
            DownRight = Down | Right, // 0x0000000A
        }

        /// <summary>MouseNavigateEventHandler delegate.</summary>
        [Serializable]
        internal delegate void MouseNavigateEventHandler(object sender, MouseNavigator.MouseNavigateEventArgs e);

        /// <summary>
        /// Selects which axes count. LeftRight uses only horizontal movement, UpDown only vertical,
        /// Round allows diagonals, and Cross keeps the dominant axis.
        /// </summary>
        [Serializable]
        internal enum MouseNavigatorMode
        {
            LeftRight,
            UpDown,
            Round,
            Cross,
        }
    }
}
