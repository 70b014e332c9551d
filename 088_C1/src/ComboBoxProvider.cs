/*
 * Describes a combo box to UI Automation as a ComboBox element. While the list is dropped down, it
 * adds the drop-down control's provider to the embedded fragment roots it inherits from the
 * drop-down editor provider. GetFocus walks those roots and returns the drop-down pane when its
 * control has focus. Otherwise it defers to the base focus lookup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Automation.Provider;

internal class ComboBoxProvider : DropDownEditorProvider
{
	private C1.Win.Input.C1ComboBox owner;

	internal ComboBoxProvider(C1.Win.Input.C1ComboBox owner)
		: base(owner)
	{
		this.owner = owner;
	}

	public override object GetPropertyValue(int propertyId)
	{
		if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
		{
			return ControlType.ComboBox.Id;
		}
		return base.GetPropertyValue(propertyId);
	}

	public override IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
	{
		List<IRawElementProviderSimple> list = base.GetEmbeddedFragmentRoots().ToList();
		if (owner.DroppedDown)
		{
			// The null-conditional access means a null entry is added when the combo box has no
			// drop-down control.
			list.Add(owner.DropDownControl?.RawElementProvider);
		}
		return list.ToArray();
	}

	public override IRawElementProviderFragment GetFocus()
	{
		foreach (IRawElementProviderFragment fragment in GetEmbeddedFragmentRoots())
		{
			if (fragment is ContainerFragmentRootProvider)
			{
				bool? focused = owner.DropDownControl?.Focused;
				if (focused.Value)
				{
					return fragment;
				}
			}
		}
		return base.GetFocus();
	}
}
