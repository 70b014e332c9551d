/*
 * Turns a server-side parameter description (ArsParameterInfo) into a bindable viewer parameter,
 * and turns the user's choice back into an ArsParameter. Refresh reads the first raw value and
 * maps the sentinel strings, detects a relative-date token, converts the text to a typed Value,
 * and rebuilds the available and selected value collections. The nested collection keeps a shadow
 * ParameterValueCollection in step with its items and raises change events. The parameter forwards
 * those events as Values changes and clears SelectAll when the selection is edited.
 * CreateArsParameter builds the request in this order of priority: SelectAll, then a relative
 * date, then plain values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.ArsClient;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.Viewer.Wpf;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using INotifyCollectionChanged = GrapeCity.Viewer.Common.INotifyCollectionChanged;
using NotifyCollectionChangedAction = GrapeCity.Viewer.Common.NotifyCollectionChangedAction;
using NotifyCollectionChangedEventArgs = GrapeCity.Viewer.Common.NotifyCollectionChangedEventArgs;
using NotifyCollectionChangedEventHandler = GrapeCity.Viewer.Common.NotifyCollectionChangedEventHandler;

namespace GrapeCity.QuaveRen.Viewer.Win.Ars
{
	internal sealed class ArsReportParameter : ActiveModel, IReportParameterWithRelativeDate
	{
		/// <summary>
		/// Sentinel strings that can appear in place of real values in the raw value lists; the
		/// collection constructor drops four of them.
		/// </summary>
		private static class ConstValues
		{
			public const string Unspecified = "Unspecified";
			public const string Null = "Empty";
			public const string Blank = "Blank";
			public const string SelectAll = "SelectAll";
			public const string SelectAllCustom = "SelectAllCustom";
		}

		/// <summary>
		/// Pairs a server ParameterValue with its position in the available-values list, so a
		/// selection can be matched back to a list entry.
		/// </summary>
		internal sealed class ArsReportParameterValue : IReportParameterValue
		{
			private readonly ParameterValue _parameterValue;

			public ParameterValue ParameterValue
			{
				get { return _parameterValue; }
			}

			public ArsReportParameterValue(ParameterValue parameterValue, int index)
			{
				if (parameterValue == null)
				{
					throw new ArgumentNullException("parameterValue");
				}

				_parameterValue = parameterValue;
				Index = index;
			}

			#region IReportParameterValue

			public int Index { get; private set; }

			public string Label
			{
				get { return _parameterValue.Label; }
			}

			public object Value
			{
				get { return _parameterValue.Value; }
			}

			#endregion

			public override bool Equals(object obj)
			{
				var other = obj as ArsReportParameterValue;
				// Two wrappers are equal only when both the index and the wrapped value match; the
				// hash uses only the value, so equal wrappers still hash alike.
				return other != null && Index == other.Index && _parameterValue.Equals(other._parameterValue);
			}

			public override int GetHashCode()
			{
				return _parameterValue.GetHashCode();
			}
		}

		internal sealed class ArsReportParameterValueCollection : System.Collections.ObjectModel.Collection<IReportParameterValue>, INotifyCollectionChanged
		{
			private readonly ParameterValueCollection _values;

			public ArsReportParameterValueCollection(IEnumerable<ArsParameterInfoValue> values,
				ReportParameterType parameterType, bool isRelativeDate)
				: this(values, parameterType, true, isRelativeDate, null)
			{ }

			public ArsReportParameterValueCollection(IEnumerable<ArsParameterInfoValue> values,
				ReportParameterType parameterType, bool isMultiValue, bool isRelativeDate, IList<IReportParameterValue> availableValues)
				: base()
			{
				var exValues = new ParameterValueCollection();
				// Blank is not filtered here, so it reaches ConvertToTyped as a literal string.
				foreach (var value in values.Where(v => v.Value != ConstValues.Unspecified &&
					v.Value != ConstValues.SelectAll && v.Value != ConstValues.SelectAllCustom && v.Value != ConstValues.Null))
				{
					exValues.Add(new ParameterValue
					{
						Value = ConvertToTyped(value.Value, parameterType, isRelativeDate), 
						Label = value.Label
					});
				}

				// Values collection initialize
				_values = new ParameterValueCollection();
				var i = 0;
				if (isMultiValue)
				{
					if (availableValues == null)
					{
						foreach (ParameterValue pv in exValues)
						{
							Add(new ArsReportParameterValue(pv, i++));
						}
					}
					else
					{
						// Each selected value takes the Index of the first available entry with an
						// equal typed Value, and values not in the list are dropped. Example:
						// available [1,2,3] and selected [3,5] give one item, 3, with Index 2.
						foreach (ParameterValue pv in exValues)
						{
							var p = pv;
							var item = availableValues.FirstOrDefault(v =>  object.Equals(v.Value, p.Value));
							if (item != null)
							{
								Add(new ArsReportParameterValue(p, item.Index));
							}
						}
					}
				}
				else
				{
					// Single-value mode keeps only the first remaining value, at index 0.
					var p = exValues.Cast<ParameterValue>().FirstOrDefault();
					if (p != null)
						Add(new ArsReportParameterValue(p, i));
				}
			}

			protected override void ClearItems()
			{
				base.ClearItems();
				_values.Clear();
				RaiseCollectionChanged(NotifyCollectionChangedAction.Reset);
			}

			/// <summary>
			/// The shadow list receives a new ParameterValue built from the item's Label and Value,
			/// not the item's own wrapped object.
			/// </summary>
			protected override void InsertItem(int index, IReportParameterValue item)
			{
				base.InsertItem(index, item);
				_values.Add(new ParameterValue { Label = item.Label, Value = item.Value });
				RaiseCollectionChanged(NotifyCollectionChangedAction.Add);
			}

			protected override void RemoveItem(int index)
			{
				// Only wrappers created by this class can be removed. If the wrapped value is not
				// found in the shadow list, the method returns without removing anything or
				// raising an event.
				var item = this[index] as ArsReportParameterValue;
				if (item == null)
				{ 
					throw new NotSupportedException();
				}

				var value = item.ParameterValue;
				if (!_values.Contains(value))
				{
					return;
				}

				base.RemoveItem(index);
				_values.Remove(value);
				RaiseCollectionChanged(NotifyCollectionChangedAction.Remove);
			}

			protected override void SetItem(int index, IReportParameterValue item)
			{
				// Replacing an item by index is not supported; callers must remove and then add.
				throw new NotSupportedException("ArsReportParameterValueCollection.SetItem");
            }

            /// <summary>
            /// Compares item by item in order, so the same values in a different order count as
            /// different; a null argument gives false. Refresh uses this to skip the
            /// AvailableValues notification when nothing changed.
            /// </summary>
            public bool Equals(ArsReportParameterValueCollection collection)
            {
                if (collection == null || Count != collection.Count)
                    return false;
				for (var i = 0; i < Count; i++)
				{
					var value = this[i] as ArsReportParameterValue;
					if (value == null)
						return false;
					if (!value.Equals(collection[i]))
						return false;
				}
				return true;
            }

			#region INotifyCollectionChanged

            public event NotifyCollectionChangedEventHandler CollectionChanged;

			/// <summary>
			/// The event args carry only the action, with no items, so listeners must re-read the
			/// collection.
			/// </summary>
			private void RaiseCollectionChanged(NotifyCollectionChangedAction action)
			{
				var handler = CollectionChanged;
				if (handler != null)
				{
					handler(this, new NotifyCollectionChangedEventArgs(action));
				}
			}
			#endregion
		}

		/// <summary>
		/// Matches '@', an optional signed shift, one range letter (d, w, m, q or y), and an
		/// optional _b or _e suffix. Example: "@-m_e" gives shift "-", range "m" and end "_e".
		/// </summary>
		private const string Pattern = @"@(?<shift>[-+]?\d*)?(?<range>[dwmqy]){1}(?<end>_[be])?";

		private readonly Regex _relativeDateRegexp = new Regex(Pattern,
			RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.Compiled);

		private ArsParameterInfo _parameterInfo;
		private ErrorState _state;
		/// <summary>
		/// Holds the state saved by BeginValidateParameters so that EndValidateParameters can
		/// restore it.
		/// </summary>
		private ErrorState _oldState;
		private string _extendedInfo;
		private ArsReportParameterValueCollection _availableValues;
		private ArsReportParameterValueCollection _values;
		private object _value;
        private bool _selectAll;
		private IList<IReportParameter> _dependantParameters;
		private bool _isRelativeDate;
		private RelativeDatePart _startDatePart = RelativeDatePart.StartBegining;
		private RelativeDatePart _shiftDatePart = RelativeDatePart.ShiftCurrent;
		private RelativeDatePart _rangeDatePart = RelativeDatePart.RangeDay;
        		
		/// <summary>
		/// All initial state comes from Refresh, which expects a non-null parameterInfo.
		/// </summary>
		public ArsReportParameter(ArsParameterInfo parameterInfo)
		{
			Refresh(parameterInfo);
		}

		/// <summary>
		/// May be called again with new server data. SelectAll and IsRelativeDate are set before
		/// Value, because the IsRelativeDate setter overwrites the value field and clears the
		/// current selection.
		/// </summary>
		public void Refresh(ArsParameterInfo parameterInfo)
		{
			_parameterInfo = parameterInfo;
			// Only the first raw value decides the sentinel and relative-date handling; an empty
			// list yields null.
			var s = _parameterInfo.Values.FirstOrDefault()?.Value;
			bool selectAll = false;
			bool selectAllCustom = false;
			switch (s)
			{
				case ConstValues.Unspecified:
				case ConstValues.Null:
					s = null;
					break;
				case ConstValues.Blank:
					// For non-string types the literal Blank text is kept and passed on to type
					// conversion.
					if (ParameterType == ReportParameterType.String)
					{
						s = string.Empty;
					}
					break;
				case ConstValues.SelectAll:
					// The select-all sentinels are honoured only for multi-value parameters;
					// otherwise the text is kept as it is.
					if (MultiValue)
					{
						s = null;
						selectAll = true;
					}
					break;
				case ConstValues.SelectAllCustom:
					if (MultiValue)
					{
						s = null;
						selectAllCustom = true;
					}
					break;
			}

			// Both sentinels turn on SelectAll, but only plain SelectAll copies every available
			// value into the selection (see the values choice below).
			SelectAll = selectAll || selectAllCustom;

			IsRelativeDate = ParseRelativeDate(s);
			// For a relative date the token is stored in the three RelativeDatePart properties,
			// and Value becomes the current time.
			Value = IsRelativeDate ? DateTime.Now : ConvertToTyped(s, ParameterType, false);

			// Available values use the multi-value path with no lookup list, so their indices run
			// 0..n-1 over the filtered list.
			var av = new ArsReportParameterValueCollection(_parameterInfo.AvailableValues, ParameterType, IsRelativeDate);
			// Raw selected values keep only their Value text, so their labels are dropped here;
			// the typed values are then matched against av to get their indices.
			var values = selectAll ? _parameterInfo.AvailableValues :
				_parameterInfo.Values.Select(v => new ArsParameterInfoValue { Value = v.Value });
			InitValuesCollection(values, av);
            
            // On the first call _availableValues is null, so the comparison fails and the
            // collection is always assigned.
            if(!av.Equals(_availableValues))
            {
                _availableValues = av;
                RaisePropertyChanged(() => AvailableValues);
            }
			// The state is applied last, so ExtendedInfo and State reflect the newest server data.
			UpdateState(_parameterInfo.State);
        }

		/// <summary>
		/// Returns null after ResetValues until Refresh builds a new Values collection.
		/// </summary>
		public ArsParameter CreateArsParameter()
		{
			var domain = ParameterDomain.SpecifiedValues;
            if (Values == null)
            {
                return null;
            }
            string[] values;

			if (SelectAll)
				//	NOTE: SelectAll is mutually exclusive with Values which must be empty in that case.
			{
				values = new string[0];
				domain = ParameterDomain.SelectAll;
			}
			else if (IsRelativeDate)
			{
				values = new [] { EvaluateRelativeDate() };
				domain = ParameterDomain.AcceptingDynamicValues;
			}
			else
			{
				// A single-value parameter sends Value, while a multi-value one sends every
				// selected item; each is converted with the invariant culture.
				values = !MultiValue
							? new[] {ConvertToString(Value, ParameterType)}
							: Values.Select(v => ConvertToString(v.Value, ParameterType)).ToArray();
			}

			return new ArsParameter { Name = Name, Domain = domain.ToString(), Values = values };
		}

		/// <summary>
		/// Begin and End are used as a pair. End restores the saved state only if nothing else
		/// changed State during validation.
		/// </summary>
		public void BeginValidateParameters()
		{
			_oldState = State;
			State = ErrorState.IsValidation;
		}

		public void EndValidateParameters()
		{
			if (State == ErrorState.IsValidation)
			{
				State = _oldState;
			}
		}

		#region IReportParameter

		public string Name
		{
			get { return _parameterInfo.Name; }
		}

		public ReportParameterType ParameterType
		{
			get { return ConvertDataType(_parameterInfo.DataType); }
		}

		public string Prompt
		{
			get { return _parameterInfo.Prompt; }
		}

		public bool Nullable
		{
			// A multi-value parameter is never reported as nullable, whatever the server flag
			// says.
			get { return _parameterInfo.Nullable && !_parameterInfo.MultiValue; }
		}

		public bool MultiLine
		{
			get { return _parameterInfo.MultiLine; }
		}

		public bool MultiValue
		{
			get { return _parameterInfo.MultiValue; }
		}

		public bool AllowEmpty
		{
			get { return _parameterInfo.AllowBlank; }
		}

		public bool DefinesValidValues
		{
			get { return _parameterInfo.DefinesValidValues; }
		}

		public bool DateOnly
		{
			get { return _parameterInfo.DateOnly; }
		}

		public object Value
		{
			get { return _value; }
			set
			{
				// object.Equals compares boxed values by value, so setting the same number or date
				// again raises no notification.
				if (Equals(_value, value))
				{
					return;
				}
				_value = value;
				RaisePropertyChanged(() => Value);
			}
		}

		public IList<IReportParameterValue> AvailableValues
		{
			get { return _availableValues; }
		}

		public IList<IReportParameterValue> Values
		{
			get { return _values; }
		}

		internal void ResetValues()
		{
			_values = null;
		}

		public IList<IReportParameter> DependantParameters
		{
			// Created on first read, so callers never get null unless they assign it themselves.
			get { return _dependantParameters ?? (_dependantParameters = new List<IReportParameter>()); }
			set { _dependantParameters = value; }
		}

		public ErrorState State
		{
			get { return _state; }
			private set { SetProperty(() => State, ref _state, value); }
		}

		public string ExtendedInfo
		{
			get { return _extendedInfo; }
			private set { SetProperty(() => ExtendedInfo, ref _extendedInfo, value); }
		}

        /// <summary>
        /// Turning SelectAll on only re-announces Values. Turning it off clears the selection, and
        /// the resulting Reset event reaches ValuesCollectionChanged.
        /// </summary>
        public bool SelectAll
        {
            get{ return _selectAll;}
            set
            {
                if (_selectAll == value) 
                    return;
                SetProperty(() => SelectAll, ref _selectAll, value);
                if (value)
                {
                    RaisePropertyChanged(() => Values);
                }
                else
                {
					if (_values != null)
						_values.Clear();
                }
            }
        }

        /// <summary>
        /// Toggling sets the value field to the current time without a Value notification, then
        /// empties the current selection.
        /// </summary>
        public bool IsRelativeDate
		{
			get { return _isRelativeDate; }
			set
			{
				if (_isRelativeDate == value) 
					return;
				SetProperty(() => IsRelativeDate, ref _isRelativeDate, value);
				_value = DateTime.Now;
				if (Values != null)
				{
					Values.Clear();
				}
			}
		}

		public RelativeDatePart StartDatePart
		{
			get { return _startDatePart; }
			set { SetProperty(() => StartDatePart, ref _startDatePart, value); }
		}

		public RelativeDatePart ShiftDatePart
		{
			get { return _shiftDatePart; }
			set { SetProperty(() => ShiftDatePart, ref _shiftDatePart, value); }
		}

		public RelativeDatePart RangeDatePart
		{
			get { return _rangeDatePart; }
			set { SetProperty(() => RangeDatePart, ref _rangeDatePart, value); }
		}

		/// <summary>
		/// Returns true only when the entire string is a relative-date token; as a side effect it
		/// sets RangeDatePart, StartDatePart and ShiftDatePart. A shift with digits, such as "-2",
		/// falls to ShiftCurrent, because only a bare sign is recognised.
		/// </summary>
		private bool ParseRelativeDate(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return false;
			}

			//	Check that the value is a valid relative date
			Match m = _relativeDateRegexp.Match(value);
			// A match of only part of the string, such as "x@d", is rejected.
			if (!m.Success || m.Value != value)
			{
				return false;
			}

			string rangeStr = m.Groups["range"].Value;
			if (string.IsNullOrEmpty(rangeStr))
			{
				return false;
			}			

			RelativeDatePart range =
				RelativeDatePart.DateRangeValues.FirstOrDefault(v => v.Value.Substring(0, 1) == rangeStr);
			// The range letter is compared with the first character of each known range value;
			// with no match, the range falls back to a day.
			RangeDatePart = range ?? RelativeDatePart.RangeDay;

			bool atEnd = m.Groups["end"].Value == "_e";
			StartDatePart = atEnd ? RelativeDatePart.StartEnd : RelativeDatePart.StartBegining;

			string shiftStr = m.Groups["shift"].Value;
			switch (shiftStr)
			{
				case "-":
					ShiftDatePart = RelativeDatePart.ShiftPrevius;
					break;
				case "+":
					ShiftDatePart = RelativeDatePart.ShiftNext;
					break;
				default:
					ShiftDatePart = RelativeDatePart.ShiftCurrent;
					break;
			}

			return true;
		}

		/// <summary>
		/// Rebuilds a token from the three parts, the reverse of ParseRelativeDate: a sign for
		/// previous or next, the first character of the range value, and "_e" for the end. It never
		/// emits digits or "_b".
		/// </summary>
		private string EvaluateRelativeDate()
		{
			var value = new StringBuilder("@");

			if (ShiftDatePart.Equals(RelativeDatePart.ShiftPrevius))
			{
				value.Append("-");
			}
			else if (ShiftDatePart.Equals(RelativeDatePart.ShiftNext))
			{
				value.Append("+");
			}

			value.Append(RangeDatePart.Value.Substring(0, 1));

			if (StartDatePart.Equals(RelativeDatePart.StartEnd))
			{
				value.Append("_e");
			}

			return value.ToString();
		}

		#endregion IReportParameter

		public bool Hidden
		{
			get { return _parameterInfo.Hidden; }
		}

		/// <summary>
		/// Replaces the selected-values collection; unhooking the old collection stops its events
		/// from reaching this parameter.
		/// </summary>
		private void InitValuesCollection(IEnumerable<ArsParameterInfoValue> values, IList<IReportParameterValue> availableValues)
		{
			if (_values != null)
			{
				_values.CollectionChanged -= ValuesCollectionChanged;
			}
			_values = new ArsReportParameterValueCollection(values, ParameterType, MultiValue, IsRelativeDate, availableValues);
			// The handler is attached after construction, so the items added while building the
			// collection do not clear SelectAll.
			_values.CollectionChanged += ValuesCollectionChanged;
			RaisePropertyChanged(() => Values);
		}

		/// <summary>
		/// Any unrecognised server state is treated as ExpectValue, with the matching message.
		/// </summary>
		private void UpdateState(string state)
		{
			var errorState = ConvertErrorState(state);
			switch (errorState)
			{
				case ErrorState.Ok:
					ExtendedInfo = string.Empty;
					break;
				case ErrorState.HasOutstandingDependencies:
					ExtendedInfo = CommonViewerResource.ParameterHasOutstandingDependencies;
					break;
				case ErrorState.DynamicValuesUnavailable:
					ExtendedInfo = CommonViewerResource.ParameterDynamicValuesUnavailable;
					break;
				default:
					ExtendedInfo = CommonViewerResource.ParameterExpectValue;
					break;
			}
			State = errorState;
		}

		#region static convert helpers

		private static ErrorState ConvertErrorState(string state)
		{
			// The comparison ignores case; a null state string throws.
			switch (state.ToLowerInvariant())
			{
				case "hasvalidvalue":
					return ErrorState.Ok;
				case "hasoutstandingdependencies":
					return ErrorState.HasOutstandingDependencies;
				case "dynamicvaluesunavailable":
					return ErrorState.DynamicValuesUnavailable;
			}
			return ErrorState.ExpectValue;
		}

		private static ReportParameterType ConvertDataType(string type)
		{
			switch (type.ToLowerInvariant())
			{
				case "boolean":
					return ReportParameterType.Bool;
				case "string":
					return ReportParameterType.String;
				case "integer":
					return ReportParameterType.Int;
				case "float":
					return ReportParameterType.Float;
				case "datetime":
					return ReportParameterType.DateTime;
			}
			throw new ArgumentOutOfRangeException(@"Unknown ARS datatype: " + type);
		}

		/// <summary>
		/// Returns null for null input. Int accepts any value that Convert.ToInt64 can handle,
		/// while DateTime, Bool and Float need a boxed value of exactly that type.
		/// </summary>
		private static string ConvertToString(object value, ReportParameterType type)
		{
			if (value == null)
			{
				return null;
			}
			switch (type)
			{
				case ReportParameterType.String:
					return value.ToString();
				case ReportParameterType.DateTime:
					return Convert.ToString((DateTime)value, CultureInfo.InvariantCulture);
				case ReportParameterType.Bool:
					return Convert.ToString((bool)value, CultureInfo.InvariantCulture);
				case ReportParameterType.Int:
					return Convert.ToString(Convert.ToInt64(value), CultureInfo.InvariantCulture);
				case ReportParameterType.Float:
					return Convert.ToString((double)value, CultureInfo.InvariantCulture);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Relative-date tokens stay as raw strings. Other text is parsed with the invariant
		/// culture, and integers become Int64; for example "42" gives 42L.
		/// </summary>
		private static object ConvertToTyped(string value, ReportParameterType type, bool isRelativeDate)
		{
			if (value == null)
			{
				return null;
			}
			if (isRelativeDate)
			{
				return value;
			}
			switch (type)
			{
				case ReportParameterType.String:
					return value;
				case ReportParameterType.DateTime:
					return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
				case ReportParameterType.Bool:
					return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				case ReportParameterType.Int:
					return Convert.ToInt64(value, CultureInfo.InvariantCulture);
				case ReportParameterType.Float:
					return double.Parse(value, CultureInfo.InvariantCulture);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
		#endregion
        
        private void ValuesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // An edit to the selection cancels select-all without clearing the collection again,
            // then re-announces Values.
            if (SelectAll)
            {
				if (!_selectAll)
					return;

				SetProperty(() => SelectAll, ref _selectAll, false);
            }
            RaisePropertyChanged(() => Values);
        }
    }
}
