// Stand-in for the report server's remoting contracts (QuaveRen.Server.Remoting.*): the WCF
// services of the controller (jobs, caches, policies, licences), which commands the rendering
// agents, and of the agents' runners, which keep the rendered results. Neither is rebuilt here:
// these are the contracts only, as the REST API calls them.
using System;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace QuaveRen.Server.Remoting
{
    public static class BindingExtensions
    {
        /// <summary>Lifts the message and reader quotas of a binding read from service metadata to their maximum.</summary>
        public static void ExtendReadLimits(this Binding binding)
        {
            var basic = binding as BasicHttpBinding;
            if (basic != null)
            {
                basic.MaxReceivedMessageSize = int.MaxValue;
                basic.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
            }
            var net = binding as NetTcpBinding;
            if (net != null)
            {
                net.MaxReceivedMessageSize = int.MaxValue;
                net.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
            }
        }
    }
}

namespace QuaveRen.Server.Remoting.Controller
{
    /// <summary>A cache entry as the controller knows it: where it lies (the runner's metadata).</summary>
    [DataContract]
    public class Cache
    {
        [DataMember] public string Key { get; set; }
        [DataMember] public string MetaData { get; set; }
        /// <summary>Set when no entry has the key asked for.</summary>
        [DataMember] public string NonExistentKey { get; set; }
    }

    [ServiceContract]
    public interface IControllerService
    {
        [OperationContract]
        Cache LookupCache(string key);

        /// <summary>Throws when the server holds no valid licence.</summary>
        [OperationContract]
        void CheckLicense();

        [OperationContract]
        QuaveRen.Server.Journal.JournalEntryHandle InsertJournalEntry(JournalEntry entry);

        [OperationContract]
        void DeleteJournalEntry(QuaveRen.Server.Journal.JournalEntryHandle handle);

        /// <summary>Keeps the policy under a new id, which it returns.</summary>
        [OperationContract]
        Guid InsertPolicy(string token, Policy policy);

        [OperationContract]
        void UpdatePolicy(string token, Policy policy);

        [OperationContract]
        void DeletePolicy(string token, Guid policyId);

        [OperationContract]
        PolicyQueryResult SelectPolicies(string token, PolicyQuery query);

        /// <summary>Gives a new report the server's default cache policy.</summary>
        [OperationContract]
        void CreateCachePolicy(string token, string reportId, string userName);

        [OperationContract]
        void Unregister(AgentRegistration registration, QuaveRen.Server.Execution.AgentState state);
    }

    /// <summary>
    /// Stands in for the controller service, which commands the rendering agents and isn't here:
    /// it holds no licence, so the licence check and every call that would start, schedule or
    /// cache work refuse; no result is cached.
    /// </summary>
    public sealed class UnlicensedController : IControllerService
    {
        public Cache LookupCache(string key) => null;
        public void CheckLicense() => throw Refused();
        public QuaveRen.Server.Journal.JournalEntryHandle InsertJournalEntry(JournalEntry entry) => throw Refused();
        public void DeleteJournalEntry(QuaveRen.Server.Journal.JournalEntryHandle handle) => throw Refused();
        public Guid InsertPolicy(string token, Policy policy) => throw Refused();
        public void UpdatePolicy(string token, Policy policy) => throw Refused();
        public void DeletePolicy(string token, Guid policyId) => throw Refused();
        public PolicyQueryResult SelectPolicies(string token, PolicyQuery query) => throw Refused();
        public void CreateCachePolicy(string token, string reportId, string userName) => throw Refused();
        public void Unregister(AgentRegistration registration, QuaveRen.Server.Execution.AgentState state) => throw Refused();

        static Exception Refused() => QuaveRen.Server.Errors.ArsException.LicenseException("The report server holds no licence.");
    }
}

namespace QuaveRen.Server.Remoting.Runner
{
    [DataContract]
    public class CacheKey
    {
        [DataMember] public string Value { get; set; }
        [DataMember] public long StartPosition { get; set; }
        [DataMember] public int Length { get; set; }
    }

    [MessageContract]
    public class CacheValue
    {
        [MessageHeader] public System.Collections.Generic.Dictionary<string, string> MetaData { get; set; }
        [MessageBodyMember] public Stream Value { get; set; }
    }

    [ServiceContract]
    public interface IRunnerService
    {
        [OperationContract]
        CacheValue Get(CacheKey key);
    }

    public interface IRunnerServiceChannel : IRunnerService, IClientChannel
    {
    }
}
