using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	internal class NudValueAdapter : ControlAdapter<decimal>
	{
		private readonly NumericUpDown _cb;

		public NudValueAdapter(NumericUpDown cb)
		{
			_cb = cb;
			_cb.ValueChanged += ValueChanged;
		}

		private void ValueChanged(object a, EventArgs __)
		{
			OnContentChanged(_cb.Value);
		}

		/// <summary>
		/// The write is skipped when the value is unchanged, so ValueChanged does not re-fire.
		/// </summary>
		protected override void SetValueImpl(decimal val)
		{
			try
			{
				// A value outside Minimum..Maximum throws and is swallowed, leaving the control's
				// current value in place.
				if (val != _cb.Value)
					_cb.Value = val;
			}
			catch (ArgumentOutOfRangeException)
			{
				// user enter non valid value, for example empty string.
				// we should show value user entered and show error message for it
				// so, ignore this exception here
			}
		}

		[DebuggerStepThrough]
		public override void Dispose()
		{
			_cb.ValueChanged -= ValueChanged;
		}
	}
}
