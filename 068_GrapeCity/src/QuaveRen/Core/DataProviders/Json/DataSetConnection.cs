/*
 * Holds a DataSet or DataView for DataSetCommand, loading the data set from an XML file named by
 * the connection string when neither is set. The ownsDataSet flag marks a data set loaded here.
 * Assigning one from outside clears that flag, and Close disposes only in the owning case.
 * Commands copy the sources when created, so sources must be assigned before CreateDbCommand.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.Common;

namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
	internal sealed class DataSetConnection : TextDbConnection
	{
		public DataSetConnection()
		{
		}

		public DataSet SourceDataSet
		{
			get
			{
				return this.dataSet;
			}
			set
			{
				this.dataSet = value;
				// Assigning null keeps the previous ownership flag.
				if (this.dataSet != null)
				{
					this.ownsDataSet = false;
				}
			}
		}

		public DataView SourceDataView
		{
			get
			{
				return this.dataView;
			}
			set
			{
				this.dataView = value;
			}
		}

		private void LoadXml(string a)
		{
			// A missing path raises FileNotFoundException before any DataSet is created, so a
			// failed load leaves dataSet unset.
			bool flag = File.Exists(a);
			if (!flag)
			{
				throw new FileNotFoundException(ResourceStrings.rid(38018), a);
			}
			this.dataSet = new DataSet();
			// The invariant culture keeps string comparisons in later sorting and filtering
			// independent of the machine culture.
			this.dataSet.Locale = CultureInfo.InvariantCulture;
			this.dataSet.ReadXml(a);
			this.ownsDataSet = true;
		}

		public override void Open()
		{
			DataSet dataSet = this.dataSet;
			// Opening does nothing once a data set exists or when the connection string is empty.
			if (!string.IsNullOrEmpty(this.ConnectionString) && dataSet == null)
			{
				this.LoadXml(this.ConnectionString);
			}
		}

		public override void Close()
		{
			if (this.ownsDataSet)
			{
				base.Dispose();
			}
		}

		protected override DbCommand CreateDbCommand()
		{
			DataSet dataSet = this.SourceDataSet;
			if (dataSet == null && this.SourceDataView == null)
			{
				this.Open();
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
			if (disposing)
			{
				DataSet dataSet = this.dataSet;
				if (dataSet != null)
				{
					dataSet.Dispose();
				}
				this.dataSet = null;
				if (this.dataView != null)
				{
					this.dataView.Dispose();
					this.dataView = null;
				}
				GC.SuppressFinalize(this);
			}
		}

		private DataSet dataSet;

		private DataView dataView;

		private bool ownsDataSet;
	}
}
