namespace SelsaLor.Facade.State
{
    /// <summary>
    /// What the Master tells its status watcher about each work item.
    /// </summary>
    public sealed class WorkInProgress
    {
        public WorkInProgress(ObjectId workerId, ObjectId workId)
        {
            WorkerId = workerId;
            WorkId = workId;
        }

        public ObjectId WorkerId { get; private set; }
        public ObjectId WorkId { get; private set; }
    }

    public sealed class WorkResult
    {
        public WorkResult(ObjectId workId, object result)
        {
            WorkId = workId;
            Result = result;
        }

        public ObjectId WorkId { get; private set; }
        public object Result { get; private set; }
    }

    public sealed class WorkFault
    {
        public WorkFault(ObjectId workId, object reason)
        {
            WorkId = workId;
            Reason = reason;
        }

        public ObjectId WorkId { get; private set; }
        public object Reason { get; private set; }
    }

    public sealed class WorkCancel
    {
        public WorkCancel(ObjectId workId)
        {
            WorkId = workId;
        }

        public ObjectId WorkId { get; private set; }
    }
}
