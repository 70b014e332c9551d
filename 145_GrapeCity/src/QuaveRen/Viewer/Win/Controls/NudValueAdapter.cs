/*
 * Adapts a NumericUpDown to decimal values, reporting each ValueChanged and writing back only
 * values that differ.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	internal class NudValueAdapter : ControlAdapter<decimal>
	{
		private readonly NumericUpDown _cb;

		public NudValueAdapter(NumericUpDown cb)
		{
			_cb = cb;
			_cb.ValueChanged += ValueChanged;
		}

		private void ValueChanged(object _, EventArgs __)
		{
			OnContentChanged(_cb.Value);
		}

		protected override void SetValueImpl(decimal val)
		{
			// A value outside Minimum..Maximum throws here and is dropped, leaving the control as
			// it was.
			try
			{
				if (val != _cb.Value)
				{
					_cb.Value = val;
				}
			}
			catch (ArgumentOutOfRangeException)
			{
			}
		}

		public override void Dispose()
		{
			_cb.ValueChanged -= ValueChanged;
		}
	}
}
