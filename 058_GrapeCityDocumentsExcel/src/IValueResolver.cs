/*
 * Resolve turns a Worksheet3 into a value of type object.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface IValueResolver
    {
        object Resolve(GrapeCity.Documents.Excel.Worksheet3 sheet);
    }
}
