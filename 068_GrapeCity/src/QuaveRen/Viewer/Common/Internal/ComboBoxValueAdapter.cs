using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
  /// <summary>
  /// Allow to synchronize combobox value with supplied Value 
  /// </summary>
  /// <typeparam name="T">Type to operate, mostly need to match combobox value type</typeparam>
  public class ComboBoxValueAdapter<T> : ControlAdapter<T>
  {
    private readonly ComboBox _cb;

    /// <summary>
    /// Creates adapter, adapter should be disposed after use (calling this.Dispose() or Dispose(true))
    /// </summary>
    /// <param name="cb">Control to operate</param>
    public ComboBoxValueAdapter(ComboBox cb)
    {
      _cb = cb;
      _cb.SelectedValueChanged += ValueChanged;
    }

    private void ValueChanged(object a, EventArgs __)
    {
      // SelectedItem becomes null when nothing is selected. The default of T is passed then, as the
      // cast would fail for a non-nullable value type T.
      OnContentChanged(_cb.SelectedItem == null ? default(T) : (T)_cb.SelectedItem);
    }

    protected override void SetValueImpl(T val)
    {
      // Skipping an equal item keeps SelectedValueChanged from firing again and echoing the value
      // back.
      if (!Equals(val, _cb.SelectedItem))
        _cb.SelectedItem = val;
    }

    [DebuggerStepThrough]
    public override void Dispose()
    {
      // Without unhooking, the combobox keeps referencing the adapter after disposal.
      _cb.SelectedValueChanged -= ValueChanged;
    }
  }
}
