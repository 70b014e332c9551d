/*
 * Decides whether an item passes a filter on one field, judged by that field's value;
 * queryInterface always returns null.
 */
namespace GrapeCity.DataVisualization.Chart
{
    class _ItemsQueryFilter : IFilter, IQueryInterface
    {

        public static _ItemsQueryFilter _default = new _ItemsQueryFilter();

        public bool filter(object item, string fieldName)
        {
            var value = _DataItemExtension._dataValue(item, fieldName);
            if (!av.f(value))
            {
                // When av.f is false, the item passes only if av.l gives a negative number.
                return av.l(value) >= 0 ? false : true;
            }
            return true;
        }

        public IQueryInterface queryInterface(string name)
        {
            return null;
        }
    }

}
