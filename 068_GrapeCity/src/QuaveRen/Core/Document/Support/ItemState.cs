/*
 * Item lifecycle states, numbered from 0 (Unset, the default) to 10 (Completed).
 */
namespace GrapeCity.QuaveRen.Core.Document.Support {
    internal enum ItemState {
        Unset,
        Pending,
        Queued,
        Running,
        Paused,
        Resumed,
        Stopped,
        Failed,
        Succeeded,
        Cancelled,
        Completed
    }
}
