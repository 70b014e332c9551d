namespace GrapeCity.Win.Views
{
    /// <summary>
    /// To provide the method to set
    /// </summary>
    internal interface IField
    {
        /// <summary>
        /// Gets whether the field can input character.
        /// </summary>
        bool IsInputableField { get; }

        /// <summary>
        /// Gets or sets a text.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// The minimum length of the text input in the field.
        /// </summary>
        int MinimumLength { get; }

        /// <summary>
        /// The maximum length of the text that can enter the field.
        /// </summary>
        int MaximumLength { get; }

        /// <summary>
        /// Gets or sets a character(NULL character is not allowed)
        /// used to suggest a text input.
        /// </summary>
        char PromptChar { get; set; }
    }
}
