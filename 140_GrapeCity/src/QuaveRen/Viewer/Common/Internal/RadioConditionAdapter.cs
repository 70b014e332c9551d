/*
 * Extends the radio-button binding to any type T through two delegates. checkedConverter decides
 * from a T whether the button should be checked, and convertToValue produces the T to report. Only
 * a button that becomes checked reports a value. A write sets Checked to the converter's result
 * when it differs.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	public class RadioConditionAdapter<T> : ControlAdapter<T>
	{
		private readonly RadioButton _rb;
		private readonly Func<T,bool> _checkedConverter;
		private readonly Func<bool, T> _convertToValue;

		public RadioConditionAdapter(RadioButton rb, Func<T,bool> checkedConverter, Func<bool, T> convertToValue)
		{
			_rb = rb ?? throw new ArgumentNullException(nameof(rb));
			_checkedConverter = checkedConverter ?? throw new ArgumentNullException(nameof(checkedConverter));
			_convertToValue = convertToValue ?? throw new ArgumentNullException(nameof(convertToValue));
			rb.CheckedChanged += CbOnCheckedChanged;
		}

		private void CbOnCheckedChanged(object sender, EventArgs args)
		{
			if (!_rb.Checked)
				return;

			// Because the unchecked state returns early above, convertToValue is only ever called
			// with true here.
			var value = _convertToValue(_rb.Checked);
			OnContentChanged(value);
		}

		protected override void SetValueImpl(T value)
		{
			var convertedVal = _checkedConverter(value);

			// An equal state returns early, so Checked is not assigned again.
			if (_rb.Checked == convertedVal) return;
			
			_rb.Checked = convertedVal;
		}

		public override void Dispose()
		{
			_rb.CheckedChanged -= CbOnCheckedChanged;
		}
	}
}
