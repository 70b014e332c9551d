/*
 * Two index-based lookups: one returns a raw object value and the other a LookupItem.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal interface IValueProvider
    {
        object GetValue(int index);
    }

    internal interface IItemLookup
    {
        LookupItem GetItem(int index);
    }
}
