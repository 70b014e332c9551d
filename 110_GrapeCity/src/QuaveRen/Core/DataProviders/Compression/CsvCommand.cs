using System;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Text;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Csv;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
	internal sealed class CsvCommand : TextDbCommand, IExDbCommand
	{
		private const string DatareaderAlreadyOpenErrorMessage = "There is already an open DataReader associated with this Command which must be closed first";
		private int m_commandTimeout;
		private CsvDataReader m_reader;
		private object currentDataSource;
		private Func<object> m_locateDataSource;

		public override int CommandTimeout
		{
			get
			{
				return m_commandTimeout;
			}
			set
			{
				m_commandTimeout = value;
			}
		}

		public CsvCommand()
			: this(string.Empty)
		{
		}

		public CsvCommand(string locator)
			: this(locator, null)
		{
		}

		/// <summary>
		/// Construct instance of IDbCommand.
		/// </summary>
		/// <param name="locator">Specify information about the location of the CSV data(path) to use by the CsvCommand.</param>
		public CsvCommand(string locator, CsvConnection connection)
		{
			CommandText = locator;
			Connection = connection;
		}

		/// <summary>Constructs a data reader for this command.</summary>
		/// <returns>A data reader object.</returns>
		/// <param name="behavior">Determines to close the associated Connection object when the reader is closed. Set to CloseConnection. </param>
		/// <seealso cref="P:System.Data.CommandBehavior.CloseConnection" />
		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			if (m_reader != null && !m_reader.IsClosed)
			{
				throw new InvalidOperationException(DatareaderAlreadyOpenErrorMessage);
			}
			// Only one open reader is allowed per command; once the previous reader is closed,
			// a new one may be created.
			m_reader = new CsvDataReader(Connection.ConnectionString, OpenStream);
			return m_reader;
		}

		private Stream OpenStream(string locator)
		{
			Func<object> locateDataSource = LocateDataSource ?? nullData;
			Func<string, Stream> resourceLocator;
			// A value from LocateDataSource is cached and takes priority over the locator; it must
			// be a non-empty string holding the CSV text itself.
			if (currentDataSource != null || (currentDataSource = locateDataSource()) != null)
			{
				string text = currentDataSource as string;
				if (!string.IsNullOrEmpty(text))
				{
					// The text is encoded as UTF-8 so that the reader gets a byte stream.
					return new MemoryStream(Encoding.UTF8.GetBytes(text));
				}
				throw new NotSupportedException(string.Format("Specified data source is not supported, {0}", currentDataSource.GetType().Name));
			}
			if (string.IsNullOrEmpty(locator))
			{
				throw new InvalidOperationException("A commandText, or a stream resource locator parameter must be specified");
			}
			resourceLocator = (Connection as IResourceLocatorEnabled)?.ResourceLocator;
			RemoteSource source = new RemoteSource(locator);
			Stream stream = null;
			// HTTP and HTTPS are checked by a case-sensitive prefix on the original text; any
			// other locator needs a ResourceLocator.
			if (IsHttpUri(source.Uri))
			{
				stream = HttpFetcher.FetchStream(source, CommandTimeout);
			}
			else if (resourceLocator != null)
			{
				stream = resourceLocator(locator);
			}
			if (stream == null)
			{
				throw new InvalidOperationException("The stream resource coudn't be obtained");
			}
			return stream;
		}

		private bool IsHttpUri(Uri uri)
		{
			return uri.OriginalString.StartsWith(Uri.UriSchemeHttp) || uri.OriginalString.StartsWith(Uri.UriSchemeHttps);
		}

		public Func<object> LocateDataSource
		{
			get
			{
				return m_locateDataSource;
			}
			set
			{
				m_locateDataSource = value;
			}
		}

		/// <summary>
		/// Reading this property calls LocateDataSource and stores its result, which the next
		/// OpenStream reuses.
		/// </summary>
		public bool CanBeCached
		{
			get
			{
				if (LocateDataSource != null)
				{
					currentDataSource = LocateDataSource();
				}
				return currentDataSource == null;
			}
		}
	}
}
