/*
 * Supplies a DataSet or DataView to DataSetCommand. Either is assigned directly, or Open loads a
 * DataSet from the XML file named by the connection string. Close disposes the data only when it
 * was loaded from the file, so externally assigned objects are left alone.
 */
using System;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Xml;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
	internal sealed class DataSetConnection : TextDbConnection
	{
		private DataSet m_dataSet;
		private DataView _dataView;
		/// <summary>
		/// True only after OpenXmlConnection succeeds; this decides whether Close disposes.
		/// </summary>
		bool _isOpenedFromConnectionString;

		public DataSetConnection()
		{
		}

		/// <summary>Gets or sets the specified DataSet.</summary>
		/// <returns>The specified DataSet.</returns>
		public DataSet DataSet
		{
			get
			{
				return m_dataSet;
			}
			// Assigning a non-null DataSet clears the flag, so Close will not dispose the caller's
			// object.
			set
			{
				m_dataSet = value;
				if (m_dataSet != null)
				{
					_isOpenedFromConnectionString = false;
				}
			}
		}

		/// <summary>Gets or sets the specified DataView.</summary>
		/// <returns>The specified DataView.</returns>
		public DataView DataView
		{
			get
			{
				return _dataView;
			}
			set
			{
				_dataView = value;
			}
		}

		/// <summary>
		/// DTDs are parsed, but with a null XmlResolver external resources are not fetched. Entity
		/// expansion is capped at ten million characters.
		/// </summary>
		private void OpenXmlConnection(string filePath)
		{
			if (!File.Exists(filePath))
			{
				throw new FileNotFoundException(ResourceStrings.GetString(16508), filePath);
			}
			m_dataSet = new DataSet();
			m_dataSet.Locale = CultureInfo.InvariantCulture;
			XmlReaderSettings settings = new XmlReaderSettings
			{
				DtdProcessing = DtdProcessing.Parse,
				XmlResolver = null,
				MaxCharactersFromEntities = 10000000
			};
			using (FileStream stream = File.OpenRead(filePath))
			using (XmlReader reader = XmlReader.Create(stream, settings))
			{
				m_dataSet.ReadXml(reader);
			}
			_isOpenedFromConnectionString = true;
		}

		/// <summary>Opens the connection.</summary>
		public override void Open()
		{
			// A DataSet that is already present is never replaced. Because Close clears m_dataSet
			// through Dispose, the next Open reloads the file.
			if (DataSet == null && !string.IsNullOrEmpty(ConnectionString))
			{
				OpenXmlConnection(ConnectionString);
			}
		}

		/// <summary>Closes the connection.</summary>
		public override void Close()
		{
			if (_isOpenedFromConnectionString)
			{
				Dispose();
			}
		}

		protected override DbCommand CreateDbCommand()
		{
			// With neither source assigned, the command is created after Open, so it captures
			// whatever Open loaded.
			if (DataSet == null && DataView == null)
			{
				Open();
			}
			DataSetCommand dataSetCommand = new DataSetCommand(this);
			return dataSetCommand;
		}

		/// <summary>If the connection times out, the Command throws an exception.</summary>
		public override int ConnectionTimeout => 0;

		/// <summary>
		/// Disposes both the DataSet and the DataView and sets the fields to null.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_dataSet != null)
				{
					m_dataSet.Dispose();
					m_dataSet = null;
				}
				if (_dataView != null)
				{
					_dataView.Dispose();
					_dataView = null;
				}
				GC.SuppressFinalize(this);
			}
		}
	}
}
