using FluentResults;
using PlantControlSystem.Service.DataContracts;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valtatia.PcsService.Common
{
	/// <summary>
	/// Provides access to the notification service.
	/// </summary>
	public interface INotificationService
	{
		/// <summary>
		/// Logs and emails the given messages.
		/// </summary>
		/// <param name="lstErrors">The lst errors.</param>
		/// <param name="lstSuccesses">The lst successes.</param>
		/// <param name="strEmailSubject">The string email subject.</param>
		/// <param name="pspServiceProvider">The PSP service provider.</param>
		/// <param name="blnEnableSuccessMessages">Flag if success messages should be enabled.</param>
		/// <returns>Returns a task.</returns>
		Task LogAndSendEmail(
			List<IError> lstErrors,
			List<ISuccess> lstSuccesses,
			string strEmailSubject,
			IPluginServiceProvider pspServiceProvider,
			bool blnEnableSuccessMessages = false);
	}
}
