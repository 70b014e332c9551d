/*
 * Exposes the split button's drop-down list to UI Automation as a List element whose only
 * supported pattern is Scroll. The constructor snapshots the view's bounds, vertical scroll
 * percent and view size, so later change events can report both old and new values. It also builds
 * one ScrollableListItemProvider per content-panel child. Initialize hooks the view and panel
 * events and Dispose unhooks the same set, each guarded so a repeated call does nothing, and
 * ChildrenModified rebuilds the item list. Navigation takes siblings from the fragment root's
 * embedded roots and children from this provider's own items.
 */
using System;
using C1.Win.Accessibility;
using C1.Win.Input.UIAutomation;
using DrawingRect = System.Drawing.Rectangle;
using FormsScrollBars = System.Windows.Forms.ScrollBars;
using System.Windows.Automation.Provider;
using System.Windows.Automation;
using System.Collections.Generic;

internal class DropDownListProvider : UiaControl, IRawElementProviderFragmentRoot
	 , IRawElementProviderFragment, IRawElementProviderSimple, IScrollProvider
{
	private SplitDropDownForm _root;
	private SplitDropDownView _tree;
	/// <summary>
	/// The last values seen. Each change handler swaps in the current value and reports the stored
	/// one as the old value, so these fields must be seeded before any event fires.
	/// </summary>
	private DrawingRect _prevLocation;
	private double _prevVerticalScrollPercent;
	private double _prevVerticalViewSize;

	public override IRawElementProviderFragmentRoot FragmentRoot
	{
		get
		{
			// Null when no form is attached; otherwise the cast to DropDownForm2 reaches the
			// form's RawElementProvider.
			return (IRawElementProviderFragmentRoot)((DropDownForm2)_root)?.RawElementProvider;
		}
	}

	private List<ScrollableListItemProvider> _items;
	internal DropDownListProvider(SplitDropDownView control, SplitDropDownForm root) : base(control)
	{
		SplitDropDownView treePanel = control;

		_tree = treePanel;
		_root = root;
		_prevLocation = treePanel.Bounds;
		_prevVerticalScrollPercent = treePanel.GetVerticalScrollPercent();
		_prevVerticalViewSize = treePanel.GetVerticalScrollSize();
		SetupItemList();
	}

	/// <summary>
	/// Rebuilds the item providers from scratch, unsubscribing the existing ones before the list is
	/// cleared so none keeps listening. If Children is null, i &lt; null is false and the list
	/// stays empty. A child that is not a LabeledButtonElement is passed on as null, and i is the
	/// item's position in the panel.
	/// </summary>
	private void SetupItemList()
	{
		if (_items == null)
			_items = new List<ScrollableListItemProvider>();
		foreach (var item in _items)
			item.Unsubscribe();
		_items.Clear();
		var children = (_root.DropDownElement.ContentPanel as SplitContentPanel).Children;
		for (int i = 0; i < children?.Count; i++)
		{
			var item = new ScrollableListItemProvider(children[i] as LabeledButtonElement, (SplitButtonControl)_root.DropDownOwner, i);
			item.Subscribe();
			_items.Add(item);
		}
	}

	/// <summary>
	/// Subscribes once, because Initialized turns a second call into a no-op. Resize and
	/// LocationChanged share one handler since the handler reports Bounds. ClientSizeChanged shares
	/// the scroll-size handler.
	/// </summary>
	public override void Initialize()
	{
		if (Initialized)
			return;
		_tree.LocationChanged += OnChangedLocation;
		_tree.Resize += OnChangedLocation;
		_tree.ScrollBarsChanged += Tree_ScrollBarsChanged;
		_tree.ScrollSizeChanged += Tree_ScrollSizeChanged;
		_tree.ClientSizeChanged += Tree_ScrollSizeChanged;
		_tree.Scroll += Tree_Scroll;
		_tree.ControlAdded += Tree_ControlAddRemove;
		_tree.ControlRemoved += Tree_ControlAddRemove;
		(_root.DropDownElement.ContentPanel as SplitContentPanel).ChildrenModified += OnItemsChanged;
		base.Initialize();
	}

	/// <summary>
	/// Removes exactly the handlers Initialize added, including the panel's ChildrenModified, then
	/// unsubscribes every item before the base disposal runs.
	/// </summary>
	public override void Dispose()
	{
		if (Disposed)
			return;
		_tree.LocationChanged -= OnChangedLocation;
		_tree.Resize -= OnChangedLocation;
		_tree.ScrollBarsChanged -= Tree_ScrollBarsChanged;
		_tree.ScrollSizeChanged -= Tree_ScrollSizeChanged;
		_tree.ClientSizeChanged -= Tree_ScrollSizeChanged;
		_tree.Scroll -= Tree_Scroll;
		_tree.ControlAdded -= Tree_ControlAddRemove;
		_tree.ControlRemoved -= Tree_ControlAddRemove;
		(_root.DropDownElement.ContentPanel as SplitContentPanel).ChildrenModified -= OnItemsChanged;
		foreach (var item in _items)
			item.Unsubscribe();
		_items.Clear();
		base.Dispose();
	}

	private void OnItemsChanged(object sender, EventArgs e)
	{
		SetupItemList();
	}

	/// <summary>
	/// Reports the change from the stored percent to the current one. A scroll from 0 to 50 raises
	/// VerticalScrollPercent with old value 0 and new value 50, then keeps 50 for the next event.
	/// </summary>
	private void Tree_Scroll(object sender, FormsScrollBars e)
	{
		var prev = _prevVerticalScrollPercent;
		_prevVerticalScrollPercent = _tree.GetVerticalScrollPercent();
		UiAutomationExt.RaiseUiaEvent(this, new AutomationPropertyChangedEventArgs(
			ScrollPatternIdentifiers.VerticalScrollPercentProperty, prev, _prevVerticalScrollPercent));
	}

	private void Tree_ScrollSizeChanged(object sender, EventArgs e)
	{
		var prev = _prevVerticalViewSize;
		_prevVerticalViewSize = _tree.GetVerticalScrollSize();
		UiAutomationExt.RaiseUiaEvent(this, new AutomationPropertyChangedEventArgs(
			ScrollPatternIdentifiers.VerticalViewSizeProperty, prev, _prevVerticalViewSize));
	}

	/// <summary>
	/// No old value is stored here, so the old VerticallyScrollable is reported as the opposite of
	/// the current one.
	/// </summary>
	private void Tree_ScrollBarsChanged(object sender, EventArgs e)
	{
		UiAutomationExt.RaiseUiaEvent(this, new AutomationPropertyChangedEventArgs(
			ScrollPatternIdentifiers.VerticallyScrollableProperty,
			!VerticallyScrollable, VerticallyScrollable));
	}

	private void OnChangedLocation(object sender, EventArgs e)
	{
		var prev = _prevLocation;
		_prevLocation = _tree.Bounds;
		UiAutomationExt.RaiseUiaEvent(this, new AutomationPropertyChangedEventArgs(
			AutomationElementIdentifiers.BoundingRectangleProperty,
			prev.ToDouble(), _prevLocation.ToDouble()));
	}

	/// <summary>
	/// Any child control added or removed is reported only as a structure change, with no item
	/// detail.
	/// </summary>
	private void Tree_ControlAddRemove(object sender, System.Windows.Forms.ControlEventArgs e)
	{
		UiAutomationExt.RaiseUiaEvent(this, AutomationElementIdentifiers.StructureChangedEvent, null);
	}

	/// <summary>
	/// The Selection pattern is explicitly declined; only Scroll is served, by this object itself.
	/// </summary>
	public override object GetPatternProvider(int patternId)
	{
		if (patternId == SelectionPatternIdentifiers.Pattern.Id)
			return null;

		if (patternId == ScrollPatternIdentifiers.Pattern.Id)
			return this;

		return null;
	}

	public override object GetPropertyValue(int propertyId)
	{
		if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
			return ControlType.List.Id;

		return base.GetPropertyValue(propertyId);
	}

	/// <summary>
	/// ToArray returns a snapshot, so a later rebuild by SetupItemList does not change an array
	/// already handed out.
	/// </summary>
	public override System.Windows.Automation.Provider.IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
	{
		var items = _items.ToArray();
		return items;
	}

	/// <summary>
	/// Finds this provider's position among the root's embedded fragments to resolve siblings,
	/// while children come from this provider's own items. With root fragments [A, this, B],
	/// NextSibling gives B and PreviousSibling gives A. With no items, FirstChild and LastChild
	/// return null.
	/// </summary>
	public override System.Windows.Automation.Provider.IRawElementProviderFragment
		Navigate(System.Windows.Automation.Provider.NavigateDirection direction)
	{
		var prevRoots = ((IRawElementProviderFragment)FragmentRoot).GetEmbeddedFragmentRoots();
		var roots = GetEmbeddedFragmentRoots();
		int index = 0;
		for (; index < prevRoots.Length; index++)
		{
			if (prevRoots[index] == this)
				break;
		}
		switch (direction)
		{
			case NavigateDirection.Parent:
				return FragmentRoot;
			case NavigateDirection.NextSibling:
				if (index + 1 >= prevRoots.Length)
					return null;
				return (IRawElementProviderFragment)prevRoots[index + 1];
			case NavigateDirection.PreviousSibling:
				if (index <= 0)
					return null;
				return (IRawElementProviderFragment)prevRoots[index - 1];
			case NavigateDirection.FirstChild:
				if (roots.Length == 0)
					return null;
				return (IRawElementProviderFragment)roots[0];
			case NavigateDirection.LastChild:
				if (roots.Length == 0)
					return null;
				return (IRawElementProviderFragment)roots[roots.Length - 1];
		}
		return null;
	}

	/// <summary>
	/// Items are hit-tested first in list order, and the first whose rectangle holds the point
	/// wins. A point inside the list but on no item returns the list itself, and a point outside
	/// returns null.
	/// </summary>
	public IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
	{
		var roots = GetEmbeddedFragmentRoots();
		foreach (IRawElementProviderFragment item in roots)
		{
			if (item.BoundingRectangle.Contains(x, y))
				return item;
		}

		if (!BoundingRectangle.Contains(x, y))
			return null;
		return this;
	}

	/// <summary>
	/// Returns the first item that reports IsSelected, or null when none does.
	/// </summary>
	public IRawElementProviderFragment GetFocus()
	{
		var roots = GetEmbeddedFragmentRoots();
		foreach (ComboBoxItemProvider item in roots)
		{
			if (item.IsSelected)
				return item;
		}
		return null;
	}

	/// <summary>
	/// Focuses the first item when there is one; with no items nothing happens.
	/// </summary>
	public override void SetFocus()
	{
		var roots = GetEmbeddedFragmentRoots();
		if (roots.Length > 0)
			(roots[0] as ComboBoxItemProvider).SetFocus();
	}

	/// <summary>
	/// Horizontal scrolling is not supported: these properties report false and 0, and horizontal
	/// arguments below are ignored.
	/// </summary>
	public bool HorizontallyScrollable
	{
		get
		{
			return false;
		}
	}

	public double HorizontalScrollPercent
	{
		get
		{
			return 0;
		}
	}

	public double HorizontalViewSize
	{
		get
		{
			return 0;
		}
	}

	/// <summary>
	/// Maps the vertical amount to ScrollVertical, whose first argument is true for decrements and
	/// second argument true for small steps. NoAmount and every horizontal amount do nothing.
	/// </summary>
	public void Scroll(ScrollAmount horizontalAmount, ScrollAmount verticalAmount)
	{
		switch (verticalAmount)
		{
			case ScrollAmount.LargeIncrement:
				_tree.ScrollVertical(false, false);
				break;
			case ScrollAmount.SmallIncrement:
				_tree.ScrollVertical(false, true);
				break;
			case ScrollAmount.LargeDecrement:
				_tree.ScrollVertical(true, false);
				break;
			case ScrollAmount.SmallDecrement:
				_tree.ScrollVertical(true, true);
				break;
			case ScrollAmount.NoAmount:
				break;
		}
	}

	/// <summary>
	/// Only the vertical percent is applied.
	/// </summary>
	public void SetScrollPercent(double horizontalPercent, double verticalPercent)
	{
		_tree.PercentScrollVertical(verticalPercent);
	}

	/// <summary>
	/// True when the view shows a vertical scroll bar, either alone or together with the horizontal
	/// one.
	/// </summary>
	public bool VerticallyScrollable
	{
		get
		{
			return _tree.ScrollBars == System.Windows.Forms.ScrollBars.Vertical
				|| _tree.ScrollBars == System.Windows.Forms.ScrollBars.Both;
		}
	}

	public double VerticalScrollPercent
	{
		get
		{
			return _tree.GetVerticalScrollPercent();
		}
	}

	public double VerticalViewSize
	{
		get
		{
			return _tree.GetVerticalScrollSize();
		}
	}
}
