using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;

namespace GrapeCity.BI.Data.DataProviders
{
	/// <summary>Gives the provider factory and the adapter for a data provider's name.</summary>
	public interface IDataProvidersFactory
	{
		DbProviderFactory GetFactory(string name);

		IDbConnectionAdapter GetAdapter(string name);
	}

	/// <summary>What a connection of a data provider supports beyond DbConnection: credentials and its connection string.</summary>
	public interface IDbConnectionAdapter
	{
		bool IsCredentialsSupported { get; }

		void SetCredentials(DbConnection connection, string userName, string password);

		bool IsSetConnectionStringSupported { get; }

		void SetConnectionString(DbConnection connection, string connectionString);
	}

	/// <summary>How a data provider takes command parameters, multi-valued ones included.</summary>
	public interface IDbCommandParametersAdapter
	{
		bool IsSetMultiValueParameterSupported { get; }

		void SetMultiValueParameter(DbCommand command, string parameterName, object[] value);

		void SetParameters(IEnumerable<DbCommandParameter> queryParameters, DbCommand command);
	}

	/// <summary>A command whose data can come from the report (LocateDataSource) and whose records may be cached.</summary>
	public interface IExDbCommand
	{
		Func<object> LocateDataSource { get; set; }

		bool CanBeCached { get; }
	}

	/// <summary>A connection that reads files and URLs through the report's resource locator.</summary>
	public interface IResourceLocatorEnabled
	{
		Func<string, Stream> ResourceLocator { get; set; }
	}
}
