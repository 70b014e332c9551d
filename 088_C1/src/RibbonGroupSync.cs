/*
 * Keeps one set of group settings and mirrors it onto every XRibbonGroup copy in Groups, so a
 * group shown on a tab, in the quick access toolbar or behind a group button stays consistent. The
 * constructor registers the first copy, later copies go through ApplyGroupProperties, and
 * RemoveGroup takes copies out. Each change setter stores the value, returns if it is unchanged
 * and pushes it to every copy; KeyTip and KeyTipSuffix are upper-cased first. Icon changes update
 * the control only when some copy is hosted in the toolbar or behind a group button. SetVisible
 * passes visibility on to those hosting buttons before refreshing control state.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using C1.Framework;
using C1.Win.Ribbon;

#nullable disable
internal class RibbonGroupSync
{
  private string caption = string.Empty;
  private string text = string.Empty;
  private string keyTip = string.Empty;
  private string keyTipSuffix = string.Empty;
  private string description = string.Empty;
  private string toolTipText = string.Empty;
  private object tag;
  private int index;
  private IconSet icons = new IconSet();
  private bool isLocked;
  private bool isCollapsed = true;
  private bool isPinned;
  private bool isEnabled = true;
  private bool isVisible = true;
  private bool showInQat = true;
  private bool showIcon = true;
  private bool removing;
  private int level;
  private bool showLabels = true;
  /// <summary>
  /// All copies of the group; the first one with a ribbon control supplies the control used for
  /// updates.
  /// </summary>
  internal List<XRibbonGroup> Groups = new List<XRibbonGroup>();

  internal event EventHandler DialogLauncherClicked;

  internal event EventHandler MouseEntered;

  internal event EventHandler MouseLeft;

  /// <summary>
  /// The first copy is added directly without ApplyGroupProperties, so the icon handler is
  /// hooked for it here; Groups already holds one entry afterwards.
  /// </summary>
  internal RibbonGroupSync(XRibbonGroup group)
  {
    this.Groups.Add(group);
    this.icons.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnIconsChanged);
  }

  internal void ApplyGroupProperties(XRibbonGroup group)
  {
    // Each field goes to the same group property its setter writes, so a new copy matches the
    // existing ones; e.g. keyTip goes to ExpandedText and isLocked to ButtonVisible.
    group.Text = this.text;
    group.ExpandedText = this.keyTip;
    group.CollapsedText = this.keyTipSuffix;
    group.ToolTipText = this.description;
    group.KeyTip = this.toolTipText;
    group.ButtonVisible = this.isLocked;
    group.ButtonEnabled = this.isCollapsed;
    group.IsLocked = this.isPinned;
    group.Enabled = this.isEnabled;
    group.Visible = this.isVisible;
    this.Groups.Add(group);
    // The constructor has already added one copy, so this hooks the icon handler only after
    // RemoveGroup has emptied the list and this is the first copy again.
    if (this.Groups.Count != 1)
      return;
    this.icons.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OnIconsChanged);
  }

  internal void RemoveGroup(XRibbonGroup group)
  {
    // Precondition: group must be in Groups; otherwise index stays -1 and RemoveAt throws
    // ArgumentOutOfRangeException.
    int index = -1;
    for (int i = 0; i < this.Groups.Count; ++i)
    {
      if (this.Groups[i] == group)
      {
        index = i;
        break;
      }
    }
    IRibbonItem ribbonItem = group.RibbonItem;
    // Only a copy owned by a GroupQatItem has its Site cleared, with Removing set to true just for
    // that step.
    if (ribbonItem.Owner is GroupQatItem)
    {
      this.removing = true;
      ((RibbonGroup2) ribbonItem).Site = (System.ComponentModel.ISite) null;
      this.removing = false;
    }
    // When the last copy leaves, the icon handler is unhooked; ApplyGroupProperties hooks it again
    // for the next first copy.
    this.Groups.RemoveAt(index);
    if (this.Groups.Count != 0)
      return;
    this.icons.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.OnIconsChanged);
  }

  internal bool Removing
  {
    get => this.removing;
    set => this.removing = value;
  }

  internal string Caption
  {
    get => this.caption;
    // Null is stored as empty; Caption is kept here and not pushed to any copy.
    set => this.caption = value != null ? value : string.Empty;
  }

  internal bool ShowLabels
  {
    get => this.showLabels;
    set
    {
      if (this.showLabels == value)
        return;
      this.showLabels = value;
      // ShowLabels drives each copy's AllowCollapsedGalleries.
      foreach (XRibbonGroup xribbonGroup in this.Groups)
        xribbonGroup.AllowCollapsedGalleries = value;
    }
  }

  internal int Level
  {
    get => this.level;
    set
    {
      if (this.level == value)
        return;
      this.level = value;
      // Level drives each copy's LayoutOffset.
      foreach (XRibbonGroup xribbonGroup in this.Groups)
        xribbonGroup.LayoutOffset = value;
    }
  }

  internal string Text
  {
    get => this.text;
    set
    {
      // Null is not replaced, so it is stored and pushed as is; after the change each copy redraws
      // its group button through RefreshGroupButton.
      if (!(this.text != value))
        return;
      this.text = value;
      foreach (XRibbonGroup xribbonGroup in this.Groups)
      {
        xribbonGroup.Text = value;
        xribbonGroup.RefreshGroupButton();
      }
    }
  }

  internal string KeyTip
  {
    get => this.keyTip;
    set
    {
      // Null becomes empty and other values are upper-cased with the current culture before the
      // comparison, so setting "h" when the key tip is already "H" changes nothing.
      value = value != null ? value.ToUpper(System.Globalization.CultureInfo.CurrentCulture) : string.Empty;
      if (!(this.keyTip != value))
        return;
      this.keyTip = value;
      foreach (XRibbonGroup xribbonGroup in this.Groups)
        xribbonGroup.ExpandedText = value;
    }
  }

  internal string KeyTipSuffix
  {
    get => this.keyTipSuffix;
    set
    {
      // Uses the same normalisation as KeyTip; the suffix drives each copy's CollapsedText.
      value = value != null ? value.ToUpper(System.Globalization.CultureInfo.CurrentCulture) : string.Empty;
      if (!(this.keyTipSuffix != value))
        return;
      this.keyTipSuffix = value;
      foreach (XRibbonGroup xribbonGroup in this.Groups)
        xribbonGroup.CollapsedText = value;
    }
  }

  internal string Description
  {
    get => this.description;
    set
    {
      if (!(this.description != value))
        return;
      this.description = value;
      foreach (XRibbonGroup xribbonGroup in this.Groups)
        xribbonGroup.ToolTipText = value;
    }
  }

  internal string ToolTipText
  {
    get => this.toolTipText;
    set
    {
      if (!(this.toolTipText != value))
        return;
      this.toolTipText = value;
      foreach (XRibbonGroup xribbonGroup in this.Groups)
      {
        // The tooltip text is written to each copy's KeyTip, and then the group button is
        // refreshed.
        xribbonGroup.KeyTip = value;
        xribbonGroup.RefreshGroupButton();
      }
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

  /// <summary>
  /// ShowIcon and ShowInQat are only stored here and are not pushed to copies.
  /// </summary>
  internal bool ShowIcon
  {
    get => this.showIcon;
    set => this.showIcon = value;
  }

  internal IconSet Icons => this.icons;

  private void OnIconsChanged(object sender, NotifyCollectionChangedEventArgs e) => this.RefreshIfHosted();

  /// <summary>
  /// Refreshes the control only when at least one copy sits in the toolbar or behind a group
  /// button, and only if some copy is attached to a control.
  /// </summary>
  private void RefreshIfHosted()
  {
    bool flag = false;
    foreach (XRibbonGroup group in this.Groups)
      flag |= RibbonGroupSync.IsInQatOrGroupButton(group);
    if (!flag)
      return;
    IRibbonControl control = this.GetRibbonControl();
    if (control == null)
      return;
    control.Update(true);
  }

  private static bool IsInQatOrGroupButton(XRibbonGroup group)
  {
    if (group.RibbonItem.Owner is GroupQatItem)
      return true;
    // A group inside a drop-down pane belongs to a group button when the pane's OwnerDropDown is
    // an XRibbonGroupButton.
    return group.Parent is XRibbonDropDownPane parent && parent.OwnerDropDown is XRibbonGroupButton;
  }

  internal bool IsLocked
  {
    get => this.isLocked;
    set
    {
      if (this.isLocked == value)
        return;
      this.isLocked = value;
      foreach (XRibbonGroup xribbonGroup in this.Groups)
        xribbonGroup.ButtonVisible = value;
    }
  }

  internal bool IsCollapsed
  {
    get => this.isCollapsed;
    set
    {
      if (this.isCollapsed == value)
        return;
      this.isCollapsed = value;
      foreach (XRibbonGroup xribbonGroup in this.Groups)
        xribbonGroup.ButtonEnabled = value;
    }
  }

  internal bool IsPinned
  {
    get => this.isPinned;
    set
    {
      if (this.isPinned == value)
        return;
      this.isPinned = value;
      foreach (XRibbonGroup xribbonGroup in this.Groups)
        xribbonGroup.IsLocked = value;
    }
  }

  internal bool IsEnabled
  {
    get => this.isEnabled;
    set
    {
      if (this.isEnabled == value)
        return;
      this.isEnabled = value;
      foreach (XRibbonGroup xribbonGroup in this.Groups)
        xribbonGroup.Enabled = value;
    }
  }

  /// <summary>
  /// Read-only here; only SetVisible changes it.
  /// </summary>
  internal bool IsVisible => this.isVisible;

  internal bool ParentVisible
  {
    get
    {
      // Starts true, so a group with no copy under a tab counts as visible; otherwise the first
      // tab whose ParentVisible is true ends the loop, and if none is true the last tab found
      // decides.
      bool flag1 = true;
      foreach (XRibbonGroup xribbonGroup in this.Groups)
      {
        IRibbonItem ribbonItem;
        for (ribbonItem = xribbonGroup.RibbonItem; ribbonItem != null && !(ribbonItem is RibbonTabItem); ribbonItem = ribbonItem.Owner)
          ;
        if (ribbonItem != null)
        {
          bool flag2 = ribbonItem.ParentVisible;
          flag1 = flag2;
          if (flag2)
            break;
        }
      }
      return flag1;
    }
  }

  internal bool ShowInQat
  {
    get => this.showInQat;
    set => this.showInQat = value;
  }

  /// <summary>
  /// Stores visibility, applies it to every copy and to the button hosting that copy in the toolbar
  /// or in a group button drop-down, and lets each toolbar recompute which items show.
  /// </summary>
  internal void SetVisible(bool visible)
  {
    this.isVisible = visible;
    bool flag = false;
    foreach (XRibbonGroup group in this.Groups)
    {
      group.Visible = visible;
      GroupQatItem owner = group.RibbonItem.Owner as GroupQatItem;
      if (owner != null)
      {
        owner.XRibbonQatGroupButton.Visible = visible;
        if (owner.Parent is RibbonQat2)
          flag |= ((RibbonQat2) owner.Parent).UpdateQatItemsVisibility(false);
      }
      else if (group.Parent is XRibbonDropDownPane && ((XRibbonDropDownPane) group.Parent).OwnerDropDown is XRibbonGroupButton ownerDropDown)
        ownerDropDown.Visible = visible;
    }
    RibbonControl2 control = this.GetRibbonControl() as RibbonControl2;
    // No state refresh happens while the control is initializing, or when no copy has a
    // RibbonControl2.
    if (control == null || control.Initializing)
      return;
    // A full UpdateState(true) follows only if some toolbar reported a change.
    if (flag)
      control.UpdateState(true);
    // Only the first copy owned by a tab counts: if that tab is the selected one the control state
    // is refreshed, and in either case the loop stops there.
    foreach (XRibbonGroup xribbonGroup in this.Groups)
    {
      RibbonTabItem owner = xribbonGroup.RibbonItem.Owner as RibbonTabItem;
      if (owner == null)
        continue;
      if (owner != control.SelectedTab)
        break;
      control.UpdateState(false, true);
      break;
    }
  }

  /// <summary>
  /// These return the current subscribers, or null when there are none, so callers outside this
  /// class can raise the events.
  /// </summary>
  internal EventHandler GetDialogLauncherClickHandler() => this.DialogLauncherClicked;

  internal EventHandler GetMouseEnterHandler() => this.MouseEntered;

  internal EventHandler GetMouseLeaveHandler() => this.MouseLeft;

  /// <summary>
  /// Returns the first non-null control in list order, or null when no copy is attached to one.
  /// </summary>
  private IRibbonControl GetRibbonControl()
  {
    IRibbonControl ribbonControl = (IRibbonControl) null;
    for (int index = 0; index < this.Groups.Count; ++index)
    {
      ribbonControl = this.Groups[index].RibbonItem.RibbonControl;
      if (ribbonControl != null)
        break;
    }
    return ribbonControl;
  }
}
