/*
 * Keeps one set of item settings and mirrors it onto every XRibbonElement copy in SyncElements, so
 * the same item shown in several places stays consistent. The constructor registers the first
 * element through InitializeElement, which copies the current settings onto it. Each change setter
 * afterwards stores the value, returns early if it is unchanged, and pushes it to every copy. The
 * icon-change handler is hooked when the list gains its first element and unhooked when
 * RemoveElement empties it. Icon changes reach the ribbon control through UpdateControls, and
 * GetRibbonControl finds that control from whichever copy is attached to one.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using C1.Framework;
using C1.Win.Ribbon;

#nullable disable
namespace C1.Win.Ribbon;

[EditorBrowsable(EditorBrowsableState.Never)]
public class SharedItem
{
  private string name = string.Empty;
  private string description = string.Empty;
  private string toolTipText = string.Empty;
  private SupportedGroupSizing groupSizing;
  private TextImageRelation imageRelation;
  private bool isVisible = true;
  private bool isEnabled = true;
  private bool showCaption;
  private bool showImage = true;
  private readonly IconSet icons = new IconSet();
  private object tag;
  private int index;
  private bool isChecked = true;
  private bool isParentEnabled = true;
  private bool isDetaching;
  private bool isLocked = true;

  /// <summary>
  /// Every element showing this item; setters iterate it, and the first entry with a ribbon control
  /// decides which control gets updated.
  /// </summary>
  public List<XRibbonElement> SyncElements { get; } = new List<XRibbonElement>();

  /// <summary>
  /// The virtual InitializeElement runs from this constructor, so a subclass override runs before
  /// the subclass constructor body; subclass field initializers have already run by then, so their
  /// defaults are what the first element receives.
  /// </summary>
  internal SharedItem(XRibbonElement element) => this.InitializeElement(element);

  internal event EventHandler MouseEntered;

  internal event EventHandler MouseLeft;

  /// <summary>
  /// These return the delegates currently subscribed, or null when nothing is subscribed, so
  /// callers outside this class can raise the events.
  /// </summary>
  internal EventHandler GetMouseEnterHandler() => this.MouseEntered;

  internal EventHandler GetMouseLeaveHandler() => this.MouseLeft;

  /// <summary>
  /// Is true only while RemoveElement clears the Site of a copy hosted in the quick access toolbar,
  /// and false at all other times.
  /// </summary>
  internal bool IsDetaching
  {
    get => this.isDetaching;
    set => this.isDetaching = value;
  }

  internal string Name
  {
    get => this.name;
    // Null is stored as an empty string, so the getter never returns null.
    set => this.name = value != null ? value : string.Empty;
  }

  internal string Description
  {
    get => this.description;
    set
    {
      // Null becomes empty before the comparison, so setting null on an item whose description is
      // already empty does nothing; a real change goes to each copy's IsFocusable2.
      if (value == null)
        value = string.Empty;
      if (!(this.description != value))
        return;
      this.description = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        syncElement.IsFocusable2 = value;
    }
  }

  internal string ToolTipText
  {
    get => this.toolTipText;
    set
    {
      if (value == null)
        value = string.Empty;
      if (!(this.toolTipText != value))
        return;
      this.toolTipText = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
      {
        // Each copy has IsDropTarget cleared before it receives the new tooltip.
        syncElement.IsDropTarget = false;
        syncElement.ToolTip = value;
      }
    }
  }

  internal bool ShowCaption
  {
    get => this.showCaption;
    set
    {
      if (this.showCaption == value)
        return;
      this.showCaption = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        syncElement.IsBorderDrawn = value;
    }
  }

  internal bool ShowImage
  {
    get => this.showImage;
    set
    {
      if (this.showImage == value)
        return;
      this.showImage = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        syncElement.IsHitTestEnabled = value;
    }
  }

  internal TextImageRelation ImageRelation
  {
    get => this.imageRelation;
    set
    {
      if (this.imageRelation == value)
        return;
      this.imageRelation = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        syncElement.TextImageRelation = value;
    }
  }

  internal SupportedGroupSizing GroupSizing
  {
    get => this.groupSizing;
    set
    {
      if (this.groupSizing == value)
        return;
      this.groupSizing = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        syncElement.SupportedSizing = value;
    }
  }

  internal object Tag
  {
    get => this.tag;
    set => this.tag = value;
  }

  internal int Index
  {
    get => this.index;
    set => this.index = value;
  }

  internal bool IsChecked
  {
    get => this.isChecked;
    set => this.isChecked = value;
  }

  internal bool IsEnabled
  {
    get => this.isEnabled;
    set
    {
      if (this.isEnabled == value)
        return;
      this.isEnabled = value;
      foreach (XRibbonElement syncElement in this.SyncElements)
        syncElement.Enabled = value;
    }
  }

  internal bool IsVisible
  {
    get => this.isVisible;
    set
    {
      if (this.isVisible == value)
        return;
      this.isVisible = value;
      // Each copy's visibility goes through SetSuppressed with the new value and true, rather than
      // through a plain property.
      foreach (XRibbonElement syncElement in this.SyncElements)
        syncElement.SetSuppressed(value, true);
    }
  }

  internal bool IsParentEnabled
  {
    get => this.isParentEnabled;
    // Only SetParentVisibility writes this value; InitializeElement copies it to each new
    // element's IsDisplayed.
    private set => this.isParentEnabled = value;
  }

  internal bool IsEffectivelyVisible
  {
    get
    {
      // Starts true, so an item with no copies, or with only copies that have no owner or sit
      // inside the quick access toolbar, counts as visible.
      bool flag1 = true;
      foreach (XRibbonElement syncElement in this.SyncElements)
      {
        IRibbonItem owner = syncElement.RibbonItem.Owner;
        if (owner == null)
          continue;
        // The owner's ParentVisible is read before the loop below, which moves owner up the chain
        // looking for a RibbonQat2.
        bool parentVisible = owner.ParentVisible;
        for (; owner != null && !(owner is RibbonQat2); owner = owner.Owner)
          ;
        // Only copies outside the toolbar decide the result, and the first visible one ends the
        // search; e.g. a copy in a hidden group followed by one in a shown group gives true, while
        // a lone hidden one gives false.
        if (owner == null)
        {
          flag1 = parentVisible;
          if (parentVisible)
            break;
        }
      }
      return flag1;
    }
  }

  internal bool IsLocked
  {
    get => this.isLocked;
    set => this.isLocked = value;
  }

  internal IconSet Icons => this.icons;

  private void OnIconsChanged(object sender, NotifyCollectionChangedEventArgs e) => this.UpdateControls();

  /// <summary>
  /// Does nothing when no copy is attached to a control. While updating is suppressed it asks for
  /// one full update; otherwise it visits visible copies not owned by the ribbon, clears the owning
  /// group's size cache, and either tells an open drop-down pane to refresh or updates the control
  /// once and stops.
  /// </summary>
  protected void UpdateControls()
  {
    IRibbonControl ribbonControl = this.GetRibbonControl();
    if (ribbonControl == null)
      return;
    if (ribbonControl.UpdatingSuppressed)
    {
      ribbonControl.Update(true, true);
    }
    else
    {
      foreach (XRibbonElement syncElement in this.SyncElements)
      {
        if (syncElement.IsVisible && !syncElement.IsOwnedByRibbon)
        {
          if (syncElement.RibbonItem.Owner is RibbonGroup2 owner)
            owner.XRibbonGroup?.ClearSizeCache();
          RibbonDropDownForm activeElement = syncElement.ActiveElement;
          if (activeElement != null)
          {
            activeElement.RibbonDropDown.DropDownPane.NotifyPaneChange();
          }
          else
          {
            // The second argument is whether this copy sits on the selected tab; the break limits
            // each call to one control update.
            ribbonControl.Update(true, syncElement.IsSelectedTab);
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Each setting is copied to the same element property its setter pushes to, so a new copy
  /// matches the existing ones; subclass overrides set their own properties first and then call
  /// this.
  /// </summary>
  internal virtual void InitializeElement(XRibbonElement element)
  {
    element.SupportedSizing = this.groupSizing;
    element.IsFocusable2 = this.description;
    element.ToolTip = this.toolTipText;
    element.TextImageRelation = this.imageRelation;
    element.Enabled = this.isEnabled;
    element.IsDisplayed = this.IsParentEnabled;
    element.IsBorderDrawn = this.showCaption;
    element.IsHitTestEnabled = this.showImage;
    this.SyncElements.Add(element);
    // The icon handler is hooked only for the first element, so adding more copies never
    // subscribes it twice; RemoveElement unhooks it when the count returns to zero.
    if (this.SyncElements.Count != 1)
      return;
    this.icons.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnIconsChanged);
  }

  internal virtual void RemoveElement(XRibbonElement element)
  {
    // Precondition: element must be in SyncElements; otherwise index stays -1 and RemoveAt throws
    // ArgumentOutOfRangeException.
    int index = -1;
    for (int i = 0; i < this.SyncElements.Count; ++i)
    {
      if (this.SyncElements[i] == element)
      {
        index = i;
        break;
      }
    }
    bool flag = false;
    IRibbonItem ribbonItem;
    // Walks up the owners: reaching the toolbar while the element sits in the toolbar menu stops
    // without detaching, while reaching the toolbar otherwise, or reaching a GroupQatItem, marks
    // the copy for detaching.
    for (ribbonItem = element.RibbonItem.Owner; ribbonItem != null; ribbonItem = ribbonItem.Owner)
    {
      if (ribbonItem is RibbonQat2 && element.IsInQatMenu)
        break;
      if (ribbonItem is RibbonQat2 || ribbonItem is GroupQatItem)
      {
        flag = true;
        break;
      }
    }
    if (flag)
    {
      // IsDetaching is set only around clearing the Site and is reset right after it.
      this.IsDetaching = true;
      ((RibbonItem2) element.RibbonItem).Site = (System.ComponentModel.ISite) null;
      this.IsDetaching = false;
    }
    this.SyncElements.RemoveAt(index);
    if (this.SyncElements.Count != 0)
      return;
    this.icons.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.OnIconsChanged);
  }

  internal void SetParentVisibility(bool visible)
  {
    // Sets IsDisplayed on every copy, asks each RibbonQat2 that directly owns a copy to recompute
    // item visibility, and updates the control only if one of those calls returned true.
    this.IsParentEnabled = visible;
    bool flag = false;
    foreach (XRibbonElement syncElement in this.SyncElements)
    {
      syncElement.IsDisplayed = visible;
      if (syncElement.RibbonItem.Owner is RibbonQat2)
        flag |= ((RibbonQat2) syncElement.RibbonItem.Owner).UpdateQatItemsVisibility(false);
    }
    if (!flag)
      return;
    IRibbonControl ribbonControl = this.GetRibbonControl();
    if (ribbonControl == null)
      return;
    ribbonControl.Update(true);
  }

  private IRibbonControl GetRibbonControl()
  {
    // Returns the first non-null control in list order, or null when the list is empty or no copy
    // is attached.
    IRibbonControl ribbonControl = (IRibbonControl) null;
    for (int index = 0; index < this.SyncElements.Count; ++index)
    {
      ribbonControl = this.SyncElements[index].RibbonItem.RibbonControl;
      if (ribbonControl != null)
        break;
    }
    return ribbonControl;
  }
}
