/*
 * @default escapes the keyword, so its name reads default; it is value 0, followed by portrait at
 * 1 and landscape at 2.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum PageOrientation2
    {
        @default,
        portrait,
        landscape
    }
}
