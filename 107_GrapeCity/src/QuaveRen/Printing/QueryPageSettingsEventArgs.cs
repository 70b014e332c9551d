namespace GrapeCity.QuaveRen.Printing
{
    /// <summary>
    /// Provides data for the <see cref="E:GrapeCity.QuaveRen.Printing.Printer.QueryPageSettings" /> event.
    /// </summary>
    public class QueryPageSettingsEventArgs : PrintEventArgs
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryPageSettingsEventArgs" /> class.
        /// </summary>
        /// <param name="pageSettings">The page settings.</param>
        public QueryPageSettingsEventArgs(IPageSettings pageSettings)
        {
            // This overload leaves PrintAction at its default value; use the other overload to
            // record the triggering action.
            PageSettings = pageSettings;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryPageSettingsEventArgs" /> class.
        /// </summary>
        /// <param name="pageSettings">The page settings.</param>
        /// <param name="printAction">The print action.</param>
        public QueryPageSettingsEventArgs(IPageSettings pageSettings, PrintAction printAction)
            : base(printAction)
        {
            // PageSettings stays writable, so a handler can replace the settings object for the
            // upcoming page.
            PageSettings = pageSettings;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the page settings to use for the upcoming page.
        /// </summary>
        public IPageSettings PageSettings { get; set; }

        #endregion

    }
}
