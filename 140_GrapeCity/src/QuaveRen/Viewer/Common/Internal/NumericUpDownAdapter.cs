/*
 * Binds a NumericUpDown's Value to a decimal. Each ValueChanged event is reported, and an incoming
 * value is written back only when it differs from the current one.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	internal class NumericUpDownAdapter : ControlAdapter<Decimal>
	{
		private readonly NumericUpDown _cb;
		public NumericUpDownAdapter(NumericUpDown cb)
		{
			_cb = cb;
			_cb.ValueChanged += ValueChanged;
		}

		private void ValueChanged(object sender, EventArgs e)
		{
			OnContentChanged(_cb.Value);
		}

		protected override void SetValueImpl(decimal val)
		{
			// The Value setter throws ArgumentOutOfRangeException outside Minimum..Maximum.
			// Catching it leaves the control at its current value; for example, 150 against a
			// Maximum of 100 changes nothing.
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
