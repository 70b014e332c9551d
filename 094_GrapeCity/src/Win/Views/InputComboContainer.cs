using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using GrapeCity.Win.Spread.InputMan.CellType;
using DropDown = GrapeCity.Win.Spread.InputMan.CellType.DropDown;

namespace GrapeCity.Win.Views
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Views;
    /// <summary>
    /// An input container with a drop-down: its drop-down button (or Alt+Down, F4) opens a holder
    /// window below the editor that shows the element the subclass creates (a calendar, a picker,
    /// a calculator, an editor), and closing it hands the element's data back to the editor.
    /// </summary>
    internal abstract class InputComboContainer : InputContainer
    {
        private static readonly object EventDropDownOpening = new object();
        private static readonly object EventDropDownOpened = new object();
        private static readonly object EventDropDownClosing = new object();
        private static readonly object EventDropDownClosed = new object();

        private DropDownDialog _holder;
        private IElement _dropDownElement;
        private DropDown _dropDown;
        private bool _syncDataOnClose;

        #region Events

        public event EventHandler<DropDownOpeningEventArgs> DropDownOpening
        {
            add { Events.AddHandler(EventDropDownOpening, value); }
            remove { Events.RemoveHandler(EventDropDownOpening, value); }
        }

        public event EventHandler DropDownOpened
        {
            add { Events.AddHandler(EventDropDownOpened, value); }
            remove { Events.RemoveHandler(EventDropDownOpened, value); }
        }

        public event EventHandler<DropDownClosingEventArgs> DropDownClosing
        {
            add { Events.AddHandler(EventDropDownClosing, value); }
            remove { Events.RemoveHandler(EventDropDownClosing, value); }
        }

        public event EventHandler DropDownClosed
        {
            add { Events.AddHandler(EventDropDownClosed, value); }
            remove { Events.RemoveHandler(EventDropDownClosed, value); }
        }

        protected virtual void OnDropDownOpening(DropDownOpeningEventArgs e)
        {
            (Events[EventDropDownOpening] as EventHandler<DropDownOpeningEventArgs>)?.Invoke(this, e);
        }

        protected virtual void OnDropDownOpened(EventArgs e)
        {
            (Events[EventDropDownOpened] as EventHandler)?.Invoke(this, e);
        }

        protected virtual void OnDropDownClosing(DropDownClosingEventArgs e)
        {
            (Events[EventDropDownClosing] as EventHandler<DropDownClosingEventArgs>)?.Invoke(this, e);
        }

        protected virtual void OnDropDownClosed(EventArgs e)
        {
            (Events[EventDropDownClosed] as EventHandler)?.Invoke(this, e);
        }

        #endregion

        #region Drop-down settings and parts

        /// <summary>The drop-down settings, created by <see cref="CreateDropDown"/> on first use.</summary>
        public DropDown DropDown
        {
            get
            {
                if (_dropDown == null)
                {
                    _dropDown = CreateDropDown();
                    _dropDown.PropertyChanged += DropDownDataPack_PropertyChanged;
                    ApplyDropDownSettings();
                }
                return _dropDown;
            }
        }

        internal virtual DropDown CreateDropDown()
        {
            return new DropDown();
        }

        /// <summary>Applies a changed drop-down setting to the holder.</summary>
        protected virtual void DropDownDataPack_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ApplyDropDownSettings();
        }

        private void ApplyDropDownSettings()
        {
            if (_holder == null || _dropDown == null)
                return;
            _holder.AllowResize = _dropDown.AllowResize;
            _holder.ShowShadow = _dropDown.ShowShadow;
            _holder.OpeningAnimation = ConvertFrameworkType.ToFrameworkType(_dropDown.OpeningAnimation);
            _holder.ClosingAnimation = ConvertFrameworkType.ToFrameworkType(_dropDown.ClosingAnimation);
            switch (_dropDown.Direction)
            {
                case GrapeCity.Win.Spread.InputMan.CellType.DropDownDirection.Up:
                case GrapeCity.Win.Spread.InputMan.CellType.DropDownDirection.AboveLeft:
                case GrapeCity.Win.Spread.InputMan.CellType.DropDownDirection.AboveRight:
                    _holder.Direction = Framework.Spread.InputMan.CellType.Views.DropDownDirection.Up;
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.DropDownDirection.Left:
                    _holder.Direction = Framework.Spread.InputMan.CellType.Views.DropDownDirection.Left;
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.DropDownDirection.Right:
                    _holder.Direction = Framework.Spread.InputMan.CellType.Views.DropDownDirection.Right;
                    break;
                default:
                    _holder.Direction = Framework.Spread.InputMan.CellType.Views.DropDownDirection.Down;
                    break;
            }
        }

        /// <summary>The window the drop-down element is shown in, created on first use.</summary>
        internal DropDownDialog Holder
        {
            get
            {
                if (_holder == null)
                {
                    _holder = CreateDropDownDialog();
                    _holder.Opened += Holder_Opened;
                    _holder.Closing += Holder_Closing;
                    _holder.Closed += Holder_Closed;
                    ApplyDropDownSettings();
                }
                return _holder;
            }
        }

        protected virtual DropDownDialog CreateDropDownDialog()
        {
            return new DropDownDialog(this, false);
        }

        /// <summary>The element the drop-down shows.</summary>
        internal IElement DroppedDownElement
        {
            get
            {
                if (_dropDownElement == null)
                    _dropDownElement = CreateDropDownElement();
                return _dropDownElement;
            }
        }

        /// <summary>The element the drop-down shows; null (no drop-down content) unless a view supplies one.</summary>
        protected virtual IElement CreateDropDownElement()
        {
            return null;
        }

        /// <summary>Shows another element in the drop-down (the calendar or the picker of a date editor).</summary>
        internal void ReplaceDropDownElement(IElement element)
        {
            _dropDownElement = element;
            if (_holder != null && _holder.DroppedDown)
                _holder.Show(element);
        }

        /// <summary>The size the drop-down opens with; the settings' size when it has one.</summary>
        protected virtual Size GetDropDownPreferredSize()
        {
            if (_dropDown != null && !_dropDown.Size.IsEmpty)
                return _dropDown.Size;
            return (DroppedDownElement as GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual)?.Size ?? new Size(Width, Width);
        }

        #endregion

        #region Opening and closing

        /// <summary>Whether the drop-down is open.</summary>
        public bool IsDropped
        {
            get { return _holder != null && _holder.DroppedDown; }
        }

        public bool DroppedDown
        {
            get { return IsDropped; }
            set
            {
                if (value == IsDropped)
                    return;
                if (value)
                    PerformDropDown();
                else
                    PerformCloseUp(false);
            }
        }

        /// <summary>Whether PerformDropDown opens the drop-down: not open yet, enabled, and the settings allow it.</summary>
        protected bool CanPerformDropDown
        {
            get { return !IsDropped && Enabled && (_dropDown == null || _dropDown.AllowDrop); }
        }

        /// <summary>Opens the drop-down, unless the settings forbid it or an Opening handler cancels.</summary>
        public virtual void PerformDropDown()
        {
            if (!CanPerformDropDown)
                return;
            DropDownOpeningEventArgs e = new DropDownOpeningEventArgs();
            OnDropDownOpening(e);
            if (e.Cancel)
                return;
            SyncDataBeforeShowFrame(true);
            Holder.Size = GetDropDownPreferredSize();
            Holder.Show(DroppedDownElement);
            ProcessGottenPreferredSizeGripMode();
        }

        /// <summary>Closes the drop-down without taking its data.</summary>
        public void PerformCloseUp()
        {
            PerformCloseUp(false);
        }

        /// <summary>Closes the drop-down; with syncData its data goes back to the editor.</summary>
        public virtual void PerformCloseUp(bool syncData)
        {
            if (!IsDropped)
                return;
            _syncDataOnClose = syncData;
            try
            {
                _holder.Hide();
            }
            finally
            {
                _syncDataOnClose = false;
            }
        }

        /// <summary>Brings the drop-down element up to date with the editor before it is shown.</summary>
        protected virtual void SyncDataBeforeShowFrame(bool needSyncData)
        {
        }

        /// <summary>The data the drop-down hands back when it closes with its data taken.</summary>
        protected virtual object GetSyncDataWhenClosingDropDownWindow()
        {
            return null;
        }

        /// <summary>Whether closing now takes the drop-down's data.</summary>
        protected bool IsSyncDataOnClose
        {
            get { return _syncDataOnClose; }
        }

        /// <summary>Tells the container the holder has chosen its size grip place.</summary>
        protected virtual void ProcessGottenPreferredSizeGripMode()
        {
        }

        /// <summary>Tells the container the holder was resized by its size grip.</summary>
        protected virtual void ProcessHolderSizeChanged()
        {
            if (_dropDown != null && _holder != null && _dropDown.AllowResize)
                _dropDown.Size = _holder.Size;
        }

        private void Holder_Opened(object sender, EventArgs e)
        {
            OnDropDownOpened(e);
        }

        private void Holder_Closing(object sender, CancelEventArgs e)
        {
            // The drop-down's data is read before the close is announced, so the closing handlers write it back.
            object value = _syncDataOnClose ? GetSyncDataWhenClosingDropDownWindow() : null;
            DropDownClosingEventArgs args = new DropDownClosingEventArgs(e.Cancel, _syncDataOnClose, value);
            OnDropDownClosing(args);
            e.Cancel = args.Cancel;
        }

        private void Holder_Closed(object sender, EventArgs e)
        {
            OnDropDownClosed(e);
        }

        /// <summary>The drop-down button toggles the drop-down.</summary>
        protected override void DropDownButtonDefaultBehavior_MouseDown(object sender, MouseEventArgs e)
        {
            base.DropDownButtonDefaultBehavior_MouseDown(sender, e);
            if (e.Button != MouseButtons.Left)
                return;
            if (IsDropped)
                PerformCloseUp(false);
            else
                PerformDropDown();
        }

        /// <summary>Alt+Down and F4 open or close the drop-down; Escape closes it.</summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e, ElementMessageContext context)
        {
            base.OnPreviewKeyDown(e, context);
            if (context.Handled)
                return;
            if ((e.KeyCode == Keys.Down && e.Alt) || (e.KeyCode == Keys.F4 && !e.Alt))
            {
                if (IsDropped)
                    PerformCloseUp(true);
                else
                    PerformDropDown();
                context.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape && IsDropped)
            {
                PerformCloseUp(false);
                context.Handled = true;
            }
        }

        protected override void OnPreviewMouseWheel(MouseEventArgs e, ElementMessageContext context)
        {
            bool handled = IsDropped ? ProcessMouseWheelWhenDropped(e) : ProcessMouseWheelWhenNotDropped(e);
            if (handled)
                context.Handled = true;
            else
                base.OnPreviewMouseWheel(e, context);
        }

        protected virtual bool ProcessMouseWheelWhenDropped(MouseEventArgs e)
        {
            return false;
        }

        protected virtual bool ProcessMouseWheelWhenNotDropped(MouseEventArgs e)
        {
            return false;
        }

        /// <summary>Whether a point of the drop-down's frame is outside its content (border, grip).</summary>
        public virtual bool NonclientHitTestInDropDown(FrameElementContainer frame, Point point)
        {
            return Visual.HitTest(frame, point) == null;
        }

        /// <summary>The control the container sits in got the focus.</summary>
        internal virtual void ProcessControlEnterEvent()
        {
        }

        /// <summary>The control the container sits in lost the focus: the drop-down closes.</summary>
        internal virtual void ProcessControlLeaveEvent()
        {
            if (IsDropped && !(_holder.HasFrame && _holder.Frame.ContainsFocus))
                PerformCloseUp(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_holder != null)
                {
                    _holder.Opened -= Holder_Opened;
                    _holder.Closing -= Holder_Closing;
                    _holder.Closed -= Holder_Closed;
                    _holder.Dispose();
                    _holder = null;
                }
                if (_dropDown != null)
                    _dropDown.PropertyChanged -= DropDownDataPack_PropertyChanged;
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>The window of an input container's drop-down.</summary>
        internal class DropDownDialog : DropDownHolder
        {
            public DropDownDialog(IElement owner, bool destroyFrameAtOnceAfterClosing)
                : base(owner, destroyFrameAtOnceAfterClosing)
            {
            }

            public DropDownDialog(IElement owner)
                : this(owner, false)
            {
            }

            /// <summary>The smallest drop-down frame: the size its size grip still drags it to (SizeGrip.GripSize square).</summary>
            internal static Size GetMinSize()
            {
                return new Size(SizeGrip.GripSize, SizeGrip.GripSize);
            }

            /// <summary>Whether the drop-down's frame holds the mouse.</summary>
            internal virtual bool Capture
            {
                get { return this.Frame != null && this.Frame.Capture; }
                set
                {
                    if (this.Frame != null)
                        this.Frame.Capture = value;
                }
            }

            /// <summary>Where the size grip of a resizable drop-down sits, as the holder placed it.</summary>
            internal SizeGripMode PreferredSizeGripMode { get; private set; }

            internal SizeGripMode GetSizeGripMode()
            {
                return PreferredSizeGripMode;
            }

            /// <summary>Answers which element receives a message the holder forwards; null keeps the default.</summary>
            internal Func<DispatchingElementMessage, IElement> QueryNotifiedTargetElement;

            protected override IElement GetNotifiedTargetElement(DispatchingElementMessage m)
            {
                IElement target = QueryNotifiedTargetElement?.Invoke(m);
                return target ?? base.GetNotifiedTargetElement(m);
            }

            protected override SizeGripMode GetPreferredFrameSizeGripMode(Point frameLocation, SizeGripMode frameSizeGripMode)
            {
                PreferredSizeGripMode = base.GetPreferredFrameSizeGripMode(frameLocation, frameSizeGripMode);
                return PreferredSizeGripMode;
            }

            /// <summary>Sends a message to the element shown in the drop-down, as if it came from its own window.</summary>
            public void Notify(ElementMessage message, object args, bool synchronously)
            {
                IElement element = Element;
                if (element == null)
                    return;
                if (synchronously)
                    element.Dispatcher.SynchronouslyDispatch(message, args);
                else
                    element.Dispatcher.AsynchronouslyDispatch(message, args);
            }

            /// <summary>The element of the drop-down's frame at a frame point.</summary>
            public IElement HitTest(Point point)
            {
                return HasFrame ? Visual.HitTest(Frame, point) : null;
            }

            /// <summary>Whether an element hit in the frame is outside the drop-down's content.</summary>
            internal bool IsNoneClientTypes(IElement element)
            {
                return element == null || element is FrameElementContainer;
            }
        }
    }
}
