using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Core;
using GrapeCity.QuaveRen.Core.Extensions;
using GrapeCity.QuaveRen.PageReportModel.Implementation;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.ValidateableExtensions;
using GrapeCity.BI.Data.Implementation.ExpressionsIntegration;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Specifies a filter on a dataset.
    /// </summary>
    [Serializable]
    public sealed class Filter : IValidateable
    {
        private ExpressionInfo _filterExpression = ExpressionInfo.EmptyString;
        private FilterOperator _operator;
        private readonly ExpressionInfoCollection _filterValues = new ExpressionInfoCollection();

        /// <summary>
        /// Gets or sets Expression that will be compared against filter values.
        /// </summary>
        public ExpressionInfo FilterExpression
        {
            get { return _filterExpression; }
            set { _filterExpression = value; }
        }

        /// <summary>
        /// Gets or sets schame used to compare FilterExpression to filter values.
        /// </summary>
        public FilterOperator Operator
        {
            get { return _operator; }
            set
            {
                // Rejects values that are not defined members of FilterOperator, for example one
                // produced by a numeric cast.
                ValidationUtils.ValidateEnum(value, typeof(FilterOperator));
                _operator = value;
            }
        }

        /// <summary>
        /// Gets list of values that will be compared against FilterExpression.
        /// </summary>
        public ExpressionInfoCollection FilterValues
        {
            get {return _filterValues;}
        }

        /// <summary>
        /// Returns an array of <see cref="ValidationEntry"/> objects describing validation problems with current definition.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            // Errors are collected rather than thrown, so one call reports every problem with the
            // filter.
            var er = new System.Collections.Generic.List<ValidationEntry>();
            string source = "";
            // Null and the empty-string expression are treated the same way: both count as a
            // missing FilterExpression.
            if (this.FilterExpression == null || this.FilterExpression.IsEmptyString)
            {
                string s = DdrResources.GetString(DdrResources.ResourceKey.EmptyRequiredProperty, "Filter", "FilterExpression");
                er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
            }
            if (this.FilterValues.Count == 0)
            {
                string s = DdrResources.GetString(DdrResources.ResourceKey.EmptyRequiredProperty, "Filter", "FilterValues");
                er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
            }
            // Every operator except Between and In needs exactly one value, so an empty list
            // reports both the missing-property error above and this one.
            if (this.Operator != FilterOperator.Between && this.Operator != FilterOperator.In && this.FilterValues.Count != 1)
            {
                string s = DdrResources.GetString(DdrResources.ResourceKey.InvalidFilterValuesExpectedOne);
                er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
            }
            // Between takes a lower and an upper bound. Zero values also trigger the
            // empty-property error above, so that case gives two entries.
            if (this.Operator == FilterOperator.Between && this.FilterValues.Count != 2)
            {
                string s = DdrResources.GetString(DdrResources.ResourceKey.InvalidFilterValuesExpectedTwo);
                er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
            }
            // In accepts any number of values from one upward. Only the empty-list check above can
            // already produce this condition.
            if (this.Operator == FilterOperator.In && this.FilterValues.Count < 1)
            {
                string s = DdrResources.GetString(DdrResources.ResourceKey.InvalidFilterValuesExpectedOneOrMore);
                er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
            }

            // The caller names the scope of the filter through contextual information. If no
            // "FilterSource" key is present, source stays empty and the scope-specific checks
            // below are skipped.
            if (context.ContextualInformation.Contains("FilterSource"))
                source = context.ContextualInformation["FilterSource"] as string;

            // check FilterExpression
            ContextualValidationTools.CheckIfExpressionIsBad(
                this.FilterExpression, er, context,
                DdrResources.ResourceKey.ExpressionNotAllowedToUseAggregates,
                new object[] { "Filter", "FilterExpression", FilterExpression },
                Severity.Error, this, false);

            // Dataset and data region filters run before aggregation, so aggregates are rejected
            // there. Group filters may use aggregates but not RunningValue or RowNumber. The names
            // are compared case-insensitively.
            if (!string.IsNullOrEmpty(source))
                if (string.Compare(source, "dataset", true, CultureInfo.InvariantCulture) == 0 ||
                    string.Compare(source, "dataregion", true, CultureInfo.InvariantCulture) == 0)
                {
                    if (FilterExpression != null && ExpressionHelper.GetAggregates(FilterExpression).Length > 0)
                    {
                        string s = DdrResources.GetString(DdrResources.ResourceKey.FilterExpressionContainsAggregates, (string)FilterExpression);
                        er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
                    }
                }
                else if (string.Compare(source, "grouping", true, CultureInfo.InvariantCulture) == 0 &&
                         ExpressionHelperReports.ContainsRunningValueOrRowNumber(FilterExpression))
                {
                    string s = DdrResources.GetString(DdrResources.ResourceKey.FilterExpressionContainsRunningValueOrRowNumber, (string)FilterExpression);
                    er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
                }

            // Check filter values
            foreach (ExpressionInfo fv in this.FilterValues)
            {
                // Blank values are not validated here. An empty value list is reported by the
                // count checks above.
                if (fv.IsEmptyString)
                    continue;

                ContextualValidationTools.CheckIfExpressionIsBad(
                    fv, er, context,
                    DdrResources.ResourceKey.FilterValueNotAllowedToUseAggregates,
                    new object[] { "Filter", "Value", fv },
                    Severity.Error, this, false);

                // Each value gets the same scope rules as FilterExpression, so a value list can
                // raise one error per offending value.
                if (source.Length > 0)
                    if (string.Compare(source, "dataset", true, CultureInfo.InvariantCulture) == 0 ||
                        string.Compare(source, "dataregion", true, CultureInfo.InvariantCulture) == 0)
                    {
                        if (ExpressionHelper.GetAggregates(fv).Length > 0)
                        {
                            string s = DdrResources.GetString(DdrResources.ResourceKey.FilterExpressionContainsAggregates, (string)fv);
                            er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
                        }
                    }
                    else if (string.Compare(source, "grouping", true, CultureInfo.InvariantCulture) == 0 &&
                             ExpressionHelperReports.ContainsRunningValueOrRowNumber(fv))
                    {
                        string s = DdrResources.GetString(DdrResources.ResourceKey.FilterExpressionContainsRunningValueOrRowNumber, (string)fv);
                        er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
                    }
            }

            // Check for schema and value combination
            if (context.Mode == ValidationMode.Strict)
            {
                // TopN and BottomN count rows, so every value must evaluate to an integer. For
                // example, 10 passes and 10.5 fails.
                if (this.Operator == FilterOperator.TopN || this.Operator == FilterOperator.BottomN)
                    foreach (ExpressionInfo fv in this.FilterValues)
                        if (fv.ResultType != ExpressionResultType.Integer)
                        {
                            string s = DdrResources.GetString(DdrResources.ResourceKey.InvalidFilterValueExpressionResultType, (string)fv);
                            er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
                        }
                // TopPercent and BottomPercent accept whole or fractional numbers. For example, 10
                // and 12.5 both pass.
                if (this.Operator == FilterOperator.TopPercent || this.Operator == FilterOperator.BottomPercent)
                    foreach (ExpressionInfo fv in this.FilterValues)
                        if (fv.ResultType != ExpressionResultType.Integer && fv.ResultType != ExpressionResultType.Float)
                        {
                            string s = DdrResources.GetString(DdrResources.ResourceKey.InvalidFilterPercentValueExpressionResultType, (string)fv);
                            er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
                        }
            }
            return er.ToArray();
        }
    }

    /// <summary>
    /// A parameter to a query.
    /// </summary>
    [Serializable]
    public sealed class QueryParameter : IValidateable
    {
        private bool? _allowBlank;
        private string _caption;
        private ReportParameterDataType? _dbType;
        private DefaultValue _defaultValue;
        private bool? _isMultiValued;
        private bool? _isNullable;
        private bool? _isMultiline;
        private bool? _isHidden;
        private string _name = "";
        private ExpressionInfo _value = ExpressionInfo.EmptyString;

        /// <summary>
        /// Gets or sets a Boolean flag that determines whether embedded query parameter can be omited from query execution (if parameter value expression is a <see cref="GrapeCity.Enterprise.Data.DataEngine.Expressions.FieldReference"/> object)
        /// </summary>
        public bool? AllowBlank
        {
            get { return _allowBlank; }
            set { _allowBlank = value; }
        }

        /// <summary>
        /// Gets or sets the caption used in user interface. For embedded query parameters only.
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        /// <summary>
        /// Gets or sets parameter data type.
        /// </summary>
        public ReportParameterDataType? DbType
        {
            get { return _dbType; }
            set { _dbType = value; }
        }

        /// <summary>
        /// Gets or sets the default value of the parameter. For embedded query parameters only.
        /// </summary>
        public DefaultValue DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        /// <summary>
        /// Gets or sets a Boolean flag that specifies whether this parameter should accept multiple values.
        /// </summary>
        public bool? IsMultiValued
        {
            get { return _isMultiValued; }
            set { _isMultiValued = value; }
        }

        /// <summary>
        /// Gets or sets a Boolean flag that specifies whether this parameter allows null values assigned.
        /// </summary>
        public bool? IsNullable
        {
            get { return _isNullable; }
            set { _isNullable = value; }
        }

        /// <summary>
        /// Gets or sets a Boolean flag that determines whether the value expression is treated as multi-line.
        /// </summary>
        public bool? IsMultiline
        {
            get { return _isMultiline; }
            set { _isMultiline = value; }
        }

        /// <summary>
        /// Gets or sets a Boolean flag that specifies whether this parameter is hidden.
        /// </summary>
        public bool? IsHidden
        {
            get { return _isHidden; }
            set { _isHidden = value; }
        }

        /// <summary>
        /// Gets or sets the value of the parameter.
        /// </summary>
        public ExpressionInfo Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Gets or sets the name of the parameter.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // A null name is stored as an empty string, so Validate can read Name.Length
                // without a null check.
                if (value == null)
                    value = "";
                _name = value;
            }
        }

        /// <summary>
        /// Returns an array of <see cref="ValidationEntry"/> objects describing validation problems with current definition.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            System.Collections.Generic.List<ValidationEntry> er = new System.Collections.Generic.List<ValidationEntry>();
            if (Name.Length == 0)
            {
                string s = DdrResources.GetString(DdrResources.ResourceKey.EmptyRequiredProperty, "QueryParameter", "Name");
                er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
            }
            // Null is an error. The empty-string expression passes without any check, so a
            // parameter may have a blank value.
            if (Value == null)
            {
                string s = DdrResources.GetString(DdrResources.ResourceKey.EmptyRequiredProperty, "QueryParameter", "Value");
                er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
            }
            else if (Value != ExpressionInfo.EmptyString)
            {
                ContextualValidationTools.CheckIfExpressionIsBad(
                    this.Value, er, context,
                    DdrResources.ResourceKey.QueryParameterBadExpression,
                    new object[] { "QueryParameter", Name, this.Value },
                    this);

                // A query parameter value must be a literal, so references to fields or aggregates
                // are errors. For example, =Fields!Id.Value fails and ="abc" passes.
                if (ExpressionHelper.GetAggregates(Value).Length > 0 || ExpressionHelper.GetReferencedFields(Value).Length > 0)
                {
                    string s = DdrResources.GetString(DdrResources.ResourceKey.QueryParameterNotLiteral, Name, Value);
                    er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
                }
            }
            return er.ToArray();
        }
    }

    /// <summary>
    /// A reference to a shared dataset.
    /// </summary>
    [Serializable]
    public sealed class SharedDataSet : IValidateable
    {
        private string _sharedDataSetReference;
        private readonly QueryParameterCollection _queryParameters = new QueryParameterCollection();

        /// <summary>
        /// Gets or sets the data source to which this data set belongs.
        /// </summary>
        public string SharedDataSetReference
        {
            get { return _sharedDataSetReference; }
            set { _sharedDataSetReference = value; }
        }

        /// <summary>
        /// Gets a list of parameters associated with the shared data set reference.
        /// </summary>
        public QueryParameterCollection QueryParameters
        {
            get { return _queryParameters; }
        }

        /// <summary>
        /// Returns an array of <see cref="ValidationEntry"/> objects describing validation problems with current definition.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            System.Collections.Generic.List<ValidationEntry> er = new System.Collections.Generic.List<ValidationEntry>();
            // Null and empty references are both reported. The query parameters are not validated
            // here.
            if (string.IsNullOrEmpty(_sharedDataSetReference))
            {
                string s = DdrResources.GetString(DdrResources.ResourceKey.EmptyRequiredProperty, "SharedDataSet", "SharedDataSetReference");
                er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
            }
            return er.ToArray();
        }
    }

    /// <summary>
    /// A collection of datasets (this collection can only be used read-only).
    /// </summary>
    [Serializable]
    public sealed class DataSetCollection : Collection<IDataSet>
    {
        /// <summary>
        /// The constructor is internal, so code outside this assembly cannot create the collection.
        /// It receives instances from this assembly only.
        /// </summary>
        internal DataSetCollection()
        {
        }
    }

    /// <summary>
    /// Defines a data source for data.
    /// </summary>
    [Serializable]
    public class DataSource : IValidateable
    {
        private bool _transaction;
        private ConnectionProperties _connectionProperties;
        private string _dataSourceReference = "";
        private string _name = "";
        
        /// <summary>
        /// Gets or sets a flag that determines whether to execute queries for this data source within a transaction. The default value is false.
        /// </summary>
        public bool Transaction
        {
            get { return _transaction; }
            set { _transaction = value; }
        }
        
        /// <summary>
        /// Gets or sets data source connection properties.
        /// </summary>
        public ConnectionProperties ConnectionProperties
        {
            get
            {
                // The getter creates an empty instance on first read, so it never returns null,
                // even after the property is set to null.
                if (_connectionProperties == null)
                    _connectionProperties = new ConnectionProperties();
                return _connectionProperties;
            }
            set { _connectionProperties = value; }
        }

        /// <summary>
        /// Gets or sets shared data source reference. Data source must not contain any properties except name and data source reference in case if it is a shared data source.
        /// </summary>
        public string DataSourceReference
        {
            get {return _dataSourceReference;}
            set
            {
                if(value == null)
                    value = "";
                _dataSourceReference = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the unique name of the datasource in the report.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (value == null)
                    value = "";
                _name = value;
            }
        }

        /// <summary>
        /// Returns an array of <see cref="ValidationEntry"/> objects describing validation problems with current definition.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            // The entries from ConnectionProperties are appended after this object's own entries.
            System.Collections.ArrayList er = new System.Collections.ArrayList();
            
            if (Name.Length == 0)
            {
                string s = DdrResources.GetString(DdrResources.ResourceKey.EmptyRequiredProperty, "DataSource", "Name");
                er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
            }
            // A shared data source carries only a name and a reference. A connect string given
            // alongside the reference is an error.
            if (DataSourceReference != null && DataSourceReference.Length > 0)
            {
                if (ConnectionProperties != null && !ConnectionProperties.ConnectString.IsEmptyString)
                {
                    string s = DdrResources.GetString(DdrResources.ResourceKey.DataSourceReferenceGiven, Name);
                    er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
                }
            }
            // Connection properties are always validated, including for shared data sources.
            // Reading the property may create an empty ConnectionProperties instance.
            er.AddRange(this.ConnectionProperties.Validate(context));
            return (ValidationEntry[]) er.ToArray(typeof (ValidationEntry));
        }
    }

    /// <summary>
    /// Defines connection properties for accessing a data source.
    /// </summary>
    [Serializable]
    public class ConnectionProperties : IValidateable
    {
        private string _dataProvider = "";
        private ExpressionInfo _connectString = ExpressionInfo.EmptyString;
        private bool _integratedSecurity;
        private string _prompt = "";

        /// <summary>
        /// These providers cannot connect without a connect string. Other providers may leave it
        /// blank. The names are matched case-insensitively, so "sql" and "SQL" are equal.
        /// </summary>
        private bool ConnectStringEmptyError
        {
            get
            {
                if (DataProviderIs("ODBC") || DataProviderIs("ORACLE")
                    || DataProviderIs("SQL") || DataProviderIs("OLEDB"))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the value of the connection data provider.
        /// </summary>
        public string DataProvider
        {
            get { return _dataProvider; }
            set
            {
                if (value == null)
                    value = "";
                _dataProvider = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the connection string.
        /// </summary>
        public ExpressionInfo ConnectString
        {
            get { return _connectString; }
            set
            {
                // Null is stored as the empty-string expression, so Validate can call
                // IsEmptyString without a null check.
                if (value == null)
                    value = ExpressionInfo.EmptyString;
                if (_connectString != value)
                    _connectString = value;
            }
        }
        
        /// <summary>
        /// Gets or sets a Boolean flag that indicates whether to use ActiveX/COM integrated security to connect to the data source.
        /// </summary>
        public bool IntegratedSecurity
        {
            get { return _integratedSecurity; }
            set { _integratedSecurity = value; }
        }
        
        /// <summary>
        /// Gets or sets the prompt that shows in the user interface when a user will be prompted for connection credentials.
        /// </summary>
        public string Prompt
        {
            get { return _prompt; }
            set
            {
                if (value == null)
                    value = "";
                _prompt = value;
            }
        }

        /// <summary>
        /// Returns an array of <see cref="ValidationEntry"/> objects with validation errors or warnings.
        /// </summary>
        /// <returns>An array of <see cref="ValidationEntry"/> objects with validation errors or warnings, or null.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            System.Collections.ArrayList er = new System.Collections.ArrayList();

            // A connect string without a provider cannot be used. A data source with neither a
            // provider nor a connect string raises neither of these two errors.
            if (DataProvider.Length == 0 && !ConnectString.IsEmptyString)
            {
                string s = DdrResources.GetString(DdrResources.ResourceKey.EmptyRequiredProperty, "ConnectionProperties", "DataProvider");
                er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
            }
            // This error applies only when a provider is named and that provider is in the
            // ConnectStringEmptyError list.
            if (ConnectString.IsEmptyString && DataProvider.Length > 0 && ConnectStringEmptyError)
            {
                string s = DdrResources.GetString(DdrResources.ResourceKey.EmptyRequiredProperty, "ConnectionProperties", "ConnectionString");
                er.Add(new ValidationEntry(Severity.Error, s, new InvalidOperationException(s), this));
            }

            // check entered expressions
            ContextualValidationTools.CheckIfExpressionIsBad(
                this.ConnectString, er, context,
                DdrResources.ResourceKey.ExpressionNotAllowedToUseAggregatesOrFields,
                new object[] { "ConnectionProperties", "ConnectionString", this.ConnectString },
                this);
            return (ValidationEntry[])er.ToArray(typeof(ValidationEntry));
        }

        private bool DataProviderIs(string dataProviderName)
        {
            // The comparison is case-insensitive and culture-independent, so it does not depend on
            // the current thread culture.
            return string.Compare(DataProvider, dataProviderName, true, CultureInfo.InvariantCulture) == 0;
        }
    }

    /// <summary>
    /// A collection of data source definitions.
    /// </summary>
    [Serializable]
    public sealed class DataSourceCollection : Collection<DataSource>
    {
        /// <summary>
        /// Creates new instance of DataSourceCollection object.
        /// </summary>
        public DataSourceCollection()
        {
        }

        /// <summary>
        /// Converts the DataSourceCollection to an array of <see cref="DataSource"/> objects
        /// </summary>
        /// <returns></returns>
        public DataSource[] ToArray()
        {
            // Returns a snapshot array. Later changes to the collection do not affect it.
            return this.Items.ToArray();
        }
    }

    /// <summary>
    /// Contains information about query connection's prompt.
    /// </summary>
    public sealed class DataSourcePrompt
    {
        private string _prompt;
        private string _user;
        private string _password;
        private string _name;

        /// <summary>
        /// Returns name of the data source
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Returns prompt message.
        /// </summary>
        public string Prompt
        {
            get { return _prompt; }
        }

        /// <summary>
        /// Gets or sets user name.
        /// </summary>
        public string User
        {
            get { return _user; }
            set { _user = value; }
        }

        /// <summary>
        /// Gets or sets user password.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// Only this assembly creates prompts. Name and Prompt cannot be changed afterwards, while
        /// User and Password are filled in later.
        /// </summary>
        internal DataSourcePrompt(string prompt, string user, string password, string name)
        {
            this._name = name;
            this._prompt = prompt;
            this._user = user;
            this._password = password;
        }
    }

    internal sealed class DataSourcePromptCollection : System.Collections.CollectionBase
    {
        public DataSourcePrompt this[int index]
        {
            get
            {
                return List[index] as DataSourcePrompt;
            }
            set
            {
                List[index] = value;
            }
        }

        /// <summary>
        /// The name lookup is case-insensitive and returns the first match, or null when no prompt
        /// has that name. Duplicate names are not rejected.
        /// </summary>
        internal DataSourcePrompt this[string name]
        {
            get
            {
                foreach (DataSourcePrompt dsp in this.List)
                    if (System.String.Compare(dsp.Name, name, true, CultureInfo.InvariantCulture) == 0)
                        return dsp;
                return null;
            }
        }

        internal DataSourcePromptCollection()
            : base()
        {
        }

        public int Add(DataSourcePrompt value)
        {
            return this.List.Add(value);
        }

        public int IndexOf(DataSourcePrompt value)
        {
            return this.List.IndexOf(value);
        }

        public void Insert(int index, DataSourcePrompt value)
        {
            this.List.Insert(index, value);
        }

        public void Remove(DataSourcePrompt value)
        {
            this.List.Remove(value);
        }

        /// <summary>
        /// Rejects anything that is not a DataSourcePrompt, including null, before it is added or
        /// assigned. This keeps the typed indexer and ToArray consistent.
        /// </summary>
        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            if (!(value is DataSourcePrompt))
                throw new System.ArgumentException(DdrResources.GetString(DdrResources.ResourceKey.EmptyCollectionValueTypeError, typeof(DataSourcePrompt).FullName));
        }

        internal DataSourcePrompt[] ToArray()
        {
            // Copies the items from InnerList into a new typed array.
            return InnerList.ToArray(typeof(DataSourcePrompt)) as DataSourcePrompt[];
        }
    }

    /// <summary>
    /// Describes a calculated field value within a dataset or a dataregion.
    /// </summary>
    [Serializable]
    public sealed class DataValue : IValidateable
    {
        private ExpressionInfo _name = ExpressionInfo.EmptyString;
        private ExpressionInfo _value = ExpressionInfo.EmptyString;

        /// <summary>
        /// Gets or sets the expression that computes the field value.
        /// </summary>
        public ExpressionInfo Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Gets or sets the expression that determines the name of this field.
        /// </summary>
        public ExpressionInfo Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Returns an array of <see cref="ValidationEntry"/> objects describing validation problems with current definition.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new System.ArgumentNullException("context");

            System.Collections.ArrayList er = new System.Collections.ArrayList();

            // check the expression for this DataValue object
            ContextualValidationTools.CheckIfExpressionIsBad(
                this.Value, er, context,
                DdrResources.ResourceKey.BadDataValueExpression, 
                new object[] { "DataValue", "Value", this.Value.Expression },
                this);

            // check the name for this DataValue object
            ContextualValidationTools.CheckIfExpressionIsBad(
                this.Name, er, context, 
                DdrResources.ResourceKey.BadDataValueExpression,
                new object[] { "DataValue", "Name", this.Name.Expression },
                this);
            return (ValidationEntry[])er.ToArray(typeof(ValidationEntry));
        }
    }

    /// <summary>
    /// A collection of Value objects.
    /// </summary>
    [Serializable]
    public sealed class DataValueCollection : Collection<DataValue>
    {
        /// <summary>
        /// Initializes a new instance of the DataValueCollection class.
        /// </summary>
        public DataValueCollection()
        {
        }

        /// <summary>
        /// Adds the elements of the specified collection to the end of the DataValueCollection.
        /// </summary>
        public void AddRange(System.Collections.Generic.IEnumerable<DataValue> collection)
        {
            // A null source collection is ignored rather than rejected. Items are added one at a
            // time through Add.
            if(collection == null)
                return;

            foreach(var val in collection)
                Add(val);
        }
    }
}
