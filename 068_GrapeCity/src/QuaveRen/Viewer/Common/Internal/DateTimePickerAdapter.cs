/*
 * Binds a date picker to an untyped value. It reports the picker's date on every change and shows
 * a substitute date when the value is null.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
  public class DateTimePickerAdapter : ControlAdapter<object>
  {
    private readonly DateTimePicker _control;
    private readonly DateTime _nullValueSubstiute;

    public DateTimePickerAdapter(DateTimePicker control, DateTime nullValue)
    {
      _control = control;
      _nullValueSubstiute = nullValue;
      _control.ValueChanged += ValueChangedHandler;
    }

    private void ValueChangedHandler(object a, object __)
    {
      OnContentChanged(_control.Value);
    }

    protected override void SetValueImpl(object value)
    {
      try
      {
        // A null value, or a value that is not a DateTime such as a string, shows the substitute
        // date instead. For the second case the unboxing cast throws InvalidCastException, which
        // is caught below.
        _control.Value = (value == null) ? _nullValueSubstiute : (DateTime)value;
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
