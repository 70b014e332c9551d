/*
 * A check button inside a BackstageTabElement, which every handler casts Parent to; it forwards
 * clicks, check changes, and pressed and hot state to that parent. A left press sets isMouseDown.
 * While it is set, moves make hot and pressed follow the pointer, and the release clicks only over
 * the button.
 */
using System;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

internal class BackstageTabButton : CheckButtonElement
{
	private bool isMouseDown;

	protected override void OnClick()
	{
		((BackstageTabElement)Parent).OnClickInternal();
	}

	protected override void OnCheckedChanged()
	{
		((BackstageTabElement)Parent).InvalidateLayout();
	}

	public override void OnMouseLeaveHover(EventArgs e)
	{
		// Leaving clears pressed but not isMouseDown, so moving back in presses again.
		IsPressed = false;
	}

	public override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove(e);
		if (isMouseDown)
		{
			bool over = RibbonHelpers.IsMouseOver(this);
			IsHot = IsPressed = over;
		}
	}

	protected override void OnStateChanged(Element.ElementFlags flags)
	{
		base.OnStateChanged(flags);
		BackstageTabElement owner = (BackstageTabElement)Parent;
		if (IsPressed ^ ((flags & Element.ElementFlags.Pressed) == Element.ElementFlags.Pressed))
		{
			owner.IsPressed = IsPressed;
			owner.RefreshPressedState();
		}
		if (IsHot ^ ((flags & Element.ElementFlags.Hot) == Element.ElementFlags.Hot))
		{
			owner.IsHot = IsHot;
			owner.UpdateHotState();
			if (IsHot)
			{
				// A newly hot tab clears hot on every sibling XRibbonButton other than the owner.
				foreach (Element sibling in owner.Parent.Children)
				{
					if (sibling is XRibbonButton && sibling != owner)
					{
						((XRibbonButton)sibling).Button.IsHot = false;
					}
				}
			}
		}
	}

	public override void OnMouseDown(MouseEventArgs e)
	{
		BackstageTabElement owner = (BackstageTabElement)Parent;
		if (IsEnabled && IsHot)
		{
			if (e.Button == MouseButtons.Left)
			{
				owner.GetForegroundWindow();
				isMouseDown = true;
			}
			base.OnMouseDown(e);
		}
		// The right button reaches the owner even when disabled or not hot.
		if (e.Button == MouseButtons.Right)
		{
			owner.BeginMouseDown(e);
		}
	}

	public override void OnMouseUp(MouseEventArgs e)
	{
		if (!IsEnabled)
		{
			Element enabledParent = RibbonHelpers.GetEnabledParent(this);
			if (enabledParent != null)
			{
				enabledParent.IsHot = true;
			}
		}
		else if (IsHot && e.Button == MouseButtons.Left && isMouseDown)
		{
			if (RibbonHelpers.IsMouseOver(this))
			{
				OnClick();
			}
			IsPressed = false;
		}
		// A left release always ends the press. Only a right release reaches the parent's
		// HandleMouseUp.
		if (e.Button == MouseButtons.Left)
		{
			isMouseDown = false;
			return;
		}
		if (e.Button == MouseButtons.Right)
		{
			((XRibbonElement)Parent).HandleMouseUp(e);
		}
	}

	public override void OnMouseLostCapture(MouseEventArgs e)
	{
		if (isMouseDown)
		{
			IsPressed = false;
			isMouseDown = false;
		}
	}

	public BackstageTabButton()
	{
	}
}
