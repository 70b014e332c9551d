/*
 * Eleven modes numbered 0 to 10; clr is 0 and the default, and hidden is 10.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum ColorMode
    {
        clr,
        auto,
        gray,
        ltGray,
        invGray,
        grayWhite,
        blackGray,
        blackWhite,
        black,
        white,
        hidden
    }
}
