/*
 * A document that exports itself to a stream using export options.
 */
using System.IO;

namespace GrapeCity.Viewer.Common.Model
{
    public interface IExportableDocument
    {
        bool Export(ExportOptions options, Stream stream);
    }

}
