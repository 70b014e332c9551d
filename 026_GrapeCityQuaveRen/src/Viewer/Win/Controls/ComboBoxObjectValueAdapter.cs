using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	/// <summary>
	/// валуе адаптер для комбобоксов использующих объекты в качестве элементов списка(DisplayMember и ValueMember)
	/// вместо набора текста или объекта
	/// </summary>
	internal class ComboBoxObjectValueAdapter<T> : ControlAdapter<T>
	{
		private readonly ComboBox _cb;

		/// <summary>
		/// For lists bound through DisplayMember and ValueMember, the value is read from
		/// SelectedValue.
		/// </summary>
		public ComboBoxObjectValueAdapter(ComboBox cb)
		{
			_cb = cb;
			_cb.SelectedValueChanged += ValueChanged;
		}

		/// <summary>
		/// With no selection SelectedValue is null and default(T) is reported instead.
		/// </summary>
		private void ValueChanged(object b, object _) => OnContentChanged((T) (_cb.SelectedValue ?? default(T)));

		protected override void SetValueImpl(T val)
		{
			// The check compares against SelectedItem although SelectedValue is written, so it
			// only skips the write when the item object itself equals the value.
			if (!Equals(val, _cb.SelectedItem))
				_cb.SelectedValue = val;
		}

		public override void Dispose()
		{
			_cb.SelectedValueChanged -= ValueChanged;
		}
	}
}
