namespace GrapeCity.QuaveRen.Toolbar
{
    /// <summary>
    /// Defines the color theme to be used by the toolbar control.
    /// </summary>
    public enum ColorTheme
    {
        /// <summary>
        /// The toolbar displays with its normal theme.
        /// </summary>
        Normal,
        /// <summary>
        /// The toolbar displays with the current system theme.
        /// </summary>
        SystemTheme
    }
}
