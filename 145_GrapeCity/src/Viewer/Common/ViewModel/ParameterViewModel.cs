/*
 * Adapts one report parameter for editing: reads pass straight through to the parameter, typed
 * text is parsed into the parameter's type, and the choice list is built from its available
 * values. The constructor fixes the visual representation once, then registers callbacks so that
 * changes to the parameter's state, value, available values and selected values are re-announced
 * as property changes here. _isValueNull tracks whether a nullable parameter's value is null.
 * _internalError holds a parse error from StringValue, which ErrorText shows ahead of the
 * parameter's own state until that state changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Viewer.Wpf.ViewerBase;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public class ParameterViewModel : ActiveModel
	{

		/// <summary>
		/// No thousands separators are allowed, so text such as "1,000" fails to parse, while "
		/// (1.5e2) " parses to -150.
		/// </summary>
		private const NumberStyles NumberStyle = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowParentheses | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent | NumberStyles.AllowCurrencySymbol;

		private readonly IReportParameter _param;
		private IList<ParameterOptionViewModel> _options;
		private readonly VisualRepresentation _representation;
		private string _internalError = string.Empty;
		private bool _isValueNull;

		#region ctor

		public ParameterViewModel(IReportParameter param)
		{
			_param = param;
            // A non-nullable parameter starts with IsValueNull false even if its value is null.
            _isValueNull = Nullable && (_param.Value == null);
			_representation = GetRepresentation(param);
			_options = CreateOptions(param);
			param.Listen(p => p.State, () =>
				{
					// A new state supersedes any local parse error, so that error is cleared
					// before ErrorText is re-raised.
					_internalError = string.Empty;
					RaisePropertyChanged(() => Enabled);
					RaisePropertyChanged(() => ErrorText);
				});
			param.Listen(p => p.Value, () =>
				{
					RaisePropertyChanged(() => Value);
					RaisePropertyChanged(() => ValueEnabled);
					RaisePropertyChanged(() => StringValue);
                    if (Nullable)
                    {
                        // Only nullable parameters track null here; for other parameters the flag
                        // is changed only by the Value setter.
                        SetProperty(() => IsValueNull, ref _isValueNull, (param.Value == null));
                    }
				});
			param.Listen(m => m.AvailableValues, () =>
				{
					// The list is rebuilt rather than patched, so views must rebind to Options on
					// this notice.
					_options = CreateOptions(param);
					RaisePropertyChanged(() => Options);
				});
			param.Listen(m => m.Values, () =>
				{
					// Selection lives in param.Values, so each option only needs to re-announce
					// Selected.
					Options.ForEach(o => o.RaiseSelectedChanged());
				});
		}

		#endregion
		/// <summary>
		/// An option's label falls back to the value's text when the label is null or empty. Its
		/// getter reports selected when param.Values holds an entry with the same Index and an
		/// equal Value. Options are numbered 0, 1, 2 in AvailableValues order, because index is a
		/// fresh local that is incremented while ToList enumerates the query.
		/// </summary>
		private static IList<ParameterOptionViewModel> CreateOptions(IReportParameter param)
		{
			var index = 0;
			
			var elements = param.AvailableValues
				.Select(pair => new
                    {
                        pair = pair,
                        label = string.IsNullOrEmpty(pair.Label) ? pair.Value.ToString() : pair.Label,
                    })
				.Select(a=> new 
                    {
                        a=a,
                        g= new Func<bool>(() => param.Values.Any(value => (value.Index == a.pair.Index) && object.Equals(a.pair.Value, value.Value))),
                    })
				.Select(b => new
                    {
                        s=new Action<bool>((sel) =>
				        {
				            // Skipping a request that matches the current state avoids adding a
				            // duplicate pair or removing one that is absent.
				            if (b.g.Invoke() == sel)
				                return;

				            if (sel)
				                param.Values.Add(b.a.pair);
				            else
				                param.Values.Remove(b.a.pair);
				        }),
                        b=b,
                    })
				.Select(
				a => new ParameterOptionViewModel(index++, a.b.a.label, a.b.g, a.s, a.b.a.pair.Value));

			return elements.ToList().AsReadOnly();
		}

		/// <summary>
		/// Checks run in priority order. MultiValue wins first, MultiLine counts only for String,
		/// Int or Float, and then a non-empty AvailableValues list gives a choice list. For
		/// example, a multi-line Bool with three available values becomes SelectOneFromMany. A
		/// parameter still waiting on dependencies is also given a choice list, because this result
		/// is fixed in the constructor.
		/// </summary>
		private static VisualRepresentation GetRepresentation(IReportParameter param)
		{
			if (param.MultiValue)
			{
				return VisualRepresentation.MultiValue;
			}
			if (param.MultiLine && (param.ParameterType == ReportParameterType.String || param.ParameterType == ReportParameterType.Int || param.ParameterType == ReportParameterType.Float))
			{
				return VisualRepresentation.MultiLine;
			}
			if ((param.AvailableValues != null && param.AvailableValues.Count > 0) ||
			    (param.State == ErrorState.HasOutstandingDependencies))
			{
				return VisualRepresentation.SelectOneFromMany;
			}
			return VisualRepresentation.SingleValue;
		}

		#region public IList<ParameterOptionViewModel> Options

		public IList<ParameterOptionViewModel> Options
		{
			get { return _options; }
		}

		#endregion

        #region public bool IsValueNull

        public bool IsValueNull
        {
            get { return _isValueNull; }
            set
            {
                // Setting true clears the value through Value, which already sets the flag and
                // raises IsValueNull; setting false leaves the value as it is.
                if (value)
                {
                    Value = null;
                }

                SetProperty(() => IsValueNull, ref _isValueNull, value);
                RaisePropertyChanged(() => ValueEnabled);
            }
        }

        #endregion

        #region public string Prompt

        public string Prompt
		{
			get { return _param.Prompt; }
		}

		#endregion

		#region public bool Nullable

		public bool Nullable
		{
			get { return _param.Nullable; }
		}

		#endregion

		#region public bool MultiLine

		public bool MultiLine
		{
			get
			{
				return _param.MultiLine;
			}
		}

		#endregion

		#region public bool DateOnly

		public bool DateOnly
		{
			get
			{
				return _param.DateOnly;
			}
		}

		#endregion

		#region public bool ValueEnabled

		public bool ValueEnabled
		{
			// Editing is blocked only when the parameter is nullable and currently marked null.
			get { return !IsValueNull || !Nullable; }
		}

		#endregion

		#region public bool Enabled

        public bool Enabled
		{
            // Input is disabled while dependencies are pending or communication is in progress.
            get { return _param.State != ErrorState.HasOutstandingDependencies && _param.State != ErrorState.Communicating; }
		}

		#endregion

		#region public string ErrorText

		public string ErrorText
		{
			get
			{
			    // Priority order: a local parse error, then the generic required message when a
			    // value is expected but no detail is given, then the parameter's own detail for
			    // any other non-valid state, else empty.
			    if (_internalError != string.Empty)
			        return _internalError;

			    if (_param.State == ErrorState.ExpectValue && string.IsNullOrEmpty(_param.ExtendedInfo))
			        return BaseResources.ValidationError_ValueRequired;
                 
                if (_param.State != ErrorState.Valid)
			        return _param.ExtendedInfo;

                return string.Empty;
			}
			// The private setter writes only the local parse error, not the parameter's state.
			private set { SetProperty(() => ErrorText, ref _internalError, value); }
		}

		#endregion

		#region public ReportParameterType ParameterType

		public ReportParameterType ParameterType
		{
			get { return _param.ParameterType; }
		}

		#endregion

		#region public string ParameterName

		public string ParameterName
		{
			get { return _param.Name; }
		}
		#endregion

		#region public VisualRepresentation RepresentedWith

		public VisualRepresentation RepresentedWith
		{
			get { return _representation; }
		}

		#endregion

		#region public string StringValue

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
				if (value == null) throw new ArgumentNullException();
				ErrorText = string.Empty;
				// Empty text becomes an empty string only for String parameters that allow empty;
				// every other case, such as an Int parameter, gets null, which also marks the
				// value null.
				if (value.Length == 0)
				{
				    Value = ((ParameterType == ReportParameterType.String) && _param.AllowEmpty)
				                ? string.Empty
				                : null;
                    return;
				}
				// When parsing fails, the current value stays unchanged and the invalid-value
				// message is shown instead of an exception.
				try
				{
				    Value = ConvertToTyped(value, ParameterType);
				}
				catch (ArgumentNullException)
				{
				    ErrorText = BaseResources.ValidationError_InvalidParameterValue;
				}
				catch (FormatException)
				{
				    ErrorText = BaseResources.ValidationError_InvalidParameterValue;
				}
				catch (OverflowException)
				{
				    ErrorText = BaseResources.ValidationError_InvalidParameterValue;
				}
			}
		}

		#endregion

		#region public Object Value

		public Object Value
		{
			get
			{
				return _param.Value;
			}

			set
			{
				if (value == null)
				{
					_param.Value = null;
					_isValueNull = true;
				}
				else
				{
					// Each case casts to the runtime type for the parameter type, so a boxed value
					// of another type throws InvalidCastException; for example, a boxed long given
					// to an Int parameter.
					switch (ParameterType)
					{
						case ReportParameterType.DateTime:
							_param.Value = (DateTime) value;
							break;
						case ReportParameterType.Bool:
							_param.Value = (Boolean) value;
							break;
						case ReportParameterType.String:
							_param.Value = value;
							break;
						case ReportParameterType.Int:
							_param.Value = (Int32) value;
							break;
						case ReportParameterType.Float:
						    // A Float parameter accepts either a double, which ConvertToTyped
						    // produces, or a float.
						    if (value is double)
						    {
						        _param.Value = (double)value;
						    }
						    else
						    {
						        _param.Value = (Single)value;
						    }
						    break;
						default:
							throw new ArgumentOutOfRangeException("Unknown type: " + value.GetType());
					}
					_isValueNull = false;		
				}
			     
				// _isValueNull is assigned directly above without a notice, so both dependent
				// properties are raised here.
				RaisePropertyChanged(() => IsValueNull);
                RaisePropertyChanged(() => ValueEnabled);
			}
		}

        /// <summary>
        /// Int, Bool and DateTime go through Convert with the current culture, while Float uses
        /// double.Parse with NumberStyle. An unknown type throws ArgumentOutOfRangeException, which
        /// StringValue does not catch.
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
					return Convert.ToInt32(value);
				case ReportParameterType.Float:
					return double.Parse(value, NumberStyle);
				default:
					throw new ArgumentOutOfRangeException();
			}

        }

		#endregion
	}
}
