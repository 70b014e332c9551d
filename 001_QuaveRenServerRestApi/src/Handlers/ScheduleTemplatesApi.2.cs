/*
 * Handles the REST routes for schedule templates: counting them, checking permissions, reading
 * one, creating one, updating one, and listing the reports whose schedules use a template. On
 * update, the previous template data is read first so changes can be pushed to every policy
 * returned for the template through the controller service before the new template is saved.
 * UpdateTask switches a policy's first task between print and render kinds according to the old
 * and new schedule types. The distribution settings of each policy get only the template fields
 * that changed, through the nested helper that compares new against old values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaveRen.Server.UI;
using Owin.Routing;
using Newtonsoft.Json;
using Microsoft.Owin;
using TeslaDb.Common;
using TeslaDb.Server;
using TeslaDb.Linq;
using QuaveRen.CoreServiceInterface;
using QuaveRen.Server;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Extensions;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.Storage;
using QuaveRen.Server.Storage.Mapping;
using QuaveRen.Server.Serialization;
using QuaveRen.Server.Scheduling;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Remoting.Controller;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal partial class ScheduleTemplatesApi : BaseApi
    {
        /// <summary>
        /// Controller service that selects and updates policies, always called with the request's
        /// AuthToken.
        /// </summary>
        private readonly IControllerService _controller;

        public ScheduleTemplatesApi(IOwinContext owinContext, IControllerService controller) : base(owinContext)
        {
            if (controller == null) throw new ArgumentNullException("controller");
            _controller = controller;
        }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings
        {
            get { return BaseJsonSettings; }
        }

        [Route("api/scheduletemplates/count")]
        public CountResponse GetCount()
        {
            // Counts the stored ScheduleTemplate documents inside a document session.
            var count = OwinContext.OpenDocumentSession(session => session.GetCollection<ScheduleTemplate>().Count);
            return new CountResponse
            {
                Count = count
            };
        }

        [Route("api/scheduletemplates/permissions")]
        public async Task GetPermission()
        {
            // The collection name comes from storage conventions for the document type, so the ACL
            // is looked up for the whole collection rather than for one template.
            var collectionName = Conventions.GetCollectionName<ScheduleTemplate>();
            await OwinContext.GetAcl(collectionName);
        }

        [Route("api/scheduletemplates/{id}")]
        public ScheduleTemplateContract GetScheduleTemplate(string id)
        {
            return OwinContext.OpenDocumentSession(session => session.GetSheduleTemplateContract(id));
        }

        [Route("api/scheduletemplates")]
        public CreateResponse CreateScheduleTemplate([MapJson] ScheduleTemplateContract scheduleTemplate, string comment)
        {
            // The contract splits into the template document (Item1) and its
            // SharedPolicyTemplateData (Item2), which is stored as a serialized stream alongside
            // the document.
            var templateTuple = scheduleTemplate.GetSheduleTemplate();
            var template = templateTuple.Item1;
            var templateData = templateTuple.Item2;

            // The new template is saved as Published with the caller's comment, and the id of the
            // added document is returned.
            DocumentId newTemplateId = OwinContext.OpenDocumentSession(session =>
                session.ScheduleTemplates().Add(template, stream =>
                {
                    SharedPolicyTemplateDataSerializer.Serialize(templateData, stream);
                }, comment, DocumentStatus.Published));

            return new CreateResponse { Id = newTemplateId };
        }

        [Route("api/scheduletemplates/{id}")]
        public void UpdateUserScheduleTemplate(string id, [MapJson] ScheduleTemplateContract scheduleTemplate)
        {
            var templateTuple = scheduleTemplate.GetSheduleTemplate();
            var template = templateTuple.Item1;
            var templateData = templateTuple.Item2;

            OwinContext.OpenDocumentSession(session =>
            {
                // The old data must be read before Update runs, because the policy propagation
                // compares new values with old ones; read afterwards, no change would be detected.
                var oldTemplateData = session.GetSheduleTemplateData(id);
                // Policies are rewritten before the template itself is saved in this session.
                UpdateSchedulePoliciesByTemplate(id, templateData, oldTemplateData);

                session.ScheduleTemplates().Update(id, template, stream =>
                {
                    SharedPolicyTemplateDataSerializer.Serialize(templateData, stream);
                }, string.Empty);
                // A successful update answers with 204 and no body.
                OwinContext.Response.StatusCode = 204;
            });
        }

        [Route("api/scheduletemplates/{id}/reports")]
        public ScheduleTemplateReportContract[] GetScheduleTemplateReports(string id)
        {
            // The template's existence is checked before any schedules are queried.
            OwinContext.IsDocumentExists<ScheduleTemplate>(id);

            return OwinContext.OpenDocumentSession(session =>
            {
                var schedules = session.GetCollection<ReportSchedule>().Find(x => x.TemplateId == id);
                var reportsCollection = session.GetCollection<Report>();

                // Schedules are grouped by report; e.g. three schedules for report A and one for B
                // give two entries with counts 3 and 1.
                var result = schedules
                    .Select(x => x.Value).GroupBy(x => x.ReportId)
                    .Select(x => new ScheduleTemplateReportContract { ReportId = x.Key, SchedulesCount = x.Count() })
                    .ToArray();

                foreach (var item in result)
                {
                    // ReportName stays null when the report document is not found.
                    item.ReportName = reportsCollection.Get(item.ReportId).IfNotNull(r => r.Value.Name);
                }

                return result;
            });
        }

        #region Implementation

        private IEnumerable<Policy> SelectPoliciesByTemplateId(string policyTemplateId)
        {            
            // Any result that is not a PolicyCollectionQueryResult, including null, yields an
            // empty list, so the update loop then does nothing.
            var policies = _controller.SelectPolicies(AuthToken,
                                                      new TemplatePolicyQuery { TemplateId = policyTemplateId })
                                                      as
                                                      PolicyCollectionQueryResult;
            return policies != null ? policies.Collection : new Policy[0];
        }

        private void UpdateSchedulePoliciesByTemplate(string templateId, SharedPolicyTemplateData templateData,
                                                      SharedPolicyTemplateData oldTemplateData)
        {
            var policies = SelectPoliciesByTemplateId(templateId);

            foreach (var policy in policies)
            {
                // Only policies with a journal entry and job have their task rewritten, and only
                // the first task, Tasks[0], is touched.
                if (policy.JournalEntry != null && policy.JournalEntry.Job != null)
                {
                    var reportTask = UpdateTask(policy.JournalEntry.Job.Tasks[0].Definition, templateData, oldTemplateData);
                    policy.JournalEntry.Job.Tasks[0].Definition = reportTask.GetProperties();
                }

                // Without a distribution method in the new template, the policy's distribution is
                // left as it is.
                if (templateData.DistributionMethod != null)
                {
                    UpdateSchedulePolicyDistribution(policy, templateData.DistributionMethod, oldTemplateData.DistributionMethod);
                }

                // A cache policy is recomputed from the template only when the policy already has
                // one.
                if (policy.CachePolicy != null)
                {
                    policy.CachePolicy = policy.GetCachePolicy(templateData);
                }
                
                // Recurrence is overwritten rather than merged: start date and rules come from the
                // template, and any extra dates or exceptions on the policy are cleared.
                var recurrenceSet = policy.Schedule.RecurrenceSet;
                recurrenceSet.StartDate = templateData.RecurrenceSet.StartDate;
                recurrenceSet.RecurrenceRules =
				templateData.RecurrenceSet.RecurrenceRules.Select(recurrenceRule => recurrenceRule).ToArray();
                recurrenceSet.RecurrenceDates = new DateTime[0];
                recurrenceSet.ExceptionDates = new DateTime[0];
                recurrenceSet.ExceptionRules = new RecurrenceRule[0];                
                // Each policy is saved on its own through the controller, one call per policy.
                _controller.UpdatePolicy(AuthToken, policy);
            }
        }

	    /// <summary>
	    /// Cases: OnGeneration to TimeSpecified turns the print task into a render task with the
	    /// new format; OnGeneration to OnGeneration updates printer options; TimeSpecified to
	    /// OnGeneration turns the render task into a print task; TimeSpecified to TimeSpecified
	    /// with a changed format updates the extension. The casts assume the stored task matches
	    /// the old schedule type.
	    /// </summary>
	    private static ReportTask UpdateTask(IDictionary<string, string> taskProperties, SharedPolicyTemplateData templateData,
		    SharedPolicyTemplateData oldTemplateData)
	    {
		    if (templateData.ScheduleType == ScheduleType.TimeSpecified && oldTemplateData.ScheduleType == ScheduleType.OnGeneration)
		    {
			    var printReportTask = (PrintReportTask) TaskDefinitionExtensions.FromProperties(taskProperties);
			    var task = printReportTask.CreateRenderReportTask();
			    task.Extension = templateData.RenderingFormat;
			    return task;
		    }

		    if (templateData.ScheduleType == ScheduleType.OnGeneration && oldTemplateData.ScheduleType == ScheduleType.OnGeneration)
		    {
			    var pdfPrintReportTask = (PrintReportTask) TaskDefinitionExtensions.FromProperties(taskProperties);
			    pdfPrintReportTask.UpdatePrinterOptions(templateData.PrinterOptions);
			    return pdfPrintReportTask;
		    }

		    if (templateData.ScheduleType == ScheduleType.OnGeneration && oldTemplateData.ScheduleType == ScheduleType.TimeSpecified)
		    {
			    var renderReportTask = (RenderReportTask) TaskDefinitionExtensions.FromProperties(taskProperties);
			    var task = renderReportTask.CreatePrintReportTask();
			    task.PrinterOptions = templateData.PrinterOptions;
			    return task;
		    }

		    if (templateData.ScheduleType == ScheduleType.TimeSpecified && oldTemplateData.ScheduleType == ScheduleType.TimeSpecified &&
		        templateData.RenderingFormat != oldTemplateData.RenderingFormat)
		    {
			    var renderReportTask = (RenderReportTask) TaskDefinitionExtensions.FromProperties(taskProperties);
				renderReportTask.Extension = templateData.RenderingFormat;
			    return renderReportTask;
		    }

		    // Any other combination, such as TimeSpecified with an unchanged format, rebuilds the
		    // task unchanged.
		    return (ReportTask) TaskDefinitionExtensions.FromProperties(taskProperties);
	    }

        /// <summary>
        /// Only e-mail and file-share templates are handled; other distribution types leave the
        /// policy unchanged. A field is written only when it differs between the new and old
        /// template, so policy values for fields the template did not change are kept.
        /// </summary>
        private static void UpdateSchedulePolicyDistribution(Policy policy, DistributionMethod template, DistributionMethod oldTemplate)
        {
            var templateEmail = template as EMailDistribution;
            if (templateEmail != null)
            {
                // BaseUri is defaulted before the comparison, so a null old BaseUri against this
                // default counts as a change.
                templateEmail.BaseUri = templateEmail.BaseUri ?? ResourceUrlBuilder.GetTemporaryResourceUrl();

                // If the old template was not e-mail, the cast gives null and each field is
                // compared against its default.
                var updateHelper = new PolycyDistributionUpdateHelper<EMailDistribution, EMailDistribution>
					(policy, templateEmail, oldTemplate as EMailDistribution);

                // Attachment and link flags travel as one two-element array so the bool[] overload
                // can enforce that at least one is set.
                updateHelper.UpdateProperty(x => new[] { x.AsAttachment, x.AsLink }, (x, value) => { x.AsAttachment = value[0]; x.AsLink = value[1]; });
                updateHelper.UpdateProperty(x => x.BaseUri, (x, value) => x.BaseUri = value);
                updateHelper.UpdateProperty(x => x.MessageBody, (x, value) => x.MessageBody = value);
                updateHelper.UpdateProperty(x => x.Subject, (x, value) => x.Subject = value);
                updateHelper.UpdateProperty(x => x.To, (x, value) => x.To = value);
                updateHelper.UpdateProperty(x => x.AttachmentTemplate, (x, value) => x.AttachmentTemplate = value);
                return;
            }

            var templateFileShare = template as FileShareDistribution;
            if (templateFileShare != null)
            {
                var updateHelper = new PolycyDistributionUpdateHelper<FileShareDistribution, FileShareDistribution>
					(policy, templateFileShare, oldTemplate as FileShareDistribution);

                updateHelper.UpdateProperty(x => x.FileName, (x, value) => x.FileName = value);
                updateHelper.UpdateProperty(x => x.Path, (x, value) => x.Path = value);
                updateHelper.UpdateProperty(x => x.User, (x, value) => x.User = value);
                updateHelper.UpdateProperty(x => x.Password, (x, value) => x.Password = value);
                updateHelper.UpdateProperty(x => x.ExtensionBehavior, (x, value) => x.ExtensionBehavior = value);
                updateHelper.UpdateProperty(x => x.ExistingBehavior, (x, value) => x.ExistingBehavior = value);
                return;
            }
        }

        private partial class PolycyDistributionUpdateHelper<TPolicyDistribution, TTemplate>
            where TPolicyDistribution : DistributionMethod, new()
            where TTemplate : class
        {
            private readonly TPolicyDistribution _policyDistribution;
            private readonly TTemplate _template;
            private readonly TTemplate _oldTemplate;

            /// <summary>
            /// Writes the new value whenever it differs from the old one; with no old template the
            /// old value is default. E.g. Subject "A" over old "A" is skipped, "B" is written.
            /// </summary>
            public void UpdateProperty<TProperty>(Func<TTemplate, TProperty> getter, Action<TPolicyDistribution, TProperty> setter)
            {
                var policyValue = getter(_template);
                var oldValue = _oldTemplate == null ? default(TProperty) : getter(_oldTemplate);

                if (!EqualityComparer<TProperty>.Default.Equals(policyValue, oldValue))
                {
                    setter(_policyDistribution, policyValue);
                }
            }

            /// <summary>
            /// Writes the new array when it is non-empty, or when it is empty but the old one was
            /// not, which clears the policy value.
            /// </summary>
            public void UpdateProperty(Func<TTemplate, string[]> getter, Action<TPolicyDistribution, string[]> setter)
            {
                if (NeedUpdateProperty(getter))
                {
                    setter(_policyDistribution, getter(_template));
                }
            }

            private bool NeedUpdateProperty(Func<TTemplate, string[]> getter)
            {
                var policyValue = getter(_template);
                if (!IsEmpty(policyValue))
                {
                    return true;
                }

                var oldValue = _oldTemplate == null ? null : getter(_oldTemplate);
                return !IsEmpty(oldValue);
            }

            /// <summary>
            /// Expects two flags; when the new template has both false, the policy gets {true,
            /// false} instead.
            /// </summary>
            public void UpdateProperty(Func<TTemplate, bool[]> getter, Action<TPolicyDistribution, bool[]> setter)
            {
                if (NeedUpdateProperty(getter))
                {
                    var value = getter(_template);
                    if (!value[0] && !value[1])
                    {
                        setter(_policyDistribution, new[] { true, false });
                        return;
                    }

                    setter(_policyDistribution, value);
                }
            }

            private bool NeedUpdateProperty(Func<TTemplate, bool[]> getter)
            {
                var policyValue = getter(_template);
                // A missing old template counts as {false, false}, so a new {false, false} then
                // causes no update.
                var oldValue = _oldTemplate == null ? new[] { false, false } : getter(_oldTemplate);
                return !policyValue.SequenceEqual(oldValue);
            }

            private bool IsEmpty(string[] arr)
            {
                // Only the first element is checked: {"", "x"} counts as empty.
                return arr == null || arr.Length == 0 || string.IsNullOrEmpty(arr[0]);
            }
        }

        #endregion
    }
}
