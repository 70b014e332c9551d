/*
 * Yields one value on demand through a parameterless GetValue.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface IValueProvider
    {
        object GetValue();
    };
}
