/*
 * Serves as the automation view for a split drop-down list. It reports the vertical scroll
 * position and size, and builds a DropDownListProvider from itself and its owning form.
 */
using C1.Framework;
using C1.Win.Input.UIAutomation;

#nullable disable

internal class SplitDropDownView : AutomationView
{
  private SplitDropDownForm owner;

  public SplitDropDownView(SplitDropDownForm owner)
  {
    this.owner = owner;
    this.Name = "SplitDropDownXView";
  }

  internal double GetVerticalScrollPercent() => (double) ScrollableControl.GetScrollPercent(this.Handle, WM_VSCROLL);

  internal double GetVerticalScrollSize() => (double) this.GetScrollSize(WM_VSCROLL);

  protected override UiaControl CreateAutomationControl() => (UiaControl) new DropDownListProvider(this, this.owner);
}
