/*
 * Places the tab-pages popup under the ribbon's tab strip and moves its tooltips. The height is
 * the style's content-area constant for the current view mode plus the tab-pages area margins. The
 * width is the ribbon's width, capped by a positive TabPopupWidth.
 */
using System.Windows.Forms;
using System.Drawing;
using C1.Framework;
using C1.Win.Ribbon;

class TabPagesPopupLayout : RibbonDropDownForm
{
	public TabPagesPopupLayout(DropDownOwner2 item)
		: base(item)
	{
		CanActivate = true;
		IsEnterBlocked = true;
	}

	protected override void PositionPopup(ref int x, ref int y, ref int w, ref int h, Rectangle r1)
	{
		View.AutoSizeElement = AutoSizeElement.Both;
		RibbonControl2 ric = (RibbonControl2)RibbonDropDown.RibbonItem.RibbonControl;

		w = ric.Width;
		if (ric.ViewMode == ViewMode.Simplified)
			h = LogicalToDeviceUnits(ric.RibbonStyle.ConstSet[StyleConst.SimplifiedContentAreaHeight]);
		else
			h = LogicalToDeviceUnits(ric.RibbonStyle.ConstSet[StyleConst.ContentAreaHeight]);

		h += ric.RootElement.StyleSet[XRibbonStyles.TabPagesArea].Margins.Height;

		Rectangle recDisplay = System.Windows.Forms.Screen.FromControl(ric).WorkingArea;

		Rectangle tabBounds = ric.GetBounds(ric.RootElement.TabStripDock);
		tabBounds = ric.RectangleToScreen(tabBounds);

		// When the ribbon has a parent, the horizontal span comes from the ribbon's own screen
		// bounds instead of the tab strip's.
		if (ric.Parent != null)
		{
			Rectangle rrr = ric.Parent.RectangleToScreen(ric.Bounds);
			tabBounds.X = rrr.X;
			tabBounds.Width = rrr.Width;
		}

		if (!RibbonDropDown.IsRightToLeft)
		{
			x = tabBounds.X;
			if (ric.TabPopupWidth > 0 && ric.TabPopupWidth < w)
				w = ric.TabPopupWidth;
		}
		else
		{
			x = tabBounds.Right - w;
			// Right-to-left narrowing keeps the right edge fixed: Right 1000, w 800 and
			// TabPopupWidth 500 give x = 200, then x = 500 and w = 500.
			if (ric.TabPopupWidth > 0 && ric.TabPopupWidth < w)
			{
				x += (w - ric.TabPopupWidth);
				w = ric.TabPopupWidth;
			}
		}

		// Down
		y = tabBounds.Bottom;
		// A flipped popup ends above the ribbon dock, with its bottom at the tab strip bottom
		// minus the dock height.
		if (y + h > recDisplay.Bottom)
		{
			y = tabBounds.Bottom - ric.RootElement.RibbonDock.Height - h;
		}
	}

	protected override Color GetBackgroundColor(RibbonThemeStyle item)
	{
		return item.ColorSet[StyleColor.TabBackground];
	}

	internal override AccessibleRole AccessibilityRole
	{
		get { return AccessibleRole.Pane; }
	}

	/// <summary>
	/// Moves non-balloon tooltips to just below the popup. The X position lines up with the element
	/// under the pointer: a group's label, a group button inset 1 pixel, an item's element, or a
	/// group's launcher offset 2 pixels. Points outside any ribbon element, and other ribbon items,
	/// keep the default position.
	/// </summary>
	protected override void OnTooltipPopup(C1.Win.SuperTooltip.PopupEventArgs e)
	{
		if (View.EffectiveTooltip.IsBalloon)
			return;

		Point p1 = View.PointToClient(e.Location);
		Element el = View.HitTest(p1);
		while (el != null && !(el is IRibbonElement))
			el = el.Parent;

		if (el == null)
			return; // no tooltips out of ribbon

		bool rightToLeft = RibbonDropDown.IsRightToLeft;
		Rectangle r;
		if (el is XRibbonGroup)
		{
			r = View.GetBounds(((XRibbonGroup)el).LabelElement);
			p1.X = rightToLeft ? r.Right : r.X;
		}
		else if (el is XRibbonGroupButton)
		{
			r = View.GetBounds(el);
			p1.X = rightToLeft ? r.Right - 1 : r.X + 1;
		}
		else
		{
			IRibbonItem item = ((IRibbonElement)el).RibbonItem;
			RibbonItem2 gi = item as RibbonItem2;
			if (gi != null)
			{
				r = View.GetBounds(gi.XRibbonElement);
				p1.X = rightToLeft ? r.Right : r.X;
			}
			else
			{
				RibbonGroup2 gbi = item as RibbonGroup2;
				if (gbi != null && gbi.HasLauncherButton)
				{
					r = View.GetBounds(gbi.XRibbonGroup.LauncherButton);
					p1.X = rightToLeft ? r.Right + 2 : r.X - 2;
				}
				else return;
			}
		}
		p1.Y = View.Bottom;
		p1.Y += 1;
		e.Location = View.PointToScreen(p1);
	}
}
