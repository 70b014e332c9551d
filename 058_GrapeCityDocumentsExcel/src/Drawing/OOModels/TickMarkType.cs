/*
 * @in and @out escape keywords, so ToString gives in and out; their values are 1 and 3, with cross
 * at 0.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum TickMarkType
    {
        cross,
        @in,
        none,
        @out
    }
}
