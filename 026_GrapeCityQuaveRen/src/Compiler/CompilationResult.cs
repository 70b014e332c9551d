namespace GrapeCity.QuaveRen.Compiler
{
    /// <summary>
    /// One compiler diagnostic; line and column come straight from the compiler and are one-based
    /// when set.
    /// </summary>
    internal class CompilationResult
    {
        /// <summary>
        /// Gets or sets the severity of this error.
        /// </summary>
        public Severity Severity { get; set; }
        /// <summary>
        /// Gets or sets the error message of this error.
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Gets or sets the line number where the source of this error exists.
        /// </summary>
        public int LineNumber { get; set; }
        /// <summary>
        /// Gets or sets the column number where the source of this error exists.
        /// </summary>
        public int CharacterNumber { get; set; }
    }
}
