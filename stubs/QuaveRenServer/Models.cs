// Stand-in for the report server's semantic-model services: the model documents and the editors'
// drafts of its storage (QuaveRen.Server.Documents), the model generation task the agents run
// (QuaveRen.Server.ModelGenerator.Implementation), the auditing settings (QuaveRen.Server.Auditing)
// and the evaluation of model expressions (QuaveRen.Server.Servicing).
using System;
using System.Collections.Generic;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.Configuration;
using QuaveRen.Server.Implementation;
using TeslaDb.Common;

namespace QuaveRen.Server.Documents
{
    /// <summary>A user's unsaved edit of a model; its content is the edited model file.</summary>
    public class ModelDraft : Document
    {
        /// <summary>The id of the model document.</summary>
        public string Id { get; set; }
        public string User { get; set; }
        public string Description { get; set; }
    }
}

namespace QuaveRen.Server.Storage
{
    public static class ModelDocumentCollections
    {
        public static IDocumentCollection<QuaveRen.Server.Documents.ModelDraft> ModelDrafts(this IDocumentSession session) => session.GetCollection<QuaveRen.Server.Documents.ModelDraft>();
    }
}

namespace QuaveRen.Server.Implementation
{
    /// <summary>A part of the database to build the model from (a table's or procedure's name).</summary>
    public class Unit
    {
        public Unit(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    /// <summary>Builds a model from a database's schema and stores it under the name.</summary>
    public class GenerateModelTask : TaskDefinition
    {
        public string Name { get; set; }
        public string Author { get; set; }
        public string Comment { get; set; }
        public string Provider { get; set; }
        public string ConnectionString { get; set; }
        public int? CommandTimeout { get; set; }
        public bool FindRelations { get; set; }
        public List<Unit> Units { get; set; } = new List<Unit>();
    }
}

namespace QuaveRen.Server.Servicing
{
    /// <summary>Works out the value of a model expression (a parameter's value or default).</summary>
    public interface IEvaluationService
    {
        object Evaluate(Expression expression);
    }
}

namespace QuaveRen.Server.Auditing
{
    /// <summary>The auditing settings, kept in the Common section.</summary>
    public class AuditConfiguration
    {
        /// <summary>The id of the semantic model built over the audit database.</summary>
        public static readonly Guid SemanticModelId = new Guid("5C4A4F56-76E4-4E33-9A1B-3E3D2A6B7A11");

        readonly IConfiguration _configuration;

        public AuditConfiguration(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        IDictionary<string, string> _settings;

        IDictionary<string, string> Settings => _settings ?? (_settings = _configuration.Get(ConfigurationSection.Common));

        public bool IsTurnedOn
        {
            get => bool.TryParse(Settings.Get("Audit.IsTurnedOn"), out var on) && on;
            set => Settings["Audit.IsTurnedOn"] = value.ToString();
        }

        public string DataProvider
        {
            get => Settings.Get("Audit.DataProvider");
            set => Settings["Audit.DataProvider"] = value;
        }

        public string ConnectionString
        {
            get => Settings.Get("Audit.ConnectionString");
            set => Settings["Audit.ConnectionString"] = value;
        }

        public int ExpiresAfter
        {
            get => int.TryParse(Settings.Get("Audit.ExpiresAfter"), out var days) ? days : 0;
            set => Settings["Audit.ExpiresAfter"] = value.ToString();
        }

        /// <summary>The id of the controller's policy that cleans the audit database up.</summary>
        public string CleanupPolicyId
        {
            get => Settings.Get("Audit.CleanupPolicyId");
            set => Settings["Audit.CleanupPolicyId"] = value;
        }

        /// <summary>Writes the changed values back to the settings.</summary>
        public void Save() => _configuration.Set(ConfigurationSection.Common, Settings);
    }

    /// <summary>Removes the audit records older than the configuration keeps.</summary>
    public class AuditDatabaseCleanupTask : QuaveRen.Server.Implementation.TaskDefinition { }
}
