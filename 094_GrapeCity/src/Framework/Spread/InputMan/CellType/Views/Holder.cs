using System;
using System.ComponentModel;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    /// <summary>
    /// Shows an element (drop-down, tip) in a frame window next to its owner element. The frame is
    /// made on first use by OnCreateFrame; Show and Hide raise Opening/Opened and Closing/Closed
    /// around ShowFrame and HideFrame, and a Closing handler can cancel the hiding.
    /// </summary>
    internal abstract class Holder : IDisposable
    {
        private readonly bool _destroyFrameAtOnceAfterClosing;
        private FrameElementContainer _frame;
        private Element _element;
        private bool _isClosing;

        protected Holder(IElement owner) : this(owner, false)
        {
        }

        protected Holder(IElement owner, bool destroyFrameAtOnceAfterClosing)
        {
            Owner = owner ?? throw new ArgumentNullException(nameof(owner));
            _destroyFrameAtOnceAfterClosing = destroyFrameAtOnceAfterClosing;
        }

        /// <summary>The element the frame is placed against.</summary>
        public IElement Owner { get; }

        /// <summary>The element shown inside the frame.</summary>
        public Element Element
        {
            get { return _element; }
            set { _element = value; }
        }

        public bool HasFrame => _frame != null && !_frame.IsDisposed;

        public FrameElementContainer Frame
        {
            get
            {
                if (!HasFrame)
                {
                    _frame = OnCreateFrame();
                    OnInitializeFrame();
                }
                return _frame;
            }
        }

        /// <summary>True while Hide is running.</summary>
        public bool IsClosing => _isClosing;

        public bool ShowShadow { get; set; } = true;

        public event CancelEventHandler Opening;

        public event EventHandler Opened;

        public event CancelEventHandler Closing;

        public event EventHandler Closed;

        /// <summary>Shows the given element (an Element) in the frame.</summary>
        public void Show(IElement element)
        {
            Element content = element as Element;
            if (element != null && content == null)
                throw new ArgumentException("The element to show must be an Element.", nameof(element));
            _element = content;
            Show();
        }

        public void Show()
        {
            CancelEventArgs e = new CancelEventArgs();
            OnOpening(e);
            if (e.Cancel)
                return;
            ShowFrame();
            OnOpened(EventArgs.Empty);
        }

        public void Hide()
        {
            if (_isClosing)
                return;
            _isClosing = true;
            try
            {
                CancelEventArgs e = new CancelEventArgs();
                OnClosing(e);
                if (e.Cancel)
                    return;
                HideFrame();
                OnClosed(EventArgs.Empty);
                if (_destroyFrameAtOnceAfterClosing)
                    DestroyFrame();
            }
            finally
            {
                _isClosing = false;
            }
        }

        protected virtual FrameElementContainer OnCreateFrame()
        {
            return new FrameElementContainer(Owner);
        }

        /// <summary>Called once the frame is made: the frame keeps the holder so that it can ask where its messages go.</summary>
        protected virtual void OnInitializeFrame()
        {
            _frame.Holder = this;
        }

        protected virtual void OnDestroyFrame(FrameElementContainer frame)
        {
            frame.Holder = null;
            frame.Dispose();
        }

        private void DestroyFrame()
        {
            if (_frame == null)
                return;
            FrameElementContainer frame = _frame;
            _frame = null;
            if (!frame.IsDisposed)
                OnDestroyFrame(frame);
        }

        /// <summary>Shows the frame where it is, with the element inside it.</summary>
        protected virtual void ShowFrame()
        {
            FrameElementContainer frame = Frame;
            if (_element != null && _element.Parent != frame)
                ((IElement)frame).Children.Add(_element);
            frame.ShowShadow = ShowShadow;
            frame.Show();
        }

        protected virtual void HideFrame()
        {
            if (HasFrame)
                _frame.Hide();
        }

        /// <summary>The element that a message arriving at the frame is handed to: the element shown in it.</summary>
        protected virtual IElement GetNotifiedTargetElement(DispatchingElementMessage m)
        {
            return _element;
        }

        internal IElement QueryNotifiedTarget(DispatchingElementMessage m) => GetNotifiedTargetElement(m);

        /// <summary>
        /// Hands a message the owner received (a navigation key, a wheel turn) to the element shown
        /// in the open frame, as if the frame had received it; nothing happens while the frame is
        /// closed. Synchronously sends it through the frame's message pump, otherwise posts it.
        /// </summary>
        public void Notify(ElementMessage message, object arguments, bool synchronously)
        {
            Notify(new DispatchingElementMessage(message, arguments), synchronously);
        }

        public void Notify(DispatchingElementMessage m, bool synchronously)
        {
            if (m == null)
                throw new ArgumentNullException("m");
            if (!HasFrame || !_frame.Visible)
                return;
            m.Context.Source = Owner;
            IElement target = GetNotifiedTargetElement(m);
            if (target != null)
                m.Context.Destination = target;
            if (synchronously)
                _frame.MessagePipe.Pump.Send(m);
            else
                _frame.MessagePipe.Pump.Post(m);
        }

        protected virtual void OnOpening(CancelEventArgs e)
        {
            Opening?.Invoke(this, e);
        }

        protected virtual void OnOpened(EventArgs e)
        {
            Opened?.Invoke(this, e);
        }

        protected virtual void OnClosing(CancelEventArgs e)
        {
            Closing?.Invoke(this, e);
        }

        protected virtual void OnClosed(EventArgs e)
        {
            Closed?.Invoke(this, e);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                DestroyFrame();
        }
    }
}
