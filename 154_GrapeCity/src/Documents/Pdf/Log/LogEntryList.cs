/*
 * List of log entries, created with zero initial capacity.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Log
{
    public class LogEntryList : List<LogEntryBase>
    {
        public LogEntryList() : base(0)
        {
        }
    }
}
