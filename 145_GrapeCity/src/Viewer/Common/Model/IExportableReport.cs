/*
 * A report that lists its supported export formats and exports a chosen type into a stream.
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
