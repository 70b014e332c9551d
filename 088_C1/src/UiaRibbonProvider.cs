using System.Collections;
using System.Collections.Generic;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using C1.Win.Ribbon;

/// <summary>
/// The UI Automation root of a ribbon: the ribbon's window answers WM_GETOBJECT with it, and its children are the tabs and
/// toolbars the ribbon lists (RibbonControl2's InnerItems). It also makes the automation items of a collection of ribbon
/// items (a group's, the QAT's), each after what the item can do: split button, combo box, toggle button, button, check
/// box, text box, a container of items, or plain text.
/// </summary>
internal class UiaRibbonProvider : UiaItemContainer
{
	internal UiaRibbonProvider(RibbonControl2 ribbon)
		: base(null, ribbon, ribbon, ribbon)
	{
	}

	protected override int UiaControlType => ControlType.Pane.Id;

	/// <summary>
	/// Makes the automation items of the visible items of the collection, under the given parent, and remembers each on its
	/// item (AccessibilityItem).
	/// </summary>
	internal static List<UiaItem> GetItems(UiaItem parent, IEnumerable items, Control itemControl)
	{
		List<UiaItem> list = new List<UiaItem>();
		UiaItemContainer container = (UiaItemContainer)parent;
		foreach (RibbonItem2 item in items)
		{
			if (!item.Visible)
				continue;
			ISupportUia element = item.XRibbonElement as ISupportUia;
			UiaItem uiaItem;
			if (item is IUiaSplitButton splitButton && item is ISupportUiaContainer splitItems)
				uiaItem = new UiaSplitButton(container, element, splitItems, splitButton, null, itemControl);
			else if (item is IUiaComboBox comboBox && item is ISupportUiaContainer comboItems)
				uiaItem = new UiaComboBox(container, element, comboItems, comboBox, item as IValueProvider, null, itemControl);
			else if (item is IUiaToggleButton toggleButton)
				uiaItem = new UiaToggleButton(container, element, toggleButton, null, itemControl);
			else if (item is IUiaButton button)
				uiaItem = new UiaButton(container, element, button, null, itemControl);
			else if (item is IToggleProvider checkBox)
				uiaItem = new UiaCheckBox(container, element, checkBox, null, itemControl);
			else if (item is IUiaEdit edit)
				uiaItem = new UiaEdit(container, element, edit, null, itemControl);
			else if (item is ISupportUiaContainer innerItems)
				uiaItem = new UiaGroup(container, element, innerItems, null, itemControl);
			else
				uiaItem = new UiaText(container, element, null, itemControl);
			item.AccessibilityItem = uiaItem;
			list.Add(uiaItem);
		}
		return list;
	}

	/// <summary>
	/// The automation children of a container of ribbon items (ISupportUiaContainer.InnerItems).
	/// </summary>
	internal static IEnumerable<UiaItem> InnerItems(UiaItem parent, IEnumerable items, Control itemControl)
	{
		return GetItems(parent, items, itemControl);
	}
}
