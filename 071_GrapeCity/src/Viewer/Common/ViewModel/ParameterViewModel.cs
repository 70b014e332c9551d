/*
 * Adapts a report parameter for the viewer UI and keeps the two in step in both directions. The
 * constructor subscribes to the parameter's State, Value, AvailableValues, Values and SelectAll
 * changes, plus IsRelativeDate where supported, and turns each into property-change notifications.
 * Typed text goes from StringValue through ConvertToTyped into the Value setter, which stores it
 * on the parameter. Validation messages are kept in _internalError and surface through ErrorText.
 * The option list is rebuilt whenever available values change, and for multi-value parameters it
 * begins with a select-all entry bound to SelectAll.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Web;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public class ParameterViewModel : ActiveModel
    {
        private readonly IReportParameter _param;
        private IList<ParameterOptionViewModel> _options;
        private VisualRepresentation _representation;
        private string _internalError;
        private bool _isValueNull;
        private readonly IErrorHandler _consumer;

        /// <summary>
        /// Used only when parsing Float input, with the current culture. Besides signs and
        /// exponents it accepts parentheses as a negative sign and a currency symbol, so "(1.5e2)"
        /// parses to -150.
        /// </summary>
        private const NumberStyles NumberStyle = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
                                                 NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign |
                                                 NumberStyles.AllowParentheses | NumberStyles.AllowDecimalPoint |
                                                 NumberStyles.AllowExponent | NumberStyles.AllowCurrencySymbol;

        /// <summary>
        /// Created by CreateOptions only for multi-value parameters and otherwise stays null; the
        /// Value listener clears its selection whenever a multi-value parameter's value changes.
        /// </summary>
        ParameterOptionViewModel _selectAllParameterOptionViewModel = null;

        /// <summary>
        /// The model doubles as the error handler; when model is null, IsRunningInsideVisualStudio
        /// stays null too.
        /// </summary>
        public ParameterViewModel(IReportParameter param, ViewerModel model) : this(param, (IErrorHandler) model)
        {
            IsRunningInsideVisualStudio = model?.IsRunningInsideVisualStudio;
        }

        public ParameterViewModel(IReportParameter param, IErrorHandler consumer)
        {
            _internalError = string.Empty;
            _param = param;
            _consumer = consumer;
            // Starts true only for a nullable parameter whose current value is null.
            _isValueNull = Nullable && _param.Value == null;
            _representation = GetRepresentation(param);
            _options = CreateOptions(param);
            // A state change drops any locally set error so ErrorText falls back to the
            // parameter's own state, and recomputes the representation because
            // HasOutstandingDependencies affects that choice.
            param.Listen(p => p.State,
                () =>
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
                RaisePropertyChanged(()=>StringValue);
                if (Nullable)
                {
                    SetProperty(() => IsValueNull, ref _isValueNull, param.Value == null);
                }
                if (param.MultiValue)
                {
                    _selectAllParameterOptionViewModel.Selected = false;
                }
            });
            // The list is replaced rather than edited, so bindings must be told that Options
            // changed.
            param.Listen(m => m.AvailableValues, () =>
            {
                _options = CreateOptions(param);
                RaisePropertyChanged(() => Options);
            });
            // Each option reads its selection live from param.Values, so a notification per option
            // is enough to refresh them.
            param.Listen(p => p.Values, () => EnumerableExtensions.ForEach(Options, o => o.RaiseSelectedChanged()));
            param.Listen(p => p.SelectAll, () => RaisePropertyChanged(() => SelectAll));
            // Only parameters that support relative dates have this property to watch.
            if (ParamWithRelativeDate != null)
                ParamWithRelativeDate.Listen(p => p.IsRelativeDate, () => RaisePropertyChanged(() => IsRelativeDate));
        }

        [Obsolete]
        public ParameterViewModel(IReportParameter param) : this(param, (ViewerModel) null)
        {
        }

        /// <summary>
        /// Numbers the options in order: for a multi-value parameter the select-all entry takes
        /// index 0 and values start at 1. Three available values give indices 0, 1, 2 and 3; a
        /// single-value parameter's values are numbered 0, 1 and 2. The extra capacity slot is for
        /// select-all.
        /// </summary>
        private IList<ParameterOptionViewModel> CreateOptions(IReportParameter param)
        {
            var index = 0;
            var options = new List<ParameterOptionViewModel>(param.AvailableValues.Count + 1);
            if (param.MultiValue)
            {
                _selectAllParameterOptionViewModel = new ParameterOptionViewModel(0, BaseResources.MultivalueParameter_SelectAll,
                    () => SelectAll,
                    b => { try { SelectAll = b; } catch (Exception ex) { _consumer?.HandleError(ex); } }, null);
                options.Add(_selectAllParameterOptionViewModel);
                index = options.Count;
            }
            // Null and DBNull values are labelled "(null)". An option counts as selected when
            // param.Values holds an entry with the same Index and an equal Value.
            var parameterOptionViewModels = param.AvailableValues
                .Select(pair => new
                {
                    pair,
                    label = pair.Value != DBNull.Value && pair.Value != null ? pair.Label : "(null)"
                })
                .Select(p => new
                {
                    p.pair,
                    p.label,
                    isSelected = new Func<bool>(() => param.Values.Any(value => value.Index == p.pair.Index && object.Equals(p.pair.Value, value.Value)))
                })
                .Select(p => new
                {
                    p.pair,
                    p.label,
                    isSelected = p.isSelected,
                    selectionChanged = new Action<bool>(sel =>
                    {
                        // Skipping a change that matches the current state prevents a duplicate
                        // add or a remove of an absent entry.
                        if (p.isSelected() == sel)
                        {
                            return;
                        }
                        // Errors from the Values collection go to the error handler instead of
                        // propagating into the UI binding.
                        try
                        {
                            if (sel)
                            {
                                param.Values.Add(p.pair);
                            }
                            else
                            {
                                param.Values.Remove(p.pair);
                            }
                        }
                        catch (Exception ex)
                        {
                            _consumer?.HandleError(ex);
                        }
                    })
                })
                .Select(p => new ParameterOptionViewModel(index++, p.label, p.isSelected, p.selectionChanged,
                    p.pair.Value));
            options.AddRange(parameterOptionViewModels);
            // Callers get a read-only wrapper and cannot add or remove options.
            return options.AsReadOnly();
        }

        /// <summary>
        /// Checks run in priority order: multi-value wins, and multi-line applies only to String,
        /// Int and Float. A multi-line DateTime therefore falls through to the later checks. A
        /// drop-down is used when values are listed, dependencies are outstanding or valid values
        /// are defined; otherwise the parameter uses a single value box.
        /// </summary>
        private static VisualRepresentation GetRepresentation(IReportParameter param)
        {
            if (param.MultiValue)
            {
                return VisualRepresentation.MultiValue;
            }
            if (param.MultiLine)
            {
                switch (param.ParameterType)
                {
                    case ReportParameterType.String:
                    case ReportParameterType.Int:
                    case ReportParameterType.Float:
                        return VisualRepresentation.MultiLine;
                    default:
                        break;
                }
            }
            // && binds tighter than ||, so the null check guards only the AvailableValues count
            // test.
            if (param.AvailableValues != null && param.AvailableValues.Count > 0 || param.State == ErrorState.HasOutstandingDependencies || param.DefinesValidValues)
            {
                return VisualRepresentation.SelectOneFromMany;
            }
            return VisualRepresentation.SingleValue;
        }

        public IList<ParameterOptionViewModel> Options => _options;

        /// <summary>
        /// Setting true clears the parameter value through the Value setter. Setting false on a
        /// parameter that disallows empty values posts the value-required message until a value is
        /// entered.
        /// </summary>
        public bool IsValueNull
        {
            get { return _isValueNull; }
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

        /// <summary>
        /// Null for parameters without relative-date support; the relative-date properties below
        /// dereference it, so they are meaningful only when SupportRelativeDate is true.
        /// </summary>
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
        /// Editing is off only for a nullable parameter currently marked null.
        /// </summary>
        public bool ValueEnabled => !IsValueNull || !Nullable;

        /// <summary>
        /// The parameter is disabled while its dependencies are outstanding, while communication is
        /// in progress and during validation.
        /// </summary>
        public bool Enabled
        {
            get
            {
                bool enabled;
                switch (_param.State)
                {
                    case ErrorState.HasOutstandingDependencies:
                    case ErrorState.Communicating:
                    case ErrorState.IsValidation:
                        enabled = false;
                        break;
                    case ErrorState.HasCustomError:
                    case ErrorState.NoCustomError:
                    default:
                        enabled = true;
                        break;
                }
                return enabled;
            }
        }

        /// <summary>
        /// The locally set error takes precedence. Next comes the value-required message for a
        /// validation state with no extended info. Otherwise the parameter's ExtendedInfo is shown
        /// unless the state is NoCustomError. The private setter writes only the local error.
        /// </summary>
        public string ErrorText
        {
            get
            {
                var tempString = _internalError;

                if (tempString != string.Empty)
                {
                    return tempString;
                }

                if (_param.State == ErrorState.IsValidation &&
                    string.IsNullOrEmpty(_param.ExtendedInfo))
                {
                    return BaseResources.ValidationError_ValueRequired;
                }

                return _param.State != ErrorState.NoCustomError ? _param.ExtendedInfo : string.Empty;
            }
            private set
            {
                SetProperty(() => ErrorText, ref _internalError, value);
            }
        }

        public ReportParameterType ParameterType => _param.ParameterType;

        public string ParameterName => _param.Name;

        /// <summary>
        /// The setter raises no notification; the constructor's State listener raises
        /// RepresentedWith itself after assigning.
        /// </summary>
        public VisualRepresentation RepresentedWith
        {
            get => _representation;
            set => _representation = value;
        }

        /// <summary>
        /// Reading a null value yields an empty string. Writing empty text stores an empty string
        /// only for String parameters that allow empty values; otherwise it stores null, which
        /// marks the value null.
        /// </summary>
        public string StringValue
        {
            get => Convert.ToString(_param.Value);
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                var tempString = string.Empty;
                // The previous error is cleared first so a successful conversion leaves no stale
                // message.
                ErrorText = tempString;
                switch (value.Length)
                {
                    case 0:
                        Value = ParameterType == ReportParameterType.String && _param.AllowEmpty ? string.Empty : null;
                        break;
                    default:
                        try
                        {
                            Value = ConvertToTyped(value, ParameterType);
                        }
                        catch (Exception e)
                        {
                            // Null, format and overflow failures become the invalid-value message
                            // and leave the parameter unchanged; any other exception propagates to
                            // the caller.
                            switch (e)
                            {
                                case ArgumentNullException _:
                                case FormatException _:
                                case OverflowException _:
                                    ErrorText = BaseResources.ValidationError_InvalidParameterValue;
                                    break;
                                default:
                                    throw;
                            }
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Clears the local error, then stores null or a value converted to the parameter type.
        /// </summary>
        public object Value
        {
            get => _param.Value;
            set
            {
                var tempString = string.Empty;
                ErrorText = tempString;
                switch (value)
                {
                    case null:
                        _param.Value = null;
                        _isValueNull = true;
                        break;
                    default:
                        try
                        {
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
                                    // Convert.ToInt64 accepts strings and other numeric types; for
                                    // example a double 3.7 becomes 4.
                                    _param.Value = Convert.ToInt64(value);
                                    break;
                                case ReportParameterType.Float:
                                    // A double is kept as is, and any other value must be a boxed
                                    // float. A boxed int, for example, throws InvalidCastException
                                    // and is caught below.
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
                                    throw new ArgumentOutOfRangeException("Unknown type: " + value.GetType());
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

                        // The value is marked non-null only after it is stored successfully.
                        _isValueNull = false;

                        break;
                }

                // This point is reached only after a null or successful store, because each
                // failure path returns early.
                RaisePropertyChanged(() => IsValueNull);
                RaisePropertyChanged(() => ValueEnabled);
            }
        }

        public bool SelectAll
        {
            get => _param.SelectAll;
            set
            {
                // The parameter's own SelectAll listener raises this notification as well, so
                // bindings may see it twice.
                _param.SelectAll = value;
                RaisePropertyChanged(() => SelectAll);
            }
        }

        public Func<bool> IsRunningInsideVisualStudio { get; }

        /// <summary>
        /// The Convert calls use the current culture. ToBoolean accepts "True" or "false" in any
        /// letter case. Int64 overflow and bad formats throw, and StringValue turns them into the
        /// invalid-value message.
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

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
