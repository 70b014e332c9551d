/*
 * Shows and hides a pop-up frame that hosts this holder's element next to its owner, and tracks
 * whether it is open. ShowFrame works out a default location, size-grip mode and animation
 * direction from Direction and Alignment. The GetPreferred* methods then move the rectangle back
 * onto the owner's screen, flipping or sliding as the adjustment flags allow; the location step
 * must run first because it sets the flip flags the other two read. SyncProperties attaches the
 * element and frame handlers when showing and detaches them when hiding, saving the frame size
 * into _size. In non-focused mode the frame holds mouse capture and closes on an outside left
 * click or lost capture; in focused mode it takes focus and closes on deactivation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    internal class DropDownHolder : Holder
    {
        /// <summary>
        /// Vertical adjustment starts with both Flip and Slide set. The horizontal adjustment
        /// starts at the enum's zero value, so its flag tests fail until a caller sets flags.
        /// </summary>
        private DropDownAdjustment _verticalAdjustment = DropDownAdjustment.Flip | DropDownAdjustment.Slide;

        /// <summary>
        /// Direction and Alignment are read together by three parallel switches, which pick the
        /// default frame location, grip mode and animation direction. Each switch only handles the
        /// values it names, so any other combination falls through to that method's fallback
        /// result.
        /// </summary>
        private DropDownDirection _direction;
        private DropDownAlignment _alignment;

        private DropDownAdjustment _horizontalAdjustment;
        private DropDownAnimation _openingAnimation;
        private DropDownAnimation _closingAnimation;
        private bool _allowResize;
        /// <summary>
        /// Set to true just before the frame is shown and to false at the start of hiding. This
        /// guards ShowFrame and HideFrame against repeated calls, and it decides whether Size reads
        /// the live frame or the stored value.
        /// </summary>
        private bool _droppedDown;
        /// <summary>
        /// Size kept while the drop-down is closed, starting at 100 by 300. SyncProperties copies
        /// it onto the frame when showing and reads the frame's size back into it when hiding, so a
        /// user resize carries over to the next opening.
        /// </summary>
        private Size _size = new Size(100, 300);
        /// <summary>
        /// Animation direction chosen when the frame opened. HideFrame mirrors each of its
        /// components to pick the closing direction.
        /// </summary>
        private FrameAnimationDirection _frameAnimationDirection;
        /// <summary>
        /// Created with the holder and disposed in Dispose. Window handles are registered with it
        /// only when the constructor left _useWindowsActivateManager true.
        /// </summary>
        private WindowsActivateManager _activateManager = new WindowsActivateManager();
        /// <summary>
        /// Chooses between two closing models: focus-based closing when true, or mouse-capture and
        /// outside-click closing when false. It is also read when the frame is initialized, to set
        /// ShowContextMenu.
        /// </summary>
        private bool _focusedMode = false;
        private bool _useWindowsActivateManager = true;

        /// <summary>
        /// Set by GetPreferredFrameLocation when a flip is applied, and read by the grip and
        /// animation helpers during the same ShowFrame call. ShowFrame then resets both flags, so
        /// each opening starts unflipped.
        /// </summary>
        private bool _verticalFlipped=false;
        private bool _horizontalFlipped=false;

        /// <summary>
        /// Gets or sets the direction of drop down.
        /// </summary>
        public DropDownDirection Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        /// <summary>
        /// Gets or sets the alignment of down down.
        /// </summary>
        public DropDownAlignment Alignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }

        /// <summary>
        /// Gets or sets the horizontal adjustment of a drop down.
        /// </summary>
        public DropDownAdjustment HorizontalAdjustment
        {
            get { return _horizontalAdjustment; }
            set { _horizontalAdjustment = value; }
        }

        /// <summary>
        /// Gets or sets the vertical adjustment of a drop down.
        /// </summary>
        public DropDownAdjustment VerticalAdjustment
        {
            get { return _verticalAdjustment; }
            set { _verticalAdjustment = value; }
        }

        /// <summary>
        /// Gets or sets the opening animation of a drop down.
        /// </summary>
        public DropDownAnimation OpeningAnimation
        {
            get { return _openingAnimation; }
            set { _openingAnimation = value; }
        }

        /// <summary>
        /// Gets or sets the closing animation of a drop down.
        /// </summary>
        public DropDownAnimation ClosingAnimation
        {
            get { return _closingAnimation; }
            set { _closingAnimation = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether allow resizing the drop down.
        /// </summary>
        public bool AllowResize
        {
            get { return _allowResize; }
            set { _allowResize = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the drop down is display with focused state.
        /// </summary>
        public bool FocusedMode
        {
            get { return _focusedMode; }
            set { _focusedMode = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the drop down is shown.
        /// </summary>
        public bool DroppedDown
        {
            get { return _droppedDown; }
        }

        /// <summary>
        /// Gets or sets the size to the container.
        /// </summary>
        public Size Size
        {
            get
            {
                // While the frame is open, this returns the frame's live size, which reflects any
                // resize made with the size grip. Otherwise it returns the stored size.
                if (this.HasFrame && this.DroppedDown)
                {
                    return this.Frame.Size;
                }
                return _size;
            }
            set
            {
                // While the frame is open the new size goes straight to the frame. Otherwise it is
                // stored, and SyncProperties applies it on the next show.
                if (this.HasFrame && this.DroppedDown)
                {
                    this.Frame.Size = value;
                }
                else
                {
                    _size = value;
                }
            }
        }

        /// <summary>
        /// Passes only the owner to the base class. The activate manager stays enabled, because
        /// _useWindowsActivateManager defaults to true.
        /// </summary>
        public DropDownHolder(IElement owner)
            : base(owner)
        {

        }

        /// <summary>
        /// Forwards the destroy-after-closing choice to the base class and keeps the activate
        /// manager enabled.
        /// </summary>
        public DropDownHolder(IElement owner, bool destroyFrameAtOnceAfterClosing)
            : base(owner, destroyFrameAtOnceAfterClosing)
        {

        }

        /// <summary>
        /// Same as the two-argument form, but also lets the caller turn off handle registration
        /// with the activate manager.
        /// </summary>
        public DropDownHolder(IElement owner, bool destroyFrameAtOnceAfterClosing, bool useWindowsActivateManager)
            : base(owner, destroyFrameAtOnceAfterClosing)
        {
            _useWindowsActivateManager = useWindowsActivateManager;
        }

        /// <summary>
        /// Disposes the activate manager only on an explicit dispose, and always passes the call on
        /// to the base class afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_activateManager != null)
                {
                    _activateManager.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected override void ShowFrame()
        {
            // A second show while the frame is already open does nothing, so handlers are never
            // attached twice.
            if (this.DroppedDown)
            {
                return;
            }

            // Attaching and sizing the frame first matters here, because GetFrameLocation reads
            // the frame's size to centre or right-align it against the owner.
            this.SyncProperties(this.Frame, true);

            // The owner's visual may be null. In that case GetFrameLocation returns Point.Empty
            // and the preferred-location step leaves that point unchanged.
            IVisual ownerVisual = Owner.Query<IVisual>();

            Point location = GetFrameLocation(ownerVisual, this.Frame);
            SizeGripMode sizeGripMode = GetFrameSizeGripMode();
            FrameAnimationDirection animationDirection = GetFrameAnimationDirection();

            // Location has to be adjusted before the other two values, because it sets the flip
            // flags that GetPreferredFrameAnimationDirection and GetPreferredFrameSizeGripMode
            // read.
            location = GetPreferredFrameLocation(location);
            animationDirection = GetPreferredFrameAnimationDirection(location, animationDirection);
            sizeGripMode = GetPreferredFrameSizeGripMode(location, sizeGripMode);

            _frameAnimationDirection = animationDirection;

            this.Frame.Location = location;
            // The grip mode is only pushed to the frame when resizing is allowed. Otherwise the
            // frame keeps whatever grip mode it already had.
            if (AllowResize)
            {
                this.Frame.SizeGripMode = sizeGripMode;
            }
            // Clears the flip flags once they have been used, so the next opening computes them
            // from scratch.
            _verticalFlipped = _horizontalFlipped = false;
            _droppedDown = true;
            // Opens the frame with the chosen animation first. UpdateFrameOnOpened then gives it
            // focus or mouse capture, which the closing handlers depend on.
            this.ShowFrameCore(Frame);
            this.UpdateFrameOnOpened();
        }

        private void ShowFrameCore(FrameElementContainer frame)
        {
            // For Scroll and Slide, only the component along the drop axis is kept. For example,
            // Down with Near alignment gives Down|Right, and Scroll then animates Down only.
            // Extend and Drag keep both components for a diagonal motion. Fade and Center use no
            // direction, and None or any unknown value shows the frame without animation.
            switch (this.OpeningAnimation)
            {
                case DropDownAnimation.Scroll:
                    frame.Show(FrameAnimationType.Scroll, (Direction == DropDownDirection.Down || Direction == DropDownDirection.Up) ? (_frameAnimationDirection & (FrameAnimationDirection.Up | FrameAnimationDirection.Down)) : (_frameAnimationDirection & (FrameAnimationDirection.Left | FrameAnimationDirection.Right)));
                    break;
                case DropDownAnimation.Slide:
                    frame.Show(FrameAnimationType.Slide, (Direction == DropDownDirection.Down || Direction == DropDownDirection.Up) ? (_frameAnimationDirection & (FrameAnimationDirection.Up | FrameAnimationDirection.Down)) : (_frameAnimationDirection & (FrameAnimationDirection.Left | FrameAnimationDirection.Right)));
                    break;
                case DropDownAnimation.Fade:
                    frame.Show(FrameAnimationType.Blend, FrameAnimationDirection.None);
                    break;
                case DropDownAnimation.Extend:
                    frame.Show(FrameAnimationType.Scroll, _frameAnimationDirection);
                    break;
                case DropDownAnimation.Drag:
                    frame.Show(FrameAnimationType.Slide, _frameAnimationDirection);
                    break;
                case DropDownAnimation.Center:
                    frame.Show(FrameAnimationType.Center, FrameAnimationDirection.None);
                    break;
                case DropDownAnimation.None:
                default:
                    frame.Show();
                    break;
            }
        }

        protected override void HideFrame()
        {
            // Hiding an already closed drop-down, or one whose frame no longer exists, does
            // nothing.
            if (!_droppedDown)
            {
                return;
            }
            if (!this.HasFrame)
            {
                return;
            }

            // Detaches the frame handlers and saves the frame size before the closing animation
            // starts. Capture, deactivation and size events raised while the frame hides therefore
            // no longer reach this holder.
            this.SyncProperties(this.Frame, false);

            // Cleared before the frame is hidden, so the Size property switches back to the stored
            // value straight away.
            _droppedDown = false;

            // Mirrors each component of the opening direction so the closing animation runs
            // backwards. For example, Down|Right becomes Up|Left, and None stays None.
            FrameAnimationDirection direction = FrameAnimationDirection.None;
            if ((_frameAnimationDirection & FrameAnimationDirection.Down) != 0)
            {
                direction |= FrameAnimationDirection.Up;
            }
            if ((_frameAnimationDirection & FrameAnimationDirection.Up) != 0)
            {
                direction |= FrameAnimationDirection.Down;
            }
            if ((_frameAnimationDirection & FrameAnimationDirection.Right) != 0)
            {
                direction |= FrameAnimationDirection.Left;
            }
            if ((_frameAnimationDirection & FrameAnimationDirection.Left) != 0)
            {
                direction |= FrameAnimationDirection.Right;
            }

            // Uses the same mapping from animation setting to frame animation type as
            // ShowFrameCore, but with the mirrored direction.
            switch (this.ClosingAnimation)
            {
                case DropDownAnimation.Scroll:
                    this.Frame.Hide(FrameAnimationType.Scroll, (Direction == DropDownDirection.Down || Direction == DropDownDirection.Up) ? (direction & (FrameAnimationDirection.Up | FrameAnimationDirection.Down)) : (direction & (FrameAnimationDirection.Left | FrameAnimationDirection.Right)));
                    break;
                case DropDownAnimation.Slide:
                    this.Frame.Hide(FrameAnimationType.Slide, (Direction == DropDownDirection.Down || Direction == DropDownDirection.Up) ? (direction & (FrameAnimationDirection.Up | FrameAnimationDirection.Down)) : (direction & (FrameAnimationDirection.Left | FrameAnimationDirection.Right)));
                    break;
                case DropDownAnimation.Fade:
                    this.Frame.Hide(FrameAnimationType.Blend, FrameAnimationDirection.None);
                    break;
                case DropDownAnimation.Extend:
                    this.Frame.Hide(FrameAnimationType.Scroll, direction);
                    break;
                case DropDownAnimation.Drag:
                    this.Frame.Hide(FrameAnimationType.Slide, direction);
                    break;
                case DropDownAnimation.Center:
                    this.Frame.Hide(FrameAnimationType.Center, FrameAnimationDirection.None);
                    break;
                case DropDownAnimation.None:
                default:
                    this.Frame.Hide();
                    break;
            }
        }

        protected override void OnDestroyFrame(FrameElementContainer frame)
        {
            ((IElement)frame).Children.Clear();
            this.SyncProperties(frame, false);
            if (_useWindowsActivateManager)
            {
                frame.HandleCreated -= frame_HandleCreated;
                SizeGrip grip = frame.SizeGrip as SizeGrip;
                if (grip != null)
                {
                    grip.HandleCreated -= sizeGrip_HandleCreated;
                }
            }
            base.OnDestroyFrame(frame);
        }

        /// <summary>
        /// The base initialization runs first, because everything after it uses Frame.
        /// </summary>
        protected override void OnInitializeFrame()
        {
            base.OnInitializeFrame();
            // Subscribes to handle creation so the frame's handle and the size grip's handle can
            // be registered once those native windows exist.
            if (_useWindowsActivateManager)
            {
                Frame.HandleCreated += new EventHandler(frame_HandleCreated);
                SizeGrip grip = Frame.SizeGrip as SizeGrip;
                if (grip != null)
                {
                    grip.HandleCreated +=new EventHandler(sizeGrip_HandleCreated);
                }
            }

            // The context menu is enabled only in focused mode. It is set only here, so changing
            // FocusedMode later does not affect a frame that has already been created.
            if (FocusedMode)
            {
                Frame.ShowContextMenu = true;
            }
            else
            {
                Frame.ShowContextMenu = false;
            }
        }

        private void sizeGrip_HandleCreated(object sender, EventArgs e)
        {
            // Registers the size grip's handle on its own, without pairing it with another window
            // handle.
            SizeGrip sizeGrip = sender as SizeGrip;
            if (sizeGrip != null)
            {
                _activateManager.Register(sizeGrip.Handle);
            }
        }

        private void frame_HandleCreated(object sender, EventArgs e)
        {
            // Pairs the current foreground window with the frame's handle. If there is no
            // foreground window, it falls back to the form that contains the owner; for an MDI
            // child this is the MDI parent form. Nothing is registered when no form is found or
            // the form's handle does not exist yet.
            IntPtr hWnd = UnsafeNativeMethods.GetForegroundWindow();
            if (hWnd != IntPtr.Zero)
            {
                _activateManager.Register(hWnd, this.Frame.Handle);
            }
            else
            {
                Control container = Element.GetParent<Control>(this.Owner);
                if (container != null)
                {
                    Form form = container.FindForm();
                    if (form != null)
                    {
                        if (form.IsMdiChild)
                        {
                            form = form.MdiParent;
                        }
                        if (form.IsHandleCreated)
                        {
                            _activateManager.Register(form.Handle, this.Frame.Handle);
                        }
                    }
                }
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Runs the base logic first, then cancels closing while the user is dragging the size
            // grip. This keeps a resize from being cut off partway.
            base.OnClosing(e);
            if ((this.HasFrame) && (this.Frame.InChangingSizeBySizeGrip))
            {
                e.Cancel = true;
            }
        }

        protected virtual void UpdateFrameOnOpened()
        {
            // In focused mode the frame takes keyboard focus, and deactivation later closes it.
            // Otherwise it takes mouse capture, and losing capture or a left click outside it
            // closes it.
            if (this.HasFrame)
            {
                if (FocusedMode)
                {
                    this.Frame.Focus();
                }
                else
                {
                    this.Frame.Capture = true;
                }
            }
        }

        /// <summary>
        /// Gets the preferred frame location.
        /// </summary>
        /// <param name="frameLocation">The frame location.</param>
        protected virtual Point GetPreferredFrameLocation(Point frameLocation)
        {
            // Without an owner visual the location is returned unchanged. Otherwise the frame
            // rectangle is first adjusted on the drop axis, then on the cross axis, in the same
            // coordinates as GetCurrentScreenBounds. While ShowFrame runs the drop-down is not yet
            // open, so this.Size is the stored size, which SyncProperties has just copied onto the
            // frame.
            IVisual ownerVisual = this.Owner.Query<IVisual>();
            if (ownerVisual != null)
            {
                Rectangle rect = new Rectangle(frameLocation, this.Size);

                Rectangle screen = this.GetCurrentScreenBounds();
                switch (Direction)
                {
                    case DropDownDirection.Down:
                        // Example: owner height 20, frame height 300, screen bottom at 200 and
                        // screen top at -100. Y starts at 20 and the bottom at 320 is off screen,
                        // so Flip moves Y to -300. That bottom at 0 now fits, but the top at -300
                        // is above -100, so Slide pins Y to -100 and the flipped flag stays set.
                        if (rect.Bottom > screen.Bottom && (VerticalAdjustment & DropDownAdjustment.Flip) != 0)
                        {
                            rect.Y = -Frame.Size.Height;
                            _verticalFlipped = true;
                        }
                        if (rect.Bottom > screen.Bottom && (VerticalAdjustment & DropDownAdjustment.Slide) != 0)
                        {
                            rect.Y = screen.Bottom - Frame.Size.Height;
                        }
                        if (rect.Top < screen.Top && (VerticalAdjustment & DropDownAdjustment.Slide) != 0)
                        {
                            rect.Y = screen.Top;
                        }
                        break;
                    case DropDownDirection.Up:
                        // A frame that would rise above the screen flips to sit just below the
                        // owner. If it then runs past the bottom, Slide lifts it until it fits.
                        if (rect.Top < screen.Top && (VerticalAdjustment & DropDownAdjustment.Flip) != 0)
                        {
                            rect.Y = ownerVisual.Size.Height;
                            _verticalFlipped = true;
                        }
                        if (rect.Bottom > screen.Bottom && (VerticalAdjustment & DropDownAdjustment.Slide) != 0)
                        {
                            rect.Y = screen.Bottom - Frame.Size.Height;
                        }
                        break;
                    case DropDownDirection.Left:
                    case DropDownDirection.Right:
                        // A drop to the left or right never flips vertically. With Slide set, it
                        // is only moved to fit between the screen's top and bottom edges, and the
                        // top edge wins if the frame is taller than the screen.
                        if ((VerticalAdjustment & DropDownAdjustment.Slide) != 0)
                        {
                            if (rect.Bottom > screen.Bottom)
                            {
                                rect.Y = screen.Bottom - Frame.Size.Height;
                            }
                            if (rect.Top < screen.Top)
                            {
                                rect.Y = screen.Top;
                            }
                        }
                        break;
                }

                switch (Direction)
                {
                    case DropDownDirection.Down:
                    case DropDownDirection.Up:
                        // For vertical drops the horizontal axis is only slid. Right overflow is
                        // corrected first and left overflow second, so the left edge stays on
                        // screen if the frame is wider than the screen.
                        if ((HorizontalAdjustment & DropDownAdjustment.Slide) != 0)
                        {
                            if (rect.Right > screen.Right)
                            {
                                rect.X = screen.Right - Frame.Size.Width;
                            }
                            if (rect.Left < screen.Left)
                            {
                                rect.X = screen.Left;
                            }
                        }
                        break;
                    case DropDownDirection.Left:
                        // A left drop that goes past the screen's left edge flips to the owner's
                        // right side, at X equal to the owner's width. After that, Slide corrects
                        // any overflow that remains on either side.
                        if (rect.Left < screen.Left && (HorizontalAdjustment & DropDownAdjustment.Flip) != 0)
                        {
                            rect.X = ownerVisual.Size.Width;
                            _horizontalFlipped = true;
                        }
                        if (rect.Left < screen.Left && (HorizontalAdjustment & DropDownAdjustment.Slide) != 0)
                        {
                            rect.X = screen.Left;
                        }
                        if (rect.Right > screen.Right && (HorizontalAdjustment & DropDownAdjustment.Slide) != 0)
                        {
                            rect.X = screen.Right - Frame.Size.Width;
                        }
                        break;
                    case DropDownDirection.Right:
                        // A right drop that goes past the screen's right edge flips to the owner's
                        // left side, at X equal to minus the frame width. After that, Slide
                        // corrects any overflow that remains.
                        if (rect.Right > screen.Right && (HorizontalAdjustment & DropDownAdjustment.Flip) != 0)
                        {
                            rect.X = -Frame.Size.Width;
                            _horizontalFlipped = true;
                        }
                        if (rect.Right > screen.Right && (HorizontalAdjustment & DropDownAdjustment.Slide) != 0)
                        {
                            rect.X = screen.Right - Frame.Size.Width;
                        }
                        if (rect.Left < screen.Left && (HorizontalAdjustment & DropDownAdjustment.Slide) != 0)
                        {
                            rect.X = screen.Left;
                        }
                        break;
                }
                return rect.Location;
            }
            return frameLocation;
        }

        /// <summary>
        /// Gets the preferred frame size grip mode according to it's location.
        /// </summary>
        protected virtual SizeGripMode GetPreferredFrameSizeGripMode(Point frameLocation, SizeGripMode frameSizeGripMode)
        {
            // When there is no flip, the default grip mode passed in is returned unchanged. A flip
            // moves the grip to the opposite edge. For example, Down with Near alignment normally
            // uses BottomRightConer, but after a vertical flip the frame sits above the owner and
            // uses TopRightConer instead.
            IVisual ownerVisual = this.Owner.Query<IVisual>();
            if (ownerVisual != null)
            {
                Rectangle rect = new Rectangle(frameLocation, this.Size);

                switch (this.Direction)
                {
                    case DropDownDirection.Down:
                        if (_verticalFlipped)
                        {
                            switch (this.Alignment)
                            {
                                case DropDownAlignment.Near:
                                    frameSizeGripMode = SizeGripMode.TopRightConer;
                                    break;
                                case DropDownAlignment.Center:
                                    frameSizeGripMode = SizeGripMode.TopBorder;
                                    break;
                                case DropDownAlignment.Far:
                                    frameSizeGripMode = SizeGripMode.TopLeftCorner;
                                    break;
                            }
                        }
                        break;
                    case DropDownDirection.Up:
                        if (_verticalFlipped)
                        {
                            switch (this.Alignment)
                            {
                                case DropDownAlignment.Near:
                                    frameSizeGripMode = SizeGripMode.BottomRightConer;
                                    break;
                                case DropDownAlignment.Center:
                                    frameSizeGripMode = SizeGripMode.BottomBorder;
                                    break;
                                case DropDownAlignment.Far:
                                    frameSizeGripMode = SizeGripMode.BottomLeftConer;
                                    break;
                            }
                        }
                        break;
                }
                switch (this.Direction)
                {
                    // A horizontal flip mirrors the grip to the other side. For example, Left with
                    // Near alignment goes from BottomLeftConer to BottomRightConer, and Right with
                    // Center alignment goes from RightBorder to LeftBorder.
                    case DropDownDirection.Left:
                        if (_horizontalFlipped)
                        {
                            switch (this.Alignment)
                            {
                                case DropDownAlignment.Near:
                                    frameSizeGripMode = SizeGripMode.BottomRightConer;
                                    break;
                                case DropDownAlignment.Center:
                                    frameSizeGripMode = SizeGripMode.RightBorder;
                                    break;
                                case DropDownAlignment.Far:
                                    frameSizeGripMode = SizeGripMode.TopRightConer;
                                    break;
                            }
                        }
                        break;
                    case DropDownDirection.Right:
                        if (_horizontalFlipped)
                        {
                            switch (this.Alignment)
                            {
                                case DropDownAlignment.Near:
                                    frameSizeGripMode = SizeGripMode.BottomLeftConer;
                                    break;
                                case DropDownAlignment.Center:
                                    frameSizeGripMode = SizeGripMode.LeftBorder;
                                    break;
                                case DropDownAlignment.Far:
                                    frameSizeGripMode = SizeGripMode.TopLeftCorner;
                                    break;
                            }
                        }
                        break;
                }
            }
            return frameSizeGripMode;
        }

        /// <summary>
        /// Gets the preferred frame animation direction according to it's location.
        /// </summary>
        protected virtual FrameAnimationDirection GetPreferredFrameAnimationDirection(Point frameLocation, FrameAnimationDirection frameAnimationDirection)
        {
            // Returns the default direction unchanged unless a flip happened. A vertical flip
            // reverses the primary component and keeps the alignment component, so Down with Near
            // alignment becomes Up|Right. Center alignment adds no second component.
            IVisual ownerVisual = this.Owner.Query<IVisual>();
            if (ownerVisual != null)
            {
                Rectangle rect = new Rectangle(frameLocation, this.Size);

                switch (this.Direction)
                {
                    case DropDownDirection.Down:
                        if (_verticalFlipped)
                        {
                            frameAnimationDirection = FrameAnimationDirection.Up;
                            switch (this.Alignment)
                            {
                                case DropDownAlignment.Near:
                                    frameAnimationDirection |= FrameAnimationDirection.Right;
                                    break;
                                case DropDownAlignment.Far:
                                    frameAnimationDirection |= FrameAnimationDirection.Left;
                                    break;
                            }
                        }
                        break;
                    case DropDownDirection.Up:
                        if (_verticalFlipped)
                        {
                            frameAnimationDirection = FrameAnimationDirection.Down;
                            switch (this.Alignment)
                            {
                                case DropDownAlignment.Near:
                                    frameAnimationDirection |= FrameAnimationDirection.Right;
                                    break;
                                case DropDownAlignment.Far:
                                    frameAnimationDirection |= FrameAnimationDirection.Left;
                                    break;
                            }
                        }
                        break;
                }
                switch (this.Direction)
                {
                    // A horizontal flip also reverses the vertical component compared with
                    // GetFrameAnimationDirection. For example, Left with Near alignment goes from
                    // Left|Down to Right|Up.
                    case DropDownDirection.Left:
                        if (_horizontalFlipped)
                        {
                            frameAnimationDirection = FrameAnimationDirection.Right;
                            switch (this.Alignment)
                            {
                                case DropDownAlignment.Near:
                                    frameAnimationDirection |= FrameAnimationDirection.Up;
                                    break;
                                case DropDownAlignment.Far:
                                    frameAnimationDirection |= FrameAnimationDirection.Down;
                                    break;
                            }
                        }
                        break;
                    case DropDownDirection.Right:
                        if (_horizontalFlipped)
                        {
                            frameAnimationDirection = FrameAnimationDirection.Left;
                            switch (this.Alignment)
                            {
                                case DropDownAlignment.Near:
                                    frameAnimationDirection |= FrameAnimationDirection.Up;
                                    break;
                                case DropDownAlignment.Far:
                                    frameAnimationDirection |= FrameAnimationDirection.Down;
                                    break;
                            }
                        }
                        break;
                }
            }
            return frameAnimationDirection;
        }

        private Rectangle GetCurrentScreenBounds()
        {
            // Uses the owner's container if it is a Control, or else the nearest parent Control.
            // The bounds of the screen holding that control are converted first to the control's
            // client coordinates, then to the owner element's coordinates. This makes them
            // comparable with the frame rectangle built from GetFrameLocation.
            Control container = this.Owner.Container as Control;
            if (container == null)
            {
                container = Element.GetParent<Control>(this.Owner.Container);
            }
            Rectangle rect = Screen.FromControl(container).Bounds;
            rect = container.RectangleToClient(rect);
            rect = DisplayDevice.RectangleContainerToElement(Owner, rect);

            return rect;
        }

        private FrameAnimationDirection GetFrameAnimationDirection()
        {
            // The primary component follows Direction. Alignment then adds a sideways component:
            // Near adds Right for vertical drops and Down for horizontal drops, Far adds the
            // opposite, and Center adds nothing. An unhandled Direction returns None.
            FrameAnimationDirection frameAnimationDirection = FrameAnimationDirection.None;
            switch (this.Direction)
            {
                case DropDownDirection.Down:
                    frameAnimationDirection = FrameAnimationDirection.Down;
                    switch (this.Alignment)
                    {
                        case DropDownAlignment.Near:
                            frameAnimationDirection |= FrameAnimationDirection.Right;
                            break;
                        case DropDownAlignment.Far:
                            frameAnimationDirection |= FrameAnimationDirection.Left;
                            break;
                    }
                    break;
                case DropDownDirection.Up:
                    frameAnimationDirection = FrameAnimationDirection.Up;
                    switch (this.Alignment)
                    {
                        case DropDownAlignment.Near:
                            frameAnimationDirection |= FrameAnimationDirection.Right;
                            break;
                        case DropDownAlignment.Far:
                            frameAnimationDirection |= FrameAnimationDirection.Left;
                            break;
                    }
                    break;
                case DropDownDirection.Left:
                    frameAnimationDirection = FrameAnimationDirection.Left;
                    switch (this.Alignment)
                    {
                        case DropDownAlignment.Near:
                            frameAnimationDirection |= FrameAnimationDirection.Down;
                            break;
                        case DropDownAlignment.Far:
                            frameAnimationDirection |= FrameAnimationDirection.Up;
                            break;
                    }
                    break;
                case DropDownDirection.Right:
                    frameAnimationDirection = FrameAnimationDirection.Right;
                    switch (Alignment)
                    {
                        case DropDownAlignment.Near:
                            frameAnimationDirection |= FrameAnimationDirection.Down;
                            break;
                        case DropDownAlignment.Far:
                            frameAnimationDirection |= FrameAnimationDirection.Up;
                            break;
                    }
                    break;
            }

            return frameAnimationDirection;
        }

        private SizeGripMode GetFrameSizeGripMode()
        {
            // Puts the grip on the edge facing away from the owner, on the side that is not
            // aligned with it. For example, Down with Near alignment gives BottomRightConer, and
            // Right with Far alignment gives TopRightConer. Any unhandled combination falls back
            // to BottomRightConer.
            switch (Direction)
            {
                case DropDownDirection.Down:
                    switch (this.Alignment)
                    {
                        case DropDownAlignment.Near:
                            return SizeGripMode.BottomRightConer;
                        case DropDownAlignment.Center:
                            return SizeGripMode.BottomBorder;
                        case DropDownAlignment.Far:
                            return SizeGripMode.BottomLeftConer;
                    }
                    break;
                case DropDownDirection.Up:
                    switch (this.Alignment)
                    {
                        case DropDownAlignment.Near:
                            return SizeGripMode.TopRightConer;
                        case DropDownAlignment.Center:
                            return SizeGripMode.TopBorder;
                        case DropDownAlignment.Far:
                            return SizeGripMode.TopLeftCorner;
                    }
                    break;
                case DropDownDirection.Left:
                    switch (this.Alignment)
                    {
                        case DropDownAlignment.Near:
                            return SizeGripMode.BottomLeftConer;
                        case DropDownAlignment.Center:
                            return SizeGripMode.LeftBorder;
                        case DropDownAlignment.Far:
                            return SizeGripMode.TopLeftCorner;
                    }
                    break;
                case DropDownDirection.Right:
                    switch (this.Alignment)
                    {
                        case DropDownAlignment.Near:
                            return SizeGripMode.BottomRightConer;
                        case DropDownAlignment.Center:
                            return SizeGripMode.RightBorder;
                        case DropDownAlignment.Far:
                            return SizeGripMode.TopRightConer;
                    }
                    break;
            }
            return SizeGripMode.BottomRightConer;
        }

        private Point GetFrameLocation(IVisual ownerVisual, IVisual frameVisual)
        {
            // Works out the frame's top-left corner relative to the owner's top-left. Example:
            // owner 120 by 20, frame 100 by 300, Down with Center alignment gives ((120 - 100) /
            // 2, 20), which is (10, 20). Integer division truncates, so an odd difference loses
            // half a pixel. A null visual or an unhandled combination returns Point.Empty.
            if (ownerVisual != null && frameVisual != null)
            {
                switch (Direction)
                {
                    case DropDownDirection.Down:
                        switch (Alignment)
                        {
                            case DropDownAlignment.Near:
                                return new Point(0, ownerVisual.Size.Height);
                            case DropDownAlignment.Center:
                                return new Point((ownerVisual.Size.Width - frameVisual.Size.Width) / 2, ownerVisual.Size.Height);
                            case DropDownAlignment.Far:
                                return new Point(ownerVisual.Size.Width - frameVisual.Size.Width, ownerVisual.Size.Height);
                        }
                        break;
                    case DropDownDirection.Up:
                        switch (Alignment)
                        {
                            case DropDownAlignment.Near:
                                return new Point(0, -frameVisual.Size.Height);
                            case DropDownAlignment.Center:
                                return new Point((ownerVisual.Size.Width - frameVisual.Size.Width) / 2, -frameVisual.Size.Height);
                            case DropDownAlignment.Far:
                                return new Point(ownerVisual.Size.Width - frameVisual.Size.Width, -frameVisual.Size.Height);
                        }
                        break;
                    case DropDownDirection.Left:
                        switch (Alignment)
                        {
                            case DropDownAlignment.Near:
                                return new Point(-frameVisual.Size.Width, 0);
                            case DropDownAlignment.Center:
                                return new Point(-frameVisual.Size.Width, (ownerVisual.Size.Height - frameVisual.Size.Height) / 2);
                            case DropDownAlignment.Far:
                                return new Point(-frameVisual.Size.Width, ownerVisual.Size.Height - frameVisual.Size.Height);
                        }
                        break;
                    case DropDownDirection.Right:
                        switch (Alignment)
                        {
                            case DropDownAlignment.Near:
                                return new Point(ownerVisual.Size.Width, 0);
                            case DropDownAlignment.Center:
                                return new Point(ownerVisual.Size.Width, (ownerVisual.Size.Height - frameVisual.Size.Height) / 2);
                            case DropDownAlignment.Far:
                                return new Point(ownerVisual.Size.Width, ownerVisual.Size.Height - frameVisual.Size.Height);
                        }
                        break;
                }
            }
            return Point.Empty;
        }

        private void SyncProperties(FrameElementContainer frame, bool showing)
        {
            // When showing, a null frame falls back to this.Frame. The element is added to the
            // frame, and the message, size, deactivation, capture and mouse-up handlers are
            // attached.
            if (showing)
            {
                if (frame == null)
                {
                    frame = this.Frame;
                }
                ((IElement)frame).Children.Add(this.Element);
                ((IElementContainer)frame).MessagePipe.Processor.Process += Frame_Process;
                frame.SizeChanged += Frame_SizeChanged;
                frame.Deactivated += Frame_Deactivated;
                frame.MouseCaptureChanged += Frame_MouseCaptureChanged;
                frame.AfterProcessMouseUp += new EventHandler(OnFrameElementContainerAfterProcessMouseUp);

                frame.ShowShadow = this.ShowShadow;
                // Applies the stored size to the frame before the rest of ShowFrame reads the
                // frame's size for positioning.
                frame.Size = Size;

                // Calls the size handler directly, so the hosted element matches the frame and
                // FrameSizeChanged is raised even if setting the size raised no event.
                Frame_SizeChanged(Frame, EventArgs.Empty);

                frame.SizeGripStyle = AllowResize ? SizeGripStyle.Show : SizeGripStyle.Hide;
            }
            else
            {
                // When hiding there is nothing to detach from a missing frame. Removal with new
                // delegates works because C# delegates compare equal by target and method.
                if (frame == null)
                {
                    return;
                }
                ((IElementContainer)frame).MessagePipe.Processor.Process -= Frame_Process;
                frame.SizeChanged -= Frame_SizeChanged;
                frame.Deactivated -= Frame_Deactivated;
                frame.MouseCaptureChanged -= Frame_MouseCaptureChanged;
                frame.AfterProcessMouseUp -= new EventHandler(OnFrameElementContainerAfterProcessMouseUp);

                // Saves the size the frame ended with, which may include a user resize, for the
                // next opening.
                _size = frame.Size;
            }
        }

        private void OnFrameElementContainerAfterProcessMouseUp(object sender, EventArgs e)
        {
            // In focused mode, releasing the mouse button also releases capture, so deactivation
            // is what closes the frame. Otherwise a WM_MOUSEMOVE is sent to the frame at the
            // cursor's current client position, packed into lParam from 16-bit coordinates.
            if (this.FocusedMode)
            {
                ((FrameElementContainer)sender).Capture = false;
            }
            else
            {
                if (HasFrame)
                {
                    Point location = Frame.PointToClient(Control.MousePosition);
                    IntPtr lParam = NumberTranslator.MakeDoubleWord((short)location.X, (short)location.Y);
                    UnsafeNativeMethods.SendMessage(Frame.Handle, NativeConstants.WM_MOUSEMOVE, IntPtr.Zero, lParam);
                }
            }
        }

        /// <summary>Raised when the drop-down's frame has been sized (on opening, or by the size grip).</summary>
        public event EventHandler FrameSizeChanged;

        private void Frame_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the hosted element's visual size equal to the frame's size. The event is still
            // raised when there is no visual or no frame.
            IVisual visual = ((IChaos)Element).Query<IVisual>();
            if (visual != null && HasFrame)
            {
                visual.Size = Frame.Size;
            }
            FrameSizeChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Frame_Process(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m)
        {
            // In non-focused mode, a left mouse-down whose coordinates fall outside the frame's
            // client rectangle closes the drop-down. Other buttons, and clicks inside the frame,
            // are ignored.
            if (!FocusedMode && m.Message == MouseDevice.MouseDownMessage)
            {
                if (((MouseEventArgs)m.Arguments).Button == MouseButtons.Left && HasFrame)
                {
                    if (!Frame.ClientRectangle.Contains(((MouseEventArgs)m.Arguments).X, ((MouseEventArgs)m.Arguments).Y))
                    {
                        this.Hide();
                    }
                }
            }
        }

        private void Frame_Deactivated(object sender, EventArgs e)
        {
            // Only focused mode closes on deactivation. Non-focused mode relies on mouse capture
            // and clicks instead.
            if (this.FocusedMode)
            {
                this.Hide();
            }
        }

        private void Frame_MouseCaptureChanged(object sender, EventArgs e)
        {
            // Forwards to the virtual handler so a subclass can change how losing capture is
            // handled.
            OnFrameMouseCaptureChanged();
        }

        protected virtual void OnFrameMouseCaptureChanged()
        {
            // In non-focused mode, losing mouse capture closes the drop-down, unless the capture
            // was lost because a size-grip resize is in progress.
            if (!this.FocusedMode && this.HasFrame)
            {
                if (!this.Frame.Capture && !this.Frame.InChangingSizeBySizeGrip)
                {
                    this.Hide();
                }
            }
        }
    }
}
