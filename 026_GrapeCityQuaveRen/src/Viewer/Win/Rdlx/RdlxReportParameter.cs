/*
 * Wraps an engine Parameter as an observable IReportParameter for the viewer's parameter prompts.
 * Reads mostly pass straight through to the engine object; writes to Value, SelectAll or the
 * Values collection change the engine's values first. After each write the wrapper re-reads the
 * engine's validation state and rebuilds its cached collections when they no longer match. The
 * nested value collection mirrors each add or remove into a ParameterValueCollection and raises
 * change events, which the parameter handles by clearing SelectAll and refreshing state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Properties;
// The property ParameterType would be found first in the case labels.
using DdrParameterType = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterType;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	/// <summary>
	/// The wrap around QuaveRen RDL engine Parameter
	/// </summary>
	internal sealed class RdlxReportParameter : ActiveModel, IReportParameter
	{
		#region fields...
		private readonly Parameter _parameter;
		private RdlxReportParameterValueCollection _availableValues;
		private RdlxReportParameterValueCollection _values;
		/// <summary>
		/// Cached flag; the Values collection handler resets it to false on every change.
		/// </summary>
		private bool _selectAll;
		/// <summary>
		/// Starts at ExpectValue, but the constructor overwrites it from the engine state straight
		/// away.
		/// </summary>
		private ErrorState _state = ErrorState.ExpectValue;
		private string _extendedInfo = string.Empty;
		#endregion

		public RdlxReportParameter(Parameter parameter)
			: this(parameter, true)
		{
		}

		/// <summary>
		/// When useDefault is false, the engine's default values are not merged into the Values
		/// collection.
		/// </summary>
		private RdlxReportParameter(Parameter parameter, bool useDefault)
		{
			_parameter = parameter;
			_availableValues = new RdlxReportParameterValueCollection(_parameter.ValidValues);
			InitValuesCollection(useDefault);
			UpdateState();
			// SelectAll starts true only when the engine defines a select-all value and it is
			// already among the current values.
			if (_parameter.SelectAllValue != null)
			{
				_selectAll = parameter.Values.Contains(_parameter.SelectAllValue);
			}
		}

		#region properties...

		/// <summary>
		/// The parameter name.
		/// </summary>
		public string Name
		{
			get { return _parameter.Name; }
		}

		/// <summary>
		/// The parameter type.
		/// </summary>
		public ReportParameterType ParameterType
		{
			get
			{
				return ConvertDataType(_parameter.DataType);
			}
		}

		/// <summary>
		/// The prompt string to display when prompting the user for a parameter value.
		/// </summary>
		public string Prompt
		{
			get { return _parameter.Prompt; }
		}

		/// <summary>
		/// The flag to determine whether or not the parameter can
		/// accept a NULL (no value) as a valid option for parameter.
		/// </summary>
		public bool Nullable
		{
			// A multi-value parameter never reports Nullable, even when the engine allows null.
			get { return _parameter.Nullable && !_parameter.MultiValue;}
		}
		
		/// <summary>
		/// The flag to determine whether or not the parameter can
		/// have a multi-line value on the prompt for parameter.
		/// MultiLine
		/// </summary>
		public bool MultiLine
		{
			get { return _parameter.Multiline; }
		}

		/// <summary>
		/// The flag to determine whether or not the parameter should
		/// have just a date selection on the prompt for parameter.
		/// DateOnly
		/// </summary>
		public bool DateOnly
		{
			get { return _parameter.DateOnly; }
		}

		/// <summary>
		/// The flag to determine whether or not the parameter can
		/// accept multiple parameter values separated by commas.
		/// MultiValue
		/// </summary>
		public bool MultiValue
		{
			get { return _parameter.MultiValue; }
		}

		/// <summary>
		/// The flag indicates whether valid values are specified for the parameter.
		/// This means that only values from this valid values list can be input.
		/// </summary>
		public bool DefinesValidValues
		{
			get { return _parameter.DefinesValidValues; }
		}

		/// <summary>
		/// Whether the text value could be empty for this parameter.
		/// </summary>
		public bool AllowEmpty
		{
			get { return _parameter.AllowBlank; }
		}

		/// <summary>
		/// The actual report parameter value.
		/// </summary>
		public object Value
		{
			get { return _parameter.CurrentValue; }
			set
			{
				// Assigning an equal value does nothing, so no state refresh and no change
				// notification happen.
				if (!Equals(_parameter.CurrentValue, value))
				{
					_parameter.CurrentValue = value;
					// State is refreshed before the collections so the engine's validation result
					// is current when the collections are rebuilt with defaults.
					UpdateState();
					UpdateCollections(true);
					RaisePropertyChanged(() => Value);
				}
			}
		}

		/// <summary>
		/// Gets the collection of available values for the report parameter to select from.
		/// </summary>
		public IList<IReportParameterValue> AvailableValues
		{
			get { return _availableValues; }
		}

		/// <summary>
		/// Gets the collection of actual values of the report parameter.
		/// </summary>
		public IList<IReportParameterValue> Values
		{
			get { return _values; }
		}

		/// <summary>
		/// Valid state value determines what critera the value of this parameter has to meet.
		/// </summary>
		public ErrorState State
		{
			get { return _state; }
			private set { SetProperty(() => State, ref _state, value); }
		}

		/// <summary>
		/// Gets the collection of parameters that depend upon this parameter.
		/// </summary>
		public IList<IReportParameter> DependantParameters
		{
			get
			{
                // Builds new wrappers on every call, with useDefault false, so only the
                // dependents' current values populate their Values collections.
                return _parameter.DependentParameters.Cast<object>()
                    .Select(param => new RdlxReportParameter((Parameter)param, false))
                    .Cast<IReportParameter>()
                    .ToArray();
			}
		}

		/// <summary>
		/// Supplementary information of state.
		/// </summary>
		public string ExtendedInfo
		{
			get { return _extendedInfo; }
			private set { SetProperty(() => ExtendedInfo, ref _extendedInfo, value); }
		}

		/// <summary>
		/// Select all parameter values in case of multi values parameter,
		/// Or deselect all parameters values. 
		/// </summary>
		public bool SelectAll
		{
			get { return _selectAll; }
			set
			{
				// The engine's current values are cleared for both true and false, so deselecting
				// leaves no values at all.
				_parameter.Values.Clear();
				if (value)
				{
                    // With a select-all value defined, that single value stands for every option;
                    // otherwise every valid value is added individually.
                    ParameterValue[] paramValues = _parameter.SelectAllValue == null
                        ? _parameter.ValidValues.Cast<ParameterValue>().ToArray()
                        : new[] { _parameter.SelectAllValue };

					_parameter.Values.AddRange(paramValues);
				}
				SetProperty(() => SelectAll, ref _selectAll, value);
				UpdateState();
				// Defaults are merged back in only when selecting; deselecting rebuilds Values
				// without defaults, so it stays empty.
				UpdateCollections(value);
			}
		}

		#endregion properties

		private void UpdateState()
		{
			// ExtendedInfo first takes the engine's error message; the switch below replaces it
			// with a resource text for the listed validation errors.
			State = ConvertState(_parameter.State);
			ExtendedInfo = _parameter.ErrorMessage;

			switch (_parameter.ValidationState)
			{
				case ParameterValidationError.NullValueAssignedToNonNullableParameter:
				case ParameterValidationError.BlankValueAssignedToNonBlankParameter:
				case ParameterValidationError.ParameterValueIsNotValid:
					ExtendedInfo = BaseResources.ValidationError_ValueRequired;
					break;
				case ParameterValidationError.InvalidDataTypeForParameter:
					ExtendedInfo = BaseResources.ValidationError_InvalidDataType;
					break;
				// For any other validation state the engine's own message is kept.
				default:
					return;
			}
		}

		/// <summary>
		/// Each collection is rebuilt only when it no longer matches the engine's, compared item by
		/// item in order, and a change is raised only in that case.
		/// </summary>
		private void UpdateCollections(bool useDefault)
		{
			if (!_availableValues.Equals(_parameter.ValidValues))
			{
				_availableValues = new RdlxReportParameterValueCollection(_parameter.ValidValues);
				RaisePropertyChanged(() => AvailableValues);
			}
			if (!_values.Equals(_parameter.Values))
			{
				InitValuesCollection(useDefault);
				RaisePropertyChanged(() => Values);
			}
		}

		internal void UpdateDependentProperties(IEnumerable<IReportParameter> parameters)
		{
			if (_parameter.DependentParameters == null || _parameter.DependentParameters.Count == 0)
			{
				return;
			}

            // Every item must be an RdlxReportParameter, or Cast throws once the sequence is
            // enumerated.
            var parlist = parameters.Cast<RdlxReportParameter>();
            // Each engine dependent is matched to wrappers in the passed list by == on the wrapped
            // Parameter; a dependent with no wrapper in the list is skipped.
            var dependentParameters = _parameter.DependentParameters.Cast<Parameter>()
                .Select(dependentParameter => parlist.Where(p => p._parameter == dependentParameter));

			foreach (var dependentParameter in dependentParameters)
			{
				foreach (var dependent in dependentParameter)
				{
					// Collections are refreshed before state here, the reverse of the Value
					// setter, and a Value change is raised even if the value did not change.
					dependent.UpdateCollections(true);
					dependent.UpdateState();
					dependent.RaisePropertyChanged(() => Value);
				}
			}
		}

		private void InitValuesCollection(bool useDefault)
		{
            // The available values are passed in so each selected value takes the index of its
            // matching available entry.
            _values = new RdlxReportParameterValueCollection(_parameter.Values, useDefault ? _parameter.DefaultValues : new ParameterValueCollection(), _parameter.MultiValue,
                _availableValues);
			_values.CollectionChanged += (sender, args) =>
				{
					_selectAll = false;
					// Drops the engine's select-all value once the wrapper holds fewer items than
					// the engine, for example 2 wrapped items against 3 engine values.
					if (_values.Count < _parameter.Values.Count && _parameter.Values.Contains(_parameter.SelectAllValue))
					{
						_parameter.Values.Remove(_parameter.SelectAllValue);
					}
					RaisePropertyChanged(() => SelectAll);
					RaisePropertyChanged(() => Values);
					UpdateState();
				};
		}

		#region helpers...

		/// <summary>
		/// MissingValidValue and any state not listed here map to ExpectValue.
		/// </summary>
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
				default:
					return ErrorState.ExpectValue;
			}
		}

		/// <summary>
		/// Any engine data type not listed here throws ArgumentOutOfRangeException.
		/// </summary>
		private static ReportParameterType ConvertDataType(ParameterType type)
		{
			switch (type)
			{
				case DdrParameterType.Boolean:
					return ReportParameterType.Bool;
				case DdrParameterType.String:
					return ReportParameterType.String;
				case DdrParameterType.Integer:
					return ReportParameterType.Int;
				case DdrParameterType.Float:
					return ReportParameterType.Float;
				case DdrParameterType.DateTime:
					return ReportParameterType.DateTime;
				default:
					throw new ArgumentOutOfRangeException("Unknown DDR datatype: " + type);
			}
		}
		#endregion helpers

		/// <summary>
		/// Keeps viewer items and a ParameterValueCollection in step: each add, remove or clear is
		/// applied to both and then raises CollectionChanged. Replacing an item by index is not
		/// supported.
		/// </summary>
		internal sealed class RdlxReportParameterValueCollection : System.Collections.ObjectModel.Collection<IReportParameterValue>, INotifyCollectionChanged
		{
			private readonly ParameterValueCollection _values;

			public RdlxReportParameterValueCollection(ParameterValueCollection values) : this(values, new ParameterValueCollection(), true)
			{
			}

			public RdlxReportParameterValueCollection(ParameterValueCollection values, ParameterValueCollection defaults, bool isMultiValue) : this(values, defaults, isMultiValue, null)
			{
			}

			public RdlxReportParameterValueCollection(ParameterValueCollection values, ParameterValueCollection defaults, bool isMultiValue, IList<IReportParameterValue> availableValues)
			{
				// A temporary backing collection, so the items added from values below are not
				// written back into values itself.
				_values = new ParameterValueCollection();
				int index = 0;
				if (isMultiValue)
				{
					if (availableValues == null)
					{
						foreach (ParameterValue value in values.Cast<ParameterValue>())
						{
							Add(new RdlxReportParameterValue(value, index++));
						}
					}
					else
					{
						foreach (ParameterValue value in values.Cast<ParameterValue>())
						{
                            // Values with no entry whose Value matches in availableValues are left
                            // out; kept ones take that entry's Index.
                            IReportParameterValue parValue = availableValues.FirstOrDefault(v => object.Equals(v.Value, value.Value));
							if (parValue != null)
								Add(new RdlxReportParameterValue(value, parValue.Index));
						}
					}
					// From here on, InsertItem writes into the caller's collection, so each
					// default added below is also appended to it.
					_values = values;

					if (availableValues == null)
					{
						// Defaults already contained in the current values are skipped to avoid
						// duplicates.
						foreach (ParameterValue pv in defaults.Cast<ParameterValue>().Where(pv => !_values.Contains(pv)))
						{
							Add(new RdlxReportParameterValue(pv, index++));
						}
					}
					else
					{
						foreach (ParameterValue pv in defaults.Cast<ParameterValue>().Where(pv => !_values.Contains(pv)))
						{
                            IReportParameterValue parValue = availableValues.FirstOrDefault(v => object.Equals(v.Value, pv.Value));
							if (parValue != null)
								Add(new RdlxReportParameterValue(pv, parValue.Index));
						}
					}
				}
				else
				{
					// A single-value parameter shows only its first current value, or the first
					// default if there is none; either may be null, giving an empty collection.
					ParameterValue value =
						(values ?? new ParameterValueCollection()).Cast<ParameterValue>().FirstOrDefault() ??
						(defaults ?? new ParameterValueCollection()).Cast<ParameterValue>().FirstOrDefault();

#pragma warning disable 0618
                    if (value != null)
						Add(new RdlxReportParameterValue(value, index));
#pragma warning restore 0618
                    // Switched after the Add, so the chosen default is not written into values.
                    _values = values;
				}
			}

			/// <summary>
			/// True only when counts match and each item, in order, wraps a ParameterValue equal to
			/// the engine value at the same position.
			/// </summary>
			public bool Equals(ParameterValueCollection collection)
			{
				if (Count != collection.Count)
				{
					return false;
				}
				for (int i = 0; i < Count; i++)
				{
					RdlxReportParameterValue value = this[i] as RdlxReportParameterValue;
					if (value == null)
					{
						return false;
					}
					if (!value.ParameterValue.Equals(collection[i]))
					{
						return false;
					}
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
				// A new ParameterValue is built from the item's label and value and stored in the
				// backing collection.
				_values.Add(new ParameterValue {Label = item.Label, Value = item.Value});
				RaiseCollectionChanged(NotifyCollectionChangedAction.Add);
			}

			protected override void RemoveItem(int index)
			{
				RdlxReportParameterValue value = this[index] as RdlxReportParameterValue;
				if (value == null)
				{
					throw new NotSupportedException();
				}

				ParameterValue pv = value.ParameterValue;
				// When the backing collection no longer holds this value, nothing is removed and
				// no event is raised.
				if(_values.Contains(pv))
				{
					base.RemoveItem(index);
					_values.Remove(pv);
					RaiseCollectionChanged(NotifyCollectionChangedAction.Remove);
				}
			}

			protected override void SetItem(int index, IReportParameterValue item)
			{
				throw new NotSupportedException("RdlxReportParameterValueCollection.SetItem");
			}

			public event NotifyCollectionChangedEventHandler CollectionChanged;

			private void RaiseCollectionChanged(NotifyCollectionChangedAction action)
			{
				if (CollectionChanged != null)
				{
					CollectionChanged(this, new NotifyCollectionChangedEventArgs(action));
				}
			}
		}

		internal sealed class RdlxReportParameterValue : IReportParameterValue
		{
			public RdlxReportParameterValue(ParameterValue parameterValue)
			{
				if (parameterValue == null)
				{
					throw new ArgumentNullException("parameterValue");
				}
				ParameterValue = parameterValue;
				Index = 0;
			}

			public RdlxReportParameterValue(ParameterValue parameterValue, int index)
			{
				if (parameterValue == null)
				{
					throw new ArgumentNullException("parameterValue");
				}
				ParameterValue = parameterValue;
				Index = index;
			}

			public ParameterValue ParameterValue { get; private set; }

			#region IReportParameterValue members...

			public int Index { get; private set; }

			public string Label
			{
				get { return ParameterValue.Label; }
			}

			public object Value
			{
				get { return ParameterValue.Value; }
			}

			/// <summary>
			/// Two items are equal only when they wrap equal values at the same Index; the hash
			/// uses just the value, so equal items still hash alike.
			/// </summary>
			public override bool Equals(object obj)
			{
				RdlxReportParameterValue value = obj as RdlxReportParameterValue;
				return value != null && ParameterValue.Equals(value.ParameterValue) && Index == value.Index;
			}

			public override int GetHashCode()
			{
				return ParameterValue.GetHashCode();
			}
			#endregion IReportParameterValue members
		}
	}
}
