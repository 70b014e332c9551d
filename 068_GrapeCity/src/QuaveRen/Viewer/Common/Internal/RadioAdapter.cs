/*
 * Binds one radio button to a shared value. Checking the button reports its own value, unchecking
 * it reports nothing, and setting a value checks the button only when the value equals the
 * button's own.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
  public class RadioAdapter : ControlAdapter<object>
  {
    private readonly RadioButton _rb;
    private readonly object _checkedValue;

    public RadioAdapter(RadioButton rb, object checkedValue)
    {
      if (rb == null)
        throw new ArgumentNullException("rb");
      _rb = rb;
      _checkedValue = checkedValue;

      rb.CheckedChanged += CbOnCheckedChanged;
    }

    private void CbOnCheckedChanged(object sender, EventArgs args)
    {
      if (_rb.Checked)
        OnContentChanged(_checkedValue);
    }

    protected override void SetValueImpl(object value)
    {
      // Equals accepts null, so a null value checks a button whose own value is null.
      var val = Equals(value, _checkedValue);
      if (_rb.Checked != val)
        _rb.Checked = val;
    }

    public override void Dispose()
    {
      _rb.CheckedChanged -= CbOnCheckedChanged;
    }
  }
}
