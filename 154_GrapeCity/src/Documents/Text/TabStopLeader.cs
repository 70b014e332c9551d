namespace GrapeCity.Documents.Text
{
    /// <summary>
    /// Specifies the leader of tab stop
    /// </summary>
    public enum TabStopLeader
    {
        /// <summary>
        /// No text is filled at tab stop position
        /// </summary>
        None,

        /// <summary>
        /// Dot character is filled at tab stop position
        /// </summary>
        Dot,

        /// <summary>
        /// Hyphen character is filled at tab stop position
        /// </summary>
        Hyphen,
        
        /// <summary>
        /// Underline is filled at tab stop position
        /// </summary>
        Underline,

        /// <summary>
        /// Middle dot character is filled at tab stop position
        /// </summary>
        MiddleDot,
    }
}
