/*
 * Turns lists of FluentResults errors and successes into log entries and one plain-text
 * notification email. The queue, database and logger services are fetched from the supplied
 * provider on each call. Sender and recipient addresses are read from configuration using the
 * database service's connection string, and the finished message is handed to the email queue
 * rather than sent directly. Errors always go into the body, while success and warning lines go in
 * only when the caller enables them.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Net.Mail;
using Valtatia.BusinessCentral.Api.FluentResults;
using Valtatia.PcsService.Common;
using PlantControlSystem.Service.DataContracts;
using FluentResults;
using System.Text.Json;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Responses;

namespace Valtatia.BusinessCentral
{
    public class BusinessCentralNotificationService : Valtatia.PcsService.Common.INotificationService
    {
        /// <summary>
        /// Config lookup used only once a body exists, to read SMTPEmailFrom and SMTPEmailTo.
        /// </summary>
        private readonly IPcsConfigService m_PcsConfigProvider;

        public BusinessCentralNotificationService(IPcsConfigService pcpPcsConfigProvider)
        {
            m_PcsConfigProvider = pcpPcsConfigProvider;
        }

        /// <summary>
        /// Every error is logged and written to the body before any success. With no errors and
        /// blnEnableSuccessMessages false the body stays empty and nothing is queued.
        /// </summary>
        public async Task LogAndSendEmail(List<IError> lstErrors, List<ISuccess> lstSuccesses, string strEmailSubject, IPluginServiceProvider pspServiceProvider, bool blnEnableSuccessMessages = false)
        {
            var isrEmailQueueService = pspServiceProvider.GetService<IPluginEmailQueueService>();
            var pdsServiceProvider = pspServiceProvider.GetService<IPluginDatabaseService>();
            var logger = pspServiceProvider.GetService<IPluginLoggerService>();
            var sbMailMessage = new StringBuilder();
            var sbFailures = new StringBuilder();
            var sbSuccesses = new StringBuilder();
            // First log everything and populate mail message string builder
            foreach (var error in lstErrors)
            {
                // See if it is an error with an exception
                if (error is ErrorWithException dbError)
                {
                    // Flattens the exception into one line, e.g. message "Save failed" with
                    // exception "Timeout" gives "Save failed Exception: Timeout Stack Trace: ...",
                    // and the mail line adds the "ERROR: " prefix.
                    var strMessage = string.Format("{0} Exception: {1} Stack Trace: {2}", error.Message, dbError.ResultException.Message, dbError.ResultException.StackTrace);
                    logger.LogError(strMessage);
                    sbMailMessage.AppendLine(string.Format("ERROR: {0}", strMessage));
                    if (dbError.AccessTokenErrorResponse is not null)
                    {
                        // Serialised as JSON so the token response's fields appear in both the log
                        // and the mail.
                        var strAccessTokenError = string.Format("ERROR: AccessTokenErrorResponse {0}", JsonSerializer.Serialize(dbError.AccessTokenErrorResponse));
                        sbMailMessage.AppendLine(strAccessTokenError);
                        logger.LogError(strAccessTokenError);
                    }

                    if (dbError.InnerException is not null)
                    {
                        var strInnerError = string.Format("ERROR: Inner Exception {0} Stack Trace: {1}", dbError.InnerException.Message, dbError.InnerException.StackTrace);
                        sbMailMessage.AppendLine(strInnerError);
                        logger.LogError(strInnerError);
                    }
                }
                else if (error is ErrorWithPurchaseOrderNumber poError)
                {
                    // For example "Post failed" with PO "P100" logs "Post failed PO P100" and
                    // mails "ERROR: Post failed PO P100".
                    var strError = string.Format("{0} PO {1}", poError.Message, poError.PurchaseOrderNumber);
                    logger.LogError(strError);
                    sbMailMessage.AppendLine(string.Format("ERROR: {0}", strError));
                }
                else
                {
                    logger.LogError(error.Message);
                    sbMailMessage.AppendLine(string.Format("ERROR: {0}", error.Message));
                }
            }

            // Successes are always logged; the flag only decides whether their lines reach the
            // mail body.
            foreach (var success in lstSuccesses)
            {
                // Is it actually a warning?
                if (success is Warning warning)
                {
                    logger.LogWarning(warning.Message);
                    sbSuccesses.AppendLine(string.Format("WARNING: {0}", warning.Message));
                }
                else
                {
                    sbSuccesses.AppendLine(string.Format("SUCCESS: {0}", success.Message));
                    logger.LogInfo(success.Message);
                }
            }

            // Put everything together
            sbMailMessage.Append(sbFailures);
            if (blnEnableSuccessMessages) sbMailMessage.Append(sbSuccesses);

            // Now send an email
            if (0 < sbMailMessage.Length)
            {
                // Trimmed so stray whitespace in the configured value does not break address
                // parsing.
                var strFromEmail = (await m_PcsConfigProvider.GetValue("SMTPEmailFrom", pdsServiceProvider.PcsConnectionString))?.Trim();
                var strToEmail = (await m_PcsConfigProvider.GetValue("SMTPEmailTo", pdsServiceProvider.PcsConnectionString))?.Trim();

                var emailMessage = new MailMessage { From = new MailAddress(strFromEmail) };
                // MailAddressCollection.Add(string) accepts a comma-separated list, so the
                // configured recipient value can name several addresses.
                emailMessage.To.Add(strToEmail);
                emailMessage.Subject = strEmailSubject;
                emailMessage.Body = sbMailMessage.ToString();
                emailMessage.IsBodyHtml = false;

                // Handed to the plugin email queue; this method never opens an SMTP connection
                // itself.
                await isrEmailQueueService.Send(emailMessage);

            }
        }
    }
}
