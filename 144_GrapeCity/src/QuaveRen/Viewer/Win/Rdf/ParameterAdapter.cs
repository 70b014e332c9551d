/*
 * Presents a section report parameter to the viewer as a single-valued parameter of type bool,
 * string or date-time, with change notifications. The constructor works out the type, the starting
 * value and the text format from the parameter's default value text, and for date-time it writes
 * the value back when the parameter has none. Setting Value validates by converting to the
 * parameter's type, then writes the result back to the parameter as text in the format learned
 * from the default. The outcome is recorded in State and ExtendedInfo. The list-related members
 * return fixed, empty, read-only lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
	internal sealed class ParameterAdapter: ActiveModel, IReportParameter
	{
		private static readonly IList<IReportParameterValue> __valuesStub = new List<IReportParameterValue>().AsReadOnly();
		private static readonly IList<IReportParameterValue> __availValuesStub = new List<IReportParameterValue>().AsReadOnly();
		private static readonly IList<IReportParameter> __dependentParametersStub = new List<IReportParameter>().AsReadOnly();

		private readonly Parameter _param;
		private object _value;
		private ErrorState _state;
		private string _extendedInfo;
		private readonly ReportParameterType _type;
		private readonly bool _useNumForBool;
		private readonly string _strQuoteChar;

		public ParameterAdapter(Parameter param)
		{
			if(param == null)
				throw new ArgumentNullException("param");
			_param = param;
			_state = ErrorState.Ok;
			_extendedInfo = "";
			_value = null;
			var def = _param.DefaultValue;
			var hasDef = !string.IsNullOrEmpty(def);
			switch(_param.Type)
			{
				case Parameter.DataType.Boolean:
					_type = ReportParameterType.Bool;
					_value = false;
					if(hasDef)
					{
						// Whether the default used 0/1 is remembered so that ConvertValue writes
						// back in the same form. "1", or any text starting with t or T, means
						// true, so "True" gives true and "0" gives false.
						_useNumForBool = def == "0" || def == "1";
						_value = def == "1" || (def.ToLowerInvariant()[0] == 't');
					}
					break;
				case Parameter.DataType.String:
					_type = ReportParameterType.String;
					_strQuoteChar = string.Empty;
					_value = string.Empty;
					if(hasDef)
					{
						string val = def.Trim();
						// A leading quote is remembered and removed, along with any trailing
						// quote, so 'abc' gives abc and later values are written back as 'value'.
						if(val.StartsWith("\"") || val.StartsWith("'"))
						{
							_strQuoteChar = val.Substring(0, 1);
							val = val.Substring(1);
							if(val.EndsWith("\"") || val.EndsWith("'"))
								val = val.Substring(0, val.Length - 1);
						}
						_value = val;
					}
					break;
				case Parameter.DataType.DateTime:
					_type = ReportParameterType.DateTime;
					// The value starts at the current time, and an unparsable default is ignored,
					// leaving that time in place.
					_value = DateTime.Now;
					if(hasDef)
					{
						try
						{
							_value = DateTime.Parse(def);
						}
						catch
						{
						}
					}
					// Only the date-time branch writes the starting value back to the parameter,
					// and only when the parameter has no value yet.
					if(string.IsNullOrEmpty(_param.Value))
						_param.Value = ConvertValue(_value);
					break;
				default:
					throw new InvalidEnumArgumentException();
			}
		}

		public ReportParameterType ParameterType => _type;

		/// <summary>
		/// When no prompt is set, the key is used instead, or an empty string if there is no key.
		/// </summary>
		public string Prompt => string.IsNullOrEmpty(_param.Prompt)? _param.Key ?? string.Empty: _param.Prompt;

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
					// On success, the converted value is stored and written back to the parameter.
					// If conversion throws, the raw value is kept, the parameter text is left
					// unchanged, State becomes ValidationFailed and the exception message goes to
					// ExtendedInfo; for example, "abc" for a date-time fails this way.
					SetProperty(() => Value, ref _value, Validate(value));
					_param.Value = ConvertValue(_value);
					State = ErrorState.Ok;
					ExtendedInfo = string.Empty;
				}
				catch(Exception ex)
				{
					SetProperty(() => Value, ref _value, value);
					State = ErrorState.ValidationFailed;
					ExtendedInfo = ex.Message;
				}
			}
		}

		/// <summary>
		/// The Convert methods throw on input they cannot convert, which is how Value detects
		/// invalid input. A null converts to false, an empty string or DateTime.MinValue, depending
		/// on the type.
		/// </summary>
		private object Validate(object value)
		{
			switch(_type)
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
		/// This produces the text stored back in the parameter: booleans as true/false or 1/0 as
		/// chosen from the default, strings wrapped in the remembered quote, and dates through
		/// ToString in the current culture.
		/// </summary>
		private string ConvertValue(object value)
		{
			switch(_type)
			{
				case ReportParameterType.Bool:
					var bVal = (bool)value;
					if(!_useNumForBool)
						return bVal ? "true" : "false";
					return bVal ? "1" : "0";
				case ReportParameterType.String:
					var sVal = (string)value ?? string.Empty;
					return _strQuoteChar + sVal + _strQuoteChar;
				case ReportParameterType.DateTime:
					var dVal = (DateTime)value;
					return dVal.ToString();
				default:
					throw new InvalidEnumArgumentException();
			}
		}
	}
}
