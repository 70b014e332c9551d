/*
 * A cell value that writes its content into a caller's IPrimitiveValue instead of returning it.
 */
using System.ComponentModel;

namespace GrapeCity.CalcEngine
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IIndirectCellValue
    {
        void GetValue(IPrimitiveValue target);
    }
}
