/*
 * Hosts Element in a separate floating frame anchored to Owner's bottom edge and kept inside the
 * screen working area. ShowFrame raises ShowingFrame, moves the element into the frame, hooks the
 * frame's size, deactivation, mouse-capture and message events, sizes and places the frame, then
 * takes mouse capture. HideFrame undoes those steps and copies the frame's final size back into
 * Size, so the next popup opens at that size. The open popup closes itself on deactivation, on
 * loss of capture or on a mouse-down outside the frame. While it is open, changes to Width, Height
 * or Size resize and re-anchor the live frame.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// 浮动框架的承载者。
    /// </summary>
    internal class NumberPopupHolder : Holder
    {
        #region nested types

        /// <summary>
        /// <see cref="NumberPopupHolder"/>视图框架。
        /// </summary>
        internal class NumberPopupFrame : FrameElementContainer
        {
            public NumberPopupFrame(IElement owner): base(owner)
            {
            }

            protected override CreateParams CreateParams
            {
                get
                {
                    CreateParams cp = base.CreateParams;
                    // Starts from the base frame's window parameters and clears only the 0x8 bit
                    // of the extended style; every other style bit is kept.
                    cp.ExStyle &= (~0x8);
                    return cp;
                }
            }

            // NumberPopupFrameにズーム処理を停止しない
            internal override void OnZoomBegin(GestureEventArgs e)
            {
                // Do Nothing.
            }

            /// <summary>
            /// Like OnZoomBegin and OnZoomEnd, this is left empty, so a zoom gesture on the popup
            /// frame runs none of the base container's zoom handling.
            /// </summary>
            internal override void OnZoom(GestureEventArgs e)
            {
                // Do Nothing.
            }

            internal override void OnZoomEnd(GestureEventArgs e)
            {
                // Do Nothing.
            }
        }

        /// <summary>
        /// Signature of the GetFrameCursor event; OnOpened uses its return value as the frame
        /// cursor.
        /// </summary>
        internal delegate Cursor GetFrameCursorDelegate();
        /// <summary>
        /// Signature of QueryNotifiedTargetElement, which GetNotifiedTargetElement calls in place
        /// of the base lookup when it is set.
        /// </summary>
        internal delegate IElement QueryNofiedTargetElementDelegate(DispatchingElementMessage m);

        #endregion nested types

        #region fields

        /// <summary>
        /// One pixel on every side; this is the initial value of Paddings.
        /// </summary>
        public static readonly Padding DEFAULT_MARGINS = new Padding(1);
        public const int DEFAUT_WIDTH = 0;

        private Padding _paddings = DEFAULT_MARGINS; // アンカー不変で調整する幅
        // setter, validate the value
        private LeftRightAlignment _align;
        /// <summary>
        /// Requested popup width and height. AdjustFrameBeforeShowing applies them to the frame,
        /// and HandleFrameBeforeClosing overwrites them with the frame's size when it closes.
        /// </summary>
        private int _width;
        private int _height;

        /// <summary>
        /// Set only after base.ShowFrame leaves a frame, and cleared as the last step of HideFrame.
        /// It gates CanPerformPopup, the live resizing in the size setters and both
        /// UpdateXWhenShowing methods.
        /// </summary>
        private bool _isPoppedUp; 
        /// <summary>
        /// Hide(bool) sets this before closing, and OnClosed resets it to false after the base
        /// handler runs, so it holds the passed value only during that close.
        /// </summary>
        internal bool IsSyncDataWhenColsePopup;
        /// <summary>
        /// When set, replaces the base rule for picking which element receives a dispatched
        /// message.
        /// </summary>
        public QueryNofiedTargetElementDelegate QueryNotifiedTargetElement;
        #endregion fields

        #region overrides

        protected override FrameElementContainer OnCreateFrame()
        {
            // Supplies the frame subclass above, built against the same owner as the holder.
            return new NumberPopupFrame(this.Owner);
        }

        #endregion overrides

        #region events

        /// <summary>
        /// Raised by ShowFrame before the frame is sized and placed, so a handler can still change
        /// Size or Align for this popup.
        /// </summary>
        public event EventHandler ShowingFrame;
        /// <summary>
        /// If several handlers are attached, invoking the event returns the cursor from the last
        /// handler.
        /// </summary>
        public event GetFrameCursorDelegate GetFrameCursor;

        #endregion events

        #region ctor

        public NumberPopupHolder(IElement owner)
            : base(owner)
        {
        }

        #endregion ctor

        #region properties

        internal virtual bool CanPerformPopup
        {
            get
            {
                // Popping up needs the owner enabled and visible, its container visible, and no
                // popup already open.
                ControlBase parent = this.Owner.Container as ControlBase;
                GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control owner = this.Owner as GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;
                bool parentVisible = ((ControlBase)parent).Visible;
                return owner.Enabled && !IsPoppedUp && parentVisible && owner.Visible;
            }
        }

        public LeftRightAlignment Align
        {
            get { return _align; }
            set
            {
                // Rejects values outside the LeftRightAlignment enum. The new value only affects
                // the next computed anchor and does not move an open frame.
                if (!Enum.IsDefined(typeof(LeftRightAlignment), value))
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(LeftRightAlignment));

                if (value != _align)
                {
                    _align = value;
                }
            }
        }

        public int Width
        {
            get { return _width; }
            set
            {
                if (value != _width)
                {
                    _width = value;

                    // While the popup is open, the frame is resized and re-anchored at once; when
                    // it is closed, the value waits for the next ShowFrame.
                    if (IsPoppedUp)
                        this.InternalUpdateSizeWhenShowing(new Size(value, _height));
                }
            }
        }

        public int Height
        {
            get { return _height; }
            set
            {
                if (value != _height)
                {
                    _height = value;

                    if (IsPoppedUp)
                        this.InternalUpdateSizeWhenShowing(new Size(_width, value));
                }
            }
        }

        public Size Size
        {
            get { return new Size(_width, _height); }
            set
            {
                // Both dimensions are compared together, so assigning the current width and height
                // does nothing.
                if (value != this.Size)
                {
                    _width = value.Width;
                    _height = value.Height;

                    if (IsPoppedUp)
                        this.InternalUpdateSizeWhenShowing(value);
                }
            }
        }

        public bool IsPoppedUp
        {
            get { return _isPoppedUp; }
        }

        public Padding Paddings
        {
            get { return _paddings; }
            set
            {
                if (!value.Equals(_paddings))
                {
                    _paddings = value;
                }
            }
        }

        #endregion properties

        #region methods

        public void Popup(IElement element)
        {
            // Returns quietly instead of throwing when the owner is disabled or hidden, or a popup
            // is already open.
            if (!this.CanPerformPopup)
                return;

            this.Show(element);
        }

        public void Hide(bool isSyncData)
        {
            // The flag is stored before Hide so that close handling can read it; OnClosed clears
            // it afterwards.
            this.IsSyncDataWhenColsePopup = isSyncData;
            this.Hide();
        }

        /// <summary>
        /// 面板显示中时更新显示Location。
        /// </summary>
        /// <param name="newLocation"></param>
        public void UpdateLocationWhenShowing(Point newLocation)
        {
            // Throws while closed, because there is no live frame to move.
            if (!this.IsPoppedUp)
                throw new InvalidOperationException(SR.GetString("NumberPopupHolder.UpdateLocationWhenShowing"));

            this.InternalUpdateLocationWhenShowing(newLocation);
        }

        /// <summary>
        /// 面板显示中时更新显示Size。
        /// </summary>
        /// <param name="newSize"></param>
        public void UpdateSizeWhenShowing(Size newSize)
        {
            if (!this.IsPoppedUp)
                throw new InvalidOperationException("NumberPopupHolder.UpdateSizeWhenShowing");

            this.InternalUpdateSizeWhenShowing(newSize);
        }
        #endregion methods

        #region overrides methods

        protected override void ShowFrame()
        {
            // Applies the same gate as Popup, and a second call while the popup is open returns
            // early.
            if (!this.CanPerformPopup) return;

            if (IsPoppedUp) return;

            // Handlers run before AdjustFrameBeforeShowing reads Size and Align, so their changes
            // apply to this popup.
            this.OnShowingFrame(this, EventArgs.Empty);

            // The element is added, the events are hooked and the frame is placed before
            // base.ShowFrame displays it.
            this.AdjustFrameBeforeShowing();

            base.ShowFrame();

            if (this.HasFrame)
            {
                // Taking capture lets Frame_MouseCaptureChanged close the popup when capture moves
                // elsewhere. The popped-up flag is set only if a frame exists.
                this.Frame.Capture = true;
                this._isPoppedUp = true;
            }
        }

        private void OnShowingFrame(object sender, EventArgs e)
        {
            if (this.ShowingFrame != null) this.ShowingFrame(sender, e);
        }

        protected override void HideFrame()
        {
            // A closed holder ignores further hide requests.
            if (!this._isPoppedUp) return;

            // Unhooking the frame events before capture is released below keeps
            // Frame_MouseCaptureChanged from calling Hide again during this close.
            this.HandleFrameBeforeClosing();

            base.HideFrame();

            // Capture is released only on a frame that is not disposed.
            if (this.HasFrame && !this.Frame.IsDisposed)
            {
                this.Frame.Capture = false;
            }

            this._isPoppedUp = false;
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);

            if (this.HasFrame)
            {
                // With no subscriber, the frame falls back to the default cursor.
                if(this.GetFrameCursor != null)
                    this.Frame.Cursor = this.GetFrameCursor();
                else
                    this.Frame.Cursor = Cursors.Default;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            this.IsSyncDataWhenColsePopup = false;
        }

        #endregion overrides methods

        #region helper methods

        private void AdjustFrameBeforeShowing()
        {
            // The hosted element is a child of the frame only while the popup is open;
            // HandleFrameBeforeClosing removes it.
            this.Frame.Children.Add(this.Element);

            this.RegisterFrameEvents();

            // Frame_SizeChanged is already hooked at this point, so sizing the frame also sizes
            // the hosted element to match.
            this.Frame.Size = this.Size;

            // The location is computed in the owner element's coordinates and then moved to keep
            // the frame on screen.
            Point frameLocation = GetLocationAccrodingToAlign();

            this.AdjustFrameLocation(ref frameLocation);
            
            this.Frame.Location = frameLocation;

            this.Frame.ShowShadow = true;
        }

        /// <summary>
        /// Anchors the popup to the owner's bottom edge. Left lines up the left and bottom edges;
        /// Right lines up the right and bottom edges, so a popup taller than the owner extends
        /// upward. For an owner of 100 by 20 and a Size of 150 by 200, Left gives (0, -180) and
        /// Right gives (-50, -180). With no frame, no IVisual or a Size of 0 by 0, the result is
        /// (0, 0).
        /// </summary>
        private Point GetLocationAccrodingToAlign()
        {
            if (this.HasFrame)
            {
                Point frameLocation = Point.Empty;
                // 计算Frame相对于单元格的位置   
                IVisual bounds = this.Owner.Query<IVisual>();
                Size size = this.Size;

                if (bounds != null && !size.IsEmpty)
                {
                    switch (this.Align)
                    {
                        case LeftRightAlignment.Left:
                            frameLocation = new Point(0, bounds.Size.Height - size.Height - 0);
                            break;
                        case LeftRightAlignment.Right:
                            frameLocation = new Point(
                                (bounds.Size.Width - size.Width) + 0,
                                (bounds.Size.Height - size.Height) + 0);
                            break;
                    }
                }

                return frameLocation;
            }

            return Point.Empty;
        }

        /// <summary>
        /// Keeps a location given in owner-element coordinates inside the working area of the
        /// screen that holds the container. The working area is mapped from screen coordinates to
        /// container client coordinates and then into the owner element's coordinates, so every
        /// comparison happens in one space. Each check reads frameRectangle, which is built from
        /// the incoming location, not from the location as already changed.
        /// </summary>
        private void AdjustFrameLocation(ref Point frameLocation)
        {
            var frameRectangle = new Rectangle(frameLocation, this.Size);

            System.Windows.Forms.Control containerControl = this.Owner.Container as System.Windows.Forms.Control;
            Rectangle screenWorkingAreaInChildClientCoord =
                containerControl != null ?
                    Screen.FromControl(containerControl).WorkingArea :
                    Screen.PrimaryScreen.WorkingArea;

            screenWorkingAreaInChildClientCoord = (this.Owner.Container as System.Windows.Forms.Control).RectangleToClient(screenWorkingAreaInChildClientCoord);
            // 不需要考虑Container的Padding
            Rectangle screenWorkingAreaInChildElementCoord = DisplayDevice.RectangleContainerToElement(this.Owner, screenWorkingAreaInChildClientCoord);

            // 向下显示超出屏幕
            if (frameLocation.Y < screenWorkingAreaInChildElementCoord.Top && frameRectangle.Height < screenWorkingAreaInChildElementCoord.Height)
            {
                // When the top sticks out and the frame fits in the area's height, the frame
                // shifts down so its top meets the area's top.
                frameLocation.Y += screenWorkingAreaInChildElementCoord.Top - frameRectangle.Top;
            }

            // 用户提问：显示在上面，sheet的上边超出了菜单
            if (frameRectangle.Height >= screenWorkingAreaInChildElementCoord.Height)
            {
                // A frame at least as tall as the working area is placed so its bottom meets the
                // area's bottom, with the excess above. For an area top of 0, an area height of
                // 500 and a frame 600 high, Y becomes -100.
                frameLocation.Y = screenWorkingAreaInChildElementCoord.Y - (frameRectangle.Height - screenWorkingAreaInChildElementCoord.Height);
            }

            // left
            if (frameRectangle.Left < screenWorkingAreaInChildElementCoord.Left)
            {
                frameLocation.X = screenWorkingAreaInChildElementCoord.Left;
            }

            // right
            if (frameRectangle.Right > screenWorkingAreaInChildElementCoord.Right)
            {
                // Right overflow moves the frame left by the amount it sticks out; for a right
                // edge at 1100 and an area right of 1024, X drops by 76.
                frameLocation.X -= (frameRectangle.Right - screenWorkingAreaInChildElementCoord.Right);
            }
        }

        private void HandleFrameBeforeClosing()
        {
            if (!this.HasFrame || this.Frame.IsDisposed) return;

            this.Frame.Children.Remove(Element);

            this.LogoutFrameEvents();

            // Copies the frame's final size, which may have changed while open, into Size.
            // _isPoppedUp is still true here, so if the size differs, the setter also re-anchors
            // the frame once more before it closes.
            this.Size = this.Frame.Size;
        }

        private void RegisterFrameEvents()
        {
            this.Frame.MessagePipe.Processor.Process += new DispatchingElementMessageProcessEventHandler(Processor_Process);
            this.Frame.SizeChanged += new EventHandler(Frame_SizeChanged);
            this.Frame.Deactivated += new EventHandler(Frame_Deactivated);
            this.Frame.MouseCaptureChanged += new EventHandler(Frame_MouseCaptureChanged);
        }

        private void LogoutFrameEvents()
        {
            // Fresh delegate instances remove the handlers added in RegisterFrameEvents, because
            // delegates compare equal by target and method.
            this.Frame.MessagePipe.Processor.Process -= new DispatchingElementMessageProcessEventHandler(Processor_Process);
            this.Frame.SizeChanged -= new EventHandler(Frame_SizeChanged);
            this.Frame.Deactivated -= new EventHandler(Frame_Deactivated);
            this.Frame.MouseCaptureChanged -= new EventHandler(Frame_MouseCaptureChanged);
        }

        private void Frame_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the hosted element's visual the same size as the frame; an element without
            // IVisual is left alone.
            IVisual visual = this.Element.Query<IVisual>();

            if (visual != null)
            {
                visual.Size = this.Frame.Size;
            }
        }

        private void Frame_Deactivated(object sender, EventArgs e)
        {
            // Any deactivation of the frame closes the popup.
            this.Hide();
        }

        private void Processor_Process(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m)
        {
            // A mouse-down whose point lies outside the frame's client rectangle closes the popup;
            // all other messages are ignored here.
            if (m.Message == MouseDevice.MouseDownMessage)
            {
                Point point = new Point((m.Arguments as MouseEventArgs).X, (m.Arguments as MouseEventArgs).Y);
                if (this.HasFrame)
                {
                    if (!this.Frame.ClientRectangle.Contains(point))
                    {
                        this.Hide();
                    }
                }
            }
        }

        private void InternalUpdateLocationWhenShowing(Point newLocation)
        {
            // The caller's location is clamped the same way as the initial one, in owner-element
            // coordinates.
            this.AdjustFrameLocation(ref newLocation);

            this.Frame.Location = newLocation;
        }

        private void InternalUpdateSizeWhenShowing(Size newSize)
        {
            if (!this.HasFrame)
                return;

            // The anchor is computed from the stored Size, which the setters update before calling
            // here. newSize is applied after the location, and Frame_SizeChanged then resizes the
            // hosted element.
            Point frameLocation = this.GetLocationAccrodingToAlign();

            this.AdjustFrameLocation(ref frameLocation);

            this.Frame.Location = frameLocation;
            this.Frame.Size = newSize;
        }

        private void Frame_MouseCaptureChanged(object sender, EventArgs e)
        {
            // Only a loss of capture, not a gain, closes the popup.
            if (this.HasFrame && !this.Frame.Capture)
            {
                this.Hide();
            }
        }

        protected override IElement GetNotifiedTargetElement(DispatchingElementMessage m)
        {
            // A set QueryNotifiedTargetElement delegate fully replaces the base choice.
            if(this.QueryNotifiedTargetElement != null)
                return this.QueryNotifiedTargetElement(m);
            else
                return base.GetNotifiedTargetElement(m);
        }

        #endregion helper methods
    }
}
