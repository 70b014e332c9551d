/*
 * Applies one filter value, given as text, together with a boolean flag.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface IFilterValueApplier
    {
        void ApplyFilterValue(string value, bool flag);
    }
}
