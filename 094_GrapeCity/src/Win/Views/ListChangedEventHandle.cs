/*
 * Handler signature for list changes, taking a sender and ListCollectionChangeEventArgs.
 */
namespace GrapeCity.Win.Views
{
    internal delegate void ListCollectionChangeEventHandler(object sender, ListCollectionChangeEventArgs e);
}
