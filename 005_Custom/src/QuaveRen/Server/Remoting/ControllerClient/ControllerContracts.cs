namespace QuaveRen.Server.Remoting.ControllerClient
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    // The rest of the controller service's client: the client class and the data contracts that
    // ControllerService names, with the members the installer sets.

    /// <summary>
    /// Client of the controller service; its endpoint is read from the configuration.
    /// </summary>
    internal class ControllerServiceClient : ClientBase<ControllerService>
    {
        public AgentRegistration Register(AgentState agentState)
        {
            return Channel.Register(agentState);
        }

        public void Unregister(AgentRegistration registration, AgentState agentState)
        {
            Channel.Unregister(registration, agentState);
        }
    }

    [DataContract(Name = "AgentStatus", Namespace = "http://www.datadynamics.com/quaveren.server/controller")]
    internal enum AgentStatus
    {
        [EnumMember] Installed,
        [EnumMember] Uninstalled
    }

    [DataContract(Name = "AgentState", Namespace = "http://www.datadynamics.com/quaveren.server/controller")]
    internal class AgentState
    {
        [DataMember] public Guid Id { get; set; }
        [DataMember] public AgentStatus Status { get; set; }
        [DataMember] public Dictionary<string, string> Properties { get; set; }
    }

    [DataContract(Name = "AgentRegistration", Namespace = "http://www.datadynamics.com/quaveren.server/controller")]
    internal class AgentRegistration
    {
        [DataMember] public string Id { get; set; }
    }

    [DataContract(Namespace = "http://www.datadynamics.com/quaveren.server/controller")] internal class AgentCache { }
    [DataContract(Namespace = "http://www.datadynamics.com/quaveren.server/controller")] internal class AgentIsNotRegisteredFault { }
    [DataContract(Namespace = "http://www.datadynamics.com/quaveren.server/controller")] internal class Cache { }
    [DataContract(Namespace = "http://www.datadynamics.com/quaveren.server/controller")] internal class CacheItemPriority { }
    [DataContract(Namespace = "http://www.datadynamics.com/quaveren.server/controller")] internal class ConfigurationSection { }
    [DataContract(Namespace = "http://www.datadynamics.com/quaveren.server/controller")] internal class Expiration { }
    [DataContract(Namespace = "http://www.datadynamics.com/quaveren.server/controller")] internal class JournalEntry { }
    [DataContract(Namespace = "http://www.datadynamics.com/quaveren.server/controller")] internal class JournalEntryHandle { }
    [DataContract(Namespace = "http://www.datadynamics.com/quaveren.server/controller")] internal class JournalEntryQuery { }
    [DataContract(Namespace = "http://www.datadynamics.com/quaveren.server/controller")] internal class JournalEntryQueryResult { }
    [DataContract(Namespace = "http://www.datadynamics.com/quaveren.server/controller")] internal class LicenseInfo { }
    [DataContract(Namespace = "http://www.datadynamics.com/quaveren.server/controller")] internal class Policy { }
    [DataContract(Namespace = "http://www.datadynamics.com/quaveren.server/controller")] internal class PolicyQuery { }
    [DataContract(Namespace = "http://www.datadynamics.com/quaveren.server/controller")] internal class PolicyQueryResult { }
    [DataContract(Namespace = "http://www.datadynamics.com/quaveren.server/controller")] internal class UserDescription { }
    [DataContract(Namespace = "http://www.datadynamics.com/quaveren.server/controller")] internal class DistributionChain : Distribution { }
    [DataContract(Namespace = "http://www.datadynamics.com/quaveren.server/controller")] internal class EMailDistribution : Distribution { }
    [DataContract(Namespace = "http://www.datadynamics.com/quaveren.server/controller")] internal class FileShareDistribution : Distribution { }
}
