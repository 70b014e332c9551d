/*
 * ToolStripButtonAdapter turns a click into a value read by a caller-supplied function and hands
 * writes to a caller-supplied action, keeping no state of its own. RadioAdapter ties one
 * RadioButton of a group to one value: checking it reports that value, and writing a value checks
 * it only when the value equals that value.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	internal sealed class ToolStripButtonAdapter<T> : ControlAdapter<T>
	{
		private readonly ToolStripButton _button;
		private readonly Func<ToolStripButton, T> _getValue;
		private readonly Action<T> _setValue;

		public ToolStripButtonAdapter(ToolStripButton button, Func<ToolStripButton, T> getValue, Action<T> setValue)
		{
			_getValue = getValue;
			_setValue = setValue;
			_button = button;

			_button.Click += OnBtnClick;
		}

		private void OnBtnClick(object sender, EventArgs e)
		{
			OnContentChanged(_getValue(_button));
		}

		protected override void SetValueImpl(T value)
		{
			_setValue(value);
		}

		public override void Dispose()
		{
			_button.Click -= OnBtnClick;
		}
	}

	internal class RadioAdapter : ControlAdapter<object>
	{

		private readonly RadioButton _rb;
		private readonly object _checkedValue;

		public RadioAdapter(RadioButton rb, object checkedValue)
		{
			if (rb == null) { throw new ArgumentNullException("rb"); }
			_rb = rb;
			_checkedValue = checkedValue;

			rb.CheckedChanged+= CbOnCheckedChanged;
		}

		private void CbOnCheckedChanged(object sender, EventArgs args)
		{
			// Unchecking is not reported, so in a group only the newly checked button raises a
			// change.
			if (_rb.Checked)
			{
				OnContentChanged(_checkedValue);
			}
		}

		protected override void SetValueImpl(object value)
		{
			// object.Equals also handles null: with a null checkedValue, writing null checks the
			// button.
			var check = object.Equals(value, _checkedValue);
			if (_rb.Checked != check)
			{
				_rb.Checked = check;
			}
		}

		public override void Dispose()
		{
			_rb.CheckedChanged -= CbOnCheckedChanged;
		}
	}
}
