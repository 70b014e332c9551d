using System;
using System.ComponentModel.Design;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using System.Collections;
using Newtonsoft.Json;
using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// A single datasource.
    /// </summary>
    [Serializable]
    public class DataSource : IValidateable
    {
        /// <summary>
        /// Name and DataSourceReference are never null, because their setters turn null into "".
        /// </summary>
        private string _name = "";
        private string _dataSourceReference = "";
        private bool _transaction;
        private ConnectionProperties _connectionProperties;

        /// <summary>
        /// DataSource constructor.
        /// </summary>
        public DataSource()
        {
        }

        #region Properties
        /// <summary>
        /// Defines whether the data source will be used in a transaction.
        /// Only one data source in a report definition can be marked.
        /// </summary>
        public bool Transaction
        {
            get { return _transaction; }
            set { _transaction = value; }
        }
        /// <summary>
        /// Datasource connection properties
        /// </summary>
        public ConnectionProperties ConnectionProperties
        {
            get
            {
                // Created on first read, so the getter never returns null, even after null is set.
                if (_connectionProperties == null)
                {
                    _connectionProperties = new ConnectionProperties();
                }
                return _connectionProperties;
            }
            set { _connectionProperties = value; }
        }
        /// <summary>
        /// Reference this datasource to a shared datasource
        /// </summary>
        public string DataSourceReference
        {
            set { _dataSourceReference = value ?? ""; }
            get { return _dataSourceReference; }
        }
        /// <summary>
        /// Name of the datasource.
        /// </summary>
        public string Name
        {
            set { _name = value ?? ""; }
            get { return _name; }
        }
        #endregion

        /// <summary>
        /// Perform validation of the content of this object.
        /// </summary>
        /// <param name="context">Validation context</param>
        /// <returns>Array of validation error objects.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (null == context)
                throw new ArgumentNullException("context");

            // Uses a non-generic ArrayList so it can take the array returned by
            // ConnectionProperties.Validate through AddRange.
            ArrayList entries = new ArrayList();
           
                // Required Name
                if (Name.Length == 0)
                {
                    string message = string.Format(
                        AssemblyResources.Resources.MissingRequiredElement, 
                        "DataSource", "Name");
                    entries.Add(new ValidationEntry(Severity.Error, message, 
                        new InvalidOperationException(message), this));
                }

                // A referenced shared data source brings its own connection, so a local connect
                // string conflicts with it.
                if (DataSourceReference != null && DataSourceReference.Length > 0)
                {
                    // Have a datasource reference.  The connect string
                    //    should not be specified.
                    if (this.ConnectionProperties != null && this.ConnectionProperties.ConnectString.IsEmptyString == false)
                    {
                        string message = string.Format(
                            AssemblyResources.Resources.InvalidDataSourceElement, Name);
                        entries.Add(new ValidationEntry(Severity.Error, message, 
                            new InvalidOperationException(message), this));
                    }
                }

            // Connection properties are validated even when a reference is set.
            entries.AddRange(this.ConnectionProperties.Validate(context));

            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
        }
    }
    
    /// <summary>
    /// The connection properties for a single datasource.
    /// </summary>
    [Serializable]
    public class ConnectionProperties : IValidateable
    {
        private string _dataProvider = "";
        private ExpressionInfo _connectString = ExpressionInfo.EmptyString;
        private bool _integratedSecurity;
        private string _prompt = "";

        #region Properties
        /// <summary>
        /// Specifies the datasource provider.
        /// </summary>
        public string DataProvider
        {
            set { _dataProvider = value ?? ""; }
            get { return _dataProvider; }
        }
        /// <summary>
        /// Specifies the datasource for the report. 
        /// </summary>
        public ExpressionInfo ConnectString
        {
            set 
            {
            	// Null is stored as EmptyString, so ConnectString.IsEmptyString can be read in
            	// Validate without a null check.
            	if (value == null) value = ExpressionInfo.EmptyString;
                if(_connectString != value)
                _connectString = value; 
            }
            get { return _connectString; }
        }
        /// <summary>
        /// Indicates whether integrated security should be used to connect to the
        /// report datasource.
        /// </summary>
        public bool IntegratedSecurity
        {
            set { _integratedSecurity = value; }
            get { return _integratedSecurity; }
        }
        /// <summary>
        ///  The prompt for the datasource
        /// </summary>
        public string Prompt
        {
            set { _prompt = value ?? ""; }
            get { return _prompt; }
        }
        #endregion

        /// <summary>
        /// Perform validation of the content of this object.
        /// </summary>
        /// <param name="context">Validation context</param>
        /// <returns>Array of validation error objects.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (null == context)
                throw new ArgumentNullException("context");

            ArrayList entries = new ArrayList();
            {
                // Required DataProvider when a connect string is given
                if (DataProvider.Length == 0 && !ConnectString.IsEmptyString)
                {
                    string message = string.Format(
                        AssemblyResources.Resources.MissingRequiredElement,
                        "ConnectionProperties", "DataProvider");
                    entries.Add(new ValidationEntry(Severity.Error, message, 
                        new InvalidOperationException(message), this));
                }

                // Required Connectstring that is an expression.
                if (ConnectString.IsEmptyString &&
                    DataProvider.Length > 0 &&
                    this.ConnectStringEmptyError)
                {
                    string message = string.Format(
                        AssemblyResources.Resources.MissingRequiredElement,
                        "ConnectionProperties", "ConnectionString");
                    entries.Add(new ValidationEntry(Severity.Error, message, 
                        new InvalidOperationException(message), this));
                }

                // Check validity of connect string.
                ReportValidationHelpers.AddExpressionWarning(ConnectString, entries, context, "InvalidConnectStringExpression",
                    new object[] { "ConnectionProperties", "ConnectionString", ConnectString }, 
                    this);
            }

            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
        }

        /// <summary>
        /// Required connectstring property is validated only on certain dataproviders.
        /// </summary>
        private bool ConnectStringEmptyError
        {
            get
            {
                // Provider names are matched whole and without regard to case, so "sql" matches
                // but "SqlClient" does not.
                return DataProviderIs("ODBC") || DataProviderIs("SQL") || DataProviderIs("ORACLE") ||
                        DataProviderIs("OLEDB");
            }
        }
        private bool DataProviderIs(string dataProviderName)
        {
            return String.Compare(DataProvider, dataProviderName, 
                true, System.Globalization.CultureInfo.InvariantCulture) == 0;
        }
    }

    /// <summary>
    /// A collection of DataSource.
    /// </summary>
    [Serializable]
    public sealed class DataSourceCollection : System.Collections.ObjectModel.Collection<DataSource>
    {
        /// <summary>
        /// Constructor for the collections.
        /// </summary>
        public DataSourceCollection()
        {
        }
    }
}
