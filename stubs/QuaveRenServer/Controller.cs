// Stand-in for the report server's controller (QuaveRen.Server.Remoting.Controller, .Journal,
// .Execution, .Scheduling, .Implementation, .Licensing): the service that keeps the jobs' journal,
// the schedules (policies) and the licences, and commands the rendering agents. It commands other
// machines, so it isn't rebuilt: these are its contracts and data as the REST API calls them.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using TeslaDb.Common;

namespace QuaveRen.Server.Journal
{
    public enum JobEntryPriority { BelowNormal, Normal, High, Immediate, UserPriority }

    public enum JournalEntryStatus
    {
        Unknown, New, Pending, Queued, Scheduled, NotScheduled, Tasked, InProgress, Processing, Progress, Running,
        Completed, Complete, Finished, Success, ExecutionSucceeded, NotCompleted, Error, Failed, ExecutionFailure,
        Cancelled, Canceled, Expired, Deleted, NotRegistered
    }

    public interface IJournal { }
    public interface IJournalEntry { }
    public interface IJournalWatcher { }
    public interface IJournalCleaner
    {
        /// <summary>Removes the journal entries that are past their keeping time.</summary>
        void Clean();
    }
    public class JournalEntryHandle { }
    public class JobResultInfo { }
}

namespace QuaveRen.Server.Execution
{
    public interface ITaskDefinition { }
    public interface ITaskResult { }
    public enum AgentStatus { Enabled, Disabled }

    public interface IAgentStateProvider
    {
        IEnumerable<AgentState> QueryStates();
    }

    [DataContract]
    public class AgentState
    {
        public AgentState(Guid id, AgentStatus status)
        {
            Id = id;
            Status = status;
        }

        [DataMember] public Guid Id { get; set; }
        [DataMember] public AgentStatus Status { get; set; }
        /// <summary>What the agent reports of itself (host, version, product key, licence and connection status).</summary>
        [DataMember] public Dictionary<string, string> Properties { get; set; }
    }
}

namespace QuaveRen.Server.Implementation
{
    public class Job { }
    public class ChunkInfo { }
    public class ChunkUpdate { }
}

namespace QuaveRen.Server.Documents
{
    public enum ReportEngineType { Native, QuaveRen, DataDynamics }
}

namespace QuaveRen.Server.Scheduling
{
    public enum ScheduleType { Execute, Print }
    public enum ExistingFileBehavior { Overwrite }
    public class DistributionMethod { }
    public class RecurrenceSet { }
    public class CachePolicy
    {
        /// <summary>How long past the schedule's run a cached result is kept.</summary>
        public TimeSpan AbsoluteExpirationAppendage { get; set; }
    }
    public class PrintingOptions { }
    public class FileShareDistribution : DistributionMethod { }
    public class EMailDistribution : DistributionMethod { }
    public class DistributionMethodConverter { }
    public class ScheduleHistoryItem { }
}

namespace QuaveRen.Server.Remoting.Controller
{
    [DataContract]
    public class AgentRegistration
    {
        [DataMember] public string Id { get; set; }
    }

    public enum MergePolicy { None, NoMerge, Merge, MergeWithPending, RunAlways }
    public class Policy
    {
        public QuaveRen.Server.Scheduling.DistributionMethod Distribution { get; set; }
    }
    public class PolicyHistoryEntry { }
    public class JournalEntry { }
    public class Task { }
    public class ReportTask { }
}

namespace QuaveRen.Server.Storage
{
    public class SharedPolicyTemplateData
    {
        public QuaveRen.Server.Scheduling.CachePolicy CachePolicy { get; set; }
    }
    public class ScheduleTemplate : QuaveRen.Server.Documents.Document { }
    public class ReportSchedule : QuaveRen.Server.Documents.Document { }
}

namespace QuaveRen.Server.Licensing
{
    public enum LicenseStatus { Activated, NotActivated }

    public class LicenseInfo
    {
        public string SerialKey { get; set; }
        public LicenseStatus Status { get; set; }
    }

    [Serializable]
    public class LicensingException : Exception
    {
        public LicensingException(string message) : base(message) { }
    }

    /// <summary>The licences of the server and the activation of its agents.</summary>
    public interface ILicenseManager
    {
        IEnumerable<LicenseInfo> GetLicenses();
        void AddLicense(string serialKey, string activationKey, string licenseKey);
        string GetActivationKey(string serialKey);
        void RemoveLicense(string serialKey);
        void Activate(Guid agentId);
        void Deactivate(Guid agentId);
    }

    /// <summary>
    /// Stands in for the licence server, which isn't here: it holds no licence and refuses every
    /// key, activation and removal.
    /// </summary>
    public sealed class RefusingLicenseManager : ILicenseManager
    {
        public IEnumerable<LicenseInfo> GetLicenses() => new LicenseInfo[0];
        public void AddLicense(string serialKey, string activationKey, string licenseKey) => throw Refused();
        public string GetActivationKey(string serialKey) => throw Refused();
        public void RemoveLicense(string serialKey) => throw Refused();
        public void Activate(Guid agentId) => throw Refused();
        public void Deactivate(Guid agentId) => throw Refused();

        static LicensingException Refused() => new LicensingException("The licence server refused the request.");
    }
}
namespace QuaveRen.Server.RestApi.StatApi { class NsMarker { } }
namespace QuaveRen.Server.RestApi.Json { class NsMarker { } }
