/*
 * Lists a report's export formats and writes an export of a chosen type to a stream.
 */
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.Viewer.Common.Model
{
    public interface IExportableReport
    {
        IEnumerable<ExportFormatInfo> ExportFormats { get; }
        void ExportToStream(ExportType type, Stream toStream);
    }
}
