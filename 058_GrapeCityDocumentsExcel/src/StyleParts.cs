/*
 * Bit flags for style parts; All is 127, the seven bits Font through QuotePrefix.
 */
using System;

namespace GrapeCity.Documents.Excel
{
  [Flags]
  internal enum StyleParts
  {
    None = 0,
    Font = 1,
    Fill = 2,
    Border = 4,
    Alignment = 8,
    Protection = 16, // 0x00000010
    FormatCode = 32, // 0x00000020
    QuotePrefix = 64, // 0x00000040
    All = 127, // 0x0000007F
  }
}
