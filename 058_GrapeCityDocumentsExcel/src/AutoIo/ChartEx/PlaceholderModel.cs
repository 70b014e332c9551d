/*
 * Declares an empty class with no fields, properties or behavior.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class PlaceholderModel
    {
    }
}
