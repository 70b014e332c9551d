using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
  /// <summary>
  /// Allow to synchronize combobox value with supplied Value 
  /// </summary>
  /// <typeparam name="T">Type to operate, mostly need to match combobox value type</typeparam>
  internal class ComboBoxObjectValueAdapter<T> : ControlAdapter<T>
  {
    private readonly ComboBox _cb;

    /// <summary>
    /// Creates adapter, adapter should be disposed after use (calling this.Dispose() or Dispose(true))
    /// </summary>
    /// <param name="cb">Control to operate</param>
    public ComboBoxObjectValueAdapter(ComboBox cb)
    {
      _cb = cb;
      _cb.SelectedValueChanged += ValueChanged;
    }

    private void ValueChanged(object a, EventArgs __)
    {
      // When SelectedValue is null, default(T) is reported instead. For example, an int T reports
      // 0.
      OnContentChanged((T)(_cb.SelectedValue ?? default(T)));
    }

    protected override void SetValueImpl(T val)
    {
      // The comparison is made against SelectedItem while the write goes to SelectedValue. With a
      // ValueMember set, these can differ and the write can repeat.
      if (!Equals(val, _cb.SelectedItem))
        _cb.SelectedValue = val;
    }

    [DebuggerStepThrough]
    public override void Dispose()
    {
      _cb.SelectedValueChanged -= ValueChanged;
    }
  }
}
