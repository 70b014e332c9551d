/*
 * Generic contract that creates a T from a WorkbookContext3, with the flag defaulting to true, or
 * applies a T back.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal interface IConverter<T>
    {
        void Apply(T a, WorkbookContext3 b);

        T Create(WorkbookContext3 a, bool b = true);
    }
}
