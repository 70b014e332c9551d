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

        /// <summary>
        /// Schedules the daily clean-up of the audit database, once: the policy's id is kept in the
        /// configuration, which the caller saves.
        /// </summary>
        private void InsertCleanupPolicy(AuditConfiguration auditConfig)
        {
            if (!string.IsNullOrEmpty(auditConfig.CleanupPolicyId))
                return;

            var policy = new Policy
            {
                PolicyType = PolicyType.Recurrent,
                Name = "Auditing database cleanup",
                Schedule = new Schedule
                {
                    Enabled = true,
                    RecurrenceSet = new RecurrenceSet
                    {
                        ExceptionDates = new DateTime[0],
                        ExceptionRules = new RecurrenceRule[0],
                        RecurrenceDates = new DateTime[0],
                        RecurrenceRules = new[] { new RecurrenceRule { Frequency = Frequency.Daily, Interval = 1 } },
                        StartDate = DateTime.Now.Date
                    }
                },
                JournalEntry = new JournalEntryTemplate
                {
                    Priority = JournalEntryPriority.Low,
                    Job = new Implementation.Job(new AuditDatabaseCleanupTask()).ToDataContract()
                }
            };

            auditConfig.CleanupPolicyId = Controller.InsertPolicy(AuthToken, policy).ToString();
        }
    }
}
