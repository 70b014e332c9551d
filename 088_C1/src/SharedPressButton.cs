/*
 * Keeps one collapsed state, true at first, for synchronized collapsible groups; setting MouseLeft
 * to a new value copies it to every element, and GetMouseEnterHandler returns the MouseEntered
 * subscribers.
 */
using System;
using C1.Framework;
using C1.Win.Ribbon;

internal class SharedPressButton : SharedItem
{
	internal event EventHandler MouseEntered;

	private bool isCollapsed = true;

	internal SharedPressButton(CollapsibleGroupElement element) : base(element)
	{
	}

	internal bool MouseLeft
	{
		get
		{
			return this.isCollapsed;
		}
		set
		{
			if (this.isCollapsed != value)
			{
				this.isCollapsed = value;
				foreach (XRibbonElement syncElement in base.SyncElements)
				{
					((CollapsibleGroupElement)syncElement).IsCollapsed = value;
				}
			}
		}
	}

	internal EventHandler GetMouseEnterHandler()
	{
		return MouseEntered;
	}
}
