/*
 * Exposes the CSV provider through ADO.NET's DbProviderFactory as one shared instance whose only
 * overridden factory method creates a CsvDbConnection.
 */
using System.Data.Common;
using GrapeCity.QuaveRen.Core.DataProviders.Support;

namespace GrapeCity.BI.Data.DataProviders.Csv
{
	public sealed class CsvDataProviderFactory : DbProviderFactory
	{
		public static CsvDataProviderFactory Instance { get { return _instance; } }
		private static readonly CsvDataProviderFactory _instance =	new CsvDataProviderFactory();
		private CsvDataProviderFactory() { }
		public override DbConnection CreateConnection()
		{
			return new CsvDbConnection();
		}
	}
}
