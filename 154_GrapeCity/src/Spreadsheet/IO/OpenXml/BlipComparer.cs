using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// Keys with a font name match case-insensitively by name alone. Keys without one match only on
    /// the same content type and the same picture stream. A named key never equals an unnamed
    /// one.
    /// </summary>
    internal class BlipComparer : IEqualityComparer<ChartTextStyle>
    {
        public bool Equals(ChartTextStyle x, ChartTextStyle y)
        {
            if (string.IsNullOrEmpty(x.fontName))
            {
                if (string.IsNullOrEmpty(y.fontName))
                {
                    return x.hyperlink.ContentType == y.hyperlink.ContentType && ReferenceEquals(x.hyperlink.Data, y.hyperlink.Data);
                }
            }
            else
            {
                return string.Equals(x.fontName, y.fontName, StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }

        public int GetHashCode(ChartTextStyle x)
        {
            return !string.IsNullOrEmpty(x.fontName) ? StringComparer.OrdinalIgnoreCase.GetHashCode(x.fontName) : 0;
        }
    }
}
