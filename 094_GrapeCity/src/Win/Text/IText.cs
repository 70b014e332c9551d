namespace GrapeCity.Win.Text
{
    /// <summary>
    /// Represents a collection of one or more, selecteable, edit-able strings.
    /// </summary>
    internal interface IText
    {
        /// <summary>
        /// Flat character indexes across the whole text.
        /// </summary>
        int SelectionStart { get; }

        int SelectionEnd { get; }

        string SelectedText { get; }

        void Select(int selectionStart, int selectionEnd);

        string Text { get; }

        int Length { get; }

        /// <summary>
        /// The text is passed by ref so the callee can hand back what it actually took or left
        /// over; check the result flags.
        /// </summary>
        OperationResult SetText(ref string text);

        OperationResult Insert(ref string text);

        OperationResult Replace(ref string text);

        /// <summary>
        /// Removes the current selection.
        /// </summary>
        OperationResult Remove();

        void Clear();
    }
}
