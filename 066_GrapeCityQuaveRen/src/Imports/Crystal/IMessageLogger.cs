/*
 * Receives import warnings and other messages with a severity.
 */
namespace GrapeCity.QuaveRen.Imports.Crystal
{
    internal interface IMessageLogger
    {
        void LogImportMessage(MessageSeverity severity, string messageText);
    }
}
