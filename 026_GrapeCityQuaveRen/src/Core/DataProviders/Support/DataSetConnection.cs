/*
 * Acts as a connection whose "database" is a DataSet: either one assigned directly, a DataView, or
 * one loaded from an XML file named by the connection string. Commands created from it read the
 * DataSet and DataView at construction, so these must be in place before CreateDbCommand.
 * ownsDataSet records whether the DataSet was loaded from file rather than assigned.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Xml;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	internal sealed class DataSetConnection : TextDbConnection
	{
		private DataSet dataSet;
		private DataView dataView;
		private bool ownsDataSet;
		public DataSet DataSet
		{
			get
			{
				return dataSet;
			}
			set
			{
				// Assigning a non-null DataSet marks it as caller-provided. Assigning null leaves
				// the ownership flag as it was.
				dataSet = value;
				if (dataSet != null)
					ownsDataSet = false;
			}
		}
		public DataView DataView
		{
			get
			{
				return dataView;
			}
			set
			{
				dataView = value;
			}
		}
		private void LoadFromFile(string path)
		{
			if (!File.Exists(path))
				throw new FileNotFoundException((ResourceStrings.GetString(1806)), path);
			dataSet = new DataSet();
			// The XML is read with the invariant locale, and with DTD processing prohibited and no
			// resolver, so external entities and documents are never fetched while loading.
			dataSet.Locale = CultureInfo.InvariantCulture;
			XmlReaderSettings settings = new XmlReaderSettings
			{
				DtdProcessing = DtdProcessing.Prohibit,
				XmlResolver = null
			};
			using (XmlReader reader = XmlReader.Create(path, settings))
			{
				dataSet.ReadXml(reader);
			}
			ownsDataSet = true;
		}
		public override void Open()
		{
			// Open never reloads: a DataSet that is already present is kept, and an empty
			// connection string leaves the DataSet null.
			if (dataSet == null)
			{
				if (!String.IsNullOrEmpty(ConnectionString))
					LoadFromFile(ConnectionString);
			}
		}
		public override void Close()
		{
			if (ownsDataSet)
			{
				base.Dispose();
			}
		}
		protected override DbCommand CreateDbCommand()
		{
			// Lazily loads from the connection string only when neither source was assigned. If
			// the load leaves DataSet null, the command runs in external-source mode.
			if (DataSet == null && DataView == null)
			{
				Open();
			}
			return new DataSetCommand(this);
		}
		public override int ConnectionTimeout
		{
			get
			{
				return 0;
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (!disposing)
				return;
			if (dataSet != null)
			{
				dataSet.Dispose();
				dataSet = null;
			}
			if (dataView != null)
			{
				dataView.Dispose();
				dataView = null;
			}
			GC.SuppressFinalize(this);
		}
	}
}
