/*
 * Wraps a report-model Parameter as a viewer IReportParameter, exposing its metadata plus two
 * observable lists: available values, sorted by the parameter's order settings, and selected
 * values. The selected-values list writes its changes into the Parameter's own value collection,
 * and its CollectionChanged handler clears the select-all flag and revalidates. Setting Value or
 * SelectAll changes the Parameter first, then UpdateState refreshes the error state and message,
 * and UpdateCollections rebuilds whichever list no longer matches the model.
 * UpdateDependentProperties lets one wrapper refresh the wrappers of its dependent parameters
 * within a shared list.
 */
using GrapeCity.QuaveRen.Core.Rendering.ReportParameters;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Viewer.Common.Properties;
using GrapeCity.Viewer.Common.Model;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	internal sealed class ReportParameter : ActiveModel, IReportParameter, INotifyPropertyChanged
	{
		#region Implementation of IReportParameter

		/// <summary>
		/// Observable view over a ParameterValueCollection; after construction the backing
		/// collection is the one passed in, so inserts and removals change the model's collection
		/// too.
		/// </summary>
		internal sealed class ReportParameterValueCollection : System.Collections.ObjectModel.Collection<IReportParameterValue>, INotifyCollectionChanged
		{
			/// <summary>
			/// Snapshot of the backing values taken after each change; RemoveItem only removes
			/// items whose value is in this snapshot.
			/// </summary>
			private ParameterValue[] _oldValues;
			private readonly ParameterValueCollection _values;
			/// <summary>
			/// Stays false while the constructor adds items, so those items are appended to the
			/// backing collection instead of re-sorting it.
			/// </summary>
			private readonly bool _turnOnSorting;

			/// <summary>
			/// Builds an available-values list: each value gets its position as Index (0, 1, 2…),
			/// which later orders the selected values.
			/// </summary>
			public ReportParameterValueCollection(ParameterValueCollection values) : this(values, new ParameterValueCollection(), true) { }
			public ReportParameterValueCollection(ParameterValueCollection values, ParameterValueCollection defaults, bool isMultiValue) : this(values, defaults, isMultiValue, null) { }
			public ReportParameterValueCollection(ParameterValueCollection values, ParameterValueCollection defaults, bool isMultiValue, IList<IReportParameterValue> availableValues)
			{
				_values = new ParameterValueCollection();
				var index = 0;

				if (isMultiValue)
				{
					if (availableValues == null)
					{
						//If we allow editing then we will add whatever comes in the xml.
						foreach (var value in values.Cast<ParameterValue>())
						{
							// Before the assignment below, _values is a throwaway collection, so
							// these adds leave the incoming collection unchanged.
							Add(new Presentation(value, index++));
						}
					}
					else
					{
						//Otherwise we need to show all the report object available.
						//In the sequence that we found in the availableValues
						//And mark each one is selected or not followingly.

						var tempAvailable = new List<IReportParameterValue>(availableValues);

						// Each available item can match only one incoming value because matches
						// are removed from the copy; values [A, A] with available [A] yield one
						// item, and values with no match are not shown but stay in the model.
						foreach (var value in values.Cast<ParameterValue>())
						{
							var rightParam = tempAvailable.FirstOrDefault(v => object.Equals(v.Value, value.Value));
							if (rightParam != null)
							{
								// Keeps the incoming ParameterValue but takes the available item's
								// Index, so selections sort in the available list's order.
								Add(new Presentation(value, rightParam.Index));

								tempAvailable.Remove(rightParam);
							}
						}
					}

					// From here on, Add writes into the caller's collection.
					_values = values;

					if (availableValues == null)
					{
						// Defaults not already selected are appended both here and to the model's
						// values; with values [A] and defaults [A, B], B is added with index 1.
						// Where runs lazily, so a default listed twice is added once.
						foreach (var @default in defaults.Cast<ParameterValue>().Where(pv => !_values.Contains(pv)))
						{
							Add(new Presentation(@default, index++));
						}
					}
					else
					{
						foreach (var pv in defaults.Cast<ParameterValue>().Where(pv => !_values.Contains(pv)))
						{
							var right = availableValues.FirstOrDefault(v => object.Equals(v.Value, pv.Value));
							if (right != null)
							{
								Add(new Presentation(pv, right.Index));
							}
						}
					}

					_turnOnSorting = true;
				}
				else
				{
					// Single-value: shows only the first current value, or else the first default;
					// nothing is added when both are empty.
					var singleDefaultValue = (values ?? new ParameterValueCollection()).Cast<ParameterValue>().FirstOrDefault() ?? (defaults ?? new ParameterValueCollection()).Cast<ParameterValue>().FirstOrDefault();
					if (singleDefaultValue != null)
					{
						Add(new Presentation(singleDefaultValue, index));
					}
					_values = values;
				}
				SetOldValues();
			}

			/// <summary>
			/// Compares position by position against each item's ParameterValue, so the same values
			/// in another order count as different.
			/// </summary>
			public bool Equals(ParameterValueCollection collection)
			{
				if (Count != collection.Count)
				{
					return false;
				}

				for (int i = 0; i < Count; i++)
				{
					var presentation = this[i] as Presentation;
					if (presentation == null || !presentation.ParameterValue.Equals(collection[i]))
					{
						return false;
					}
				}

				return true;
			}

			#region Overrides of Collection<IReportParameterValue>

			protected override void ClearItems()
			{
				_values.Clear();
				_oldValues = null;
				base.ClearItems();

				RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}

			protected override void InsertItem(int index, IReportParameterValue item)
			{
				base.InsertItem(index, item);

				if (_turnOnSorting)
				{
					var pl = new List<IReportParameterValue>(this);
					pl.Sort((x, y) => x.Index - y.Index);

					_values.Clear();
					// Rebuilds the backing collection in Index order with fresh label/value
					// copies; items with Index 3 then 1 are stored as 1, 3, while this list keeps
					// insertion order.
					_values.AddRange(pl.Select(x => new ParameterValue { Label = x.Label, Value = x.Value }).ToArray());
				}
				else
				{
					_values.Add(new ParameterValue { Label = item.Label, Value = item.Value });
				}

				RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new[] { item }, index));

				SetOldValues();
			}

			/// <summary>
			/// Only Presentation items can be removed; anything else throws.
			/// </summary>
			protected override void RemoveItem(int index)
			{
				var p = this[index] as Presentation;
				if (p == null)
				{
					throw new NotSupportedException();
				}

				var pv = p.ParameterValue;
				// A value not in the snapshot is left in place, but the snapshot is still
				// refreshed.
				if (_oldValues.Contains(pv))
				{
					base.RemoveItem(index);
					if (_values.Contains(pv))
					{
						_values.Remove(pv);
						RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new[] { p }, index));
					}
				}

				SetOldValues();
			}

			protected override void SetItem(int index, IReportParameterValue item)
			{
				throw new NotSupportedException("RdlxReportParameterValueCollection.SetItem");
			}

			#endregion

			#region Implementation of INotifyCollectionChanged

			public event NotifyCollectionChangedEventHandler CollectionChanged;

			private void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
			{
				//cache a local copy to prevent race conditions

				var handler = CollectionChanged;
				if (handler != null)
				{
					handler(this, args);
				}
			}

			#endregion

			#region Private Method

			/// <summary>
			/// Copies the backing values into a new array so later edits don't alter the snapshot.
			/// </summary>
			private void SetOldValues()
			{
				_oldValues = new ParameterValue[_values.Count];
				_values.CopyTo(_oldValues, 0);
			}

			#endregion
		}

		/// <summary>
		/// Selectable entry pairing a model ParameterValue with its display Index.
		/// </summary>
		internal sealed class Presentation : IReportParameterValue
		{
			public Presentation(ParameterValue parameterValue)
			{
				if (parameterValue == null)
				{
					throw new ArgumentNullException("parameterValue");
				}

				ParameterValue = parameterValue;
				Index = 0;
			}

			public Presentation(ParameterValue parameterValue, int index)
			{
				if (parameterValue == null)
				{
					throw new ArgumentNullException("parameterValue");
				}

				ParameterValue = parameterValue;
				Index = index;
			}

			public ParameterValue ParameterValue { get; private set; }

			public int Index { get; private set; }

			public string Label
			{
				get { return ParameterValue.Label; }
			}

			public object Value
			{
				get { return ParameterValue.Value; }
			}

			#region Overrides of Object

			public override bool Equals(object obj)
			{
				// Equal only when both the ParameterValue and the Index match; the hash uses
				// ParameterValue alone, which stays consistent with this.
				return ((obj as Presentation) != null) ? ParameterValue.Equals(((Presentation)obj).ParameterValue) && (Index == ((Presentation)obj).Index) : false;
			}

			public override int GetHashCode()
			{
				return ParameterValue.GetHashCode();
			}

			#endregion
		}

		#region private fields

		private readonly Parameter _parameter;
		/// <summary>
		/// Valid values sorted per OrderByDirection; the available-values list is built from this
		/// collection.
		/// </summary>
		private ParameterValueCollection _validValues;
		private ReportParameterValueCollection _availableValues;
		private ReportParameterValueCollection _values;
		private bool _selectAll;
		private ErrorState _state = ErrorState.ExpectValue;
		private string _extendedInfo = string.Empty;

		#endregion

		public ReportParameter(Parameter parameter)
			: this(parameter, true)
		{
		}

		private ReportParameter(Parameter parameter, bool useDefault)
		{
			_parameter = parameter;
			// Must run before InitValuesCollection, which maps selected values to available items'
			// indices.
			ResetValidAndAvailableValues();
			InitValuesCollection(useDefault);
			UpdateState();
			if (_parameter.SelectAllValue != null)
			{
				// Select-all starts on when the model's values already hold the select-all value.
				_selectAll = parameter.Values.Contains(_parameter.SelectAllValue);
			}
		}

		public string Name
		{
			get { return _parameter.Name; }
		}

		public ReportParameterType ParameterType
		{
			get { return ConvertDataType(_parameter.DataType); }
		}

		public string Prompt
		{
			get { return _parameter.Prompt; }
		}

		public bool Nullable
		{
			// Multi-value parameters never report as nullable, whatever the model says.
			get { return _parameter.Nullable && !_parameter.MultiValue; }
		}

		public bool MultiLine
		{
			get { return _parameter.Multiline; }
		}

		public bool DateOnly
		{
			get { return _parameter.DateOnly; }
		}

		public string DisplayFormat
		{
			get { return _parameter.DisplayFormat; }
		}

		public bool MultiValue
		{
			get { return _parameter.MultiValue; }
		}

		public bool DefinesValidValues
		{
			get { return _parameter.DefinesValidValues; }
		}

		public bool AllowEmpty
		{
			get { return _parameter.AllowBlank; }
		}

		public object Value
		{
			get { return _parameter.CurrentValue; }
			set
			{
				// Skips all updates when the new value equals the current one by object.Equals.
				if (!Equals(_parameter.CurrentValue, value))
				{
					_parameter.CurrentValue = value;
					UpdateState();
					UpdateCollections(true);
					RaisePropertyChanged(() => Value);
				}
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

		public ErrorState State
		{
			get { return _state; }
			private set
			{
				SetProperty(() => State, ref _state, value);
			}
		}

		public IList<IReportParameter> DependantParameters
		{
			get
			{
				// Each call builds new wrappers without merging defaults, separate from any
				// wrappers held elsewhere.
				return _parameter.DependentParameters.Cast<object>()
					.Select(param => new ReportParameter((Parameter)param, false))
					.Cast<IReportParameter>()
					.ToArray();
			}
		}

		public string ExtendedInfo
		{
			get
			{
				// Revalidates on every read so the message reflects the model's current state.
				UpdateState();
				return _extendedInfo;
			}
			private set
			{
				SetProperty(() => ExtendedInfo, ref _extendedInfo, value);
			}
		}

		public bool SelectAll
		{
			get
			{
				return _selectAll;
			}
			set
			{
				// Clears the model's values even when turning select-all off, leaving no
				// selection.
				_parameter.Values.Clear();

				if (value)
				{
					// Uses the single select-all value if one is defined, else every valid value
					// in model order.
					var values = _parameter.SelectAllValue != null ? new[] { _parameter.SelectAllValue } :
						_parameter.ValidValues.Cast<ParameterValue>().ToArray();

					_parameter.Values.AddRange(values);
				}

				SetProperty(() => SelectAll, ref _selectAll, value);

				UpdateState();
				// Passing the flag as useDefault keeps defaults from refilling the list just
				// cleared when select-all is turned off.
				UpdateCollections(value);
			}
		}

		#region Private Method

		private void UpdateState()
		{
			State = ConvertState(_parameter.State);
			// Starts from the model's message; the validation errors below replace it with a
			// localized text, other validation states keep it.
			ExtendedInfo = _parameter.ErrorMessage;

			switch (_parameter.ValidationState)
			{
				case ParameterValidationError.NullNotAllowed:
				case ParameterValidationError.EmptyNotAllowed:
				case ParameterValidationError.ValueRequired:
					ExtendedInfo = Resources.ValidationError_ValueRequired;
					break;

				case ParameterValidationError.InvalidDataType:
					ExtendedInfo = Resources.ValidationError_InvalidDataType;
					break;

				case ParameterValidationError.NotValidated:
					ExtendedInfo = Resources.ValidationError_NotValidated;
					break;
			}
		}

		private void UpdateCollections(bool useDefault)
		{
			// Rebuilds a list only when its contents differ from the model, raising a change
			// notice only then.
			if (!_availableValues.Equals(_validValues))
			{
				_availableValues = new ReportParameterValueCollection(_validValues);
				RaisePropertyChanged(() => AvailableValues);
			}
			if (!_values.Equals(_parameter.Values))
			{
				// Builds a new values list with its own handler; the old list is discarded.
				InitValuesCollection(useDefault);
				RaisePropertyChanged(() => Values);
			}
		}

		private void ResetValidAndAvailableValues()
		{
			// Chooses ascending or descending order from OrderByDirection; OrderByCondition, given
			// Label and Value selectors, picks the sort key.
			_validValues = _parameter.ValidValues.IfThenElse(
				() => _parameter.OrderByDirection == OrderByDirection.Ascending,
				e => e.OrderBy(_parameter.OrderByCondition, x => x.Label, x => x.Value),
				e => e.OrderByDescending(_parameter.OrderByCondition, x => x.Label, x => x.Value));

			_availableValues = new ReportParameterValueCollection(_validValues);
		}

		#endregion

		internal void UpdateDependentProperties(IEnumerable<IReportParameter> parameters)
		{
			// Parameters with no dependents need no refresh.
			if (_parameter.DependentParameters == null || _parameter.DependentParameters.Count == 0)
			{
				return;
			}

			foreach (Parameter dependentParameter in _parameter.DependentParameters)
			{
				// Matches wrappers by the wrapped Parameter instance; the cast throws if the list
				// holds other IReportParameter implementations.
				foreach (var param in parameters.Cast<ReportParameter>()
					.Where(p => p._parameter == dependentParameter))
				{
					// Re-sorts valid values first because the dependent's valid values may have
					// changed, then rebuilds lists, revalidates and notifies.
					param.ResetValidAndAvailableValues();
					param.UpdateCollections(true);
					param.UpdateState();
					param.RaisePropertyChanged(() => Value);
					param.RaisePropertyChanged(() => AvailableValues);
				}
			}
		}

		private void InitValuesCollection(bool useDefault)
		{
			// Defaults are merged only when useDefault is set; the available list supplies the
			// indices used for sorting.
			_values = new ReportParameterValueCollection(_parameter.Values, 
				useDefault ? _parameter.DefaultValues : new ParameterValueCollection(), 
				_parameter.MultiValue, 
				_availableValues);
			_values.CollectionChanged += (sender, args) =>
			{
				// reset select all flag and drop the select all value when values were removed
				_selectAll = false;
				// Any change ends select-all; if the model holds more entries than this list, as
				// when its select-all value matched no available item, that value is dropped.
				if (_values.Count < _parameter.Values.Count && _parameter.Values.Contains(_parameter.SelectAllValue))
				{
					_parameter.Values.Remove(_parameter.SelectAllValue);
				}
				RaisePropertyChanged(() => SelectAll);
				RaisePropertyChanged(() => Values);
				UpdateState();
			};
		}

		/// <summary>
		/// MissingValidValue and any unknown state map to ExpectValue.
		/// </summary>
		private static ErrorState ConvertState(ParameterState state)
		{
			switch (state)
			{
				case ParameterState.HasValidValue:
					return ErrorState.Ok;
				case ParameterState.HasOutstandingDependencies:
					return ErrorState.HasOutstandingDependencies;
				case ParameterState.DynamicValuesUnavailable:
					return ErrorState.DynamicValuesUnavailable;
				case ParameterState.MissingValidValue:
				default:
					return ErrorState.ExpectValue;
			}
		}

		/// <summary>
		/// Only these five data types are supported; any other throws.
		/// </summary>
		private static ReportParameterType ConvertDataType(ParameterType type)
		{
			switch (type)
			{
				case ParameterType.Boolean:
					return ReportParameterType.Bool;
				case ParameterType.String:
					return ReportParameterType.String;
				case ParameterType.Integer:
					return ReportParameterType.Int;
				case ParameterType.Float:
					return ReportParameterType.Float;
				case ParameterType.DateTime:
					return ReportParameterType.DateTime;
				default:
					throw new ArgumentOutOfRangeException("Unknown DDR datatype: " + type.ToString());
			}
		}

		#endregion
	}
}
