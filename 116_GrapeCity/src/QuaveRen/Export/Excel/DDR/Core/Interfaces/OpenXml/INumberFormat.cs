/*
 * Exposes a number format's format string together with its integer index.
 */
using System;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml
{
    public interface INumberFormat
    {
        string Format { get; }
        int Index { get; }
    }
}
