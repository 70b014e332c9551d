/*
 * Assigns ids to custom number format strings, one per distinct string, and enumerates them as
 * freshly built NumberFormat objects.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
    internal class NumberFormatsCollection : IReadOnlyCollection<INumberFormat>
    {
        private readonly Dictionary<string, int> _numberFormats = new Dictionary<string, int>();

        public IEnumerator<INumberFormat> GetEnumerator()
        {
            return _numberFormats.Select(pair => new NumberFormat(pair.Key, pair.Value)).Cast<INumberFormat>()
                .GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int GetOrCreateNumberFormat(string format)
        {
            if (_numberFormats.TryGetValue(format, out var id))
            {
                return id;
            }

            // SpreadsheetML reserves ids below 164 for built-in formats. Ids follow insertion
            // order, so the first format gets 164 and the second 165; a repeated string returns
            // its existing id.
            const int FirstCustomNumFmtId = 164;
            var newId = _numberFormats.Count + FirstCustomNumFmtId;
            _numberFormats.Add(format, newId);
            return newId;
        }

        public int Count => _numberFormats.Count;
    }
}
