/*
 * Binds one radio button to a shared object value: the button stands for its own checked value and
 * reports it when it becomes checked.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	internal class RadioAdapter : ControlAdapter<object>
	{
		private readonly RadioButton _rb;
		private readonly Object _checkedValue;

		public RadioAdapter(RadioButton rb, object checkedValue)
		{
			_rb = rb ?? throw new ArgumentNullException(nameof(rb));
			_checkedValue = checkedValue;
			rb.CheckedChanged += CbOnCheckedChanged;
		}

		private void CbOnCheckedChanged(object sender, EventArgs args)
		{
			// Unchecking is not reported, so within a group only the newly checked button's value
			// is sent.
			if (_rb.Checked)
				OnContentChanged(_checkedValue);
		}

		protected override void SetValueImpl(object value)
		{
			// Any other value, including null unless the checked value is null, unchecks the
			// button.
			var isChecked = Equals(value, _checkedValue);
			if (_rb.Checked != isChecked)
				_rb.Checked = isChecked;
		}

		public override void Dispose()
		{
			_rb.CheckedChanged -= CbOnCheckedChanged;
		}
	}
}
