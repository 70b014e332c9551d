/*
 * Groups a text with its segment list and its settings object.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    class PhoneticEntry
    {
        public string Text;
        public List<PhoneticSegment> Segments;
        public PhoneticSettings Settings;
    }
}
