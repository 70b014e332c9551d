/*
 * Adapts a DateTimePicker to object values: changes report the picker's DateTime, and writing null
 * shows the configured substitute date instead.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	internal class DateTimePickerAdapter : ControlAdapter<object>
	{
		private readonly DateTimePicker _control;
		private readonly DateTime _nullValueSubstiute;

		public DateTimePickerAdapter(DateTimePicker control, DateTime nullValue)
		{
			_control = control;
			_nullValueSubstiute = nullValue;
			_control.ValueChanged += ValueChangedHandler;
		}

		private void ValueChangedHandler(object _, object __)
		{
			OnContentChanged(_control.Value);
		}

		protected override void SetValueImpl(object value)
		{
			try
			{

				_control.Value = value == null ? _nullValueSubstiute : (DateTime)value;
			}
			catch (InvalidCastException)
			{
				// A value that is not a DateTime also falls back to the substitute date.
				_control.Value = _nullValueSubstiute;
			}
		}

		public override void Dispose()
		{
			_control.ValueChanged -= ValueChangedHandler;
		}
	}
}
