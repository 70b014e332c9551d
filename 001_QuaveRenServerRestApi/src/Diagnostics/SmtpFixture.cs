/*
 * Sends a sample email to the current user through the configured SMTP settings to confirm that
 * mail delivery works. A missing address or configuration is reported as information, and a
 * malformed address as a warning. Each of these ends the test before anything is sent, and every
 * message here carries e17001.
 */
using System;
using System.Net.Mail;
using QuaveRen.Server.Configuration;
using QuaveRen.Server.Remoting.Diagnostics;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Servicing;

namespace QuaveRen.Server.RestApi.Diagnostics
{
    internal sealed class SmtpFixture
    {
		[DiagnosticTest(Category = Categories.Smtp, AreParametersRequired = true)]
		public void DoTest(string currentUserEmail, IConfiguration configuration)
		{
			MailAddress recipient;
			if (string.IsNullOrEmpty(currentUserEmail))
			{
				DiagAssert.Information(DiagMessage.Create("SMTPRecipientNotSpecified"), DiagMessage.Create("SMTPRecipientNotSpecifiedInfo"), "e17001");
				return;
			}

            if (configuration is null)
            {
                DiagAssert.Information(DiagMessage.Create("SMTPConfigurationNotSpecified"), DiagMessage.Create("SMTPConfigurationNotSpecifiedInfo"), "e17001");
                return;
            }
            
            // MailAddress throws on a malformed address, and that is turned into the warning
            // below.
            try { recipient = new MailAddress(currentUserEmail); }
			catch(Exception)
			{
				DiagAssert.Warning(DiagMessage.Create("SMTPRecipientBadFormat", currentUserEmail), DiagMessage.Create("SMTPRecipientBadFormatInfo"), "e17001");
				return;
			}
           
            using (DiagAssert.Record(DiagMessage.Create("SMTPValid", currentUserEmail), DiagMessage.Create("SMTPInfo")))
            {
				DiagAssert.RecordThat(() =>
				{
					var message = new MailMessage();
					message.To.Add(recipient);
					message.Subject = MailResources.Diag_SmtpSampleSubject;
					message.Body = MailResources.Diag_SmtpSampleMessageBody;
					// The service is built from the Smtp configuration section inside the lambda,
					// so a failure while reading settings or sending is recorded under
					// SMTPNotValid.
					var smtpService = new SmtpService(configuration.Get(ConfigurationSection.Smtp));
					smtpService.Send(message);
				},
				DiagMessage.Create("SMTPNotValid", currentUserEmail),
				DiagMessage.Create("SMTPNotValidInfo"), "e17001");
			}
		}
	}
}
