/*
 * Downloads sales order headers from Business Central, checks them against orders already in the
 * SMS database, fetches their lines, and creates SMS orders from those that have lines. A
 * notification is sent on each path that returns. Services come from the static AutofacProvider
 * container, which is built once and then reused by later runs. One SalesOrdersConfig, built from
 * the task parameters, is passed to every API and sync call. The run goes in order: download
 * headers, check for duplicates, download lines, drop orders without lines, create orders, then
 * merge all results into one notification.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Valtatia.BusinessCentral.Api;
using Valtatia.Logging;
using Valtatia.PcsService.Common;
using FluentResults;
using Microsoft.Extensions.DependencyInjection;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    // These attributes register the class with the scheduler under its task name and describe each
    // entry that RunTaskAsync reads from the parameter dictionary, including whether it is
    // required.
    [ScheduledTask2("General BC Fett Import Sales Orders",
                    @"This task downloads sales orders from BC
 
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
   SalesOrdersEndPoint (string, required): The name of the BC endpoint the client uses to download the sales order headers e.g. https://businesscentral/ADFF_SalesOrders
   SalesOrdersQueryString (string, optional): Adds an OData filter in the form of a query string.  
   SalesOrderLinesEndPoint (string, required): The name of the BC endpoint the client uses to download the sales order lines data e.g. https://businesscentral/ADFF_SalesOrderLines
   SalesOrdersQueryString (string, optional): Adds an OData filter in the form of a query string.  
   DuplicateSalesOrdersCutOffInDays (integer, required): Used to determine the lower bound (based on delivery date) of the orders to check incoming orders against to prevent duplicates.
   DuplicateSalesOrdersCutOffEndInDays (integer, required): Used to determine the upper bound (based on delivery date) of the orders to check incoming orders against to prevent duplicates.
   EmployeeCode (integer, required): Operator code of the SMS employee to associate with the imported SMS order.
   SalesRepCode (integer, required): Operator code of the SMS Sales Rep to associate with the imported SMS order.
", false)]
    [ScheduledTask2ParamAttribute("Task Parameters", "CurrentClient", typeof(string), true, "The name of the client using the BC integration. This is very important.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "BusinessCentralAuthorisationType", typeof(string), true, "Sets authorisation type to access BC. If Basic is set then User and Password become required. If OAuth2 is set then TokenUri, ClientID, Secret and Scope become required.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "Scheme", typeof(string), true, "The HTTP scheme used by the Business Central Instance either http or https.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "Host", typeof(string), true, "Hostname of the BC server e.g. api.businesscentral.dynamics.com.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "Path", typeof(string), true, "The API URI e.g.v2.0/00000000-0000-0000-0000-000000000000/PRODCOPY100226/ODataV4/Company('Food Supplier')")]
    [ScheduledTask2ParamAttribute("Task Parameters", "TokenUri", typeof(string), false, "The OAuth2 token URI only used when integrating to a cloud based Business Central instance.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "User", typeof(string), false,"The user name used to access the Business Central API. This is only used when integrating to an on prem BC instance.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "Password", typeof(string), false, "The password associated with the user name. This is only used when integrating to an on prem BC instance.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "ClientID", typeof(string), false, "The OAuth2 client id. Only used when integrating to a cloud based Business Central instance.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "Secret", typeof(string), false, "The OAuth2 secret associated with the client id. Only used when integrating to a cloud based Business Central instance.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "Scope", typeof(string), false, "The OAuth2 scope. Only used when integrating to a cloud based Business Central instance.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "EnablePayloadLogging", typeof(bool), false, "If this parameter is set to true then HTTP requests/responses will be logged defaults to false.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "SalesOrdersEndPoint", typeof(string), true, " The name of the BC endpoint the client uses to download the sales order headers e.g. https://businesscentral/ADFF_SalesOrders")]
    [ScheduledTask2ParamAttribute("Task Parameters", "SalesOrdersQueryString", typeof(string), false, "Adds an OData filter in the form of a query string.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "SalesOrderLinesEndPoint", typeof(string), true, "The name of the BC endpoint the client uses to download the sales order lines data e.g. https://businesscentral/ADFF_SalesOrderLines")]
    [ScheduledTask2ParamAttribute("Task Parameters", "SalesOrdersQueryString", typeof(string), false, "Adds an OData filter in the form of a query string.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "DuplicateSalesOrdersCutOffInDays", typeof(int), true, "Used to determine the lower bound (based on delivery date) of the orders to check incoming orders against to prevent duplicates.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "DuplicateSalesOrdersCutOffEndInDays", typeof(int), true, "Used to determine the upper bound (based on delivery date) of the orders to check incoming orders against to prevent duplicates.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "EmployeeCode", typeof(int), true, "Operator code of the SMS employee to associate with the imported SMS order.")]
    [ScheduledTask2ParamAttribute("Task Parameters", "SalesRepCode", typeof(int), true, "Operator code of the SMS Sales Rep to associate with the imported SMS order.")]
    public class SalesOrdersDownload : IScheduledTask2
    {
        // Holds extra service registrations for the container. When it is set, every run rebuilds
        // the shared container with these registrations rather than reusing the existing one.
        private readonly Action<IServiceCollection> m_actionTestServices;
        // Leaves the registration action null, so the container is built only on the first run in
        // the process.
        public SalesOrdersDownload()
        {
        }
        // Supplies service registrations that are applied each time the container is built.
        // Because the field is then non-null, every run with this instance rebuilds the container.
        public SalesOrdersDownload(Action<IServiceCollection> spAction)
        {
            this.m_actionTestServices = spAction;
        }

        // Runs one import and gives no result to the scheduler. Each outcome is reported through
        // the notification service or the log, and any exception is caught below rather than
        // rethrown.
        public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> dicParameters, IPluginServiceProvider pspServiceProvider)
        {
            try
            {
                var databaseService = pspServiceProvider.GetService<IPluginDatabaseService>();
                // Builds the container on first use or whenever registrations are supplied. All
                // the resolves below depend on this step running first.
                if (!AutofacProvider.IsInitialised || this.m_actionTestServices != null) AutofacProvider.Initialise(dicParameters, databaseService, this.m_actionTestServices);
                // Collects one error for each order dropped because it has no lines. These errors
                // are merged into the final result so that the dropped orders still appear in the
                // notification.
                List<Error> errorList = new List<Error>();
                var salesOrdersSyncService = AutofacProvider.ResolveRequiredDependency<ISalesOrdersSyncService>();
                var bcApi = AutofacProvider.ResolveRequiredDependency<IGetSalesOrdersApi>();
                var salesOrderLinesBcApi = AutofacProvider.ResolveRequiredDependency<IGetSalesOrderLinesApi>();
                var notificationService = AutofacProvider.ResolveRequiredDependency<INotificationService>();
                // The same config object is passed to the header, duplicate, lines and creation
                // calls, so those calls read the same task parameters.
                var salesOrdersConfig = new SalesOrdersConfig(dicParameters, databaseService);
                var bcData = await bcApi.GetSalesOrders(salesOrdersConfig);
                // If the header download fails, the errors are emailed and the run stops before
                // any database connection is opened.
                if (bcData.IsFailed)
                {
                    await notificationService.LogAndSendEmail(bcData.Errors, bcData.Successes, "Sales Order Download Failed", pspServiceProvider);
                    return;
                }
                Result importedSmsOrders;
                // The connection is used only for the duplicate check and is disposed before lines
                // are downloaded. Order creation gets the database service instead of this
                // connection.
                using (SqlConnection connection = new SqlConnection(databaseService.SmsConnectionString))
                {
                    await connection.OpenAsync();
                    importedSmsOrders = await salesOrdersSyncService.CheckIfOrderPreviouslyImported(bcData.Value, connection, salesOrdersConfig);
                    // The count is checked after the duplicate check, on the same list that was
                    // passed to it. An empty list ends the run with a notification that carries
                    // the duplicate check's errors and successes.
                    if (bcData.Value.Count == 0)
                    {
                        await notificationService.LogAndSendEmail(importedSmsOrders.Errors, importedSmsOrders.Successes, "Nothing to Process", pspServiceProvider);
                        return;
                    }
                }
                // Lines are read back from each header's OrderLines afterwards. The Result
                // returned here is kept only so that it can be merged into the final notification.
                var salesOrderLines = await salesOrderLinesBcApi.GetSalesOrderLines(bcData.Value, salesOrdersConfig);
                // ToList takes a snapshot because the loop removes items from bcData.Value, and
                // removing from the list being enumerated would throw. For example, with 3 orders
                // where 1 has null lines, 1 error is added and 2 orders go on to creation.
                foreach (var record in bcData.Value.Where(x => x.OrderLines == null || x.OrderLines.Count == 0).ToList())
                {
                    errorList.Add(new Error($"Failed to retrieve order lines for BC ID {record.OrderNo}"));
                    bcData.Value.Remove(record);
                }
                // Only orders that still have at least one line reach creation.
                var smsOrdersResult = await salesOrdersSyncService.CreateOrders(bcData.Value, databaseService, salesOrdersConfig);
                // The merge combines the errors and successes of the lines download, the order
                // creation and the duplicate check. For example, 1 lines error and 2 creation
                // successes give a merged result with 1 error and 2 successes.
                var mergedResult = new List<Result>() { salesOrderLines, smsOrdersResult, importedSmsOrders };
                // The missing-lines errors are added as one failed Result only when there is at
                // least one such error, so a clean run adds no extra entry.
                if (errorList.Count > 0) mergedResult.Add(Result.Fail(errorList));
                Result merged = mergedResult.Merge();
                // A notification is sent on every run that reaches this point, whether or not the
                // merged result contains errors.
                await notificationService.LogAndSendEmail(merged.Errors, merged.Successes, "Customer Download Failed", pspServiceProvider);
            }
            catch (Exception ex)
            {
                // An exception is written only to the log, and no email is sent. An exception from
                // any step, including the notification calls, ends the run here.
                Log.LogError("Exception Caught in CustomerDownload.RunTaskAsync", ex);
            }
        }
    }
}
