using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using GrapeCity.QuaveRen.Data.CSV;
using System.Xml;

namespace GrapeCity.QuaveRen.Data
{
	/// <summary>
	/// Provider CSV files data.
	/// </summary>
	[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CsvDataSourceTypeConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
	public class CsvDataSource : IARDataSource, IQueryParams, IXmlSerializable, IDataProvider, IDisposable
	{
		#region IARDataSource
		CsvDataReaderAdapter _reader;

		internal CsvDataReaderAdapter Reader
		{
			get { return _reader; }
		}

		/// <summary>
		/// Provides a new instance CsvDataSource.
		/// </summary>
		public CsvDataSource()
		{
		}

		/// <summary>
		/// Loads data from a file.
		/// </summary>
		/// <exception cref="ReportDataException">
		/// Invalid filename - invalid file url.
		/// The file doesn't exist - file doesn't exist.
		/// </exception>
		public void Load(Func<string, Stream> getStream = null)
		{
			// Each load creates a new reader; the previous reader is replaced without being
			// disposed here.
			_reader = new CsvDataReaderAdapter(this, getStream);
			_eof = false;
		}

		internal string FilePath
		{
			get
			{
				if (Reader != null)
				{
					return Reader.FilePath;
				}
				return string.Empty;
			}
		}


		private bool _eof;

		/// <summary>
		/// Indicates that it is not correct position row.
		/// </summary>
		[Browsable(false)]
		public bool EOF
		{
			get
			{
				return _eof;
			}
		}

		/// <summary>
		/// Move a row to the first position.
		/// </summary>
		/// <remarks><see cref="Load"/></remarks>
		public void MoveFirst(ResourceLocator reportResourceLocator = null)
		{
			// Reopens the file on every call, so moving to the first row starts a new read; paths
			// resolve through the report's resource locator only when it has a base URI.
			this.Load(reportResourceLocator?.BaseUri != null ? new Func<string, Stream>((path) => {
				return reportResourceLocator.GetResource(new ResourceInfo(path, ResourceType.Csv)).Value;
			}) : null);
			//Move a first row!!!
			_eof = !_reader.Read();
		}

		/// <summary>
		/// Move the next row.
		/// </summary>
		public void MoveNext()
		{
			// EOF becomes true when the reader has no further row.
			_eof = !Reader.Read();
		}

		/// <summary>
		/// Gets the value of a field.
		/// </summary>
		/// <param name="name">column name.</param>
		/// <returns>value of column.</returns>
		public object Field(string name)
		{
			// A column name not found returns null rather than throwing.
			int columnIndex = _reader.FindIndexColumn(name);
			if (columnIndex != -1)
			{
				return this._reader.GetValue(columnIndex);
			}
			return null;
		}

		/// <summary>
		/// Gets the columns name of a file CSV.
		/// </summary>
		/// <returns>Columns name of a file CSV.</returns>
		public List<string> GetColumns()
		{
			List<string> names = new List<string>();
			for (int i = 0; i < _reader.FieldCount; i++)
			{
				names.Add(_reader.GetName(i));
			}
			return names;
		}
		#endregion

		#region IQueryParams

		string IQueryParams.ParamQuery
		{
			get { return string.Empty; }
		}

		#endregion

		#region IXmlSerializable
		void IXmlSerializable.XmlWrite(XmlDocument layoutDoc, XmlElement node)
		{
			XmlElement elem = layoutDoc.CreateElement("CsvDataSource");
			node.AppendChild(elem);

			XmlAttribute attr = layoutDoc.CreateAttribute("ConnectionString");
			// The connection string is the only setting persisted; command text and timeout are
			// not.
			attr.Value = ConnectionString;
			elem.Attributes.Append(attr);
		}

		void IXmlSerializable.XmlRead(XmlNode node)
		{
			XmlAttribute attr = node.Attributes["ConnectionString"];
			if (attr != null)
			{
				this.ConnectionString = attr.Value;
			}
		}

		#endregion

		#region IDataProvider
		IDbConnection IDataProvider.CreateConnection()
		{
			return new CsvConnection(this);
		}

		string IDataProvider.SetCredentials(string connectionString, string userName, string password)
		{
			throw new NotSupportedException();
		}

		public string ConnectionString { get; set; }

		string IDataProvider.CommandText { get; set; }

		int IDataProvider.CommandTimeout { get; set; }

		#endregion

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_reader != null)
				{
					_reader.Dispose();
				}
			}
		}
	}
}
