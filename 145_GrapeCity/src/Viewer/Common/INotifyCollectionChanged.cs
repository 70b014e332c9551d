namespace GrapeCity.Viewer.Common
{
    /// <summary>
    /// Notifies listeners of changes in a collection.
    /// </summary>
    public interface INotifyCollectionChanged
    {
        /// <summary>
        /// Occurs when the collection changes.
        /// </summary>
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
