using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.Expressions.ExpressionObjectModel
{
    /// <summary>
    /// This class contains all the information belonging to a parameter.
    /// </summary>
    public sealed partial class Parameter
    {
        /// <summary>
        /// Specifies the modifiers for the paramter.
        /// </summary>
        [Flags]
        private enum ParameterFlags
        {
            /// <summary>
            /// The parameter can be multi-line.
            /// </summary>
            Multiline = 1,
            /// <summary>
            /// The parameter may only contain date component.
            /// </summary>
            DateOnly = 1 << 1,
            /// <summary>
            /// The parameter may contain a blank value.
            /// </summary>
            AllowBlank = 1 << 2,
            /// <summary>
            /// The parameter is not shown to the user.
            /// </summary>
            Hidden = 1 << 3,
            /// <summary>
            /// The parameter is nullable.
            /// </summary>
            Nullable = 1 << 4,
            /// <summary>
            /// The parameter is a multi-value parameter.
            /// </summary>
            MultiValue = 1 << 5,
            /// <summary>
            /// The parameter is used by queries
            /// </summary>
            UsedInQuery = 1 << 6
        }

        /// <summary>
        /// Supplies the dynamic values for this parameter; when null, ValidateAndUpdateDependents
        /// clears valid, default and current values and fills none back.
        /// </summary>
        private readonly IParameterInfo _parameterInfo;
        /// <summary>
        /// When set, the RDL definition wins over _name, _prompt and _flags for every descriptive
        /// property; those fields matter only for parameters built through Create.
        /// </summary>
        private readonly ReportParameter _rdlParameter;
        /// <summary>
        /// Holds the error found by this class's own checks; NoErrors hands ValidationState and
        /// IsValid over to _validator.
        /// </summary>
        private ParameterValidationError _validationState;

        private readonly string _name;
        private readonly string _prompt;
        private readonly ParameterFlags _flags;

        private readonly ParameterType _dataType = ParameterType.String;
        private readonly ParameterValueCollection _defaultValue = new ParameterValueCollection();
        private readonly ParameterValueCollection _validValues = new ParameterValueCollection();
        private readonly IParameterValidator _validator = new ParameterValidator();

        private ParameterState _state = ParameterState.MissingValidValue;

        private readonly ParameterCollection _myDependencies = new ParameterCollection();
        private readonly ParameterCollection _dependentOnMe = new ParameterCollection();

        /// <summary>
        /// This initializer is replaced in the RDL constructor so the collection gets the
        /// MultiValue setting; the private constructor keeps this single-value one.
        /// </summary>
        private readonly ParameterValueCollection _values = new ParameterValueCollection();
        /// <summary>
        /// Stays null when the RDL gives no select-all expression or an empty-string one, so
        /// callers can tell "no select-all option" from a select-all value that is an empty string.
        /// </summary>
        private readonly ParameterValue _selectAllValue; // use null instead of empty string as value here

        private string _errorMessage = string.Empty;

        public Parameter(ReportParameter rParameter, IParameterInfo parameterInfo)
        {
            // The Changed handler is attached after the replacement, because one attached to the
            // field initializer's collection would never fire.
            _values = new ParameterValueCollection(rParameter.MultiValue);
            // Any change to the values runs Validate, so every Add, Clear or AddRange can change
            // state and cascade to dependents.
            _values.Changed += values_Changed;
            _rdlParameter = rParameter;
            _parameterInfo = parameterInfo;
            _name = rParameter.Name;
            _prompt = rParameter.Prompt;
            // Any data type not listed here, including string, maps to String.
            switch (rParameter.DataType)
            {
                case ReportParameterDataType.Boolean:
                    _dataType = ParameterType.Boolean;
                    break;
                case ReportParameterDataType.Integer:
                    _dataType = ParameterType.Integer;
                    break;
                case ReportParameterDataType.Float:
                    _dataType = ParameterType.Float;
                    break;
                case ReportParameterDataType.DateTime:
                    _dataType = ParameterType.DateTime;
                    break;
                default:
                    _dataType = ParameterType.String;
                    break;
            }
            // Matches only a non-empty ExpressionInfo; any other kind of SelectAllValue, or null,
            // leaves _selectAllValue null.
            if(rParameter.SelectAllValue is ExpressionInfo { IsEmptyString: false })
                _selectAllValue = new ParameterValue(this) { Value = ReportEval.Evaluate(rParameter.SelectAllValue, null) };
        }

        /// <summary>
        /// No _rdlParameter is set, so every flag-based property reads from _flags instead.
        /// </summary>
        private Parameter(string name, string prompt, ParameterFlags flags, ParameterType dataType, ParameterState state)
        {
            _name = name;
            _prompt = prompt;
            _flags = flags;
            _dataType = dataType;
            _state = state;
            // _values keeps its single-value initializer here even when the MultiValue flag is
            // set; only CurrentValue's setter builds a multi-value collection.
            _values.Changed += values_Changed;
        }

        /// <summary>
        /// Creates a parameter that does not come from an RDL file.
        /// </summary>
        /// <param name="name">The parameter's name.</param>
        /// <param name="prompt">The parameter's prompt.</param>
        /// <param name="dataType">The data type of the parameter</param>
        /// <param name="state">The parameter's initial state.</param>
        /// <param name="nullable">Indicates that null is a valid value.</param>
        /// <param name="allowBlank">Indicates that empty string is a valid value.</param>
        /// <param name="hidden">Indicates that the value for the parameter is not to be prompted.</param>
        /// <param name="multiValue">Multi-value parameter</param>
        /// <param name="usedInQuery">Parameter used by queries</param>
        /// <param name="multiline">Indicates whether parameter is multi-line. Use only with string parameters.</param>
        /// <param name="dateOnly">Indicates whether DateTime parameter should only contain Date part.</param>
        public static Parameter Create(string name, string prompt, ParameterType dataType, ParameterState state, bool nullable, bool allowBlank, bool hidden, bool multiValue, bool usedInQuery, bool multiline, bool dateOnly)
        {
            // Starts with no flags set, so each false argument leaves its bit clear.
            ParameterFlags flags = 0;
            if (dateOnly) flags |= ParameterFlags.DateOnly;
            if (multiline) flags |= ParameterFlags.Multiline;
            if (usedInQuery) flags |= ParameterFlags.UsedInQuery;
            if (multiValue) flags |= ParameterFlags.MultiValue;
            if (hidden) flags |= ParameterFlags.Hidden;
            if (nullable) flags |= ParameterFlags.Nullable;
            if (allowBlank) flags |= ParameterFlags.AllowBlank;
            return new Parameter(name, prompt, flags, dataType, state);
        }
        /// <summary>
        /// Indicates whether a parameter should be displayed with multiple lines
        /// for data entry.
        /// </summary>
        public bool Multiline
        {
            get
            {
                return (_rdlParameter != null)
                    ? _rdlParameter.Multiline
                    : (_flags & ParameterFlags.Multiline) != 0;
            }
        }

        /// <summary>
        /// Indicates whether a date only should be taken as an input.
        /// </summary>
        public bool DateOnly
        {
            get
            {
                return (_rdlParameter != null)
                    ? _rdlParameter.DateOnly
                    : (_flags & ParameterFlags.DateOnly) != 0;
            }
        }
        /// <summary>
        /// Indicates whether an parameter allows blank strings.
        /// </summary>
        public bool AllowBlank
        {
            get
            {
                return (_rdlParameter != null)
                    ? _rdlParameter.AllowBlank
                    : (_flags & ParameterFlags.AllowBlank) != 0;
            }
        }

        /// <summary>
        /// The data type of the parameter
        /// </summary>
        public ParameterType DataType
        {
            get { return _dataType; }
        }

        /// <summary>
        /// Returns all default values if any.
        /// </summary>
        public ParameterValueCollection DefaultValues
        {
            get
            {
                return _defaultValue;
            }
        }

        internal void SetDefaultValues(IEnumerable<ParameterValue> defaultValues)
        {
            // Clears first, so the call replaces the defaults rather than adding to them.
            ResetDefaultValues();

            foreach (var defaultValue in defaultValues)
            {
                _defaultValue.Add(defaultValue);
            }
        }

        internal void ResetDefaultValues()
        {
            _defaultValue.Clear();
        }
        /// <summary>
        /// Gets other parameters that depend on this parameter
        /// </summary>
        public ParameterCollection DependentParameters
        {
            get { return _dependentOnMe; }
        }
        
        internal ReportParameter RdlParameter
        {
            get { return _rdlParameter; }
        }

        /// <summary>
        /// Gets other parameters that this parameter depends on.
        /// </summary>
        internal ParameterCollection MyDependencies
        {
            get { return _myDependencies; }
        }

        /// <summary>
        /// Ignores duplicates, so repeated dependency wiring leaves one link per parameter.
        /// </summary>
        internal void SetMyDependentParameter(Parameter dependentParameter)
        {
            if (!_myDependencies.Contains(dependentParameter))
                _myDependencies.Add(dependentParameter);
        }

        internal void SetDependentOnMeParameter(Parameter dependentParameter)
        {
            if (!_dependentOnMe.Contains(dependentParameter))
                _dependentOnMe.Add(dependentParameter);
        }

        /// <summary>
        /// Returns true if this parameter accepts multiple values.
        /// </summary>
        public bool MultiValue
        {
            get
            {
                return (_rdlParameter != null)
                    ? _rdlParameter.MultiValue
                    : (_flags & ParameterFlags.MultiValue) != 0;
            }
        }

        /// <summary>
        /// The name of the parameter
        /// </summary>
        public string Name
        {
            get { return _rdlParameter == null ? _name : _rdlParameter.Name; }
        }

        /// <summary>
        /// Indicates whether this parameter accepts null (Nothing) values.
        /// </summary>
        public bool Nullable
        {
            get
            {
                return (_rdlParameter != null)
                    ? _rdlParameter.Nullable
                    : (_flags & ParameterFlags.Nullable) != 0;
            }
        }

        /// <summary>
        /// Indicates whether this parameter should be hidden from the user.
        /// If False, the user will be prompted for a valid value otherwise the default value will be used.
        /// </summary>
        public bool Hidden
        {
            get 
            {
                return (_rdlParameter != null)
                    ? _rdlParameter.Hidden
                    : (_flags & ParameterFlags.Hidden) != 0;
            }
        }

        /// <summary>
        /// The name used to prompt the user for a value when <see cref="PromptUser"/> is True
        /// </summary>
        public string Prompt
        {
            get { return _rdlParameter == null ? _prompt : _rdlParameter.Prompt; }
        }

        /// <summary>
        /// Indicates whether this parameter should prompt the user for a value.
        /// </summary>
        public bool PromptUser
        {
            // A null or empty prompt means the user is not asked; Validate then treats the
            // parameter like a hidden one.
            get { return !string.IsNullOrEmpty(Prompt); }
        }

        /// <summary>
        /// Indicates the validity of the parameter.
        /// </summary>
        public ParameterState State
        {
            get { return _state; }
        }

        /// <summary>
        /// Sets parameter state.
        /// </summary>
        internal void SetState(ParameterState state)
        {
            _state = state;
        }

        /// <summary>
        /// Gets a value indicating whether the parameter is used by queries.
        /// </summary>
        public bool QueryParameter
        {
            get
            {
                return _rdlParameter != null
                    ? _rdlParameter.UsedInQuery == ReportParameterUsedInQuery.True
                    : (_flags & ParameterFlags.UsedInQuery) != 0;
            }
        }

        /// <summary>
        /// Returns all valid values for this parameter.
        /// </summary>
        public ParameterValueCollection ValidValues
        {
            get
            {
                return _validValues;
            }
        }
        /// <summary>
        /// True once values are loaded, or when the RDL names a dataset or lists static values even
        /// though none are loaded yet.
        /// </summary>
        public bool DefinesValidValues
        {
            get
            {
                if (_validValues.Count > 0)
                    return true;
                if (_rdlParameter != null && _rdlParameter.ValidValues != null)
                {
                    if (_rdlParameter.ValidValues.DataSetReference != null && !string.IsNullOrEmpty(_rdlParameter.ValidValues.DataSetReference.DataSetName))
                        return true;
                    if (_rdlParameter.ValidValues.ParameterValues != null && _rdlParameter.ValidValues.ParameterValues.Count > 0)
                        return true;
                }
                return false;
            }
        }
        
        /// <summary>
        /// Each Add here goes into _validValues, not _values, so it does not fire values_Changed.
        /// </summary>
        internal void SetValidValues(IEnumerable<ParameterValue> validValues)
        {
            ResetValidValues();

            foreach (var validValue in validValues)
            {
                _validValues.Add(validValue);
            }
        }

        internal void ResetValidValues()
        {
            _validValues.Clear();
        }

        private ParameterValue ParameterValue
        {
            // With no values a new unattached ParameterValue is returned, so reads give its
            // defaults and writes are lost unless the caller adds it to _values.
            get { return _values.Count == 0 ? new ParameterValue(this) : _values[0]; }
        }

        /// <summary>
        /// The current value of this parameter.
        /// </summary>
        public object CurrentValue
        {
            get
            {
                if (!MultiValue)
                    return ParameterValue.Value;

                object[] values = ValuesArray;
                // A multi-value parameter with no values reports null rather than an empty array.
                return (values.Length > 0) ? values : null;                
            }
            set
            {
                if (!MultiValue)
                {
                    // The value is set before the Add, so Validate runs once on the complete
                    // value; when one already exists it is changed in place and the collection
                    // fires nothing.
                    var param = ParameterValue;
                    param.Value = value;
                    if (_values.Count == 0)
                        _values.Add(param);
                }
                else
                {
                    var valueCollection = new ParameterValueCollection(true);
                    // A non-array value, including a single scalar, is treated as no values and
                    // clears the parameter.
                    valueCollection.AddRange((value as object[] ?? Enumerable.Empty<object>()).Select(v => new ParameterValue(this) { Value = v }).ToArray());
                    SetValues(valueCollection);
                }
            }
        }

        /// <summary>
        /// Returns the value for "Select All" option
        /// </summary>
        public ParameterValue SelectAllValue => _selectAllValue;

        /// <summary>
        /// Gets or sets the <see cref="GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.Parameter"/> label
        /// </summary>
        public string Label
        {
            get
            {
                return ParameterValue.Label;
            }
            set
            {
                ParameterValue parameterValue = ParameterValue;
                string label = value;
                parameterValue.Label = label;
                // Only the first value's label is set; the rest keep theirs.
                if (_values.Count == 0)
                    _values.Add(parameterValue);
            }
        }

        /// <summary>
        /// Indicates whether <see cref="GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.Parameter"/> label specified
        /// </summary>
        internal bool HasLabel => ParameterValue.HasLabel;

        /// <summary>
        /// Clear and AddRange each raise Changed, so Validate runs on the emptied collection before
        /// the new values arrive.
        /// </summary>
        internal void SetValues(ParameterValueCollection values)
        {
            _values.Clear();
            _values.AddRange(values.Cast<ParameterValue>().ToArray());
        }
        /// <summary>
        /// Gets the value collection of the parameter.
        /// </summary>
        public ParameterValueCollection Values
        {
            get
            {
                return _values;
            }
        }

        /// <summary>
        /// The values currently assigned to this parameter in the form of an array.
        /// If the parameter is single-value, the array will only have 1 item.  An empty
        /// array means this parameter is a null (nothing) value.
        /// </summary>
        public object[] ValuesArray
        {
            get
            {
                object[] values = new object[_values.Count];
                for (int i = 0; i < _values.Count; ++i)
                {
                    values[i] = _values[i].Value;
                }
                return values;
            }
        }

        /// <summary>
        /// The labels of the values currently assigned to this parameter.
        /// <seealso cref="GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.Parameter.ValuesArray"/>.
        /// </summary>
        public string[] LabelsArray
        {
            get
            {
                var values = new string[_values.Count];
                for (int i = 0; i < _values.Count; ++i)
                {
                    values[i] = _values[i].Label;
                }
                return values;
            }
        }

        /// <summary>
        /// Determines whether the parameter value are valid
        /// </summary>
        internal void Validate()
        {
            // A parameter with values is type-checked and then run through the validator; one
            // without values is judged on Nullable, AllowBlank and whether it prompts.
            if (_values != null && _values.Count != 0)
            {
                foreach (ParameterValue value in _values)
                {
                    // Attaches each value to this parameter before the validator reads it.
                    value.Parameter = this;
                    // Null and DBNull are checked only for single-value parameters; a multi-value
                    // list may hold null entries without error here.
                    if (!MultiValue && (value.Value == null || value.Value is DBNull) && !Nullable)
                    {
                        // Only HasValidValue drops to MissingValidValue;
                        // HasOutstandingDependencies and other states are left alone.
                        if (_state == ParameterState.HasValidValue)
                            _state = ParameterState.MissingValidValue;
                        // Only direct dependents are reset; their own dependents are left
                        // untouched on this path.
                        foreach (Parameter param in DependentParameters)
                        {
                            param.ResetValidValues();
                            param.ResetDefaultValues();
                            param.SetState(ParameterState.HasOutstandingDependencies);
                        }
                        _errorMessage = Rendering.Properties.Resources.NullValueAssignedToNonNullableParameter;
                        _validationState = ParameterValidationError.NullValueAssignedToNonNullableParameter;
                        return;
                    }
                    //empty value can be different from null value in string type parameter
                    if (!MultiValue && _dataType == ParameterType.String && value.Value != null
                        && value.Value.ToString() == string.Empty && !AllowBlank && !Nullable)
                    {
                        if (_state == ParameterState.HasValidValue)
                            _state = ParameterState.MissingValidValue;
                        foreach (Parameter param in DependentParameters)
                        {
                            param.ResetValidValues();
                            param.ResetDefaultValues();
                            param.SetState(ParameterState.HasOutstandingDependencies);
                        }
                        _errorMessage = Rendering.Properties.Resources.BlankValueAssignedToNonBlankParameter;
                        _validationState = ParameterValidationError.BlankValueAssignedToNonBlankParameter;
                        return;
                    }
                    if ((value.Value != null) && !(value.Value is DBNull))
                    {
                        bool isValid = true;
                        // Type checks use the runtime type of the value, so "5" given to an
                        // Integer parameter is rejected; values must be converted first with
                        // ConvertValueToDataType.
                        ParameterType parameterType = DetermineParameterType(value.Value);
                        switch (_dataType)
                        {
                            case ParameterType.Boolean:
                                isValid = parameterType == ParameterType.Boolean;
                                break;
                            case ParameterType.String:
                                isValid = parameterType == ParameterType.String;
                                break;
                            case ParameterType.Float:
                                isValid = parameterType == ParameterType.Float;
                                break;
                            case ParameterType.DateTime:
                                isValid = parameterType == ParameterType.DateTime;
                                break;
                            case ParameterType.Integer:
                                isValid = parameterType == ParameterType.Integer;
                                break;
                            default:
                                isValid = false;
                                break;
                        }
                        if (!isValid)
                        {
                            if (_state == ParameterState.HasValidValue)
                                _state = ParameterState.MissingValidValue;
                            foreach (Parameter param in DependentParameters)
                            {
                                param.ResetValidValues();
                                param.ResetDefaultValues();
                                param.SetState(ParameterState.HasOutstandingDependencies);
                            }
                            _errorMessage = Rendering.Properties.Resources.InvalidDataTypeForParameter;
                            _validationState = ParameterValidationError.InvalidDataTypeForParameter;
                            return;
                        }
                    }
                }

                // Clears the local error before the validator runs so ErrorMessage and
                // ValidationState come from the validator.
                _errorMessage = string.Empty;
                _validationState = ParameterValidationError.NoErrors;
                _validator.Validate(new ParameterValidationContext(this));
                if (_validator.IsValid)
                {
                    _state = ParameterState.HasValidValue;
                    // On success all transitive dependents, not only direct ones, are cleared and
                    // reloaded; Values.Clear fires their own Validate before the reload.
                    UpdateDependencies(this, param =>
                    {
                        param.SetState(ParameterState.MissingValidValue);
                        param.Values.Clear();
                        param.ValidateAndUpdateDependents();
                    }, false, null);
                    return;
                }
                // A parameter still waiting on its own dependencies keeps that state and does not
                // reset its dependents.
                if (_state == ParameterState.HasOutstandingDependencies) return;

                _state = ParameterState.MissingValidValue;

                UpdateDependencies(this, param =>
                {
                    param.ResetValidValues();
                    param.ResetDefaultValues();
                    param.SetState(ParameterState.HasOutstandingDependencies);
                }, false, null);
                return;
            }

            // With no values, a parameter waiting on dependencies stays as it is.
            if (_state == ParameterState.HasOutstandingDependencies) return;

            // Blank only counts as a value for String parameters, whatever AllowBlank says for
            // other types.
            bool allowBlank = _dataType == ParameterType.String && AllowBlank;
            // A hidden or non-prompting parameter with no value is valid when it accepts null or
            // blank, since the user is never asked for one.
            if (!PromptUser || Hidden)
            {
                if (Nullable || allowBlank)
                {
                    // Returns early only when already valid; dependents are then left alone.
                    if (_state == ParameterState.HasValidValue && (_validator == null || _validator.IsValid))
                        return;
                    _state = ParameterState.HasValidValue;
                    _validationState = ParameterValidationError.NoErrors;
                    _validator.Validate(new ParameterValidationContext(this));
                    return;
                }
            }
            // Re-runs validation only when the state changes or the validator last failed;
            // dependents below are reset either way.
            if (_state != ParameterState.MissingValidValue || (_validator != null && !_validator.IsValid))
            {
                _state = ParameterState.MissingValidValue;
                _validationState = ParameterValidationError.NullValueAssignedToNonNullableParameter;
                _validator.Validate(new ParameterValidationContext(this));
                // A nullable or blank-accepting prompting parameter is also valid when empty, once
                // the validator passes.
                if (_validator.IsValid && (Nullable || allowBlank))
                {
                    _state = ParameterState.HasValidValue;
                    _validationState = ParameterValidationError.NoErrors;
                }
            }

            UpdateDependencies(this, param =>
            {
                param.ResetValidValues();
                param.ResetDefaultValues();
                param.SetState(ParameterState.HasOutstandingDependencies);
            }, false, null);
        }

        /// <summary>
        /// Walks dependents depth first; checkedParameters visits each parameter once, so cycles
        /// and diamond-shaped dependencies do not recurse forever. The starting parameter is
        /// changed only when updateSelf is true.
        /// </summary>
        private static void UpdateDependencies(Parameter parameter, Action<Parameter> action, bool updateSelf,
            ICollection<Parameter> checkedParameters)
        {
            if (parameter != null)
            {
                if (updateSelf)
                    action.Invoke(parameter);
                if (checkedParameters == null)
                    checkedParameters = new HashSet<Parameter>();
                foreach (Parameter param in parameter.DependentParameters)
                {
                    if (!checkedParameters.Contains(param))
                    {
                        checkedParameters.Add(param);
                        UpdateDependencies(param, action, true, checkedParameters);
                    }
                }
            }
        }

        /// <summary>
        /// Indicates the outcome of the validation. If <see cref="State"/> is <see cref="ParameterState.HasValidValue"/>,
        /// this value will be <see cref="ParameterValidationError.NoErrors"/>
        /// </summary>
        public ParameterValidationError ValidationState
        {
            get
            {
                switch (_validationState)
                {
                    case ParameterValidationError.NoErrors:
                        // NoErrors means this class found nothing, so the validator's verdict is
                        // reported instead.
                        return _validator != null ? _validator.ValidationState : ParameterValidationError.NoErrors;
                    default:
                        return _validationState;
                }
            }
        }

        /// <summary>
        /// If the parameter validation fails, this message will be set.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                if (!string.IsNullOrEmpty(_errorMessage))
                    return _errorMessage;
                return _validator != null ? _validator.ErrorMessage : string.Empty;
            }
        }

        /// <summary>
        /// Indicates whether the parameter value is valid.
        /// </summary>
        internal bool IsValid
        {
            get
            {
                switch (_validationState)
                {
                    case ParameterValidationError.NoErrors:
                        // The state fallback applies only when there is no validator.
                        return _validator != null ? _validator.IsValid : _state == ParameterState.HasValidValue;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Reloads this parameter's values only when all its dependencies hold valid values;
        /// otherwise it is marked as waiting.
        /// </summary>
        internal void ValidateAndUpdateDependents()
        {
            var parametersStates =
                from parameter in _myDependencies
                where parameter.State != ParameterState.HasValidValue
                select parameter.State;

            if (parametersStates.Any())
            {
                SetState(ParameterState.HasOutstandingDependencies);
                return;
            }
            // Neither state reloads; DynamicValuesUnavailable stays until something else sets the
            // state.
            if (_state == ParameterState.DynamicValuesUnavailable) return;
            if (_state == ParameterState.HasOutstandingDependencies) return;

            _validValues.Clear();
            // Clearing values fires Validate on the now-empty parameter before the values are
            // resolved again.
            _values.Clear();
            _defaultValue.Clear();

            if (_parameterInfo != null)
                _parameterInfo.ResolveParameterValues(this);
        }

        /// <summary>
        /// Returns the value converted to the parameter's type; on failure errorOccured is true and
        /// the value comes back unconverted.
        /// </summary>
        internal static object ConvertValueToDataType(Parameter parameter, object value, out bool errorOccured)
        {
            errorOccured = false;
            ParameterType parameterType = DetermineParameterType(value);
            ParameterType targetType = parameter.DataType;

            switch (targetType)
            {
                // DateTime always goes through conversion even when the types match, so DateOnly
                // can strip the time part.
                case ParameterType.DateTime:
                    break;
                default:
                {
                    if (parameterType == targetType)
                        return value;
                    break;
                }
            }

            if (parameter.DataType != ParameterType.String)
            {
                // Null or empty strings cannot become a non-string type; for String, null falls
                // through to ToString and throws NullReferenceException, which is not caught.
                if (value == null || (value is string && string.IsNullOrEmpty(value.ToString())))
                {
                    errorOccured = true;
                    Trace.TraceError("Could not convert value '{0}' (type:'{1}') to type '{2}'.", new object[] { value, value == null ? "{null}" : "{empty}", parameter.DataType });
                    return value;
                }
            }

            try
            {
                switch (parameter.DataType)
                {
                    case ParameterType.String:
                        value = value.ToString();
                        break;
                    case ParameterType.Integer:
                        // Convert rounds fractional input to even, so 2.5 becomes 2 and 3.5
                        // becomes 4; this overload uses the current culture for strings.
                        value = Convert.ToInt64(value);
                        break;
                    case ParameterType.Float:
                        // InvariantCulture makes "1.5" parse as one and a half whatever the
                        // machine's culture.
                        value = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                        break;
                    case ParameterType.DateTime:
                        value = parameter.DateOnly ? Convert.ToDateTime(value, CultureInfo.InvariantCulture).Date : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                        break;
                    case ParameterType.Boolean:
                        // Only strings are converted; a non-string Boolean input comes back
                        // unchanged without errorOccured being set.
                        if (value is string)
                        {   
                            try
                            {
                                value = Convert.ToBoolean(value);
                            }
                            catch (FormatException)
                            {
                                // RDL standard allows alternative true values, exentions of the XML standard, but not found in .NET
                                if (value.ToString().Equals("yes", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    value = true;
                                }
                                else if (value.ToString()
                                    .Equals("no", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    value = false;
                                }
                            }
                        }
                        break;
                }
            }
            catch (InvalidCastException)
            {
                errorOccured = true;
            }
            catch (FormatException)
            {
                errorOccured = true;
            }
            catch (OverflowException)
            {
                errorOccured = true;
            }

            if (errorOccured)
            {
                var type = value == null ? "{null}" : value.GetType().Name;
                Trace.TraceError("Could not convert value '{0}' (type:'{1}') to type '{2}'.", new object[] { value, type, parameter.DataType });
            }

            return value;
        }

        private void values_Changed(Object sender, EventArgs e)
        {
            // Each values change renvozoates this parameter and, through Validate, its dependents.
            Validate();
        }
    }

    /// <summary>
    /// Represents the collection of parameters.
    /// key is name of the item.
    /// </summary>
    public sealed class ParameterCollection : System.Collections.ObjectModel.Collection<Parameter>
    {
        /// <summary>
        /// The name lookup ignores case, and a second parameter with the same name replaces the
        /// first in it while both stay in the list.
        /// </summary>
        private readonly System.Collections.Specialized.HybridDictionary _values = new System.Collections.Specialized.HybridDictionary(true);

        /// <summary>
        /// Initilizes a new instance of the <see cref="GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterCollection"/>
        /// class.
        /// </summary>
        public ParameterCollection() : base()
        {
        }

        /// <summary>
        /// Inserts an item into this collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The item to insert.</param>
        protected override void InsertItem(int index, Parameter item)
        {
            base.InsertItem(index, item);
            _values[item.Name] = item;
        }

        /// <summary>
        /// Replaces the item at the specified index with the specified item.
        /// </summary>
        /// <param name="index">The zero-based index of the item to replace.</param>
        /// <param name="item">The new value for the item at the specified index.</param>
        protected override void SetItem(int index, Parameter item)
        {
            Parameter oldItem = this[index];
            base.SetItem(index, item);
            if (object.ReferenceEquals(_values[oldItem.Name], oldItem))
                _values.Remove(oldItem.Name);
            _values[item.Name] = item;
        }

        /// <summary>
        /// Removes an item from the specified index.
        /// </summary>
        /// <param name="index">Zero-based index of the item to remove.</param>
        protected override void RemoveItem(int index)
        {
            Parameter item = this[index];
            base.RemoveItem(index);
            // Removes by name, so when two items share a name, removing either one drops the name
            // lookup for both.
            _values.Remove(item.Name);
        }

        /// <summary>
        /// Remomes all the items in the collection.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            _values.Clear();
        }

        /// <summary>
        /// Provides indexing for the collection.
        /// </summary>
        /// <param name="name">The name of the item.</param>
        /// <returns>The parameter for a given name.</returns>
        public Parameter this[string name]
        {
            get
            {
                // Returns null for an unknown name instead of throwing.
                return (Parameter)_values[name];
            }
        }

        /// <summary>
        /// Indicates whether the collection contains the parameter.
        /// </summary>
        /// <param name="name">The name of the parameter.</param>
        /// <returns>True, if exists.</returns>
        public bool Contains(string name)
        {
            return _values.Contains(name);
        }

        /// <summary>
        /// Indicates whether the collection is read-only.
        /// </summary>
        public bool IsReadOnly { get { return false; } }
    }
}
