/*
 * Exposes REST endpoints under api/datasources that run data-source work as background jobs:
 * fetching a stored data source's schema and testing a connection string. Each start endpoint
 * builds a task and passes it to the base class's StartJob with JobOptions marked Immediate. The
 * matching result endpoints call WaitForJob with the request ids that StartJob produced.
 * Connection tests target every activated, connected agent, and GetTestConnectionResult merges the
 * per-agent outcomes into one response object.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using QuaveRen.Core.Monads;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Serialization;
using QuaveRen.Server.Servicing;
using QuaveRen.Server.Storage;
using JetBrains.Annotations;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Server;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

namespace QuaveRen.Server.RestApi.Handlers
{
	[RoutePrefix("api/datasources")]
	internal class DataSourcesJobsApi : BaseJobApi
	{
		/// <summary>
		/// Used only to build the AgentDataSource that lists agents for connection tests.
		/// </summary>
		private readonly IServiceProvider _serviceProvider;

		public DataSourcesJobsApi([NotNull] IOwinContext owinContext, [NotNull] IJobFacade jobFacade, [NotNull] IServiceProvider serviceProvider)
			: base(owinContext, jobFacade)
		{
			if (serviceProvider == null)
				throw new ArgumentNullException("serviceProvider");
			_serviceProvider = serviceProvider;
		}

		[Route("{id}/jobs/schema")]
		[HttpPost]
		public async Task GetSchema([FromRoute("id")]string dataSourceId, string userName, string password, int? timeout)
		{
			EnsureAdminUser();
			// Casts the route id to DocumentId and loads it from the shared data sources
			// collection inside one document session.
			var dataSource = OwinContext.OpenDocumentSession(session => ArsDocumentCollections.SharedDataSources(session).Get((DocumentId)dataSourceId));
			if (dataSource == null)
				throw new DocumentNotFoundException($"Data source with id {dataSourceId} not found");
			await GetSchemaImpl(dataSource, userName, password, timeout);
		}

		[Route("jobs/schema/{requestId}")]
		public async Task GetSchemaResult(Guid requestId, int? timeout)
		{
			EnsureAdminUser();
			await GetSchemaResultImpl(requestId, timeout);
		}

		/// <exclude />
		[Route("jobs/connect")]
		[HttpPost]
		public async Task TestConnection([MapJson]DataSource dataSource, int? timeout)
		{
			// Rejects a missing body, missing connection properties or an empty connect string
			// before any agent is queried.
			if (dataSource == null || dataSource.ConnectionProperties == null || string.IsNullOrEmpty(dataSource.ConnectionProperties.ConnectString))
				throw new InvalidRequestException("Invalid data source");

			var l_dataSource = new AgentDataSource(_serviceProvider);
			// Where is deferred, so this filter runs again each time the query is enumerated: once
			// by Any and once when the ids are built.
			var agents = l_dataSource.Select()
				.Where(agent => agent.Activated && agent.ConnectionStatus == "Connected");
			if (!agents.Any())
			{
				throw new ArsException(ErrorCodes.NoAgentsAvailable, SR.NoAvailableAgents);
			}
			// Agent ids are stored as strings, and new Guid throws FormatException for any id that
			// is not in Guid form.
			var targetAgents = agents.Select(a => new Guid(a.Id)).ToArray();
			// Receives a task factory rather than a single instance, plus GetTestConnectionResult
			// to shape the collected job results.
			await StartJob(
				targetAgents,
				() => new TestConnectionTask {
					DataProvider = dataSource.ConnectionProperties.DataProvider,
					ConnectionString = dataSource.ConnectionProperties.ConnectString,
					IntegratedSecurity = dataSource.ConnectionProperties.IntegratedSecurity,
					UserContext = OwinContext.GetUserInfo().UserContext
				},
				GetTestConnectionResult,
				new JobOptions { Immediate = true, Timeout = timeout }
			);
		}

		[Route("{id}/jobs/connect")]
		[HttpPost]
		public Task TestConnection(string id, [FromUri]int? timeout)
		{
			// The id may include a version, which ParseVersion splits off so that exact version is
			// loaded.
			var dataSource = GetSharedDataSource(id);
			if (dataSource == null)
				throw new DocumentNotFoundException($"Cannot find data source with id {id}.");
			// Hands the result of Decrypt to the body-based overload, so the same validation and
			// agent selection apply.
			return TestConnection(dataSource.Decrypt(), timeout);
		}

		/// <exclude />
		[Route("jobs/connect/{requestIds}")]
		public async Task GetTestConnectionResult(Guid[] requestIds, int? timeout)
		{
			// Uses the same formatter as StartJob, so a polled result has the same shape as an
			// immediate one.
			await WaitForJob(requestIds, timeout, GetTestConnectionResult);
		}

		[Route("jobs/connect/{requestIds}")]
		[HttpDelete]
		public void CancelTestConnection(Guid[] requestIds)
		{
			// Cancels each id in turn and returns 204 with no body, even when requestIds is empty.
			foreach (var requestId in requestIds)
				JobFacade.CancelJob(requestId);
			SetStatusCode(System.Net.HttpStatusCode.NoContent);
		}

		private DataSource GetSharedDataSource(string idVersion)
		{
			var version = idVersion.ParseVersion(false);
			return OwinContext.OpenDocumentSession(session => session.Load<DataSource>(version.DocumentId, version.Version));
		}

		private static object GetTestConnectionResult(JobResult[] results)
		{
			// Example: agent A returns true, agent B returns false with "timeout", agent C faults
			// with "down". The result is false and the message is "timeout\ndown". Empty messages
			// are dropped.
			var res = results.Select(result => result.TaskResult).OfType<TaskResultBool>().ToArray();
			if (res.Length > 0)
			{
				var result = res.All(a => a.OperationResult);
				var message = string.Join("\n", res.Select(a => a.ErrorMessage).Concat(results.Select(jr => jr.TaskResult).OfType<TaskFault>().Select(a => a.Message)).Where(text => !string.IsNullOrEmpty(text)));
				return new { result, message };
			}
			// Reached only when no agent returned a boolean result. The errorCode falls back to
			// InternalServerError when the fault has none.
			var fault = results.Select(result => result.TaskResult).OfType<TaskFault>().FirstOrDefault();
			return new { result = false, message = fault.Message, errorCode = !string.IsNullOrEmpty(fault.ErrorCode) ? fault.ErrorCode : "InternalServerError", fault.ErrorData };
		}

		/// <exclude />
		internal async Task GetSchemaImpl(IDocumentEnvelope<DataSource> dataSource, string userName, string password, int? timeout)
		{
			if (dataSource == null)
				throw new ArgumentNullException(nameof(dataSource));

			var userInfo = OwinContext.GetUserInfo();

			// The task carries the caller's credentials, the URL template and the user context, so
			// the agent can act for this user.
			var task = new GetDataSourceSchemaTask()
			{
				DataSourceId = (string)dataSource.Id,
				UserName = userName,
				Password = password,
				UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
				UserContext = userInfo.UserContext
			};
			// Unlike the connection test, this job records a DataSourceSchemaRequested audit
			// action.
			await StartJob(task, new JobOptions
			{
				Timeout = timeout,
				Immediate = true,
				AuditAction = AuditActionType.DataSourceSchemaRequested
			});
		}

		/// <exclude />
		internal async Task GetSchemaResultImpl(Guid requestId, int? timeout)
		{
			// Waits for the single schema job and passes no result formatter.
			await WaitForJob(requestId, timeout, false);
		}
	}
}
