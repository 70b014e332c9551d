/*
 * Adapts an engine Parameter to the viewer's IReportParameter model by mirroring its current
 * values and valid values into observable collections and translating its state and data type.
 * Setting Value or SelectAll writes to the engine parameter, then UpdateState and
 * UpdateCollections re-read the engine and raise change notifications. The nested collection keeps
 * a ParameterValueCollection in step with its own items. After construction this is the collection
 * it was built from, so UI edits reach the engine parameter's values. UpdateDependentProperties
 * refreshes existing wrappers of dependent parameters after this one changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Properties;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	internal sealed class RdlxReportParameter : ActiveModel, IReportParameter
	{
		private readonly Parameter _parameter;
		private RdlxReportParameterValueCollection _availableValues;
		private RdlxReportParameterValueCollection _values;
		/// <summary>
		/// Only a starting value: the constructor calls UpdateState, which replaces it with the
		/// engine's state.
		/// </summary>
		private ErrorState _state = ErrorState.ExpectValue;
		private string _extendedInfo = String.Empty;
		private bool _selectAll;

		public RdlxReportParameter(Parameter parameter)
			: this(parameter, true)
		{
		}

		/// <summary>
		/// useDefault false builds the value collection without merging default values;
		/// DependantParameters uses this.
		/// </summary>
		private RdlxReportParameter(Parameter parameter, bool useDefault)
		{
			_parameter = parameter;
			// Available values are built first because InitValuesCollection maps each current
			// value to its available item's Index.
			_availableValues = new RdlxReportParameterValueCollection(_parameter.ValidValues);
			InitValuesCollection(useDefault);
			UpdateState();
			// Without a select-all marker this stays false; otherwise it is true only when the
			// engine's values already contain the marker.
			if(_parameter.SelectAllValue != null)
				_selectAll = parameter.Values.Contains(_parameter.SelectAllValue);
		}

		public string Name { get { return _parameter.Name; } }

		public ReportParameterType ParameterType { get { return ConvertDataType(_parameter.DataType); } }

		public string Prompt { get { return _parameter.Prompt; } }

		/// <summary>
		/// A multi-value parameter is never reported as nullable, even if the engine marks it so.
		/// </summary>
		public bool Nullable { get { return _parameter.Nullable && !_parameter.MultiValue; }}

		public bool MultiLine { get {return _parameter.Multiline;} }

		public bool DateOnly { get { return _parameter.DateOnly; } }

		public bool MultiValue { get { return _parameter.MultiValue; } }

		public bool DefinesValidValues { get { return _parameter.DefinesValidValues; }}

		public bool AllowEmpty { get { return _parameter.AllowBlank; } }

		public object Value
		{
			get { return _parameter.CurrentValue; }
			set
			{

				// The engine is touched only on a real change, which avoids repeated renvozoation
				// and change notifications when the same value is assigned.
				if(!Equals(_parameter.CurrentValue, value))
				{
					_parameter.CurrentValue = value;
					UpdateState();
					// Collections are rebuilt with defaults, so defaults missing from the new
					// values are merged back in.
					UpdateCollections(true);
					RaisePropertyChanged(() => Value);
				}
			}
		}

		public IList<IReportParameterValue> AvailableValues{get{return _availableValues;}}

		public IList<IReportParameterValue> Values{get{return _values;}}

		public ErrorState State
		{
			get { return _state; }
			private set { SetProperty(() => State, ref _state, value); }
		}

		public IList<IReportParameter> DependantParameters
		{
			get
			{
				// Each read makes new wrappers without defaults, so two reads never return the
				// same instances; UpdateDependentProperties instead finds the viewer's existing
				// wrappers.
				return _parameter.DependentParameters.Cast<Parameter>()
					.Select(param => new RdlxReportParameter(param, false))
					.Cast<IReportParameter>().ToArray();
			}
		}

		public string ExtendedInfo
		{
			get { return _extendedInfo; }
			private set { SetProperty(() => ExtendedInfo, ref _extendedInfo, value); }
		}

		public bool SelectAll
		{
			get { return _selectAll; }
			// Clearing first means false leaves the engine with no values, while true stores
			// either the single select-all marker or every valid value.
			set
			{
				_parameter.Values.Clear();
				if(value)
				{
					if (_parameter.SelectAllValue != null)
					{
						_parameter.Values.AddRange(new[] { _parameter.SelectAllValue });
					}
					else
					{
						_parameter.Values.AddRange(_parameter.ValidValues.Cast<ParameterValue>().ToArray());
					}
				}
				SetProperty(() => SelectAll, ref _selectAll, value);
				UpdateState();
				// Defaults are merged only when selecting all, so deselecting leaves an empty
				// value list.
				UpdateCollections(value);
			}
		}

		/// <summary>
		/// The engine's error message is shown unless the validation error is one of the listed
		/// kinds, which get the localized resource text instead.
		/// </summary>
		private void UpdateState()
		{
			State = ConvertState(_parameter.State);
			ExtendedInfo = _parameter.ErrorMessage;
			switch(_parameter.ValidationState)
			{
				case ParameterValidationError.NullValueAssignedToNonNullableParameter:
				case ParameterValidationError.BlankValueAssignedToNonBlankParameter:
				case ParameterValidationError.ParameterValueIsNotValid:
					ExtendedInfo = BaseResources.ValidationError_ValueRequired;
					break;
				case ParameterValidationError.InvalidDataTypeForParameter:
					ExtendedInfo = BaseResources.ValidationError_InvalidDataType;
					break;
			}
		}

		/// <summary>
		/// Compares item by item and rebuilds only on a difference, so unchanged collections keep
		/// their instances and raise no notification.
		/// </summary>
		private void UpdateCollections(bool useDefault)
		{
			if(!_availableValues.Equals(_parameter.ValidValues))
			{
				_availableValues = new RdlxReportParameterValueCollection(_parameter.ValidValues);
				RaisePropertyChanged(() => AvailableValues);
			}
			if(!_values.Equals(_parameter.Values))
			{
				// The rebuilt values collection gets a fresh CollectionChanged handler; the old
				// collection and its handler are replaced.
				InitValuesCollection(useDefault);
				RaisePropertyChanged(() => Values);
			}
		}

		internal void UpdateDependentProperties(IEnumerable<IReportParameter> parameters)
		{
			// Parameters with no dependents return at once, so the caller can invoke this for
			// every parameter.
			if(_parameter.DependentParameters == null || _parameter.DependentParameters.Count == 0)
				return;
			foreach(var dependentParameter in _parameter.DependentParameters.Cast<Parameter>())
			{
				// Wrappers are matched with == on the underlying Parameter, so only wrappers of
				// those dependent Parameter objects are refreshed.
				foreach(var param in parameters.Cast<RdlxReportParameter>().Where(p => p._parameter == dependentParameter))
				{
					param.UpdateCollections(true);
					param.UpdateState();
					param.RaisePropertyChanged(() => Value);
				}
			}
		}

		private void InitValuesCollection(bool useDefault)
		{
			_values = new RdlxReportParameterValueCollection(_parameter.Values,
				useDefault?_parameter.DefaultValues:new ParameterValueCollection(), _parameter.MultiValue, _availableValues);
			// Any add, remove or clear made through the UI collection resets SelectAll, because a
			// hand-edited selection is no longer a select-all.
			_values.CollectionChanged += (sender, args) =>
			{
				_selectAll = false;
				// Fewer UI items than engine values means the engine holds entries not shown, such
				// as the select-all marker, which is then removed so a partial selection is not
				// stored as all.
				if(_values.Count < _parameter.Values.Count)
				{
					if(_parameter.Values.Contains(_parameter.SelectAllValue))
						_parameter.Values.Remove(_parameter.SelectAllValue);
				}
				RaisePropertyChanged(() => SelectAll);
				RaisePropertyChanged(() => Values);
				UpdateState();
			};
		}

		private static ErrorState ConvertState(ParameterState state)
		{
			switch(state)
			{
				case ParameterState.HasValidValue:
					return ErrorState.Ok;
				case ParameterState.HasOutstandingDependencies:
					return ErrorState.HasOutstandingDependencies;
				case ParameterState.DynamicValuesUnavailable:
					return ErrorState.DynamicValuesUnavailable;
				case ParameterState.MissingValidValue:
					return ErrorState.ExpectValue;
				// Unknown engine states map to ExpectValue, the same as a missing valid value.
				default:
					return ErrorState.ExpectValue;
			}
		}

		private static ReportParameterType ConvertDataType(ParameterType type)
		{
			switch(type)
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
					// Engine data types outside the five mapped ones throw rather than falling
					// back to a default type.
					throw new ArgumentOutOfRangeException("Unknown DDR datatype: " + type);
			}
		}

		/// <summary>
		/// Observable list of parameter values. It mirrors each add, remove and clear into a
		/// backing ParameterValueCollection and raises CollectionChanged without item details.
		/// </summary>
		internal sealed class RdlxReportParameterValueCollection : System.Collections.ObjectModel.Collection<IReportParameterValue>, INotifyCollectionChanged
		{
			private readonly ParameterValueCollection _values;

			public RdlxReportParameterValueCollection(ParameterValueCollection values)
				: this(values, new ParameterValueCollection(), true)
			{
			}
			
			public RdlxReportParameterValueCollection(ParameterValueCollection values, ParameterValueCollection defaults, bool isMultiValue)
				: this(values, defaults, isMultiValue, null)
			{
			}

			public RdlxReportParameterValueCollection(ParameterValueCollection values, ParameterValueCollection defaults, bool isMultiValue, IList<IReportParameterValue> availableValues)
			{
				// During the first loop inserts go into this temporary collection, so the initial
				// values are not added back to their own source.
				_values = new ParameterValueCollection();
				int index = 0;
				if (isMultiValue)
				{
					if (availableValues == null)
						foreach (ParameterValue pvalue in values)
							Add(new RdlxReportParameterValue(pvalue, index++));
					else
						foreach (ParameterValue pvalue in values)
						{
							// Each value takes the Index of its matching available item, and
							// values absent from the available list are dropped. Example:
							// available A(0), B(1), C(2) and values [C] give one item C with Index
							// 2.
							var avalue = availableValues.FirstOrDefault(v => object.Equals(v.Value, pvalue.Value));
							if (avalue != null)
								Add(new RdlxReportParameterValue(pvalue, avalue.Index));
						}
					// From here on inserts reach the passed-in collection, so defaults added below
					// are also written into the parameter's values.
					_values = values;
					if (availableValues == null)
						foreach (ParameterValue pvalue in defaults.Cast<ParameterValue>().Where(pv => !_values.Contains(pv)))
							Add(new RdlxReportParameterValue(pvalue, index++));
					else
						foreach (ParameterValue pvalue in defaults.Cast<ParameterValue>().Where(pv => !_values.Contains(pv)))
						{
							var avalue = availableValues.FirstOrDefault(v => object.Equals(v.Value, pvalue.Value));
							if (avalue != null)
								Add(new RdlxReportParameterValue(pvalue, avalue.Index));
						}
				}
				else
				{
					// A single-value parameter shows one item: its first current value, else its
					// first default, with Index 0; neither gives an empty collection.
					var pvalue = (values ?? new ParameterValueCollection()).Cast<ParameterValue>().FirstOrDefault()
					             ?? (defaults ?? new ParameterValueCollection()).Cast<ParameterValue>().FirstOrDefault();
					if(pvalue != null)
						Add(new RdlxReportParameterValue(pvalue, index));
					// The backing collection is switched only after the single item was added, so
					// that item is not duplicated into it.
					_values = values;
				}
			}

			/// <summary>
			/// Order-sensitive comparison; any item that is not an RdlxReportParameterValue makes
			/// the collections unequal.
			/// </summary>
			public bool Equals(ParameterValueCollection collection)
			{
				if(Count != collection.Count)
					return false;
				for(int i = 0; i < Count; i++)
				{
					var rdlxValue = this[i] as RdlxReportParameterValue;
					if(rdlxValue == null || !rdlxValue.ParameterValue.Equals(collection[i]))
						return false;
				}
				return true;
			}

			protected override void ClearItems()
			{
				base.ClearItems();
				_values.Clear();
				RaiseCollectionChanged(NotifyCollectionChangedAction.Reset);
			}

			protected override void InsertItem(int index, IReportParameterValue item)
			{
				base.InsertItem(index, item);
				// The backing collection gets a new ParameterValue carrying only the item's label
				// and value.
				_values.Add(new ParameterValue{Label = item.Label, Value = item.Value});
				RaiseCollectionChanged(NotifyCollectionChangedAction.Add);
			}

			protected override void RemoveItem(int index)
			{
				var rdlxValue = this[index] as RdlxReportParameterValue;
				if (rdlxValue == null) throw new NotSupportedException();
				var value = rdlxValue.ParameterValue;
				// An item whose ParameterValue is not in the backing collection is neither removed
				// nor reported, so the call does nothing.
				if (_values.Contains(value))
				{
					base.RemoveItem(index);
					_values.Remove(value);
					RaiseCollectionChanged(NotifyCollectionChangedAction.Remove);
				}
			}

			protected override void SetItem(int index, IReportParameterValue item)
			{
				// Replacing an item is rejected; callers must remove and add instead.
				throw new NotSupportedException("RdlxReportParameterValueCollection.SetItem");
			}

			public event NotifyCollectionChangedEventHandler CollectionChanged;

			private void RaiseCollectionChanged(NotifyCollectionChangedAction action)
			{
				var handler = CollectionChanged;
				if(handler != null)
					handler(this, new NotifyCollectionChangedEventArgs(action));
			}
		}

		internal sealed class RdlxReportParameterValue : IReportParameterValue
		{
			public RdlxReportParameterValue(ParameterValue parameterValue)
			{
				if(parameterValue == null)
					throw new ArgumentNullException("parameterValue");
				ParameterValue = parameterValue;
				Index = 0;
			}
			
			public RdlxReportParameterValue(ParameterValue parameterValue, int index)
			{
				if(parameterValue == null)
					throw new ArgumentNullException("parameterValue");
				ParameterValue = parameterValue;
				Index = index;
			}

			public ParameterValue ParameterValue { get; private set; }

			public int Index { get; private set; }

			public string Label { get { return ParameterValue.Label; } }

			public object Value { get { return ParameterValue.Value; } }

			/// <summary>
			/// Two values are equal only when they wrap equal ParameterValues at the same Index.
			/// GetHashCode uses only ParameterValue, which equal values always share.
			/// </summary>
			public override bool Equals(object obj)
			{
				var value = obj as RdlxReportParameterValue;
				if (value != null)
					if (ParameterValue.Equals(value.ParameterValue))
						return Index == value.Index;
				return false;
			}

			public override int GetHashCode()
			{
				return ParameterValue.GetHashCode();
			}
		}
	}
}
