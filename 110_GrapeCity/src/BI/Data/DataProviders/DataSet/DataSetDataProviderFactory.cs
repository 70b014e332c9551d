using GrapeCity.QuaveRen.Core.DataProviders.Compression;
using System.Data.Common;

namespace GrapeCity.BI.Data.DataProviders.DataSet
{
	/// <summary> Represents the class that is a set of static methods used to create an instance of the DataSetDataProvider class. </summary>
	public sealed class DataSetDataProviderFactory : DbProviderFactory
	{
		/// <summary>
		/// Private so that callers go through the shared Instance rather than creating their own
		/// factories.
		/// </summary>
		private DataSetDataProviderFactory()
		{
		}

		/// <summary>Returns new instance of the System.Data.Common.DbConnection class.</summary>
		/// <returns>New System.Data.Common.DbConnection class instance of the data provider's type.</returns>
		public override DbConnection CreateConnection()
		{
			// Each call returns a new, unconfigured connection; the data set, view or connection
			// string must be set on it before use.
			return new DataSetConnection();
		}

		/// <summary> Gets the default singleton instance of the DataSetDataProviderFactory. </summary>
		public static DataSetDataProviderFactory Instance { get; } = new DataSetDataProviderFactory();
	}
}
