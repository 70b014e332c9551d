/*
 * Keeps a text value and a pair of bounds for a CollapsibleElement shown in several places, and
 * mirrors them onto every copy in SyncElements. When both bounds are non-zero, each range setter
 * moves the other bound first so that the pair stays ordered.
 */
using C1.Win.Ribbon;

#nullable disable
internal class RangedSharedItem : SharedItem
{
  private int minimum;
  private int maximum;
  private string text = string.Empty;

  internal RangedSharedItem(CollapsibleElement element)
    : base((XRibbonElement) element)
  {
  }

  /// <summary>
  /// The minimum goes to c and the maximum to d, the same members the setters below write, before
  /// the base call registers the element.
  /// </summary>
  internal override void InitializeElement(XRibbonElement element)
  {
    CollapsibleElement collapsibleElement = (CollapsibleElement) element;
    collapsibleElement.Text = this.text;
    collapsibleElement.c = this.minimum;
    collapsibleElement.d = this.maximum;
    base.InitializeElement(element);
  }

  internal string Text
  {
    get => this.text;
    set
    {
      if (!(this.text != value))
        return;
      this.text = value;
      foreach (CollapsibleElement syncElement in this.SyncElements)
        syncElement.Text = value;
    }
  }

  internal int MouseEntered
  {
    get => this.minimum;
    set
    {
      // Negative or unchanged values are ignored, and 0 counts as no limit; e.g. with a maximum of
      // 10, setting 15 first raises the maximum to 15 and then stores the minimum.
      if (this.minimum == value || value < 0)
        return;
      if (value != 0 && this.MouseLeft != 0 && value > this.MouseLeft)
        this.MouseLeft = value;
      this.minimum = value;
      foreach (CollapsibleElement syncElement in this.SyncElements)
        syncElement.c = value;
    }
  }

  internal int MouseLeft
  {
    get => this.maximum;
    set
    {
      if (this.maximum == value || value < 0)
        return;
      // Mirror rule: with minimum 10 and maximum 20, setting 5 first lowers the minimum to 5; that
      // nested call sees no conflict, because 5 is not above the old maximum of 20.
      if (value != 0 && this.MouseEntered != 0 && value < this.MouseEntered)
        this.MouseEntered = value;
      this.maximum = value;
      foreach (CollapsibleElement syncElement in this.SyncElements)
        syncElement.d = value;
    }
  }
}
