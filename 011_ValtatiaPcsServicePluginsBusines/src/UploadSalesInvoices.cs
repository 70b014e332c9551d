/*
 * Scheduled task that loads recent orders from the SMS database, maps them to sales invoice
 * requests, and uploads headers and then lines. RunTaskAsync resolves its services from
 * AutofacProvider and passes one shared request list through SyncSalesOrder, CreateSalesInvoices,
 * HandleSalesInvoiceCreateResult and CreateSalesInvoiceLines, in that order.
 * HandleSalesInvoiceCreateResult strips out requests whose LineResult has failed, so the lines
 * call sees only the rest. The three results are merged and handed to the notification service,
 * and any exception is logged rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Valtatia.Logging;
using Valtatia.PcsService.Common;
using Valtatia.SMSOrders;
using FluentResults;
using Microsoft.Extensions.DependencyInjection;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    // The description text and the parameter attributes below document the keys expected in
    // dicParameters, which RunTaskAsync passes to both AutofacProvider.Initialise and the
    // SalesInvoicesConfig constructor.
    [ScheduledTask2Attribute("General BC Upload Sales Invoices", @"
This task uploads sales invoices to BC

Task parameters:
   CurrentClient (string, Required): The name of the client using the BC integration. This is very important.
   BusinessCentralAuthorisationType (string, required): Sets authorisation type to access BC. If Basic is set then User and Password become required. If OAuth2 is set then TokenUri, ClientID, Secret and Scope become required.
   Scheme (string, required): The HTTP scheme used by the Business Central Instance either http or https.
   Host (string, required): Hostname of the BC server e.g. api.businesscentral.dynamics.com.
   Path (string, required): The API URI e.g.v2.0/00000000-0000-0000-0000-000000000000/PRODCOPY100226/ODataV4/Company('Food Supplier') 
   TokenUri (string, optional): The OAuth2 token URI only used when integrating to a cloud based Business Central instance.
   User (string, optional): The user name used to access the Business Central API. This is only used when integrating to an on prem BC instance.
   Password (string, optional): The password associated with the user name. This is only used when integrating to an on prem BC instance.
   ClientID (string, optional): The OAuth2 client id. Only used when integrating to a cloud based Business Central instance.
   Secret (string, optional): The OAuth2 secret associated with the client id. Only used when integrating to a cloud based Business Central instance.
   Scope (string, optional): The OAuth2 scope. Only used when integrating to a cloud based Business Central instance.
   EnablePayloadLogging (boolean, optional): If this parameter is set to true then HTTP requests/responses will be logged defaults to false.
   SalesInvoicesEndPoint (string, required): The name of the BC endpoint the client uses to upload the sales invoice headers data e.g. https://businesscentral/EVTALIA_SalesInvoice
   SalesInvoicesQueryString (string, optional): Adds an OData filter in the form of a query string. 
   SalesInvoiceLinesEndPoint (string, required): The name of the BC endpoint the client uses to upload the sales invoice lines data e.g. https://businesscentral/EVTALIA_SalesInvoiceLines
   SalesInvoiceLinesQueryString (string, optional): Adds an OData filter in the form of a query string. 
   SalesInvoiceStartDateCutoffDays (integer, optional): The lower bound of the date range of sales invoices to upload.
", false)]


    [ScheduledTask2ParamAttribute("Task Parameters", "CurrentClient", typeof(string), true,
        "The name of the client using the BC integration. This is very important.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "BusinessCentralAuthorisationType", typeof(string), true,
        "Sets authorisation type to access BC. If Basic is set then User and Password become required. If OAuth2 is set then TokenUri, ClientID, Secret and Scope become required.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "Scheme", typeof(string), true,
        "The HTTP scheme used by the Business Central Instance either http or https.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "Host", typeof(string), true,
        "Hostname of the BC server e.g. api.businesscentral.dynamics.com.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "Path", typeof(string), true,
        "The API URI e.g.v2.0/00000000-0000-0000-0000-000000000000/PRODCOPY100226/ODataV4/Company('Food Supplier')")]
    [ScheduledTask2ParamAttribute("Task Parameters", "TokenUri", typeof(string), false,
        "The OAuth2 token URI only used when integrating to a cloud based Business Central instance.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "User", typeof(string), false,
        "The user name used to access the Business Central API. This is only used when integrating to an on prem BC instance.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "Password", typeof(string), false,
        "The password associated with the user name. This is only used when integrating to an on prem BC instance.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "ClientID", typeof(string), false,
        "The OAuth2 client id. Only used when integrating to a cloud based Business Central instance.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "Secret", typeof(string), false,
        "The OAuth2 secret associated with the client id. Only used when integrating to a cloud based Business Central instance.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "Scope", typeof(string), false,
        "The OAuth2 scope. Only used when integrating to a cloud based Business Central instance.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "EnablePayloadLogging", typeof(bool), false,
        "If this parameter is set to true then HTTP requests/responses will be logged defaults to false.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "SalesInvoicesEndPoint", typeof(string), true,
        "The name of the BC endpoint the client uses to upload the sales invoice headers data e.g. https://businesscentral/EVTALIA_SalesInvoice")]
    [ScheduledTask2ParamAttribute("Task Parameters", "SalesInvoicesQueryString", typeof(string), false,
        "Adds an OData filter in the form of a query string.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "SalesInvoiceLinesEndPoint", typeof(string), true,
        "The name of the BC endpoint the client uses to upload the sales invoice lines data e.g. https://businesscentral/EVTALIA_SalesInvoiceLines")]
    [ScheduledTask2ParamAttribute("Task Parameters", "SalesInvoiceLinesQueryString", typeof(string), false,
        "Adds an OData filter in the form of a query string.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "SalesInvoiceStartDateCutoffDays", typeof(int), true,
        "The lower bound of the date range of sales invoices to upload.")]
    public class UploadSalesInvoices : IScheduledTask2
    {
        // Optional hook for registering substitute services; it stays null when the parameterless
        // constructor is used.
        private readonly Action<IServiceCollection> m_actionTestServices;

        // With no test hook, RunTaskAsync initialises AutofacProvider only when it reports that it
        // is not yet initialised.
        public UploadSalesInvoices()
        {
        }

        // Used only for testing particular dependencies.
        public UploadSalesInvoices(Action<IServiceCollection> spAction)
        {
            m_actionTestServices = spAction;
        }

        // Entry point called by the scheduler; dTriggerTimestamp is not read, and the date window
        // is taken from DateTime.Now instead.
        public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> dicParameters,
            IPluginServiceProvider pspServiceProvider)
        {
            // Everything runs inside one try block, so a failure at any step skips all later
            // steps, including the notification.
            try
            {
                var pdsDatabase = pspServiceProvider.GetService<IPluginDatabaseService>();

                // Initialise runs when the provider is not yet initialised or when a test hook is
                // present. Otherwise the existing registrations are reused and this run's
                // parameters are not passed to Initialise.
                if (!AutofacProvider.IsInitialised || m_actionTestServices != null)
                    AutofacProvider.Initialise(dicParameters, pdsDatabase, m_actionTestServices);

                // These dependencies are resolved before the config is built, so a missing
                // registration surfaces before any database or HTTP work.
                var nsNotificationService = AutofacProvider.ResolveRequiredDependency<INotificationService>();
                var sialApi = AutofacProvider.ResolveRequiredDependency<ISalesInvoicesApi>();
                var silApi = AutofacProvider.ResolveRequiredDependency<ISalesInvoiceLinesApi>();
                var syncService = AutofacProvider.ResolveRequiredDependency<ISyncService>();

                var taskData = new SalesInvoicesConfig(dicParameters);

                List<DbSmsOrders> lstSalesInvoices;
                // The connection is disposed as soon as the orders are read, before any upload
                // begins; the later steps receive only the connection string.
                using (var smsConnection = new SqlConnection(pdsDatabase.SmsConnectionString))
                {
                    await smsConnection.OpenAsync();

                    // The window runs from cutoff days before now to one day after now. For
                    // example, a cutoff of 7 at 10:00 gives 10:00 seven days ago through 10:00
                    // tomorrow, and a cutoff of 0 gives now through tomorrow.
                    lstSalesInvoices = await DbSmsOrders.GetOrdersForUploadAsync(smsConnection,
                        DateTime.Now.AddDays(-taskData.SalesInvoiceStartDateCutoffDays), DateTime.Now.AddDays(1));
                }

                // The list returned here is the single list shared by every later step, and
                // HandleSalesInvoiceCreateResult changes its contents in place.
                var lstSalesInvoiceRequests = syncService.SyncSalesOrder(lstSalesInvoices);

                // Headers are sent before the failure filter runs, so requests later removed from
                // the list have still been passed to this call.
                var salesInvoiceCreateResult = await sialApi.CreateSalesInvoices(lstSalesInvoiceRequests,
                    pdsDatabase.SmsConnectionString, taskData);
                
                // Must run between the header and line uploads. Requests removed here are not sent
                // to CreateSalesInvoiceLines, and their failed LineResults are reported through
                // the merged result.
                var handleSalesInvoiceCreateResult = HandleSalesInvoiceCreateResult(lstSalesInvoiceRequests);

                var lineInvoiceCreateResult = await silApi.CreateSalesInvoiceLines(lstSalesInvoiceRequests,
                    pdsDatabase.SmsConnectionString, taskData);
                
                // The merged result gathers the errors and successes of the filter, the header
                // upload and the line upload into one set for the notification.
                var resFinalResult = Result.Merge(handleSalesInvoiceCreateResult, salesInvoiceCreateResult, lineInvoiceCreateResult);

                // Both errors and successes are passed along with the subject text; the choice of
                // whether to email is left to the notification service.
                await nsNotificationService.LogAndSendEmail(resFinalResult.Errors, resFinalResult.Successes,
                    "Sale Invoices Upload Failed", pspServiceProvider);
                
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so RunTaskAsync completes normally
                // from the scheduler's point of view.
                Log.LogError("Exception Caught in UploadSalesInvoice.RunTaskAsync", ex);
            }
        }
        
        // Removes failed requests from the caller's list and returns their merged LineResults. If
        // nothing failed, the merged list is empty and the result carries no errors.
        private Result HandleSalesInvoiceCreateResult(List<SyncSalesInvoiceResult> lstSalesInvoiceRequests)
        {
            // ToList takes a separate snapshot, which is needed because removing items from the
            // list while enumerating a lazy Where over it would throw InvalidOperationException.
            var lstResults = lstSalesInvoiceRequests.Where(x => x.SalesInvoiceCreateRequest.LineResult.IsFailed).ToList();

            var lstLineResults = new List<Result>();
            // Each failed LineResult is kept for reporting before its request is removed from the
            // shared list.
            foreach (var line in lstResults)
            {
                lstLineResults.Add(line.SalesInvoiceCreateRequest.LineResult);
                lstSalesInvoiceRequests.Remove(line);
            }
            
            return lstLineResults.Merge();
        }
    }
}
