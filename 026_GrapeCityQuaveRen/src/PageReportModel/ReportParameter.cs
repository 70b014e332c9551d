/*
 * Describes a report parameter: data type, default values, prompt, valid values and display flags.
 * Validate adds an error for a missing name, for a Boolean parameter with several defaults, and
 * for a parameter with no way to get a value. It then sets "Owner" and "ValueKind" in the context
 * before delegating to DefaultValue and ValidValues, so those validators know which parameter and
 * which kind of list they are checking. Clone builds a new parameter through the same setters.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.QuaveRen.Core.Rdl.Serialization;

    [Serializable]
    public sealed class ReportParameter : IValidateable, ICloneable
    {
        /// <summary>
        /// A new parameter is a String, used in queries on Auto, with empty DefaultValue and
        /// ValidValues objects.
        /// </summary>
        private ReportParameterDataType _dataType = ReportParameterDataType.String;
        private DefaultValue _defaultValue = new DefaultValue();
        private string _prompt = string.Empty;
        private ValidValues _validValues = new ValidValues();
        private ReportParameterUsedInQuery _usedInQuery = ReportParameterUsedInQuery.Auto;
        private string _name = string.Empty;
        private ExpressionInfo _selectAllValue = ExpressionInfo.EmptyString;

        /// <summary>
        /// DateOnly starts true, unlike the other Boolean flags, which start false.
        /// </summary>
        public bool DateOnly { get; set; } = true;

        public ReportParameter()
        {
        }

        public ReportParameterDataType DataType
        {
            get { return _dataType; }
            set
            {
                Validator2.ValidateEnum(value, typeof (ReportParameterDataType));
                _dataType = value;
            }
        }

        public bool Nullable { get; set; }

        public DefaultValue DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        public bool AllowBlank { get; set; }

        public string Prompt
        {
            get { return _prompt; }
            set
            {
                if (value == null)
                {
                    value = "";
                }
                _prompt = value;
            }
        }

        public ValidValues ValidValues
        {
            get { return _validValues; }
            set { _validValues = value; }
        }

        public bool MultiValue { get; set; }

        public ReportParameterUsedInQuery UsedInQuery
        {
            get { return _usedInQuery; }
            set
            {
                Validator2.ValidateEnum(value, typeof (ReportParameterUsedInQuery));
                _usedInQuery = value;
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (value == null)
                {
                    value = "";
                }
                _name = value;
            }
        }

        public bool Hidden { get; set; }

        public bool Multiline { get; set; }

        public ExpressionInfo SelectAllValue
        {
            get { return _selectAllValue; }
            set { _selectAllValue = value; }
        }
        #region Validation

        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            var entries = new List<ValidationEntry>();
            #region The Name attribute may not be empty.

            // The Name setter turns null into "", so this effectively catches an empty name.
            if (String.IsNullOrEmpty(Name))
            {
                var errorText = String.Format(Rdl.AssemblyResources.Resources.MissingRequiredElement, "ReportParameter", "Name");
                {
                    entries.Add(new ValidationEntry(Severity.Error, errorText, new InvalidOperationException(errorText),
                        this));
                }
            }

            #endregion

            # region A Boolean parameter can have only a single default value.
            // For example, a Boolean parameter with DefaultValue.Values.Count of 2 gets this
            // error, while a count of 1 does not.
            if ((DataType == ReportParameterDataType.Boolean) && (DefaultValue.Values.Count > 1))
            {

                    string errorText = String.Format(Rdl.AssemblyResources.Resources.InvalidBooleanReportParameter, Name);
                    entries.Add(new ValidationEntry(Severity.Error, errorText, new InvalidOperationException(errorText),
                        this));
            }
            #endregion A Boolean parameter can have only a single default value.

            # region If there are no default values, the DefaultValue element must contain a DataSetReference element.
            var datasetRef = DefaultValue.DataSetReference;
            // A dataset reference counts as missing if it is null, or if either its DataSetName or
            // its ValueField is empty.
            var isDatasetRefEmpty = (datasetRef == null) ||
                                    (String.IsNullOrEmpty(datasetRef.DataSetName)) ||
                                    (String.IsNullOrEmpty(datasetRef.ValueField));

            // Errors only when all four hold: no literal defaults, no usable dataset reference, an
            // empty prompt, and not Nullable. For example, a Prompt of "Year" alone avoids the
            // error.
            if (((DefaultValue.Values.Count == 0) & isDatasetRefEmpty) && (String.IsNullOrEmpty(Prompt)) && Nullable == false)
            {
                {
                    string errorText = String.Format(Rdl.AssemblyResources.Resources.ReportParameterMissingDefaultValue, Name);
                    entries.Add(new ValidationEntry(Severity.Error, errorText, new InvalidOperationException(errorText),
                        this));
                }
            }

            #endregion If there are no default values, the DefaultValue element must contain a DataSetReference element.

            // Any earlier value is removed before Add, so repeated validation with the same
            // context doesn't meet an existing key.
            if (context.ContextualInformation.Contains("Owner"))
            {
                context.ContextualInformation.Remove("Owner");
            }
            context.ContextualInformation.Add("Owner", this);
            if (context.ContextualInformation.Contains("ValueKind"))
            {
                context.ContextualInformation.Remove("ValueKind");
            }
            // ValueKind is Default while DefaultValue validates and Valid while ValidValues
            // validates, so the order of these calls matters. Both keys stay in the context after
            // Validate returns.
            context.ContextualInformation.Add("ValueKind", ValueKind.Default);
            entries.AddRange(DefaultValue.Validate(context));
            if (context.ContextualInformation.Contains("ValueKind"))
            {
                context.ContextualInformation.Remove("ValueKind");
            }
            context.ContextualInformation.Add("ValueKind", ValueKind.Valid);
            entries.AddRange(ValidValues.Validate(context));

            return entries.ToArray();
        }
        #endregion

        public object Clone()
        {
            // The object initializer runs the setters again, so enum checks and null-to-""
            // handling apply. SelectAllValue is assigned directly, while ValidValues and
            // DefaultValue go through their own Clone().
            return new ReportParameter()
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
                ValidValues = ValidValues.Clone(),
                DefaultValue = DefaultValue.Clone(),
            };
        }

    }
}
