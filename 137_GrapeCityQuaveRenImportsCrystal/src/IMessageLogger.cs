namespace GrapeCity.QuaveRen.Imports.Crystal
{
    /// <summary>
    /// Represents severity level of the Crystal Import messages.
    /// </summary>
    public enum MessageSeverity
    {
        /// <summary>
        /// Specifies an exception that could be avoided.
        /// </summary>
        Warning,

        /// <summary>
        /// Specifies an exception that could not be avoided.
        /// </summary>
        Error
    }

    internal interface IMessageLogger
    {
        /// <summary>
        /// Helper calls this for every element it cannot convert, or can convert only in part, and
        /// never passes Error.
        /// </summary>
        void LogImportMessage(MessageSeverity severity, string messageText);
    }
}
