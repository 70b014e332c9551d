/*
 * Represents the open combo drop-down form as a Pane in the UI Automation tree. It sits between
 * the combo box's element, which is its fragment root, and the items list's provider, which is its
 * only possible embedded child. The constructor captures the list provider once. Hit testing,
 * focus queries and SetFocus are passed to it, and Dispose disposes it along with this pane.
 * Navigate finds this pane's position among the combo box's embedded roots to answer sibling
 * moves.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using C1.Win.Input.UIAutomation;

internal class ContainerFragmentRootProvider : UiaControl, IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple
{
	private ComboDropDownForm owner;

	private C1.Win.Input.C1ComboBox comboBox;

	private ListAutomationProvider popupUiaControl;

	internal ContainerFragmentRootProvider(ComboDropDownForm owner, C1.Win.Input.C1ComboBox comboBox)
		: base(owner)
	{
		this.owner = owner;
		this.comboBox = comboBox;
		ComboItemsListView itemsList = this.owner.ItemsList;
		if (itemsList != null && itemsList.RawElementProvider != null)
		{
			// The cast expects the items list's provider to be a ListAutomationProvider. If the
			// list or its provider is absent, popupUiaControl stays null and every member that
			// delegates to it returns null, an empty array or nothing.
			popupUiaControl = (ListAutomationProvider)itemsList.RawElementProvider;
		}
	}

	public override void Dispose()
	{
		if (!base.Disposed)
		{
			if (popupUiaControl != null)
			{
				popupUiaControl.Dispose();
			}
			base.Dispose();
		}
	}

	public override object GetPatternProvider(int patternId)
	{
		return null;
	}

	public override object GetPropertyValue(int propertyId)
	{
		if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
		{
			return ControlType.Pane.Id;
		}
		return base.GetPropertyValue(propertyId);
	}

	public override IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
	{
		if (popupUiaControl != null)
		{
			// The list provider is the only child this pane can report.
			return new IRawElementProviderSimple[1] { popupUiaControl };
		}
		return new IRawElementProviderSimple[0];
	}

	public override IRawElementProviderFragment Navigate(NavigateDirection direction)
	{
		IRawElementProviderSimple[] embeddedFragmentRoots = FragmentRoot.GetEmbeddedFragmentRoots();
		int num = 0;
		// If this pane is not among the roots, num ends equal to the array length. NextSibling
		// then returns null, and PreviousSibling returns the last root when there is one.
		while (num < embeddedFragmentRoots.Length && embeddedFragmentRoots[num] != this)
		{
			num++;
		}
		switch (direction)
		{
		case NavigateDirection.Parent:
			return FragmentRoot;
		case NavigateDirection.NextSibling:
			if (embeddedFragmentRoots.Length <= num + 1)
			{
				return null;
			}
			return (IRawElementProviderFragment)embeddedFragmentRoots[num + 1];
		case NavigateDirection.PreviousSibling:
			if (num <= 0)
			{
				return null;
			}
			return (IRawElementProviderFragment)embeddedFragmentRoots[num - 1];
		default:
			return null;
		}
	}

	public IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
	{
		// Points outside the list's bounding rectangle give null instead of being passed on.
		if (popupUiaControl != null && popupUiaControl.BoundingRectangle.Contains(x, y))
		{
			return popupUiaControl.ElementProviderFromPoint(x, y);
		}
		return null;
	}

	public IRawElementProviderFragment GetFocus()
	{
		if (popupUiaControl != null)
		{
			return popupUiaControl.GetFocus();
		}
		return null;
	}

	public override void SetFocus()
	{
		popupUiaControl?.SetFocus();
	}

	public override IRawElementProviderFragmentRoot FragmentRoot
	{
		get
		{
			// The combo box's automation element is cast to a fragment root, so Parent navigation
			// and sibling lookup both use it.
			return (IRawElementProviderFragmentRoot)(object)comboBox.UiaElement;
		}
	}

	public override Rect BoundingRectangle
	{
		get
		{
			Rectangle bounds = owner.Bounds;
			// The form's Bounds are copied field by field into the WPF Rect type that UI
			// Automation expects.
			return new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		}
	}
}
