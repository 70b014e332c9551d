/*
 * Exports a Workbook either to a file path or to a caller-supplied stream.
 */
using System.IO;

namespace GrapeCity.SpreadBuilder
{
	internal interface IExport
	{
		void Export( Workbook workbook, string path );
		void Export( Workbook workbook, Stream outputStream );
	}
}
