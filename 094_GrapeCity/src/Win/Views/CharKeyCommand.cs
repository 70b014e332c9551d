namespace GrapeCity.Win.Views
{
    /// <summary>
    /// One typed text element (a character, a surrogate pair, or a half-width katakana with its sound mark) sent to a
    /// fields editor as one key: it goes in at the caret as the editor takes a typed character.
    /// </summary>
    internal class CharKeyCommand
    {
        private readonly FieldsEditor _editor;
        private readonly string _textElement;

        public CharKeyCommand(FieldsEditor editor, string textElement)
        {
            _editor = editor;
            _textElement = textElement;
        }

        public void Run()
        {
            if (_editor != null && !string.IsNullOrEmpty(_textElement))
                _editor.ProcessTextElement(_textElement);
        }
    }
}
