using System.Collections.Generic;

namespace GrapeCity.Viewer.Common
{
    /// <summary>
    /// A read-only list of items, read by index, that reports its changes.
    /// </summary>
    public interface INotificationCollection<T> : IEnumerable<T>, INotifyCollectionChanged
    {
        int Count { get; }

        T this[int index] { get; }
    }
}
