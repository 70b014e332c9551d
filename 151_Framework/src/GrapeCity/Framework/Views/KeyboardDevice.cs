using System.Windows.Forms;

namespace GrapeCity.Framework.Views
{
    /// <summary>
    /// Keyboard device of an element container: the key and focus messages routed to elements,
    /// the modifier keys, and the focused element as the concrete device reports them.
    /// </summary>
    internal abstract class KeyboardDevice : InputDeviceBase
    {
        #region Fields

        public static readonly ElementMessage KeyPressMessage;
        public static readonly ElementMessage KeyDownMessage;
        public static readonly ElementMessage KeyUpMessage;
        public static readonly ElementMessage GotFocusMessage;
        public static readonly ElementMessage LostFocusMessage;

        private static uint _minMessageId;
        private static uint _maxMessageId;

        #endregion

        #region Constructors

        /// <summary>
        /// Registers the keyboard messages one after another, so their ids are consecutive:
        /// IsKeyboardMessage relies on KeyPress being first and LostFocus last.
        /// </summary>
        static KeyboardDevice()
        {
            KeyPressMessage = SharedEvents.Events.Register("KeyPress", typeof(KeyPressEventArgs), new InputMessageTranslator());
            KeyDownMessage = SharedEvents.Events.Register("KeyDown", typeof(KeyEventArgs), new InputMessageTranslator());
            KeyUpMessage = SharedEvents.Events.Register("KeyUp", typeof(KeyEventArgs), new InputMessageTranslator());
            GotFocusMessage = SharedEvents.Events.Register("GotFocus", typeof(System.EventArgs), new InputMessageTranslator());
            LostFocusMessage = SharedEvents.Events.Register("LostFocus", typeof(System.EventArgs), new InputMessageTranslator());

            _minMessageId = KeyPressMessage.Id;
            _maxMessageId = LostFocusMessage.Id;
        }

        internal KeyboardDevice(IElementContainer owner) : base(owner)
        {
        }

        #endregion

        #region Properties

        public abstract Keys Modifiers { get; }

        public abstract IElement FocusedElement { get; set; }

        public abstract bool Focused { get; }

        /// <summary>
        /// Attempts to put the focus on the container; true when it succeeded.
        /// </summary>
        public abstract bool Focus();

        #endregion

        #region Methods

        /// <summary>
        /// True when the message id lies in the range of the keyboard messages registered above.
        /// </summary>
        public static bool IsKeyboardMessage(ElementMessage message)
        {
            return message.Id >= _minMessageId && message.Id <= _maxMessageId;
        }

        #endregion
    }
}
