// Stand-in for the report server's schedules and tasks: the controller's policies (schedules,
// cache settings and one-off runs, QuaveRen.Server.Remoting.Controller), their recurrence and
// distribution (QuaveRen.Server.Scheduling), the schedule documents and templates of its storage
// (QuaveRen.Server.Storage) and the report tasks that the controller hands to the rendering agents
// (QuaveRen.Server.Implementation). The controller commands other machines and isn't rebuilt: these
// are its data as the REST API reads and writes them; MemoryController keeps them in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Scheduling;
using TeslaDb.Common;

namespace QuaveRen.Server.Documents
{
    public enum ReportEngineType { Native, QuaveRen, DataDynamics }

    public static class ReportTypeExtensions
    {
        /// <summary>The engine that renders the report: the page (RDL) engine or the section engine.</summary>
        public static ReportEngineType ToRendererType(this ReportType type)
        {
            switch (type)
            {
                case ReportType.Invoice:
                case ReportType.RDLE:
                    return ReportEngineType.DataDynamics;
                default:
                    return ReportEngineType.QuaveRen;
            }
        }
    }

    public enum ReportParameterDomain { Predefined }

    /// <summary>The values a run of a report takes for one of its parameters.</summary>
    /// <summary>A printer that the agents (AgentIds; any agent when null) print on.</summary>
    public class Printer : Document
    {
        public string[] AgentIds { get; set; }
    }

    public class ReportParameter
    {
        public ReportParameter() { }

        public ReportParameter(string name, ReportParameterDomain domain, string[] values)
        {
            Name = name;
            Domain = domain;
            Values = values;
        }

        public string Name { get; set; }
        public ReportParameterDomain Domain { get; set; }
        public string[] Values { get; set; }
    }
}

namespace QuaveRen.Server.Caching
{
    public enum CacheItemPriority { Default }
}

namespace QuaveRen.Server.Scheduling
{
    public enum ScheduleType { Execute, Print }
    public enum ExistingFileBehavior { Overwrite }
    public enum FileExtensionBehavior { Append }

    /// <summary>Where a schedule's result goes.</summary>
    [JsonConverter(typeof(DistributionMethodConverter))]
    public abstract class DistributionMethod { }

    public class EMailDistribution : DistributionMethod
    {
        public string[] To { get; set; }
        public string Subject { get; set; }
        public string MessageBody { get; set; }
        public bool AsLink { get; set; }
        public bool AsAttachment { get; set; }
        public string AttachmentTemplate { get; set; }
        /// <summary>The address the links to the results in the mail start with.</summary>
        public string BaseUri { get; set; }
    }

    public class FileShareDistribution : DistributionMethod
    {
        public string FileName { get; set; }
        public string Path { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public ExistingFileBehavior ExistingBehavior { get; set; }
        public FileExtensionBehavior ExtensionBehavior { get; set; }
    }

