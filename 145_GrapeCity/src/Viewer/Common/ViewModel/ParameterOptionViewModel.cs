/*
 * Wraps one choice of a report parameter for display, holding its index, label and value, while
 * selection state is read and written through a getter and setter supplied by the creator rather
 * than stored here. The Selected setter ignores unchanged values, then calls the setter and raises
 * a change notice.
 */
using System;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common;

namespace GrapeCity.Viewer.Common.ViewModel
{
	public class ParameterOptionViewModel : ActiveModel
	{
		private readonly Action<Boolean> _selectedSet;
		private readonly Func<Boolean> _selectedGet;

		internal ParameterOptionViewModel(Int32 index, String label, Func<Boolean> selectedGet, Action<Boolean> selectedSet, object value)
		{
			_selectedSet = selectedSet;
			_selectedGet = selectedGet;
			Label = label;
			Value = value;
			Index = index;
		}

		#region public Int32 Index

		public Int32 Index { get; private set; }

		#endregion

		#region public String Label

		public String Label { get; private set; }

		#endregion

		#region public Object value

		public Object Value { get; private set; }

		#endregion

		#region public Boolean Selected

		public Boolean Selected
		{
			get
			{
				return _selectedGet.Invoke();
			}
			set
			{
				if (value == Selected)
				{
					return;
				}
				_selectedSet.Invoke(value);
				RaisePropertyChanged(() => Selected);
			}
		}
        #endregion

        public override string ToString()
	    {
	        return Label;
	    }

		/// <summary>
		/// ParameterViewModel calls this when the parameter's Values collection changes, since that
		/// change never passes through the Selected setter.
		/// </summary>
		internal void RaiseSelectedChanged()
		{
			RaisePropertyChanged(() => Selected);
		}
	}
}
