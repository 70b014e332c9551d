using System.ComponentModel;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// This interface is deprecated.
    /// <para>This interface will be scheduled to be removed on a future.</para>
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Always)]
    public interface IFormattedCellValue : IReadonlyPrimitiveValue, ICellValue
    {
        /// <summary>
        /// The unformatted value beneath the format string.
        /// </summary>
        IReadonlyPrimitiveValue BasicValue { get; }
        string Format { get; set; }
    }
}
