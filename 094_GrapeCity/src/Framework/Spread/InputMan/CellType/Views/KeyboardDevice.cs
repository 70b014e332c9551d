namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Input;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;

    /// <summary>
    /// Specifies a <see cref="Cosmic"/> keyboard device in element scope, 
    /// providing input simulation and related operations.
    /// </summary>
    /// <remarks> For internal Use only. </remarks>
    [ComVisible(false)]
    internal abstract class KeyboardDevice : InputDevice
    {
        /// <summary>
        /// Specifies the key press virtual notification of <see cref="KeyboardDevice"/>.
        /// </summary>
        public static readonly ElementMessage KeyPressMessage
            = ViewSystem.ElementMessageManager.Register("KeyPress", typeof(System.Windows.Forms.KeyPressEventArgs), new InputElementMessageTranslator());

        /// <summary>
        /// Specifies the key down virtual notification of <see cref="KeyboardDevice"/>.
        /// </summary>
        public static readonly ElementMessage KeyDownMessage
            = ViewSystem.ElementMessageManager.Register("KeyDown", typeof(System.Windows.Forms.KeyEventArgs), new InputElementMessageTranslator());

        /// <summary>
        /// Specifies the key up virtual notification of <see cref="KeyboardDevice"/>.
        /// </summary>
        public static readonly ElementMessage KeyUpMessage
            = ViewSystem.ElementMessageManager.Register("KeyUp", typeof(System.Windows.Forms.KeyEventArgs), new InputElementMessageTranslator());

        /// <summary>
        /// Specifies the got focus virtual notification of <see cref="KeyboardDevice"/>.
        /// </summary>
        public static readonly ElementMessage GotFocusMessage
            = ViewSystem.ElementMessageManager.Register("GotFocus", typeof(EventArgs), new InputElementMessageTranslator());

        /// <summary>
        /// Specifies the losted focus virtual notification of <see cref="KeyboardDevice"/>.
        /// </summary>
        public static readonly ElementMessage LostFocusMessage
            = ViewSystem.ElementMessageManager.Register("LostFocus", typeof(EventArgs), new InputElementMessageTranslator());

        /// <summary>
        /// Same rule as for the mouse device: IsKeyboardMessage treats every id from KeyPress
        /// through LostFocus as keyboard input, so the registration order above defines the range
        /// and new keyboard messages must be registered between these two.
        /// </summary>
        private static uint _minMessageId = KeyPressMessage.Id;
        /// <summary>
        /// Any message registered elsewhere between these ids would also pass the range test.
        /// </summary>
        private static uint _maxMessageId = LostFocusMessage.Id;

        /// <summary>
        /// Indicates whether the specified message object is keyboard message.
        /// </summary>
        /// <param name="message">The specified <see cref="ElementMessage"/>.</param>
        /// <returns>If the specified message object is keyboard message, return true;otherwise,false.</returns>
        public static bool IsKeyboardMessage(ElementMessage message)
            => message.Id >= _minMessageId && message.Id <= _maxMessageId;

        #region Construct

        /// <summary>
        /// Construct instance.
        /// </summary>
        internal KeyboardDevice(IElementContainer owner)
            : base(owner)
        {

        }

        #endregion

        #region Members

        /// <summary>
        /// Gets the key-modifier keys (SHIFT, CTRL, and ALT) that are currently pressed.
        /// </summary>
        public abstract Keys Modifiers { get; }

        /// <summary>
        /// Gets or sets the <see cref="IElement"/> that focused in current keyboard device.
        /// </summary>
        public abstract IElement FocusedElement { get; set; }

        /// <summary>
        /// Gets the value that determines whether the control has input focus.
        /// </summary>
        public abstract Boolean Focused { get; }

        /// <summary>
        /// Attempts to put the focus on the control.
        /// </summary>
        /// <returns>true if the focus was sucessful; otherwise, false.</returns>
        public abstract bool Focus();

        #endregion
    }
}
