/*
 * Handler signature for collection changes, using this namespace's event args type.
 */
namespace GrapeCity.Viewer.Common
{
    public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);
}
