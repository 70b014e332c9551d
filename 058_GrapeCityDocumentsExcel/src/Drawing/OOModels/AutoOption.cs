/*
 * Single-member enum, so auto is 0 and is also the default value.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum AutoOption
    {
        auto
    }
}
