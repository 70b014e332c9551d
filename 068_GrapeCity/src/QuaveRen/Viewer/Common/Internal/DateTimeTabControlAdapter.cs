using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
  /// <summary>
  /// Allow to synchronize TabControl page for dual page (specific date/relative date) DateTime picker
  /// </summary>
  public sealed class DateTimeTabControlAdapter : ControlAdapter<bool>
  {
    /// <summary>
    /// These page indices fix the tab order. The specific-date tab must be first and the
    /// relative-date tab second.
    /// </summary>
    public const int SpecificDatePageIndex = 0;
    public const int RelativeDatePageIndex = 1;

    private readonly TabControl _tabControl;

    /// <summary>
    /// Creates adapter, adapter should be disposed after use (calling this.Dispose() or Dispose(true))
    /// </summary>
    /// <param name="tabControl">Control to operate</param>
    public DateTimeTabControlAdapter(TabControl tabControl)
    {
      if (tabControl == null)
        throw new ArgumentNullException("tabControl");

      _tabControl = tabControl;
      _tabControl.SelectedIndexChanged += TabControlOnSelectedIndexChanged;
    }

    private void TabControlOnSelectedIndexChanged(object sender, EventArgs args)
    {
      // True only on the relative-date tab. Any other index, including -1, reports false.
      bool toRelative = _tabControl.SelectedIndex == 1;
      OnContentChanged(toRelative);
    }

    protected override void SetValueImpl(bool value)
    {
      var val = value ? RelativeDatePageIndex : SpecificDatePageIndex;
      // Returning early when the tab already matches avoids a redundant SelectedIndexChanged.
      if (Equals(_tabControl.SelectedIndex, val))
        return;

      _tabControl.SelectedIndex = val;
    }

    public override void Dispose()
    {
      _tabControl.SelectedIndexChanged -= TabControlOnSelectedIndexChanged;
    }
  }
}
