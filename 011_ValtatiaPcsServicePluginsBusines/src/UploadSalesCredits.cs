/*
 * Runs as a scheduled task that uploads sales credits from the SMS database to Business Central.
 * It reads credits in a date window, turns them into sync requests, then uploads the headers and
 * after that the lines. Dependencies come from the shared AutofacProvider, which is built from the
 * task parameters and plugin database service on first use. Between the two uploads, entries whose
 * create request holds a failed LineResult are taken out of the shared list, so the line upload
 * sees only the rest. All outcomes are merged and passed to the notification service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Autofac;
using Autofac.Core;
using Autofac.Core.Registration;
using Valtatia.BusinessCentral.Api;
using Valtatia.PcsServicePlugins.BusinessCentralIntegration;
using Valtatia.PcsService.Common;
using PlantControlSystem.Service.DataContracts;
using System.Data.SqlClient;
using FluentResults;
using Valtatia.Logging;
using Microsoft.Extensions.DependencyInjection;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

// The attribute text and the ScheduledTask2Param entries describe the same parameters; each
// parameter is listed in both.
[ScheduledTask2("General BC Upload Sales Credits", 
				@"
This task uploads sales credits to BC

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
   SalesCreditEndPoint (string, required): The name of the BC endpoint the client uses to upload the sales credit headers data e.g. https://businesscentral/XX_SalesCredit
   SalesCreditQueryString (string, optional): Adds an OData filter in the form of a query string. 
   SalesCreditLinesEndPoint (string, required): The name of the BC endpoint the client uses to upload the sales credit lines data e.g. https://businesscentral/XX_SalesCreditLines
   SalesCreditLinesQueryString (string, optional): Adds an OData filter in the form of a query string. 
   SalesCreditStartDateCutoffDays (integer, optional): The lower bound of the date range of sales credits to upload.
", false)]
[ScheduledTask2Param("Task Parameters", "CurrentClient", typeof(string), true, "The name of the client using the BC integration. This is very important.")]
[ScheduledTask2Param("Task Parameters", "BusinessCentralAuthorisationType", typeof(string), true, "Sets authorisation type to access BC. If Basic is set then User and Password become required. If OAuth2 is set then TokenUri, ClientID, Secret and Scope become required.")]
[ScheduledTask2Param("Task Parameters", "Scheme", typeof(string), true, "The HTTP scheme used by the Business Central Instance either http or https.")]
[ScheduledTask2Param("Task Parameters", "Host", typeof(string), true, "Hostname of the BC server e.g. api.businesscentral.dynamics.com.")]
[ScheduledTask2Param("Task Parameters", "Path", typeof(string), true, "The API URI e.g.v2.0/00000000-0000-0000-0000-000000000000/PRODCOPY100226/ODataV4/Company('Food Supplier')")]
[ScheduledTask2Param("Task Parameters", "TokenUri", typeof(string), false, "The OAuth2 token URI only used when integrating to a cloud based Business Central instance.")]
[ScheduledTask2Param("Task Parameters", "User", typeof(string), false, "The user name used to access the Business Central API. This is only used when integrating to an on prem BC instance.")]
[ScheduledTask2Param("Task Parameters", "Password", typeof(string), false, "The password associated with the user name. This is only used when integrating to an on prem BC instance.")]
[ScheduledTask2Param("Task Parameters", "ClientID", typeof(string), false, "The OAuth2 client id. Only used when integrating to a cloud based Business Central instance.")]
[ScheduledTask2Param("Task Parameters", "Secret", typeof(string), false, "The OAuth2 secret associated with the client id. Only used when integrating to a cloud based Business Central instance.")]
[ScheduledTask2Param("Task Parameters", "Scope", typeof(string), false, "The OAuth2 scope. Only used when integrating to a cloud based Business Central instance.")]
[ScheduledTask2Param("Task Parameters", "EnablePayloadLogging", typeof(bool), false, "If this parameter is set to true then HTTP requests/responses will be logged defaults to false.")]
[ScheduledTask2Param("Task Parameters", "SalesCreditEndPoint", typeof(string), true, "The name of the BC endpoint the client uses to upload the sales credit headers data e.g. https://businesscentral/XX_SalesCredit")]
[ScheduledTask2Param("Task Parameters", "SalesCreditQueryString", typeof(string), false, "Adds an OData filter in the form of a query string.")]
[ScheduledTask2Param("Task Parameters", "SalesCreditLinesEndPoint", typeof(string), true, "The name of the BC endpoint the client uses to upload the sales credit lines data e.g. https://businesscentral/XX_SalesCreditLines")]
[ScheduledTask2Param("Task Parameters", "SalesCreditLinesQueryString", typeof(string), false, "Adds an OData filter in the form of a query string.")]
[ScheduledTask2Param("Task Parameters", "SalesCreditStartDateCutoffDays", typeof(int), true, "The lower bound of the date range of sales credits to upload.")]
public class UploadSalesCredits : IScheduledTask2
{
	// Registers replacement services when the container is built; it stays null when the
	// parameterless constructor is used.
	private readonly Action<IServiceCollection> m_actionTestServices;

	// With no test services, the shared container is built on the first run and then reused.
	public UploadSalesCredits()
	{
	}

	// Lets a caller supply service overrides; a non-null action forces the container to be rebuilt
	// on every run.
	public UploadSalesCredits(Action<IServiceCollection> spAction)
	{
		m_actionTestServices = spAction;
	}
	
	/// <inheritdoc />
	public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> dicParameters, IPluginServiceProvider pspServiceProvider)
	{
		IPluginDatabaseService pluginDbService = pspServiceProvider.GetService<IPluginDatabaseService>();
		// Once the provider is initialised, later runs do not pass their dicParameters to
		// Initialise, so the container keeps what the first run set up.
		if (!AutofacProvider.IsInitialised || m_actionTestServices != null)
		{
			AutofacProvider.Initialise(dicParameters, pluginDbService, m_actionTestServices);
		}

		// These are resolved outside the try block, so if resolution throws, the exception leaves
		// RunTaskAsync instead of being logged by the catch below.
		var notificationService = AutofacProvider.ResolveRequiredDependency<INotificationService>();
		var createSalesCreditApi = AutofacProvider.ResolveRequiredDependency<ICreateSalesCreditsApi>();
		var createSalesCreditLinesApi = AutofacProvider.ResolveRequiredDependency<ICreateSalesCreditLinesApi>();
		var salesCreditSyncService = AutofacProvider.ResolveRequiredDependency<ISalesCreditSyncService>();
		

        try
        {
	        // The config is built inside the try block, so a missing or bad parameter ends up in
	        // the catch and is logged.
	        SalesCreditsConfig config = new SalesCreditsConfig(dicParameters);
	        List<DbSmsCredits> salesCreditDetails;
	        // The connection is used only for the read and is disposed before any HTTP upload
	        // begins.
	        using (var smsConnection = new SqlConnection(pluginDbService.SmsConnectionString))
	        {
		        await smsConnection.OpenAsync();
		        // The window uses local time. Run at time T with a cutoff of 7, the query covers T
		        // minus 7 days to T plus 1 day. A cutoff of 0 gives T to T plus 1 day. 0-x is just
		        // the negated cutoff.
		        salesCreditDetails = await DbSmsCredits.GetSalesCreditsForUpload(smsConnection, DateTime.Now.AddDays(0-config.SalesCreditStartDateCutoffDays), DateTime.Now.AddDays(1));
	        }
	        List<SyncSalesCreditResult> lstSalesCreditRequests = salesCreditSyncService.SyncSalesCredits(salesCreditDetails);

            // The upload API gets the connection string rather than the closed connection above.
            var result = await createSalesCreditApi.CreateSalesCredits(lstSalesCreditRequests, pluginDbService.SmsConnectionString, config);
	        // This must run after the header upload and before the line upload, because it removes
	        // failed entries from lstSalesCreditRequests, which is the same list passed on to
	        // CreateSalesCreditLines.
	        var errorResult = HandleSalesInvoiceCreateResult(lstSalesCreditRequests);
	        var resultLines = await createSalesCreditLinesApi.CreateSalesCreditLines(lstSalesCreditRequests, pluginDbService.SmsConnectionString, config);
	        
	        // The merge gathers the errors and successes from the removed entries and from both
	        // uploads into one result. Both lists go to LogAndSendEmail under one subject.
	        var mergedResult = Result.Merge(errorResult, result, resultLines);
	        await notificationService.LogAndSendEmail(mergedResult.Errors, mergedResult.Successes, "Sale Credits Upload Failed", pspServiceProvider);
        }
        catch (Exception e) //Exceptions that are not handled explicitly are ok to catch without Log Email
        {
	        // Only logs. No email is sent and the exception is not rethrown, so the task returns
	        // normally.
	        Log.LogError("Exception Caught in UploadSalesCredits.RunTaskAsync", e);
        }
	}

	// Collects the failed LineResult of each entry and removes those entries from the caller's
	// list.
	private FluentResults.Result HandleSalesInvoiceCreateResult(List<SyncSalesCreditResult> lstSalesInvoiceRequests)
	{
		// ToList makes a separate snapshot first, so removing items from the source list in the
		// loop below does not disturb the enumeration.
		var errorResults = lstSalesInvoiceRequests.Where(x => x.SalesCreditCreateRequest.LineResult.IsFailed).ToList();
		List<Result> res = new List<Result>();
		foreach (var er in errorResults)
		{
			res.Add(er.SalesCreditCreateRequest.LineResult);
			// List.Remove drops the first element equal to er.
			lstSalesInvoiceRequests.Remove(er);
		}

		// With no failures the list is empty, and merging it gives a successful result with no
		// errors.
		return res.Merge();
	}
}
