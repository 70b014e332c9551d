namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections;
	using System.Globalization;
	using GrapeCity.Enterprise.Data.Expressions;
	using GrapeCity.QuaveRen.Core.Rdl.Serialization;
	using GrapeCity.QuaveRen.Rdl.AssemblyResources;
	using Rdl;

	/// <summary>
	/// Properties that specify how to connect to a data source.
	/// </summary>
	[Serializable]
	public class ConnectionProperties: IValidateable
	{
	    #region Fields

		private String _dataProvider = "";
		private ExpressionInfo _connectString = ExpressionInfo.EmptyString;
		private bool _integratedSecurity;
		private String _prompt = "";
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the data provider name.
		/// </summary>
		/// <value>The data provider.</value>
		public String DataProvider
		{
			get { return _dataProvider; }
			set { _dataProvider = value ?? ""; }
		}

		/// <summary>
		/// Gets or sets the connect string.
		/// </summary>
		/// <value>The connect string.</value>
		public ExpressionInfo ConnectString
		{
			get { return _connectString; }
			set
			{
				// Null is normalized to the empty expression, so ConnectString is never null and
				// IsEmptyString can be called without a guard.
				value = value ?? ExpressionInfo.EmptyString;
				if (_connectString == value)
					return;
				_connectString = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [integrated security].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [integrated security]; otherwise, <c>false</c>.
		/// </value>
		public bool IntegratedSecurity
		{
			get { return _integratedSecurity; }
			set { _integratedSecurity = value; }
		}

		/// <summary>
		/// Gets or sets the prompt.
		/// </summary>
		/// <value>The prompt.</value>
		public String Prompt
		{
			get { return _prompt; }
			set { _prompt = value ?? ""; }
		}

		#endregion

		#region IValidateable Members

		#region Validate
		/// <summary>
		/// Validates according to the specified context.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns>An array of <see cref="ValidationEntry"/> structures.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="context"/> is null.</exception>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			ArrayList result = new ArrayList();

			// A connect string with no provider is always an error, but a provider with no connect
			// string is an error only for the providers listed in ConnectStringEmptyError.
			if (DataProvider.Length == 0 && !ConnectString.IsEmptyString)
			{
				String message = String.Format(Resources.ErrorMustBeAssigned, "ConnectionProperties", "DataProvider");
				result.Add(new ValidationEntry(Severity.Error, message,
					new InvalidOperationException(message), this));
			}
			else if (ConnectString.IsEmptyString && DataProvider.Length > 0 && ConnectStringEmptyError)
			{
				String message = String.Format(Resources.ErrorMustBeAssigned, "ConnectionProperties", "ConnectionString");
				result.Add(new ValidationEntry(Severity.Error, message,
					new InvalidOperationException(message), this));
			}
			// This runs even when the connect string is empty.
			ExpressionValidator.ValidateNamedElement(ConnectString, result, context,
				"InvalidConnectStringExpression",
				new object[] { "ConnectionProperties", "ConnectionString", ConnectString }, this);
			return (ValidationEntry[])result.ToArray(typeof(ValidationEntry));
		}
		#endregion

		#endregion

		/// <summary>
		/// These four provider names need a connect string; matching is exact but ignores case, so
		/// "sql" matches while "SqlClient" does not.
		/// </summary>
		private bool ConnectStringEmptyError
		{
			get
			{
                return DataProviderIs("ODBC") || DataProviderIs("SQL") || DataProviderIs("ORACLE") || DataProviderIs("OLEDB");
			}
		}

		private bool DataProviderIs(String dataProviderName)
		{
			return String.Compare(DataProvider, dataProviderName, true, CultureInfo.InvariantCulture) == 0;
		}
	}
}
