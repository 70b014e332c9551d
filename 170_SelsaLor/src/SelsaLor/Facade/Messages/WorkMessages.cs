using System;
using System.Collections.Generic;
using SelsaLor.Facade.State;

namespace SelsaLor.Facade.Messages
{
    /// <summary>
    /// A job for the Master to queue by Priority and for a Worker's executor to run.
    /// </summary>
    public sealed class Work
    {
        public Work(ObjectId workId, object job, WorkPriority priority)
        {
            WorkId = workId;
            Job = job;
            Priority = priority;
        }

        public ObjectId WorkId { get; private set; }
        public object Job { get; private set; }
        public WorkPriority Priority { get; private set; }
    }

    /// <summary>
    /// Sent by a work executor to its Worker when the job has finished.
    /// </summary>
    public sealed class WorkComplete
    {
        public WorkComplete(object result)
        {
            Result = result;
        }

        public object Result { get; private set; }
    }

    /// <summary>
    /// Asks the Master to cancel queued or running work; the Worker hands it on to its executor.
    /// </summary>
    public sealed class CancelWork
    {
        public CancelWork(ObjectId workId)
        {
            WorkId = workId;
        }

        public ObjectId WorkId { get; private set; }
    }

    /// <summary>
    /// Asks the Master to stop the rendering of running work; the Worker hands it on to its
    /// executor.
    /// </summary>
    public sealed class CancelRender
    {
        public CancelRender(ObjectId workId)
        {
            WorkId = workId;
        }

        public ObjectId WorkId { get; private set; }
    }

    /// <summary>
    /// Confirms a registration, a work item or a result, naming the worker or the work.
    /// </summary>
    public sealed class Ack
    {
        public Ack(ObjectId id)
        {
            Id = id;
        }

        public ObjectId Id { get; private set; }
    }

    /// <summary>
    /// Asks the Master for the list of its workers.
    /// </summary>
    public sealed class WorkersInfoRequest
    {
    }

    /// <summary>
    /// Tells the Master that an agent shuts down, so its workers (MetaDataKeys.AgentId) go.
    /// </summary>
    public sealed class TerminateAgentWorkers
    {
        public TerminateAgentWorkers(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; private set; }
    }

    /// <summary>
    /// Published on the event stream when a worker becomes busy or idle.
    /// </summary>
    public sealed class WorkerStateEvent
    {
        public WorkerStateEvent(ObjectId workerId, WorkerStatus status, WorkPriority priority, IDictionary<string, string> metaData, object job)
        {
            WorkerId = workerId;
            Status = status;
            Priority = priority;
            MetaData = metaData;
            Job = job;
        }

        public ObjectId WorkerId { get; private set; }
        public WorkerStatus Status { get; private set; }
        public WorkPriority Priority { get; private set; }
        public IDictionary<string, string> MetaData { get; private set; }
        public object Job { get; private set; }
    }

    /// <summary>
    /// The Master's record of whether a worker is idle or busy.
    /// </summary>
    public interface IWorkerStatus
    {
    }
}
