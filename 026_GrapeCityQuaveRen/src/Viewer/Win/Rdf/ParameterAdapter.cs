/*
 * Adapts a section report parameter to the viewer's parameter interface, supporting only boolean,
 * string and date types. The constructor takes the type and a starting value from the default
 * text. It also records how that text was written: 0/1 or words for booleans, and the leading
 * quote for strings, so ConvertValue writes values back in the same form. Setting Value converts
 * the input, writes its text form into the underlying parameter and updates State and
 * ExtendedInfo. On a conversion error the raw input is kept and the error message exposed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using SectionReportModel = GrapeCity.QuaveRen.SectionReportModel;
using Activizer = GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model;
using System;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	/// <summary>
	/// Represents conversion layer between parameters used in SectionReportModel and GrapeCity.Viewer.Common.
	/// </summary>
	internal sealed class ParameterAdapter : ActiveModel, IReportParameter
	{
		/// <summary>
		/// Shared empty read-only lists, returned for every instance since value lists and
		/// dependent parameters are not supported.
		/// </summary>
		private static readonly IList<Activizer.IReportParameterValue> __valuesStub = new List<Activizer.IReportParameterValue>().AsReadOnly();
		private static readonly IList<Activizer.IReportParameterValue> __availValuesStub = new List<Activizer.IReportParameterValue>().AsReadOnly();
		private static readonly IList<Activizer.IReportParameter> __dependentParametersStub = new List<Activizer.IReportParameter>().AsReadOnly();

		private readonly SectionReportModel.Parameter _param;
		private object _value;
		private ErrorState _state;
		private string _extendedInfo;
	    private readonly ReportParameterType _type;
	    private readonly bool _useNumForBool;
	    /// <summary>
	    /// Stays null for non-string types; ConvertValue reads it only for strings.
	    /// </summary>
	    private readonly string _strQuoteChar;

		public ParameterAdapter(SectionReportModel.Parameter param)
		{
			if (param == null)
				throw new System.ArgumentNullException(nameof(param));
			_param = param;
		    _state = Activizer.ErrorState.Ok;
		    _extendedInfo = "";

            _value = null;
		    var strDefVal = _param.DefaultValue;
		    var hasDef = !string.IsNullOrEmpty(strDefVal);
		    switch (_param.Type)
		    {
		        case SectionReportModel.Parameter.DataType.Boolean:
		            _type = ReportParameterType.Bool;
		            _value = false;
		            if (hasDef)
		            {
		                // For example, "1" sets numeric form and true, "True" is true through its
		                // leading 't', and "yes" gives false.
		                _useNumForBool = strDefVal == "0" || strDefVal == "1";
		                _value = strDefVal == "1" || strDefVal.ToLowerInvariant()[0] == 't';
		            }
		            break;
		        case SectionReportModel.Parameter.DataType.String:
		            _type = ReportParameterType.String;
		            _strQuoteChar = string.Empty;
		            _value = string.Empty;
		            if (hasDef)
		            {
		                var txt = strDefVal.Trim();
		                // Only the leading quote is remembered. "'abc'" gives quote ' and value
		                // abc, while "\"abc" gives value abc with no trailing quote to strip.
		                if (txt.StartsWith("\"") || txt.StartsWith("\'"))
		                {
		                    _strQuoteChar = txt.Substring(0, 1);
		                    txt = txt.Substring(1);
		                    if (txt.EndsWith(("\"")) || txt.EndsWith(("\'")))
		                    {
		                        txt = txt.Substring(0, txt.Length - 1);
		                    }
		                }
		                _value = txt;
		            }
		            break;
		        case SectionReportModel.Parameter.DataType.Date:
		            _type = ReportParameterType.DateTime;
		            // Falls back to the current time when the default is missing or fails to
		            // parse; the parse error is swallowed.
		            _value = DateTime.Now;
		            if (hasDef)
		            {
		                try
		                {
		                    _value = DateTime.Parse(strDefVal);
		                }
		                catch
		                {
		                }
		            }
		            // Only the date case writes its starting value back, and only when the
		            // parameter has no value yet.
		            if (string.IsNullOrEmpty(_param.Value))
		            {
		                _param.Value = ConvertValue(_value);
		            }
		            break;
		        default:
		            // Any other data type makes construction fail.
		            throw new InvalidEnumArgumentException();
		    }
		}

	    public Activizer.ReportParameterType ParameterType => _type;

	    /// <summary>
	    /// Falls back to the key, then to an empty string.
	    /// </summary>
	    public string Prompt => string.IsNullOrEmpty(_param.Prompt) ? _param.Key ?? string.Empty : _param.Prompt;

	    public bool DefinesValidValues => false;

	    public string Name => _param.Key;

	    public bool Nullable => false;

	    public bool MultiLine => false;

	    public bool MultiValue => false;

        public bool AllowEmpty => true;

	    public bool DateOnly => true;

        public object Value
		{
			get { return _value; }
			set
			{
                try
                {
                    // Validate throws for input that cannot be converted, which sends control to
                    // the catch block before the parameter text changes.
                    SetProperty(() => Value, ref _value, Validate(value));
                    _param.Value = ConvertValue(_value);
                    State = ErrorState.Ok;
                    ExtendedInfo = string.Empty;
                }
                catch (Exception e)
			    {
                    // The unconverted input is stored so the viewer still shows it, while the
                    // underlying parameter keeps its last valid text.
                    SetProperty(() => Value, ref _value, value);
			        State = ErrorState.ValidationFailed;
			        ExtendedInfo = e.Message;
			    }
				
			}
		}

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
	        }
	        throw new InvalidEnumArgumentException();
	    }

	    public IList<Activizer.IReportParameterValue> AvailableValues => __availValuesStub;

	    public IList<Activizer.IReportParameterValue> Values => __valuesStub;

	    public ErrorState State
		{
			get { return _state; }
			private set { SetProperty(() => State, ref _state, value); }
		}

        public IList<GrapeCity.Viewer.Common.Model.IReportParameter> DependantParameters => __dependentParametersStub;

        public string ExtendedInfo
		{
			get { return _extendedInfo; }
			private set { SetProperty(() => ExtendedInfo, ref _extendedInfo, value); }
		}

	    public bool SelectAll { get; set; }

	    public object SelectAllValue => null;

	    private string ConvertValue(object value)
	    {
            switch (_type)
	        {
                case ReportParameterType.Bool:
	                // The cast relies on the value having passed through Validate or the
	                // constructor.
	                var b = (bool)value;
	                if (_useNumForBool)
	                    return b ? "1" : "0";
	                return b ? "true" : "false";
                case ReportParameterType.String:
	                var s = (string) value ?? string.Empty;
                    // With quote ' and value abc this produces 'abc', matching how the default was
                    // written.
                    return $"{_strQuoteChar}{s}{_strQuoteChar}";
                case ReportParameterType.DateTime:
	                var dt = (DateTime) value;
	                // Uses the current culture, as does DateTime.Parse in the constructor.
	                return dt.ToString();
	        }
	        throw new InvalidEnumArgumentException();
	    }
	}
}
