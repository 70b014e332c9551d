/*
 * Report that lists its export formats and writes one chosen ExportType into a caller-supplied
 * stream.
 */
namespace GrapeCity.Viewer.Common.Model
{
    using System.Collections.Generic;
    using System.IO;

    public interface IExportableReport
    {
        IEnumerable<ExportFormatInfo> ExportFormats { get; }

        void ExportToStream(ExportType type, Stream toStream);
    }
}
