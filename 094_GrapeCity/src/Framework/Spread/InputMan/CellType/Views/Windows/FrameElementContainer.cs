using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows
{
    /// <summary>
    /// A pop-up window that shows elements next to an owner element (drop-downs, tips). It is a
    /// child element of its owner: its Location is in the owner's coordinates, and the window is
    /// placed on the screen from there when it is shown. It does not take the activation from
    /// the window of its owner.
    /// </summary>
    [ToolboxItem(false)]
    internal class FrameElementContainer : ElementContainerControl, IVisual
    {
        private const int WS_POPUP = unchecked((int)0x80000000);
        private const int WS_EX_TOPMOST = 0x00000008;
        private const int WS_EX_TOOLWINDOW = 0x00000080;
        private const int WS_EX_NOACTIVATE = 0x08000000;
        private const int CS_DROPSHADOW = 0x00020000;
        private const int WM_MOUSEACTIVATE = 0x0021;
        private const int MA_NOACTIVATE = 3;
        private const int WM_ACTIVATEAPP = 0x001C;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_RBUTTONUP = 0x0205;
        private const int WM_MBUTTONUP = 0x0208;

        /// <summary>A message of the frame sent again to the element the holder names.</summary>
        public static readonly ElementMessage ReDispatchFrameElementMessageMessage = ViewSystem.ElementMessageManager.Register("ReDispatchFrameElementMessage", typeof(EventArgs), new DummyElementMessageTranslator());

        private Point _location;
        private bool _showShadow;
        private SizeGripStyle _sizeGripStyle = SizeGripStyle.Hide;
        private SizeGripMode _sizeGripMode = SizeGripMode.BottomRightConer;
        private SizeGrip _sizeGrip;

        public FrameElementContainer(IElement owner)
        {
            Owner = owner ?? throw new ArgumentNullException(nameof(owner));
            Visible = false;
            owner.Children.Add(this);
        }

        public IElement Owner { get; }

        /// <summary>The holder that shows this frame; it names the element that the frame's messages go to.</summary>
        internal Holder Holder { get; set; }

        public bool ShowShadow
        {
            get { return _showShadow; }
            set
            {
                if (_showShadow != value)
                {
                    _showShadow = value;
                    if (IsHandleCreated)
                        RecreateHandle();
                }
            }
        }

        /// <summary>Whether a context menu may open on the frame.</summary>
        public bool ShowContextMenu { get; set; }

        public SizeGripStyle SizeGripStyle
        {
            get { return _sizeGripStyle; }
            set
            {
                _sizeGripStyle = value;
                UpdateSizeGrip();
            }
        }

        public SizeGripMode SizeGripMode
        {
            get { return _sizeGripMode; }
            set
            {
                _sizeGripMode = value;
                UpdateSizeGrip();
            }
        }

        /// <summary>The grip that resizes the frame; null while SizeGripStyle hides it.</summary>
        public System.Windows.Forms.Control SizeGrip => _sizeGrip;

        /// <summary>The grip's bounds in the frame's client coordinates; empty while the grip is hidden.</summary>
        public Rectangle GetSizeGripBounds()
        {
            return _sizeGrip != null && _sizeGrip.Visible ? _sizeGrip.Bounds : Rectangle.Empty;
        }

        /// <summary>The grip's area as a region (empty while the grip is hidden); the caller disposes it.</summary>
        public Region GetSizeGripRegion()
        {
            return new Region(GetSizeGripBounds());
        }

        /// <summary>True while the user drags the size grip.</summary>
        public bool InChangingSizeBySizeGrip => _sizeGrip != null && _sizeGrip.Dragging;

        /// <summary>Raised when another application becomes active while the frame shows.</summary>
        public event EventHandler Deactivated;

        /// <summary>Raised after the frame handled a mouse button release.</summary>
        public event EventHandler AfterProcessMouseUp;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style = WS_POPUP;
                cp.ExStyle |= WS_EX_TOOLWINDOW | WS_EX_TOPMOST | WS_EX_NOACTIVATE;
                cp.Parent = IntPtr.Zero;
                if (_showShadow)
                    cp.ClassStyle |= CS_DROPSHADOW;
                return cp;
            }
        }

        #region IVisual

        Point IVisual.Location
        {
            get { return _location; }
            set
            {
                _location = value;
                if (Visible)
                    PlaceOnScreen();
            }
        }

        Size IVisual.Size
        {
            get { return Size; }
            set { Size = value; }
        }

        bool IVisual.Visible
        {
            get { return Visible; }
            set
            {
                if (value)
                    Show();
                else
                    Hide();
            }
        }

        bool IVisual.Contains(Point point)
        {
            return ClientRectangle.Contains(point);
        }

        /// <summary>The frame paints itself in its own window, not in its owner.</summary>
        void IVisual.Paint(PaintContext context, Rectangle clipRectangle)
        {
        }

        /// <summary>The location in the owner's coordinates.</summary>
        public new Point Location
        {
            get { return _location; }
            set { ((IVisual)this).Location = value; }
        }

        #endregion

        /// <summary>Puts the window at the owner's place on the screen plus Location.</summary>
        private void PlaceOnScreen()
        {
            IElement owner = Owner;
            Point inContainer = DisplayDevice.PointElementToContainer(owner, _location);
            System.Windows.Forms.Control host = (owner.Container as IControlElementHost)?.Control;
            Point screen = host != null ? host.PointToScreen(inContainer) : inContainer;
            SetBounds(screen.X, screen.Y, Width, Height, BoundsSpecified.Location);
        }

        /// <summary>Shows the frame at its place without taking the activation.</summary>
        public new void Show()
        {
            PlaceOnScreen();
            UpdateSizeGrip();
            base.Visible = true;
        }

        /// <summary>Shows the frame; with update, it is painted at once.</summary>
        public virtual void Show(bool update)
        {
            Show();
            if (update)
                Update();
        }

        /// <summary>Shows the frame; the animation kind and direction leave the final place and size unchanged.</summary>
        public void Show(FrameAnimationType animationType, FrameAnimationDirection direction)
        {
            Show();
        }

        public new void Hide()
        {
            base.Visible = false;
        }

        public void Hide(FrameAnimationType animationType, FrameAnimationDirection direction)
        {
            Hide();
        }

        private void UpdateSizeGrip()
        {
            if (_sizeGripStyle == SizeGripStyle.Show && _sizeGripMode != SizeGripMode.None)
            {
                if (_sizeGrip == null)
                {
                    _sizeGrip = new SizeGrip(this);
                    Controls.Add(_sizeGrip);
                }
                _sizeGrip.Mode = _sizeGripMode;
                _sizeGrip.PlaceInFrame();
            }
            else if (_sizeGrip != null)
            {
                Controls.Remove(_sizeGrip);
                _sizeGrip.Dispose();
                _sizeGrip = null;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            _sizeGrip?.PlaceInFrame();
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_MOUSEACTIVATE)
            {
                m.Result = (IntPtr)MA_NOACTIVATE;
                return;
            }
            base.WndProc(ref m);
            if (m.Msg == WM_ACTIVATEAPP && m.WParam == IntPtr.Zero)
                Deactivated?.Invoke(this, EventArgs.Empty);
            else if (m.Msg == WM_LBUTTONUP || m.Msg == WM_RBUTTONUP || m.Msg == WM_MBUTTONUP)
                AfterProcessMouseUp?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A grip in a corner or on an edge of a frame; dragging it resizes the frame, moving the
    /// frame as well when the grip is on its top or left.
    /// </summary>
    internal sealed class SizeGrip : System.Windows.Forms.Control
    {
        internal const int GripSize = 12;
        private readonly FrameElementContainer _frame;
        private Point _dragStart;
        private Rectangle _startBounds;

        public SizeGrip(FrameElementContainer frame)
        {
            _frame = frame;
            SetStyle(System.Windows.Forms.ControlStyles.Selectable, false);
        }

        public SizeGripMode Mode { get; set; }

        public bool Dragging { get; private set; }

        private bool Left => Mode == SizeGripMode.TopLeftCorner || Mode == SizeGripMode.LeftBorder || Mode == SizeGripMode.BottomLeftConer;

        private bool Top => Mode == SizeGripMode.TopLeftCorner || Mode == SizeGripMode.TopBorder || Mode == SizeGripMode.TopRightConer;

        private bool Right => Mode == SizeGripMode.TopRightConer || Mode == SizeGripMode.RightBorder || Mode == SizeGripMode.BottomRightConer;

        private bool Bottom => Mode == SizeGripMode.BottomLeftConer || Mode == SizeGripMode.BottomBorder || Mode == SizeGripMode.BottomRightConer;

        public void PlaceInFrame()
        {
            Size size = _frame.ClientSize;
            int x = Left ? 0 : Right ? size.Width - GripSize : 0;
            int y = Top ? 0 : Bottom ? size.Height - GripSize : 0;
            int width = Left || Right ? GripSize : size.Width;
            int height = Top || Bottom ? GripSize : size.Height;
            SetBounds(x, y, width, height);
            Cursor = (Left && Top) || (Right && Bottom) ? Cursors.SizeNWSE
                : (Right && Top) || (Left && Bottom) ? Cursors.SizeNESW
                : Left || Right ? Cursors.SizeWE : Cursors.SizeNS;
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            ControlPaint.DrawSizeGrip(e.Graphics, _frame.BackColor, ClientRectangle);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            Dragging = true;
            Capture = true;
            _dragStart = PointToScreen(e.Location);
            _startBounds = _frame.Bounds;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!Dragging)
                return;
            Point now = PointToScreen(e.Location);
            int dx = now.X - _dragStart.X, dy = now.Y - _dragStart.Y;
            Rectangle bounds = _startBounds;
            if (Right)
                bounds.Width += dx;
            if (Bottom)
                bounds.Height += dy;
            if (Left)
            {
                bounds.X += dx;
                bounds.Width -= dx;
            }
            if (Top)
            {
                bounds.Y += dy;
                bounds.Height -= dy;
            }
            if (bounds.Width >= GripSize && bounds.Height >= GripSize)
                _frame.Bounds = bounds;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Dragging = false;
            Capture = false;
        }
    }
}
