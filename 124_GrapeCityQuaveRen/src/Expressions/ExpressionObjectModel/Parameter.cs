/*
 * Models one report parameter: its definition settings, its data type, its current values, its
 * valid and default value lists, and its place in a graph of dependent parameters. Definition
 * properties read the attached RDL parameter when there is one, and otherwise use the name, prompt
 * and flags given to Create. Validate runs whenever the value collection raises Changed, and
 * whenever a ParameterValue tied to this parameter changes its value. Validate checks nulls,
 * blanks and data types, runs the shared validator and sets State. A success sends dependents back
 * to MissingValidValue and reloads them through ValidateAndUpdateDependents; a failure empties
 * their valid and default lists and marks them HasOutstandingDependencies.
 */
namespace GrapeCity.QuaveRen.Expressions.ExpressionObjectModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Enterprise.Data.Expressions;
    using PageReportModel;
    using ReportsCore.Rendering.ReportParameters;
    using Rendering.Core.PageReportProcessor;
    using Rendering.Properties;

    /// <summary>
    /// Represents a parameter in RDL.
    /// </summary>
    public sealed partial class Parameter
    {
        /// <summary>
        /// Bit flags, each a distinct power of two, so Create can OR any mix of options into one
        /// value and the properties can test one bit with a mask; for example, Nullable plus Hidden
        /// gives 24.
        /// </summary>
        [Flags]
        private enum ParameterFlags
        {
            Multiline = 1,
            DateOnly = 2,
            AllowBlank = 4,
            Hidden = 8,
            Nullable = 16,
            MultiValue = 32,
            UsedInQuery = 64
        }

        #region static part

        /// <summary>
        /// Builds a parameter with no RDL definition. Each true argument adds its flag, so passing
        /// only nullable and multiValue gives Nullable | MultiValue (48). There is no parameter
        /// info here, so ValidateAndUpdateDependents never resolves values for such a parameter.
        /// </summary>
        public static Parameter Create(string name, string prompt, ParameterType dataType, ParameterState state, bool nullable, bool allowBlank, bool hidden, bool multiValue, bool usedInQuery, bool multiline, bool dateOnly)
        {
            ParameterFlags flags = 0;
            if (nullable)
                flags |= ParameterFlags.Nullable;
            if (allowBlank)
                flags |= ParameterFlags.AllowBlank;
            if (hidden)
                flags |= ParameterFlags.Hidden;
            if (multiValue)
                flags |= ParameterFlags.MultiValue;
            if (usedInQuery)
                flags |= ParameterFlags.UsedInQuery;
            if (multiline)
                flags |= ParameterFlags.Multiline;
            if (dateOnly)
                flags |= ParameterFlags.DateOnly;
            return new Parameter(name, prompt, flags, dataType, state);
        }
        #endregion

        /// <summary>
        /// Set only by the internal constructor. When it is true, ValidateAndUpdateDependents still
        /// clears the lists but does not ask the parameter info to resolve them again.
        /// </summary>
        private bool _skipValidValuesCheck; 
        /// <summary>
        /// Determines if parameter is multiline.
        /// </summary>
        /// <value><b>True</b> if parameter is multiline, otherwise - <b>false</b>.</value>
        public bool Multiline
        {
            // The RDL definition wins when present; the flag bit is read only for parameters made
            // through Create. The other definition properties below follow the same pattern.
            get { return _rdlParameter?.Multiline ?? (_flags & ParameterFlags.Multiline) != 0; }
        }

        /// <summary>
        /// Determines if parameter is date only.
        /// </summary>
        /// <value><b>True</b> if parameter is date only, otherwise - <b>false</b>.</value>
        public bool DateOnly
        {
            get { return _rdlParameter?.DateOnly ?? (_flags & ParameterFlags.DateOnly) != 0; }
        }

        /// <summary>
        /// Determines if parameter can be a blank string.
        /// </summary>
        /// <value><b>True</b> if parameter can be a blank string, otherwise - <b>false</b>.</value>
        public bool AllowBlank
        {
            get { return _rdlParameter?.AllowBlank ?? (_flags & ParameterFlags.AllowBlank) != 0; }
        }

        /// <summary>
        /// Defaults to String. The RDL constructor maps the definition's type onto this field, and
        /// both ConvertValueToDataType and Validate check values against it.
        /// </summary>
        private readonly ParameterType _dataType = ParameterType.String;

        /// <summary>
        /// Returns type of the paramter.
        /// </summary>
        public ParameterType DataType => _dataType;

        private readonly ParameterValueCollection _defaultValue = new ParameterValueCollection();
        /// <summary>
        /// Gets the set of default values for this parameter.
        /// </summary>
        public ParameterValueCollection DefaultValues => _defaultValue;

        /// <summary>
        /// Replaces rather than merges: the list is emptied first, so passing an empty sequence
        /// leaves no defaults.
        /// </summary>
        internal void SetDefaultValues(IEnumerable<ParameterValue> defaultValues)
        {
            ResetDefaultValues();
            foreach (var defValue in defaultValues)
            {
                _defaultValue.Add(defValue);
            }
        }

        internal void ResetDefaultValues()
        {
            _defaultValue.Clear();
        }

        /// <summary>
        /// _myDependencies holds the parameters this one waits on; _dependentOnMe holds the
        /// parameters that wait on this one.
        /// </summary>
        private readonly ParameterCollection _myDependencies = new ParameterCollection();
        private readonly ParameterCollection _dependentOnMe = new ParameterCollection();

        /// <summary>
        /// Gets the set of parameters which depend on this parameter.
        /// </summary>
        public ParameterCollection DependentParameters => _dependentOnMe;

        internal PageReportModel.ReportParameter RdlParameter => _rdlParameter;

        internal ParameterCollection MyDependencies => _myDependencies;

        /// <summary>
        /// Adds a parameter that this one depends on, skipping it if already listed.
        /// ValidateAndUpdateDependents requires each listed parameter to hold HasValidValue before
        /// it reloads values.
        /// </summary>
        internal void SetMyDependentParameter(Parameter dependentParameter)
        {
            if (!_myDependencies.Contains(dependentParameter))
                _myDependencies.Add(dependentParameter);
        }

        /// <summary>
        /// Adds a parameter that depends on this one, skipping it if already listed. Validate
        /// resets or reloads these entries, and UpdateDependencies walks them transitively.
        /// </summary>
        internal void SetDependentOnMeParameter(Parameter dependentParameter)
        {
            if (!_dependentOnMe.Contains(dependentParameter))
                _dependentOnMe.Add(dependentParameter);
        }

        /// <summary>
        /// Determines if parameter can contain multiple values.
        /// </summary>
        /// <value><b>True</b> if parameter can contain multiple values, otherwise - <b>false</b>.</value>
        public bool MultiValue
        {
            get { return _rdlParameter?.MultiValue ?? (_flags & ParameterFlags.MultiValue) != 0; }
        }

        /// <summary>
        /// Returns name of the parameter.
        /// </summary>
        public string Name => _rdlParameter?.Name ?? _name;

        /// <summary>
        /// Determines if parameter's value can be a null value.
        /// </summary>
        /// <value><b>True</b> if parameter's value can be a null value, otherwise - <b>false</b>.</value>
        public bool Nullable
        {
            get { return _rdlParameter?.Nullable ?? (_flags & ParameterFlags.Nullable) != 0; }
        }

        /// <summary>
        /// Determines if parameter is hidden.
        /// </summary>
        /// <value><b>True</b> if parameter is hidden, otherwise - <b>false</b>.</value>
        public bool Hidden
        {
            get { return _rdlParameter?.Hidden ?? (_flags & ParameterFlags.Hidden) != 0; }
        }

        /// <summary>
        /// Returns prompt for the parameter to display at runtime.
        /// </summary>
        public string Prompt => _rdlParameter?.Prompt ?? _prompt;

        /// <summary>
        /// Determines if user must be prompted for the parameter.
        /// </summary>
        /// <value><b>True</b> if user must be prompted for the parameter, otherwise - <b>false</b>.</value>
        public bool PromptUser=>!string.IsNullOrEmpty(Prompt);

        private readonly GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters.IParameterInfo _parameterInfo;

        private readonly GrapeCity.QuaveRen.PageReportModel.ReportParameter _rdlParameter;

        private ParameterValidationError _validationState;

        /// <summary>
        /// Starts as MissingValidValue, so a new RDL parameter counts as lacking a value until
        /// Validate succeeds; Create can pass a different starting state instead.
        /// </summary>
        private ParameterState _state = ParameterState.MissingValidValue;
        /// <summary>
        /// Gets the state of the parameter.
        /// </summary>
        public ParameterState State => _state;

        /// <summary>
        /// Sets the state directly, without validating or touching dependents.
        /// </summary>
        internal void SetState(ParameterState state)
        {
            _state = state;
        }

        private readonly string _name;
        /// <summary>
        /// Determines if parameter is a query parameter.
        /// </summary>
        /// <value><b>True</b> if parameter is a query parameter, otherwise - <b>false</b>.</value>
        public bool QueryParameter
        {
            get
            {
                if (_rdlParameter != null)
                    return _rdlParameter.UsedInQuery == default(ReportParameterUsedInQuery);
                return (_flags & ParameterFlags.UsedInQuery) != 0;
            }
        }

        private readonly ParameterValueCollection _validValues = new ParameterValueCollection();

        /// <summary>
        /// Gets the list of valid values for this parameter.
        /// </summary>
        public ParameterValueCollection ValidValues => _validValues;

        /// <summary>
        /// Initializes lists of dynamic valid values and default values for this parameter.
        /// </summary>
        /// <remarks>
        /// List of valid values depends on parameter's query or other external source. Each time list of
        /// valid values is initialized by calling this method, DSR queries that database and getting the
        /// list of dynamic valid values.
        /// </remarks>
        public void RefreshParameterValues()
        {
            // Any exception from the resolver is caught and discarded. Unlike
            // ValidateAndUpdateDependents, this does not clear the lists first and does not honor
            // the skip flag.
            try
            {
                _parameterInfo.ResolveParameterValues(this);
            }
            catch { }
        }
        /// <summary>
        /// Determines if parameter defines valid values.
        /// </summary>
        /// <value>
        /// <b>True</b> if parameter defines valid values, otherwise - <b>false</b>.
        /// Valid values can be defined explicitly or obtained by running an associated query for this parameter.
        /// </value>
        public bool DefinesValidValues
        {
            get
            {
                // Values already loaded count first. Failing that, the RDL definition counts only
                // if it names a data set or lists at least one explicit value, so an empty data
                // set name with no listed values gives false.
                if (_validValues.Count > 0)
                    return true;
                // A parameter made through Create has no RDL definition and so defines no further
                // valid values here.
                if (_rdlParameter?.ValidValues != null)
                {
                    var dataSetReference = _rdlParameter.ValidValues.DataSetReference;
                    if (dataSetReference != null)
                    {
                        if (!string.IsNullOrEmpty(_rdlParameter.ValidValues.DataSetReference.DataSetName))
                            return true;
                    }
                    if (_rdlParameter.ValidValues.ParameterValues != null)
                    {
                        if (_rdlParameter.ValidValues.ParameterValues.Count > 0)
                            return true;
                    }
                }
                
                
                return false;
            }
        }

        /// <summary>
        /// Like SetDefaultValues, this clears the list before copying the given values in.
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

        /// <summary>
        /// Accessor for single-value use. It returns the first stored value, or a fresh
        /// ParameterValue when none is stored. That fresh value reads null and is not added to
        /// Values, so callers that write to it must append it themselves, as the CurrentValue and
        /// Label setters do.
        /// </summary>
        private ParameterValue ParameterValue
        {
            get {
                if (_values.Count == 0)
                    return new ParameterValue(this);
                return _values[0];
            }
        }

        /// <summary>
        /// Gets or sets current value of the parameter.
        /// </summary>
        /// <remarks>
        /// If parameter is multi-valued, returns/accepts an array of object.
        /// </remarks>
        public object CurrentValue
        {
            get
            {
                // Multi-value reads return the values as an object array, or null rather than an
                // empty array when there are none; for example, values 1 and 2 give {1, 2}.
                if (MultiValue)
                {
                    var values = ValuesArray;
                    if (values.Length > 0)
                        return values;

                    return null;
                }

                return ParameterValue.Value;
            }
            set
            {
                if (MultiValue)
                {
                    // A multi-value write needs an object array. Any other value, including null
                    // or a single scalar, is treated as empty and clears the values. Each element
                    // passes through ParameterValue.Value, so it is converted to DataType before
                    // SetValues replaces the collection.
                    var newValues = new ParameterValueCollection(true);
                    newValues.AddRange((value as object[] ?? Enumerable.Empty<object>()).Select((v) => new ParameterValue(this) { Value = v }).ToArray());
                    SetValues(newValues);
                    return;
                }

                // A single-value write updates the first value in place, or sets a fresh value and
                // then appends it when there is none. The value setter converts the value to
                // DataType and runs Validate when it changes.
                var parameterValue = ParameterValue;
                parameterValue.Value = value;
                if (_values.Count == 0)
                    _values.Add(parameterValue);
            }
        }

        /// <summary>
        /// Set only when the RDL definition has a non-empty select-all expression; otherwise it
        /// stays null.
        /// </summary>
        private readonly ParameterValue _selectAllValue;

        /// <summary>
        /// Gets "Select One/All" value.
        /// </summary>
        public ParameterValue SelectAllValue => _selectAllValue;

        /// <summary>
        /// Gets or sets the label for the parameter's value.
        /// </summary>
        public string Label
        {
            get => ParameterValue.Label;
            set
            {
                // Uses the same in-place-or-append pattern as the CurrentValue setter. Setting
                // only the label does not run Validate through the value setter.
                var parameterValue = ParameterValue;
                parameterValue.Label = value;
                if (_values.Count == 0)
                    _values.Add(parameterValue);
            }
        }

        /// <summary>
        /// True only for an explicitly set label, not for the fallback text taken from the value.
        /// </summary>
        internal bool HasLabel => ParameterValue.HasLabel;
  
        /// <summary>
        /// Clears the list, then appends every item of the given collection in order. The
        /// ParameterValue objects are shared with the source, not copied.
        /// </summary>
        internal void SetValues(ParameterValueCollection values)
        {
            _values.Clear();
            _values.AddRange(values.Cast<ParameterValue>().ToArray());
        }

        /// <summary>
        /// Holds this parameter's own error text from Validate's null, blank and type checks. When
        /// it is empty, ErrorMessage falls back to the validator's message.
        /// </summary>
        private string _errorMessage = string.Empty;

        /// <summary>
        /// The RDL constructor replaces this with a collection created from the definition's
        /// MultiValue setting; parameters from Create keep this instance.
        /// </summary>
        private readonly ParameterValueCollection _values = new ParameterValueCollection();
        /// <summary>
        /// Gets the value(s) of the parameter.
        /// </summary>
        /// <remarks>
        /// If parameter is not multi-values, the items' values are ignored.
        /// </remarks>
        public ParameterValueCollection Values => _values;

        /// <summary>
        /// Gets an array of parameter's values only.
        /// </summary>
        public object[] ValuesArray
        {
            get
            {
                // Copies only the Value of each entry, in order. An empty collection gives an
                // empty array, never null.
                var values = new object[_values.Count];
                for (int i = 0; i < _values.Count; i++)
                    values[i] = _values[i].Value;
                return values;
            }
        }

        /// <summary>
        /// Gets an array of parameter's labels only.
        /// </summary>
        public string[] LabelsArray
        {
            get
            {
                // Uses each entry's Label, so an entry without a label yields its value's text or
                // an empty string.
                var values = new string[_values.Count];
                for (int i = 0; i < _values.Count; i++)
                    values[i] = _values[i].Label;
                return values;
            }
        }

        /// <summary>
        /// One validator per parameter. Validate runs it, and ValidationState, ErrorMessage and
        /// IsValid consult its result when this class has recorded no error of its own.
        /// </summary>
        private readonly Core.Rendering.Validation.ParameterValidator _validator = new Core.Rendering.Validation.DefaultParameterValidator();
        /// <summary>
        /// Has two paths. With no values, it decides whether emptiness is acceptable and then
        /// pushes waiting onto dependents. With values, it checks each one for null, blank and type
        /// mismatch, stopping at the first failure, then runs the validator and lets that outcome
        /// flow to dependents.
        /// </summary>
        internal void Validate()
        {
            if (_values == null || _values.Count == 0)
            {
                // A parameter that is waiting on others is left alone while empty, so clearing a
                // dependent's values does not turn its waiting state into a missing-value error.
                if (_state == ParameterState.HasOutstandingDependencies)
                    return;

                // Blank counts only for String parameters; a Boolean with AllowBlank set is still
                // not treated as blank-capable here.
                var allowBlank = _dataType == ParameterType.String && AllowBlank;
                // For example, a hidden nullable Integer with no values becomes HasValidValue here
                // without user input, while a prompted nullable one falls through to the block
                // below.
                if (!PromptUser || Hidden)
                {
                    if (Nullable || allowBlank)
                    {
                        // Skips renvozoation when already valid, avoiding repeated validator runs
                        // on each change notification.
                        if (_state == ParameterState.HasValidValue && (_validator == null || _validator.IsValid))
                            return;
                        _state = ParameterState.HasValidValue;
                        _validationState = ParameterValidationError.NoErrors;
                        _validator.Validate(new Core.Rendering.Validation.ParameterValidationContext(this));
                        return;
                    }
                }

                // Renvozoates only when state would change or the validator currently fails, then
                // lets a passing validator rescue null/blank-capable parameters.
                if (_state != ParameterState.MissingValidValue || (_validator != null && !_validator.IsValid))
                {
                    _state = ParameterState.MissingValidValue;
                    _validationState = ParameterValidationError.NullValueAssignedToNonNullableParameter;
                    _validator.Validate(new Core.Rendering.Validation.ParameterValidationContext(this));
                    if (_validator.IsValid && (Nullable || allowBlank))
                    {
                        _state = ParameterState.HasValidValue;
                        _validationState = ParameterValidationError.NoErrors;
                    }
                }

                // Whatever the outcome above, every transitive dependent loses its valid and
                // default lists and is set to wait, because it depends, directly or through
                // others, on this parameter.
                UpdateDependencies(this, (param) =>
                {
                    param.ResetValidValues();
                    param.ResetDefaultValues();
                    param.SetState(ParameterState.HasOutstandingDependencies);
                }, false);
                return;
            }

            // Each value is re-attached to this parameter first, so its later Value writes convert
            // and validate against it.
            foreach (var value in _values)
            {
                value.Parameter = this;
                if (!MultiValue)
                {
                    //assign a nullable value..
                    if (value.Value == null || value.Value == DBNull.Value)
                    {
                        // Null or DBNull in a single-value, non-nullable parameter fails. State
                        // drops to MissingValidValue only from HasValidValue, so a waiting
                        // parameter keeps HasOutstandingDependencies. Unlike the empty case, only
                        // direct dependents are reset here.
                        if (!Nullable)
                        {
                            if (_state == ParameterState.HasValidValue)
                            {
                                _state = ParameterState.MissingValidValue;
                            }
                            foreach (var i in DependentParameters)
                            {
                                i.ResetValidValues();
                                i.ResetDefaultValues();
                                i.SetState(ParameterState.HasOutstandingDependencies);
                            }
                            _errorMessage = Resources.NullValueAssignedToNonNullableParameter;
                            _validationState = ParameterValidationError.NullValueAssignedToNonNullableParameter;
                            return;
                        }
                    }
                }
                //can it be '' value?
                if (!MultiValue && _dataType == ParameterType.String)
                {
                    // For example, a String parameter holding "" fails here unless AllowBlank or
                    // Nullable is set; multi-value parameters skip this check.
                    if (value.Value != null && value.Value.ToString() == String.Empty && !AllowBlank && !Nullable )
                    {
                        if (_state == ParameterState.HasValidValue)
                        {
                            _state = ParameterState.MissingValidValue;
                        }
                        foreach (var i in DependentParameters)
                        {
                            i.ResetValidValues();
                            i.ResetDefaultValues();
                            i.SetState(ParameterState.HasOutstandingDependencies);
                        }
                        _errorMessage = Resources.BlankValueAssignedToNonBlankParameter;
                        _validationState = ParameterValidationError.BlankValueAssignedToNonBlankParameter;
                        return;
                    }
                }
                // Verify the data type of values
                if (value.Value != null && !(value.Value is DBNull))
                {
                    bool retVal = true;
                    // The detected type of the stored value must equal DataType exactly, so a
                    // value stored as another type fails even if it could be converted. Binary and
                    // any type not listed always fail.
                    var valueParameterType = DetermineParameterType(value.Value);

                    switch (_dataType)
                    {
                        case ParameterType.Boolean:
                            retVal = (valueParameterType == ParameterType.Boolean);
                            break;
                        case ParameterType.String:
                            retVal = (valueParameterType == ParameterType.String);
                            break;
                        case ParameterType.Float:
                            retVal = (valueParameterType == ParameterType.Float);
                            break;
                        case ParameterType.DateTime:
                            retVal = (valueParameterType == ParameterType.DateTime);
                            break;
                        case ParameterType.Integer:
                            retVal = (valueParameterType == ParameterType.Integer);
                            break;
                        default: // Binary and any other types
                            retVal = false;
                            break;
                    }

                    if (!retVal)
                    {
                        if (_state == ParameterState.HasValidValue)
                        {
                            _state = ParameterState.MissingValidValue;
                        }
                        foreach (var i in DependentParameters)
                        {
                            i.ResetValidValues();
                            i.ResetDefaultValues();
                            i.SetState(ParameterState.HasOutstandingDependencies);
                        }
                        _errorMessage = Resources.InvalidDataTypeForParameter;
                        _validationState = ParameterValidationError.InvalidDataTypeForParameter;
                        return;
                    }
                }
            }
            // Every value passed, so this class's own error is cleared and the validator decides
            // the result.
            _errorMessage = string.Empty;
            _validationState = ParameterValidationError.NoErrors;

            _validator.Validate(new Core.Rendering.Validation.ParameterValidationContext(this));
            if (_validator.IsValid)
            {
                {
                    // On success, every transitive dependent is set to MissingValidValue, emptied,
                    // and asked to reload its values now that this parameter has one.
                    _state = ParameterState.HasValidValue;
                    UpdateDependencies(this, (param) =>
                    {
                        param.SetState(ParameterState.MissingValidValue);
                        param.Values.Clear();
                        param.ValidateAndUpdateDependents();
                    }, false);
                }
                return;
            }

            // A failing validator leaves a waiting parameter as it is. Otherwise the parameter is
            // marked missing, and its transitive dependents are emptied and set to wait.
            if (_state == ParameterState.HasOutstandingDependencies)
                return;

            _state = ParameterState.MissingValidValue;
            UpdateDependencies(this, (param) =>
            {
                param.ResetDefaultValues();
                param.ResetValidValues();
                param.SetState(ParameterState.HasOutstandingDependencies);
            }, false);

        }

        /// <summary>
        /// Walks DependentParameters depth first, sharing one visited set through the recursion, so
        /// a parameter reached by several paths or through a cycle gets the action once. For
        /// example, with A → B → C and A → C, B and C each get it once. The start parameter is not
        /// in the set, so with updateSelf false it is skipped unless a cycle leads back to it.
        /// </summary>
        private static void UpdateDependencies(Parameter parameter, Action<Parameter> action, bool updateSelf, ICollection<Parameter> checkedParameters = null)
        {
            if (parameter == null)
                return;
            if(updateSelf)
                action(parameter);
            if (checkedParameters == null)
                checkedParameters = new HashSet<Parameter>();

            foreach (var nxtParam in parameter.DependentParameters)
            {
                if (!checkedParameters.Contains(nxtParam))
                {
                    checkedParameters.Add(nxtParam);
                    UpdateDependencies(nxtParam, action, true, checkedParameters);
                }
            }
        }

        /// <summary>
        /// Gets the parameter value validation result.
        /// </summary>
        public ParameterValidationError ValidationState
        {
            get
            {
                // An error found by Validate's own checks takes precedence; otherwise the
                // validator's result is reported.
                if (_validationState != ParameterValidationError.NoErrors)
                    return _validationState;
                if (_validator != null)
                    return _validator.ValidationState;
                return ParameterValidationError.NoErrors;
            }
        }

        /// <summary>
        /// Error message for a parameter validation.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                // Same precedence as ValidationState: this class's own message first, then the
                // validator's.
                if(!string.IsNullOrEmpty(_errorMessage))
                    return _errorMessage;
                if (_validator != null)
                    return _validator.ErrorMessage;
                return string.Empty;
            }
        }

        internal bool IsValid
        {
            get
            {
                // An error of this class's own means invalid. Otherwise the validator's result is
                // returned, and State is consulted only when there is no validator.
                if (_validationState != ParameterValidationError.NoErrors)
                    return false;
                if (_validator != null)
                    return _validator.IsValid;
                return _state == ParameterState.HasValidValue;
            }
        }

        /// <summary>
        /// Reloads this parameter's lists after an upstream change. If any parameter it depends on
        /// lacks a valid value, it is set to HasOutstandingDependencies and stops. The
        /// DynamicValuesUnavailable and HasOutstandingDependencies states also stop it before
        /// anything is cleared. Otherwise it clears its valid, current and default values and has
        /// the parameter info resolve them anew, unless the skip flag is set.
        /// </summary>
        internal void ValidateAndUpdateDependents()
        {
            foreach (var param in _myDependencies)
                if (param.State != ParameterState.HasValidValue)
                {
                    SetState(ParameterState.HasOutstandingDependencies);
                    return;
                }
            if(_state == ParameterState.DynamicValuesUnavailable)
                return;
            if (_state == ParameterState.HasOutstandingDependencies)
                return;
            _validValues.Clear();
            _values.Clear();
            _defaultValue.Clear();
            if( _parameterInfo != null && !_skipValidValuesCheck)
                _parameterInfo.ResolveParameterValues(this);
        }

        /// <summary>
        /// Converts a value to the parameter's DataType and reports failure through errorOccured
        /// instead of throwing. A value already of the right type is returned as is, except
        /// DateTime, which is always converted so DateOnly can drop the time part. For non-String
        /// types, null or an empty string is flagged and returned unchanged. After a conversion
        /// exception, the original value is returned with the flag set.
        /// </summary>
        internal static object ConvertValueToDataType(Parameter parameter, object value, out bool errorOccured)
        {
            errorOccured = false;
            var valueParameterType = DetermineParameterType(value);

            var paramType = parameter.DataType;
            if (paramType == valueParameterType && valueParameterType != ParameterType.DateTime)
                return value;

            if (parameter.DataType != ParameterType.String)
            {
                if (value == null ||
                    (value is string && string.IsNullOrEmpty(value.ToString())))
                {
                    errorOccured = true;
                    return value;
                }
            }
            //Convert the value
            try
            {
                switch (parameter.DataType)
                {
                    case ParameterType.String:
                        value = value.ToString();
                        break;
                    // For example, "42" gives 42 as a long, while "abc" raises FormatException and
                    // is returned as "abc" with the flag set; a number too large for long is
                    // flagged through OverflowException.
                    case ParameterType.Integer:
                        value = Convert.ToInt64(value);
                        break;
                    case ParameterType.Float:
                        // Invariant culture is used, so "1.5" parses as 1.5 whatever the current
                        // culture.
                        value = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case ParameterType.DateTime:
                        value = parameter.DateOnly ? Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture).Date : Convert.ToDateTime(value, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case ParameterType.Boolean:
                        // For Boolean, only strings are converted. Convert.ToBoolean accepts
                        // "true" and "false" in any case, and "yes" and "no" are tried after that.
                        // Any other string, and any value that is not a string, is returned
                        // unchanged without setting errorOccured.
                        if (value is string)
                        {
                            try
                            {
                                value = Convert.ToBoolean(value);
                            }
                            catch (FormatException)
                            {
                                if (value.ToString().Equals("yes", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    value = true;
                                }
                                else if (value.ToString().Equals("no", StringComparison.InvariantCultureIgnoreCase))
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
            return value;
        }

        /// <summary>
        /// Builds a parameter from its RDL definition. _values is replaced and hooked to Validate
        /// first, and _dataType is mapped before the select-all value is created. This order
        /// matters because the ParameterValue constructor reads Values, and its Value setter
        /// converts by DataType.
        /// </summary>
        public Parameter(PageReportModel.ReportParameter rParameter, GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters.IParameterInfo parameterInfo)
        {
            _values = new ParameterValueCollection(rParameter.MultiValue);
            _values.Changed += values_Changed;
            _rdlParameter = rParameter;
            _parameterInfo = parameterInfo;
            _name = rParameter.Name;
            _prompt = rParameter.Prompt;
           
            // Any RDL data type not listed maps to String.
            switch(rParameter.DataType)
            {
                case PageReportModel.ReportParameterDataType.Boolean:
                    _dataType = ParameterType.Boolean;
                    break;
                case PageReportModel.ReportParameterDataType.DateTime:
                    _dataType = ParameterType.DateTime;
                    break;
                case PageReportModel.ReportParameterDataType.Integer:
                    _dataType = ParameterType.Integer;
                    break;
                case PageReportModel.ReportParameterDataType.Float:
                    _dataType = ParameterType.Float;
                    break;
                default:
                    _dataType = ParameterType.String;
                    break;
            }
            // An empty-string select-all expression is treated as absent. Otherwise it is
            // evaluated once here and stored after conversion to the parameter's type.
            var selectAllValue = rParameter.SelectAllValue;
            if (selectAllValue != null && !selectAllValue.IsEmptyString)
            {
                this._selectAllValue = new ParameterValue(this)
                {
                    Value = ReportEval.Evaluate(rParameter.SelectAllValue, null),
                };
            }
        }

        /// <summary>
        /// Same as the public constructor, plus the flag that stops ValidateAndUpdateDependents
        /// from resolving values.
        /// </summary>
        internal Parameter(PageReportModel.ReportParameter rParameter, ReportsCore.Rendering.ReportParameters.IParameterInfo parameterInfo, bool skipValidValuesCheck)
            :this(rParameter, parameterInfo)
        {
            _skipValidValuesCheck = skipValidValuesCheck;
        }
        /// <summary>
        /// Used only by Create. It keeps the field-initialized value collection and, having no RDL
        /// definition, relies on the stored flags, name and prompt.
        /// </summary>
        private Parameter(string name, string prompt, ParameterFlags flags, ParameterType dataType,
            ParameterState state)
        {
            _name = name;
            _prompt = prompt;
            _flags = flags;
            _dataType = dataType;
            _state = state;
            _values.Changed += values_Changed;

        }

        /// <summary>
        /// Every Changed event on the value collection reruns the full Validate.
        /// </summary>
        private void values_Changed(object sender, EventArgs e)
        {
            Validate();
        }
        private readonly string _prompt;
        private readonly ParameterFlags _flags;


    }
}
