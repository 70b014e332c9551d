using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Collections.Specialized;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
namespace GrapeCity.QuaveRen.PageReportModel
{
    #region Interface implementation
    /// <summary>
    /// Defines query information, filters, and a list of data fields.
    /// </summary>
    [ToolboxItem(false)]
    [Serializable]
    public sealed class DataSet : IDataSet, IReportComponent, IComponent, IDisposable, IValidateable
    {
        #region Fields
        private SharedDataSet _sharedDataSet;
        private IReportComponentContainer _parent;
        private bool _isDisposed;
        private EventHandler _disposed;
        private ISite _site;
        private FieldCollection _fields = new FieldCollection();
        private Query _query = new Query();
        private CaseSensitivity _caseSensitivity = CaseSensitivity.Auto;
        private string _collation = "";
        private KanatypeSensitivity _kanatypeSensitivity = KanatypeSensitivity.Auto;
        private WidthSensitivity _widthSensitivity = WidthSensitivity.Auto;
        private AccentSensitivity _accentSensitivity = AccentSensitivity.Auto;
        private IList<Filter> _filters = new List<Filter>();
        private string _name = "";
        /// <summary>
        /// Nested sets are validated recursively from Validate. Each level keeps its own field-name
        /// check.
        /// </summary>
        private ChildDataSetCollection _childDataSets = new ChildDataSetCollection();
        #endregion

        #region Constructor
        /// <summary>Constructor to create a new instance of DataSet</summary>
        public DataSet()
        {
        }
        #endregion

        #region Properties
        /// <summary>Collection of <see cref="GrapeCity.QuaveRen.PageReportModel.ChildDataSet"/>s.</summary>
        internal ChildDataSetCollection ChildDataSets => _childDataSets;

        /// <summary>Use this property to get a collection of preconfigured data fields.</summary>
        public FieldCollection Fields => _fields;

        /// <summary>Query used to get the data.</summary>
        public Query Query
        {
            get => _query;
            // Null is accepted here. Validate reports a null Query as a missing element and skips
            // Query.Validate.
            set => _query = value;
        }

        /// <summary>Shared data set the data set refers to.</summary>
        public SharedDataSet SharedDataSet
        {
            get => _sharedDataSet;
            set => _sharedDataSet = value;
        }

        /// <summary>
        /// Optional enumeration. Determines how the processing engine handles case sensitivity.
        /// </summary>
        /// <remarks>Defaults to CaseSensitivty.Auto.</remarks>
        public CaseSensitivity CaseSensitivity
        {
            set
            {
                // The value is checked before it is stored, so if ValidateEnum throws, the
                // previous setting is kept.
                value.ValidateEnum(typeof(CaseSensitivity));
                _caseSensitivity = value;
            }
            get => _caseSensitivity;
        }

        /// <summary>
        /// Optional string. Overrides the default collation. 
        /// </summary>
        public string Collation
        {
            set => _collation = (value == null ? "" : value);

            get => _collation;
        }

        /// <summary>
        /// Optional enumeration. Determines how the accents are processed in the comparisons.
        /// </summary>
        /// <remarks>Defaults to the AccentSensitivity.Auto.</remarks>
        public AccentSensitivity AccentSensitivity
        {
            set
            {
                value.ValidateEnum(typeof(AccentSensitivity));
                _accentSensitivity = value;
            }

            get => _accentSensitivity;
        }

        /// <summary>
        /// Optional enumeration. Determines how kanatypes are processed in the comparisons. 
        /// </summary>
        /// <remarks>Defaults to KanatypeSensitivity.Auto.</remarks>
        public KanatypeSensitivity KanatypeSensitivity
        {
            set
            {
                value.ValidateEnum(typeof(KanatypeSensitivity));
                _kanatypeSensitivity = value;
            }

            get => _kanatypeSensitivity;
        }

        /// <summary>
        /// Optional enumeration. Determines how the width is processed in the comparisons. 
        /// </summary>
        /// <remarks>Defaults to the WidthSensitivity.Auto.</remarks>
        public WidthSensitivity WidthSensitivity
        {
            set
            {
                value.ValidateEnum(typeof(WidthSensitivity));
                _widthSensitivity = value;
            }
            get => _widthSensitivity;
        }

        /// <summary>
        /// List of filters.
        /// </summary>
        public IList<Filter> Filters => _filters;

