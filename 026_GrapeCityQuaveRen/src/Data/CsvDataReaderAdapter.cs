using System;
using System.IO;

namespace GrapeCity.QuaveRen.Data
{
	/// <summary>
	/// Reads a <see cref="CsvDataSource"/>'s file through the CSV provider's reader, with the data
	/// source's connection string (file path, separators, headers, columns).
	/// </summary>
	internal sealed class CsvDataReaderAdapter : GrapeCity.BI.Data.DataProviders.Csv.CsvDataReader
	{
		public CsvDataReaderAdapter(CsvDataSource source, Func<string, Stream> getStream)
			: base(source.ConnectionString, getStream)
		{
		}
	}
}
