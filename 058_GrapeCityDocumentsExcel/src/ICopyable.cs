/*
 * Clone contract; the out on T lets an ICopyable of a derived type pass as one of its base type.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface ICopyable<out T>
    {
        T Clone();
    }
}
