/*
 * Flags for the sheet parts to refresh: Format is Style|Span (6) and All is Content|Style|Span
 * (7), which leaves out FloatingObjects (8).
 */
using System;

namespace GrapeCity.Documents.Excel
{
    [Flags]
    internal enum WorksheetUpdateParts
    {
        None = 0,
        Content = 0x01,
        Style = 0x02,
        Span = 0x04,
        FloatingObjects = 0x08,
        Format = Style | Span,
        All = Content | Style | Span,
    }
}
