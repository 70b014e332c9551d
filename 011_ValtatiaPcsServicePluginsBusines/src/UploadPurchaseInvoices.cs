/*
 * Uploads purchase invoices to Business Central as a scheduled task whose parameters are declared
 * by the attributes below. Each run loads orders flagged for export from the PCS database, turns
 * them into invoice requests through the sync service, and sends the headers and then the lines
 * through two API services taken from the shared dependency container. Between those two calls,
 * HandlePurchaseInvoiceCreateResult removes any request whose LineResult has failed, so the lines
 * upload only sees what is left. All results are merged and handed to the notification service,
 * and any exception is logged rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.Logging;
using Valtatia.PcsService.Common;
using FluentResults;
using Microsoft.Extensions.DependencyInjection;
using PlantControlSystem.Service.DataContracts;
using Valtatia.SMSOrders;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
   // The description text and the parameter attributes repeat the same parameter list, so a
   // parameter that is added or renamed has to be changed in both places.
   [ScheduledTask2("General BC Upload Purchase Invoices", @"
This task uploads purchase invoices to BC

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
   PurchaseOrdersEndPoint (string, required): The name of the BC endpoint the client uses to upload the purchase invoice header data e.g. https://businesscentral/ADFF_PurchaseInvoices
   PurchaseOrdersQueryString (string, optional): Adds an OData filter in the form of a query string. 
   PurchaseOrderLinesEndPoint (string, required): The name of the BC endpoint the client uses to upload the invoice lines data e.g. https://businesscentral/ADFF_PurchaseInvoiceLines
   PurchaseOrderLinesQueryString (string, optional): Adds an OData filter in the form of a query string. 
   PurchaseInvoiceStartDateCutoffDays (integer, required): Used to determine the lower bound (based on delivery date) of the orders to upload. 
", false)]
   [ScheduledTask2Param("Task Parameters", "CurrentClient", typeof(string), true, "The name of the client using the BC integration. This is very important.")]
   [ScheduledTask2Param("Task Parameters", "BusinessCentralAuthorisationType", typeof(string), true, "Sets authorisation type to access BC. If Basic is set then User and Password become required. If OAuth2 is set then TokenUri, ClientID, Secret and Scope become required.")]
   [ScheduledTask2Param("Task Parameters", "Scheme", typeof(string), true,"The HTTP scheme used by the Business Central Instance either http or https.")]
   [ScheduledTask2Param("Task Parameters", "Host", typeof(string), true, "Hostname of the BC server e.g. api.businesscentral.dynamics.com.")]
   [ScheduledTask2Param("Task Parameters", "Path", typeof(string), true, "The API URI e.g.v2.0/00000000-0000-0000-0000-000000000000/PRODCOPY100226/ODataV4/Company('Food Supplier')")]
   [ScheduledTask2Param("Task Parameters", "TokenUri", typeof(string), false, "The OAuth2 token URI only used when integrating to a cloud based Business Central instance.")]
   [ScheduledTask2Param("Task Parameters", "User", typeof(string), false, "The user name used to access the Business Central API. This is only used when integrating to an on prem BC instance.")]
   [ScheduledTask2Param("Task Parameters", "Password", typeof(string), false, "The password associated with the user name. This is only used when integrating to an on prem BC instance.")]
   [ScheduledTask2Param("Task Parameters", "ClientID", typeof(string), false, "The OAuth2 client id. Only used when integrating to a cloud based Business Central instance.")]
   [ScheduledTask2Param("Task Parameters", "Secret", typeof(string), false, "The OAuth2 secret associated with the client id. Only used when integrating to a cloud based Business Central instance.")]
   [ScheduledTask2Param("Task Parameters", "Scope", typeof(string), false, "The OAuth2 scope. Only used when integrating to a cloud based Business Central instance.")]
   [ScheduledTask2Param("Task Parameters", "EnablePayloadLogging", typeof(bool), false, "If this parameter is set to true then HTTP requests/responses will be logged defaults to false.")]
   [ScheduledTask2Param("Task Parameters", "PurchaseOrdersEndPoint", typeof(string), true, "The name of the BC endpoint the client uses to upload the purchase invoice header data e.g. https://businesscentral/ADFF_PurchaseInvoices")]
   [ScheduledTask2Param("Task Parameters", "PurchaseOrdersQueryString", typeof(string), false, "Adds an OData filter in the form of a query string.")]
   [ScheduledTask2Param("Task Parameters", "PurchaseOrderLinesEndPoint", typeof(string), true, "The name of the BC endpoint the client uses to upload the invoice lines data e.g. https://businesscentral/ADFF_PurchaseInvoiceLines")]
   [ScheduledTask2Param("Task Parameters", "PurchaseOrderLinesQueryString", typeof(string), false, "Adds an OData filter in the form of a query string.")]
   [ScheduledTask2Param("Task Parameters", "PurchaseInvoiceStartDateCutoffDays", typeof(int), true, "Used to determine the lower bound (based on delivery date) of the orders to upload.")]

   public class UploadPurchaseInvoices : IScheduledTask2
   {
      // IServiceCollection delegate to allow you to override/mock services for testing.
      private readonly Action<IServiceCollection> m_actionTestServices = null;

      // Leaves m_actionTestServices null, so a run only initialises the container when
      // AutofacProvider reports that it is not yet initialised.
      public UploadPurchaseInvoices() { }

      // A non-null delegate makes every run call AutofacProvider.Initialise again, passing this
      // delegate along with the parameters and database service.
      public UploadPurchaseInvoices(Action<IServiceCollection> spAction)
      {
         // Stored readonly so that every run of this instance rebuilds the container with the same
         // overrides.
         m_actionTestServices = spAction;
      }

      // The container is shared through AutofacProvider, so without a test delegate only the first
      // run's dicParameters reach Initialise; later runs only use dicParameters to build the
      // invoice config.
      public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> dicParameters, IPluginServiceProvider pspServiceProvider)
      {
         // Everything from container setup to the notification is inside this try, so any
         // exception at any step ends the run with only a log entry and no email.
         try
         {
            {
               // Get reference to database
               var pdsDatabase = pspServiceProvider.GetService<IPluginDatabaseService>();

               // sets up the Dependency injection container for us OR overrides the services for testing...
               if ( !AutofacProvider.IsInitialised || m_actionTestServices != null)
                  AutofacProvider.Initialise(dicParameters, pdsDatabase, m_actionTestServices);

               // SET UP NOTIFICATION SERVICE =================================================================================
               var NotificationService = AutofacProvider.ResolveRequiredDependency<INotificationService>();

               // Uploads invoice headers and is called before the failed requests are filtered
               // out.
               var createPurchaseOrdersApi = AutofacProvider.ResolveRequiredDependency<ICreatePurchaseOrdersApi>();
               // Uploads invoice lines and is called after the filtering, so it receives the
               // shortened list.
               var createPurchaseInvoiceLinesApi = AutofacProvider.ResolveRequiredDependency<ICreatePurchaseOrderLinesApi>();

               // Turns the loaded database orders into the request list that both upload services
               // and the filter share.
               var syncService = AutofacProvider.ResolveRequiredDependency<ISyncService>();

               // A single config built from the task parameters is passed to both the header and
               // the line upload.
               PurchaseInvoiceConfig objSalesInvoicesConfig = new PurchaseInvoiceConfig(dicParameters);
               // Declared outside the using block so the loaded orders are still available after
               // the connection is disposed.
               List<DbPcsOrder> lstOrdersForUpload;
               // The connection is only used for loading; it is closed before any upload runs, and
               // the upload services are given the connection string instead.
               using ( var sqlConnection = new System.Data.SqlClient.SqlConnection(pdsDatabase.PcsConnectionString) )
               {

                  // The connection is opened before the load call because the load is given the
                  // connection itself rather than a connection string.
                  await sqlConnection.OpenAsync();

                  // The second argument is passed as null; the orders returned are the full
                  // working set for this run.
                  lstOrdersForUpload = await DbPcsOrder.LoadForBCExportTxnAsync(sqlConnection, null);
               }

               // This list is changed in place later by HandlePurchaseInvoiceCreateResult, so the
               // header call and the lines call do not see the same contents.
               var lstSalesInvoiceRequests = syncService.SyncPurchaseInvoices(lstOrdersForUpload);

               // Runs before the filter, so it receives every synced request, including any whose
               // LineResult has already failed.
               Result CreateOrderResult = await createPurchaseOrdersApi.CreatePurchaseInvoices(lstSalesInvoiceRequests, pdsDatabase.PcsConnectionString, objSalesInvoicesConfig);
               // Must stay between the two upload calls; moving it later would send lines for
               // requests whose LineResult failed, and removing it would drop their errors from
               // the report.
               Result CreateOrderNotFoundResult = HandlePurchaseInvoiceCreateResult( lstSalesInvoiceRequests);
               // With three requests, one of them failed, this call gets the other two.
               Result CreateOrderLinesResult = await createPurchaseInvoiceLinesApi.CreatePurchaseInvoiceLines(lstSalesInvoiceRequests, pdsDatabase.PcsConnectionString, objSalesInvoicesConfig);

               // FluentResults merges the errors and successes of all three results; the combined
               // result fails if any of them failed.
               Result CreateOrderCombinedResult = Result.Merge(CreateOrderNotFoundResult, CreateOrderResult, CreateOrderLinesResult);

               // Both errors and successes are passed, so the notification service receives the
               // full outcome, not only the failures.
               await NotificationService.LogAndSendEmail(CreateOrderCombinedResult.Errors, CreateOrderCombinedResult.Successes,
                                             "Sale Invoices Upload Failed",
                                             pspServiceProvider);
            }
         }
         catch ( Exception ex )
         {
            // Output the exception as an error to the log file
            Log.LogError("Exception Caught in UploadPurchaseInvoices.RunTaskAsync", ex);
         }
      }

      // Mutates the list it is given, removing every request whose LineResult has failed, and
      // returns those results merged; if nothing failed, the merge of an empty list gives a
      // successful result with no reasons.
      private Result HandlePurchaseInvoiceCreateResult(List<SyncPurchaseInvoiceResult> lstSalesInvoiceRequests )
      {
         // ToList makes a separate copy, so removing items from lstSalesInvoiceRequests inside the
         // loop does not change the collection being iterated; a null PurchaseInvoiceRequest would
         // throw here and end the run through the outer catch.
         List<SyncPurchaseInvoiceResult> lstErrors = lstSalesInvoiceRequests.Where(x => x.PurchaseInvoiceRequest.LineResult.IsFailed).ToList();
         // Collects the failed results so their errors can be reported even though the requests
         // themselves are dropped.
         List<Result> lstResults = new List<Result> ();

         // Loops over the copied failures, not over the caller's list.
         foreach ( var item in lstErrors )
         {
            // The result is kept before the request is removed, so its errors still reach the
            // merged result in RunTaskAsync.
            lstResults.Add(item.PurchaseInvoiceRequest.LineResult);
            // Removing the item shortens the caller's list, so the lines upload no longer sees
            // this request.
            lstSalesInvoiceRequests.Remove(item);

         }

         // Merges only the failed results, so the returned result carries no successes from
         // requests that went through.
         return lstResults.Merge();
      }
   }
}
