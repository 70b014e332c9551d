using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    using EditMode = GrapeCity.Win.Spread.InputMan.CellType.EditMode;
    /// <summary>
    /// Text editor element used inside the cell editors.
    /// </summary>
    internal interface ITextEditor : IElement, IChaos
    {
        #region Events
        /// <summary>
        /// Raised before a change, so the change can be cancelled.
        /// </summary>
        event TextChangingEventHandler TextChanging;
        event EventHandler TextChanged;
        event EventHandler<EditStatusChangedEventArgs> EditStatusChanged;
        event EventHandler ModifiedChanged;
        event EventHandler InvalidInput;
        /// <summary>
        /// Raised when a key moves out of the editor.
        /// </summary>
        event KeyExitEventHandler KeyExit;
        event EventHandler PreferredSizeChanged;
        #endregion Events

        #region Properties
        Color BackColor { get; set; }

        Color ForeColor { get; set; }

        Color DisabledBackColor { get; set; }

        Color DisabledForeColor { get; set; }

        Color ReadOnlyBackColor { get; set; }

        Color ReadOnlyForeColor { get; set; }

        /// <summary>
        /// Colours used while the editor has focus.
        /// </summary>
        Color ActiveBackColor { get; set; }

        Color ActiveForeColor { get; set; }

        System.Windows.Forms.Padding Padding { get; set; }

        Image BackgroundImage { get; set; }

        ImageLayout BackgroundImageLayout { get; set; }

        ContentAlignment ContentAlignment { get; set; }

        Font Font { get; set; }

        bool Modified { get; set; }

        bool ReadOnly { get; set; }

        EditMode EditMode { get; set; }

        bool HideSelection { get; set; }

        /// <summary>
        /// True moves out of the editor once the last character is typed.
        /// </summary>
        bool ExitOnLastChar { get; set; }

        ExitOnLeftRightKey ExitOnLeftRightKey { get; set; }

        bool CanUndo { get; }

        bool ShowContextMenu { get; set; }

        ContextMenuStrip ContextMenuStrip { get; set; }

        /// <summary>
        /// False skips TextChanging, for changes made in code.
        /// </summary>
        bool NeedRaiseTextChangingEvent { get; set; }

        // Summary:
        //     Gets a Boolean determining whether the text editor Spread.InputMan.CellType.InternalTextEditor
        //     is to overwrite or to enter typed characters.
        //
        // Returns:
        //     True if overwrite is enabled; false for normal mode. Default is false.
        //
        // Remarks:
        //     When the base cell type is TextCellType and overwriting is manually supported,
        //     the overwriting function for single-line editing is supported but overwriting
        //     for multiline editing is not supported. When overwriting is enabled, the typed
        //     characters will be inserted.
        bool OverWrite { get; }
        string Text { get; set; }
        string SelectedText { get; set; }
        int SelectionStart { get; set; }
        int SelectionLength { get; set; }
        #endregion Properties

        #region Methods
        void Copy();
        void Paste();
        void Cut();
        void SelectAll();
        void Select(int start, int length);
        void Clear();
        void AppendText(string text);
        void Undo();
        void ClearUndo();
        void ScrollToCaret();
        /// <summary>
        /// Notify methods pass focus and validation lifecycle events to the editor.
        /// </summary>
        void NotifyEnter();
        void NotifyLeave();
        void NotifyValidating();
        void NotifyValidated();
        /// <summary>
        /// Pair each SuspendLayout with a ResumeLayout.
        /// </summary>
        void SuspendLayout();
        void ResumeLayout();
        void ResumeLayout(bool performLayout);
        #endregion Methods
    }
}
