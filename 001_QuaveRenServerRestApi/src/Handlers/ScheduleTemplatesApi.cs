/*
 * Serves the REST endpoints for schedule templates: count, ACL, read, create, update, and a
 * per-report tally of the schedules built from a template. Reads and writes go through a document
 * session, and template data is converted by the ScheduleTemplateExtensions helpers. An update
 * also rewrites each policy that the controller returns for that template. It compares the old and
 * new template data, so a policy keeps its own distribution values unless the template value
 * itself changed. PolycyDistributionUpdateHelper performs that per-property comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Extensions;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.Scheduling;
using ExistingFileBehavior = QuaveRen.Server.Scheduling.ExistingFileBehavior;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Storage;
using Microsoft.Owin;
using Newtonsoft.Json;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Linq;
using TeslaDb.Server;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Execution;
using FileShareDistribution = QuaveRen.Server.Scheduling.FileShareDistribution;
using EMailDistribution = QuaveRen.Server.Scheduling.EMailDistribution;
using QuaveRen.Server.Serialization;
using System.IO;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal partial class ScheduleTemplatesApi : BaseApi
    {
        /// <summary>
        /// Controller service used to query and update the policies made from templates; the
        /// constructor rejects null.
        /// </summary>
        private readonly IControllerService _controller;

        public ScheduleTemplatesApi(IOwinContext owinContext, IControllerService controller)
            : base(owinContext)
        {
            if (controller == null)
            {
                throw new ArgumentNullException("controller");
            }
            _controller = controller;
        }

        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings
        {
            get
            {
                return BaseJsonSettings;
            }
        }

        [Route("api/scheduletemplates/count")]
        public CountResponse GetCount()
        {
            var count = OwinContext.OpenDocumentSession(session => session.GetCollection<ScheduleTemplate>().Count);

            return new CountResponse
            {
                Count = count
            };
        }

        [Route("api/scheduletemplates/permissions")]
        public async Task GetPermission()
        {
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
            // Item1 is the document value and Item2 is the data serialized into the document's
            // content stream.
            var template = scheduleTemplate.GetSheduleTemplate();
            var templateData = template.Item1;
            var templateSnapshot = template.Item2;

            var documentId = OwinContext.OpenDocumentSession(session =>
                session.ScheduleTemplates().Add(templateData,
                    stream => SharedPolicyTemplateDataSerializer.Serialize(templateSnapshot, stream), comment));
            return new CreateResponse()
            {
                Id = documentId
            };
        }

        [Route("api/scheduletemplates/{id}")]
        public void UpdateUserScheduleTemplate(string id, [MapJson] ScheduleTemplateContract scheduleTemplate)
        {
            var template = scheduleTemplate.GetSheduleTemplate();
            var templateData = template.Item1;
            var templateSnapshot = template.Item2;

            OwinContext.OpenDocumentSession(session =>
            {
                // The stored data has to be read before it is overwritten below, because the
                // policy updates compare the new template against it. A missing template stops the
                // update here with DocumentNotFoundException, before any policy is touched.
                var oldTemplateSnapshot = session.GetSheduleTemplateData(id);
                UpdateSchedulePoliciesByTemplate(id, templateSnapshot, oldTemplateSnapshot);
                
                // The template document is written only after every policy update has returned, so
                // an exception from a policy update leaves the stored template unchanged.
                session.ScheduleTemplates().Update(id, templateData,
                    stream => SharedPolicyTemplateDataSerializer.Serialize(templateSnapshot, stream), string.Empty,
                    false);
                OwinContext.Response.StatusCode = (int) System.Net.HttpStatusCode.NoContent;
            });
        }

        [Route("api/scheduletemplates/{id}/reports")]
        public ScheduleTemplateReportContract[] GetScheduleTemplateReports(string id)
        {
            OwinContext.IsDocumentExists<ScheduleTemplate>(id);
            return OwinContext.OpenDocumentSession(session =>
            {
                // Counts schedules per report among the ReportSchedule documents whose TemplateId
                // matches. For example, three schedules on report A and one on report B give two
                // entries, with counts 3 and 1.
                var reports = session.GetCollection<ReportSchedule>().Find(x => x.TemplateId == id)
                    .Select(x => x.Value).GroupBy(x => x.ReportId).Select(x => new ScheduleTemplateReportContract
                    {
                        ReportId = x.Key,
                        SchedulesCount = x.Count()
                    })
                    .ToArray();
                foreach (var report in reports)
                {
                    report.ReportName =
                        session.GetCollection<Report>().Get(report.ReportId).IfNotNull(r => r.Value.Name);
                }
                return reports;
            });
        }

        private IEnumerable<Policy> SelectPoliciesByTemplateId(string policyTemplateId)
        {
            // Any result other than a PolicyCollectionQueryResult, null included, yields no
            // policies, and the update then changes nothing.
            if (_controller.SelectPolicies(AuthToken, new TemplatePolicyQuery { TemplateId = policyTemplateId }) is PolicyCollectionQueryResult result)
            {
                return result.Collection;
            }
            return new Policy[0];
        }

        /// <summary>
        /// For each policy it converts the first task of the journal job, merges the distribution
        /// settings, refreshes an existing cache policy and replaces the recurrence. It then saves
        /// that policy through the controller.
        /// </summary>
        private void UpdateSchedulePoliciesByTemplate(string templateId, SharedPolicyTemplateData templateData, SharedPolicyTemplateData oldTemplateData)
        {
            var applyPolicies = SelectPoliciesByTemplateId(templateId);
            foreach (var policy in applyPolicies)
            {
                var journalEntry = policy.JournalEntry;
                if (journalEntry != null)
                {
                    var job = journalEntry.Job;
                    if (job != null)
                    {
                        // Only the first task is converted. Its definition is a property
                        // dictionary, so it is decoded into a task object and encoded back.
                        var reportTask = UpdateTask(job.Tasks[0].Definition, templateData, oldTemplateData);
                        job.Tasks[0].Definition = reportTask.GetProperties();
                    }   
                }

                // A template without a distribution leaves every policy's distribution untouched.
                if (templateData.DistributionMethod != null)
                {
                     UpdateSchedulePolicyDistribution(policy, templateData.DistributionMethod, oldTemplateData.DistributionMethod);
                }

                // A cache policy is recomputed only for policies that already have one; none is
                // added otherwise.
                if (policy.CachePolicy != null)
                {
                    policy.CachePolicy = policy.GetCachePolicy(templateData);
                }

                // The recurrence is taken over from the template wholesale. The rules go into a
                // new array holding the same rule objects, and any extra dates or exceptions the
                // policy had are cleared.
                var recurrenceSet = policy.Schedule.RecurrenceSet;
                recurrenceSet.StartDate = templateData.RecurrenceSet.StartDate;
                recurrenceSet.RecurrenceRules = templateData.RecurrenceSet.RecurrenceRules
                    .Select(recurrenceRule => recurrenceRule).ToArray();
                recurrenceSet.RecurrenceDates = new DateTime[0];
                recurrenceSet.ExceptionDates = new DateTime[0];
                recurrenceSet.ExceptionRules = new RecurrenceRule[0];
                _controller.UpdatePolicy(AuthToken, policy);
            }
        }

        /// <summary>
        /// Picks the task conversion from the old and new schedule types. The stored definition
        /// must decode to the task type of the old schedule type, or the casts below throw
        /// InvalidCastException.
        /// </summary>
        private static ReportTask UpdateTask(IDictionary<string, string> taskProperties, SharedPolicyTemplateData templateData, SharedPolicyTemplateData oldTemplateData)
        {
            // Print to Execute: the print task is turned into a render task that uses the new
            // rendering format.
            if (templateData.ScheduleType == ScheduleType.Execute && oldTemplateData.ScheduleType == ScheduleType.Print)
            {
                var reportTask = (PrintReportTask)taskProperties.FromProperties();
                var renderReportTask = reportTask.CreateRenderReportTask();
                renderReportTask.Extension = templateData.RenderingFormat;
                return renderReportTask;
            }

            if (templateData.ScheduleType == ScheduleType.Print && oldTemplateData.ScheduleType == ScheduleType.Print)
            {
                var reportTask = (PrintReportTask)taskProperties.FromProperties();
                reportTask.UpdatePrinterOptions(templateData.PrinterOptions);
                return reportTask;
            }

            // Execute to Print: the render task becomes a print task that carries the template's
            // printer options.
            if (templateData.ScheduleType == ScheduleType.Print && oldTemplateData.ScheduleType == ScheduleType.Execute)
            {
                var reportTask = (RenderReportTask)taskProperties.FromProperties();
                var printReportTask = reportTask.CreatePrintReportTask();
                printReportTask.PrinterOptions = templateData.PrinterOptions;
                return printReportTask;
            }

            // Execute to Execute changes only the extension, and only when the rendering format
            // differs.
            if (templateData.ScheduleType == ScheduleType.Execute && oldTemplateData.ScheduleType == ScheduleType.Execute &&
                templateData.RenderingFormat != oldTemplateData.RenderingFormat)
            {
                var reportTask = (RenderReportTask)taskProperties.FromProperties();
                reportTask.Extension = templateData.RenderingFormat;
                return reportTask;
            }

            // Any other combination, such as Execute with an unchanged format, returns the decoded
            // task unchanged.
            return (ReportTask)taskProperties.FromProperties();
        }

        /// <summary>
        /// Only e-mail and file-share templates are handled; for any other distribution type the
        /// policy's distribution is left alone. An old template of a different type becomes null
        /// and is compared as absent.
        /// </summary>
        private static void UpdateSchedulePolicyDistribution(Policy policy,
            DistributionMethod template, DistributionMethod oldTemplate)
        {
            if (template is EMailDistribution eMailTemplate)
            {
                // A missing BaseUri is filled on the template object itself before the comparison.
                // That object is the one serialized when the template is saved afterwards, so the
                // stored template keeps the filled value too.
                eMailTemplate.BaseUri = eMailTemplate.BaseUri ?? ResourceUrlBuilder.GetTemporaryResourceUrl();

                var policyDistribution = new PolycyDistributionUpdateHelper<EMailDistribution, EMailDistribution>(policy,
                    eMailTemplate, oldTemplate as EMailDistribution);

                // The lambda returns bool[], so it binds to the bool[] overload rather than the
                // generic one, and AsAttachment and AsLink are set together as a pair.
                policyDistribution.UpdateProperty(x => new[] { x.AsAttachment, x.AsLink }, (x, value) =>
                 {
                     x.AsAttachment = value[0];
                     x.AsLink = value[1];
                 });
                policyDistribution.UpdateProperty(x => x.BaseUri, (x, value) => x.BaseUri = value);
                policyDistribution.UpdateProperty(x => x.MessageBody, (x, value) => x.MessageBody = value);
                policyDistribution.UpdateProperty(x => x.Subject, (x, value) => x.Subject = value);
                policyDistribution.UpdateProperty(x => x.To, (x, value) => x.To = value);
                policyDistribution.UpdateProperty(x => x.AttachmentTemplate, (x, value) => x.AttachmentTemplate = value);
                return;
            }

            // Each file-share field is written to the policy only if the template changed it, so a
            // path or credential set on the policy stays while the template value is the same.
            if (template is FileShareDistribution fileShareTemplate)
            {
                var policyDistribution = new PolycyDistributionUpdateHelper<FileShareDistribution, FileShareDistribution>(policy,
                    fileShareTemplate, oldTemplate as FileShareDistribution);
                policyDistribution.UpdateProperty(x => x.FileName, (x, value) => x.FileName = value);
                policyDistribution.UpdateProperty(x => x.Path, (x, value) => x.Path = value);
                policyDistribution.UpdateProperty(x => x.User, (x, value) => x.User = value);
                policyDistribution.UpdateProperty(x => x.Password, (x, value) => x.Password = value);
                policyDistribution.UpdateProperty(x => x.ExtensionBehavior, (x, value) => x.ExtensionBehavior = value);
                policyDistribution.UpdateProperty(x => x.ExistingBehavior, (x, value) => x.ExistingBehavior = value);
                return;
            }
        }

        private partial class PolycyDistributionUpdateHelper<TPolicyDistribution, TTemplate> where TPolicyDistribution : DistributionMethod, new() where TTemplate : class
        {
            /// <summary>
            /// The setters write into the policy-side distribution. The new and previous template
            /// distributions are the values compared, and a null _oldTemplate means there is no
            /// previous value.
            /// </summary>
            private readonly TPolicyDistribution _policyDistribution;
            private readonly TTemplate _template;
            private readonly TTemplate _oldTemplate;

            /// <summary>
            /// Writes the new value only when it differs from the old one under default equality.
            /// For example, old and new Subject both 'Report' keep the policy's own subject, while
            /// a new 'Sales' overwrites it. With no old template, a null new value equals the
            /// default and is skipped.
            /// </summary>
            public void UpdateProperty<TProperty>(Func<TTemplate, TProperty> getter,
                Action<TPolicyDistribution, TProperty> setter)
            {
                var newValue = getter(_template);
                var oldValue = _oldTemplate == null ? default(TProperty) : getter(_oldTemplate);
                if (!EqualityComparer<TProperty>.Default.Equals(newValue, oldValue))
                {
                    setter(_policyDistribution, newValue);
                }
            }

            /// <summary>
            /// For string arrays, the new value is written when it is non-empty. It is also written
            /// when it is empty but the old one was not, which clears the policy value.
            /// </summary>
            public void UpdateProperty(Func<TTemplate, string[]> getter,
                Action<TPolicyDistribution, string[]> setter)
            {
                if (NeedUpdateProperty(getter))
                {
                    setter(_policyDistribution, getter(_template));
                }
            }

            private bool NeedUpdateProperty(Func<TTemplate, string[]> getter)
            {
                var newValue = getter(_template);
                if (!IsEmpty(newValue))
                {
                    return true;
                }

                // Example: a new empty array with an old ['a'] returns true, so the empty array is
                // written; if both are empty it returns false.
                var oldValue = _oldTemplate != null ? getter(_oldTemplate) : null;
                return !IsEmpty(oldValue);
            }

            /// <summary>
            /// When the flags changed, they are written as given unless both are false. In that
            /// case the policy gets {true, false}, so one flag always stays set.
            /// </summary>
            public void UpdateProperty(Func<TTemplate, bool[]> getter,
                Action<TPolicyDistribution, bool[]> setter)
            {
                if (NeedUpdateProperty(getter))
                {
                    var value = getter(_template);
                    if (value[0] || value[1])
                    {
                        setter(_policyDistribution, value);
                    }
                    else
                    {
                        setter( _policyDistribution, new[] { true, false });
                    }
                }
            }

            /// <summary>
            /// A missing old template compares as {false, false}. Example: new {false, true}
            /// against old {true, false} differs, so {false, true} is written; new {false, false}
            /// with no old template is equal and nothing is written.
            /// </summary>
            private bool NeedUpdateProperty(Func<TTemplate, bool[]> getter)
            {
                var newValue = getter(_template);
                var oldValue = _oldTemplate != null ? getter(_oldTemplate) : new[] { false, false };
                return !newValue.SequenceEqual(oldValue);
            }

            /// <summary>
            /// Only the first element is checked, so an array whose first entry is null or empty
            /// counts as empty whatever follows it.
            /// </summary>
            private bool IsEmpty(string[] arr)
            {
                return arr == null || arr.Length == 0 || string.IsNullOrEmpty(arr[0]);
            }
        }
    }
}
