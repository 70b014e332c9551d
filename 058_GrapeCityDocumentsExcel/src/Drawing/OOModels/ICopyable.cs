/*
 * Copy returns ICopyable, so callers cast the result back to the concrete type.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal interface ICopyable
    {
        ICopyable Copy();
    }
}
