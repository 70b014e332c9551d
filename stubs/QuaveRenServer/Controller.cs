// Stand-in for the report server's controller (QuaveRen.Server.Remoting.Controller, .Journal,
// .Execution, .Scheduling, .Implementation, .Licensing): the service that keeps the jobs' journal,
// the schedules (policies) and the licences, and commands the rendering agents. It commands other
// machines, so it isn't rebuilt: these are its contracts and data as the REST API calls them.
using System;
using System.Collections.Generic;
using System.Linq;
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

    /// <summary>A question to the journal whose answer is a T.</summary>
    public interface IJournalQuery<T>
    {
        Guid RequestId { get; }
    }

    public abstract class JournalEntryQuery<T> : IJournalQuery<T>
    {
        protected JournalEntryQuery(Guid requestId)
        {
            RequestId = requestId;
        }

        public Guid RequestId { get; }
    }

    public sealed class JournalEntryStatusQuery : JournalEntryQuery<JournalEntryStatus> { public JournalEntryStatusQuery(Guid id) : base(id) { } }
    public sealed class JournalEntryResultQuery : JournalEntryQuery<QuaveRen.Server.Execution.ITaskResult> { public JournalEntryResultQuery(Guid id) : base(id) { } }
    public sealed class JournalEntryTaskFaultQuery : JournalEntryQuery<QuaveRen.Server.Implementation.TaskFault> { public JournalEntryTaskFaultQuery(Guid id) : base(id) { } }
    public sealed class JournalEntryDetailsQuery : JournalEntryQuery<System.ServiceModel.ExceptionDetail> { public JournalEntryDetailsQuery(Guid id) : base(id) { } }
    public sealed class JournalEntryUriQuery : JournalEntryQuery<string> { public JournalEntryUriQuery(Guid id) : base(id) { } }
    public sealed class JournalEntryPreviewPages : JournalEntryQuery<int> { public JournalEntryPreviewPages(Guid id) : base(id) { } }
    public sealed class SingleJournalEntryQuery<T> : JournalEntryQuery<T> where T : IJournalEntry { public SingleJournalEntryQuery(Guid id) : base(id) { } }

    /// <summary>The stored job of the entries with an accession code.</summary>
    public sealed class JournalEntryJobQuery : IJournalQuery<QuaveRen.Server.Implementation.Job>
    {
        public JournalEntryJobQuery(string accessionCode)
        {
            AccessionCode = accessionCode;
        }

        public Guid RequestId => Guid.Empty;
        public string AccessionCode { get; }
    }

    /// <summary>The controller's record of the jobs it was asked to run.</summary>
    public interface IJournal
    {
        T Select<T>(IJournalQuery<T> query);
    }

    public class JournalEntryDetails
    {
        public Guid TaskId { get; set; }
        public QuaveRen.Server.Execution.ITaskResult Result { get; set; }
    }

    public interface IJournalEntry
    {
        JournalEntryStatus Status { get; }
        string AccessionCode { get; }
        JournalEntryDetails Details { get; }
    }

    public interface IJournalWatcher
    {
        /// <summary>Calls back on each status change of the entry; null when the journal has no such entry.</summary>
        IDisposable WatchJournalEntryStatus(Guid requestId, Action<JournalEntryStatus> onStatus);
    }

    /// <summary>A job as the journal keeps it before it is handed to the controller.</summary>
    public sealed class JobEntry
    {
        readonly QuaveRen.Server.Implementation.Job _job;

        public JobEntry(string accessionCode, JobEntryPriority priority, QuaveRen.Server.Remoting.Controller.MergePolicy mergePolicy, DateTime scheduledTime, QuaveRen.Server.Implementation.Job job)
        {
            AccessionCode = accessionCode;
            Priority = priority;
            MergePolicy = mergePolicy;
            ScheduledTime = scheduledTime;
            _job = job;
        }

        public string AccessionCode { get; }
        public JobEntryPriority Priority { get; }
        public QuaveRen.Server.Remoting.Controller.MergePolicy MergePolicy { get; }
        public DateTime ScheduledTime { get; }
        public QuaveRen.Server.Implementation.Job GetJob() => _job;
    }

    public static class JournalContractExtensions
    {
        public static QuaveRen.Server.Remoting.Controller.JournalEntryPriority ToDataContract(this JobEntryPriority priority) => (QuaveRen.Server.Remoting.Controller.JournalEntryPriority)(int)priority;

        public static QuaveRen.Server.Remoting.Controller.Job ToDataContract(this QuaveRen.Server.Implementation.Job job) => new QuaveRen.Server.Remoting.Controller.Job
        {
            Tasks = job.Tasks.Select(task => new QuaveRen.Server.Remoting.Controller.Task { Definition = task.GetProperties() }).ToArray()
        };
    }
    /// <summary>Where jobs wait for the controller to hand them to an agent.</summary>
    public interface IJobQueue
    {
        /// <summary>Puts the entry in the journal; returns its request id and gives its accession code.</summary>
        Guid Enqueue(JobEntry entry, out string accessionCode);
    }

    public interface IJournalCleaner
    {
        /// <summary>Removes the journal entries that are past their keeping time.</summary>
        void Clean();
    }
    [DataContract]
    public class JournalEntryHandle
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public string AccessionCode { get; set; }
    }
}

