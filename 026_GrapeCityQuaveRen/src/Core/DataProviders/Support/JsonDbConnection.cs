/*
 * Turns a JSON connection string into commands. Setting ConnectionString parses it at once, and
 * CreateDbCommand builds a data source from the parsed data, URI, method, headers and body. It
 * then builds a schema source that is either given in the string or inferred from the data. The
 * ResourceLocator is handed to each command and is also used while inferring, so set it before
 * creating commands.
 */
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Json;
using GrapeCity.BI.Data.DataProviders.Json.Schema;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;
using System;
using System.Data.Common;
using System.IO;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	internal sealed class JsonDbConnection : TextDbConnection, IResourceLocatorEnabled
	{
		private Func<string, Stream> resourceLocator;

		private string connectionString = string.Empty;

		private JsonConnectionString parsedConnectionString = new JsonConnectionString();

		public JsonDbConnection()
		{
		}

		public override string ConnectionString
		{
			get
			{
				return connectionString;
			}
			set
			{
				// Null is stored as an empty string, so the getter never returns null and the
				// parser always gets a string.
				connectionString = value ?? string.Empty;
				parsedConnectionString = JsonConnectionString.FromString(connectionString);
			}
		}

		protected override DbCommand CreateDbCommand()
		{
			JsonSource dataSource = new JsonSource(parsedConnectionString.Data, parsedConnectionString.Uri, parsedConnectionString.Method, parsedConnectionString.Headers, parsedConnectionString.Body);
			JsonSource schemaSource;
			// Schema data or a schema URI alone counts as an explicit schema; a schema is inferred
			// only when both are empty.
			if (!string.IsNullOrEmpty(parsedConnectionString.SchemaData) || !string.IsNullOrEmpty(parsedConnectionString.SchemaUri))
			{
				schemaSource = new JsonSource(parsedConnectionString.SchemaData, parsedConnectionString.SchemaUri, parsedConnectionString.SchemaMethod, parsedConnectionString.SchemaHeaders, parsedConnectionString.SchemaBody);
			}
			else
			{
				// Inference reads the data source at command creation and turns it into indented
				// schema text, which becomes the inline data of the schema source; the reader is
				// disposed before the command is built.
				string schema;
				using (var reader = JsonSourceReader.CreateReader(dataSource, ResourceLocator))
					schema = JsonSchemaGenerator.GenerateSchemaFromReader(reader, Formatting.Indented);
				schemaSource = new JsonSource(schema, parsedConnectionString.SchemaUri, parsedConnectionString.SchemaMethod, parsedConnectionString.SchemaHeaders, parsedConnectionString.SchemaBody);
			}
			return new JsonDbCommand(dataSource, schemaSource, ResourceLocator)
			{
				Connection = this
			};
		}

		public Func<string, Stream> ResourceLocator
		{
			get
			{
				return resourceLocator;
			}
			set
			{
				resourceLocator = value;
			}
		}
	}
}
