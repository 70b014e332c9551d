/*
 * View models that connect the viewer's report model to a parameters panel and to the report pane.
 * ParametersViewModel rebuilds its list of ParameterViewModel items when the viewer's report
 * changes or when a parameterized report replaces its Parameters, and keeps the refresh command
 * pointed at the current report's Run command. Each ParameterViewModel wraps one report parameter
 * and re-raises its State, Value, AvailableValues, Values and SelectAll changes as notifications
 * for bound properties. Text input goes through StringValue, is converted to the parameter's type,
 * and is then written through Value. Selectable options read and write the parameter's Values
 * through closures, and multi-value parameters get a leading select-all option.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using GrapeCity.QuaveRen.Viewer.Common.Properties;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
    using System.Globalization;
    using System.Linq.Expressions;

    /// <summary>
    /// Parameter panel for the whole report: exposes one view model per parameter, overall
    /// validity, and a command that runs the current report.
    /// </summary>
    public class ParametersViewModel : ActiveModel
    {
        private readonly ViewerModel _viewerModel;
        private readonly DoubleDelegateCommand _refreshCommand;
        private object _contextMenu;
        private string _text;

        public ParametersViewModel(ViewerModel model)
        {
            _viewerModel = model;
            // Listeners are attached only at run time, so in a design tool the command never gets
            // a target and the list is built once.
            if (DesignModeDetector.NotInDesignTool)
            {
                // Each time a new report is set, the parameter list is rebuilt and the refresh
                // command is rebound to that report's Run command.
                _viewerModel.Listen(m => m.Report, () =>
                {
                    RefreshParameters();
                    _refreshCommand.Command = _viewerModel.Report.Run;
                    _refreshCommand.RaiseCanExecuteChanged();
                    if (model.Report is IParameterizedReport)
                    {
                        // A new handler is attached to each parameterized report that arrives, so
                        // a later replacement of its Parameters list also rebuilds the view
                        // models.
                        model.Report.PropertyChanged += (_, args) =>
                        {
                            if (args.PropertyName == nameof(IParameterizedReport.Parameters))
                            {
                                RefreshParameters();
                            }
                        };
                    }
                });

                // The nested path follows AllParametersValid on whichever report is current, so
                // IsValid and the command's CanExecute are re-queried when validity changes.
                _viewerModel.Listen(m => m.Report, r => r.AllParametersValid, () =>
                {
                    RaisePropertyChanged(() => IsValid);
                    _refreshCommand.RaiseCanExecuteChanged();
                });
            }
            _refreshCommand = new DoubleDelegateCommand();
            RefreshParameters();
        }

        public bool IsValid => _viewerModel.Report.AllParametersValid;

        /// <summary>
        /// Builds fresh ParameterViewModel instances every time instead of updating existing ones,
        /// so bindings to individual items see new objects after each rebuild.
        /// </summary>
        private void RefreshParameters()
        {
            if (_viewerModel.Report is IParameterizedReport report)
            {
                this.Params = report.Parameters.Select(parameter => new ParameterViewModel(parameter, _viewerModel))
                                    .ToList()
                                    .AsReadOnly();
            }
            else
            {
                // A report without parameters gets an empty list, so Params is not left null after
                // the first rebuild.
                this.Params = new ParameterViewModel[0];
            }
            RaisePropertyChanged(() => Params);
            _refreshCommand.RaiseCanExecuteChanged();
        }

        public IDelegateCommand RefreshReport => _refreshCommand;

        public IList<ParameterViewModel> Params { get; private set; }

        /// <summary>
        /// Asks a parameterized report to refresh, then rebuilds the list even when the report is
        /// not parameterized.
        /// </summary>
        public void Refresh()
        {
            var report = _viewerModel.Report as IParameterizedReport;
            report?.Refresh();
            RefreshParameters();
        }

        public object ContextMenu
        {
            get => _contextMenu;
            set
            {
                _contextMenu = value;
                RaisePropertyChanged(() => ContextMenu);
            }
        }

        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                RaisePropertyChanged(() => Text);
            }
        }
    }

    /// <summary>
    /// Wraps one report parameter for editing: converts and validates input, derives error state
    /// and the editor kind, and builds selectable options.
    /// </summary>
    public class ParameterViewModel : ActiveModel
    {
        private readonly IReportParameter _param;
        private IList<ParameterOptionViewModel>? _options;
        private VisualRepresentation _representation;
        private bool _isValueNull;
        private readonly IErrorHandler? _consumer;
        private ParameterViewModelErrorType? _errorType;
        private ParameterOptionViewModel? _selectAllParameterOptionViewModel;

        /// <summary>
        /// Errors go to the viewer model through IErrorHandler. IsRunningInsideFlatEUD is evaluated
        /// lazily on each call and yields false when no model was given.
        /// </summary>
        public ParameterViewModel(IReportParameter param, ViewerModel model) : this(param, (IErrorHandler)model)
        {
            IsRunningInsideVisualStudio = model?.IsRunningInsideVisualStudio;
            IsRunningInsideFlatEUD = () => model?.IsRunningInsideFlatEUD ?? false;
        }

        public ParameterViewModel(IReportParameter param, IErrorHandler? consumer)
        {
            _param = param;
            _consumer = consumer;
            // Starts as null-chosen only when the parameter is nullable and currently has no
            // value.
            _isValueNull = Nullable && _param.Value == null;
            _representation = GetRepresentation(param);
            _options = CreateOptions(param);
            // A state change can switch the editor kind, for example to a drop-down while
            // dependencies are outstanding, so the representation is recomputed here and not only
            // at construction.
            _param.Listen(p => p.State, () =>
            {
                RaisePropertyChanged(() => Enabled);
                RaisePropertyChanged(() => ErrorType);
                RaisePropertyChanged(() => ExtendedInfo);
                RepresentedWith = GetRepresentation(param);
                RaisePropertyChanged(() => RepresentedWith);
            });
            _param.Listen(p => p.Value, () =>
            {
                RaisePropertyChanged(() => Value);
                RaisePropertyChanged(() => ValueEnabled);
                RaisePropertyChanged(() => StringValue);

                if (Nullable)
                {
                    SetProperty(() => IsValueNull, ref _isValueNull, param.Value == null);
                }

                // Any value change unchecks the select-all option. The option exists for
                // multi-value parameters because CreateOptions creates it whenever MultiValue is
                // set.
                if (param.MultiValue)
                {
                    _selectAllParameterOptionViewModel!.Selected = false;
                }
            });
            // New available values replace the whole option list. Values changes only re-raise
            // Selected, because options read their selection live.
            _param.Listen(m => m.AvailableValues, () =>
            {
                _options = CreateOptions(param);
                RaisePropertyChanged(() => Options);
            });
            _param.Listen(p => p.Values, () =>
            {
                Options.ForEach(o => o.RaiseSelectedChanged());
            });
            _param.Listen(p => p.SelectAll, () =>
            {
                RaisePropertyChanged(() => SelectAll);
            });
            // Relative-date notifications are wired only when the parameter supports relative
            // dates.
            if (ParamWithRelativeDate != null)
            {
                ParamWithRelativeDate.Listen(p => p.IsRelativeDate, () => { RaisePropertyChanged(() => this.IsRelativeDate); });
            }
        }

        /// <summary>
        /// Passing a null viewer model leaves no error consumer, so errors routed to the consumer
        /// are caught and dropped, and IsRunningInsideVisualStudio stays null.
        /// </summary>
        [Obsolete]
        public ParameterViewModel(IReportParameter param) : this(param, (ViewerModel)null)
        {
        }
        #region options
        /// <summary>
        /// Capacity leaves room for the optional select-all entry.
        /// </summary>
        private IList<ParameterOptionViewModel> CreateOptions(IReportParameter param)
        {
            var options = new List<ParameterOptionViewModel>(param.AvailableValues.Count + 1);
            if (param.MultiValue)
            {
                // Failures from setting SelectAll go to the error consumer instead of propagating
                // into the binding that set the option.
                Action<bool> setSelectAll = value =>
                {
                    try
                    {
                        SelectAll = value;
                    }
                    catch (Exception ex)
                    {
                        _consumer?.HandleError(ex);
                    }
                };
                // The select-all option always takes index 0, carries a null value, and reads and
                // writes SelectAll instead of the Values collection.
                _selectAllParameterOptionViewModel = new ParameterOptionViewModel(
                    0,
                    Resources.MultivalueParameter_SelectAll,
                    () => SelectAll,
                    setSelectAll,
                    null);
                options.Add(_selectAllParameterOptionViewModel);
            }

            // Option indexes continue after select-all. With MultiValue and three available values
            // the indexes are 0 for select-all, then 1, 2 and 3.
            var index = options.Count;
            // Entries whose value is null or DBNull are labeled "(null)" regardless of their own
            // label.
            var inner = param.AvailableValues.Select(pair => new
            {
                pair,
                label = pair.Value == DBNull.Value || pair.Value == null ? "(null)" : pair.Label
            }).Select(t =>
            {
                var pair = t.pair;
                // Selection is computed on every read, matching an entry in Values on both Index
                // and Value, so equal values at different indexes stay distinct.
                Func<bool> selected = () => param.Values.Any(value => value.Index == pair.Index && Equals(pair.Value, value.Value));
                Action<bool> set = sel =>
                {
                    // Already in the requested state means nothing to do, which keeps a pair from
                    // being added twice or removed when absent.
                    if (selected() == sel)
                    {
                        return;
                    }

                    try
                    {
                        if (sel)
                        {
                            param.Values.Add(pair);
                        }
                        else
                        {
                            param.Values.Remove(pair);
                        }
                    }
                    catch (Exception ex)
                    {
                        _consumer?.HandleError(ex);
                    }
                };
                return new { selected, set, pair, t.label };
            }).Select(t =>
            {
                // The counter advances inside the lazy query, so indexes are assigned while
                // AddRange enumerates it, once per item in order.
                var i = index++;
                return new ParameterOptionViewModel(i, t.label, t.selected, t.set, t.pair.Value);
            });
            options.AddRange(inner);
            return options.AsReadOnly();
        }
        #endregion

        /// <summary>
        /// Picks the editor kind in priority order. Multi-value wins. Multi-line applies only to
        /// String, Int and Float, so a multi-line Bool falls through. A drop-down is used when
        /// there are available values, outstanding dependencies or defined valid values. Otherwise
        /// a plain single value is used.
        /// </summary>
        private static VisualRepresentation GetRepresentation(IReportParameter param)
        {
            if (param.MultiValue)
            {
                return VisualRepresentation.MultiValue;
            }

            if (param.MultiLine
                && (param.ParameterType == ReportParameterType.String
                    || param.ParameterType == ReportParameterType.Int
                    || param.ParameterType == ReportParameterType.Float))
            {
                return VisualRepresentation.MultiLine;
            }

            if ((param.AvailableValues != null && param.AvailableValues.Count > 0)
                || param.State == ErrorState.HasOutstandingDependencies
                || param.DefinesValidValues)
            {
                return VisualRepresentation.SelectOneFromMany;
            }

            return VisualRepresentation.SingleValue;
        }

        public IList<ParameterOptionViewModel> Options => _options;

        /// <summary>
        /// Choosing null clears Value first, which already marks the value null. Clearing null on a
        /// parameter that does not allow empty values sets the value-required error so the user is
        /// prompted for input.
        /// </summary>
        public bool IsValueNull
        {
            get => _isValueNull;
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
                    ErrorType = ParameterViewModelErrorType.ValidationErrorValueRequired;
                    RaisePropertyChanged(() => ExtendedInfo);
                }
            }
        }

        public string Prompt => _param.Prompt;

        public bool Nullable => _param.Nullable;

        public bool MultiLine => _param.MultiLine;

        public bool DateOnly => _param.DateOnly;

        /// <summary>
        /// The parameter's own message takes precedence. The localized value-required text is used
        /// only when that message is empty and the error type is ValidationErrorValueRequired.
        /// </summary>
        public string ExtendedInfo
        {
            get
            {
                if (string.IsNullOrEmpty(_param.ExtendedInfo)
                    && ErrorType == ParameterViewModelErrorType.ValidationErrorValueRequired)
                {
                    return Resources.ValidationError_ValueRequired;
                }

                return _param.ExtendedInfo;
            }
        }

        #region parameters with relative date

        /// <summary>
        /// Null when the parameter lacks relative-date support. The relative-date accessors below
        /// dereference it without checks, so they assume SupportRelativeDate is true.
        /// </summary>
        private IReportParameterWithRelativeDate? ParamWithRelativeDate => _param as IReportParameterWithRelativeDate;
        public bool SupportRelativeDate => ParamWithRelativeDate != null;

        public bool IsRelativeDate
        {
            get => ParamWithRelativeDate!.IsRelativeDate;
            set => ParamWithRelativeDate!.IsRelativeDate = value;
        }

        public RelativeDatePart StartDatePart
        {
            get => ParamWithRelativeDate!.StartDatePart;
            set => ParamWithRelativeDate!.StartDatePart = value;
        }

        public RelativeDatePart ShiftDatePart
        {
            get => ParamWithRelativeDate!.ShiftDatePart;
            set => ParamWithRelativeDate!.ShiftDatePart = value;
        }

        public RelativeDatePart RangeDatePart
        {
            get => ParamWithRelativeDate!.RangeDatePart;
            set => ParamWithRelativeDate!.RangeDatePart = value;
        }
        #endregion

        /// <summary>
        /// The editor is disabled only when the parameter is nullable and null has been chosen.
        /// </summary>
        public bool ValueEnabled => !IsValueNull || !Nullable;

        /// <summary>
        /// Editing is blocked while dependencies are outstanding, while communicating, and during
        /// validation.
        /// </summary>
        public bool Enabled => _param.State != ErrorState.HasOutstandingDependencies
                               && _param.State != ErrorState.Communicating
                               && _param.State != ErrorState.IsValidation;

        /// <summary>
        /// An explicitly set error overrides the state-derived one. Otherwise state ExpectValue
        /// with no message gives ValidationErrorValueRequired, any other non-OK state gives
        /// Extended, and OK gives null.
        /// </summary>
        public ParameterViewModelErrorType? ErrorType
        {
            get
            {
                if (_errorType != null)
                {
                    return _errorType.Value;
                }

                if (_param.State == ErrorState.ExpectValue && string.IsNullOrEmpty(_param.ExtendedInfo))
                {
                    return ParameterViewModelErrorType.ValidationErrorValueRequired;
                }

                return _param.State != ErrorState.OK ? ParameterViewModelErrorType.Extended : (ParameterViewModelErrorType?)null;
            }

            // Setting null clears the override, so the getter falls back to the parameter state.
            private set => SetProperty(() => ErrorType, ref _errorType, value);
        }

        public ReportParameterType ParameterType => _param.ParameterType;

        public string ParameterName => _param.Name;

        /// <summary>
        /// The setter raises no notification. The state listener raises RepresentedWith itself
        /// after assigning.
        /// </summary>
        public VisualRepresentation RepresentedWith
        {
            get => _representation;
            set => _representation = value;
        }

        /// <summary>
        /// Reads and parses use the current culture through Convert. A null string is rejected
        /// outright. An empty string becomes an empty String value when empty values are allowed,
        /// and null otherwise.
        /// </summary>
        public string StringValue
        {
            get => _param.Value != null ? Convert.ToString(_param.Value) : string.Empty;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                ErrorType = null;

                if (value.Length == 0)
                {
                    Value = ParameterType == ReportParameterType.String && _param.AllowEmpty ? string.Empty : null;
                    return;
                }

                // For an Int parameter, "12x" throws FormatException and sets
                // ValidationErrorInvalidParameterValue, leaving the stored value unchanged. Other
                // exception types propagate to the caller.
                try
                {
                    Value = ConvertToTyped(value, ParameterType);
                }
                catch (Exception ex)
                {
                    if (ex is ArgumentNullException || ex is FormatException || ex is OverflowException)
                    {
                        ErrorType = ParameterViewModelErrorType.ValidationErrorInvalidParameterValue;
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Clears any explicit error first, then stores null or a value cast to the parameter's
        /// type. Int uses Convert.ToInt64, so a double 2.5 rounds to even and becomes 2.
        /// </summary>
        public object Value
        {
            get => _param.Value;
            set
            {
                ErrorType = null;
                if (value == null)
                {
                    _param.Value = null;
                    _isValueNull = true;
                }
                else
                {
                    try
                    {
                        switch (ParameterType)
                        {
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
                                _param.Value = Convert.ToInt64(value);
                                break;
                            case ReportParameterType.Float:
                                // A double is stored as-is. Any other boxed type must be a float
                                // for the unboxing cast, otherwise InvalidCastException is thrown.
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
                                throw new ArgumentOutOfRangeException("Unknown type: " + value.GetType());
                        }
                    }
                    catch (InvalidCastException)
                    {
                        // Cast and format failures leave the stored value and the null flag
                        // unchanged, report nothing, and raise no notifications.
                        return;
                    }
                    catch (FormatException)
                    {
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Other failures, including the unknown-type case, go to the error
                        // consumer and skip the notifications below.
                        _consumer?.HandleError(ex);
                        return;
                    }
                    // Reached only after a successful write.
                    _isValueNull = false;
                }

                // Raised after both a null assignment and a successful typed write, so the null
                // checkbox, editor state and message stay in sync.
                RaisePropertyChanged(() => IsValueNull);
                RaisePropertyChanged(() => ValueEnabled);
                RaisePropertyChanged(() => ExtendedInfo);
            }
        }

        public bool SelectAll
        {
            get => _param.SelectAll;
            set
            {
                _param.SelectAll = value;
                RaisePropertyChanged(() => SelectAll);
            }
        }

        public Func<bool>? IsRunningInsideVisualStudio { get; }
        public Func<bool> IsRunningInsideFlatEUD { get; }

        #region Utility
        /// <summary>
        /// Accepts surrounding whitespace, signs on either side, parentheses for negatives, a
        /// decimal point, an exponent and a currency symbol, but no thousands separators. For
        /// example, "(1.5e2)" parses to -150.
        /// </summary>
        private const NumberStyles NumberStyle = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowParentheses | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent | NumberStyles.AllowCurrencySymbol;
        /// <summary>
        /// String input is converted with current-culture defaults. Int uses integer parsing, so
        /// "1.0" throws FormatException. Float alone uses the broader NumberStyle.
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
                    return double.Parse(value, NumberStyle);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        #endregion
    }

    /// <summary>
    /// Option whose selection lives outside it: reading and writing go through delegates supplied
    /// by the owning parameter view model.
    /// </summary>
    public class ParameterOptionViewModel : ActiveModel
    {
        private readonly Action<bool> _selectedSet;
        private readonly Func<bool> _selectedGet;

        internal ParameterOptionViewModel(int index, string label, Func<bool> selectedGet, Action<bool> selectedSet, object value)
        {
            _selectedSet = selectedSet;
            _selectedGet = selectedGet;
            Label = label;
            Value = value;
            Index = index;
        }

        public int Index { get; private set; }
        public string Label { get; private set; }
        public object Value { get; private set; }

        /// <summary>
        /// The guard avoids calling the setter and raising a notification when the state already
        /// matches.
        /// </summary>
        public bool Selected
        {
            get => _selectedGet();
            set
            {
                if (value == Selected)
                {
                    return;
                }
                _selectedSet(value);
                RaisePropertyChanged(() => Selected);
            }
        }

        public override string ToString()
        {
            return Label;
        }

        /// <summary>
        /// Lets the owner announce a selection change after the underlying Values collection
        /// changes by other means.
        /// </summary>
        internal void RaiseSelectedChanged()
        {
            RaisePropertyChanged(() => Selected);
        }
    }

    /// <summary>
    /// Pane-level view model: exposes activity state and builds single-page and multi-page view
    /// models over the same pane and viewer models.
    /// </summary>
    public class ReportPaneViewModel : ActiveModel
    {
        private readonly ViewerModel _viewerModel;
        private readonly ReportPaneModel _model;
        /// <summary>
        /// All three arguments are required. The context is only passed on to the child view
        /// models.
        /// </summary>
        public ReportPaneViewModel(IApplicationContext context, ReportPaneModel model, ViewerModel viewerModel)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }
            if (viewerModel == null)
            {
                throw new ArgumentNullException(nameof(viewerModel));
            }
            _model = model;
            _viewerModel = viewerModel;

            if (DesignModeDetector.NotInDesignTool)
            {
                // IsActive notifications are forwarded only at run time, not inside a design tool.
                _model.Listen(m => m.IsActive, () => { RaisePropertyChanged(() => IsActive); });
            }

            this.SinglePageViewModel = new SinglePageViewModel(viewerModel, model, context);
            this.MultiPageViewModel = new MultiPageViewModel(viewerModel, model, context);
        }

        public bool IsActive
        {
            get => _model.IsActive;
            set => _model.IsActive = value;
        }

        /// <summary>
        /// Read through on each access. No change notification is raised for it here.
        /// </summary>
        public Color GrayedAreaColor => _viewerModel.GrayedAreaColor;

        public MultiPageViewModel MultiPageViewModel { get; private set; }

        public SinglePageViewModel SinglePageViewModel { get; private set; }
    }
}
