using System;
using System.Collections;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Validation;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

	/// <summary>
	/// Specifies the data source to use when a report is run.
	/// </summary>
	[Serializable]
	public class DataSource : IValidateable
    {
		private bool _transaction;
		private ConnectionProperties _connectionProperties;
		private string _dataSourceReference = "";
		private String _name = "";
		
		/// <summary>
		/// Creates a new instance of the <see cref="DataSource" /> class.
		/// </summary>
		public DataSource()
		{
		}

		/// <summary>
		/// Gets or sets whether queries sent to the data source hosted by this server run in a transaction. 
		/// </summary>
		public bool Transaction
		{
			get
			{
				return _transaction;
			}
			set
			{
				_transaction = value;
			}
		}

		/// <summary>
		/// Gets or sets connection properties on data source.
		/// </summary>
		public ConnectionProperties ConnectionProperties
		{
            // Created on first read, so the getter never returns null. Assigning null only makes
            // the next read create a fresh, empty instance.
            get
		    {
                if (_connectionProperties == null)
		        {
                    _connectionProperties = new ConnectionProperties();
		        }
                return _connectionProperties;
		    }
			set
			{
				_connectionProperties = value;
			}
		}

		/// <summary>
		/// Gets or sets a URL for a data source definition that exists on the report server.
		/// </summary>
		public String DataSourceReference
		{
			get
			{
				return _dataSourceReference;
			}
			set
			{
				if (value == null)
					value = "";

				_dataSourceReference = value;
			}
		}

		/// <summary>
		/// Gets or sets a name for the data source.
		/// </summary>
		public String Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (value == null)
					value = "";

				_name = value;
			}
		}

		/// <summary>
		/// Validates <see cref="DataSource"/>.
		/// </summary>
		/// <param name="context">Validation context.</param>
		/// <returns>Errors for current level found during validation.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			ArrayList ret = new ArrayList();

			if (Name.Length == 0)
			{
				ValidationReportException e = ValidationReportException.MissingRequiredElement("DataSource", "Name");
				ret.Add(new ValidationEntry(Severity.Error, e.Message, e, this));
			}

			// A server reference and a connect string are mutually exclusive. Having both is an
			// error naming this data source.
			if (this.DataSourceReference != null && this.DataSourceReference.Length > 0 && this.ConnectionProperties != null && !this.ConnectionProperties.ConnectString.IsEmptyString)
			{
				string s = string.Format(Resources.DataSource_DataSourceReferenceWithConnectionProperties, Name);
				ret.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
			}

			// The context holds this source's Name only while its connection properties are
			// checked, and the key is removed afterwards.
			context.ContextualInformation.Add("DataSource", this.Name);
			ret.AddRange(this.ConnectionProperties.Validate(context));
			context.ContextualInformation.Remove("DataSource");

			return (ValidationEntry[]) ret.ToArray(typeof (ValidationEntry));
		}
	}
}
