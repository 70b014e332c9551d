/*
 * Wraps a section-report parameter definition as a viewer-facing report parameter. The constructor
 * picks the value type from the definition's data type and derives a starting value from its
 * default string, remembering how booleans and strings were written there. Setting Value converts
 * the input to that type, writes its text form back into the wrapped definition in the same style,
 * and raises change notifications through SetProperty. A failed conversion keeps the raw input and
 * reports it through State and ExtendedInfo instead of throwing. The list properties return shared
 * empty read-only lists, and the capability flags are fixed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Viewer.Common.Model;
using RD = GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
  internal sealed class ParameterAdapter : ActiveModel, IReportParameter
  {
    /// <summary>
    /// The wrapped definition; every successful Value assignment writes its text form back into
    /// this object's Value.
    /// </summary>
    private readonly RD.Parameter _param;
    private object _value;
    private readonly ReportParameterType _type;
    private ErrorState _state;
    private string _extendedInfo;
    /// <summary>
    /// Set only when a Boolean default is written as "0" or "1", so that ConvertValue writes values
    /// back in numeric form rather than as "true" or "false".
    /// </summary>
    private readonly bool _useNumForBool;
    /// <summary>
    /// Quote character found at the start of a String default, or empty; ConvertValue wraps every
    /// written-back value in it, so a default of 'abc' gives the value abc and is written back as
    /// 'abc'.
    /// </summary>
    private readonly string _strQuoteChar;

    public ParameterAdapter(RD.Parameter param)
    {
      if (param == null)
      {
        throw new ArgumentNullException("param");
      }
      _param = param;
      _state = ErrorState.Ok;
      _extendedInfo = "";

      _value = null;
      var s = _param.DefaultValue;
      var hasDefValue = !string.IsNullOrEmpty(s);

      switch (_param.Type)
      {
        case RD.Parameter.DataType.Boolean:
          {
            _type = ReportParameterType.Bool;
            _value = false;
            if (hasDefValue)
            {
              // Examples: "1" gives true in numeric style, "0" gives false in numeric style,
              // "True" gives true, and "yes" gives false because only a leading 't' counts.
              _useNumForBool = s == "0" || s == "1";
              _value = s == "1" || s.ToLowerInvariant()[0] == 't';
            }
            break;
          }

        case RD.Parameter.DataType.String:
          {
            _type = ReportParameterType.String;
            _strQuoteChar = string.Empty;
            _value = string.Empty;
            if (hasDefValue)
            {
              var ss = s.Trim();
              // Only the leading character is kept as the quote for write-back; a trailing quote
              // of either kind is stripped, so "abc' becomes abc with " as the quote.
              if (ss.StartsWith("\"") || ss.StartsWith("'"))
              {
                _strQuoteChar = ss.Substring(0, 1);
                ss = ss.Substring(1);
                if (ss.EndsWith("\"") || ss.EndsWith("'"))
                {
                  ss = ss.Substring(0, ss.Length - 1);
                }
              }
              _value = ss;
            }
          }
          break;

        case RD.Parameter.DataType.DateTime:
          {
            _type = ReportParameterType.DateTime;
            // The current time is the fallback when there is no default or the default does not
            // parse.
            _value = DateTime.Now;
            if (hasDefValue)
            {
              try
              {
                _value = DateTime.Parse(s);
              }
              catch
              {
                // ignore
              }
            }
            // The default is written into the definition only when it has no value yet, so an
            // existing value is kept; the other types do not write back here.
            if (string.IsNullOrEmpty(_param.Value))
            {
              _param.Value = ConvertValue(_value);
            }
            break;
          }

        default:
          {
            throw new InvalidEnumArgumentException();
          }
      } //switch
    }

    public ReportParameterType ParameterType
    {
      get { return _type; }
    }

    public string Prompt
    {
      // Falls back to the key when no prompt is set, and to an empty string when the key is null
      // too.
      get { return string.IsNullOrEmpty(_param.Prompt) ? _param.Key ?? string.Empty : _param.Prompt; }
    }

    public bool DefinesValidValues
    {
      get { return false; }
    }

    public string Name
    {
      get { return _param.Key; }
    }

    public bool Nullable
    {
      get { return false; }
    }

    public bool MultiLine
    {
      get { return false; }
    }

    public bool MultiValue
    {
      get { return false; }
    }

    public bool AllowEmpty
    {
      get { return true; }
    }

    public bool DateOnly
    {
      get { return true; }
    }

    public string DisplayFormat
    {
      get { return _param.DisplayFormat; }
    }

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
          // Validate runs before SetProperty, so an input Convert cannot handle, such as a
          // non-date string for a DateTime parameter, jumps to the catch before anything is
          // stored.
          SetProperty(() => Value, ref _value, Validate(value));
          _param.Value = ConvertValue(_value);
          State = ErrorState.Ok;
          ExtendedInfo = string.Empty;
        }
        catch (Exception ex)
        {
          // In this path the wrapped definition keeps its last written text, so only the adapter
          // holds the rejected input.
          SetProperty(() => Value, ref _value, value); // позволяем ввести значение, которое парс не может распарсить. подсветив при этом adornerом
          State = ErrorState.ValidationFailed;
          ExtendedInfo = ex.Message;
        }
      }
    }

    /// <summary>
    /// Coerces input with Convert to the adapter's type, so the result always has the runtime type
    /// that ConvertValue casts to.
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

    /// <summary>
    /// One empty read-only list shared by all adapters; the same holds for the other stub lists
    /// below.
    /// </summary>
    private static readonly IList<IReportParameterValue> __valuesStub = new List<IReportParameterValue>().AsReadOnly();

    public IList<IReportParameterValue> AvailableValues
    {
      get { return __availValuesStub; }
    }

    public IList<IReportParameterValue> Values
    {
      get { return __valuesStub; }
    }

    private static readonly IList<IReportParameterValue> __availValuesStub = new List<IReportParameterValue>().AsReadOnly();

    public ErrorState State
    {
      get { return _state; }
      private set { SetProperty(() => State, ref _state, value); }
    }

    private static readonly IList<IReportParameter> __dependentParametersStub = new List<IReportParameter>().AsReadOnly();

    public IList<IReportParameter> DependantParameters
    {
      get { return __dependentParametersStub; }
    }

    public string ExtendedInfo
    {
      get { return _extendedInfo; }
      private set { SetProperty(() => ExtendedInfo, ref _extendedInfo, value); }
    }

    public bool SelectAll { get; set; }

    public object SelectAllValue
    {
      get { return null; }
    }

    /// <summary>
    /// Produces the text stored in the wrapped definition: booleans follow the style of the
    /// default, strings are wrapped in the remembered quote (null becomes an empty quoted pair),
    /// and dates use the current culture's default format.
    /// </summary>
    private string ConvertValue(object value)
    {
      switch (_type)
      {
        case ReportParameterType.Bool:
          {
            var v = (bool)value;
            if (_useNumForBool)
            {
              return v ? "1" : "0";
            }
            return v ? "true" : "false";
          }
        case ReportParameterType.String:
          {
            var v = (string)value ?? string.Empty;
            return _strQuoteChar + v + _strQuoteChar;
          }
        case ReportParameterType.DateTime:
          {
            var v = (DateTime)value;
            return v.ToString();
          }
        default:
          throw new InvalidEnumArgumentException();
      }
    }
  }
}
