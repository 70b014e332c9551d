/*
 * Wraps one report parameter for a parameter editor and keeps the two in step. The constructor
 * subscribes to the parameter's State, Value, AvailableValues, Values and SelectAll changes and
 * re-raises the matching view properties. Typed text goes through StringValue, which converts it
 * by parameter type and hands the result to Value; Value writes the parameter and updates the null
 * flag. CreateOptions builds one selectable option per available value, led by a "select all"
 * option for multi-valued parameters. Each option reads and writes its selection through closures
 * over the parameter's Values collection. The relative-date properties pass straight through to
 * the parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Properties;

namespace GrapeCity.Viewer.Common.ViewModel
{
  public class ParameterViewModel : ActiveModel
  {
    /// <summary>
    /// The wrapped parameter. Most public properties read it live rather than caching it.
    /// </summary>
    private readonly IReportParameter _param;
    private IList<ParameterOptionViewModel> _options;

    /// <summary>
    /// Cached editor kind. It is recomputed only when the parameter's State changes.
    /// </summary>
    private VisualRepresentation _representation;
    /// <summary>
    /// Local null flag. It is seeded from the parameter and changed by the Value listener (only
    /// when Nullable) and by the Value and IsValueNull setters.
    /// </summary>
    private bool _isValueNull;
    /// <summary>
    /// Receives exceptions that option, select-all and value setters catch. It may be null, so
    /// every call goes through ?.
    /// </summary>
    private readonly IErrorHandler _consumer;
    /// <summary>
    /// Kept so the Value listener can untick "select all" after any value change. It is assigned
    /// only when options are built for a multi-valued parameter.
    /// </summary>
    private ParameterOptionViewModel _selectAllParameterOptionViewModel;

    /// <summary>
    /// The viewer model doubles as the error handler; the as cast gives null when it doesn't
    /// implement IErrorHandler.
    /// </summary>
    public ParameterViewModel(IReportParameter param, ViewerModel model)
      : this(param, model as IErrorHandler)
    {
      IsRunningInsideVisualStudio = model?.IsRunningInsideVisualStudio ;
      // Evaluated on each call, so it reflects the model at that moment. It yields false when no
      // model was given.
      IsRunningInsideFlatEUD = () => model?.IsRunningInsideFlatEUD ?? false;
    }

    /// <summary>
    /// Error text set by this view model, such as a conversion failure or a missing value. It
    /// overrides the parameter's own error in ErrorText and is cleared on every State change.
    /// </summary>
    private string _internalError = string.Empty;
    public ParameterViewModel(IReportParameter param, IErrorHandler consumer)
    {
      _param = param;
      _consumer = consumer;
      // A parameter that isn't nullable never starts flagged null, even when its value is null.
      _isValueNull = Nullable && _param.Value == null;
      _representation = GetRepresentation(param);
      _options = CreateOptions(param);

      // The local error is dropped first so ErrorText reflects the new state. The representation
      // is recomputed because GetRepresentation depends on State: HasOutstandingDependencies
      // forces a drop-down.
      param.Listen(p => p.State, () =>
      {
        _internalError = string.Empty;
        RaisePropertyChanged(() => Enabled);
        RaisePropertyChanged(() => ErrorText);
        RepresentedWith = GetRepresentation(param);
        RaisePropertyChanged(() => RepresentedWith);
      });

      param.Listen(p => p.Value, () =>
      {
        RaisePropertyChanged(() => Value);
        RaisePropertyChanged(() => ValueEnabled);
        RaisePropertyChanged(() => StringValue);
        if (Nullable)
        {
          SetProperty(() => IsValueNull, ref _isValueNull, param.Value == null);
        }
        if (param.MultiValue)
        {
          _selectAllParameterOptionViewModel.Selected = false;
        }
      });

      // The list is rebuilt whole, so earlier option view models, including the select-all one,
      // stop being exposed.
      param.Listen(m => m.AvailableValues, () =>
      {
        _options = CreateOptions(param);
        RaisePropertyChanged<IList<ParameterOptionViewModel>>(() => Options);
      });

      // Options compute Selected from Values on every read, so a change notification per option is
      // all that is needed.
      param.Listen(p => p.Values, () => Options.ForEach(o => o.RaiseSelectedChanged()));
      param.Listen(p => p.SelectAll, () => RaisePropertyChanged(() => SelectAll));

      // Only parameters that implement the relative-date interface get this subscription.
      if (ParamWithRelativeDate != null)
      {
        ParamWithRelativeDate.Listen(p => p.IsRelativeDate, () => RaisePropertyChanged(() => IsRelativeDate));
      }
    }

    /// <summary>
    /// Passes no error handler, so caught exceptions are dropped, and both environment delegates
    /// stay null.
    /// </summary>
    [Obsolete]
    public ParameterViewModel(IReportParameter param) : this(param, null)
    {
    }

    private IList<ParameterOptionViewModel> CreateOptions(IReportParameter param)
    {
      // The capacity leaves room for the extra select-all entry.
      var options = new List<ParameterOptionViewModel>(param.AvailableValues.Count + 1);

      if (param.MultiValue)
      {
        // Errors from setting SelectAll go to the handler instead of escaping into the caller.
        Action<bool> selectAll = b =>
        {
          try
          {
            SelectAll = b;
          }
          catch (Exception e)
          {
            _consumer?.HandleError(e);
          }
        };
        // Select-all takes index 0 and carries a null Value.
        _selectAllParameterOptionViewModel = new ParameterOptionViewModel(0,
              BaseResources.MultivalueParameter_SelectAll, () => SelectAll, selectAll, null);
        options.Add(_selectAllParameterOptionViewModel);
      }

      // Value options are numbered after it: 1, 2, … for a multi-valued parameter, 0, 1, …
      // otherwise. i++ runs lazily while AddRange enumerates, once per option in order.
      int i = options.Count;
      // Null or DBNull values are labelled "(null)" instead of their own label. An option counts
      // as selected when Values holds an entry with the same Index and an equal Value;
      // object.Equals makes two nulls match.
      var valueOptions = param.AvailableValues.Select(pair => new {pair, label = pair.Value != DBNull.Value && pair.Value != null ? pair.Label: "(null)" })
        .Select(labeled => new {
          labeled,
          isSelected = new Func<bool>(() => param.Values.Any(value => value.Index == labeled.pair.Index && object.Equals(labeled.pair.Value, value.Value)))
        })
        .Select(selectable => new { selectable, setSelected = new Action<bool>(sel =>
        {
          // Returns early when the selection already matches, so an entry is never added twice or
          // removed when absent.
          if (selectable.isSelected() == sel)
          {
            return;
          }
          try
          {
            if (sel)
            {
              param.Values.Add(selectable.labeled.pair);
            }
            else
            {
              param.Values.Remove(selectable.labeled.pair);
            }
          }
          catch (Exception e)
          {
            _consumer?.HandleError(e);
          }
        })})
          .Select(settable=>new ParameterOptionViewModel(i++, settable.selectable.labeled.label, settable.selectable.isSelected, settable.setSelected, settable.selectable.labeled.pair.Value));

      options.AddRange(valueOptions);
      return options.AsReadOnly();
    }

    /// <summary>
    /// Checks run in priority order, and MultiValue wins over MultiLine. MultiLine applies only to
    /// String, Int and Float, so a multi-line Bool falls through. A drop-down is chosen when values
    /// are offered, dependencies are outstanding or valid values are defined; otherwise a
    /// single-value editor is used.
    /// </summary>
    private static VisualRepresentation GetRepresentation(IReportParameter param)
    {
      if (param.MultiValue)
      {
        return VisualRepresentation.MultiValue;
      }

      if (param.MultiLine)
      {
        if (param.ParameterType == ReportParameterType.String || param.ParameterType == ReportParameterType.Int ||
            param.ParameterType == ReportParameterType.Float)
        {
          return VisualRepresentation.MultiLine;
        }
      }

      if ((param.AvailableValues != null && param.AvailableValues.Count > 0) ||
        ((param.State == ErrorState.HasOutstandingDependencies || param.DefinesValidValues))
      )
      {
        return VisualRepresentation.SelectOneFromMany;
      }
      return VisualRepresentation.SingleValue;
    }

    public IList<ParameterOptionViewModel> Options => _options;

    public bool IsValueNull
    {
      get { return _isValueNull; }
      // Setting true clears Value, which also sets the flag and notifies. Setting false leaves the
      // value as it is and, when the parameter disallows empty, posts the "value required"
      // message.
      set
      {
        if (value)
        {
          Value = null;
        }
        SetProperty(() => IsValueNull, ref _isValueNull, value);
        RaisePropertyChanged(() => ValueEnabled);
        if (!value && !_param.AllowEmpty)
        {
          ErrorText = BaseResources.ValidationError_ValueRequired;
        }
      }
    }

    public string Prompt => _param.Prompt;

    public bool Nullable => _param.Nullable;

    public bool MultiLine => _param.MultiLine;

    public bool DateOnly => _param.DateOnly;

    private IReportParameterWithRelativeDate ParamWithRelativeDate => _param as IReportParameterWithRelativeDate;

    public bool SupportRelativeDate => ParamWithRelativeDate != null;

    public bool IsRelativeDate
    {
      get { return ParamWithRelativeDate.IsRelativeDate; }
      set { ParamWithRelativeDate.IsRelativeDate = value; }
    }

    public RelativeDatePart StartDatePart
    {
      get { return ParamWithRelativeDate.StartDatePart; }
      set { ParamWithRelativeDate.StartDatePart = value; }
    }

    public RelativeDatePart ShiftDatePart
    {
      get { return ParamWithRelativeDate.ShiftDatePart; }
      set { ParamWithRelativeDate.ShiftDatePart = value; }
    }

    public RelativeDatePart RangeDatePart
    {
      get { return ParamWithRelativeDate.RangeDatePart; }
      set { ParamWithRelativeDate.RangeDatePart = value; }
    }

    /// <summary>
    /// Editing is blocked only for a nullable parameter that is currently null.
    /// </summary>
    public bool ValueEnabled => !IsValueNull || !Nullable;

    /// <summary>
    /// Disabled while dependencies are unresolved, while communicating, and during validation.
    /// </summary>
    public bool Enabled =>
      _param.State != ErrorState.HasOutstandingDependencies
        && _param.State != ErrorState.Communicating
        && _param.State != ErrorState.IsValidation;

    public string ErrorText
    {
      // Priority: the local error, then the generic "value required" when ExpectValue carries no
      // message, then the parameter's ExtendedInfo for any state other than Ok.
      get
      {
        if (_internalError != string.Empty)
        {
          return _internalError;
        }

        if (_param.State == ErrorState.ExpectValue && string.IsNullOrEmpty(_param.ExtendedInfo))
        {
          return BaseResources.ValidationError_ValueRequired;
        }

        return _param.State != ErrorState.Ok ? _param.ExtendedInfo : string.Empty;
      }
      // Writes only the local error; the parameter's own error text is untouched.
      private set { SetProperty(() => ErrorText, ref _internalError, value); }
    }

    public ReportParameterType ParameterType => _param.ParameterType;

    public string ParameterName => _param.Name;

    public VisualRepresentation RepresentedWith
    {
      get { return _representation; }
      // Does not raise a change itself; the State listener raises RepresentedWith after assigning
      // it.
      set { _representation = value; }
    }

    public string StringValue
    {
      // Convert.ToString formats with the current culture.
      get { return _param.Value == null ? string.Empty : Convert.ToString(_param.Value); }
      set
      {
        if(value == null)
        {
          throw new ArgumentNullException();
        }
        // Clears the previous error first, so a successful parse leaves no message.
        ErrorText = string.Empty;
        if (value.Length == 0)
        {
          // Empty input becomes "" only for String parameters that allow empty. Otherwise it
          // becomes null; for example, an empty Int field sets Value to null and the null flag to
          // true.
          Value = ParameterType == ReportParameterType.String && _param.AllowEmpty ? string.Empty : null;
          return;
        }
        try
        {
          Value = ConvertToTyped(value, ParameterType);
        }
        catch (Exception e)
        {
          // Parse failures become an invalid-value message and leave the parameter's value
          // unchanged. Any other exception propagates.
          if (e is ArgumentNullException || e is FormatException || e is OverflowException)
          {
            ErrorText = BaseResources.ValidationError_InvalidParameterValue;
          }
          else
          {
            throw;
          }
        }
      }
    }

    public object Value
    {
      get { return _param.Value; }
      set
      {
        ErrorText = string.Empty;
        if (value == null)
        {
          _param.Value = null;
          _isValueNull = true;
        }
        else
        {
          // A cast or format failure returns silently and leaves the parameter and null flag as
          // they were. Other failures go to the error handler.
          try
          {
            // DateTime and Bool are unboxed exactly, and Int is widened to long through Convert.
            // Float keeps a double and otherwise unboxes to float, so a boxed int reaches the
            // InvalidCastException branch.
            switch (ParameterType)
            {
              case ReportParameterType.DateTime:
                _param.Value = (DateTime) value;
                break;
              case ReportParameterType.Bool:
                _param.Value = (bool) value;
                break;
              case ReportParameterType.String:
                _param.Value = value;
                break;
              case ReportParameterType.Int:
                _param.Value = Convert.ToInt64(value);
                break;
              case ReportParameterType.Float:
                if (value is double)
                {
                  _param.Value = (double) value;
                }
                else
                {
                  _param.Value = (float) value;
                }
                break;
              default:
                throw new ArgumentOutOfRangeException("Unknown type: "+value.GetType());
            }
          }
          catch (InvalidCastException)
          {
            return;
          }
          catch (FormatException)
          {
            return;
          }
          catch (Exception e)
          {
            _consumer?.HandleError(e);
            return;
          }
          // The null flag is cleared only after a successful write.
          _isValueNull = false;
        }
        // Both the null and non-null paths notify, so the checkbox and the editor state refresh.
        RaisePropertyChanged(() => IsValueNull);
        RaisePropertyChanged(() => ValueEnabled);
      }
    }

    public bool SelectAll
    {
      get { return _param.SelectAll; }
      set
      {
        _param.SelectAll = value;
        RaisePropertyChanged(() => SelectAll);
      }
    }

    /// <summary>
    /// Conversion uses the current culture. Int goes through Convert.ToInt64, so "12.5" throws
    /// FormatException and a value beyond the long range throws OverflowException; StringValue
    /// catches both. A type outside the switch reaches the final throw, which StringValue rethrows.
    /// </summary>
    private static object ConvertToTyped(string value, ReportParameterType type)
    {
      switch (type)
      {
        case ReportParameterType.String:
          return value;
        case ReportParameterType.DateTime:
          return Convert.ToDateTime(value);
        case ReportParameterType.Bool:
          return Convert.ToBoolean(value);
        case ReportParameterType.Int:
          return Convert.ToInt64(value);
        case ReportParameterType.Float:
          return Double.Parse(value, NumberStyle);
      }

      throw new ArgumentOutOfRangeException();
    }

    /// <summary>
    /// With parentheses and exponent allowed, "(150)" parses to -150 and "1.5e2" to 150.
    /// AllowThousands is absent, so group separators such as "1,000" in en-US throw
    /// FormatException.
    /// </summary>
    private const System.Globalization.NumberStyles NumberStyle = System.Globalization.NumberStyles.AllowLeadingWhite |
      System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign |
      System.Globalization.NumberStyles.AllowTrailingSign | System.Globalization.NumberStyles.AllowParentheses |
      System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowExponent |
      System.Globalization.NumberStyles.AllowCurrencySymbol;

    public Func<bool> IsRunningInsideVisualStudio { get; }
    internal Func<bool> IsRunningInsideFlatEUD { get; }
  }

  /// <summary>
  /// One checkable entry in a list. It stores no selection of its own and reads and writes through
  /// the delegates CreateOptions supplies.
  /// </summary>
  public class ParameterOptionViewModel: ActiveModel
  {
    private readonly Action<bool> _selectedSet;
    private readonly Func<bool> _selectedGet;

    internal ParameterOptionViewModel(int index, string label, Func<bool> selectedGet,
      Action<bool> selectedSet, object value)
    {
      _selectedSet = selectedSet;
      _selectedGet = selectedGet;

      Label = label;
      Value = value;
      Index = index;
    }

    public int Index
    {
      get; private set;
    }

    public string Label
    {
      get; private set;
    }

    public object Value
    {
      get; private set;
    }

    public bool Selected
    {
      get { return _selectedGet(); }
      set
      {
        // Skips the delegate when nothing changes. The notification makes bindings re-read the
        // getter, so they show the parameter's actual state even if the setter caught an error.
        if(value == Selected)
        {
          return;
        }
        _selectedSet(value);
        RaisePropertyChanged(()=> Selected);
      }
    }

    public override string ToString()
    {
      return Label;
    }

    /// <summary>
    /// Used when the parameter's Values change elsewhere, so every option re-reads its selection.
    /// </summary>
    internal void RaiseSelectedChanged()
    {
      RaisePropertyChanged(()=>Selected);
    }
  }
}
