using GrapeCity.Enterprise.Data.Common;
using GrapeCity.Enterprise.Data.DataEngine.Commands;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Query;
using CrEngine = CrystalDecisions.CrystalReports.Engine;
namespace GrapeCity.QuaveRen.Imports.Crystal
{
	/// <summary>
	/// Provides a means for logging import messages.
	/// </summary>
	internal interface IMessageLogger
	{
		/// <summary>
		/// Logs an import message.
		/// </summary>
		/// <param name="severity">A <see cref="MessageSeverity"/> value that indicates the severity.</param>
		/// <param name="messageText">The message text.</param>
		void LogImportMessage(MessageSeverity severity, string messageText);
	}
}