    /// <summary>Writes a distribution with its kind in "Type" ("EMail", "FileShare") and reads it back.</summary>
    public class DistributionMethodConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => typeof(DistributionMethod).IsAssignableFrom(objectType);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var json = new JObject { ["Type"] = value.GetType().Name.Replace("Distribution", "") };
            foreach (var property in value.GetType().GetProperties())
                json[property.Name] = property.GetValue(value) == null ? JValue.CreateNull() : JToken.FromObject(property.GetValue(value), serializer);
            json.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            var json = JObject.Load(reader);
            var kind = (string)json["Type"];
            var type = kind == "EMail" ? typeof(EMailDistribution) : kind == "FileShare" ? typeof(FileShareDistribution) : null;
            if (type == null)
                throw new JsonSerializationException("Unknown distribution type '" + kind + "'.");
            var distribution = Activator.CreateInstance(type);
            json.Remove("Type");
            serializer.Populate(json.CreateReader(), distribution);
            return distribution;
        }
    }

    /// <summary>When a schedule runs: from its start date by its rules, plus and less single dates.</summary>
    public class RecurrenceSet
    {
        public DateTime StartDate { get; set; }
        public RecurrenceRule[] RecurrenceRules { get; set; }
        public DateTime[] RecurrenceDates { get; set; }
        public DateTime[] ExceptionDates { get; set; }
        public RecurrenceRule[] ExceptionRules { get; set; }
    }

    /// <summary>A recurrence rule as the admin site sends it; the controller reads its values.</summary>
    public class RecurrenceRule
    {
        public Frequency? Frequency { get; set; }
        public int? Interval { get; set; }
        [JsonExtensionData] public IDictionary<string, JToken> Values { get; set; }
    }

    public enum Frequency { Daily }

    public class CachePolicy
    {
        public QuaveRen.Server.Caching.CacheItemPriority Priority { get; set; }
        /// <summary>How long past the schedule's run a cached result is kept.</summary>
        public TimeSpan? AbsoluteExpirationAppendage { get; set; }
    }

    /// <summary>The printer and its settings that a print task uses, as the admin site sends them.</summary>
    public class PrintingOptions
    {
        /// <summary>The id of the printer document.</summary>
        public string PrinterId { get; set; }
        [JsonExtensionData] public IDictionary<string, JToken> Values { get; set; }
    }

    /// <summary>What a printer of an agent offers (paper sizes, trays, ...), as the agent reports it.</summary>
    public class PrinterOptions
    {
        [JsonExtensionData] public IDictionary<string, JToken> Values { get; set; }
    }

    /// <summary>One run of a schedule.</summary>
    public class ScheduleHistoryItem
    {
        public string ScheduleId { get; set; }
        public string ScheduleName { get; set; }
        public string ReportId { get; set; }
        public Guid RequestId { get; set; }
        public DateTime Date { get; set; }
    }

    public static class ScheduleHistoryExtensions
    {
        public static ScheduleHistoryItem ToHistoryItem(this PolicyHistoryEntry entry) => new ScheduleHistoryItem
        {
            ScheduleId = entry.PolicyId.ToString(),
            ScheduleName = entry.PolicyName,
            ReportId = entry.TargetId,
            RequestId = entry.RequestId,
            Date = entry.Time
        };
    }
}

namespace QuaveRen.Server.Remoting.Controller
{
    public enum PolicyType { Schedule, SubReport, Cache, Once, Recurrent }

    public class Schedule
    {
        public bool Enabled { get; set; }
        public RecurrenceSet RecurrenceSet { get; set; }
    }

    /// <summary>The journal entry a policy puts in the journal each time it runs.</summary>
    public class JournalEntryTemplate
    {
        public string AccessionCode { get; set; }
        public JournalEntryPriority Priority { get; set; }
        public Job Job { get; set; }
    }

