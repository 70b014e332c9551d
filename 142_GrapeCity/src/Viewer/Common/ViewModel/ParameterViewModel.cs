/*
 * Adapts a report parameter into bindable view-model state for a parameter editor. It exposes the
 * prompt, type, value, null flag, error text, selectable options and relative-date parts, and
 * writes user edits back to the parameter. The constructor subscribes to the parameter's State,
 * Value, AvailableValues, Values and SelectAll changes and re-raises the matching view properties,
 * so changes made elsewhere reach the view. Text input goes through StringValue, which parses it
 * by parameter type and passes the typed result to Value, which casts and stores it. For
 * multi-value parameters the option list begins with a select-all entry, and each later entry
 * reads and toggles its membership in the parameter's Values collection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Properties;

namespace GrapeCity.Viewer.Common.ViewModel
{
    // Wraps parameter into View Model interface
    public class ParameterViewModel : ActiveModel
    {
        /// <summary>
        /// The wrapped parameter; almost every property reads from or writes through it, so only
        /// the error text and null flag are held locally.
        /// </summary>
        readonly IReportParameter _param;
        IList<ParameterOptionViewModel> _options;
        VisualRepresentation _representation;
        /// <summary>
        /// Local copy of the null-checkbox state, kept in step with the parameter by the Value
        /// listener and the Value setter.
        /// </summary>
        bool _isValueNull;
        /// <summary>
        /// Receives exceptions that the setters catch; it may be null, so each use goes through the
        /// null-conditional operator.
        /// </summary>
        readonly IErrorHandler _consumer;
        /// <summary>
        /// Parsing styles for float text input: surrounding whitespace, a sign on either side,
        /// parentheses, a decimal point, an exponent and a currency symbol are accepted, so
        /// "(1.5E2)" parses to -150; group separators are not in the set.
        /// </summary>
        const NumberStyles NumberStyle = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | 
                                         NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | 
                                         NumberStyles.AllowParentheses | NumberStyles.AllowDecimalPoint | 
                                         NumberStyles.AllowExponent | NumberStyles.AllowCurrencySymbol;
        /// <summary>
        /// Select-all entry created by CreateOptions for multi-value parameters; the Value listener
        /// clears its check on every value change.
        /// </summary>
        ParameterOptionViewModel _selectAllParameterOptionViewModel;

        /// <summary>
        /// Passes the model on as the error handler, then captures the hosting flags; with a null
        /// model IsRunningInsideVisualStudio stays null and IsRunningInsideFlatEUD returns false.
        /// </summary>
        public ParameterViewModel(IReportParameter param, ViewerModel model)
            : this(param, (IErrorHandler)model)
        {
            IsRunningInsideVisualStudio = model?.IsRunningInsideVisualStudio;
            IsRunningInsideFlatEUD = () => model?.IsRunningInsideFlatEUD ?? false;
        }

        /// <summary>
        /// Error set by this view model, such as a parse failure or a required value; while
        /// non-empty it overrides the parameter's own error in ErrorText, and each State change
        /// clears it.
        /// </summary>
        string _internalError = string.Empty;

        public ParameterViewModel(IReportParameter param, IErrorHandler consumer)
        {
            _param = param;
            _consumer = consumer;
            // Only a nullable parameter with no value starts in the null state; a non-nullable one
            // never does.
            _isValueNull = Nullable && _param.Value == null;
            _representation = GetRepresentation(param);
            _options = CreateOptions(param);
            
            // A State change drops the local error so the parameter's own message shows, and
            // recomputes the representation, since resolved dependencies can change which editor
            // fits.
            _param.Listen(p => p.State, () =>
            {
                _internalError = string.Empty;
                RaisePropertyChanged(() => Enabled);
                RaisePropertyChanged(() => ErrorText);

                RepresentedWith = GetRepresentation(param);
                RaisePropertyChanged(() => RepresentedWith);
            });

            _param.Listen(p => p.Value, () =>
            {
                RaisePropertyChanged(() => Value);
                RaisePropertyChanged(() => ValueEnabled);
                RaisePropertyChanged(() => StringValue);
                if (Nullable) SetProperty(() => IsValueNull, ref _isValueNull, param.Value == null);
                // An outside value change clears the select-all check, because the new value may
                // not cover every option.
                if (param.MultiValue) _selectAllParameterOptionViewModel.Selected = false;
            });

            _param.Listen(m => m.AvailableValues, () =>
            {
                // New available values rebuild the whole option list; existing option objects are
                // replaced, not updated.
                _options = CreateOptions(param);
                RaisePropertyChanged(() => Options);
            });

            _param.Listen(p => p.Values, () =>
            {
                // Options read their selection live from Values, so one notification per option is
                // enough to refresh every check.
                Options.ForEach(o => o.RaiseSelectedChanged());
            });

            _param.Listen(p => p.SelectAll, () => RaisePropertyChanged(() => SelectAll));

            // Only parameters that implement the relative-date interface get this subscription.
            if (ParamWithRelativeDate != null)
            {
                ParamWithRelativeDate.Listen(p => p.IsRelativeDate, () => RaisePropertyChanged(() => IsRelativeDate));
            }
        }

        /// <summary>
        /// Chains with a null model, so there is no error handler and the hosting flags fall back
        /// as described above.
        /// </summary>
        [Obsolete]
        public ParameterViewModel(IReportParameter param)
            : this(param, (ViewerModel)null)
        {
        }

        /// <summary>
        /// Numbers the options in order: for a multi-value parameter with two available values the
        /// indices are 0 for select-all, then 1 and 2; a single-value one gets 0 and 1.
        /// </summary>
        IList<ParameterOptionViewModel> CreateOptions(IReportParameter param)
        {
            var options = new List<ParameterOptionViewModel>(param.AvailableValues.Count + 1);
            if (param.MultiValue)
            {
                _selectAllParameterOptionViewModel = new ParameterOptionViewModel(0, BaseResources.MultivalueParameter_SelectAll,
                    () => SelectAll, b =>
                    {
                        // Errors from setting SelectAll go to the handler instead of escaping into
                        // the binding.
                        try
                        {
                            SelectAll = b;
                        }
                        catch (Exception e)
                        {
                            _consumer?.HandleError(e);
                        }
                    }, null);
                options.Add(_selectAllParameterOptionViewModel);
            }
            var index = options.Count;
            // Null and DBNull values are shown as "(null)" whatever their label says.
            var prompts = param.AvailableValues
                .Select(pair => new { pair, label = pair.Value != DBNull.Value && pair.Value != null ? pair.Label : "(null)" });
            var values = prompts
                .Select(t => new
                {
                    t,
                    getSelection = (Func<bool>)(() => param.Values.Any(value => value.Index == t.pair.Index && object.Equals(t.pair.Value, value.Value)))
                })
                .Select(t => new
                {
                    t,
                    setSelection = (Action<bool>)(sel =>
                    {
                        // Skips writes that would not change the selection, so an already selected
                        // pair is not added to Values again.
                        if (t.getSelection() == sel) return;
                        try
                        {
                            if (sel)
                                param.Values.Add(t.t.pair);
                            else
                                param.Values.Remove(t.t.pair);
                        }
                        catch (Exception e)
                        {
                            _consumer?.HandleError(e);
                        }
                    })
                })
                .Select(a => new ParameterOptionViewModel(index++, a.t.t.label, a.t.getSelection, a.setSelection, a.t.t.pair.Value));
            options.AddRange(values);
            return options.AsReadOnly();
        }

        /// <summary>
        /// Chooses the editor by precedence: multi-value first, then multi-line for String, Int and
        /// Float only, then a dropdown, else a single value; a multi-line DateTime parameter with
        /// no available values therefore gets SingleValue.
        /// </summary>
        static VisualRepresentation GetRepresentation(IReportParameter param)
        {
            if (param.MultiValue)
                return VisualRepresentation.MultiValue;
            if (param.MultiLine)
            {
                switch (param.ParameterType)
                {
                    case ReportParameterType.String:
                    case ReportParameterType.Int:
                    case ReportParameterType.Float:
                        return VisualRepresentation.MultiLine;
                }
            }
            if (param.AvailableValues != null && param.AvailableValues.Count > 0)
                return VisualRepresentation.SelectOneFromMany;
            // Pending dependencies still get a dropdown even while it is empty, because the values
            // are not yet known.
            if (param.State == ErrorState.HasOutstandingDependencies)
                return VisualRepresentation.SelectOneFromMany;
            if (param.DefinesValidValues)
                return VisualRepresentation.SelectOneFromMany;
            return VisualRepresentation.SingleValue;
        }

        public IList<ParameterOptionViewModel> Options => _options;

        public bool IsValueNull
        {
            get { return _isValueNull; }
            set
            {
                // Setting Value to null already stores true in the field and raises IsValueNull
                // and ValueEnabled.
                if (value)
                {
                    Value = null;
                }
                SetProperty(() => IsValueNull, ref _isValueNull, value);
                RaisePropertyChanged(() => ValueEnabled);
                // Unchecking null leaves no value, so a parameter that does not allow empty values
                // shows the required error at once.
                if (!value && !_param.AllowEmpty)
                    ErrorText = BaseResources.ValidationError_ValueRequired;
            }
        }

        public string Prompt => _param.Prompt;

        public bool Nullable => _param.Nullable;

        public bool MultiLine => _param.MultiLine;

        public bool DateOnly => _param.DateOnly;

        /// <summary>
        /// Null for parameters without relative dates; the relative-date properties below
        /// dereference it, so they need SupportRelativeDate to be true.
        /// </summary>
        IReportParameterWithRelativeDate ParamWithRelativeDate => _param as IReportParameterWithRelativeDate;
        public bool SupportRelativeDate => ParamWithRelativeDate != null;

        public bool IsRelativeDate
        {
            get => ParamWithRelativeDate.IsRelativeDate;
            set => ParamWithRelativeDate.IsRelativeDate = value;
        }

        public RelativeDatePart StartDatePart
        {
            get => ParamWithRelativeDate.StartDatePart;
            set => ParamWithRelativeDate.StartDatePart = value;
        }

        public RelativeDatePart ShiftDatePart
        {
            get => ParamWithRelativeDate.ShiftDatePart;
            set => ParamWithRelativeDate.ShiftDatePart = value;
        }

        public RelativeDatePart RangeDatePart
        {
            get => ParamWithRelativeDate.RangeDatePart;
            set => ParamWithRelativeDate.RangeDatePart = value;
        }

        /// <summary>
        /// The editor is disabled only while a nullable parameter has its null box checked.
        /// </summary>
        public bool ValueEnabled => !IsValueNull || !Nullable;

        public bool Enabled
        {
            get
            {
                // Editing is blocked while the parameter is communicating, waiting on dependencies
                // or in validation state.
                switch (_param.State)
                {
                    case ErrorState.Communicating:
                    case ErrorState.HasOutstandingDependencies:
                        return false;
                    case ErrorState.IsValidation:
                        return false;
                    default:
                        return true;
                }
            }
        }

        public string ErrorText
        {
            // Precedence: the local error, then the generic required message for a validation
            // state with no extended info, then ExtendedInfo for any non-default state, else
            // empty; IsValidation with ExtendedInfo "x" shows "x".
            get => _internalError != string.Empty ? _internalError :
                    _param.State == ErrorState.IsValidation && string.IsNullOrEmpty(_param.ExtendedInfo) ?
                    BaseResources.ValidationError_ValueRequired :
                    _param.State != default(ErrorState) ? _param.ExtendedInfo :
                    string.Empty;
            // The private setter writes only the local error, never the parameter's state.
            private set => SetProperty(() => ErrorText, ref _internalError, value);
        }

        public ReportParameterType ParameterType => _param.ParameterType;

        public string ParameterName => _param.Name;

        public VisualRepresentation RepresentedWith
        {
            get => _representation;
            // The setter raises no notification; the State listener raises RepresentedWith itself
            // after assigning.
            set => _representation = value;
        }

        public string StringValue
        {
            get { return _param.Value != null ? Convert.ToString(_param.Value) : string.Empty; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                var errorMessage = string.Empty;
                // Clears any earlier error before the new text is checked.
                ErrorText = errorMessage;
                if (value.Length == 0)
                {
                    // Empty text becomes an empty string only for string parameters that allow
                    // empty values; every other case becomes null, which marks the value null.
                    Value = ParameterType        == ReportParameterType.String && _param.AllowEmpty
                        ? string.Empty : null;
                    return;
                }
                try
                {
                    Value = ConvertToTyped(value, ParameterType);
                }
                catch (Exception ex)
                {
                    // Only parse failures become validation text; any other exception propagates
                    // to the caller.
                    if ((ex is ArgumentNullException) || (ex is FormatException) || (ex is OverflowException))
                        ErrorText = BaseResources.ValidationError_InvalidParameterValue;
                    else
                        throw;
                }
            }
        }

        public object Value
        {
            get { return _param.Value; }
            set
            {
                var errorMessage = string.Empty;
                ErrorText = errorMessage;
                // Null is stored without a type check and marks the value null locally.
                if (value == null)
                {
                    _param.Value = null;
                    _isValueNull = true;
                }
                else try
                {
                    switch (ParameterType)
                    {
                        // These casts need the exact boxed type; a boxed string for a DateTime
                        // parameter throws InvalidCastException and the value is dropped.
                        case ReportParameterType.DateTime:
                            _param.Value = (DateTime)value;
                            break;
                        case ReportParameterType.Bool:
                            _param.Value = (bool)value;
                            break;
                        case ReportParameterType.String:
                            _param.Value = value;
                            break;
                        case ReportParameterType.Int:
                            // Convert.ToInt64 accepts any convertible input such as int 5 or "5";
                            // "abc" throws FormatException and is ignored, while an overflow goes
                            // to the handler.
                            _param.Value = Convert.ToInt64(value);
                            break;
                        case ReportParameterType.Float:
                            // A boxed double is kept as double; anything else is unboxed as float,
                            // so a boxed decimal throws InvalidCastException.
                            if (value is double)
                            {
                                _param.Value = (double)value;
                            }
                            else
                            {
                                _param.Value = (float)value;
                            }
                            break;
                        default:
                            throw new ArgumentOutOfRangeException($"Unknown type: {value.GetType()}");
                    }
                    _isValueNull = false;
                }
                catch (InvalidCastException)
                {
                    // Cast and format failures leave the parameter unchanged, with no error text
                    // and no notifications.
                    return;
                }
                catch (FormatException)
                {
                    return;
                }
                catch (Exception error)
                {
                    _consumer?.HandleError(error);
                    return;
                }
                // Reached only after a null or a successfully stored value.
                RaisePropertyChanged(() => IsValueNull);
                RaisePropertyChanged(() => ValueEnabled);
            }
        }

        public bool SelectAll
        {
            get { return _param.SelectAll; }
            set
            {
                // Raises at once, and the parameter's SelectAll listener may raise it again on
                // change.
                _param.SelectAll = value;
                RaisePropertyChanged(() => SelectAll);
            }
        }

        /// <summary>
        /// Converts the string representation of a parameter value to the specified type,
        /// otherwise, it throws an exception.
        /// </summary>
        /// <param name="value">Parameter value represented as a string.</param>
        /// <param name="type">The ReportParameterType that the value parameter should be converted to.</param>
        /// <returns>An object of type type whose value is represented by value.</returns>
        static object ConvertToTyped(string value, ReportParameterType type)
        {
            // Convert and Double.Parse use the current culture; Bool accepts only true or false
            // text in any case, so "1" throws FormatException.
            switch (type)
            {
                case ReportParameterType.String:
                    return value;
                case ReportParameterType.DateTime:
                    return Convert.ToDateTime(value);
                case ReportParameterType.Bool:
                    return Convert.ToBoolean(value);
                case ReportParameterType.Int:
                    // "1.5" throws FormatException and "99999999999999999999" throws
                    // OverflowException; StringValue turns both into validation text.
                    return Convert.ToInt64(value);
                case ReportParameterType.Float:
                    return Double.Parse(value, NumberStyle);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// Both flags are checked each time they are called, not captured once.
        /// </summary>
        internal Func<bool> IsRunningInsideFlatEUD { get; }

        public Func<bool> IsRunningInsideVisualStudio { get; }
    }
}
