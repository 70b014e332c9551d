using System;
using System.Collections;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using System.Xml.Schema;
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// The ConnectionProperties type defines the shared source data source properties for a report.
	/// </summary>
	[Serializable]
	public class ConnectionProperties : IValidateable
	{
		/// <summary>
		/// Every string and expression field starts empty rather than null, and the setters turn
		/// null back into empty, so Validate can read Length and IsEmptyString without null checks.
		/// </summary>
		bool _integratedSecurity;
		string _dataProvider = "";
		ExpressionInfo _connectString = ExpressionInfo.EmptyString;
		string _prompt = "";
		public ConnectionProperties()
		{
		}

		/// <summary>
		/// Provider defines the data provider name used for retrieving data from the data source.
		/// </summary>		
		public string DataProvider
		{
			get
			{
				return _dataProvider;
			}
			set
			{
				// Null is stored as empty so that "no provider" is always Length 0, which Validate
				// relies on.
				if (value == null)
				{
					value = "";
				}

				_dataProvider = value;
			}
		}

		/// <summary>
		/// This user-specified data source connection string.
		/// </summary>		
		public ExpressionInfo ConnectString
		{
			get
			{
				return _connectString;
			}
			set
			{
				// Null becomes ExpressionInfo.EmptyString, so IsEmptyString is the single test for
				// a missing connect string.
				if (value == null)
				{
					value = ExpressionInfo.EmptyString;
				}

				_connectString = value;
			}
		}

		/// <summary>
		/// How the ConnectString is represented
		/// </summary>		
		public ConnectStringType ConnectStringType { get; set; }

		/// <summary>
		/// Indicates whether the credentials of the processing account should be used to authenticate with the data source.
		/// </summary>		
		public bool IntegratedSecurity
		{
			get
			{
				return _integratedSecurity;
			}
			set
			{
				_integratedSecurity = value;
			}
		}

		/// <summary>
		/// Optional string to display as a prompt for the user to enter the user name and password for the data source connection.
		/// </summary>		
		public string Prompt
		{
			get
			{
				return _prompt;
			}
			set
			{
				if (value == null)
				{
					value = "";
				}
				_prompt = value;
			}
		}

		#region Overrides of IValidateable

		/// <summary>
		/// Verifies that this instance of <see cref="ConnectionProperties"/> is valid with respect to the rules of <see cref="ValidationContext"/>.
		/// </summary>
		/// <param name="context">The <see cref="ValidationContext"/> against which to validate the constraints.</param>
		/// <returns>An array of <see cref="ValidationEntry"/> that represents the collection of validation errors.</returns>
		/// <exception cref="ArgumentNullException">Thrown if <paramref name="context"/> is null.</exception>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			var retval = new ArrayList();

			// DataProvider and ConnectString must either both be specified or both be omitted.
			if (DataProvider.Length == 0)
			{
				if (!ConnectString.IsEmptyString)
				{
					var vre = ValidationReportException.MissingRequiredElement("ConnectionProperties", "DataProvider");
					retval.Add(new ValidationEntry(Severity.Error, vre.Message, vre, this));
				}
			}

			// A provider without a connect string is an error only for the providers listed in
			// ConnectStringEmptyError. Any other provider may leave the connect string empty.
			if (ConnectString.IsEmptyString)
			{
				bool bThrowEmptyElementError = false;
				if (DataProvider.Length > 0)
				{
					if (ConnectStringEmptyError)
						bThrowEmptyElementError = true;
				}

				if (bThrowEmptyElementError)
				{
					var vre = ValidationReportException.MissingRequiredElement("ConnectionProperties", "ConnectionString");
					retval.Add(new ValidationEntry(Severity.Error, vre.Message, vre, this));
				}
			}

			// The connect string expression is checked even when it is empty or an error has
			// already been added above.
			ReportComponentChecks.AddWarning(ConnectString, retval, context,
				"InvalidConnectStringExpression", new object[] { "ConnectionProperties", "ConnectionString", ConnectString }, this);

			return (ValidationEntry[])retval.ToArray(typeof(ValidationEntry));
		}

		/// <summary>
		/// These are the providers that cannot work without a connect string. A new provider of
		/// that kind must be added here, or an empty connect string for it passes validation.
		/// </summary>
		private bool ConnectStringEmptyError
		{
			get
			{
				if (
					DataProviderIs("ODBC") ||
					DataProviderIs("SQL") ||
					DataProviderIs("ORACLE") ||
					DataProviderIs("MYSQL") ||
                    DataProviderIs("POSTGRESQL") ||
                    DataProviderIs("SQLITE") ||
                    DataProviderIs("MSSQLITE") ||
                    DataProviderIs("OLEDB"))
				{
					return true;
				}
				return false;
			}
		}

		private bool DataProviderIs(string dataProviderName)
		{
			// The match is case-insensitive and culture-invariant, so "sql" and "Sql" both match
			// "SQL". It is still a whole-name match, so "SqlClient" does not match "SQL".
			return string.Compare(
				DataProvider, dataProviderName, true, System.Globalization.CultureInfo.InvariantCulture) == 0;
		}

		#endregion
	}

	/// <summary>
	/// A collection of <see cref="DataSource"/> objects.
	/// </summary>
	[Serializable]
	public sealed class DataSourceCollection : Collection<DataSource>
	{
		/// <summary>
		/// Constructs an empty instance of <see cref="DataSourceCollection"/>.
		/// </summary>
		public DataSourceCollection()
		{
		}
	}
}