    /// <summary>What the controller does for a report: run it by a schedule, once, or keep its results cached.</summary>
    [DataContract]
    public class Policy
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public PolicyType PolicyType { get; set; }
        /// <summary>The report.</summary>
        [DataMember] public string TargetId { get; set; }
        /// <summary>The schedule a run of it was made from.</summary>
        [DataMember] public string ParentId { get; set; }
        [DataMember] public string SharedPolicyTemplateId { get; set; }
        [DataMember] public string CreatedBy { get; set; }
        [DataMember] public string ModifiedBy { get; set; }
        [DataMember] public DateTime CreationDate { get; set; }
        [DataMember] public DateTime ModifiedDate { get; set; }
        [DataMember] public Schedule Schedule { get; set; }
        [DataMember] public DistributionMethod Distribution { get; set; }
        [DataMember] public CachePolicy CachePolicy { get; set; }
        [DataMember] public JournalEntryTemplate JournalEntry { get; set; }
    }

    public abstract class PolicyQuery { }
    public class PolicyInstanceQuery : PolicyQuery { public Guid Id { get; set; } }
    public class TargetPolicyQuery : PolicyQuery { public string TargetId { get; set; } }
    public class TemplatePolicyQuery : PolicyQuery { public string TemplateId { get; set; } }
    /// <summary>The runs of the report's schedules (of all when PolicyIds is null).</summary>
    public class PolicyHistoryQuery : PolicyQuery
    {
        public string TargetId { get; set; }
        public string[] PolicyIds { get; set; }
    }
    /// <summary>The other policies that do the same as Policy.</summary>
    public class PolicyComparsionQuery : PolicyQuery { public Policy Policy { get; set; } }

    public abstract class PolicyQueryResult { }
    public class PolicyInstanceQueryResult : PolicyQueryResult { public Policy Instance { get; set; } }
    public class PolicyCollectionQueryResult : PolicyQueryResult { public Policy[] Collection { get; set; } }
    public class PolicyHistoryQueryResult : PolicyQueryResult { public PolicyHistoryEntry[] History { get; set; } }

    public class PolicyHistoryEntry
    {
        public Guid PolicyId { get; set; }
        public string PolicyName { get; set; }
        public string TargetId { get; set; }
        public Guid RequestId { get; set; }
        public DateTime Time { get; set; }
    }

    public static class PolicyExtensions
    {
        public static IEnumerable<Policy> GetReportSchedules(this IControllerService controller, string reportId, string token)
        {
            var result = controller.SelectPolicies(token, new TargetPolicyQuery { TargetId = reportId }) as PolicyCollectionQueryResult;
            return (result?.Collection ?? new Policy[0]).Where(policy => policy.PolicyType == PolicyType.Schedule);
        }

        /// <summary>The schedule as the storage keeps it, its report, format and parameters read from its task.</summary>
        public static QuaveRen.Server.Storage.ReportSchedule ToReportSchedule(this Policy policy)
        {
            var task = policy.JournalEntry?.Job?.Tasks?.FirstOrDefault()?.Definition?.FromProperties() as ReportTask;
            return new QuaveRen.Server.Storage.ReportSchedule
            {
                Id = policy.Id.ToString(),
                Name = policy.Name,
                ReportId = policy.TargetId,
                TemplateId = policy.SharedPolicyTemplateId,
                Enabled = policy.Schedule != null && policy.Schedule.Enabled,
                Distribution = policy.Distribution,
                DocumentFormat = (task as RenderReportTask)?.Extension,
                PrinterOptions = (task as PrintReportTask)?.PrinterOptions,
                ReportParameters = task?.Parameters.ToArray()
            };
        }
    }
}

namespace QuaveRen.Server.Storage
{
    /// <summary>A schedule template's settings, kept as its document's content.</summary>
    public class SharedPolicyTemplateData
    {
        public RecurrenceSet RecurrenceSet { get; set; }
        public DistributionMethod DistributionMethod { get; set; }
        public string RenderingFormat { get; set; }
        public CachePolicy CachePolicy { get; set; }
        public PrintingOptions PrinterOptions { get; set; }
        public ScheduleType ScheduleType { get; set; }
    }

    public class ScheduleTemplate : Document
    {
        public string Description { get; set; }
    }

    /// <summary>A schedule of a report as the storage lists it; Id is its policy's.</summary>
    public class ReportSchedule : Document
    {
        public string Id { get; set; }
        public string ReportId { get; set; }
        public string TemplateId { get; set; }
        public bool Enabled { get; set; }
        public DistributionMethod Distribution { get; set; }
        public string DocumentFormat { get; set; }
        public PrintingOptions PrinterOptions { get; set; }
        public ReportParameter[] ReportParameters { get; set; }
    }
}

namespace QuaveRen.Server.Serialization
{
    /// <summary>Writes a schedule template's settings as GZip-compressed JSON and reads the JSON back.</summary>
    public static class SharedPolicyTemplateDataSerializer
    {
        static readonly JsonSerializer Serializer = new JsonSerializer();

        public static void Serialize(QuaveRen.Server.Storage.SharedPolicyTemplateData data, Stream stream)
        {
            using (var zip = new GZipStream(stream, CompressionMode.Compress, true))
            using (var writer = new StreamWriter(zip))
                Serializer.Serialize(writer, data);
        }

