/*
 * Ties one radio button to a bool property, where the button represents the value checkedValue.
 * Only checking the button reports a value. A write checks the button when the value equals
 * checkedValue and unchecks it otherwise.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	public class RadioAdapterBool : ControlAdapter<bool>
	{
		private readonly RadioButton _rb;
		private readonly bool _checkedValue;
		
		public RadioAdapterBool(RadioButton rb, bool checkedValue)
		{
			if (rb == null)
				throw new ArgumentNullException(nameof(rb));
			
			_rb = rb;
			_checkedValue = checkedValue;
			rb.CheckedChanged += CbOnCheckedChanged;
		}

		private void CbOnCheckedChanged(object sender, EventArgs args)
		{
			// Unchecking reports nothing, so for two buttons with checkedValue true and false,
			// each reports only when it is selected.
			if (_rb.Checked)
				OnContentChanged(_checkedValue);
		}

		protected override void SetValueImpl(bool value)
		{
			// For example, with checkedValue false, a value of false yields true and checks the
			// button, while a value of true unchecks it.
			value = Equals(value, _checkedValue);

			if (_rb.Checked != value)
					_rb.Checked = value;
		}

		public override void Dispose()
		{
			_rb.CheckedChanged -= CbOnCheckedChanged;
		}
	}
}
