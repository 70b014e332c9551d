/*
 * Turns the errors and successes of a FluentResults run into log entries and, when there is
 * anything to report, one plain-text email queued through the plugin host. LogAndSendEmail gets
 * the email queue, database and logger services from the supplied provider. It formats each result
 * into one of three buffers and joins them in the order errors, warnings, successes. It then reads
 * the sender and recipient addresses through the injected IPcsConfigService, using the host's PCS
 * connection string.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.BusinessCentral.Api.FluentResults;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using System.Collections.Generic;
using System.Net.Mail;
using System.Text;
using System.Text.Json;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Responses;

namespace Valtatia.BusinessCentral
{
    public class NotificationService : INotificationService
    {
        private readonly IPcsConfigService m_PcsConfigProvider;

        public NotificationService(IPcsConfigService pcpPcsConfigProvider)
        {
            m_PcsConfigProvider = pcpPcsConfigProvider;
        }

        /// <summary>
        /// Both lists must be non-null because they are enumerated directly, but either may be
        /// empty. Example: one plain error "Timeout" and one Warning "Late", with success messages
        /// off, give the body "ERROR: Timeout" then "WARNING: Late", each on its own line.
        /// </summary>
        public async Task LogAndSendEmail(List<IError> lstErrors, List<ISuccess> lstSuccesses, string strEmailSubject, string strSendTo, IPluginServiceProvider pspServiceProvider, bool blnEnableSuccessMessages = false)
        {
            IPluginEmailQueueService pluginEmailQueueService = pspServiceProvider.GetService<IPluginEmailQueueService>();
            IPluginDatabaseService pluginDatabaseService = pspServiceProvider.GetService<IPluginDatabaseService>();
            IPluginLoggerService pluginLogger = pspServiceProvider.GetService<IPluginLoggerService>();

            StringBuilder sbErrors = new StringBuilder();
            StringBuilder sbWarnings = new StringBuilder();
            StringBuilder sbSuccesses = new StringBuilder();

            // Each error goes through exactly one branch. The exception cast is tested first, and
            // only errors that fail it are checked for a purchase order number.
            foreach (IError error in lstErrors)
            {
                ErrorWithException errorWithException = error as ErrorWithException;
                ErrorWithPurchaseOrderNumber errorPONumber = error as ErrorWithPurchaseOrderNumber;

                if (errorWithException != null)
                {
                    string errorMessage = string.Format("{0} Exception: {1} Stack Trace: {2}", error.Message, errorWithException.ResultException.Message, errorWithException.ResultException.StackTrace);
                    pluginLogger.LogError(errorMessage);
                    _ = sbErrors.AppendLine(string.Format("ERROR: {0}", errorMessage));
                    // The token error response is serialised to JSON and added to the email only;
                    // it is not written to the log.
                    if (errorWithException.AccessTokenErrorResponse != null)
                    {
                        _ = sbErrors.AppendLine(string.Format("ERROR: AccessTokenErrorResponse {0}", JsonSerializer.Serialize(errorWithException.AccessTokenErrorResponse)));
                    }
                }
                else if (errorPONumber != null)
                {
                    string errorMessage = string.Format("{0} PO {1}", errorPONumber.Message, errorPONumber.PurchaseOrderNumber);
                    pluginLogger.LogError(errorMessage);
                    _ = sbErrors.AppendLine(string.Format("ERROR: {0}", errorMessage));
                }
                else
                {
                    pluginLogger.LogError(error.Message);
                    _ = sbErrors.AppendLine(string.Format("ERROR: {0}", error.Message));
                }
            }

            // Warning derives from Success, so warnings arrive in this list and must be split out
            // before the generic success branch.
            foreach (ISuccess success in lstSuccesses)
            {
                Warning warning = success as Warning;
                if (warning != null)
                {
                    pluginLogger.LogWarning(warning.Message);
                    _ = sbWarnings.AppendLine(string.Format("WARNING: {0}", warning.Message));

                }
                else
                {
                    // Successes are always logged, but they reach the email only when
                    // blnEnableSuccessMessages is set.
                    _ = sbSuccesses.AppendLine(string.Format("SUCCESS: {0}", success.Message));
                    pluginLogger.LogInfo(success.Message);

                }
            }

            // sbErrors becomes the whole email body, and appending here fixes the section order.
            _ = sbErrors.Append(sbWarnings);
            if (blnEnableSuccessMessages)
            {
                _ = sbErrors.Append(sbSuccesses);
            }

            // An email is queued only if some text was collected, so a run with only successes and
            // the flag off sends nothing.
            if (sbErrors.Length > 0)
            {
                // Each lookup opens its own database connection. An empty or malformed
                // SMTPEmailFrom value makes the MailAddress constructor throw.
                string strEmailFrom = await m_PcsConfigProvider.GetValue("SMTPEmailFrom", pluginDatabaseService.PcsConnectionString);
                string strEmailTo = await m_PcsConfigProvider.GetValue("SMTPEmailTo", pluginDatabaseService.PcsConnectionString);

                MailMessage mail = new MailMessage()
                {
                    From = new MailAddress(strEmailFrom),
                };
                // The recipient comes from the SMTPEmailTo configuration value, and
                // MailAddressCollection.Add accepts a comma-separated list of addresses.
                mail.To.Add(strEmailTo);
                mail.Subject = strEmailSubject;
                mail.Body = sbErrors.ToString();
                mail.IsBodyHtml = false;
                await pluginEmailQueueService.Send(mail);
            }
        }
    }
}