        public static QuaveRen.Server.Storage.SharedPolicyTemplateData Deserialize(Stream stream)
        {
            using (var reader = new JsonTextReader(new StreamReader(stream)))
                return Serializer.Deserialize<QuaveRen.Server.Storage.SharedPolicyTemplateData>(reader);
        }
    }
}

namespace QuaveRen.Server.Execution
{
    public static class TaskDefinitionExtensions
    {
        /// <summary>The task that ITaskDefinition.GetProperties wrote.</summary>
        public static ITaskDefinition FromProperties(this IDictionary<string, string> properties)
        {
            var type = typeof(TaskDefinition).Assembly.GetType(properties[TaskDefinition.TypeKey], true);
            var task = (ITaskDefinition)Activator.CreateInstance(type);
            foreach (var property in type.GetProperties().Where(p => p.CanWrite && properties.ContainsKey(p.Name)))
                property.SetValue(task, JsonConvert.DeserializeObject(properties[property.Name], property.PropertyType));
            return task;
        }
    }
}

namespace QuaveRen.Server.Implementation
{
    using QuaveRen.Server.Execution;

    /// <summary>A task as the controller carries it: its type and each property as JSON.</summary>
    public abstract class TaskDefinition : ITaskDefinition
    {
        internal const string TypeKey = "$type";

        public ICollection<Guid> AllowedAgents { get; set; } = new List<Guid>();

        public IDictionary<string, string> GetProperties()
        {
            var properties = GetType().GetProperties().Where(p => p.CanWrite)
                .ToDictionary(p => p.Name, p => JsonConvert.SerializeObject(p.GetValue(this)));
            properties[TypeKey] = GetType().FullName;
            return properties;
        }
    }

    public abstract class ReportTask : TaskDefinition
    {
        public string ReportId { get; set; }
        public string Name { get; set; }
        public ReportEngineType ReportType { get; set; }
        /// <summary>The address template of the resources the result links to.</summary>
        public string UrlTemplate { get; set; }
        /// <summary>The user's values (UserContext, serialized) the report reads.</summary>
        public string UserContext { get; set; }
        public string TenantCode { get; set; }
        public List<ReportParameter> Parameters { get; set; } = new List<ReportParameter>();

        protected T CopyTo<T>(T task) where T : ReportTask
        {
            task.ReportId = ReportId;
            task.Name = Name;
            task.ReportType = ReportType;
            task.UrlTemplate = UrlTemplate;
            task.UserContext = UserContext;
            task.TenantCode = TenantCode;
            task.Parameters = Parameters.ToList();
            task.AllowedAgents = AllowedAgents.ToList();
            return task;
        }
    }

    /// <summary>Renders the report to a file format (Extension: "PDF", "Excel", ...).</summary>
    public class RenderReportTask : ReportTask
    {
        public string Extension { get; set; }
        public bool FromSchedule { get; set; }

        public PrintReportTask CreatePrintReportTask() => CopyTo(new PrintReportTask());
    }

    /// <summary>Reads the report's parameters, their valid values and state for the values given.</summary>
    public class PopulateParametersTask : ReportTask { }

    /// <summary>Asks an agent what its printer of that name offers.</summary>
    public class GetPrinterOptionsTask : TaskDefinition
    {
        public string PrinterName { get; set; }
        public string UrlTemplate { get; set; }
    }

    /// <summary>Prints the report on an agent's printer.</summary>
    public class PrintReportTask : ReportTask
    {
        public PrintingOptions PrinterOptions { get; set; }

        public RenderReportTask CreateRenderReportTask() => CopyTo(new RenderReportTask { FromSchedule = true });

        public void UpdatePrinterOptions(PrintingOptions options)
        {
            PrinterOptions = options;
        }
    }
}

namespace QuaveRen.Server
{
    public static class CompressionExtensions
    {
        /// <summary>The data unpacked when it is gzipped (uploads may come either way), else the data itself.</summary>
        public static byte[] DecompressGZip(this byte[] data)
        {
            if (data.Length < 2 || data[0] != 0x1F || data[1] != 0x8B)
                return data;
            using (var input = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
                return input.ToByteArray();
        }
    }
}
