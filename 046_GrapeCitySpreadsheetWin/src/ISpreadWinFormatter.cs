using System;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// A grid formatter held by a number format's grid data (ISpreadWinNumberFormatExtendData.GetFormatter):
    /// the format it parses text with, and whether that is a date format.
    /// </summary>
    internal interface ISpreadWinFormatter
    {
        void GetParseFormat(out IFormatProvider formatInfo, out string parseFormat);

        bool IsDateFormat { get; }
    }
}
