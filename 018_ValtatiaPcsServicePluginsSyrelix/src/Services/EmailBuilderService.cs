/*
 * Turns lists of error and success messages into an XML report, renders it through an XSLT
 * template embedded in the plugin assembly, and queues the result as a mail message through the
 * supplied email queue service. Nothing is built or sent when both lists are empty.
 */
using Valtatia.EmailTemplate;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.Syrelix.Tasks;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Valtatia.PcsServicePlugins.Syrelix.Services
{
    public class EmailBuilderService : IEmailBuilderService
    {
        public async Task BuildAndSend(string fromAddress, string toAddress, IPluginEmailQueueService emailService, List<string> errorsList, List<string> successList)
        {
            // An empty run produces no email at all, so callers can invoke this on every run.
            if (errorsList.Count == 0 && successList.Count == 0)
            {
                return;
            }
            XElement emailBody = new XElement("Report",
                new XElement("DateTime", DateTime.Now),
                new XElement("Errors", errorsList.Select(error => new XElement("Error", error))),
                new XElement("Successes", successList.Select(success => new XElement("Success", success))),
                new XElement("HasErrors", errorsList.Count > 0),
                new XElement("HasSuccesses", successList.Count > 0)
            );

            var assembly = typeof(SyncTruckRuns).Assembly;
            // The template is read from this assembly's manifest resources, and the stream is
            // disposed only after the message has been queued.
            using (var emailTemplate = assembly.GetManifestResourceStream("Valtatia.PcsServicePlugins.Syrelix.EmailTemplates.EmailTemplate.xslt"))
            {
                var processor = TemplateProcessor.FromStream(emailTemplate);
                processor.Process(new XDocument(emailBody));

                // Commas become semicolons, so a comma-separated recipient list is passed on
                // semicolon-separated.
                toAddress = toAddress.Replace(",", ";");
                await emailService.Send(processor.AsMailMessage(fromAddress, toAddress));
            }
        }
    }
}
