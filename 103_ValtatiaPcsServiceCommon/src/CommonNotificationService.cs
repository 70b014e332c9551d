using FluentResults;
using PlantControlSystem.Service.DataContracts;
using System.Collections.Generic;
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;

namespace Valtatia.PcsService.Common
{
	/// <summary>
	/// Logs each error, warning and success of a run through the host's logger and mails the
	/// errors (and, when enabled, the warnings and successes) to the PCS SMTPEmailTo address.
	/// </summary>
	public class CommonNotificationService : INotificationService
	{
		private readonly IPcsConfigService m_PcsConfigProvider;

		public CommonNotificationService(IPcsConfigService pcpPcsConfigProvider)
		{
			m_PcsConfigProvider = pcpPcsConfigProvider;
		}

		public async Task LogAndSendEmail(List<IError> lstErrors, List<ISuccess> lstSuccesses, string strEmailSubject, IPluginServiceProvider pspServiceProvider, bool blnEnableSuccessMessages = false)
		{
			IPluginLoggerService logger = pspServiceProvider.GetService<IPluginLoggerService>();
			StringBuilder sbMailMessage = new StringBuilder();
			StringBuilder sbSuccesses = new StringBuilder();

			foreach (IError error in lstErrors)
			{
				string strError = error is ExceptionalError exceptional
					? $"{error.Message} Exception: {exceptional.Exception.Message} Stack Trace: {exceptional.Exception.StackTrace}"
					: error.Message;
				logger.LogError(strError);
				sbMailMessage.AppendLine("ERROR: " + strError);
			}

			foreach (ISuccess success in lstSuccesses)
			{
				if (success is Warning)
				{
					logger.LogWarning(success.Message);
					sbSuccesses.AppendLine("WARNING: " + success.Message);
				}
				else
				{
					logger.LogInfo(success.Message);
					sbSuccesses.AppendLine("SUCCESS: " + success.Message);
				}
			}

			if (blnEnableSuccessMessages)
				sbMailMessage.Append(sbSuccesses);

			if (sbMailMessage.Length > 0)
			{
				string strConnection = pspServiceProvider.GetService<IPluginDatabaseService>().PcsConnectionString;
				MailMessage mail = new MailMessage { From = new MailAddress((await m_PcsConfigProvider.GetValue("SMTPEmailFrom", strConnection)).Trim()) };
				mail.To.Add((await m_PcsConfigProvider.GetValue("SMTPEmailTo", strConnection)).Trim());
				mail.Subject = strEmailSubject;
				mail.Body = sbMailMessage.ToString();
				mail.IsBodyHtml = false;
				await pspServiceProvider.GetService<IPluginEmailQueueService>().Send(mail);
			}
		}
	}
}
