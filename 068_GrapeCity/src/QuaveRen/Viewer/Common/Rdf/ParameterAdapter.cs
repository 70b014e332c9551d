/*
 * Wraps a section-report parameter so the viewer's parameter panel can edit it as a Bool, String
 * or DateTime value. The constructor picks the type from the wrapped parameter and derives a typed
 * starting value from its default text. It also records how that text was written: 0/1 versus
 * words for booleans, and the quote character for strings. Each assignment to Value converts the
 * input to the typed form and writes it back to the wrapped parameter as text in that same style.
 * Conversion failures are not thrown; they are reported through State and ExtendedInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
	internal sealed class ParameterAdapter : ActiveModel, IReportParameter
	{
		/// <summary>
		/// The wrapped parameter; every successful Value assignment writes its string form back
		/// here.
		/// </summary>
		private readonly Parameter _param;

		private object _value;

		private GrapeCity.Viewer.Common.Model.ErrorState _state;

		private string _extendedInfo;

		private readonly ReportParameterType _type;

		/// <summary>
		/// True when the boolean default was written as "0" or "1", so ConvertValue writes digits
		/// instead of "true"/"false".
		/// </summary>
		private readonly bool _useNumForBool;

		/// <summary>
		/// Quote character stripped from the string default and added back around every value
		/// written out; empty when the default was unquoted.
		/// </summary>
		private readonly string _strQuoteChar;

		/// <summary>
		/// Shared empty read-only lists, since these parameters never offer value lists or
		/// dependencies.
		/// </summary>
		private static readonly IList<IReportParameterValue> __valuesStub = new List<IReportParameterValue>().AsReadOnly();

		private static readonly IList<IReportParameterValue> __availValuesStub = new List<IReportParameterValue>().AsReadOnly();

		private static readonly IList<IReportParameter> __dependentParametersStub = new List<IReportParameter>().AsReadOnly();

		public ReportParameterType ParameterType => _type;

		public string Prompt
		{
			get
			{
				if (!string.IsNullOrEmpty(_param.Prompt))
				{
					return _param.Prompt;
				}
				return _param.Key ?? string.Empty;
			}
		}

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
					// Validate converts first, so the stored value has the typed form that
					// ConvertValue casts to. A failure here or in ConvertValue lands in the catch.
					SetProperty(() => Value, ref _value, Validate(value));
					_param.Value = ConvertValue(_value);
					State = GrapeCity.Viewer.Common.Model.ErrorState.Ok;
					ExtendedInfo = string.Empty;
				}
				catch (Exception ex)
				{
					// Keeps the raw input so the user still sees what they typed, while State
					// marks it invalid and ExtendedInfo carries the exception message.
					SetProperty(() => Value, ref _value, value);
					State = GrapeCity.Viewer.Common.Model.ErrorState.ValidationFailed;
					ExtendedInfo = ex.Message;
				}
			}
		}

		public IList<IReportParameterValue> AvailableValues => __availValuesStub;

		public IList<IReportParameterValue> Values => __valuesStub;

		public GrapeCity.Viewer.Common.Model.ErrorState State
		{
			get
			{
				return _state;
			}
			private set
			{
				SetProperty(() => State, ref _state, value);
			}
		}

		public IList<IReportParameter> DependantParameters => __dependentParametersStub;

		public string ExtendedInfo
		{
			get
			{
				return _extendedInfo;
			}
			private set
			{
				SetProperty(() => ExtendedInfo, ref _extendedInfo, value);
			}
		}

		public bool SelectAll { get; set; }

		public object SelectAllValue => null;

		public ParameterAdapter(Parameter param)
		{
			if (param == null)
			{
				throw new ArgumentNullException("param");
			}
			_param = param;
			_state = GrapeCity.Viewer.Common.Model.ErrorState.Ok;
			_extendedInfo = "";
			_value = null;
			string defaultValue = _param.DefaultValue;
			bool hasDefault = !string.IsNullOrEmpty(defaultValue);
			switch (_param.Type)
			{
			case Parameter.DataType.Boolean:
				_type = ReportParameterType.Bool;
				_value = false;
				if (hasDefault)
				{
					// Example: default "1" gives true written back as "1"/"0"; default "True"
					// gives true by its first letter 't' and is written back as "true"/"false";
					// "yes" gives false.
					_useNumForBool = defaultValue == "0" || defaultValue == "1";
					// hasDefault guarantees a non-empty string, so indexing the first character is
					// in range.
					_value = defaultValue == "1" || defaultValue.ToLowerInvariant()[0] == 't';
				}
				break;
			case Parameter.DataType.String:
				_type = ReportParameterType.String;
				_strQuoteChar = string.Empty;
				_value = string.Empty;
				if (hasDefault)
				{
					string trimmed = defaultValue.Trim();
					// Example: 'abc' yields value abc and quote char ', so a new value x is
					// written back as 'x'. The closing quote may be either kind.
					if (trimmed.StartsWith("\"") || trimmed.StartsWith("'"))
					{
						_strQuoteChar = trimmed.Substring(0, 1);
						trimmed = trimmed.Substring(1);
						if (trimmed.EndsWith("\"") || trimmed.EndsWith("'"))
						{
							trimmed = trimmed.Substring(0, trimmed.Length - 1);
						}
					}
					_value = trimmed;
				}
				break;
			case Parameter.DataType.Date:
				_type = ReportParameterType.DateTime;
				_value = DateTime.Now;
				if (hasDefault)
				{
					try
					{
						// An unparsable default falls back silently to the current time set above.
						_value = DateTime.Parse(defaultValue);
					}
					catch
					{
					}
				}
				// Only the date type writes its starting value back at construction, so an empty
				// wrapped value becomes the current or default date as text.
				if (string.IsNullOrEmpty(_param.Value))
				{
					_param.Value = ConvertValue(_value);
				}
				break;
			default:
				throw new InvalidEnumArgumentException();
			}
		}

		private object Validate(object value)
		{
			switch (_type)
			{
			case ReportParameterType.Bool:
				return System.Convert.ToBoolean(value);
			case ReportParameterType.String:
				return System.Convert.ToString(value);
			case ReportParameterType.DateTime:
				return System.Convert.ToDateTime(value);
			default:
				throw new InvalidEnumArgumentException();
			}
		}

		private string ConvertValue(object value)
		{
			switch (_type)
			{
			case ReportParameterType.Bool:
			{
				bool boolValue = (bool)value;
				if (!_useNumForBool)
				{
					if (!boolValue)
					{
						return "false";
					}
					return "true";
				}
				if (!boolValue)
				{
					return "0";
				}
				return "1";
			}
			case ReportParameterType.String:
			{
				// A null value becomes the empty string, still wrapped in the quote character.
				string stringValue = (string)value ?? string.Empty;
				return _strQuoteChar + stringValue + _strQuoteChar;
			}
			case ReportParameterType.DateTime:
			{
				DateTime dateValue = (DateTime)value;
				return dateValue.ToString();
			}
			default:
				throw new InvalidEnumArgumentException();
			}
		}
	}
}