namespace QuaveRen.Server.Execution
{
    /// <summary>A task an agent runs; its properties are what the controller hands on.</summary>
    public interface ITaskDefinition
    {
        ICollection<Guid> AllowedAgents { get; }
        IDictionary<string, string> GetProperties();
    }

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
    public class Job
    {
        public Job(params QuaveRen.Server.Execution.ITaskDefinition[] tasks)
        {
            Tasks = tasks;
        }

        public QuaveRen.Server.Execution.ITaskDefinition[] Tasks { get; }
    }

    public class TaskResult : QuaveRen.Server.Execution.ITaskResult
    {
        public string PrimaryUrl { get; set; }
        public int PreviewPages { get; set; }
    }

    public class ReportTaskResult : TaskResult
    {
        public string SnapshotId { get; set; }
    }

    /// <summary>Where one rendered page (chunk) lies in a cached result.</summary>
    public class ChunkInfo
    {
        public ChunkInfo(int index, long position, long length)
        {
            Index = index;
            Position = position;
            Length = length;
        }

        public int Index { get; }
        public long Position { get; }
        public long Length { get; }
    }

    /// <summary>The messages an agent sends the chunk tracker while it renders.</summary>
    public class ChunkUpdate
    {
        public Guid TaskId { get; set; }
        public string ResourceName { get; set; }
        public ChunkInfo Chunk { get; set; }
    }

    public class ChunkComplete
    {
        public Guid TaskId { get; set; }
        public string ResourceName { get; set; }
    }

    public class StoppedChunk
    {
        public Guid TaskId { get; set; }
        public string ResourceName { get; set; }
    }
}

namespace QuaveRen.Server.Remoting.Controller
{
    [DataContract]
    public class AgentRegistration
    {
        [DataMember] public string Id { get; set; }
    }

    public enum MergePolicy { None, NoMerge, Merge, MergeWithPending, RunAlways }
    public enum JournalEntryPriority { BelowNormal, Normal, High, Immediate, UserPriority, Interactive, Low }

    [DataContract]
    public class Task
    {
        [DataMember] public IDictionary<string, string> Definition { get; set; }
    }

    [DataContract]
    public class Job
    {
        [DataMember] public Task[] Tasks { get; set; }
    }

    [DataContract]
    public class JournalEntry
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public string AccessionCode { get; set; }
        [DataMember] public JournalEntryPriority Priority { get; set; }
        [DataMember] public MergePolicy MergePolicy { get; set; }
        [DataMember] public DateTime ScheduledTime { get; set; }
        [DataMember] public Job Job { get; set; }
    }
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
