/*
 * A cell value with fields read by index or by name: into an IPrimitiveValue, into a CellValue by
 * ref, or out as an object. Each TryGetFieldValue returns a bool. ShowDetailsIcon is nullable, so
 * it can also be left unset.
 */
namespace GrapeCity.CalcEngine
{
    public interface IRichValue : IReadonlyPrimitiveValue, ICellValue
    {
        bool? ShowDetailsIcon { get; set; }

        int FieldCount { get; }
        string GetFieldName(int index);
        bool TryGetFieldValue(int index, IPrimitiveValue result);
        bool TryGetFieldValue(int index, ref CellValue result);
        bool TryGetFieldValue(string name, out object value);
        bool IsSameField(IRichValue value);
    }
}
