/*
 * Serves the REST endpoints under "api" that list, create, read, update, delete, run and inspect
 * schedules attached to reports. Each schedule is stored as a controller policy: handlers fetch it
 * with SelectPolicies queries, change it, and send it back through InsertPolicy, UpdatePolicy or
 * DeletePolicy. Creating and updating both pull defaults from a shared schedule template, such as
 * recurrence, cache policy, distribution and rendering format. Each policy carries a job with one
 * task, a render or print task chosen by the report's engine type. Running a schedule on demand
 * inserts a RunOnce child policy and a journal entry linked by a fresh accession code, and the
 * caller then polls with the returned request id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Owin.Routing;
using QuaveRen.DataModel.Catalog;
using QuaveRen.Server.CachedResourcesManager;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Extensions;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Journal;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Scheduling;
using QuaveRen.Server.Security;
using QuaveRen.Server.Storage;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;
using ScheduleHistoryItemContract = QuaveRen.Server.Documents.ScheduleHistoryItem;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api")]
    internal class ReportSchedulesApi : BaseApi
    {
        /// <summary>
        /// Merges a schedule's distribution with its template's into a new object, one property per
        /// chained Update call, read back through Result. For each property the template value wins
        /// when it counts as specified, otherwise the schedule value is used. Properties that no
        /// call touches keep the defaults of a new TDistribution.
        /// </summary>
        private class DistributionByTemplateBuilder<TDistribution> where TDistribution : DistributionMethod, new()
        {
            private readonly TDistribution _result;
            private readonly TDistribution _scheduleDistribution;
            private readonly TDistribution _templateDistribution;

            public DistributionByTemplateBuilder(TDistribution scheduleDistribution, TDistribution templateDistribution)
            {
                // A fresh instance is the merge target, so the code here never writes to either
                // input distribution.
                _result = new TDistribution();

                _scheduleDistribution = scheduleDistribution;
                _templateDistribution = templateDistribution;
            }

            public TDistribution Result => _result;


            /// <summary>
            /// The isSpecified predicate decides whether the template value wins. Example: template
            /// Subject is "" and schedule Subject is "Weekly", so the empty check fails and the
            /// result gets "Weekly". Returns the builder so calls can be chained.
            /// </summary>
            private DistributionByTemplateBuilder<TDistribution> Update<TProperty>(
                Func<TDistribution, TProperty> getter,
                Action<TDistribution, TProperty> setter,
                Func<TProperty, bool> isSpecified) where TProperty : class
            {
                var val = getter(_templateDistribution);

                // The plain null test is used only when no predicate is given; both public
                // overloads here pass one.
                setter(_result, (isSpecified != null) ?
                    isSpecified(val) ? val : getter(_scheduleDistribution)
                    : val != null ? val : getter(_scheduleDistribution));

                return this;
            }

            public DistributionByTemplateBuilder<TDistribution> Update(Func<TDistribution, string> getter,
                Action<TDistribution, string> setter)
            {
                return Update(getter, setter, s => !string.IsNullOrEmpty(s));
            }


            public DistributionByTemplateBuilder<TDistribution> Update(Func<TDistribution, string[]> getter, Action<TDistribution, string[]> setter)
            {
                // An array counts as specified only if it holds at least one non-empty entry. A
                // template recipient list of {""} therefore falls back to the schedule's list.
                return Update(getter, setter, arr => arr != null && arr.Length > 0 && arr.Any(s => !string.IsNullOrEmpty(s)));
            }

            /// <summary>
            /// For value types, the type's default counts as unset. A template enum left at its
            /// default value can never override the schedule, and the schedule's value is copied
            /// even when it is the default too.
            /// </summary>
            public DistributionByTemplateBuilder<TDistribution> UpdateValue<TProperty>(Func<TDistribution, TProperty> getter,
                Action<TDistribution, TProperty> setter) where TProperty : struct
            {
                var val = getter(_templateDistribution);

                setter(_result, val.Equals(default(TProperty)) ? getter(_scheduleDistribution) : val);

                return this;
            }

            /// <summary>
            /// For nullable getters, the template value is used when present, otherwise the
            /// schedule's value. When both are null the setter is not called, so the result keeps
            /// its default.
            /// </summary>
            public DistributionByTemplateBuilder<TDistribution> Update<TProperty>(
                Func<TDistribution, TProperty?> getter,
                Action<TDistribution, TProperty> setter)
                where TProperty : struct
            {
                var val = getter(_templateDistribution);
                if (val != null)
                {
                    setter(_result, val.Value);
                }
                else
                {
                    var resultVal = getter(_scheduleDistribution);
                    if (resultVal != null)
                    {
                        setter(_result, resultVal.Value);
                    }
                }

                return this;
            }
        }

        /// <summary>
        /// Both services are required. They are used by every endpoint, and Journal is also passed
        /// through when a run result is polled.
        /// </summary>
        public ReportSchedulesApi(IOwinContext owinContext, IControllerService controller, IJournal journal) : base(owinContext)
        {
            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            if (journal == null)
            {
                throw new ArgumentNullException(nameof(journal));
            }

            Controller = controller;
            Journal = journal;
        }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

        public IControllerService Controller { get; private set; }

        public IJournal Journal { get; private set; }

        [Route("/reports/{id}/schedules")]
        public ReportSchedule[] GetReportSchedules([FromRoute("id")] string reportId)
        {
            // Checks that the report document exists before any schedule lookup.
            OwinContext.IsDocumentExists<Report>(reportId);

            return OwinContext.OpenDocumentSession(session =>
            {
                var schedules = session.GetCollection<ReportSchedule>();

                // Starts from the ReportSchedule documents of the report and keeps only those
                // whose template the session can read. Each remaining entry is reloaded from the
                // controller by its Id parsed as a Guid, and entries with no policy are dropped.
                // Guid.Parse throws if a stored Id is not a GUID.
                return schedules.Find(x => x.ReportId == reportId)
                    .Where(x => session.CanRead<ScheduleTemplate>(x.Value.TemplateId))
                    .Select(x => GetPolicy(Guid.Parse(x.Value.Id)))
                    .Where(x => x != null)
                    .Select(x => x.ToReportSchedule())
                    .ToArray();
            });
        }

        [Route("/reports/{id}/schedules/history")]
        public ScheduleHistoryItemContract[] GetHistory([FromRoute("id")] string reportId)
        {
            OwinContext.IsDocumentExists<Report>(reportId);

            // Collects history for every schedule of the report, because no schedule ids are
            // passed.
            var scheduleHistory = GetScheduleHistory(reportId);

            return scheduleHistory.Select(h => h.ToHistoryItem()).ToArray();
        }

        /// <summary>
        /// Creates a disabled schedule from a template, with a unique numbered name. Example:
        /// prefix "Daily" becomes "Daily ". If "Daily 1" and "Daily 2" exist, the name is "Daily
        /// 3". If only "Daily 2" exists, the first free number is taken, giving "Daily 1".
        /// </summary>
        [Route("/reports/{id}/schedules")]
        public ReportSchedule CreateSchedule([FromRoute("id")] string reportId, [FromUri] string templateId, [FromUri] string namePrefix)
        {
            if (string.IsNullOrEmpty(templateId))
            {
                throw new InvalidRequestException("TemplateId is missing");
            }

            var template = OwinContext.OpenDocumentSession(session => session.GetSheduleTemplateData(templateId));
            var schedules = GetSchedules(reportId).ToList();

            // A null prefix falls back to the resource default. An empty prefix gets the space
            // appended, which gives names like " 1".
            namePrefix = namePrefix ?? SR.ScheduleNamePrefix;

            if (!namePrefix.EndsWith(" "))
            {
                namePrefix = namePrefix + " ";
            }

            var index = 1;
            while (schedules.Any(s => s.Name == (namePrefix + index)))
            {
                index++;
            }

            var name = namePrefix + index;

            // Id stays Guid.Empty until the controller returns the stored id on insert.
            var policy = new QuaveRen.Server.Remoting.Controller.Policy
            {
                PolicyType = PolicyType.Schedule,
                Id = Guid.Empty,
                Name = name,
                TargetId = reportId,
                SharedPolicyTemplateId = templateId,
                CreatedBy = CurrentUser.Name,
                ModifiedBy = CurrentUser.Name,
                CreationDate = DateTime.UtcNow,
                ModifiedDate = DateTime.UtcNow,
                Schedule = new Schedule
                {
                    Enabled = false,
                    RecurrenceSet = template.RecurrenceSet,
                },
                Distribution = template.DistributionMethod
            };

            // Cache settings come from the template and are set after construction because
            // GetCachePolicy is called on the policy itself.
            policy.CachePolicy = policy.GetCachePolicy(template);

            // Email distributions get the base URL for temporary resource links; UpdatePolicy does
            // the same after every update.
            if (policy.Distribution is EMailDistribution)
            {
                (policy.Distribution as EMailDistribution).BaseUri = ResourceUrlBuilder.GetTemporaryResourceUrl();
            }

            // The job uses the template's rendering format and printer options and carries no
            // report parameters.
            policy.JournalEntry = new JournalEntryTemplate
            {
                Priority = JournalEntryPriority.High,
                Job = CreateJob(name, reportId, template)
            };

            // The controller's id replaces Guid.Empty, and the policy is read back so the response
            // reflects what was stored.
            policy.Id = Controller.InsertPolicy(AuthToken, policy);

            var result = GetPolicy(policy.Id);

            return result.ToReportSchedule();
        }

        [Route("/schedules/{scheduleId}")]
        public ReportSchedule GetReportSchedule(Guid scheduleId)
        {
            var policy = GetPolicy(scheduleId);
            if (policy == null)
            {
                throw new DocumentNotFoundException(Conventions.GetCollectionName<ReportSchedule>(), scheduleId.ToString());
            }

            return policy.ToReportSchedule();
        }

        [Route("/schedules")]
        public void DeleteSchedule()
        {
            // Ids come from the request. Only the first one is used and the rest are ignored.
            var docs = OwinContext.GetDocumentIds();
            if (docs.Length == 0)
            {
                throw new InvalidRequestException("Id must be specified");
            }

            Guid id;
            if (!Guid.TryParse(docs[0], out id))
            {
                throw new InvalidRequestException(string.Format("Can not convert {0} to GUID", docs[0]));
            }

            DeleteReportSchedule(id);
        }

        /// <summary>
        /// Child policies are deleted before the parent schedule. A child is any policy of the same
        /// report whose ParentId matches the schedule id, such as the RunOnce policies made by
        /// RunScheduleTask. The ids are compared case-insensitively, so stored ids in upper case
        /// still match the lower-case Guid.ToString() form.
        /// </summary>
        [Route("/schedules/{scheduleId}")]
        public void DeleteReportSchedule(Guid scheduleId)
        {
            var policy = GetPolicy(scheduleId);
            if (policy == null)
            {
                throw new DocumentNotFoundException(Conventions.GetCollectionName<ReportSchedule>(), scheduleId.ToString());
            }

            var emailSchedulesForReport = GetPoliciesByTargetId(policy.TargetId)
                .Where(x => string.Equals(x.ParentId, scheduleId.ToString(), StringComparison.OrdinalIgnoreCase));
            emailSchedulesForReport.ForEach(policyInfo => Controller.DeletePolicy(AuthToken, policyInfo.Id));

            Controller.DeletePolicy(AuthToken, scheduleId);
            SetStatusCode(HttpStatusCode.NoContent);
        }

        /// <summary>
        /// Only Schedule-type policies with a schedule section can be updated, so RunOnce children
        /// are rejected here. The merge runs before validation, so the name checks and duplicate
        /// check see the merged policy.
        /// </summary>
        [Route("/schedules/{scheduleId}")]
        public void UpdateReportSchedule(Guid scheduleId, [MapJson] ReportSchedule schedule)
        {
            var policy = GetPolicy(scheduleId);

            if (policy == null)
            {
                throw new DocumentNotFoundException(Conventions.GetCollectionName<ReportSchedule>(), scheduleId.ToString());
            }

            if (policy.PolicyType != PolicyType.Schedule || policy.Schedule == null)
            {
                throw new InvalidOperationException(SR.InvalidSchedulePolicy);
            }

            UpdatePolicy(policy, schedule);
            ValidatePolicy(policy);

            Controller.UpdatePolicy(AuthToken, policy);
            SetStatusCode(HttpStatusCode.NoContent);
        }

        [HttpPost]
        [Route("/schedules/{scheduleId}/execute")]
        public NewJobResponse RunScheduleTask(Guid scheduleId)
        {
            // A new accession code ties the child policy to the journal entry inserted below.
            var accessionCode = Guid.NewGuid().ToString();

            var childPolicy = CreateChildPolicy(scheduleId, accessionCode);
            Controller.InsertPolicy(AuthToken, childPolicy);

            // The job is the one just built for the child policy. The handle id returned here is
            // the request id that GetScheduledTaskResult takes.
            var entryHandle = Controller.InsertJournalEntry(new JournalEntry { AccessionCode = accessionCode, Job = childPolicy.JournalEntry.Job, ScheduledTime = DateTime.Now });

            return new NewJobResponse { RequestId = entryHandle.Id };
        }

        [HttpGet]
        [Route("/schedules/execute/{requestId}")]
        public ScheduledTaskResultInfo GetScheduledTaskResult(Guid requestId)
        {
            // While the job is still accepted and not finished, the response is 202. Otherwise the
            // default status is kept and the result is returned.
            ScheduledTaskResultInfo result = Controller.GetJobScheduledTaskResult(requestId, Journal);

            if (result.JobIsAccepted())
            {
                SetStatusCode(HttpStatusCode.Accepted); // job is still in process
            }

            return result;
        }

        [Route("/schedules/{scheduleId}/template")]
        public ScheduleTemplateContract GetReportScheduleTemplate(Guid scheduleId)
        {
            var policy = GetPolicy(scheduleId);
            if (policy == null)
            {
                throw new DocumentNotFoundException(Conventions.GetCollectionName<ReportSchedule>(), scheduleId.ToString());
            }

            // Returns the template the schedule is linked to through SharedPolicyTemplateId.
            return OwinContext.OpenDocumentSession(session => session.GetSheduleTemplateContract(policy.SharedPolicyTemplateId));
        }


        [Route("/schedules/{scheduleId}/history")]
        public ScheduleHistoryItemContract[] GetScheduleHistory(Guid scheduleId)
        {
            var policy = GetPolicy(scheduleId);
            if (policy == null)
            {
                throw new DocumentNotFoundException(Conventions.GetCollectionName<ReportSchedule>(), scheduleId.ToString());
            }

            // The "D" format gives the hyphenated GUID form. The history query is limited to this
            // single schedule id within the report.
            var scheduleHistory = GetScheduleHistory(policy.TargetId, scheduleId.ToString("D"));

            return scheduleHistory.Select(h => h.ToHistoryItem()).ToArray();
        }

        /// <summary>
        /// Admin only. Follows JournalEntry, then Job, then the first task, then its definition
        /// read as a ReportTask; a null at any step gives an empty object. Each non-empty key maps
        /// to its single value, or to its list of values when GetValue returns null. Example: a
        /// context with "Region" = "West" and a multi-value "Ids" yields
        /// {"Region":"West","Ids":[...]}.
        /// </summary>
        [Route("/schedules/{scheduleId}/usercontext")]
        public JObject GetUserContext(Guid scheduleId)
        {
            if (!CurrentUser.IsAdmin())
            {
                throw new AccessDeniedException("Only admin is allowed to access user context");
            }

            var policy = GetPolicy(scheduleId);
            if (policy == null)
            {
                throw new DocumentNotFoundException($"Schedule was not found: {scheduleId}");
            }

            var reportTask = policy.JournalEntry
                .IfNotNull(a => a.Job)
                .IfNotNull(a => a.Tasks.FirstOrDefault())
                .IfNotNull(a => a.Definition.FromProperties() as ReportTask);
            var userContext = reportTask.IfNotNull(a => a.UserContext).IfNotNull(a => a.Deserialize());
            if (userContext == null)
            {
                return new JObject();
            }

            // Empty keys are skipped when the JSON object is built.
            return new JObject(userContext.Keys.Where(key => !string.IsNullOrEmpty(key)).Select(key =>
            {
                var val = userContext.GetValue(key);
                return val == null ? new JProperty(key, userContext.GetValues(key)) : new JProperty(key, val);
            }).ToArray());
        }

        /// <summary>
        /// Replaces the whole user context of the schedule's first task. JSON array properties
        /// become multi-value entries, with each element read as a string; every other property
        /// becomes a single string value.
        /// </summary>
        [Route("/schedules/{scheduleId}/usercontext")]
        [HttpPut]
        public void UpdateUserContext(Guid scheduleId, JObject userContext)
        {
            if (!CurrentUser.IsAdmin())
            {
                throw new AccessDeniedException("Only admin is allowed to access user context");
            }

            if (userContext == null)
            {
                throw new InvalidRequestException("UserContext content is required");
            }

            var policy = GetPolicy(scheduleId);
            if (policy == null)
            {
                throw new DocumentNotFoundException($"Schedule was not found: {scheduleId}");
            }

            var reportTask = policy.JournalEntry
                .IfNotNull(a => a.Job)
                .IfNotNull(a => a.Tasks.FirstOrDefault())
                .IfNotNull(a => a.Definition.FromProperties() as ReportTask);

            // Starts from an empty context, so keys missing from the request body are not kept.
            var userContextImpl = new UserContextImpl();
            foreach (var property in userContext.Properties())
            {
                if (property.Value is JArray)
                {
                    userContextImpl.SetValues(property.Name, property.Value.Select(a => a.Value<string>()).ToArray());
                    continue;
                }
                userContextImpl.SetValue(property.Name, property.Value.Value<string>());
            }
            reportTask.UserContext = userContextImpl.Serialize();

            // The job is rebuilt with only this one task, so any further tasks the policy held are
            // dropped.
            policy.JournalEntry.Job = new Job
            {
                Tasks = new[]
                {
                    new Task
                    {
                        Definition = reportTask.GetProperties()
                    }
                }
            };

            Controller.UpdatePolicy(AuthToken, policy);

            SetStatusCode(HttpStatusCode.NoContent);
        }

        /// <summary>
        /// The name must not be blank, must not start with '.', and must not contain any of the
        /// listed characters. For example, "Weekly/Sales" is rejected. Users holding the exact role
        /// "Administrator" skip the duplicate check. For everyone else, any policy the controller's
        /// comparison query returns causes a "DuplicateSchedule" error that lists the matching
        /// names joined by ", ".
        /// </summary>
        private void ValidatePolicy(QuaveRen.Server.Remoting.Controller.Policy policy)
        {
            string policyName = policy.Name;
            if (string.IsNullOrWhiteSpace(policyName))
            {
                throw new InvalidRequestException(SR.ScheduleTaskNameIsEmpty);
            }
            if (policyName.StartsWith(".") || policyName.IndexOfAny("<>\\:?*/|\"&".ToCharArray()) >= 0)
            {
                throw new InvalidRequestException(SR.ScheduleTaskNameInvalidChars);
            }

            if (CurrentUser.Roles.Contains("Administrator"))
            {
                return;
            }

            PolicyCollectionQueryResult queryResult = Controller.SelectPolicies(AuthToken, new PolicyComparsionQuery() { Policy = policy }) as PolicyCollectionQueryResult;
            if (queryResult != null && queryResult.Collection != null && queryResult.Collection.Length > 0)
            {
                string[] policyNames = queryResult.Collection.Select(p => p.Name).ToArray();
                string names = string.Join(", ", policyNames);
                string message = string.Format(SR.CannotSaveSchedule_DuplicatesFound, names);
                throw new ArsException("DuplicateSchedule", message, new[] { names });
            }
        }

        private Policy[] GetPoliciesByTargetId(string targetId)
        {
            // The 'as' cast yields null when the controller answers with another result type. The
            // query selects every policy of the report, including children.
            return Controller
                .IfNotNull(
                    c => c.SelectPolicies(AuthToken, new TargetPolicyQuery { TargetId = targetId }) as PolicyCollectionQueryResult)
                .IfNotNull(x => x.Collection);
        }

        /// <summary>
        /// Looks up one policy by id. Every caller treats a null result as "schedule not found".
        /// </summary>
        private Policy GetPolicy(Guid id)
        {
            return Controller
                .IfNotNull(
                    c => c.SelectPolicies(AuthToken, new PolicyInstanceQuery { Id = id }) as PolicyInstanceQueryResult)
                .IfNotNull(x => x.Instance);
        }

        /// <summary>
        /// Returns all schedules of the report. CreateSchedule uses them to pick a name that is not
        /// yet taken.
        /// </summary>
        private IEnumerable<Policy> GetSchedules(string reportId)
        {
            return Controller.GetReportSchedules(reportId, AuthToken);
        }

        private IEnumerable<PolicyHistoryEntry> GetScheduleHistory(string reportId)
        {
            // Passing a null literal to the params array sends a null array, so PolicyIds is null
            // and no schedule filter is requested.
            return GetScheduleHistory(reportId, null);
        }

        private IEnumerable<PolicyHistoryEntry> GetScheduleHistory(string reportId, params string[] scheduleIds)
        {
            var query = new PolicyHistoryQuery { TargetId = reportId, PolicyIds = scheduleIds };
            var result = Controller
                .IfNotNull(c => c.SelectPolicies(AuthToken, query) as PolicyHistoryQueryResult)
                .IfNotNull(x => x.History);

            // A missing history or an unexpected result type becomes an empty sequence, so callers
            // can project it without a null check.
            return result ?? Enumerable.Empty<PolicyHistoryEntry>();
        }

        /// <summary>
        /// Builds a RunOnce copy of the schedule, with ParentId set to the schedule id so
        /// DeleteReportSchedule later removes it along with the parent. It fails with not-found
        /// when the schedule is missing. The template is used only for cache settings. The job is
        /// built from the schedule's own format, parameters and printer options, and the accession
        /// code matches the journal entry RunScheduleTask inserts.
        /// </summary>
        private Policy CreateChildPolicy(Guid scheduleId, string accessionCode)
        {
            var schedule = GetReportSchedule(scheduleId);
            var template = OwinContext.OpenDocumentSession(session => session.GetSheduleTemplateData(schedule.TemplateId));

            var policy = new QuaveRen.Server.Remoting.Controller.Policy
            {
                Name = schedule.Name,
                PolicyType = PolicyType.RunOnce,
                Id = Guid.Empty,
                TargetId = schedule.ReportId,
                ParentId = scheduleId.ToString(),
                Distribution = schedule.Distribution,
                CreatedBy = CurrentUser.Name,
            };

            policy.CachePolicy = policy.GetCachePolicy(template);
            var job = CreateJob(schedule);

            policy.JournalEntry = new JournalEntryTemplate
            {
                AccessionCode = accessionCode,
                Priority = JournalEntryPriority.High,
                Job = job
            };

            return policy;
        }

        private void UpdatePolicy(Policy policy, ReportSchedule schedule)
        {
            // Enabled is cleared here and set from the request near the end of this method, after
            // the distribution and template changes are applied.
            policy.Schedule.Enabled = false;
            policy.ModifiedBy = CurrentUser.Name;
            policy.ModifiedDate = DateTime.UtcNow;

            // By current ControllerService interface we need to have a full set of distribution fields. 
            // We should not have a partial update, so we need to provide a full config ourselves. 
            // The best we could is to use partial update info from the schedule plus defaults from the schedule template. 
            var scheduleTemplate = OwinContext.OpenDocumentSession(session => session.GetSheduleTemplateData(schedule.TemplateId));
            // The distribution is always rebuilt as a full object from the request merged with the
            // template, as the existing note above requires.
            policy.Distribution = UpdateDistributionByTemplate(schedule, scheduleTemplate);

            // Recurrence and cache settings are replaced only when the template changes. Example:
            // moving a schedule from template A to template B takes B's recurrence, while keeping
            // template A leaves the current recurrence as it is.
            if (policy.SharedPolicyTemplateId != schedule.TemplateId)
            {
                policy.SharedPolicyTemplateId = schedule.TemplateId;
                policy.CachePolicy = policy.GetCachePolicy(scheduleTemplate);
                policy.Schedule.RecurrenceSet = scheduleTemplate.RecurrenceSet;
            }

            if (policy.Distribution is EMailDistribution)
            {
                (policy.Distribution as EMailDistribution).BaseUri = ResourceUrlBuilder.GetTemporaryResourceUrl();
            }

            policy.Name = schedule.Name;
            policy.TargetId = schedule.ReportId;
            policy.Schedule.Enabled = schedule.Enabled;

            // A journal entry template is created when missing, so the job can be assigned below.
            if (policy.JournalEntry == null)
            {
                policy.JournalEntry = new JournalEntryTemplate
                {
                    Priority = JournalEntryPriority.High
                };
            }

            // A non-empty template rendering format overrides the format in the request. This
            // changes the incoming schedule object before the job is built from it.
            if (!string.IsNullOrEmpty(scheduleTemplate.RenderingFormat))
            {
                schedule.DocumentFormat = scheduleTemplate.RenderingFormat;
            }

            policy.JournalEntry.Job = CreateJob(schedule);
        }

        /// <summary>
        /// Chooses how the distribution is formed. With no template distribution, the schedule's
        /// own is used, even if it is null. When the schedule has none, or its type differs from
        /// the template's, the template's distribution is used as a whole. Same-type email or file
        /// share distributions are merged field by field, and any other type throws.
        /// </summary>
        private static DistributionMethod UpdateDistributionByTemplate(ReportSchedule schedule,
            SharedPolicyTemplateData template)
        {
            if (template.DistributionMethod == null)
            {
                return schedule.Distribution;
            }

            if (schedule.Distribution == null || schedule.Distribution.GetType() != template.DistributionMethod.GetType())
            {
                return template.DistributionMethod;
            }

            // The flag getters return null when neither AsLink nor AsAttachment is set. A template
            // with both off therefore defers to the schedule's flags, and a template with either
            // on supplies both. Example: template AsLink true and AsAttachment false gives true
            // and false, whatever the schedule has.
            if (schedule.Distribution is EMailDistribution)
            {
                return BuildDistributionByTemplate((EMailDistribution)schedule.Distribution,
                    (EMailDistribution)template.DistributionMethod)
                    .Update(x => x.To, (x, val) => x.To = val)
                    .Update(x => x.Subject, (x, val) => x.Subject = val)
                    .Update(x => x.MessageBody, (x, val) => x.MessageBody = val)
                    .Update(x => (x.AsLink || x.AsAttachment) ? x.AsLink : (bool?)null, (x, val) => x.AsLink = val)

                    .Update(x => (x.AsLink || x.AsAttachment) ? x.AsAttachment : (bool?)null, (x, val) => x.AsAttachment = val)
                    .Update(x => x.AttachmentTemplate, (x, val) => x.AttachmentTemplate = val).Result;
            }

            // Text fields fall back to the schedule when the template value is empty. The two
            // behavior values fall back to the schedule when the template holds the type's
            // default.
            if (schedule.Distribution is FileShareDistribution)
            {
                return BuildDistributionByTemplate((FileShareDistribution)schedule.Distribution, (FileShareDistribution)template.DistributionMethod)
                  .Update(x => x.FileName, (x, val) => x.FileName = val)
                  .Update(x => x.Path, (x, val) => x.Path = val)
                  .Update(x => x.User, (x, val) => x.User = val)
                  .Update(x => x.Password, (x, val) => x.Password = val)
                  .UpdateValue(x => x.ExistingBehavior, (x, val) => x.ExistingBehavior = val)
                  .UpdateValue(x => x.ExtensionBehavior, (x, val) => x.ExtensionBehavior = val).Result;
            }

            throw new ArgumentOutOfRangeException("Unsupported DistributionMethod in ReportSchedule");
        }

        private static DistributionByTemplateBuilder<T> BuildDistributionByTemplate<T>(T scheduleDistribution, T templateDistribution) where T : DistributionMethod, new()
        {
            return new DistributionByTemplateBuilder<T>(scheduleDistribution, templateDistribution);
        }

        /// <summary>
        /// Wraps the template's format and printer options in a temporary ReportSchedule, so
        /// creation and update build jobs the same way.
        /// </summary>
        private Job CreateJob(string name, string reportId, SharedPolicyTemplateData template)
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
        /// The job always holds exactly one task, whose definition is stored as the task's property
        /// form.
        /// </summary>
        private Job CreateJob(ReportSchedule schedule)
        {
            var definition = CreatTaskDefinition(schedule);

            return new Job
            {
                Tasks = new[]
                {
                    new Task
                    {
                        Definition = definition.GetProperties()
                    }
                }
            };
        }

        /// <summary>
        /// Loads the report to find its engine type, and throws when the report is missing. Printer
        /// options select a print task; otherwise a render task is built. Both embed the requesting
        /// user's context and tenant code.
        /// </summary>
        private ITaskDefinition CreatTaskDefinition(ReportSchedule schedule)
        {
            var userInfo = OwinContext.GetUserInfo();

            var envelope = OwinContext.OpenDocumentSession(session =>
            {
                var rep = session.Get<Report>(schedule.ReportId);
                if (rep == null)
                {
                    throw new InvalidOperationException(string.Format(SR.InvalidReportContent, schedule.ReportId));
                }

                return rep;
            });
            var reportType = envelope.Value.Type.ToRendererType();

            if (schedule.PrinterOptions != null)
            {
                return CreatePrintReportTask(userInfo, schedule, reportType);
            }

            return CreateReportRenderingTask(userInfo, schedule, reportType);
        }

        /// <summary>
        /// The format is checked against the engine's list before the task is built. FromSchedule
        /// is set only on render tasks.
        /// </summary>
        private static ReportTask CreateReportRenderingTask(
            CommonExtensions.UserInfo userInfo, ReportSchedule schedule,
            ReportEngineType reportType)
        {
            if (!CheckExportExtension(reportType, schedule.DocumentFormat))
            {
                throw new ArsException("InvalidExportExtension", SR.InvalidExportExtension);
            }

            var reportTask = new RenderReportTask()
            {
                ReportId = schedule.ReportId,
                Name = schedule.Name,
                ReportType = reportType,
                UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
                Extension = schedule.DocumentFormat,
                UserContext = userInfo.UserContext,
                TenantCode = userInfo.TenantCode,
                FromSchedule = true
            };

            if (schedule.ReportParameters != null)
            {
                // Copies each parameter's name, domain and values.
                reportTask.Parameters.AddRange(schedule.ReportParameters.Select(p => new ReportParameter(p.Name, p.Domain, p.Values)));
            }

            return reportTask;
        }


        /// <summary>
        /// Print tasks carry printer options instead of a format, so no format check is made.
        /// </summary>
        private static ReportTask CreatePrintReportTask(
            CommonExtensions.UserInfo userInfo,
            ReportSchedule schedule,
            ReportEngineType reportType)
        {
            var reportTask = new PrintReportTask()
            {
                ReportId = schedule.ReportId,
                Name = schedule.Name,
                ReportType = reportType,
                UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
                PrinterOptions = schedule.PrinterOptions,
                UserContext = userInfo.UserContext,
                TenantCode = userInfo.TenantCode,
            };

            if (schedule.ReportParameters != null)
            {
                reportTask.Parameters.AddRange(schedule.ReportParameters.Select(p => new ReportParameter(p.Name, p.Domain, p.Values)));
            }

            return reportTask;
        }

        /// <summary>
        /// Lists the format names accepted for each engine type; CheckExportExtension matches
        /// against them ignoring case.
        /// </summary>
        private static readonly List<string> ArExtensions = new List<string>() { "PDF", "Excel", "Html", "Image", "Rtf", "Text", "XML", "Mht", "Word", "CSV" };
        private static readonly List<string> DdrExtensions = new List<string>() { "PDF", "Excel", "Mht", "Image", "Word", "XML", "CSV" };

        /// <summary>
        /// A null format is accepted and left to the task's default. Names match
        /// case-insensitively, so "pdf" is valid for both engines, while "Html" is valid only for
        /// QuaveRen. Engine types other than these two throw.
        /// </summary>
        internal static bool CheckExportExtension(ReportEngineType reportType, string extensionName)
        {

            if (extensionName == null)
            {
                return true;
            }
            string ext;
            switch (reportType)
            {
                case ReportEngineType.QuaveRen:
                    ext = ArExtensions.FirstOrDefault((string extn) => extn.Equals(extensionName, StringComparison.OrdinalIgnoreCase));
                    break;
                case ReportEngineType.DataDynamics:
                    ext = DdrExtensions.FirstOrDefault((string extn) => extn.Equals(extensionName, StringComparison.OrdinalIgnoreCase));
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(reportType));
            }
            if (ext == null)
            {
                return false;
            }

            return true;
        }
    }
}
