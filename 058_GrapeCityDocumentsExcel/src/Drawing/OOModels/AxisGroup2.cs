/*
 * Primary is 0 and the default; Secondary is 1.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum AxisGroup2
    {
        Primary,
        Secondary
    }
}
