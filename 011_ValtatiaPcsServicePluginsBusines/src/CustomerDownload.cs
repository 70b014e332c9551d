/*
 * Runs as a scheduled plugin task that downloads the customer list from a Business Central API and
 * syncs it into the plant database. RunTaskAsync takes the database service from the plugin host
 * and makes sure the static AutofacProvider container is initialised from the task parameters. It
 * then resolves the customers API, notification and sync services from that container. A
 * CustomerConfig built from the same parameter dictionary is given to both the download and the
 * sync, so both work from the same settings. The download result chooses the path: on failure its
 * messages go to the notification service, and on success the customers are synced and the sync's
 * errors and successes are sent instead.
 */
using AutoMapper;
using Valtatia.BusinessCentral.Api;
using Valtatia.Logging;
using Valtatia.PcsService.Common;
using Valtatia.SMSOrders;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.VisualBasic.CompilerServices;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	//Scheduled task setup
	[ScheduledTask2("General BC Import Customers", "This task downloads customer data from BC\r\n \r\nTask parameters:\r\n  CurrentClient (string, Required): The name of the client using the BC integration. This is very important.\r\n  BusinessCentralAuthorisationType (string, required): Sets authorisation type to access BC. If Basic is set then User and Password become required. If OAuth2 is set then TokenUri, ClientID, Secret and Scope become required.\r\n  Scheme (string, required): The HTTP scheme used by the Business Central Instance either http or https.\r\n  Host (string, required): Hostname of the BC server e.g. api.businesscentral.dynamics.com.\r\n  Path (string, required): The API URI e.g.v2.0/00000000-0000-0000-0000-000000000000/PRODCOPY100226/ODataV4/Company('Food Supplier') \r\n  TokenUri (string, optional): The OAuth2 token URI only used when integrating to a cloud based Business Central instance.\r\n  User (string, optional): The user name used to access the Business Central API. This is only used when integrating to an on prem BC instance.\r\n  Password (string, optional): The password associated with the user name. This is only used when integrating to an on prem BC instance.\r\n  ClientID (string, optional): The OAuth2 client id. Only used when integrating to a cloud based Business Central instance.\r\n  Secret (string, optional): The OAuth2 secret associated with the client id. Only used when integrating to a cloud based Business Central instance.\r\n  Scope (string, optional): The OAuth2 scope. Only used when integrating to a cloud based Business Central instance.\r\n  EnablePayloadLogging (Boolean, Optional): If this parameter is set to true then HTTP requests/responses will be logged defaults to false.\r\n  CustomerEndPoint (string, required): The name of the BC endpoint the client uses to download the customer data e.g. https://businesscentral/FF_CustomerList\r\n  CustomerQueryStrings (string, required): $filter=Blocked ne 'All' \r\n", false)]
	[ScheduledTask2Param("Task Parameters", "CurrentClient", typeof(string), true, "The name of the client using the BC integration. This is very important.")]
	[ScheduledTask2Param("Task Parameters", "BusinessCentralAuthorisationType", typeof(string), true, "Sets authorisation type to access BC. If Basic is set then User and Password become required. If OAuth2 is set then TokenUri, ClientID, Secret and Scope become required.")]
	[ScheduledTask2Param("Task Parameters", "Host", typeof(string), true, "Hostname of the BC server e.g. api.businesscentral.dynamics.com.")]
	[ScheduledTask2Param("Task Parameters", "Path", typeof(string), true, "The API URI e.g.v2.0/00000000-0000-0000-0000-000000000000/PRODCOPY100226/ODataV4/Company('Food Supplier')")]
	[ScheduledTask2Param("Task Parameters", "Scheme", typeof(string), true, "The HTTP scheme used by the Business Central Instance either http or https.")]
	[ScheduledTask2Param("Task Parameters", "TokenUri", typeof(string), false, "The OAuth2 token URI only used when integrating to a cloud based Business Central instance.")]
	[ScheduledTask2Param("Task Parameters", "User", typeof(string), false, "The user name used to access the Business Central API. This is only used when integrating to an on prem BC instance.")]
	[ScheduledTask2Param("Task Parameters", "Password", typeof(string), false, "The password associated with the user name. This is only used when integrating to an on prem BC instance.")]
	[ScheduledTask2Param("Task Parameters", "ClientID", typeof(string), false, "The OAuth2 client id. Only used when integrating to a cloud based Business Central instance.")]
	[ScheduledTask2Param("Task Parameters", "Secret", typeof(string), false, "The OAuth2 secret associated with the client id. Only used when integrating to a cloud based Business Central instance.")]
	[ScheduledTask2Param("Task Parameters", "Scope", typeof(string), false, "The OAuth2 scope. Only used when integrating to a cloud based Business Central instance.")]
	[ScheduledTask2Param("Task Parameters", "EnablePayloadLogging", typeof(bool), false, "If this parameter is set to true then HTTP requests/responses will be logged defaults to false.")]
	[ScheduledTask2Param("Task Parameters", "CustomersEndpoint", typeof(string), true, "The name of the BC endpoint the client uses to download the customer data e.g. https://businesscentral/FF_CustomerList")]
	[ScheduledTask2Param("Task Parameters", "CustomersQueryString", typeof(string), false, "Adds an OData filter in the form of a query string.")]
	public class CustomerDownload : IScheduledTask2
	{
		#region Setup
		// Optional hook that is passed to AutofacProvider.Initialise. When it is set, the
		// container is rebuilt on every run, so each test instance brings its own registrations.
		private readonly Action<IServiceCollection> m_actionTestServices;
		// Constructor for normal scheduled runs. It leaves the test hook null, so the shared
		// container is initialised only once per process.
		public CustomerDownload()
		{
		}

		// Lets a test supply service registrations, such as substitute APIs, that are handed to
		// AutofacProvider.Initialise on each run.
		public CustomerDownload(Action<IServiceCollection> spAction)
		{
			// Because this is non-null, the IsInitialised check below is bypassed and the
			// container is re-initialised on every run with these registrations.
			m_actionTestServices = spAction;
		}
		#endregion //Setup

		//Main scheduled task
		public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> dicParameters, IPluginServiceProvider pspServiceProvider)
		{
			// Every exception, including one raised while building the container or resolving a
			// service, ends in the catch below, so nothing propagates to the scheduler.
			try
			{
				//*******
				//Setup
				//*******
				//Get database service
				IPluginDatabaseService ipdsDatabaseService = (IPluginDatabaseService)pspServiceProvider.GetService(typeof(IPluginDatabaseService));

				Log.LogDebug("Initialise service container...");
				//Most systems will only generate one instance of the customer download plugin, therefore AutofacProvider.IsInitialised will be false
				//Unit tests will create more than one instance of the plugin and so IsInitialised is true
				if(AutofacProvider.IsInitialised == false || this.m_actionTestServices != null)
					AutofacProvider.Initialise(dicParameters, ipdsDatabaseService, this.m_actionTestServices);

				// These lookups read from the static container set up just above, so on a fresh
				// process they only work after Initialise has run.
				var customersApi = AutofacProvider.ResolveRequiredDependency<ICustomersApi>();
				var notificationService = AutofacProvider.ResolveRequiredDependency<INotificationService>();
				var syncService = AutofacProvider.ResolveRequiredDependency<ISyncService>();
				// The customer-specific task parameters are read once here. The same object drives
				// both the API request and the sync, so both see the same endpoint and query
				// string.
				CustomerConfig customerConfig = new CustomerConfig(dicParameters);

				//************
				//Call Get Customers
				//***********
				Log.LogDebug("Call Get Customers List...");
				// The result carries either the customer list in Value or Errors and Successes
				// messages. Value is read only on the success branch below.
				var result = await customersApi.GetCustomersList(customerConfig);
				// A failed download skips the sync entirely, so nothing is written to the database
				// for this run.
				if(result.IsFailed)
				{
					Log.LogDebug("Get Customer List Failed...");
					//Log to Notifications service
					await notificationService.LogAndSendEmail(result.Errors, result.Successes, "Customer Download Failed", pspServiceProvider);
				}
				else
				{
					//Sync Customers
					Log.LogDebug("Sync Customers...");
					// The sync gets the database service straight from the plugin host rather than
					// from the container, together with the downloaded customers and the shared
					// config.
					var syncResults = await syncService.SyncCustomers(result.Value, ipdsDatabaseService, customerConfig);

					//Log to Notifications service
					await notificationService.LogAndSendEmail(syncResults.Errors, syncResults.Successes, "Customer Download Failed", pspServiceProvider);
				}

				Log.LogDebug("Customers List Task Complete...");
			}
			catch(Exception ex)
			{
				// The exception is logged but not rethrown, so the task simply ends. No
				// notification email is sent on this path, unlike the failure branch above.
				Log.LogError("Exception Caught in CustomerDownload.RunTaskAsync", ex);
			}
		}
	}

}
