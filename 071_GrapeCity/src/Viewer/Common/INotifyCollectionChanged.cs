/*
 * A local collection-change contract: the action kinds, the handler delegate, and an interface
 * that exposes the CollectionChanged event.
 */
namespace GrapeCity.Viewer.Common
{
	public enum NotifyCollectionChangedAction
	{
		Add, Remove, Replace, Reset
	}

	public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);

	public interface INotifyCollectionChanged
	{
		event NotifyCollectionChangedEventHandler CollectionChanged;
	}
}
