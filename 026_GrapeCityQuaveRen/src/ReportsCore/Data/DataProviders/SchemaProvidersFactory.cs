/*
 * Builds a function that maps a data provider name to a schema reader: it finds the configured
 * provider ignoring case, creates its schema provider type by reflection and returns its GetSchema
 * method, or null when the name is unknown or no schema provider type is set.
 */
using System;
using System.Data.Common;
using System.Linq;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders
{
	public static class SchemaProvidersFactory
	{
		public static Func<string, Func<DbConnection, DataSchema>> CreateSchemaProvidersFactory(
			DataProviderInfoCollection config)
		{
			return dataProviderName =>
			{
				if (string.IsNullOrEmpty(dataProviderName))
				{
					throw new ArgumentOutOfRangeException(nameof(dataProviderName));
				}
				var dataProviderInfo = config.FirstOrDefault(x =>
					string.Equals(x.InvariantName, dataProviderName, StringComparison.InvariantCultureIgnoreCase));
				if (dataProviderInfo.InvariantName == null)
				{
					return null;
				}
				string schemaProviderTypeName = dataProviderInfo.SchemaProviderAssemblyQualifiedName;
				if (string.IsNullOrEmpty(schemaProviderTypeName))
				{
					return null;
				}
				var schemaProviderType = Type.GetType(schemaProviderTypeName);
				if (schemaProviderType == null)
				{
					throw new Exception($"Schema provider type not found: {schemaProviderTypeName}");
				}

				// Each call of the returned function creates a new provider instance.
				var schemaProvider = Activator.CreateInstance(schemaProviderType) as IDbSchemaProvider;
				return schemaProvider.GetSchema;
			};
		}
	}
}
