/*
 * Exposes a button control to UI Automation as an invokable Button element. Initialize subscribes
 * to the button's Click event, so each click raises the Invoke pattern's Invoked event, whether
 * the user clicks or an automation client calls Invoke. Dispose removes that handler. Both are
 * guarded by the base class's Initialized and Disposed flags, so repeat calls do nothing.
 */
using System;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using C1.Win.Accessibility;
using C1.Win.Input.Base;
using C1.Win.Input.UIAutomation;

internal class ButtonControlProvider : UiaControl, IInvokeProvider
{
	internal C1ButtonControl button;

	internal ButtonControlProvider(C1ButtonControl owner)
		: base(owner)
	{
		button = owner;
	}

	public override void Initialize()
	{
		if (!base.Initialized)
		{
			button.Click += ownerButtonClick;
			base.Initialize();
		}
	}

	public override void Dispose()
	{
		if (!base.Disposed)
		{
			button.Click -= ownerButtonClick;
			base.Dispose();
		}
	}

	private void ownerButtonClick(object sender, EventArgs e)
	{
		UiAutomationExt.RaiseUiaEvent(this, InvokePatternIdentifiers.InvokedEvent, null);
	}

	public override object GetPatternProvider(int patternId)
	{
		if (patternId == InvokePatternIdentifiers.Pattern.Id)
		{
			return this;
		}
		return null;
	}

	public override object GetPropertyValue(int propertyId)
	{
		if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
		{
			return ControlType.Button.Id;
		}
		return base.GetPropertyValue(propertyId);
	}

	void IInvokeProvider.Invoke()
	{
		button.PerformClick();
	}
}
