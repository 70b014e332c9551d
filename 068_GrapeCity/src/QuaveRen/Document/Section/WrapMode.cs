namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Specifies text wrapping mode.
    /// </summary>
    public enum WrapMode
    {
        /// <summary>
        /// NoWrap is zero, so the default is no wrapping.
        /// </summary>
        NoWrap,
        WordWrap,
        CharWrap
    }
}
