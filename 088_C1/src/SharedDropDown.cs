/*
 * Keeps the drop-down alignment and element text for a shared item and copies changes onto each
 * XRibbonDropDownBase in SyncElements. InitializeElement copies both values onto an element before
 * SharedItem's own initialization runs. Two public event accessors store subscriptions in private
 * delegate fields, and the Get... methods return those fields.
 */
using C1.Win.Ribbon;
using System;
using System.Globalization;
using System.Windows.Forms;

internal class SharedDropDown : SharedItem
{
	private DropDownAlignment alignment;

	private string elementText = string.Empty;

	// Events
	private EventHandler DropDown;
	private EventHandler DropDownClosed;

	public event EventHandler MouseEntered
	{
		add { this.DropDown += value; }
		remove { this.DropDown -= value; }
	}

	public event EventHandler MouseLeft
	{
		add { this.DropDownClosed += value; }
		remove { this.DropDownClosed -= value; }
	}

	#region "Constructor"
	internal SharedDropDown(XRibbonDropDownBase dropDown) : base(dropDown)
	{
	}
	#endregion

	internal override void InitializeElement(XRibbonElement element)
	{
		// The cast throws unless the element is an XRibbonDropDownBase.
		XRibbonDropDownBase XRibbonDropDownBase = (XRibbonDropDownBase)element;
		XRibbonDropDownBase.Alignment = this.alignment;
		XRibbonDropDownBase.ElementText = this.elementText;
		base.InitializeElement(element);
	}

	internal DropDownAlignment Alignment
	{
		get
		{
			return this.alignment;
		}
		set
		{
			if (this.alignment != value)
			{
				this.alignment = value;
				foreach (XRibbonElement XRibbonElement in base.SyncElements)
				{
					((XRibbonDropDownBase)XRibbonElement).Alignment = value;
				}
			}
		}
	}

	internal string UpperCaseText
	{
		get
		{
			return this.elementText;
		}
		set
		{
			// Null becomes an empty string; other text is upper-cased with the current culture
			// before the comparison, e.g. "jan" becomes "JAN", so setting "abc" when "ABC" is
			// stored changes nothing.
			if (value != null)
			{
				value = value.ToUpper(CultureInfo.CurrentCulture);
			}
			else
			{
				value = string.Empty;
			}
			if (this.elementText != value)
			{
				this.elementText = value;
				foreach (XRibbonElement XRibbonElement in base.SyncElements)
				{
					((XRibbonDropDownBase)XRibbonElement).ElementText = value;
				}
			}
		}
	}

	internal EventHandler GetMouseEnterHandler() { return this.DropDown; }

	internal EventHandler GetMouseLeaveHandler() { return this.DropDownClosed; }

}
