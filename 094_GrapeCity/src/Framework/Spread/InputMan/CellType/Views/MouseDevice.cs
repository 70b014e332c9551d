namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;

    /// <summary>
    /// Specifies a <see cref="Cosmic"/> mouse device in element scope, 
    /// providing input simulation and related operations.
    /// </summary>
    /// <remarks> For internal Use only. </remarks>
    [ComVisible(false)]
    internal abstract class MouseDevice : InputDevice
    {
        /// <summary>
        /// Specifies the mouse down virtual notification of mouse device.
        /// </summary>
        public static readonly ElementMessage MouseDownMessage
            = ViewSystem.ElementMessageManager.Register("MouseDown", typeof(MouseEventArgs), new InputElementMessageTranslator());

        /// <summary>
        /// Specifies the mouse up virtual notification of mouse device.
        /// </summary>
        public static readonly ElementMessage MouseUpMessage
            = ViewSystem.ElementMessageManager.Register("MouseUp", typeof(MouseEventArgs), new InputElementMessageTranslator());

        /// <summary>
        /// Specifies the mouse move virtual notification of mouse device.
        /// </summary>
        public static readonly ElementMessage MouseMoveMessage
            = ViewSystem.ElementMessageManager.Register("MouseMove", typeof(MouseEventArgs), new InputElementMessageTranslator());

        /// <summary>
        /// Specifies the mouse wheel virtual notification of mouse device.
        /// </summary>
        public static readonly ElementMessage MouseWheelMessage
            = ViewSystem.ElementMessageManager.Register("MouseWheel", typeof(MouseEventArgs), new InputElementMessageTranslator());

        /// <summary>
        /// Specifies the mouse enter virtual notification of <see cref="MouseDevice"/>.
        /// </summary>
        public static readonly ElementMessage MouseEnterMessage
            = ViewSystem.ElementMessageManager.Register("MouseEnter", typeof(EventArgs), new InputElementMessageTranslator());

        /// <summary>
        /// Specifies the mouse leave virtual notification of <see cref="MouseDevice"/>.
        /// </summary>
        public static readonly ElementMessage MouseLeaveMessage
            = ViewSystem.ElementMessageManager.Register("MouseLeave", typeof(EventArgs), new InputElementMessageTranslator());

        /// <summary>
        /// Specifies the mouse hover virtual notification of <see cref="MouseDevice"/>.
        /// </summary>
        public static readonly ElementMessage MouseHoverMessage
            = ViewSystem.ElementMessageManager.Register("MouseHover", typeof(EventArgs), new InputElementMessageTranslator());

        /// <summary>
        /// Specifies the mouse click virtual notification of <see cref="MouseDevice"/>.
        /// </summary>
        public static readonly ElementMessage MouseClickMessage
            = ViewSystem.ElementMessageManager.Register("MouseClick", typeof(System.Windows.Forms.MouseEventArgs), new InputElementMessageTranslator());

        /// <summary>
        /// Specifies the mouse double click virtual notification of <see cref="MouseDevice"/>.
        /// </summary>
        public static readonly ElementMessage MouseDoubleClickMessage
            = ViewSystem.ElementMessageManager.Register("MouseDoubleClick", typeof(System.Windows.Forms.MouseEventArgs), new InputElementMessageTranslator());

        /// <summary>
        /// Specifies the mouse captured changed virtual notification of <see cref="MouseDevice"/>.
        /// </summary>
        public static readonly ElementMessage MouseCaptureChangedMessage
            = ViewSystem.ElementMessageManager.Register("MouseCaptureChanged", typeof(System.Windows.Forms.MouseEventArgs), new InputElementMessageTranslator());


        /// <summary>
        /// The range check in IsMouseMessage relies on the manager handing out increasing ids in
        /// registration order, so MouseDown must stay the first mouse message registered above and
        /// MouseCaptureChanged the last; a message registered outside this pair would not be
        /// recognised as a mouse message.
        /// </summary>
        private static uint _minMessageId = MouseDownMessage.Id;
        /// <summary>
        /// Static field initializers run in textual order, so these bounds are read only after
        /// every message above has been registered; moving them above the registrations would read
        /// fields that are still null.
        /// </summary>
        private static uint _maxMessageId = MouseCaptureChangedMessage.Id;

        /// <summary>
        /// Indicates whether the specified message object is mouse message.
        /// </summary>
        /// <param name="message">The specified <see cref="ElementMessage"/>.</param>
        /// <returns>If the specified message object is mouse message, return true;otherwise,false.</returns>
        public static bool IsMouseMessage(ElementMessage message)
            => message.Id >= _minMessageId && message.Id <= _maxMessageId;

        #region Construct

        /// <summary>
        /// Construct instance.
        /// </summary>
        internal MouseDevice(IElementContainer owner)
            : base(owner)
        {

        }

        #endregion

        #region Members

        /// <summary>
        /// Gets the mouse buttons currently pressed.
        /// </summary>
        public abstract MouseButtons Buttons { get; }

        /// <summary>
        /// Unlike the other members this one has no summary; it is the pointer location as the
        /// concrete device reports it, and Cursor, CapturedElement and Capture below are likewise
        /// left to subclasses.
        /// </summary>
        public abstract System.Drawing.Point Position { get; }

        /// <summary>
        /// Gets or sets the mouse cursor currently to display.
        /// </summary>
        public abstract Cursor Cursor { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="IElement"/> that captured the mouse device.
        /// </summary>
        public abstract IElement CapturedElement { get; set; }

        /// <summary>
        /// Gets or sets the value that indicates whether capture the mouse.
        /// </summary>
        public abstract bool Capture { get; set; }

        /// <summary>
        /// Gets the <see cref="IElement"/> that the mouse cursor is located.
        /// </summary>
        public abstract IElement HotElement { get; }


        #endregion
    }
}
