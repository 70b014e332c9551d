/*
 * Holds one flag for every synced RibbonSeparator2 element. A new element gets the flag when it is
 * initialized, and a real change of MouseEntered writes the new value to each element already
 * synced.
 */
using System.Windows.Forms;
using C1.Win.Ribbon;

internal class RibbonCheckBox2 : SharedItem
{
  private bool suppressWidth;

  internal RibbonCheckBox2(RibbonSeparator2 c)
    : base(c)
  {
  }

  internal override void InitializeElement(XRibbonElement c)
  {
    ((RibbonSeparator2) c).SetSuppressWidth(this.suppressWidth);
    base.InitializeElement(c);
  }

  internal bool MouseEntered
  {
    get => this.suppressWidth;
    set
    {
      if (this.suppressWidth == value)
        return;
      this.suppressWidth = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        ((RibbonSeparator2) syncElement).SetSuppressWidth(value);
    }
  }
}