        /// <summary>
        /// Required string. Name to associate with this data set. 
        /// </summary>
        public string Name
        {
            // Null is stored as empty so that Validate's Length check is enough to detect a
            // missing name.
            set => _name = (value == null ? "" : value);

            get => _name;
        }
        #endregion

        #region IValidateable Members
        /// <summary>See <see cref="GrapeCity.QuaveRen.PageReportModel.IValidateable"/>.</summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            List<ValidationEntry> entries = new List<ValidationEntry>();
            StringCollection fieldNames = new StringCollection();

            //check name
            if (Name.Length == 0)
            {
                string err = string.Format(Resources.MissingRequiredElement, "DataSet", "Name");
                entries.Add(new ValidationEntry(Severity.Error, err, new InvalidOperationException(err), this));
            }

            //check query
            if (this.Query == null || string.IsNullOrEmpty(this.Query.DataSourceName))
            {
                string err = string.Format(Resources.MissingRequiredElement, "DataSet", "Query");
                entries.Add(new ValidationEntry(Severity.Error, err, new InvalidOperationException(err), this));
            }

            if (this.Query != null)
            {
                // An empty command is an error only when the context holds a DataSource whose
                // provider is one of the names listed below. Otherwise an empty command passes.
                if (this.Query.CommandText == null || this.Query.CommandText.IsEmptyString)
                {
                    DataSource dataSource = context.ContextualInformation["DataSource"] as DataSource;
                    if (dataSource != null)
                    {
                        string provider = dataSource.ConnectionProperties.DataProvider;
                        // Whole names are compared, ignoring case. "sql" matches, but "SqlClient"
                        // does not.
                        if (string.Compare("ODBC", provider, true) == 0
                            || string.Compare("ORACLE", provider, true) == 0
                            || string.Compare("SQL", provider, true) == 0
                            || string.Compare("OLEDB", provider, true) == 0)
                        {
                            string err = string.Format(Resources.MissingRequiredElement, "DataSet", "Query");
                            entries.Add(new ValidationEntry(Severity.Error, err, new InvalidOperationException(err), this));
                        }
                    }
                }
            }

            //check the fields
            foreach (Field field in Fields)
            {
                // Unnamed fields get one error each. They are neither added to the name set nor
                // validated further, so they never count as duplicates.
                if (field.Name.Length == 0)
                {
                    string err = Resources.MissingFieldName;
                    entries.Add(new ValidationEntry(Severity.Error, err, new InvalidOperationException(err), this));
                }
                else
                {
                    // StringCollection.Contains compares exactly and with case, so "ID" and "id"
                    // are distinct. A name that appears three times yields two duplicate errors.
                    if (fieldNames.Contains(field.Name))
                    {
                        string err = string.Format(Resources.DuplicateFieldName, field.Name);
                        entries.Add(new ValidationEntry(Severity.Error, err, new InvalidOperationException(err), this));
                    }
                    // The name is added even when it is already present. Fields with a duplicate
                    // name are still validated below.
                    fieldNames.Add(field.Name);

                    entries.AddRange(field.Validate(context));
                }
            }

            if (this.Query != null)
            {
                entries.AddRange(this.Query.Validate(context));
            }

            // Validate ChildDataset
            foreach (ChildDataSet item in ChildDataSets)
            {
                entries.AddRange(item.Validate(context));
            }

            // Filters read "FilterSource" to learn that they belong to a data set. The key is
            // removed afterwards so later items do not see it. If a filter's Validate throws, the
            // key stays in the context.
            context.ContextualInformation.Add("FilterSource", "DataSet");
            // Check the Filters
            foreach (Filter filter in Filters)
            {
                entries.AddRange(filter.Validate(context));
            }
            context.ContextualInformation.Remove("FilterSource");

            return entries.ToArray();
        }
        #endregion

        #region IReportComponent Members
        IReportComponentContainer IReportComponent.Parent
        {
            get => _parent;
            set => _parent = value;
        }
        #endregion

        #region IComponent Members
        event EventHandler IComponent.Disposed
        {
            add { _disposed += value; }
            remove { _disposed -= value; }
        }

        ISite IComponent.Site
        {
            get => _site;
            set => _site = value;
        }
        #endregion

        #region Serialization Methods
        /// <summary>
        /// OnSerializing Method
        /// </summary>
        /// <param name="context"></param>
        [OnSerializing]
        internal void OnSerializing(StreamingContext context)
        {
            // Replaces the live site on this instance, not only in the stream, with a serializable
            // stub that keeps just the name. After serializing, the object holds the stub.
            this._site = this._site == null ? (ISite)null : new SiteStub { Name = this._site.Name };
        }

