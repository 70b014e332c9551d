/*
 * Adapts one RadioButton to a bool: every CheckedChanged, on or off, reports the new Checked
 * state, and SetValueImpl writes Checked only when it differs.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	internal sealed class RadioButtonAdapter : ControlAdapter<bool>
	{
		private readonly RadioButton _button;

		public RadioButtonAdapter(RadioButton button)
		{
			if (button == null)
			{
				throw new ArgumentNullException("button");
			}

			_button = button;

			_button.CheckedChanged += OnCheckedChanged;
		}

		protected override void SetValueImpl(bool value)
		{
			if (_button.Checked != value)
			{
				_button.Checked = value;
			}
		}

		public override void Dispose()
		{
			_button.CheckedChanged -= OnCheckedChanged;
		}

		private void OnCheckedChanged(object sender, EventArgs e)
		{
			OnContentChanged(_button.Checked);
		}
	}
}
