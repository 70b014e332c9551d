/*
 * Wraps a section-report Parameter as an observable report parameter for the viewer. The
 * constructor maps the data type to Bool, String or DateTime and parses the default-value text
 * into a typed value. It also remembers how that text was written, numeric or word booleans and a
 * leading quote, so ConvertValue writes values back in the same form. Setting Value converts the
 * input and writes the text to the underlying Parameter. On a conversion error it keeps the raw
 * input and reports the error through State and ExtendedInfo instead. Change notifications go
 * through SetProperty.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Viewer.Common.Model;
    using GrapeCity.QuaveRen.SectionReportModel;
    using System.ComponentModel;

    internal sealed class ParameterAdapter : ActiveModel, IReportParameter
    {
        public ParameterAdapter(Parameter param)
        {
            if (param == null)
            {
                throw new ArgumentNullException(nameof(param));
            }
            _param = param;

            _state = ErrorState.Ok;
            _extendedInfo = "";
            _value = null;
            var defaultValue = _param.DefaultValue;
            // A null or empty default leaves the type's fallback value (false, empty string, or
            // now).
            var useDefault = !string.IsNullOrEmpty(defaultValue);
            switch (_param.Type)
            {
                case Parameter.DataType.Boolean:
                    _type = ReportParameterType.Bool;
                    _value = false;
                    if (useDefault)
                    {
                        // The default is non-empty here, so indexing [0] is in range. "0"/"1"
                        // switches write-back to numeric form. "True" gives true, while "0" or
                        // "yes" give false.
                        _useNumForBool = defaultValue == "0" || defaultValue == "1";
                        _value = defaultValue == "1" || defaultValue.ToLowerInvariant()[0] == 't';
                    }
                    break;
                case Parameter.DataType.String:
                    _type = ReportParameterType.String;
                    _strQuoteChar = string.Empty;
                    _value = string.Empty;
                    if (useDefault)
                    {
                        defaultValue = defaultValue.Trim();
                        // For example, a trimmed default 'abc' stores the quote ' and the value
                        // abc. A closing quote of either kind is stripped, so "abc' also yields
                        // abc, with the opening quote remembered.
                        if (defaultValue.StartsWith("\"") || defaultValue.StartsWith("'"))
                        {
                            _strQuoteChar = defaultValue.Substring(0, 1);
                            defaultValue = defaultValue.Substring(1);
                            if (defaultValue.EndsWith("\"") || defaultValue.EndsWith("'"))
                            {
                                defaultValue = defaultValue.Substring(0, defaultValue.Length - 1);
                            }
                        }
                        _value = defaultValue;
                    }
                    break;
                case Parameter.DataType.Date:
                    _type = ReportParameterType.DateTime;
                    _value = DateTime.Now;
                    if (useDefault)
                    {
                        try
                        {
                            // An unparsable default falls back to DateTime.Now, because the
                            // exception is swallowed.
                            _value = DateTime.Parse(defaultValue);
                        }
                        catch
                        {
                        }
                    }

                    // Only the date case fills an empty underlying value, with the current or
                    // default date as text.
                    if (string.IsNullOrEmpty(_param.Value))
                    {
                        _param.Value = ConvertValue(_value);
                    }
                    break;
                default:
                    // Data types other than these three are rejected.
                    throw new InvalidEnumArgumentException();
            }
        }

        public ReportParameterType ParameterType => _type;
        public string Prompt
        { get { return string.IsNullOrEmpty(_param.Prompt) ? (_param.Key ?? string.Empty) : _param.Prompt; } }
        public bool DefinesValidValues => false;
        public string Name => _param.Key;
        public bool Nullable => false;
        public bool MultiLine => false;
        public bool MultiValue => false;
        public bool AllowEmpty => true;
        public bool DateOnly => true;
        public object Value 
        {
            get
            {
                return _value;
            }
            set
            {
                try
                {
                    // Validate runs before anything is stored. If it throws, _param.Value is left
                    // unchanged.
                    SetProperty(() => Value, ref _value, Validate(value));
                    _param.Value = ConvertValue(_value);
                    State = ErrorState.Ok;
                    ExtendedInfo = string.Empty;
                }
                catch (Exception e)
                {
                    // Stores the unconverted input, so the viewer still shows what was entered
                    // alongside the error.
                    SetProperty(() => Value, ref _value, value);
                    State = ErrorState.ValidationFailed;
                    ExtendedInfo = e.Message;
                }
            }
        }
        /// <summary>
        /// Uses Convert rules. For a Bool parameter, "true" becomes true, while "abc" throws
        /// FormatException and marks the value invalid.
        /// </summary>
        private object Validate(object value)
        {
            switch (_type)
            {
                case ReportParameterType.Bool:
                    return Convert.ToBoolean(value);
                case ReportParameterType.String:
                    return Convert.ToString(value);
                case ReportParameterType.DateTime:
                    return Convert.ToDateTime(value);
                default:
                    throw new InvalidEnumArgumentException();
            }
        }

        public IList<IReportParameterValue> AvailableValues => __availValuesStub;
        public IList<IReportParameterValue> Values => __valuesStub;
        public ErrorState State
        {
            get { return _state; }
            private set { SetProperty(() => State, ref _state, value); }
        }
        public IList<IReportParameter> DependantParameters => __dependentParametersStub;
        public string ExtendedInfo
        {
            get { return _extendedInfo; }
            private set { SetProperty(() => ExtendedInfo, ref _extendedInfo, value); }
        }

        public bool SelectAll { get; set; }
        public object SelectAllValue => null;

        /// <summary>
        /// Casts assume the value already matches the type. Value only calls this after Validate
        /// succeeds. Bool gives "1"/"0" or "true"/"false". A string is wrapped in the remembered
        /// quote on both sides, so the quote ' and x give 'x'. A date uses the current culture's
        /// default format.
        /// </summary>
        private string ConvertValue(object value)
        {
            switch (_type)
            {
                case ReportParameterType.Bool:
                    var bValue = (bool)value;
                    return _useNumForBool
                        ? (bValue ? "1" : "0")
                        : (bValue ? "true" : "false");
                case ReportParameterType.String:
                    var sValue = (string)value ?? string.Empty;
                    return _strQuoteChar + sValue + _strQuoteChar;
                case ReportParameterType.DateTime:
                    var dtValue = (DateTime)value;
                    return dtValue.ToString();
                default:
                    throw new InvalidEnumArgumentException();
            }
        }

        private readonly Parameter _param;
        private object _value;
        private ErrorState _state;
        private string _extendedInfo;
        private readonly ReportParameterType _type;
        /// <summary>
        /// Set only in the constructor, from the form of the default-value text.
        /// </summary>
        private readonly bool _useNumForBool;
        private readonly string _strQuoteChar;

        /// <summary>
        /// Shared empty read-only lists; this parameter never offers values or dependants.
        /// </summary>
        private static readonly IList<IReportParameterValue> __valuesStub = new List<IReportParameterValue>().AsReadOnly();
        private static readonly IList<IReportParameterValue> __availValuesStub = new List<IReportParameterValue>().AsReadOnly();
        private static readonly IList<IReportParameter> __dependentParametersStub = new List<IReportParameter>().AsReadOnly();
    }
}
