using System;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Editor operations the auto-complete feature needs.
    /// </summary>
    internal interface IAutoCompleteEditor
    {
        event EventHandler AutoCompleteKeyInput;

        event EventHandler TextChanged;

        bool AutoCompleteSupported { get; }

        int SelectionStart { get; set; }
        int SelectionLength { get; set; }

        string InputText { get; }

        int Length { get; }

        bool Focused { get; }

        void Select(int start, int length);

        void SelectAll();

        // Editor.SetText.
        void SetText(string displayText);

        /// <summary>
        /// The flag says whether invalid input raises the invalid-input event.
        /// </summary>
        void SetText(string displayText, bool fireInvlidEvent);

        /// <summary>
        /// Notify the editor, auto complete confirm input.
        /// </summary>
        void NotifyAutoCompleteComfirmInput();

        /// <summary>
        /// Check caret is at input text end.
        /// </summary>
        bool IsCaretAtInputTextEnd();

        /// <summary>
        /// Create a Interal AutoComplete Settings using this editor's setting.
        /// </summary>
        AutoComplete CreateAutoCompleteSettings();

        /// <summary>
        /// Gets the width of the initial size of the drop-down list.
        /// </summary>
        int GetDropDownInitWidth();
    }
}
