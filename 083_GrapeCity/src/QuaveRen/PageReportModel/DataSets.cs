using System;
using System.Collections.Generic;
using System.Resources;
using System.Security.Cryptography;
using System.Text;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.Enterprise.Data.Common.UDMTypeDescriptor;
using GrapeCity.Enterprise.Data.Common.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Common;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.QueryDefinition;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// A query is used to define queries for data sets.
    /// </summary>
    [System.Serializable]
    public class Query : IValidateable
    {
        private QueryCommandType _commandType;
        private int _timeout;
        /// <summary>
        /// DataSourceName defaults to an empty string and its setter turns null into an empty
        /// string, so Validate can read Length directly.
        /// </summary>
        private string _dataSourceName = "";
        /// <summary>
        /// CommandText defaults to the empty expression, but its setter stores whatever it is
        /// given, null included.
        /// </summary>
        private ExpressionInfo _commandText = ExpressionInfo.EmptyString;
        private readonly QueryParameterCollection _queryParameters = new QueryParameterCollection();

        /// <summary>
        /// Creates a <see cref="Query"/> object with default values.
        /// </summary>
        public Query()
        {
        }

        /// <summary>
        /// Gets or sets the query's data source name
        /// </summary>
        public string DataSourceName
        {
            get { return this._dataSourceName; }
            set
            {
                if (value == null) value = "";
                this._dataSourceName = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="Query"/> type.
        /// </summary>
        /// <value>A <see cref="QueryCommandType"/> that specifies the treatment expected for the query.</value>
        public QueryCommandType CommandType
        {
            get { return this._commandType; }
            set
            {
                // Enum values are validated before they are stored, so an undefined value never
                // reaches the field.
                ValidationUtils.ValidateEnum(value, typeof(QueryCommandType));
                this._commandType = value;
            }
        }

        /// <summary>
        /// Gets or sets the query command.
        /// </summary>
        /// <value>
        /// A <see cref="ExpressionInfo"/> that specifies the query to be executed by the data provider.
        /// </value>
        public ExpressionInfo CommandText
        {
            get { return this._commandText; }
            set { this._commandText = value; }
        }

        /// <summary>
        /// Gets the collection of <see cref="QueryParameter"/> objects specified with
        /// the query.
        /// </summary>
        public QueryParameterCollection QueryParameters
        {
            get { return this._queryParameters; }
        }

        /// <summary>
        /// Gets or sets the timeout for the query.
        /// </summary>
        /// <value>An Integer value specifying the query timeout in seconds.</value>
        public int Timeout
        {
            get { return this._timeout; }
            set
            {
                // The timeout is validated by ValidationUtils before it is stored.
                ValidationUtils.ValidateInteger(value);
                this._timeout = value;
            }
        }

        /// <summary>
        /// Validates the property values for the <see cref="Query"/> and its sub-items.
        /// </summary>
        /// <param name="context">A <see cref="ValidationContext"/> containing context information used for validation.</param>
        /// <returns>An array of <see cref="ValidationEntry"/> messages.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null) throw new ArgumentNullException("context");

            List<ValidationEntry> list = new List<ValidationEntry>();
            // An empty data source name is an error, but the command text and parameters are still
            // checked.
            if (DataSourceName.Length == 0)
            {
                string text = DdrResources.GetString(
                    DdrResources.ResourceKey.RequiredPropertyNotSpecified,
                    "Query", "DataSourceName");
                list.Add(new ValidationEntry(Severity.Error, text, new InvalidOperationException(text), this));
            }
            // A malformed command text is added to the same list, with the "Query" and
            // "CommandText" arguments for the message.
            ContextualValidationTools.CheckIfExpressionIsBad(
                CommandText,
                list,
                context,
                DdrResources.ResourceKey.BadExpression,
                new object[] { "Query", "CommandText", CommandText },
                this);

            foreach (QueryParameter queryParameter in QueryParameters)
            {
                list.AddRange(queryParameter.Validate(context));
            }
            return list.ToArray();
        }
    }

    /// <summary>
    /// A field is used to define columns for data sets.
    /// </summary>
    [System.Serializable]
    public class Field : IValidateable
    {
        private string _dataField = "";
        private ExpressionInfo _value = ExpressionInfo.EmptyString;
        private string _name = "";

        /// <summary>
        /// Creates a <see cref="Field"/> object with default values.
        /// </summary>
        public Field()
        {
        }

        /// <summary>
        /// Creates a <see cref="Field"/> object with the desired name, dataField, and value.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="dataField"></param>
        /// <param name="value"></param>
        public Field(string name, string dataField, ExpressionInfo value)
        {
            // A null value becomes the empty expression, while name and dataField are stored as
            // given, even when null.
            if (value == null) value = ExpressionInfo.EmptyString;
            this._name = name;
            this._dataField = dataField;
            this._value = value;
        }

        /// <summary>
        /// Gets or sets the DataField name for the <see cref="Field"/>.
        /// </summary>
        public string DataField
        {
            get { return this._dataField; }
            set
            {
                if (value == null) value = "";
                this._dataField = value;
            }
        }

        /// <summary>
        /// Gets or sets the Value for the <see cref="Field"/>.
        /// </summary>
        /// <value>A <see cref="ExpressionInfo"/> containing an expression that specifies a value for this <see cref="Field"/>.</value>
        public ExpressionInfo Value
        {
            get { return this._value; }
            set{
                if (value == null) value = ExpressionInfo.EmptyString;
                this._value = value;
            }
        }

        /// <summary>
        /// Gets or sets a logical name for the <see cref="Field"/> on the client. This name can be the same or different from the DataField value.
        /// </summary>
        public string Name
        {
            get { return this._name; }
            set
            {
                if (value == null) value = "";
                this._name = value;
            }
        }

        #region Validation

        /// <summary>
        /// Validates the property values for the <see cref="Field"/>.
        /// </summary>
        /// <param name="context">A <see cref="ValidationContext"/> containing context information used for validation.</param>
        /// <returns>An array of <see cref="ValidationEntry"/> messages.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null) throw new ArgumentNullException("context");

            List<ValidationEntry> list = new List<ValidationEntry>();
            // Despite the names, isDataField is true when DataField is empty and hasDefinedValue
            // is true when Value is empty.
            bool isDataField = string.IsNullOrEmpty(DataField);
            bool hasDefinedValue = Value == null || Value.IsEmptyString;
            // A field needs exactly one of DataField or Value: both empty or both set is an error,
            // and only one set passes.
            if ((isDataField && hasDefinedValue) || (!isDataField && !hasDefinedValue))
            {
                string text = DdrResources.GetString(
                    DdrResources.ResourceKey.MustHaveValueOrDataFieldForField,
                    Name);
                list.Add(new ValidationEntry(Severity.Error, text, new InvalidOperationException(text), this));
            }
            ContextualValidationTools.CheckIfExpressionIsBad(
                Value,
                list,
                context,
                DdrResources.ResourceKey.BadExpressionForField,
                new object[] { "Field", Name, Value },
                this);

            // An aggregate in a field's Value gives a warning, not an error, and is only looked
            // for when Value is not empty.
            if (Value != null && !Value.IsEmptyString && GrapeCity.BI.Data.Implementation.ExpressionsIntegration.ExpressionHelper.GetAggregates(Value).Length > 0)
            {
                // Aggregates in a field expression are reported as a warning
                string text = DdrResources.GetString(
                    DdrResources.ResourceKey.AggregateInExpressionForField,
                    Name,
                    this.Value);
                list.Add(new ValidationEntry(Severity.Warning, text, new InvalidOperationException(text), this));
            }
            return list.ToArray();
        }
        #endregion //Validation
    }
}
