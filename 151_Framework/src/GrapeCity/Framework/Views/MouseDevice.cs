using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Framework.Views
{
    /// <summary>
    /// Mouse device of an element container: the mouse messages routed to elements, and the
    /// buttons, position, cursor, capture and hot element as the concrete device reports them.
    /// </summary>
    internal abstract class MouseDevice : InputDeviceBase
    {
        #region Fields

        public static readonly ElementMessage MouseDownMessage;
        public static readonly ElementMessage MouseUpMessage;
        public static readonly ElementMessage MouseMoveMessage;
        public static readonly ElementMessage MouseWheelMessage;
        public static readonly ElementMessage MouseEnterMessage;
        public static readonly ElementMessage MouseLeaveMessage;
        public static readonly ElementMessage MouseHoverMessage;
        public static readonly ElementMessage MouseClickMessage;
        public static readonly ElementMessage MouseDoubleClickMessage;
        public static readonly ElementMessage MouseCaptureChangedMessage;

        private static uint _minMessageId;
        private static uint _maxMessageId;

        #endregion

        #region Constructors

        /// <summary>
        /// Registers the mouse messages one after another, so their ids are consecutive:
        /// IsMouseMessage relies on MouseDown being first and MouseCaptureChanged last.
        /// </summary>
        static MouseDevice()
        {
            MouseDownMessage = SharedEvents.Events.Register("MouseDown", typeof(MouseEventArgs), new InputMessageTranslator());
            MouseUpMessage = SharedEvents.Events.Register("MouseUp", typeof(MouseEventArgs), new InputMessageTranslator());
            MouseMoveMessage = SharedEvents.Events.Register("MouseMove", typeof(MouseEventArgs), new InputMessageTranslator());
            MouseWheelMessage = SharedEvents.Events.Register("MouseWheel", typeof(MouseEventArgs), new InputMessageTranslator());
            MouseEnterMessage = SharedEvents.Events.Register("MouseEnter", typeof(System.EventArgs), new InputMessageTranslator());
            MouseLeaveMessage = SharedEvents.Events.Register("MouseLeave", typeof(System.EventArgs), new InputMessageTranslator());
            MouseHoverMessage = SharedEvents.Events.Register("MouseHover", typeof(System.EventArgs), new InputMessageTranslator());
            MouseClickMessage = SharedEvents.Events.Register("MouseClick", typeof(MouseEventArgs), new InputMessageTranslator());
            MouseDoubleClickMessage = SharedEvents.Events.Register("MouseDoubleClick", typeof(MouseEventArgs), new InputMessageTranslator());
            MouseCaptureChangedMessage = SharedEvents.Events.Register("MouseCaptureChanged", typeof(System.EventArgs), new InputMessageTranslator());

            _minMessageId = MouseDownMessage.Id;
            _maxMessageId = MouseCaptureChangedMessage.Id;
        }

        internal MouseDevice(IElementContainer owner) : base(owner)
        {
        }

        #endregion

        #region Properties

        public abstract MouseButtons Buttons { get; }

        public abstract Point Position { get; }

        public abstract Cursor Cursor { get; set; }

        public abstract IElement CapturedElement { get; set; }

        public abstract bool Capture { get; set; }

        public abstract IElement HotElement { get; }

        #endregion

        #region Methods

        /// <summary>
        /// True when the message id lies in the range of the mouse messages registered above.
        /// </summary>
        public static bool IsMouseMessage(ElementMessage message)
        {
            return message.Id >= _minMessageId && message.Id <= _maxMessageId;
        }

        #endregion
    }
}
