/*
 * List change kinds, with Reset as the default zero value.
 */
namespace GrapeCity.Win.Views
{
    internal enum ListCollectionChangeAction
    {
        Reset,
        Set,
        Insert,
        Clear,
        Remove,
    }
}
