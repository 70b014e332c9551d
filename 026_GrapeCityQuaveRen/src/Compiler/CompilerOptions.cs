namespace GrapeCity.QuaveRen.Compiler
{
    /// <summary>
    /// Describes an error's severity.
    /// </summary>
    internal enum Severity
    {
        /// <summary>
        /// Notification for info.
        /// </summary>
        Info = 1,
        /// <summary>
        /// A warning. Compilation succeeded, but the code contains known quirks.
        /// </summary>
        Warning = 2,
        /// <summary>
        /// A compilation error occured. Compilation has not succeeded.
        /// </summary>
        Error = 3
    }

    /// <summary>
    /// Describes possible languages to compile.
    /// </summary>
    internal enum Language
    {
        /// <summary>
        /// Compiles CSharp code.
        /// </summary>
        CS,
        /// <summary>
        /// Compiles VisualBasic.Net code.
        /// </summary>
        VB
    }
}
