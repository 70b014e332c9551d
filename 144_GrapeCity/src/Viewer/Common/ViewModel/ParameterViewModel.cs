/*
 * Wraps a report parameter for a bound UI: it turns typed text into the parameter's type, writes
 * values back to the parameter and relays the parameter's changes as property-change events. The
 * constructor subscribes to the parameter's State, Value, AvailableValues, Values and SelectAll,
 * and also to IsRelativeDate when the parameter supports relative dates. Each handler re-raises
 * the matching view properties, and an AvailableValues change rebuilds the option list. Options
 * keep no selection flag of their own; closures read and write the parameter's Values collection
 * directly. A text conversion error is held locally and shown ahead of the parameter's own error
 * until the State changes or new text is entered.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Viewer.Wpf.ViewerBase;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel
{
    public class ParameterViewModel : ActiveModel
    {
        /// <summary>
        /// Used only for Float parsing in ConvertToTyped, with the current culture; it allows
        /// surrounding whitespace, a sign at either end, parentheses for negatives, a decimal
        /// point, an exponent and a currency symbol, but not thousands separators. Under a culture
        /// whose decimal point is '.', "(1.5e2)" parses to -150.
        /// </summary>
        private const NumberStyles NumberStyle = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite
                                                 | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign
                                                 | NumberStyles.AllowParentheses | NumberStyles.AllowDecimalPoint
                                                 | NumberStyles.AllowExponent | NumberStyles.AllowCurrencySymbol;
        private readonly IReportParameter _param;
        private IList<ParameterOptionViewModel> _options;
        private VisualRepresentation _representation;
        /// <summary>
        /// Holds the local conversion error message; string.Empty means there is none, which is
        /// exactly what ErrorText tests for.
        /// </summary>
        private string _internalError = string.Empty;
        /// <summary>
        /// Backs IsValueNull; it is written by the constructor, the Value setter and the Value
        /// listener.
        /// </summary>
        private bool _isValueNull;
        private readonly IErrorHandler _consumer;
        /// <summary>
        /// Assigned by CreateOptions only for multi-value parameters; the Value listener uses it
        /// only under the same condition.
        /// </summary>
        private ParameterOptionViewModel _selectAllParameterOptionViewModel;

        public ParameterViewModel(IReportParameter param, IErrorHandler consumer)
        {
            _param = param;
            _consumer = consumer;
            // Only a nullable parameter can start as null, so a non-nullable parameter with no
            // value still reports false and ValueEnabled stays true.
            _isValueNull = Nullable && _param.Value == null;
            _representation = GetRepresentation(param);
            _options = CreateOptions(param, consumer);

            // A new State replaces any local conversion error and can change the layout, for
            // example to SelectOneFromMany while dependencies are outstanding.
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
                    // The Select All option's setter runs only when the current SelectAll differs,
                    // so any value change turns a true _param.SelectAll to false through the
                    // option's closure.
                    _selectAllParameterOptionViewModel.Selected = false;
                }
            });
            param.Listen(m => m.AvailableValues, () =>
                {
                    // This replaces both the list and the Select All option instance, so bound
                    // views must re-read Options after the notification.
                    _options = CreateOptions(param, consumer);
                    RaisePropertyChanged(() => Options);
                });
            param.Listen(p => p.Values, () =>
                {
                    // Options compute Selected live from param.Values, so a Values change needs
                    // only notifications and no rebuild.
                    _options.ForEach(o => o.RaiseSelectedChanged());
                });
            param.Listen(p => p.SelectAll, () => {
                RaisePropertyChanged(() => SelectAll);
            });
            if (ParamWithRelativeDate != null)
            {
                ParamWithRelativeDate.Listen(p => p.IsRelativeDate, () => {
                    RaisePropertyChanged(() => IsRelativeDate);
                });
            }
        }

        [Obsolete]
        public ParameterViewModel(IReportParameter param) : this(param, null) { }

        /// <summary>
        /// Select All takes index 0 for multi-value parameters, and the available values follow
        /// with consecutive indices. With 3 available values, a multi-value list is 0 (Select All),
        /// 1, 2, 3; a single-value list is 0, 1, 2. The query below is lazy, so index++ runs while
        /// AddRange enumerates it.
        /// </summary>
        private IList<ParameterOptionViewModel> CreateOptions(IReportParameter param, IErrorHandler consumer)
        {
            // The extra slot makes room for the optional Select All entry.
            var collection = new List<ParameterOptionViewModel>(param.AvailableValues.Count + 1);

            if (param.MultiValue)
            {
                _selectAllParameterOptionViewModel = new ParameterOptionViewModel(0, BaseResources.MultivalueParameter_SelectAll, () => SelectAll, x => SelectAll = x, null);
                collection.Add(_selectAllParameterOptionViewModel);
            }

            int index = collection.Count;

            // A null or empty label falls back to the value's text.
            var items =
                param.AvailableValues.Select(pair => new
                {
                    pair,
                    label = !string.IsNullOrEmpty(pair.Label) ? pair.Label : pair.Value.ToString()
                })
                .Select(a => new
                {
                    a.pair,
                    a.label,
                    getter = new Func<bool>(() => param.Values.Any(value => value.Index == a.pair.Index && object.Equals(a.pair.Value, value.Value)))
                })
                .Select(a => new
                {
                    a.pair,
                    a.label,
                    g = a.getter,
                    s = new Action<bool>(
                        (bool sel) =>
                        {
                            // Returning early prevents adding the same pair twice or removing a
                            // pair that is not present.
                            if (a.getter() == sel) return;

                            try
                            {
                                if (sel)
                                {
                                    param.Values.Add(a.pair);
                                }
                                else
                                {
                                    param.Values.Remove(a.pair);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failing Add or Remove goes to the handler, if one was given,
                                // and is not rethrown, so the selection stays as it was.
                                if (consumer != null) consumer.HandleError(ex);
                            }
                        })
                })
                .Select(a => new ParameterOptionViewModel(index++, a.label, a.g, a.s, a.pair.Value));

            collection.AddRange(items);

            return collection.AsReadOnly();
        }

        /// <summary>
        /// The checks run in priority order: multi-value wins over everything, then multi-line for
        /// String, Int and Float, then a pick list when values are available or dependencies are
        /// outstanding. A MultiValue parameter that has available values therefore still gets
        /// MultiValue.
        /// </summary>
        static VisualRepresentation GetRepresentation(IReportParameter param)
        {
            if (param.MultiValue)
            {
                return VisualRepresentation.MultiValue;
            }

            if (param.MultiLine && (param.ParameterType == ReportParameterType.String 
                                    || param.ParameterType == ReportParameterType.Int
                                    || param.ParameterType == ReportParameterType.Float))
            {
                return VisualRepresentation.MultiLine;
            }

            if ((param.AvailableValues != null && param.AvailableValues.Count > 0) || param.State == ErrorState.HasOutstandingDependencies)
            {
                return VisualRepresentation.SelectOneFromMany;
            }

            return VisualRepresentation.SingleValue;
        }

        public IList<ParameterOptionViewModel> Options 
        {
            get { return _options; }
        }

        public bool IsValueNull
        {
            get { return _isValueNull; }
            // Setting true clears the parameter's value first. Setting false does not bring back
            // an earlier value, so Value remains null until something is entered.
            set {
                if (value)
                {
                    Value = null;
                }
                SetProperty(() => IsValueNull, ref _isValueNull, value);
                RaisePropertyChanged(() => ValueEnabled);
            }
        }

        public string Prompt { get { return _param.Prompt; } }

        public bool Nullable { get { return _param.Nullable; } }

        public bool MultiLine { get { return _param.MultiLine; } }

        public bool DateOnly { get { return _param.DateOnly; } }

        /// <summary>
        /// The relative-date properties below use this without a null check, so they only work when
        /// SupportRelativeDate is true.
        /// </summary>
        private IReportParameterWithRelativeDate ParamWithRelativeDate
        {
            get { return _param as IReportParameterWithRelativeDate; }
        }

        public bool SupportRelativeDate
        {
            get { return ParamWithRelativeDate != null; }
        }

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

        public bool ValueEnabled
        {
            // This is false only for a nullable parameter that is marked as having no value.
            get { return !IsValueNull || !Nullable; }
        }

        public bool Enabled
        {
            // Input is disabled while dependencies are outstanding, while communicating and during
            // validation.
            get { return _param.State != ErrorState.HasOutstandingDependencies && _param.State != ErrorState.Communicating && _param.State != ErrorState.IsValidation; }
        }

        public string ErrorText
        {
            // Precedence: the local conversion error, then the generic value-required message when
            // ExpectValue comes without details, then empty for HasValidValue, otherwise the
            // parameter's ExtendedInfo.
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

                return (_param.State == ErrorState.HasValidValue) ? string.Empty : _param.ExtendedInfo;
            }
            private set { SetProperty(() => ErrorText, ref _internalError, value); }
        }

        public ReportParameterType ParameterType
        {
            get { return _param.ParameterType; }
        }

        public string ParameterName { get { return _param.Name; } }

        public VisualRepresentation RepresentedWith
        {
            get { return _representation; }
            // The setter raises no notification; the State handler raises RepresentedWith itself
            // after assigning.
            set { _representation = value; }
        }
            
        public string StringValue
        {
            get
            {
                if (_param.Value != null)
                {
                    return Convert.ToString(_param.Value);
                }

                return string.Empty;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                // Clearing first means a successful entry drops the error left by a previous bad
                // entry.
                ErrorText = string.Empty;
                if (value.Length == 0)
                {
                    // Empty text becomes an empty string only for String parameters that allow
                    // empty values; otherwise it becomes null, which marks the value as null. An
                    // Int parameter given "" gets null.
                    Value = (ParameterType == ReportParameterType.String && _param.AllowEmpty) ? (object)string.Empty : null;
                }
                else
                {
                    try
                    {
                        // If conversion fails, Value is left unchanged and only the error text is
                        // set.
                        Value = ConvertToTyped(value, ParameterType);
                    }
                    catch (ArgumentNullException) { ErrorText = BaseResources.ValidationError_InvalidParameterValue; }
                    catch (FormatException) { ErrorText = BaseResources.ValidationError_InvalidParameterValue; }
                    catch (OverflowException) { ErrorText = BaseResources.ValidationError_InvalidParameterValue; }
                }
            }
        }

        public object Value
        {
            get { return _param.Value; }
            set
            {
                // A null value marks the parameter as null. Other values are cast or converted
                // according to ParameterType.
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
                                // Convert.ToInt64 accepts strings and other numeric types; "42"
                                // gives 42, and a boxed double 2.5 gives 2 because it rounds half
                                // to even.
                                _param.Value = Convert.ToInt64(value);
                                break;
                            case ReportParameterType.Float:
                                // Only a boxed double or float is accepted; a boxed int fails the
                                // unboxing cast and is ignored by the catch below.
                                if (value is double)
                                {
                                    _param.Value = (double)value;
                                }
                                else
                                    _param.Value = (float)value;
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

                    // This is reached only after the parameter accepted a typed value.
                    _isValueNull = false;
                }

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
        /// Conversions follow the current culture. Convert.ToBoolean takes "true" or "false" in any
        /// case, so "1" throws FormatException; Convert.ToInt64 rejects "12.5" with
        /// FormatException. StringValue turns these exceptions into the invalid-value message.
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
    }
    
    /// <summary>
    /// One entry in a parameter's option list. Selection state lives in the owning parameter and is
    /// reached only through the supplied getter and setter delegates.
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

        public bool Selected 
        {
            get { return _selectedGet(); } 
            set
            {
                // Skipping an unchanged value avoids calling the setter, and so changing the
                // parameter's Values, for no reason.
                if (value == Selected) return;

                _selectedSet(value);
                // If the setter failed and its error was handled, the getter still reports the
                // real state to anything that re-reads it.
                RaisePropertyChanged(() => Selected);
            }
        }

        public override string ToString()
        {
            return Label;
        }

        /// <summary>
        /// Called when the parameter's Values change elsewhere, so bindings re-read Selected from
        /// the delegate.
        /// </summary>
        internal void RaiseSelectedChanged()
        {
            RaisePropertyChanged(() => Selected);
        }
    }
}
