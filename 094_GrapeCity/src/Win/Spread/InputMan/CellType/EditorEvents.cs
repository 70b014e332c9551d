using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    // Event data and small contracts of the input editors, written from their callers.

    public delegate void TextChangingEventHandler(object sender, TextChangingEventArgs e);

    // TextChangingEventArgs stands in DefaultSubItem.cs (with the list items) in the original; it is kept here with its
    // handler so the editors do not wait for the list.
    /// <summary>
    /// Event data for a pending text change: a handler sets Cancel to reject Result, the proposed
    /// new text.
    /// </summary>
    public class TextChangingEventArgs : System.EventArgs
    {
        private bool _cancel;
        private readonly string _result = string.Empty;

        public bool Cancel
        {
            set { this._cancel = value; }
            get { return this._cancel; }
        }
        public string Result
        {
            get { return this._result; }
        }
        public TextChangingEventArgs(bool cancel, string result)
        {
            this._cancel = cancel;
            this._result = result;
        }
    }

    public delegate void KeyExitEventHandler(object sender, KeyExitEventArgs e);

    /// <summary>Raised before a drop-down opens; setting Cancel keeps it closed.</summary>
    public class DropDownOpeningEventArgs : CancelEventArgs
    {
        public DropDownOpeningEventArgs()
        {
        }

        public DropDownOpeningEventArgs(bool cancel)
            : base(cancel)
        {
        }

        /// <summary>Whether a touch opens the drop-down (a combo lays its list out at touch scale then).</summary>
        public bool ByTouch { get; internal set; }
    }

    /// <summary>Raised before a drop-down closes; setting Cancel keeps it open.</summary>
    public class DropDownClosingEventArgs : CancelEventArgs
    {
        public DropDownClosingEventArgs()
        {
        }

        public DropDownClosingEventArgs(bool cancel)
            : base(cancel)
        {
        }

        internal DropDownClosingEventArgs(bool cancel, bool syncData, object value)
            : base(cancel)
        {
            SyncData = syncData;
            Value = value;
        }

        /// <summary>Whether the drop-down's data goes back to the editor when it closes.</summary>
        public bool SyncData { get; set; }

        /// <summary>The drop-down's data.</summary>
        public object Value { get; }
    }

    /// <summary>Raised before a pop-up (such as the calculator) opens; setting Cancel keeps it closed, SyncData says whether its value comes back.</summary>
    public class PopUpOpeningEventArgs : CancelEventArgs
    {
        public PopUpOpeningEventArgs()
        {
        }

        public PopUpOpeningEventArgs(bool syncData)
        {
            SyncData = syncData;
        }

        /// <summary>Whether the pop-up's value goes back to the editor when it closes.</summary>
        public bool SyncData { get; set; }
    }

    /// <summary>Raised before a pop-up closes: whether its value goes back to the editor, and that value.</summary>
    public class PopUpClosingEventArgs : CancelEventArgs
    {
        public PopUpClosingEventArgs(bool syncData, decimal value)
        {
            SyncData = syncData;
            Value = value;
        }

        /// <summary>Whether the pop-up's value is written back to the editor when it closes.</summary>
        public bool SyncData { get; set; }

        /// <summary>The pop-up's value.</summary>
        public decimal Value { get; }
    }

    /// <summary>A cell type used to paint a text that the input cell type has already formatted.</summary>
    internal interface IPaintHelper
    {
        string FormatText { get; set; }
    }
}

namespace GrapeCity.Win.Views
{
    /// <summary>Asks the owner whether a side button paints the visual-style back colour.</summary>
    internal delegate bool ShouldSideButtonViewUseVisualStyleBackColorDelegate();
}
