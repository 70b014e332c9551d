/*
 * Runs as a scheduled task that keeps products in Business Central in step with the local
 * database. RunTaskAsync gets the database service, then sets up or reuses the shared
 * AutofacProvider container. From it, it resolves a product reader, a patch API, a create API, a
 * notification service and a sync service, and it builds a SyncProductsConfig from the parameters.
 * Products are fetched and handed with the database to the sync service, whose single value feeds
 * first the patch call and then the create call. A failed get or sync is reported and stops the
 * run; otherwise the three later outcomes are merged into one report, and any exception is logged.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using Valtatia.Logging;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	// The names listed here are the keys looked up in dicParameters. ProductsEndPoint and
	// ProductsQueryString take the place of the supplier task's endpoint and query string; the
	// connection and authorisation parameters are the same in both tasks.
	[ScheduledTask2("General BC Sync Products", @"
This task uploads new products and product updates to BC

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
   ProductsEndPoint (string, required): The name of the BC endpoint the client uses to download the product data e.g. https://businesscentral/XMPL_Items
   ProductsQueryString (string, required): $filter=Type eq 'Non-Inventory' 
", dryRunSupported: false)]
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
	[ScheduledTask2Param("Task Parameters", "ProductsEndPoint", typeof(string), true, "The name of the BC endpoint the client uses to download the product data e.g. https://businesscentral/XMPL_Items")]
	[ScheduledTask2Param("Task Parameters", "ProductsQueryString", typeof(string), false, "Adds an OData filter in the form of a query string.")]
	public class SyncProducts : IScheduledTask2
	{
		#region Constructors

		/// <summary>
		/// Initialises a new instance of the see <cref="SyncProducts"/> class.
		/// </summary>
		public SyncProducts()
		{
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="SyncProducts"/> class to enable subsitution of test services
		/// </summary>
		/// <param name="spAction">An action to configure test services</param>
		public SyncProducts(Action<Microsoft.Extensions.DependencyInjection.IServiceCollection> spAction)
		{
			// When set, this action makes every call to RunTaskAsync rebuild the shared container
			// with these registrations.
			m_actionTestServices = spAction;
		}

		#endregion

		#region Public methods

		// All work runs inside one try with a catch on Exception, so the scheduler does not see an
		// exception from any step; results come out only through notification and logging.
		public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string,string> dicParameters, IPluginServiceProvider pspServiceProvider)
		{

			try
			{
				// Hold the database handle busy which we pass into dependency injection
				// so that it can be used by dependent plugin implementations.
				var dbService = pspServiceProvider.GetService<IPluginDatabaseService>();

				// This is the same static container that SupplierDownload initialises, so the
				// parameters it was built with come from whichever task initialised it first.
				// Later runs of either task reuse it unless a test action is present.
				if (!AutofacProvider.IsInitialised || m_actionTestServices != null)
					AutofacProvider.Initialise(dicParameters, dbService, m_actionTestServices);

				// setup additional dependency injected plugins
				var getProductApi = AutofacProvider.ResolveRequiredDependency<IGetProductsApi>();
				var PatchProductsApi = AutofacProvider.ResolveRequiredDependency<IPatchProductsApi>();
				var CreateProductsApi = AutofacProvider.ResolveRequiredDependency<ICreateProductsApi>();
				var notificationService = AutofacProvider.ResolveRequiredDependency<INotificationService>();
				var syncService = AutofacProvider.ResolveRequiredDependency<ISyncService>();
				// One config instance built from this run's dictionary is handed to the get, sync,
				// patch and create steps, so all four see the same settings.
				var syncProductsConfig = new SyncProductsConfig(dicParameters);


				// Get Products from PCS	
				var getProductResult = await getProductApi.GetProducts(syncProductsConfig);
				// A failed fetch is reported under the same subject as the final report, and the
				// run stops before the database is passed to the sync service.
				if (getProductResult.IsFailed)
				{
					await notificationService.LogAndSendEmail(getProductResult.Errors, getProductResult.Successes, "Products Sync Task Results", pspServiceProvider);
					return;
				}

				// Sync the products in db => need to have 3 lists: New, New then Posted, Existing.
				var createRemoteProductsResult = await syncService.SyncProducts(dbService, getProductResult.Value, syncProductsConfig);
				// A failed sync ends the run before any remote patch or create is attempted; only
				// the sync's own messages are reported, since no later step has run.
				if (createRemoteProductsResult.IsFailed)
				{
					await notificationService.LogAndSendEmail(createRemoteProductsResult.Errors, createRemoteProductsResult.Successes, "Products Sync Task Results", pspServiceProvider);
					return;
				}

				// Patch and create receive the same sync value and run in this order. Each one
				// picks its own subset from that value. Neither runs if the sync step
				// failed.
				var patchRemoteProductsResult = await PatchProductsApi.PatchRemoteProducts(createRemoteProductsResult.Value, syncProductsConfig);
				// PatchRemoteProducts is awaited before this call starts, so create requests only
				// begin once patching has finished. The patch result is not checked here, so a
				// failed patch does not stop create.
				var createRemoteProductResult = await CreateProductsApi.CreateRemoteProducts(createRemoteProductsResult.Value, syncProductsConfig);

				// Result.Merge from FluentResults gathers the errors and successes of the sync,
				// patch and create results into one result, which counts as failed if any of the
				// three failed.
				var resultCombined = Result.Merge(createRemoteProductsResult, patchRemoteProductsResult, createRemoteProductResult);

				// One report per successful run covers the sync, patch and create steps together.
				await notificationService.LogAndSendEmail(resultCombined.Errors, resultCombined.Successes, "Products Sync Task Results", pspServiceProvider);
			}
			catch (Exception ex)
			{	
				// Exceptions are logged and swallowed, so no notification is sent for a run that
				// ends here.
				Log.LogError("Exception Caught in SyncProducts.RunTaskAsync", ex);
			}

		}

		#endregion

		#region Member variables

		// Stays null under the parameterless constructor, which lets normal scheduled runs reuse
		// the container instead of rebuilding it.
		private readonly Action<Microsoft.Extensions.DependencyInjection.IServiceCollection> m_actionTestServices;

		#endregion



	}


}
