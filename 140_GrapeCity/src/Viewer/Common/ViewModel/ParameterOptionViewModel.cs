/*
 * Wraps one selectable option as a bindable item whose selection state lives elsewhere. Selected
 * reads and writes through the getter and setter delegates given to the constructor. It raises a
 * change notification only when the value actually differs.
 */
using System;
using System.Linq.Expressions;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common.ViewModel {
	public class ParameterOptionViewModel : ActiveModel {
		internal ParameterOptionViewModel(int index, string label, Func<bool> selectedGet, Action<bool> selectedSet, object value) {
			_selectedSet = selectedSet;
			_selectedGet = selectedGet;
			Label = label;
			Value = value;
			Index = index;
		}

		public int Index { get; private set; }

		public string Label { get; private set; }

		public object Value { get; private set; }

		public bool Selected {
			get {
				return _selectedGet();
			}

			set {
				if (value == Selected) {
					return;
				}
				_selectedSet(value);
				RaisePropertyChanged(() => Selected);
			}
		}

		public override string ToString() {
			return Label;
		}

		/// <summary>
		/// Lets the owning code notify bindings when the shared selection state changed without
		/// going through Selected.
		/// </summary>
		internal void RaiseSelectedChanged() {
			RaisePropertyChanged(() => Selected);
		}

		readonly Action<bool> _selectedSet;
		readonly Func<bool> _selectedGet;
	}
}
