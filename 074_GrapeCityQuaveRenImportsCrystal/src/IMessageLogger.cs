/*
 * Receives import warnings and errors as severity plus message text.
 */
namespace GrapeCity.QuaveRen.Imports.Crystal
{
	internal interface IMessageLogger
	{
		void LogImportMessage(MessageSeverity severity, string messageText);
	}
}