        /// <summary>
        /// OnDeserializing Method
        /// </summary>
        /// <param name="context"></param>
        [OnDeserializing]
        internal void OnDeserializing(StreamingContext context)
        {
        }
        #endregion

        #region IDisposable Members
        void IDisposable.Dispose()
        {
            // The Disposed event is raised only on the first call. Later calls return at once.
            if (_isDisposed)
                return;

            // The handler is copied to a local so that a concurrent unsubscribe cannot null it
            // between the check and the call.
            EventHandler handler = _disposed;
            if (handler != null)
                handler(this, EventArgs.Empty);

            _isDisposed = true;
        }
        #endregion

        #region Serialization
        /// <summary>
        /// SiteStub implementation. Keeps the site name when the data set is serialized.
        /// </summary>
        [Serializable]
        private class SiteStub : ISite
        {
            /// <summary>
            /// The stub offers no services. Component and Container stay null and DesignMode stays
            /// false.
            /// </summary>
            public Object GetService(Type serviceType)
            {
                return null;
            }

            public IComponent Component
            {
                get;
                private set;
            }

            public IContainer Container
            {
                get;
                private set;
            }

            public bool DesignMode
            {
                get;
                private set;
            }

            public string Name
            {
                get;
                set;
            }
        }
        #endregion
    }
    #endregion

    /// <summary>Defines a nested data set with its own fields and child data sets.</summary>
	[Serializable]
	internal sealed class ChildDataSet : IChildDataSet, IValidateable
	{
        private FieldCollection _fields = new FieldCollection();
        private CaseSensitivity _caseSensitivity = CaseSensitivity.Auto;
		private string _collation = ""; 
		private KanatypeSensitivity _kanatypeSensitivity = KanatypeSensitivity.Auto;
		private WidthSensitivity _widthSensitivity = WidthSensitivity.Auto;
		private AccentSensitivity _accentSensitivity = AccentSensitivity.Auto;
		private string _name = ""; 
        private ChildDataSetCollection _childDataSets = new ChildDataSetCollection();

        #region Constructor
        /// <summary>Constructor to create a new instance of ChildDataSet</summary>
		public ChildDataSet()
		{
		}
		#endregion

        #region Properties
        /// <summary>Collection of <see cref="GrapeCity.QuaveRen.PageReportModel.ChildDataSet"/>s.</summary>
        public ChildDataSetCollection ChildDataSets => _childDataSets;

        /// <summary>Use this property to get a collection of preconfigured data fields.</summary>
		public FieldCollection Fields => _fields;

        /// <summary>
        /// Optional enumeration. Determines how the processing engine handles case sensitivity.
        /// </summary>
        /// <remarks>Defaults to CaseSensitivty.Auto.</remarks>
		public CaseSensitivity CaseSensitivity
		{
			set
			{
				value.ValidateEnum(typeof(CaseSensitivity));
				_caseSensitivity = value;
			}
			get => _caseSensitivity;
		}

        /// <summary>
        /// Optional string. Overrides the default collation. 
        /// </summary>
		public string Collation
		{
			// Null is stored as empty, so Collation is never null.
			set => _collation = (value == null ? "" : value);

            get => _collation;
		}

        /// <summary>
        /// Optional enumeration. Determines how the accents are processed in the comparisons.
        /// </summary>
        /// <remarks>Defaults to the AccentSensitivity.Auto.</remarks>
		public AccentSensitivity AccentSensitivity
		{
			set
			{
				value.ValidateEnum(typeof(AccentSensitivity));
				_accentSensitivity = value;
			}
			
			get => _accentSensitivity;
		}

        /// <summary>
        /// Optional enumeration. Determines how kanatypes are processed in the comparisons. 
        /// </summary>
        /// <remarks>Defaults to KanatypeSensitivity.Auto.</remarks>
		public KanatypeSensitivity KanatypeSensitivity
		{
			set
			{
				value.ValidateEnum(typeof(KanatypeSensitivity));
				_kanatypeSensitivity = value;
			}

			get => _kanatypeSensitivity;
		}

        /// <summary>
        /// Optional enumeration. Determines how the width is processed in the comparisons. 
        /// </summary>
        /// <remarks>Defaults to the WidthSensitivity.Auto.</remarks>
		public WidthSensitivity WidthSensitivity
		{
			set
			{
				value.ValidateEnum(typeof(WidthSensitivity));
				_widthSensitivity = value;
			}
			get => _widthSensitivity;
		}


        /// <summary>
        /// Required string. Name to associate with this data set. 
        /// </summary>
        /// <remarks>
        /// The name should conform to the restrictions for identifiers.
        /// </remarks>
		public string Name
		{
			set => _name = (value == null ? "" : value);

            get => _name;
		}
        #endregion

        #region IValidateable Members
        /// <summary>See <see cref="GrapeCity.QuaveRen.PageReportModel.IValidateable"/>.</summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			List<ValidationEntry> entries = new List<ValidationEntry>(); 

			//check name
			if (Name.Length == 0)
			{
				string err = string.Format(Resources.MissingRequiredElement, "ChildDataSet", "Name");
				entries.Add(new ValidationEntry(Severity.Error, err, new InvalidOperationException(err), this));
			}
			else if (!context.NameValidator.ValidateName(Name, NameType.DataSet))
			{
				string err = string.Format(Resources.InvalidDataSetName, Name);
				entries.Add(new ValidationEntry(Severity.Error, err, new InvalidOperationException(err), this));
			}


			//build collection of fieldnames we've already processed
			StringCollection fieldNames = new StringCollection();

			//check the fields
			foreach (Field field in Fields)
			{
				// Unnamed fields get one error each and skip the duplicate check and field
				// validation.
				if (field.Name.Length == 0)
				{
					string err = Resources.MissingFieldName;    // Field missing Name.
					entries.Add(new ValidationEntry(Severity.Error, err, new InvalidOperationException(err), this));
				}
				else
				{
					// The comparison is exact and case-sensitive. Every repeat after the first
					// adds one error.
					if (fieldNames.Contains(field.Name))
					{
						string err = string.Format(Resources.DuplicateFieldName, field.Name);
						entries.Add(new ValidationEntry(Severity.Error, err, new InvalidOperationException(err), this));
					}
					fieldNames.Add(field.Name);

					entries.AddRange(field.Validate(context));
				}
			}

			// Validate ChildDataset
			foreach (var item in ChildDataSets)
			{
				// Recursion follows the nesting of child sets. Entries appear in depth-first order
				// after this set's own entries.
				entries.AddRange(item.Validate(context));
			}

			return entries.ToArray();
		}
        #endregion
	}


    #region Query
    /// <summary>A query used to get the data.</summary>	
	[Serializable]
    public class Query : IValidateable
    {
        #region Constructor
        /// <summary>Constructor to create a new Query instance. </summary>
        public Query()
        {
        }
        #endregion

        #region Fields
        private string _dataSourceName = "";
        private ExpressionInfo _commandText = ExpressionInfo.EmptyString;
        private readonly QueryParameterCollection _queryParameters = new QueryParameterCollection();
        private QueryCommandType _commandType;
        /// <summary>
        /// Zero until set. Negative or out-of-range values are left to ValidateInteger in the
        /// setter.
        /// </summary>
        private int _timeout;
        #endregion
        #region Properties
        /// <summary>
        /// Name of a DataSource.
        /// </summary>
        public string DataSourceName
		{
			get => _dataSourceName;

			set => _dataSourceName = (value == null ? "" : value);
		}

        /// <summary>
        /// Optional enumeration. Specifies how to interpret the <see cref="CommandText"/>. 
        /// </summary>
		public QueryCommandType CommandType
		{
			get => _commandType;

			set
			{
				// The value is validated before it is stored, so if ValidateEnum throws, the
				// previous command type is kept.
				value.ValidateEnum(typeof(QueryCommandType));
				_commandType = value;
			}
		}


        /// <summary>
        /// Optional string. Command to execute. 
        /// </summary>
		public ExpressionInfo CommandText
		{
			set => _commandText = value;

			get => _commandText;
		}

        /// <summary>Collection of <c>QueryParameter</c> objects.</summary>
		public QueryParameterCollection QueryParameters => _queryParameters;

        /// <summary>
        /// Optional integer. Desired query cancellation timeout in seconds. 
        /// </summary>
		public int Timeout
		{
			set
			{
				value.ValidateInteger();
				_timeout = value;
			}

			get => _timeout;
		}
        #endregion
        #region IValidateable Members
        /// <summary>See <see cref="GrapeCity.QuaveRen.PageReportModel.IValidateable"/>.</summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            List<ValidationEntry> entries = new List<ValidationEntry>();

            // DataSourceName
            int len = this.DataSourceName.Length;
            // An empty DataSourceName is always reported here, even when the owning DataSet has
            // already reported its Query as missing.
            if (len == 0)
            {
                string err = string.Format(Resources.MissingRequiredElement, "Query", "DataSourceName");
                entries.Add(new ValidationEntry(Severity.Error, err, new InvalidOperationException(err), this));
            }

            // Check the command text expression
            ReportValidationHelpers.AddExpressionWarning(this.CommandText, entries, context, "InvalidQueryCommandTextExpression", new object[] { "Query", "CommandText", this.CommandText }, this);

            foreach (QueryParameter param in this.QueryParameters)
            {
                entries.AddRange(param.Validate(context));
            }
            return entries.ToArray();
        }
        #endregion

    }
    #endregion
    #region Field
    /// <summary>Defines a field in the DataSet</summary>
	[Serializable]
    public class Field : IValidateable
    {
        #region Constructor
        /// <summary>Constructor to create a new Field instance.</summary>
        public Field()
        {
        }

		/// <summary>Constructor to create a new Field instance with default values.</summary>
		/// <param name="name">The name of the Field.</param>
		/// <param name="dataField">The name of the data field.</param>
		/// <param name="value">
		/// Optional <see cref="GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo"/>. 
		/// Expression that provides formulaic calculation of the field.
		/// </param>
		public Field(string name, string dataField, ExpressionInfo value)
        {
            // Only a null value is replaced with the empty expression. Name and dataField are
            // stored as passed, without the null-to-empty mapping the setters apply.
            if (value == null)
                value = ExpressionInfo.EmptyString;

			_name = name;
            _dataField = dataField;
            _value = value;
        }
        #endregion

        #region Fields
        private string _name = "";
        private string _dataField = "";
        private ExpressionInfo _value = ExpressionInfo.EmptyString;
        #endregion

        #region Properties
        /// <summary>
        /// Name of the data field that provides the row value.
        /// </summary>
        /// <remarks>
        /// Either <see cref="DataField"/> or <see cref="Value"/> must be specified, but not both.
        /// </remarks>
        public string DataField
		{
			get => _dataField;

			set => _dataField = (value == null ? "" : value);
		}

        /// <summary>
        /// Optional <see cref="GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo"/>. 
        /// Expression that provides formulaic calculation of the field.
        /// </summary>
        /// <remarks>
        /// The expression cannot contain aggregates.
        /// </remarks>
        public ExpressionInfo Value
		{
			get => _value;

			set
			{
				// Null becomes the empty expression, so Value stays non-null after any assignment
				// through this setter or the constructor.
				bool proceed = value != null;
				value = proceed ? value : ExpressionInfo.EmptyString;
				_value = value;
			}
		}

        /// <summary>
        /// Required string. Name of the field.
        /// </summary>
        /// <remarks>
        /// The name of the field must be unique within the DataSet.
        /// </remarks>
		public string Name
		{
			set => _name = (value == null ? "" : value);

			get => _name;
		}
        #endregion
        #region IValidateable Members
        /// <summary>See <see cref="GrapeCity.QuaveRen.PageReportModel.IValidateable"/>.</summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            List<ValidationEntry> entries = new List<ValidationEntry>();
            // IsNullOrEmpty is used because the constructor can store a null DataField.
            bool noDataField = string.IsNullOrEmpty(this.DataField);
            bool noValue = this.Value == null || this.Value.IsEmptyString;
            // Exactly one of DataField and Value must be given
            if (noDataField == noValue)
            {
                // Both "both empty" and "both set" fail. A field with only a DataField, or only a
                // non-empty Value, passes.
                string err = string.Format(Resources.InvalidFieldElement, this.Name);
                entries.Add(new ValidationEntry(Severity.Error, err, new InvalidOperationException(err), this));
            }

            // Check the value expression
            ReportValidationHelpers.AddExpressionWarning(this.Value, entries, context, "InvalidFieldValueExpression", new object[] { "Field", this.Name, this.Value }, this);
            // Aggregates in a field value add only a warning, not an error, and are looked for
            // only in a non-empty Value.
            if (this.Value != null && !this.Value.IsEmptyString && this.Value.GetAggregates().Length != 0)
            {
                string err = string.Format(Resources.InvalidFieldValueReference, this.Name, this.Value);
                entries.Add(new ValidationEntry(Severity.Warning, err, new InvalidOperationException(err), this));
            }

            return entries.ToArray();
        }
        #endregion

    }
    #endregion
}
