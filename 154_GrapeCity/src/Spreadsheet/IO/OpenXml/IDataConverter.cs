/*
 * Converter in two steps: CanConvert tests a value and Convert returns the converted value. Both
 * take the value by reference, so an implementation may change the argument in place.
 */
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IDataConverter<T>
    {
        bool CanConvert(ref T data);

        T Convert(ref T data);
    }
}
