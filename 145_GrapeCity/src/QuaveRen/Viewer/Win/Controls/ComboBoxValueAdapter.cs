using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	internal class ComboBoxValueAdapter<T> : ControlAdapter<T>
	{
		private readonly ComboBox _cb;

		public ComboBoxValueAdapter(ComboBox cb)
		{
			_cb = cb;
			_cb.SelectedValueChanged += ValueChanged;
		}

		private void ValueChanged(object _, EventArgs __)
		{
			// The selected item must be a T; with nothing selected the default of T is passed.
			OnContentChanged(_cb.SelectedItem == null ? default(T) : (T) _cb.SelectedItem);
		}

		protected override void SetValueImpl(T val)
		{
			// Equals compares by value, so re-setting an equal item does not re-raise
			// SelectedValueChanged.
			if (!Equals(val, _cb.SelectedItem))
			{
				_cb.SelectedItem = val;
			}
		}

		public override void Dispose()
		{
			_cb.SelectedValueChanged -= ValueChanged;
		}
	}
}
