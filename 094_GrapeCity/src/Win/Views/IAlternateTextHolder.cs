namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Holds the alternate text shown in place of the real text.
    /// </summary>
    internal interface IAlternateTextHolder
    {
        AbstractAlternateText AlternateText { get; }

        bool IsShowAlternateText { get; }

        /// <summary>
        /// Show alternate text if please.
        /// </summary>
        /// <param name="alternateText"></param>
        void ShowAlternateText(AbstractAlternateText alternateText);

        /// <summary>
        /// Hide alternate text if please.
        /// </summary>
        void HideAlternateText();
    }
}
