using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.BI.Data.Implementation;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Denotes the type of a report parameter.
    /// </summary>
    public enum ReportParameterDataType { String, Boolean, DateTime, Float, Integer }

    /// <summary>
    /// Denotes the type of parameters for drill-down report.
    /// </summary>
    public enum DrillthroughParameterMode { Append, Replace }

    /// <summary>
    /// Indicates whether a report parameter is used in query.
    /// </summary>
    public enum ReportParameterUsedInQuery { True, False, Auto }

    /// <summary>
    /// A ReportParameter defines a valid report parameter consisting of
    /// a data type, default values and user prompt. The user is prompted to
    /// select parameter values to be used in processing the report. Using report
    /// parameters enables users to exchange data between parent and sub reports.
    /// </summary>
    [Serializable]
    public sealed class ReportParameter : IValidateable
    {
        /// <summary>
        /// The default constructor instantiates Prompt property to empty string and sets data type to ReportParameterDataType.String
        /// </summary>
        public ReportParameter()
        {
        }

        /// <summary>
        /// Name of the report parameter.  This name is the reference that expressions
        /// use to refer to the report parameter.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // Null is stored as empty, so Name is never null and Validate reports an unset
                // name through IsNullOrEmpty.
                if (value == null)
                    value = "";
                _name = value;
            }
        }

        /// <summary>
        /// The data type of the report parameter. The type can be String, Boolean, DateTime,Float,Integer
        /// </summary>
        public ReportParameterDataType DataType
        {
            get { return _dataType; }
            set
            {
                // The value is checked against ReportParameterDataType before it is stored.
                ValidationUtils.ValidateEnum(value, typeof(ReportParameterDataType));
                _dataType = value;
            }
        }

        /// <summary>
        /// Indicates whether the report parameter can have null values. The default is false.
        /// </summary>
        public bool Nullable
        {
            get { return _nullable; }
            set { _nullable = value; }
        }

        /// <summary>
        /// DefaultValue of report parameter
        /// </summary>
        public DefaultValue DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        /// <summary>
        /// Indicates whether the report parameter can have a null or empty string value (in text box). The default is false.
        /// </summary>
        public bool AllowBlank
        {
            get { return _allowBlank; }
            set { _allowBlank = value; }
        }

        /// <summary>
        /// The prompt used when requesting user input for report
        /// parameters. At runtime, prompts exist for top-level report parameters only.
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
        /// ValidValues specifies a list of valid values for the report parameter. When
        /// valid values are provided, a combo box or list box allows the user to select valid
        /// parameter values instead of typing text.
        /// </summary>
        public ValidValues ValidValues
        {
            get { return _validValues; }
            set { _validValues = value; }
        }

        /// <summary>
        /// Indicates whether the report parameter can have multiple values. At runtime,
        /// MultiValue enables a user to provide multiple values from a list of valid values provided.
        /// The default value is false.
        /// </summary>
        public bool MultiValue
        {
            get { return _multiValue; }
            set { _multiValue = value; }
        }

        /// <summary>
        /// The UsedInQuery is a hint to an application that this parameter is used in
        /// the query (usually in a filter expression). This argument is ignored if there is no data extension interface
        /// associated with the data set. In this default case an expression like ReportParameters!MYPARAM does not get
        /// passed to the data extension and is instead handled inside the report processor.
        /// Allowed values are True, False, Auto.
        /// </summary>
        public ReportParameterUsedInQuery UsedInQuery
        {
            get { return _usedInQuery; }
            set
            {
                // The value is checked against ReportParameterUsedInQuery before it is stored.
                ValidationUtils.ValidateEnum(value, typeof(ReportParameterUsedInQuery));
                _usedInQuery = value;
            }
        }

        /// <summary>
        /// Set if report parameter is hidden. This hide parameter data on report preview.
        /// </summary>
        public bool Hidden
        {
            get { return _hidden; }
            set { _hidden = value; }
        }

        /// <summary>
        /// Indicates whether this the text box should allow multiline text input value provider. 
        /// The default is false.
        /// </summary>
        public bool Multiline
        {
            get { return _multiline; }
            set { _multiline = value; }
        }

        /// <summary>
        /// Indicates whether only the date part (or both the date and the time) will be shown in the date/time picker.
        /// </summary>
        public bool DateOnly
        {
            get { return _dateOnly; }
            set { _dateOnly = value; }
        }

        /// <summary>
        /// The value used for 'Select All' option in multi-valued parameters.
        /// </summary>
        public ExpressionInfo SelectAllValue
        {
            get { return _selectAllValue; }
            set { _selectAllValue = value; }
        }

        /// <summary>
        /// For internal use only
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            List<ValidationEntry> entries = new List<ValidationEntry>();

            if (string.IsNullOrEmpty(Name))
            {
                string message = DdrResources.GetString(DdrResources.ResourceKey.MissingRequiredStringPropertyOfNonXmlSerializableClass, "ReportParameter", "Name");
                entries.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
            }

            // A single-value parameter may hold at most one constant default, so two or more is an
            // error.
            if (!this.MultiValue && this.DefaultValue.Values.Count > 1)
            {
                string message = DdrResources.GetString(DdrResources.ResourceKey.ExpectedOneDefaultValue, Name);
                entries.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
            }

            DataSetReference dsr = this.DefaultValue.DataSetReference;
            // A data set default counts only when both DataSetName and ValueField are filled. A
            // name without a value field is treated as no source.
            bool empty = dsr == null || string.IsNullOrEmpty(dsr.DataSetName) || string.IsNullOrEmpty(dsr.ValueField);

            //NOTE: Use string.IsNullOrEmpty(Prompt)
            // .Net serialization puts empty strings to null during deserialization if nodes are missing from input XML.
            // So we can't rely on Prompt property if it was left empty.
            if (DefaultValue.Values.Count == 0
                && empty && string.IsNullOrEmpty(Prompt) && !Nullable)
            {
                // Reached when the parameter has no constant default, no usable data set default,
                // no prompt and cannot be null, so no value source exists for it.
                string message = DdrResources.GetString(DdrResources.ResourceKey.MissingPromptOrNullable, Name);
                entries.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
            }

            // Owner and ValueKind are shared entries in the context. Each is removed before Add so
            // the key holds only the value set here.
            if (context.ContextualInformation.Contains("Owner"))
                context.ContextualInformation.Remove("Owner");
            context.ContextualInformation.Add("Owner", this);

            if (context.ContextualInformation.Contains("ValueKind"))
                context.ContextualInformation.Remove("ValueKind");
            // ValueKind must read Default while DefaultValue validates and Valid while ValidValues
            // validates, so the two validation steps below depend on this order.
            context.ContextualInformation.Add("ValueKind", ValueKind.Default);

            entries.AddRange(DefaultValue.Validate(context));

            if (context.ContextualInformation.Contains("ValueKind"))
                context.ContextualInformation.Remove("ValueKind");
            context.ContextualInformation.Add("ValueKind", ValueKind.Valid);

            // Both keys stay in the context after return, with Owner set to this parameter and
            // ValueKind still set to Valid.
            entries.AddRange(ValidValues.Validate(context));

            return entries.ToArray();
        }

        /// <summary>
        /// Defaults are not nullable, single value, visible, String type, UsedInQuery Auto and
        /// DateOnly true, with an empty Name and Prompt.
        /// </summary>
        private bool _nullable = false;
        private bool _allowBlank = false;
        private bool _multiValue = false;
        private bool _hidden = false;
        private bool _multiline = false;
        private ReportParameterDataType _dataType = ReportParameterDataType.String;
        private DefaultValue _defaultValue = new DefaultValue();
        private string _prompt = string.Empty;
        private ValidValues _validValues = new ValidValues();
        private ReportParameterUsedInQuery _usedInQuery = ReportParameterUsedInQuery.Auto;
        private string _name = string.Empty;
        private bool _dateOnly = true;
        private ExpressionInfo _selectAllValue = ExpressionInfo.EmptyString;
    }

    /// <summary>
    /// DefaultValue is the default value of a report parameter.
    /// </summary>
    [Serializable]
    public sealed class DefaultValue : IValidateable
    {
        /// <summary>
        /// Create instance of DefaultValue object.
        /// </summary>
        public DefaultValue()
        {
        }

        /// <summary>
        /// Default values of report parameters reference a DataSet.
        /// </summary>
        public DataSetReference DataSetReference
        {
            get { return _dataSetReference; }
            set { _dataSetReference = value; }
        }

        /// <summary>
        /// A list of constant default values.
        /// </summary>
        public ExpressionInfoCollection Values { get { return _values; } }

        /// <summary>
        /// For internal use only
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            List<ValidationEntry> entries = new List<ValidationEntry>();

            // Constant defaults and a data set name exclude each other. A reference with only a
            // ValueField does not trigger this error.
            if (Values.Count > 0 && this.DataSetReference != null && !string.IsNullOrEmpty(this.DataSetReference.DataSetName))
            {
                string message = DdrResources.GetString(DdrResources.ResourceKey.InvalidDefaultValuesElement);
                entries.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
            }
            foreach (var value in Values)
            {
                // Empty expressions skip the expression checks below but still go through the
                // ParameterValue validation.
                if (!value.IsEmptyString)
                {
                    ContextualValidationTools.CheckIfExpressionIsBad(value, entries, context, DdrResources.ResourceKey.InvalidDefaultValuesValueValue, "DefaultValue", "Value", value.Expression, this);                    
                    // A default value must not refer to data set fields.
                    if (ExpressionsIntegration.ExpressionHelper.GetReferencedFields(value).Length > 0)
                    {
                        string message = DdrResources.GetString(DdrResources.ResourceKey.InvalidDefaultValueValuesReference);
                        entries.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
                    }
                    // Known parameter names come from the context's Parameters entry. When that
                    // entry is missing or not a StringCollection, every referenced parameter is
                    // reported as unknown.
                    StringCollection c = context.ContextualInformation["Parameters"] as StringCollection;
                    string[] referenced = ExpressionsIntegration.ExpressionHelper.GetReferencedParameters(value);
                    foreach (string parameter in referenced)
                    {
                        // One entry is added per unknown reference, so an expression naming two
                        // unknown parameters yields two errors.
                        if (c == null || !c.Contains(parameter))
                        {
                            string message = DdrResources.GetString(DdrResources.ResourceKey.UnknownParameterReference, value.Expression);
                            entries.Add(new ValidationEntry(Severity.Error, message,
                                                            new System.InvalidOperationException(message), this));
                        }
                    }
                }
                // Each default is wrapped with an empty label so the shared ParameterValue rules
                // check it the same way as a valid value.
                ParameterValue pv = new ParameterValue();
                pv.Label = ExpressionInfo.EmptyString;
                pv.Value = value;
                entries.AddRange(ParameterValue.ValidateParameterValue(context, pv));
            }
            // This runs even when Values is non-empty, so a half-filled data set reference is
            // reported alongside the conflict above.
            if (this.DataSetReference != null)
                entries.AddRange(this.DataSetReference.Validate(context));


            return entries.ToArray();
        }

        private DataSetReference _dataSetReference = new DataSetReference();
        private readonly ExpressionInfoCollection _values = new ExpressionInfoCollection();
    }

    /// <summary>
    /// DataSetReference is a reference to a DataSet and specific fields in that DataSet where the
    /// values are to be extracted from. The value of the field will be treated as a constant
    /// and will not be evaluated using the data extension interface/query parser.
    /// </summary>
    [Serializable]
    public sealed class DataSetReference : IValidateable
    {
        /// <summary>
        /// Create instance of DataSetReference
        /// </summary>
        public DataSetReference() { }

        /// <summary>
        /// The data set containing the data.
        /// </summary>
        public string DataSetName
        {
            get { return _dataSetName; }
            set
            {
                // Null is stored as empty, so DataSetName, ValueField and LabelField never return
                // null.
                if (value == null)
                    value = "";
                _dataSetName = value;
            }
        }

        /// <summary>
        /// The field name that is the value for this parameter.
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

        /// <summary>
        /// The field name that is the label to display for this parameter.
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
        /// For internal use only
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            List<ValidationEntry> entries = new List<ValidationEntry>();

            // DataSetName and ValueField must be set together or not at all. LabelField is
            // optional and not checked.
            if (!string.IsNullOrEmpty(this.ValueField) && string.IsNullOrEmpty(this.DataSetName))
            {
                string message = DdrResources.GetString(DdrResources.ResourceKey.MissingRequiredStringPropertyOfNonXmlSerializableClass, "DataSetReference", "DataSetName");
                entries.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
            }

            if (!string.IsNullOrEmpty(this.DataSetName) && string.IsNullOrEmpty(this.ValueField))
            {
                string message = DdrResources.GetString(DdrResources.ResourceKey.MissingRequiredStringPropertyOfNonXmlSerializableClass, "DataSetReference", "ValueField");
                entries.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
            }

            return entries.ToArray();
        }

        private string _dataSetName = string.Empty;
        private string _valueField = string.Empty;
        private string _labelField = string.Empty;
    }

    /// <summary>
    /// ValidValues is a list of valid values for a report parameter.
    /// </summary>
    [Serializable]
    public sealed class ValidValues : IValidateable
    {
        /// <summary>
        /// Create instance of ValidValues
        /// </summary>
        public ValidValues() { }

        /// <summary>
        /// Valid values of report parameters reference a DataSet.
        /// </summary>
        public DataSetReference DataSetReference
        {
            get { return _dataSetReference; }
            set { _dataSetReference = value; }
        }

        /// <summary>
        /// A list of constant valid values for the report parameter.
        /// </summary>
        public ParameterValueCollection ParameterValues { get { return _parameterValues; } }

        /// <summary>
        /// For internal use only
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            List<ValidationEntry> entries = new List<ValidationEntry>();

            // Constant valid values and a data set name exclude each other, as in DefaultValue.
            if (ParameterValues.Count > 0 && this.DataSetReference != null && !string.IsNullOrEmpty(this.DataSetReference.DataSetName))
            {
                string message = DdrResources.GetString(DdrResources.ResourceKey.InvalidValidValuesElement);
                entries.Add(new ValidationEntry(Severity.Error, message, new System.InvalidOperationException(message), this));
            }

            // Each constant value validates against the same context, so it sees the Owner and
            // ValueKind entries that ReportParameter set.
            foreach (ParameterValue pv in ParameterValues)
                entries.AddRange(pv.Validate(context));
            if (this.DataSetReference != null)
                entries.AddRange(this.DataSetReference.Validate(context));
            return entries.ToArray();
        }

        private DataSetReference _dataSetReference = new DataSetReference();
        private readonly ParameterValueCollection _parameterValues = new ParameterValueCollection();
    }
}
