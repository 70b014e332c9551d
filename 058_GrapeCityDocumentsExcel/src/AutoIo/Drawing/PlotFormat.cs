/*
 * Has no members, so an instance carries meaning only by being present or null.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class PlotFormat
{
}
