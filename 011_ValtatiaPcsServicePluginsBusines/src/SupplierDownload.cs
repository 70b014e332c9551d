/*
 * Runs as a scheduled task that downloads supplier records from Business Central and passes them
 * to a sync service together with the local database service. RunTaskAsync first takes the
 * database service from the host's service provider. It then sets up the shared static
 * AutofacProvider container if needed and resolves a supplier API, a notification service and a
 * sync service from it. The parameter dictionary becomes a SupplierDownloadConfig that drives the
 * download. A failed download is reported and ends the run; otherwise the fetched list goes to the
 * sync service and that outcome is reported, while any exception is logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using PlantControlSystem.Service.DataContracts;
using Valtatia.PcsService.Common;
using Valtatia.Logging;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	// The description text and the ScheduledTask2Param attributes below list the same parameter
	// names that arrive as keys in dicParameters, so a change to one list should be made in the
	// other as well. dryRunSupported is false, so the host is told this task has no dry-run mode.
	[ScheduledTask2("General BC Import Suppliers", @"
This task downloads suppliers from BC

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
   SuppliersEndPoint (string, required): The name of the BC endpoint the client uses to download the supplier data e.g. https://businesscentral/XMPL_Vendor
   SuppliersQueryString (string, optional): Adds an OData filter in the form of a query string. 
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
	[ScheduledTask2Param("Task Parameters", "SuppliersEndPoint", typeof(string), true, "The name of the BC endpoint the client uses to download the supplier data e.g. https://businesscentral/XMPL_Vendor")]
	[ScheduledTask2Param("Task Parameters", "SuppliersQueryString", typeof(string), false, "Adds an OData filter in the form of a query string.")]
	public class SupplierDownload : IScheduledTask2
	{
		#region Constructors

		/// <summary>
		/// Initialises a new instance of the see <cref="SupplierDownload"/> class.
		/// </summary>
		public SupplierDownload()
		{
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="SupplierDownload"/> class to enable subsitution of test services
		/// </summary>
		/// <param name="spAction">An action to configure test services</param>
		public SupplierDownload(Action<Microsoft.Extensions.DependencyInjection.IServiceCollection> spAction)
		{
			// A non-null action is kept for every run and makes RunTaskAsync rebuild the container
			// with these registrations each time it is called.
			m_actionTestServices = spAction;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Everything after entry sits inside one try block with a catch on Exception, so an
		/// exception raised in that block does not reach the scheduler; outcomes surface only
		/// through the notification service and the log.
		/// </summary>
		public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string,string> dicParameters, IPluginServiceProvider pspServiceProvider)
		{
			try
			{
				// Hold the database handle busy which we pass into dependency injection
				// so that it can be used by dependent plugin implementations.
				var dsDatabaseService = pspServiceProvider.GetService<IPluginDatabaseService>();

				// The container is static and shared with the product sync task; this run's
				// dicParameters reach it only when Initialise is called here. A container built by
				// an earlier run of either task is reused as is unless a test action forces a
				// rebuild.
				if (!AutofacProvider.IsInitialised || m_actionTestServices != null)
					AutofacProvider.Initialise(dicParameters, dsDatabaseService, m_actionTestServices);

				// setup additional dependency injected plugins
				var getSuppliersApi = AutofacProvider.ResolveRequiredDependency<IGetSuppliersApi>();
				var notificationService = AutofacProvider.ResolveRequiredDependency<INotificationService>();
				var syncService = AutofacProvider.ResolveRequiredDependency<ISyncService>();

				// Built from the raw dictionary on every run, apart from the container, so the
				// download always uses this run's parameters even when the container was built
				// earlier.
				var configData = new SupplierDownloadConfig(dicParameters);

				var getSuppliersResult = await getSuppliersApi.GetSuppliers(configData);
				// On failure the successes gathered so far are reported along with the errors, and
				// SyncSuppliers is never called for this run.
				if (getSuppliersResult.IsFailed)
				{
					await notificationService.LogAndSendEmail(getSuppliersResult.Errors, getSuppliersResult.Successes, "Supplier Download Failed", pspServiceProvider);
					return;
				}

				// Value is only read once IsFailed is false, since a failed FluentResults result
				// throws when Value is read. The same database handle that was given to the
				// container is passed on here.
				var syncSuppliersResult = await syncService.SyncSuppliers(getSuppliersResult.Value, dsDatabaseService);
				// The sync outcome is reported whether it succeeded or failed, with both its error
				// and success lists and the host's service provider.
				await notificationService.LogAndSendEmail(syncSuppliersResult.Errors, syncSuppliersResult.Successes, "Supplier Download Failed", pspServiceProvider);

			}
			catch (Exception ex)
			{
				// Exceptions from container setup, resolution or any step are only logged here, so
				// none of them reach the notification service.
				Log.LogError("Exception Caught in SuppliersDownload.RunTaskAsync", ex);
			}

		}

		#endregion

		#region  Member variables

		/// <summary>
		/// Stays null when the parameterless constructor is used, so scheduled runs initialise the
		/// container only on the first run.
		/// </summary>
		private readonly Action<Microsoft.Extensions.DependencyInjection.IServiceCollection> m_actionTestServices;
		#endregion

	}
}
