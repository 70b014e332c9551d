using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	/// <summary>
	/// The list items themselves are the values, compared and set through SelectedItem.
	/// </summary>
	internal class ComboBoxValueAdapter<T> : ControlAdapter<T>
	{
		private readonly ComboBox _cb;

		public ComboBoxValueAdapter(ComboBox cb)
		{
			_cb = cb;
			_cb.SelectedValueChanged += ValueChanged;
		}

		/// <summary>
		/// The direct cast throws if the selected item is not a T; with nothing selected the
		/// default of T is passed.
		/// </summary>
		private void ValueChanged(object b, object _) => OnContentChanged(_cb.SelectedItem == null ? default(T) : (T)_cb.SelectedItem);

		protected override void SetValueImpl(T val)
		{
			// Skips the write when the item is already selected, so no extra change event comes
			// back.
			if (!Equals(val, _cb.SelectedItem))
				_cb.SelectedItem = val;
		}

		public override void Dispose()
		{
			_cb.SelectedValueChanged -= ValueChanged;
		}
	}
}
