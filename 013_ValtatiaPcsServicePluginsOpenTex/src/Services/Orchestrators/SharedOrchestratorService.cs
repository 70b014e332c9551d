/*
 * Downloads EDI messages from OpenText, groups them by EdiSenderName and hands each group to the
 * parser registered in Autofac under that sender name. Parsed control interchanges are written to
 * SMS as control messages over one connection, and only the order interchanges are returned with
 * the result. A null list means nothing was downloaded or nothing could be parsed, which the
 * orchestrators use to stop early on failure.
 */
using Valtatia.PcsServicePlugins.OpenText.Api;
using Valtatia.PcsServicePlugins.OpenText.Config;
using Valtatia.PcsServicePlugins.OpenText.Database.SMS;
using Valtatia.PcsServicePlugins.OpenText.Dto;
using Valtatia.PcsServicePlugins.OpenText.Services.Interfaces;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.OpenText.Services.Orchestrators
{
    public class SharedOrchestratorService : ISharedOrchestratorService
    {
        private readonly IOpenTextApiClient openTextApiClient;
        private readonly IPluginDatabaseService pluginDatabaseService;

        public SharedOrchestratorService(IOpenTextApiClient openTextApiClient,
            IPluginDatabaseService pluginDatabaseService)
        {
            this.openTextApiClient = openTextApiClient;
            this.pluginDatabaseService = pluginDatabaseService;
        }

        /// <summary>
        /// Downloads raw EDI messages from Open Text.
        /// Parses the raw EDI data using a supplied EDI parser.
        /// Finally, select the parsed orders, if any.
        /// </summary>
        /// <param name="downloadConfig">Api configuration to use.</param>
        public async Task<(Result, List<EdiInterchange>)> RetrieveAndParseEdis(DownloadConfig downloadConfig)
        {
            var results = new List<Result>();

            // Retrieval can partly succeed: once at least one message came back, retrieval errors
            // do not stop the run here.
            var (ediMessages, retrievalErrors) = await openTextApiClient.RetrieveEdiMessages(downloadConfig);

            // failing the retrieval edi messages stops us here
            if (ediMessages.Count == 0 && retrievalErrors.Count > 0)
                return (Result.Fail(retrievalErrors), null);

            if (ediMessages.Count == 0)
                return (Result.Ok().WithSuccess("No EDI interchanges to download"), null);

            // group messages into their indivdual buyers
            var buckets = ediMessages.GroupBy(x => x.EdiSenderName)
                                                .ToDictionary(x => x.Key, x => x.ToList());

            var messageResults = new List<EdiInterchange>();
            var parseErrors = new List<IError>();
            // pass them off to the individual parsers
            foreach (var bucket in buckets)
            {
                // Every sender name in the downloaded messages needs a keyed IEdiParser
                // registration; each parser gets all messages of its sender in one call.
                var parser = AutofacProviderService.Instance.ResolveKeyedDependency<IEdiParser>(bucket.Key);

                var (interchanges, errors) = parser.ParseEdiMessages(bucket.Value);

                messageResults.AddRange(interchanges);
                parseErrors.AddRange(errors);
            }

            // Errors are returned only when nothing parsed at all; once one interchange parsed,
            // the collected retrieval and parse errors are not part of the returned result.
            retrievalErrors.AddRange(parseErrors);
            if (messageResults.Count == 0 && parseErrors.Count > 0)
                return (Result.Fail(retrievalErrors), null);

            // Interchanges typed Invoice fall into neither this list nor the returned one.
            var controlMessages = messageResults.Where(x => x.EdiMessageType == EdiMessageType.Control).ToList();
            if (controlMessages.Count > 0)
            {
                // The connection is opened only when there are control messages, and a failed
                // insert is recorded per message so the rest still get stored.
                using var sqlConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString);
                await sqlConnection.OpenAsync();

                foreach (var message in controlMessages)
                {
                    try
                    {

                        var controlMessage = new EdiControlMessage(message.InterchangeControlRefFrom, message.InterchangeControlRefTo, message.EdiAddressSender,
                            message.EdiAddressReceiver, "Response", message.EdiMessageNo, message.EdiControlActionCode, string.Empty);

                        await DbSMSEDIControlMessages.InsertEdiControlMessage(controlMessage, sqlConnection);
                    }
                    catch (Exception e)
                    {
                        results.Add(Result.Fail(new ExceptionalError($"Exception caught inserting EDI control message for SMS OrderId {message.SmsOrderID}", e)));
                    }
                }

            }

            // results holds only insert failures, so with none it merges to success; the order
            // list is never null here but can be empty.
            return (results.Merge(), messageResults.Where(x => x.EdiMessageType == EdiMessageType.Orders).ToList());
        }
    }
}
