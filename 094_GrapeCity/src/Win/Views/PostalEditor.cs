using System;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// The mask editor of the postal code box (PostalView): the postal code fields, and the editor
    /// side of the postal auto-complete, which matches and completes the typed code (the value
    /// without its literals).
    /// </summary>
    internal class PostalEditor : MaskEditor, IAutoCompleteEditor
    {
        public event EventHandler AutoCompleteKeyInput;

        public bool AutoCompleteSupported
        {
            get { return true; }
        }

        /// <summary>The typed code, without the prefix and separator literals.</summary>
        public string InputText
        {
            get { return Value; }
        }

        public int Length
        {
            get { return InputText.Length; }
        }

        public void SetText(string displayText)
        {
            SetText(displayText, false);
        }

        /// <summary>A code the postal fields refuse leaves the value as it was (and raises InvalidInput when asked).</summary>
        public void SetText(string displayText, bool fireInvlidEvent)
        {
            try
            {
                Value = displayText;
            }
            catch (ArgumentException)
            {
                if (fireInvlidEvent)
                    OnInvalidInput(EventArgs.Empty);
            }
        }

        public void NotifyAutoCompleteComfirmInput()
        {
            AutoCompleteKeyInput?.Invoke(this, EventArgs.Empty);
        }

        public bool IsCaretAtInputTextEnd()
        {
            return SelectionStart + SelectionLength == Text.Length;
        }

        public AutoComplete CreateAutoCompleteSettings()
        {
            return new PostalAutoComplete();
        }

        /// <summary>The postal settings' default width (wide enough for a code and its address), else the editor's width.</summary>
        public int GetDropDownInitWidth()
        {
            PostalView view = Parent as PostalView;
            PostalAutoComplete settings = view != null ? view.AutoCompleteSettings : null;
            return settings != null ? settings.DropDownDefaultWidth : Width;
        }
    }
}
