/*
 * Tracks the selected values of interactive slicers, keeping a fixed initial snapshot alongside a
 * mutable current map keyed by slicer. Apply accepts only slice actions and decodes their data,
 * and ApplySlicer then sets, toggles or resets one slicer's value. Clone gives an independent
 * current map that shares the initial snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using GrapeCity.QuaveRen.Document;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal class InteractiveSlicersState
	{
		private readonly IReadOnlyDictionary<SlicerKey, Variant> _initialState;

		private readonly IDictionary<SlicerKey, Variant> _currentState = new Dictionary<SlicerKey, Variant>();

		/// <summary>
		/// Built lazily from the current map, so each enumeration reflects the state at that
		/// moment.
		/// </summary>
		public IEnumerable<SlicerState> Slicers => _currentState.Select(x => new SlicerState(x.Key, x.Value));

		private InteractiveSlicersState(IReadOnlyDictionary<SlicerKey, Variant> initialState,
			IDictionary<SlicerKey, Variant> currentState)
		{
			_initialState = initialState;
			// Copying the current map lets the clone change independently, while the initial map
			// is shared because nothing writes to it.
			_currentState = currentState.ToDictionary(x => x.Key, x => x.Value);
		}

		public InteractiveSlicersState(IEnumerable<SlicerState> initialStates)
		{
			// ToDictionary throws if two initial states share a key.
			_initialState = initialStates.ToDictionary(x => x.Key, x => x.Value);
			// The current map starts as a separate copy, so later changes leave the initial values
			// available for Reset.
			_currentState = _initialState.ToDictionary(x => x.Key, x => x.Value);
		}


		public void Apply(ActionKey actionKey)
		{
			if (actionKey.Kind != ActionKind.Slice)
				throw new ArgumentOutOfRangeException("Wrong action type. Only 'slice' action is supported.");
			var slicerInfo = actionKey.ActionData.DecodeSlicerInfo();
			ApplySlicer(slicerInfo);
		}

		private void ApplySlicer(SlicerActionValue slicerActionValue)
		{
			var slicerKey = (SlicerKey)slicerActionValue.Name;
			switch (slicerActionValue.Type)
			{
				case SliceActionType.Set:
					_currentState[slicerKey] = Variant.FromObject(slicerActionValue.Value);
					break;
				case SliceActionType.Toggle:
					// A toggle expects the stored value to hold an object array; an absent slicer
					// starts with a one-element array of the toggled value.
					if (_currentState.ContainsKey(slicerKey))
					{
						var currentValue = _currentState[slicerKey];
						var newValue = ToggleItemInArray((object[])currentValue.ToObject(), slicerActionValue.Value);
						_currentState[(SlicerKey)slicerActionValue.Name] = Variant.FromObject(newValue);
					}
					else
						_currentState.Add(slicerKey, Variant.FromObject(new object[] { slicerActionValue.Value }));
					break;
				case SliceActionType.Reset:
					// Reset restores the initial value, or Variant.Null if the slicer had no
					// initial entry.
					_currentState[slicerKey] = _initialState.TryGetValue(slicerKey, out var initialValue) ? initialValue : Variant.Null;
					break;
			}
		}

		private static T[] ToggleItemInArray<T>(T[] array, T item)
		{
			if (array == null)
				return new T[] { item };

			var varItem = Variant.FromObject(item);
			// Items match through Variant equality, so with [a, b] toggling b gives [a] and
			// toggling c gives [a, b, c].
			var index = Array.FindIndex(array, obj => Variant.FromObject(obj) == varItem);
			return index < 0 ? array.AddItem(item) : array.RemoveItemAt(index);
		}

		public InteractiveSlicersState Clone() => new InteractiveSlicersState(_initialState, _currentState);

	}
}
