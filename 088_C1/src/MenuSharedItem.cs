/*
 * Extends the shared drop-down settings with menu-specific ones and mirrors each onto every
 * XRibbonMenu in SyncElements. Setters skip unchanged values, clamp the width values, and push the
 * result to each copy. InitializeElement copies the stored values onto a new menu before passing
 * it to the base InitializeElement.
 */
using C1.Win.Ribbon;

#nullable disable
internal class MenuSharedItem : SharedDropDown
{
  private int minimumWidth;
  private int maximumWidth;
  private bool isHeld;
  private ItemSize itemSizing;
  private string text = string.Empty;
  private bool arrowVisible = true;
  private bool isDropDownAllowed = true;

  internal MenuSharedItem(XRibbonMenu menu)
    : base(menu)
  {
  }

  /// <summary>
  /// Every element passed here must be an XRibbonMenu, or the cast throws InvalidCastException; the
  /// foreach loops below cast each entry the same way.
  /// </summary>
  internal override void InitializeElement(XRibbonElement element)
  {
    XRibbonMenu xribbonMenu = (XRibbonMenu) element;
    xribbonMenu.Text = this.text;
    xribbonMenu.MinimumWidth = this.minimumWidth;
    xribbonMenu.MaximumWidth = this.maximumWidth;
    ((XRibbonDropDownBase) xribbonMenu).IsHeld = this.isHeld;
    xribbonMenu.ArrowVisible = this.arrowVisible;
    xribbonMenu.IsDropDownAllowed = this.isDropDownAllowed;
    base.InitializeElement(element);
  }

  /// <summary>
  /// Stores the drop-down permission flag and pushes it to each menu's IsDropDownAllowed.
  /// </summary>
  internal bool MouseEntered
  {
    get => this.isDropDownAllowed;
    set
    {
      if (this.isDropDownAllowed == value)
        return;
      this.isDropDownAllowed = value;
      foreach (XRibbonMenu syncElement in this.SyncElements)
        syncElement.IsDropDownAllowed = value;
    }
  }

  internal string Text
  {
    get => this.text;
    set
    {
      // Null is not replaced here, so it is stored and pushed to the menus as is.
      if (!(this.text != value))
        return;
      this.text = value;
      foreach (XRibbonMenu syncElement in this.SyncElements)
        syncElement.Text = value;
    }
  }

  /// <summary>
  /// The item sizing value is stored and pushed to each menu's ItemSizing.
  /// </summary>
  internal ItemSize MouseLeft
  {
    get => this.itemSizing;
    set
    {
      if (this.itemSizing == value)
        return;
      this.itemSizing = value;
      foreach (XRibbonMenu syncElement in this.SyncElements)
        syncElement.ItemSizing = value;
    }
  }

  /// <summary>
  /// Values above 2000 are capped at 2000 before the comparison, and the result is stored in
  /// minimumWidth and sent to each menu's MinimumWidth; e.g. 2500 becomes 2000.
  /// </summary>
  internal int MaximumWidth
  {
    get => this.minimumWidth;
    set
    {
      if (value > 2000)
        value = 2000;
      if (this.minimumWidth == value)
        return;
      this.minimumWidth = value;
      foreach (XRibbonMenu syncElement in this.SyncElements)
        syncElement.MinimumWidth = value;
    }
  }

  /// <summary>
  /// Negative values become 0, and the result is stored in maximumWidth and sent to each menu's
  /// MaximumWidth; e.g. -5 becomes 0.
  /// </summary>
  internal int UpperCaseText
  {
    get => this.maximumWidth;
    set
    {
      if (value < 0)
        value = 0;
      if (this.maximumWidth == value)
        return;
      this.maximumWidth = value;
      foreach (XRibbonMenu syncElement in this.SyncElements)
        syncElement.MaximumWidth = value;
    }
  }

  /// <summary>
  /// Holds the held state; the cast to XRibbonDropDownBase reaches each menu's IsHeld.
  /// </summary>
  internal bool ToolTipText
  {
    get => this.isHeld;
    set
    {
      if (this.isHeld == value)
        return;
      this.isHeld = value;
      foreach (XRibbonMenu syncElement in this.SyncElements)
        ((XRibbonDropDownBase) syncElement).IsHeld = value;
    }
  }

  /// <summary>
  /// Drives each menu's ArrowVisible.
  /// </summary>
  internal bool ShowCaption
  {
    get => this.arrowVisible;
    set
    {
      if (this.arrowVisible == value)
        return;
      this.arrowVisible = value;
      foreach (XRibbonMenu syncElement in this.SyncElements)
        syncElement.ArrowVisible = value;
    }
  }
}
