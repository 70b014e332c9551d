using System;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Journal;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Scheduling;
using QuaveRen.Server.Storage;
using TeslaDb.Common;
using DataSource = QuaveRen.DataModel.SemanticModeling.Definition.DataSource;
using Job = QuaveRen.Server.Implementation.Job;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal partial class AuditingApi
    {
        /// <summary>
        /// Builds the audit database's semantic model and keeps it as the model document of the
        /// audit model's id, a new version of it when it is already there.
        /// </summary>
        private IDocumentEnvelope<Model> GenerateModel(IDocumentSession session, DataSource dataSource)
        {
            var content = GenerateAuditModelContent(dataSource, ServiceProvider);
            var modelId = AuditConfiguration.SemanticModelId.ToString();
            var existing = session.FindModel(modelId);
            var model = new Model { Id = modelId, Name = existing?.Value.Name ?? "Audit" };
            var id = UploadExt.Put(session.Models(), model, existing, content);
            session.ApplyChanges();
            return session.Models().Get(id);
        }

        private void InsertCleanupPolicy(AuditConfiguration auditConfig)
        {
            // A stored policy id means the daily cleanup is already scheduled; this keeps a second
            // enable from adding a duplicate policy.
            if (!string.IsNullOrEmpty(auditConfig.CleanupPolicyId))
                return;

            var p = new Policy
            {
                PolicyType = PolicyType.Recurrent,
                Name = "Auditing database cleanup",
                Schedule = new Schedule
                {
                    Enabled = true,
                    RecurrenceSet = new RecurrenceSet
                    {
                        ExceptionDates = new DateTime[] { },
                        ExceptionRules =  new RecurrenceRule[] { },
                        RecurrenceDates = new DateTime[] { },
                        RecurrenceRules = new RecurrenceRule[]
                        {
                            new RecurrenceRule
                            {
                                // Runs once every day, starting from today's local date.
                                Frequency = Frequency.Daily,
                                Interval = 1
                            }
                        },
                        StartDate = DateTime.Now.Date
                    }
                },

                JournalEntry = new JournalEntryTemplate
                {
                    Priority = JournalEntryPriority.Low,
                    Job = new Job(new AuditDatabaseCleanupTask()).ToDataContract()
                }
            };

            // The id is kept only in memory until the caller saves the configuration.
            auditConfig.CleanupPolicyId = Controller.InsertPolicy(AuthToken, p).ToString();
        }
    }
}
