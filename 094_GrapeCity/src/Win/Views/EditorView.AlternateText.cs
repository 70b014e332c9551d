namespace GrapeCity.Win.Views
{
    /// <summary>
    /// The text box editor's placeholder texts (shown while its text is empty: NullAlternateText always, NullDisplayAlternateText
    /// only while the user is not editing) and the editing state they test, as the fields editor keeps it.
    /// </summary>
    internal partial class EditorView
    {
        private TextBoxNullAlternateText _nullAlternateText;
        private TextBoxNullDisplayAlternateText _nullDisplayAlternateText;
        private bool _entered;
        private bool _isEditing;

        internal TextBoxNullAlternateText NullAlternateText
        {
            get { return _nullAlternateText ?? (_nullAlternateText = new TextBoxNullAlternateText(this)); }
        }

        internal TextBoxNullDisplayAlternateText NullDisplayAlternateText
        {
            get { return _nullDisplayAlternateText ?? (_nullDisplayAlternateText = new TextBoxNullDisplayAlternateText(this)); }
        }

        /// <summary>Whether a placeholder text may show at all (editors that show no text, such as an image-only combo, say no).</summary>
        public virtual bool CanShowAlternateText
        {
            get { return true; }
        }

        /// <summary>Whether the user is editing: from the first change after entering until leaving.</summary>
        public bool IsEditing
        {
            get { return _isEditing; }
        }

        private void UpdateEditingState(bool entered, bool changed)
        {
            _entered = entered;
            _isEditing = entered && (_isEditing || changed);
        }
    }
}
