/*
 * Printing option flags combined bitwise; for example ShowPrintDialog | UsePrintingThread is 0x5.
 */
namespace GrapeCity.Viewer.Common
{
    using System;

    [Flags]
    public enum PrintingSettings
    {
        None = 0x0,
        ShowPrintDialog = 0x1,
        ShowPrintProgressDialog = 0x2,
        UsePrintingThread = 0x4,
        UseStandardDialog = 0x8,
        UseXpStyleDialog = 0x10
    }
}
