/*
 * Declares an empty type with no fields, properties or behavior.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class AxisData
{
}
