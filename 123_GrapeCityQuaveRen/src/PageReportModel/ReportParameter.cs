using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

	/// <summary>
	/// Represents a report parameter in a report.
	/// </summary>
	[Serializable]
	public sealed class ReportParameter : IValidateable, ICloneable
    {
        /// <summary>
        /// There is no All-In-One code sample for this property.
        /// </summary>
		public bool DateOnly { get; set; } = true;

        /// <summary>
        /// Never null. The setter maps null to an empty string, which Validate then reports as a
        /// missing Name.
        /// </summary>
        private string _name = string.Empty;
		/// <summary>
		/// Gets or sets the name of the report parameter.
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

        private ReportParameterDataType _dataType = ReportParameterDataType.String;
		/// <summary>
		/// Gets or sets the data type of the report parameter.
		/// </summary>
		public ReportParameterDataType DataType
        {
            get { return _dataType; }
            set
            {
                // Rejects values that are not defined members of ReportParameterDataType.
                ArgumentValidator.ValidateEnum(value, typeof(ReportParameterDataType));
                _dataType = value;
            }
        }

		/// <summary>
		/// Gets or sets a value that indicates whether the parameter can be null.
		/// </summary>
		public bool Nullable { get; set; }

        private DefaultValue _defaultValue = new DefaultValue();
		/// <summary>
		/// Gets or sets the list of default values for the parameter. If empty, the parameter will get the value from the data source. If the report parameter is not required, the report parameter has its Nullable property set to true.
		/// </summary>
		public DefaultValue DefaultValue
        {
            get { return _defaultValue; }
            // Accepts null as given. Validate and Clone call into this value without a null check.
            set { _defaultValue = value; }
        }

		/// <summary>
		/// Gets or sets a value that indicates whether the parameter can be a zero-length string.
		/// </summary>
		public bool AllowBlank { get; set; }

        private ExpressionInfo _prompt = ExpressionInfo.EmptyString;
		/// <summary>
		/// Gets or sets a prompt for this parameter. If the prompt is not specified, use the parameter name.
		/// </summary>
		public ExpressionInfo Prompt
        {
            get { return _prompt; }
            // Null is replaced with EmptyString, so Prompt is never null.
            set { _prompt = value ?? ExpressionInfo.EmptyString; }
        }

        private ValidValues _validValues = new ValidValues();
		/// <summary>
		/// Gets or sets an object that contains a list of valid values available for the report parameter. If both an explicit list of values and a data set reference are supplied, a validation error occurs.
		/// </summary>
		public ValidValues ValidValues
        {
            get { return _validValues; }
            // Accepts null as given. Validate and Clone call into this value without a null check.
            set { _validValues = value; }
        }

		/// <summary>
		/// Gets or sets a value that indicates whether the report author can select more than one value from the list of valid values.
		/// </summary>
		public bool MultiValue { get; set; }

        private ReportParameterUsedInQuery _usedInQuery = ReportParameterUsedInQuery.Auto;
		/// <summary>
		/// Gets or sets the report parameter query usage. By default, parameters are used in queries.
		/// </summary>
		public ReportParameterUsedInQuery UsedInQuery
        {
            get { return _usedInQuery; }
            set
            {
                // Rejects values that are not defined members of ReportParameterUsedInQuery.
                ArgumentValidator.ValidateEnum(value, typeof(ReportParameterUsedInQuery));
                _usedInQuery = value;
            }
        }

		/// <summary>
		/// Gets or sets a value that indicates whether the report parameter appears in prompt areas.
		/// </summary>
		public bool Hidden { get; set; }

		/// <summary>
		/// Gets or sets a value that indicates whether the text cell in the report parameter area expands with input.
		/// </summary>
		public bool Multiline { get; set; }

		/// <summary>
		/// Gets or sets a string format used by the viewer to format the parameters value.
		/// </summary>
		public string DisplayFormat { get; set; }

        private ExpressionInfo _selectAllValue = ExpressionInfo.EmptyString;
		/// <summary>
		/// Gets or sets an expression that produces the value used to identify that the user made a select-all choice. This property is valid only for parameters that contain a set of valid values and have the MultiValue property set to True.
		/// </summary>
		public ExpressionInfo SelectAllValue
        {
            get { return _selectAllValue; }
            set { _selectAllValue = value; }
        }

        /// <summary>
        /// Validates the ReportParameter for validity and logical consistency according to the RDL specification version 2005. All validation errors are collected before the exception is thrown.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            List<ValidationEntry> errors = new List<ValidationEntry>();
            // An empty Name is an error. Validation still continues so the default and valid
            // values are checked too.
            if (string.IsNullOrEmpty(Name))
            {
                ValidationReportException validationException =
                    ValidationReportException.MissingRequiredElement("ReportParameter", "Name");
                errors.Add(new ValidationEntry(Severity.Error, validationException.Message, validationException, this));
            }
            string reportParamString = context.ContextualInformation.Contains("Owner") ? "Owner" : "Owner";
            // The entry is removed before Add, so the parameter replaces any previous owner and
            // the key never meets an existing one.
            if (context.ContextualInformation.Contains(reportParamString))
            {
                context.ContextualInformation.Remove(reportParamString);
            }
            context.ContextualInformation.Add(reportParamString, this);
            if (context.ContextualInformation.Contains("ValueKind"))
            {
                context.ContextualInformation.Remove("ValueKind");
            }
            // Nested value validators read ValueKind to tell default values from valid values. It
            // must be set to Default before DefaultValue is validated.
            context.ContextualInformation.Add("ValueKind", ValueKind.Default);
            errors.AddRange(DefaultValue.Validate(context));
            if (context.ContextualInformation.Contains("ValueKind"))
            {
                context.ContextualInformation.Remove("ValueKind");
            }
            
            // Switched to Valid before ValidValues is validated. Owner and ValueKind stay in the
            // context after this method returns.
            context.ContextualInformation.Add("ValueKind", ValueKind.Valid);
            errors.AddRange(ValidValues.Validate(context));
            return errors.ToArray();
        }

        /// <summary>
        /// Creates a complete copy of the ReportParameter object.
        /// </summary>
        /// <returns>A clone of the ReportParameter.</returns>
        public object Clone()
        {
            // ValidValues and DefaultValue are copied through their own Clone methods. All other
            // members are assigned directly.
            return new ReportParameter
            {
                AllowBlank = AllowBlank,
                Hidden = Hidden,
                Multiline = Multiline,
                Name = Name,
                Nullable = Nullable,
                Prompt = Prompt,
                DataType = DataType,
                DateOnly = DateOnly,
                MultiValue = MultiValue,
                UsedInQuery = UsedInQuery,
                SelectAllValue = SelectAllValue,
                DisplayFormat = DisplayFormat,
                ValidValues = this.ValidValues.Clone(),
                DefaultValue = this.DefaultValue.Clone()
            };
        }
    }

    /// <summary>
    /// Represents a report parameter data set in a report.
    /// </summary>
    [Serializable]
    public sealed class DataSetReference : IValidateable
    {
        private string _dataSetName = string.Empty;
        /// <summary>
        /// Gets or sets the name of the data set.
        /// </summary>
        public string DataSetName
        {
            get { return _dataSetName; }
            set
            {
                if (value == null)
                    value = "";
                _dataSetName = value;
            }
        }

        private string _valueField = string.Empty;
		/// <summary>
		/// Gets or sets the name of the field that contains the value that the parameter should have when the report is processed.
		/// </summary>
		public string ValueField
        {
            get { return _valueField; }
            set
            {
                if (value == null)
                    value = "";
                _valueField = value;
            }
        }

        private string _labelField = string.Empty;
		/// <summary>
		/// Gets or sets the name of the field that contains the label that identifies a member of the Values collection in the parameter. The label is displayed to users who are selecting parameter values.
		/// </summary>
		public string LabelField
        {
            get { return _labelField; }
            set
            {
                if (value == null)
                    value = "";
                _labelField = value;
            }
        }

        /// <summary>
        /// Validates the DataSetReference for validity and logical consistency according to the Report Definition Language (RDL) specification version 2006. All validation errors are collected before the exception is thrown.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            List<ValidationEntry> errors = new List<ValidationEntry>();
            // DataSetName and ValueField must be both set or both empty, while LabelField is
            // optional. A ValueField of "Id" with no DataSetName gives one error.
            if (!string.IsNullOrEmpty(ValueField) && string.IsNullOrEmpty(DataSetName))
            {
                ValidationReportException validationException = 
                    ValidationReportException.MissingRequiredElement("DataSetReference", "DataSetName");
                errors.Add(new ValidationEntry(Severity.Error, validationException.Message, validationException, this));
            }
            // The reverse case: a data set name without a value field.
            if (!string.IsNullOrEmpty(DataSetName) && string.IsNullOrEmpty(ValueField))
            {
                ValidationReportException validationException =
                    ValidationReportException.MissingRequiredElement("DataSetReference", "ValueField");
                errors.Add(new ValidationEntry(Severity.Error, validationException.Message, validationException, this));
            }
            return errors.ToArray();
        }
    }


    /// <summary>
    /// Represents the valid values of a report parameter.
    /// </summary>
    [Serializable]
    public sealed class ValidValues : IValidateable, ICloneable
    {
        private DataSetReference _dataSetReference = new DataSetReference();
		/// <summary>
		/// Gets or sets the data set reference element, which provides a reference to an existing data set definition.
		/// </summary>
		public DataSetReference DataSetReference
		{
			get { return _dataSetReference; }
			set { _dataSetReference = value; }
		}

		/// <summary>
		/// Gets the list of report parameter value.
		/// </summary>
		public ParameterValueCollection ParameterValues => _parameterValues;
		readonly ParameterValueCollection _parameterValues = new ParameterValueCollection();

		/// <summary>
		/// Gets a OrderBy element that provides sorting criteria to apply to valid values when they are retrieved from the data sets.
		/// </summary>
		public OrderBy OrderBy { get; } = new OrderBy();

        /// <summary>
        /// Validates the ValidValues for validity and logical consistency according to the Report Definition Language (RDL) specification version 2006. All validation errors are collected before the exception is thrown.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            List<ValidationEntry> errors = new List<ValidationEntry>();
            // Explicit values together with a data set name is an error. Each value is still
            // validated below.
            if (ParameterValues.Count > 0)
            {
                if (!string.IsNullOrEmpty(DataSetReference?.DataSetName))
                {
                    string exText = AssemblyResources.Resources.InvalidValidValuesElement;
                    errors.Add(new ValidationEntry(Severity.Error, exText, new InvalidOperationException(exText), this));
                }
            }
            foreach (ParameterValue pv in ParameterValues)
            {
                errors.AddRange(pv.Validate(context));
            }
            // DataSetReference may be null, which its setter and Clone allow. In that case only
            // the explicit values are validated.
            if (DataSetReference != null)
            {
                errors.AddRange(DataSetReference.Validate(context));
            }
            return errors.ToArray();
        }

        /// <summary>
        /// Creates a deep copy of the <see cref="ValidValues"/> object.
        /// </summary>
        /// <returns>A clone of the <see cref="ValidValues"/>.</returns>
        public ValidValues Clone()
        {
            // OrderBy is get-only, so the nested initializer fills the clone's own instance
            // instead of replacing it.
            var clone = new ValidValues
            {
                OrderBy =
                {
                    Condition = OrderBy.Condition,
                    Direction = OrderBy.Direction
                }
            };
            if (DataSetReference != null)
            {
                clone.DataSetReference = new DataSetReference
                {
                    LabelField = DataSetReference.LabelField,
                    DataSetName = DataSetReference.DataSetName,
                    ValueField = DataSetReference.ValueField
                };
            }
            else
            {
                // A null reference stays null in the clone rather than becoming an empty
                // DataSetReference.
                clone.DataSetReference = null;
            }
            // Each parameter value is cloned, so the two collections hold separate items.
            clone.ParameterValues.AddRange(_parameterValues.Select(x => x.Clone()));
            return clone;
        }

        /// <summary>
        /// The untyped ICloneable entry point forwards to the typed Clone.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
