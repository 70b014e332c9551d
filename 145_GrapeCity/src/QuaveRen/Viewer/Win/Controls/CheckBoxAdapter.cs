/*
 * Wraps a CheckBox as a bool value: CheckedChanged is passed on to OnContentChanged, SetValueImpl
 * writes Checked only when it differs, and Dispose unhooks the handler.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	internal sealed class CheckBoxAdapter : ControlAdapter<bool>
	{
		private readonly CheckBox _box;
		private readonly bool _ignoreUncheckedState;

		public CheckBoxAdapter(CheckBox box) : this(box, false)
		{
		}

		public CheckBoxAdapter(CheckBox box, bool ignoreUncheckedState)
		{
			if (box == null)
			{
				throw new ArgumentNullException("box");
			}

			_ignoreUncheckedState = ignoreUncheckedState;
			_box = box;

			_box.CheckedChanged += OnCheckedChanged;
		}

		private void OnCheckedChanged(object sender, EventArgs e)
		{
			// With ignoreUncheckedState set, only a change to checked is reported, and unchecking
			// stays silent.
			if (_ignoreUncheckedState && !_box.Checked)
				return;

			OnContentChanged(_box.Checked);
		}

		protected override void SetValueImpl(bool value)
		{
			if (_box.Checked != value)
			{
				_box.Checked = value;
			}
		}

		public override void Dispose()
		{
			_box.CheckedChanged -= OnCheckedChanged;
		}
	}

}
