// Stand-in for the report server's actor facility (QuaveRen.Server.Implementation): the Akka actor
// system of SelsaLor (170, 171) that the server starts, and where its actors are found.
using System;
using Akka.Actor;

namespace QuaveRen.Server.Implementation
{
    public interface ISelsaLorFacility
    {
        ActorSystem ActorSystem { get; }
        void CancelRender(Guid requestId);
    }
}

namespace QuaveRen.Server.Implementation
{
    /// <summary>The error of a failed job, as an agent reports it.</summary>
    [System.Runtime.Serialization.DataContract]
    public class TaskFault : QuaveRen.Server.Execution.ITaskResult
    {
        [System.Runtime.Serialization.DataMember] public System.ServiceModel.ExceptionDetail Details { get; set; }
        [System.Runtime.Serialization.DataMember] public string ErrorCode { get; set; }
        [System.Runtime.Serialization.DataMember] public string Message { get; set; }
        [System.Runtime.Serialization.DataMember] public string[] ErrorData { get; set; }
        [System.Runtime.Serialization.DataMember] public string Type { get; set; }
        [System.Runtime.Serialization.DataMember] public string StackTrace { get; set; }
    }
}

namespace QuaveRen.Server.Implementation
{
    /// <summary>Where the server's actors are found in its actor system.</summary>
    public static class ArsActors
    {
        /// <summary>The name under /user of the actor that knows the agents' workers (SelsaLor's Master).</summary>
        public const string AgentWatcherName = "agentWatcher";

        public static ActorSelection SelectAgentWatcher(this ActorSystem system) => system.ActorSelection("/user/" + AgentWatcherName);

        /// <summary>The name under /user of 001's ChunkTracker actor, which the server starts.</summary>
        public const string ChunkTrackerName = "chunkTracker";

        /// <summary>The chunk tracker of the node (this one when null).</summary>
        public static ActorSelection SelectChunkTracker(ActorSystem system, Address node) =>
            system.ActorSelection((node == null ? "" : node.ToString()) + "/user/" + ChunkTrackerName);
    }
}
