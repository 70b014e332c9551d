/*
 * Exposes report schedules over the REST API, storing each schedule as a policy through the
 * controller service rather than as a plain document. Creating a schedule reads shared template
 * data, picks a unique numbered name, and attaches a job holding one render or print task built
 * from the report's engine type. Updating merges the caller's distribution settings with the
 * template's field by field, validates the name, and writes the policy back. Running a schedule
 * inserts a child policy and a journal entry that share a fresh accession code, and the returned
 * id is later polled for the result. Admins can read or replace the user context serialized inside
 * the schedule's first task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Extensions;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Journal;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Rendering;
using QuaveRen.Server.Scheduling;
using QuaveRen.Server.Security;
using QuaveRen.Server.Storage;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;
using QuaveRen.Server.RestApi.StatApi;
using JournalEntry = QuaveRen.Server.Remoting.Controller.JournalEntry;
using Task = QuaveRen.Server.Remoting.Controller.Task;
using Job = QuaveRen.Server.Remoting.Controller.Job;

namespace QuaveRen.Server.RestApi.Handlers
{
#pragma warning disable CS1591
	/// <summary>
	/// Every route sits under the "api" prefix, and every schedule operation goes through the
	/// controller service given to the constructor.
	/// </summary>
	[RoutePrefix("api")]
	internal class ReportSchedulesApi : BaseApi
	{
		#region Options

		[ResponseSerializerSettings]
		public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

		#endregion

		/// <summary>
		/// Null controller or journal is rejected at construction, so the rest of the class is
		/// built around both being set.
		/// </summary>
		public ReportSchedulesApi(IOwinContext owinContext, IControllerService controller, IJournal journal)
			: base(owinContext)
		{
			if (controller == null)
				throw new ArgumentNullException(nameof(controller));
			if (journal == null)
				throw new ArgumentNullException(nameof(journal));

			Controller = controller;
			Journal = journal;
		}

		public IControllerService Controller { get; private set; }

		public IJournal Journal { get; private set; }

		/// <summary>
		/// Finds schedule documents for the report and keeps those whose template the session can
		/// read. It then loads the policy for each by parsing the document id as a GUID and drops
		/// any whose policy lookup returns null. A non-GUID id makes Guid.Parse throw.
		/// </summary>
		[Route("/reports/{id}/schedules")]
		public ReportSchedule[] GetReportSchedules([FromRoute("id")] string reportId)
		{
			OwinContext.IsDocumentExists<Report>(reportId);

			return OwinContext.OpenDocumentSession(session =>
																							session
																								.GetCollection<ReportSchedule>()
																								.Find(x => x.ReportId == reportId)
																								.Where(x => session.CanRead<ScheduleTemplate>(x.Value.TemplateId))
																								.Select(x => GetPolicy(Guid.Parse(x.Value.Id)))
																								.Where(x => x != null)
																								.Select(x => x.ToReportSchedule())
																								.ToArray());
		}

		[Route("/reports/{id}/schedules/history")]
		public ScheduleHistoryItem[] GetHistory([FromRoute("id")] string reportId)
		{
			OwinContext.IsDocumentExists<Report>(reportId);

			return GetScheduleHistory(reportId).Select(h => h.ToHistoryItem()).ToArray();
		}

		/// <summary>
		/// The new schedule starts disabled, takes its recurrence and distribution from the
		/// template, and is reread after insert so the caller gets the stored form.
		/// </summary>
		[Route("/reports/{id}/schedules")]
		public ReportSchedule CreateSchedule([FromRoute("id")] string reportId, [FromUri]string templateId, [FromUri]string namePrefix)
		{
			if (string.IsNullOrEmpty(templateId))
				throw new InvalidRequestException("TemplateId is missing");
			var templateData = OwinContext.OpenDocumentSession(session => session.GetSheduleTemplateData(templateId));
			var schedules = GetSchedules(reportId).ToList();
			namePrefix = namePrefix ?? SR.ScheduleNamePrefix;
			// The trailing space separates the prefix from the counter, so a prefix of "Daily"
			// yields "Daily 1" rather than "Daily1".
			if (!namePrefix.EndsWith(" "))
				namePrefix += " ";
			// Finds the lowest free suffix with an exact, case-sensitive name match. With existing
			// "Schedule 1" and "Schedule 2", i ends at 3 and the name is "Schedule 3". A gap is
			// reused: with only "Schedule 2", the name is "Schedule 1".
			var i = 1;
			while (schedules.Any(s => s.Name == namePrefix + i))
				i++;
			var newName = namePrefix + i;

			var schedule = new Policy
												{
													PolicyType = PolicyType.Schedule,
													Id = Guid.Empty,
													Name = newName,
													TargetId = reportId,
													SharedPolicyTemplateId = templateId,
													CreatedBy = CurrentUser.Name,
													ModifiedBy = CurrentUser.Name,
													CreationDate = DateTime.UtcNow,
													ModifiedDate = DateTime.UtcNow,
													Schedule = new Schedule { Enabled = false, RecurrenceSet = templateData.RecurrenceSet },
													Distribution = templateData.DistributionMethod,
												};
			// GetCachePolicy is called on the finished policy, so it runs only after the other
			// fields are set.
			schedule.CachePolicy = schedule.GetCachePolicy(templateData);
			if (schedule.Distribution is EMailDistribution)
				((EMailDistribution)schedule.Distribution).BaseUri = ResourceUrlBuilder.GetTemporaryResourceUrl();
			// The job is built from the template's rendering format and printer options, not from
			// any caller input.
			schedule.JournalEntry = new JournalEntryTemplate { Priority = JournalEntryPriority.Interactive, Job = CreateJob(newName, reportId, templateData) };
			// The Guid.Empty placeholder is replaced by the id the controller assigns on insert,
			// and the policy is reread by that id below.
			schedule.Id = Controller.InsertPolicy(AuthToken, schedule);

			return GetPolicy(schedule.Id).ToReportSchedule();
		}

		/// <summary>
		/// Besides serving the route, this lookup also throws DocumentNotFoundException for
		/// CreateChildPolicy when the schedule id is unknown.
		/// </summary>
		[Route("/schedules/{scheduleId}")]
		public ReportSchedule GetReportSchedule(Guid scheduleId)
		{
			var policy = GetPolicy(scheduleId);
			if (policy == null)
				throw new DocumentNotFoundException(Conventions.GetCollectionName<ReportSchedule>(), scheduleId.ToString());

			return policy.ToReportSchedule();
		}

		/// <summary>
		/// Reads ids from the request context and deletes only the first one. An empty list or a
		/// first id that is not a GUID becomes InvalidRequestException.
		/// </summary>
		[Route("/schedules")]
		public void DeleteSchedule()
		{
			var docIds = OwinContext.GetDocumentIds();

			if (docIds.Length == 0)
				throw new InvalidRequestException("Id must be specified");

			if (!Guid.TryParse(docIds[0], out Guid schedId))
				throw new InvalidRequestException($"Can not convert {docIds[0]} to GUID");

			DeleteReportSchedule(schedId);
		}

		/// <summary>
		/// Child policies created by RunScheduleTask store the schedule id as ParentId, so they are
		/// found among the target's policies with a case-insensitive match. They are deleted before
		/// the schedule itself, and the response is 204.
		/// </summary>
		[Route("/schedules/{scheduleId}")]
		public void DeleteReportSchedule(Guid scheduleId)
		{
			var policy = GetPolicy(scheduleId);
			if (policy == null)
				throw new DocumentNotFoundException(Conventions.GetCollectionName<ReportSchedule>(), scheduleId.ToString());
			GetPoliciesByTargetId(policy.TargetId)
				.Where(x => string.Equals(x.ParentId, scheduleId.ToString(), StringComparison.OrdinalIgnoreCase))
				.ForEach(policy1 => Controller.DeletePolicy(AuthToken, policy1.Id));

			Controller.DeletePolicy(AuthToken, scheduleId);
			SetStatusCode(HttpStatusCode.NoContent);
		}

		/// <summary>
		/// Only a Schedule-type policy with a Schedule object is accepted, because UpdatePolicy
		/// writes to policy.Schedule. The steps run in order: merge the changes, validate, then
		/// persist.
		/// </summary>
		[Route("/schedules/{scheduleId}")]
		public void UpdateReportSchedule(Guid scheduleId, [MapJson]ReportSchedule schedule)
		{
			var policy = GetPolicy(scheduleId);
			if (policy == null)
				throw new DocumentNotFoundException(Conventions.GetCollectionName<ReportSchedule>(), scheduleId.ToString());

			if (policy.PolicyType != PolicyType.Schedule || policy.Schedule == null)
				throw new InvalidOperationException(SR.InvalidSchedulePolicy);

			UpdatePolicy(policy, schedule);
			ValidatePolicy(policy);
			Controller.UpdatePolicy(AuthToken, policy);
			SetStatusCode(HttpStatusCode.NoContent);
		}

		/// <summary>
		/// Names must be non-blank, must not start with a dot, and must not contain any of the
		/// listed path or markup characters. For example ".daily" and "a/b" are both rejected.
		/// </summary>
		void ValidatePolicy(Policy policy)
		{
			string name = policy.Name;
			if (string.IsNullOrWhiteSpace(name))
				throw new InvalidRequestException(SR.ScheduleTaskNameIsEmpty);
			if (name.StartsWith(".") || name.IndexOfAny("<>\\:?*/|\"&".ToCharArray()) >= 0)
				throw new InvalidRequestException(SR.ScheduleTaskNameInvalidChars);

			// Administrators skip the duplicate check, so they may save a schedule that matches
			// others.
			if (CurrentUser.Roles.Contains("Administrator"))
				return;

			var dup = Controller.SelectPolicies(AuthToken, new PolicyComparsionQuery { Policy = policy })
				as PolicyCollectionQueryResult;

			// The names of all matching policies are joined for the message; for example two
			// matches named A and B give "A, B".
			if (dup?.Collection != null && dup.Collection.Length > 0)
			{
				var names = String.Join(", ", dup.Collection.Select(p => p.Name).ToArray());
				throw new ArsException("DuplicateSchedule",
					String.Format(SR.CannotSaveSchedule_DuplicatesFound, names), names);
			}
		}

		/// <summary>
		/// Returns null when the controller is null or the query result is not a collection result.
		/// </summary>
		Policy[] GetPoliciesByTargetId(string targetId)
		{
			return
				Controller
					.IfNotNull(c => c.SelectPolicies(AuthToken, new TargetPolicyQuery { TargetId = targetId }) as PolicyCollectionQueryResult)
					.IfNotNull(x => x.Collection);
		}

		/// <summary>
		/// Returns null rather than throwing when no policy has this id, so callers check for null
		/// themselves.
		/// </summary>
		Policy GetPolicy(Guid id)
		{
			return
				Controller
					.IfNotNull(c => c.SelectPolicies(AuthToken, new PolicyInstanceQuery { Id = id }) as PolicyInstanceQueryResult)
					.IfNotNull(x => x.Instance);
		}

		IEnumerable<Policy> GetSchedules(string reportId)
		{
			return Controller.GetReportSchedules(reportId, AuthToken);
		}

		/// <summary>
		/// Passing null for the params array makes scheduleIds null, so the history query is not
		/// limited to particular schedules.
		/// </summary>
		IEnumerable<PolicyHistoryEntry> GetScheduleHistory(string reportId)
		{
			return GetScheduleHistory(reportId, null);
		}

		IEnumerable<PolicyHistoryEntry> GetScheduleHistory(string reportId, params string[] scheduleIds)
		{
			var query = new PolicyHistoryQuery { TargetId = reportId, PolicyIds = scheduleIds };
			var response = Controller
              .IfNotNull(c => c.SelectPolicies(AuthToken, query) as PolicyHistoryQueryResult)
              .IfNotNull(x => x.History);

			// An absent or mistyped controller result becomes an empty sequence, so callers can
			// always project it.
			return response ?? Enumerable.Empty<PolicyHistoryEntry>();
		}

		/// <summary>
		/// Builds a SubReport policy that copies the schedule's name, report and distribution, with
		/// ParentId linking it back for deletion. The accession code ties this policy's journal
		/// entry template to the journal entry that RunScheduleTask inserts.
		/// </summary>
		private Policy CreateChildPolicy(Guid scheduleId, string accessionCode)
		{
			var schedule = GetReportSchedule(scheduleId);
			
			var templateData = OwinContext.OpenDocumentSession(session =>
				session.GetSheduleTemplateData(schedule.TemplateId));

			var policy = new Policy
			{
				Name = schedule.Name,
				PolicyType = PolicyType.SubReport,
				Id = Guid.Empty,
				TargetId = schedule.ReportId,
				ParentId = scheduleId.ToString(),
				Distribution = schedule.Distribution,
				CreatedBy = CurrentUser.Name
			};
			policy.CachePolicy = policy.GetCachePolicy(templateData);

			var job = CreateJob(schedule);
			policy.JournalEntry = new JournalEntryTemplate
			{
				AccessionCode = accessionCode,
				Priority = JournalEntryPriority.Interactive,
				Job = job
			};

			return policy;
		}

		/// <summary>
		/// Enabled is cleared first and set back from the incoming schedule only at the end.
		/// Recurrence and cache policy are replaced only when the template id changes; otherwise
		/// the stored recurrence is kept.
		/// </summary>
		void UpdatePolicy(Policy policy, ReportSchedule schedule)
		{
			policy.Schedule.Enabled = false;
			policy.ModifiedBy = CurrentUser.Name;
			policy.ModifiedDate = DateTime.UtcNow;

			var template = OwinContext.OpenDocumentSession(session => session.GetSheduleTemplateData(schedule.TemplateId));

			policy.Distribution = UpdateDistributionByTemplate(schedule, template);

			if (policy.SharedPolicyTemplateId != schedule.TemplateId)
			{
				policy.SharedPolicyTemplateId = schedule.TemplateId;
				policy.CachePolicy = policy.GetCachePolicy(template);
				policy.Schedule.RecurrenceSet = template.RecurrenceSet;
			}

			// The merged distribution is a new object whose BaseUri is not copied, so it is set
			// here again.
			if (policy.Distribution is EMailDistribution)
				((EMailDistribution)policy.Distribution).BaseUri = ResourceUrlBuilder.GetTemporaryResourceUrl();
			policy.Name = schedule.Name;
			policy.TargetId = schedule.ReportId;
			policy.Schedule.Enabled = schedule.Enabled;
			if (policy.JournalEntry == null)
				policy.JournalEntry = new JournalEntryTemplate { Priority = JournalEntryPriority.Interactive };
			// A template rendering format overrides the caller's DocumentFormat by changing the
			// incoming schedule object before the job is rebuilt from it.
			if (!string.IsNullOrEmpty(template.RenderingFormat))
				schedule.DocumentFormat = template.RenderingFormat;
			policy.JournalEntry.Job = CreateJob(schedule);
		}

		/// <summary>
		/// With no template distribution, the schedule's own distribution is used. With a missing
		/// schedule distribution or a different type, the template's distribution is used whole.
		/// With the same type, each listed field takes the template value when it is specified and
		/// the schedule value otherwise. Any other type throws.
		/// </summary>
		static DistributionMethod UpdateDistributionByTemplate(ReportSchedule schedule, SharedPolicyTemplateData template)
		{
			if (template.DistributionMethod == null)
				return schedule.Distribution;

			if (schedule.Distribution == null || schedule.Distribution.GetType() != template.DistributionMethod.GetType())
				return template.DistributionMethod;

			if (schedule.Distribution is EMailDistribution scheduleDistribution)
			{
				var templateDistribution = (EMailDistribution)template.DistributionMethod;
				return BuildDistributionByTemplate(scheduleDistribution, templateDistribution)
					.Update(x => x.To, (x, val) => x.To = val)
					.Update(x => x.Subject, (x, val) => x.Subject = val)
					.Update(x => x.MessageBody, (x, val) => x.MessageBody = val)
					.Update(x => (x.AsLink || x.AsAttachment) ? x.AsLink : null as bool?, (x, val) => x.AsLink = val)
					.Update(x => (x.AsLink || x.AsAttachment) ? x.AsAttachment : null as bool?, (x, val) => x.AsAttachment = val)
					.Update(x => x.AttachmentTemplate, (x, val) => x.AttachmentTemplate = val)
					.Result;
			}

			if (schedule.Distribution is FileShareDistribution scheduleShareDistribution)
			{
				var templateDistribution = (FileShareDistribution)template.DistributionMethod;
				return BuildDistributionByTemplate(scheduleShareDistribution, templateDistribution)
					.Update(x => x.FileName, (x, val) => x.FileName = val)
					.Update(x => x.Path, (x, val) => x.Path = val)
					.Update(x => x.User, (x, val) => x.User = val)
					.Update(x => x.Password, (x, val) => x.Password = val)
					.UpdateValue(x => x.ExistingBehavior, (x, val) => x.ExistingBehavior = val)
					.UpdateValue(x => x.ExtensionBehavior, (x, val) => x.ExtensionBehavior = val)
					.Result;
			}

			throw new ArgumentOutOfRangeException("Unsupported DistributionMethod in ReportSchedule");
		}

		static DistributionByTemplateBuilder<TDistribution> BuildDistributionByTemplate<TDistribution>(
			TDistribution scheduleDistribution, TDistribution templateDistribution)
			where TDistribution : DistributionMethod, new()
		{
			return new DistributionByTemplateBuilder<TDistribution>(scheduleDistribution, templateDistribution);
		}

		/// <summary>
		/// Wraps the template's format and printer options in a temporary schedule so that both job
		/// paths share one task builder.
		/// </summary>
		Job CreateJob(string name, string reportId, SharedPolicyTemplateData template)
		{
			return CreateJob(new ReportSchedule
			{
				Name = name,
				ReportId = reportId,
				DocumentFormat = template.RenderingFormat,
				PrinterOptions = template.PrinterOptions
			});
		}

		/// <summary>
		/// A job always holds exactly one task, whose definition is the task's property bag.
		/// </summary>
		Job CreateJob(ReportSchedule schedule)
		{
			var task = CreatTaskDefinition(schedule);
			return new Job { Tasks = new[] { new Task { Definition = task.GetProperties() } } };
		}

		/// <summary>
		/// The engine type comes from the stored report document, which must exist or an
		/// InvalidOperationException is thrown. Non-null printer options select a print task;
		/// otherwise a render task is built.
		/// </summary>
		ITaskDefinition CreatTaskDefinition(ReportSchedule schedule)
		{
			var userInfo = OwinContext.GetUserInfo();
			var type = OwinContext.OpenDocumentSession(session =>
				{
					var reportDoc = session.Get<Report>(schedule.ReportId);
					if (reportDoc == null)
						throw new InvalidOperationException(
							string.Format(SR.InvalidReportContent, schedule.ReportId));
					return reportDoc;
				})
				.Value.Type.ToRendererType();

			if (schedule.PrinterOptions != null)
				return CreatePrintReportTask(userInfo, schedule, type);

			return CreateReportRenderingTask(userInfo, schedule, type);
		}

		static readonly List<string> ArExtensions = new List<string>
		{
			"PDF",
			"Excel",
			"Html",
			"Image",
			"Rtf",
			"Text",
			"XML",
			"Mht",
			"Word",
			"CSV"
		};
		/// <summary>
		/// DataDynamics reports support a smaller set of formats than QuaveRen reports.
		/// </summary>
		static readonly List<string> DdrExtensions = new List<string>
		{
			"PDF",
			"Excel",
			"Mht",
			"Image",
			"Word",
			"XML",
			"CSV"
		};

		/// <summary>
		/// A null extension is accepted, and names are matched case-insensitively, so "pdf" passes.
		/// "Text" and "Rtf" are accepted for the first engine type but not the second. Any other
		/// engine type throws.
		/// </summary>
		internal static bool CheckExportExtension(ReportEngineType reportType, string extensionName)
		{
			if (extensionName == null)
				return true;
			string foundExtension;
			switch (reportType)
			{
				case ReportEngineType.QuaveRen:
					foundExtension = ArExtensions.FirstOrDefault(ext => ext.Equals(extensionName, StringComparison.OrdinalIgnoreCase));
					break;
				case ReportEngineType.DataDynamics:
					foundExtension = DdrExtensions.FirstOrDefault(ext => ext.Equals(extensionName, StringComparison.OrdinalIgnoreCase));
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(reportType));
			}
			if (foundExtension == null)
				return false;
			return true;
		}

		/// <summary>
		/// Only render tasks validate the export format. They also set FromSchedule and copy each
		/// report parameter's name, domain and values.
		/// </summary>
		static ReportTask CreateReportRenderingTask(Extensions.CommonExtensions.UserInfo userInfo, ReportSchedule schedule, ReportEngineType reportType)
		{
			if (!CheckExportExtension(reportType, schedule.DocumentFormat))
				throw new ArsException("InvalidExportExtension", SR.InvalidExportExtension);

			var report = new RenderReportTask
			{
				ReportId = schedule.ReportId,
				Name = schedule.Name,
				ReportType = reportType,
				UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
				Extension = schedule.DocumentFormat,
				UserContext = userInfo.UserContext,
				TenantCode = userInfo.TenantCode,
				FromSchedule = true,
			};
			if (schedule.ReportParameters != null)
				report.Parameters.AddRange(schedule.ReportParameters.Select(p => new Documents.ReportParameter(p.Name, p.Domain, p.Values)));
			return report;
		}

		/// <summary>
		/// Print tasks carry printer options instead of an extension and are not checked against
		/// the format lists.
		/// </summary>
		static ReportTask CreatePrintReportTask(Extensions.CommonExtensions.UserInfo userInfo, ReportSchedule schedule, ReportEngineType reportType)
		{
			var report = new PrintReportTask
			{
				ReportId = schedule.ReportId,
				Name = schedule.Name,
				ReportType = reportType,
				UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
				PrinterOptions = schedule.PrinterOptions,
				UserContext = userInfo.UserContext,
				TenantCode = userInfo.TenantCode
			};
			if (schedule.ReportParameters != null)
				report.Parameters.AddRange(schedule.ReportParameters.Select(p => new Documents.ReportParameter(p.Name, p.Domain, p.Values)));
			return report;
		}

		/// <summary>
		/// Produces a new TDistribution in which each chained Update call sets one field from the
		/// template or the schedule. Fields never passed to Update keep the defaults of the new
		/// instance.
		/// </summary>
		private class DistributionByTemplateBuilder<TDistribution> where TDistribution : DistributionMethod, new()
		{
			private readonly TDistribution _result;
			private readonly TDistribution _scheduleDistribution;
			private readonly TDistribution _templateDistribution;

			public DistributionByTemplateBuilder(TDistribution scheduleDistribution, TDistribution templateDistribution)
			{
				_result = new TDistribution();
				_scheduleDistribution = scheduleDistribution;
				_templateDistribution = templateDistribution;
			}

			public TDistribution Result => _result;

			/// <summary>
			/// When isSpecified is null, any non-null template value counts as specified.
			/// </summary>
			private DistributionByTemplateBuilder<TDistribution> Update<TProperty>(
				Func<TDistribution, TProperty> getter,
				Action<TDistribution, TProperty> setter,
				Func<TProperty, bool> isSpecified)
				where TProperty : class
			{
				var templateValue = getter(_templateDistribution);
				var specified = isSpecified?.Invoke(templateValue) ?? templateValue != null;

				setter(_result, specified ? templateValue : getter(_scheduleDistribution));
				return this;
			}

			public DistributionByTemplateBuilder<TDistribution> Update(Func<TDistribution, string> getter,
				Action<TDistribution, string> setter)
			{
				// An empty or null template string falls back to the schedule's string.
				return Update(getter, setter, s => !string.IsNullOrEmpty(s));
			}

			public DistributionByTemplateBuilder<TDistribution> Update(Func<TDistribution, string[]> getter,
				Action<TDistribution, string[]> setter)
			{
				// An array counts as specified only if it has a non-empty element. For example, a
				// template with only an empty string and a null falls back to the schedule's
				// array.
				return Update(getter, setter, arr => arr?.Length > 0 && arr.Any(s => !string.IsNullOrEmpty(s)));
			}

			/// <summary>
			/// A template value equal to default(TProperty), such as an enum's zero member, falls
			/// back to the schedule's value.
			/// </summary>
			public DistributionByTemplateBuilder<TDistribution> UpdateValue<TProperty>(Func<TDistribution, TProperty> getter,
				Action<TDistribution, TProperty> setter)
				where TProperty : struct
			{
				var templateValue = getter(_templateDistribution);
				setter(_result, templateValue.Equals(default(TProperty)) ? getter(_scheduleDistribution) : templateValue);

				return this;
			}

			/// <summary>
			/// When both nullable values are null, the setter is not called, so the result keeps
			/// its own default.
			/// </summary>
			public DistributionByTemplateBuilder<TDistribution> Update<TProperty>(Func<TDistribution, TProperty?> getter,
				Action<TDistribution, TProperty> setter)
				where TProperty : struct
			{
				var templateValue = getter(_templateDistribution);
				if (templateValue.HasValue)
				{
					setter(_result, templateValue.Value);
				}
				else
				{
					var scheduleValue = getter(_scheduleDistribution);
					if (scheduleValue.HasValue)
						setter(_result, scheduleValue.Value);
				}

				return this;
			}
		}

		#region Request Dispatch

		/// <summary>
		/// Executes a report schedule.
		/// </summary>
		/// <remarks>
		/// This API method executes a report task for the specified schedule.
		/// The result of the report execution is available by the returned request ID
		/// using the <see cref="GetScheduledTaskResult"/> method.
		/// </remarks>
		/// <param name="scheduleId">Report schedule ID.</param>
		/// <returns>Request identifier.</returns>
		[HttpPost]
		[Route("/schedules/{scheduleId}/execute")]
		public NewJobResponse RunScheduleTask(Guid scheduleId)
		{
			// One accession code is shared by the child policy's journal template and the journal
			// entry inserted below. The child policy is stored first, and the journal entry's id
			// is returned as the request id for polling.
			var accessionCode = Guid.NewGuid().ToString();
			var policy = CreateChildPolicy(scheduleId, accessionCode);
			Controller.InsertPolicy(AuthToken, policy);
			JournalEntryHandle entryHandle = Controller.InsertJournalEntry(new JournalEntry
			{
				AccessionCode = accessionCode,
				Job = policy.JournalEntry.Job,
				ScheduledTime = DateTime.Now
			});
			return new NewJobResponse { RequestId = entryHandle.Id };
		}

		/// <summary>
		/// Returns a result of the report execution.
		/// </summary>
		/// <remarks>
		/// This method provides a general information on the report execution status.
		///
		/// If the report execution is in process, the method returns the HTTP 202 status code.
		/// In this case, you can execute the method again later to check progress.
		/// </remarks>
		/// <param name="requestId">Request ID returned by the request with the task execution command.</param>
		[HttpGet]
		[Route("/schedules/execute/{requestId}")]
		public ScheduledTaskResultInfo GetScheduledTaskResult(Guid requestId)
		{
			// An accepted but unfinished job is reported as 202 so the caller knows to poll again.
			var response = Controller.GetJobScheduledTaskResult(requestId, Journal);
			if (response.JobIsAccepted())
				SetStatusCode(HttpStatusCode.Accepted);
			return response;
		}
		#endregion

		/// <summary>
		/// Returns the report schedule template.
		/// </summary>
		/// <param name="scheduleId">Report schedule ID.</param>
		/// <returns>Report schedule template.</returns>
		[Route("/schedules/{scheduleId}/template")]
		public ScheduleTemplateContract GetReportScheduleTemplate(Guid scheduleId)
		{
			var schedule = GetPolicy(scheduleId);

			if (schedule == null)
				throw new DocumentNotFoundException(Conventions.GetCollectionName<ReportSchedule>(), scheduleId.ToString());
			
			// The template is looked up by the policy's shared template id, not by any route
			// value.
			return OwinContext.OpenDocumentSession(session => session.GetSheduleTemplateContract(schedule.SharedPolicyTemplateId));
		}
		
		/// <summary>
		/// Gets the execution history of a single schedule.
		/// </summary>
		/// <param name="scheduleId">Report schedule ID.</param>
		/// <returns><see cref="ScheduleHistoryItem"/> </returns>
		[Route("/schedules/{scheduleId}/history")]
		public ScheduleHistoryItem[] GetScheduleHistory(Guid scheduleId)
		{
			var schedule = GetPolicy(scheduleId);
			if (schedule == null)
				throw new DocumentNotFoundException(Conventions.GetCollectionName<ReportSchedule>(), scheduleId.ToString());

			// The "D" format gives the hyphenated 36-character form, for example
			// 00000000-0000-0000-0000-000000000000, used as the history filter for this one
			// schedule.
			return GetScheduleHistory(schedule.TargetId, scheduleId.ToString("D")).Select(h => h.ToHistoryItem()).ToArray();
		}

		/// <summary>
		/// Gets the user (security) context of the report schedule.
		/// </summary>
		/// <param name="scheduleId">Report schedule ID.</param>
		/// <returns>Report schedule user (security) context.</returns>
		[Route("/schedules/{scheduleId}/usercontext")]
		public JObject GetUserContext(Guid scheduleId)
		{
			// Admin only. Follows the journal entry, job and first task to a ReportTask and
			// deserializes its user context. An empty JSON object is returned if any link in that
			// chain is missing.
			if (!CurrentUser.IsAdmin())
				throw new AccessDeniedException("Only admin is allowed to access user context");

			var policy = GetPolicy(scheduleId);
			if (policy == null)
				throw new DocumentNotFoundException($"Schedule was not found: {scheduleId}");

			var taskDefinition = policy.JournalEntry.IfNotNull(a => a.Job)
				.IfNotNull(a => a.Tasks.FirstOrDefault())
				.IfNotNull(a => a.Definition.FromProperties() as ReportTask);

			var userContext = taskDefinition.IfNotNull(a => a.UserContext).IfNotNull(a => a.Deserialize());
			if (userContext == null)
				return new JObject();

			// Keys with empty names are skipped. When GetValue returns null for a key, its values
			// are written as an array.
			var props = userContext.Keys
				.Where(key => !string.IsNullOrEmpty(key))
				.Select(key =>
				{
					var val = userContext.GetValue(key);
					return val == null
						? new JProperty(key, (object)userContext.GetValues(key))
						: new JProperty(key, val);
				})
				.ToArray();

			return new JObject(props);
		}

		/// <summary>
		/// Updates the user (security) context of the report schedule.
		/// </summary>
		/// <param name="scheduleId">Report schedule ID.</param>
		/// <param name="userContext">Report schedule user (security) context.</param>
		[Route("/schedules/{scheduleId}/usercontext")]
		[HttpPut]
		public void UpdateUserContext(Guid scheduleId, JObject userContext)
		{
			// Admin only. Array properties become multi-valued entries, and every other property
			// is read as a single string value.
			if (!CurrentUser.IsAdmin())
				throw new AccessDeniedException("Only admin is allowed to access user context");

			if (userContext == null)
				throw new InvalidRequestException("UserContext content is required");

			var policy = GetPolicy(scheduleId);
			if (policy == null)
				throw new DocumentNotFoundException($"Schedule was not found: {scheduleId}");

			var taskDefinition = policy.JournalEntry.IfNotNull(a => a.Job)
				.IfNotNull(a => a.Tasks.FirstOrDefault())
				.IfNotNull(a => a.Definition.FromProperties() as ReportTask);

			var secCtx = new UserContextImpl();
			foreach (var prop in userContext.Properties())
			{
				if (prop.Value is JArray)
					secCtx.SetValues(prop.Name, prop.Value.Select(a => a.Value<string>()).ToArray());
				else
					secCtx.SetValue(prop.Name, prop.Value.Value<string>());
			}

			// The job is rebuilt around this one task definition, so any further tasks in the
			// stored job are dropped. The response is 204.
			taskDefinition.UserContext = secCtx.Serialize();
			policy.JournalEntry.Job = new Job { Tasks = new[] { new Task { Definition = taskDefinition.GetProperties() } } };
			Controller.UpdatePolicy(AuthToken, policy);
			SetStatusCode(HttpStatusCode.NoContent);
		}
	}
#pragma warning restore CS1591
}
