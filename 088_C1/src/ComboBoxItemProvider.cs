/*
 * Exposes one drop-down list entry to UI Automation as a selectable, scrollable ListItem. Its
 * parent, fragment root, host and selection container are all the items list view of the editor's
 * drop-down form. Its siblings come from that view's embedded roots. Subscribe turns item bounds
 * changes and list scrolling into BoundingRectangle change events, and turns editor selection
 * changes into ElementSelected. Select and ScrollIntoView pass client requests back to the editor
 * and the list.
 */
using C1.Win.Accessibility;
using C1.Win.Input;
using C1.Win.Util;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Automation;
using System.Windows.Forms;

#nullable disable 
internal class ComboBoxItemProvider : 
  ElementProviderBase,
  ISelectionItemProvider,
  IScrollItemProvider
{
  private ComboBoxItem _item;
  /// <summary>
  /// Items list of the editor's drop-down form, read once in the constructor. Subscribe,
  /// Unsubscribe, Navigate, ScrollIntoView and BoundingRectangle all use it.
  /// </summary>
  private ComboItemsListView _scrollProvider;
  private LabeledButtonElement _element;
  private C1.Win.Input.C1ComboBox _editor;
  /// <summary>
  /// Position of the entry. It serves as the UIA runtime id and is compared with the editor's
  /// SelectedIndex in IsSelected.
  /// </summary>
  private int _id;

  internal ComboBoxItemProvider(
    ComboBoxItem item,
    C1.Win.Input.C1ComboBox editor,
    LabeledButtonElement element,
    int id)
    : base(element, item.DisplayText)
  {
    this._item = item;
    this._scrollProvider = editor.ComboBoxDropDownForm?.ItemsList;
    this._editor = editor;
    this._id = id;
    this._element = element;
  }

  internal override void Subscribe()
  {
    if (this.IsSubscribed)
      return;
    this._element.BoundsChanged += new EventHandler<BoundsChangedEventArgs>(this.OnElementBoundsChanged);
    this._editor.SelectedItemChanged += new EventHandler(this.OnEditorSelectedItemChanged);
    this._scrollProvider.Scroll += new EventHandler<ScrollBars>(this.OnScrollProviderScroll);
    base.Subscribe();
  }

  internal override void Unsubscribe()
  {
    if (this.IsUnsubscribed)
      return;
    this._element.BoundsChanged -= new EventHandler<BoundsChangedEventArgs>(this.OnElementBoundsChanged);
    this._editor.SelectedItemChanged -= new EventHandler(this.OnEditorSelectedItemChanged);
    this._scrollProvider.Scroll -= new EventHandler<ScrollBars>(this.OnScrollProviderScroll);
    base.Unsubscribe();
  }

  private void OnScrollProviderScroll(object sender, ScrollBars e)
  {
    // The old value is left null; the new value is the scroll-adjusted rectangle from
    // BoundingRectangle.
    UiAutomationExt.RaiseUiaEvent((IRawElementProviderSimple) this, new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.BoundingRectangleProperty, (object) null, (object) UiAutomationExt.ToDouble(this.BoundingRectangle)));
  }

  private void OnElementBoundsChanged(object sender, EventArgs e)
  {
    UiAutomationExt.RaiseUiaEvent((IRawElementProviderSimple) this, new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.BoundingRectangleProperty, (object) null, (object) UiAutomationExt.ToDouble(this.BoundingRectangle)));
  }

  private void OnEditorSelectedItemChanged(object sender, EventArgs e)
  {
    // Called on every item provider for any selection change; only the entry that became
    // selected raises the event. SelectedItem is compared, as SelectedIndex may still hold the
    // previous entry while this event is raised.
    if (this._editor.SelectedItem != this._item)
      return;
    UiAutomationExt.RaiseUiaEvent((IRawElementProviderSimple) this, SelectionItemPattern.ElementSelectedEvent, (AutomationEventArgs) null);
  }

  public override object GetPatternProvider(int patternId) => patternId == SelectionItemPatternIdentifiers.Pattern.Id ? (object) this : (patternId != ScrollItemPatternIdentifiers.Pattern.Id ? (object) null : (object) this);

  public override object GetPropertyValue(int propertyId) => !(propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id) ? base.GetPropertyValue(propertyId) : (object) ControlType.ListItem.Id;

  /// <summary>
  /// 3 is the UIA append-runtime-id value, so UIA puts the host's runtime id in front and entries
  /// differ only by _id.
  /// </summary>
  public override int[] GetRuntimeId() => new int[2]
  {
    3,
    this._id
  };

  public override IRawElementProviderFragment Navigate(NavigateDirection direction)
  {
    IRawElementProviderSimple[] embeddedFragmentRoots = ((IRawElementProviderFragment) (object) ((AutomationView) this._scrollProvider).RawElementProvider).GetEmbeddedFragmentRoots();
    // The entry is found by reference in the form's item map, and the same index is then used on
    // the list view's roots. This relies on both being in the same order.
    List<ComboBoxItem> list = this._editor.ComboBoxDropDownForm?.ItemMap.GetItems().ToList<ComboBoxItem>();
    switch (direction)
    {
      case NavigateDirection.Parent:
        return (IRawElementProviderFragment) (object) ((AutomationView) this._scrollProvider).RawElementProvider;
      case NavigateDirection.NextSibling:
        for (int index = 0; index < list.Count; ++index)
        {
          if (list[index] == this._item)
          {
            // For example, the entry at index 2 of 5, with 5 roots, gets roots[3]. The last entry,
            // or an index beyond the roots, gets null.
            if (index == list.Count - 1 || index + 1 >= embeddedFragmentRoots.Length)
              return (IRawElementProviderFragment) null;
            return (IRawElementProviderFragment) embeddedFragmentRoots[index + 1];
          }
        }
        return (IRawElementProviderFragment) null;
      case NavigateDirection.PreviousSibling:
        for (int index = 0; index < list.Count; ++index)
        {
          if (list[index] == this._item)
          {
            if (index == 0 || index - 1 >= embeddedFragmentRoots.Length)
              return (IRawElementProviderFragment) null;
            return (IRawElementProviderFragment) embeddedFragmentRoots[index - 1];
          }
        }
        return (IRawElementProviderFragment) null;
      default:
        return (IRawElementProviderFragment) null;
    }
  }

  /// <summary>
  /// Selection goes through the editor, whose SelectedItemChanged then raises ElementSelected from
  /// the matching provider.
  /// </summary>
  public void Select() => this._editor.SetSelectedItem(this._item);

  public void AddToSelection()
  {
  }

  public void RemoveFromSelection()
  {
  }

  public void ScrollIntoView() => this._scrollProvider.ScrollIntoView((C1.Framework.Element) this._element);

  public override Rect BoundingRectangle
  {
    get
    {
      Rect boundingRectangle = base.BoundingRectangle;
      // The base rectangle is shifted vertically by the list's scroll position. For example, a
      // base Y of 100 with a ScrollPosition.Y of -60 gives Y 40. X, width and height are
      // unchanged.
      return new Rect(boundingRectangle.X, boundingRectangle.Y + this._scrollProvider.ScrollPosition.Y, boundingRectangle.Width, boundingRectangle.Height);
    }
  }

  /// <summary>
  /// This compares by index, while the selection handler compares by item.
  /// </summary>
  public bool IsSelected => this._editor.SelectedIndex == this._id;

  public IRawElementProviderSimple SelectionContainer => ((AutomationView) this._scrollProvider).RawElementProvider;

  public override IRawElementProviderSimple HostRawElementProvider => ((AutomationView) this._scrollProvider).RawElementProvider;

  public override IRawElementProviderFragmentRoot FragmentRoot => (IRawElementProviderFragmentRoot) (object) ((AutomationView) this._scrollProvider).RawElementProvider;
}
