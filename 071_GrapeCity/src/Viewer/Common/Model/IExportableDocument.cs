/*
 * Writes an export of the document to a stream and returns a bool result.
 */
using System.IO;

namespace GrapeCity.Viewer.Common.Model
{
	public interface IExportableDocument
	{
		bool Export(ExportOptions options, Stream stream);
	}
}
