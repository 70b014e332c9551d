/*
 * Wraps a JSON data source and a schema source prepared by the connection. Executing it builds a
 * JsonDataReader over both, together with the command text, the resource locator, this command and
 * the requested behavior.
 */
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Json;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;
using System;
using System.Data;
using System.Data.Common;
using System.IO;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	internal sealed class JsonDbCommand : TextDbCommand, IExDbCommand
	{
		private readonly JsonSource dataSource;

		private readonly JsonSource schemaSource;

		private readonly Func<string, Stream> resourceLocator;

		private Func<object> locateDataSource;

		public JsonDbCommand(JsonSource dataSource, JsonSource schemaSource, Func<string, Stream> resourceLocator)
		{
			this.resourceLocator = resourceLocator;
			this.dataSource = dataSource;
			this.schemaSource = schemaSource;
		}

		/// <summary>
		/// An empty command text is rejected before any reader is built.
		/// </summary>
		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			if (CommandText.Length == 0)
			{
				throw JsonDataProviderException.CommandTextEmptyException;
			}
			return new JsonDataReader(schemaSource, dataSource, CommandText, resourceLocator, this, behavior);
		}

		public Func<object> LocateDataSource
		{
			get
			{
				return locateDataSource;
			}
			set
			{
				locateDataSource = value;
			}
		}

		/// <summary>
		/// False when JsonDataReader judges the data source empty, so only a command that has some
		/// data source reports itself cacheable.
		/// </summary>
		public bool CanBeCached
		{
			get
			{
				return !JsonDataReader.IsSourceEmpty(dataSource);
			}
		}
	}
}
