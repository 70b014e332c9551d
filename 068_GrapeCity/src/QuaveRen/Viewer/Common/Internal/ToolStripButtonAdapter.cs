/*
 * Binds a toolbar button to a value through two delegates supplied by the caller. Each click reads
 * the value from the button with the getter and reports it. Setting a value passes it straight to
 * the setter, with no equality check.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
  public sealed class ToolStripButtonAdapter<T> : ControlAdapter<T>
  {
    private readonly ToolStripButton _button;
    private readonly Func<ToolStripButton, T> _getValue;
    private readonly Action<T> _setValue;

    public ToolStripButtonAdapter(ToolStripButton button, Func<ToolStripButton, T> getValue, Action<T> setValue)
    {
      _getValue = getValue;
      _setValue = setValue;
      _button = button;

      _button.Click += OnBtnClick;
    }

    private void OnBtnClick(object sender, EventArgs e)
    {
      OnContentChanged(_getValue.Invoke(_button));
    }

    protected override void SetValueImpl(T value)
    {
      _setValue.Invoke(value);
    }

    [DebuggerStepThrough]
    public override void Dispose()
    {
      _button.Click -= OnBtnClick;
    }
  }
}
