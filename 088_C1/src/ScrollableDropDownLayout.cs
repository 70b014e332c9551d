/*
 * Sizes and places a horizontally scrolling ribbon drop-down next to its owner's rectangle r1.
 * PositionPopup hides the scroll buttons and lays the pane out at full width. It then clips the
 * popup to the screen's working area and narrows the scroll stack by the clipped amount.
 */
using System.Windows.Forms;
using System.Drawing;
using C1.Win.Ribbon;

class ScrollableDropDownLayout : RibbonDropDownForm
{
	private HorizontalScrollDropDownPane _popup1;

	public ScrollableDropDownLayout(XRibbonDropDownBase item)
		: base(item)
	{
		_popup1 = item.DropDownPane as HorizontalScrollDropDownPane;

		CanActivate = true;
		IsEnterBlocked = true;
		HasBorder = true;
	}

	protected override void PositionPopup(ref int x, ref int y, ref int w, ref int h, Rectangle r1)
	{
		bool rightToLeft = ((RibbonControl2)RibbonDropDown.RibbonItem.RibbonControl).IsRtl;

		_popup1.ScrollStack.ScrollPosition = Point.Empty;
		_popup1.ScrollStack.ButtonPrevious.Visible = false;
		_popup1.ScrollStack.ButtonNext.Visible = false;

		_popup1.ScrollStack.Width = -1;
		_popup1.ScrollViewport.Width = -1;
		_popup1.Width = -1;
		_popup1.Height = -1;

		using (Graphics g = View.CreateGraphics())
		{
			_popup1.Layout(g);
		}

		w = _popup1.Width;
		h = _popup1.Height;

		w += 4;
		h += 4;

		Rectangle dispRect = System.Windows.Forms.Screen.FromRectangle(r1).WorkingArea;

		int overflow = 0;

		if (w > dispRect.Width)
		{
			overflow = w - dispRect.Width;
			w = dispRect.Width;
		}

		// Example: content 1300 wide on a 1200-wide working area gives overflow 100 and w 1200.
		// The scroll stack becomes the viewport width minus 100, so the content scrolls instead of
		// running off the screen.
		if (overflow > 0)
			_popup1.ScrollStack.Width = _popup1.ScrollViewport.Width - overflow;

		// Left-Right
		if (!rightToLeft)
		{
			x = r1.X;
			if (x + w > dispRect.Right)
				x = dispRect.Right - w;
		}
		else
		{
			x = r1.Right - w;
		}

		if (x < dispRect.Left)
		{
			x = dispRect.Left;
		}

		// Down
		y = r1.Bottom;

		// To up
		if (y + h > dispRect.Bottom)
		{
			y = r1.Top - h;
		}
	}

	internal override AccessibleRole AccessibilityRole
	{
		get { return AccessibleRole.Pane; }
	}
}
