/*
 * Binds a DateTimePicker to an object value: changes in the picker are reported as a boxed
 * DateTime, and incoming values are written back with a fixed substitute date standing in for
 * null.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    internal  class DateTimePickerAdapter : ControlAdapter<object>
    {
        private readonly DateTimePicker _control;
        private readonly DateTime _nullValueSubstiute;

        public DateTimePickerAdapter(DateTimePicker control, DateTime nullValue)
        {
            _control = control;
            this._nullValueSubstiute = nullValue;
            _control.ValueChanged += ValueChangedHandler;
        }

        private void ValueChangedHandler(object b, object _) => OnContentChanged(_control.Value);

        protected override void SetValueImpl(object value)
        {
            try
            {
              // Null, or any value that is not a boxed DateTime (the cast throws), shows the
              // substitute date instead.
              _control.Value = value == null ? _nullValueSubstiute : (DateTime)value;
            }
            catch (InvalidCastException)
            {
                _control.Value = _nullValueSubstiute;
            }
        }

        public override void Dispose()
        {
            _control.ValueChanged -= ValueChangedHandler;
        }
    }
}
