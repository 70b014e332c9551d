/*
 * Lays out color picker tab buttons in a row and draws a baseline under them, leaving a gap
 * beneath the tab held in DefaultValue. Nothing beyond the base rendering is drawn while
 * DefaultValue is null. It also presents itself to accessibility clients as a pane named "Tabs
 * panel" whose children are its items.
 */
using C1.Framework;
using C1.Framework.Accessibility;
using C1.Win.Input.Pickers.ColorPicker.Styles;
using C1.Win.Input.Pickers.Styles;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Win.Util;

internal class TabsPanel : SelectionPanel<ColorPickerTabButton, PickerButtonStyle>, IAccessibleElement
{
	// Methods
	public TabsPanel()
	{
		base.ContentElement = new RowPanel
		{
			Style = new Style()
		};
		this.AccessibleObject = new ElementAccessibleObject(this);
	}

	public override void ApplyStyle(BaseStyle style, int dpi)
	{
		if (style as ColorPickerStyles != null)
		{
			// Padding of 2 is applied and scaled for dpi only when color picker styles are given.
			base.ContentElement.Style.Padding = 2;
			DpiHelper.ScaleToDPI(base.ContentElement.Style, dpi);
		}
		base.ApplyStyle(style, dpi);
	}

	protected override PickerButtonStyle GetStyle(BaseStyle style)
	{
		return ((style as ColorPickerStyles)?.DropDown.Tab) ?? base.GetStyle(style);
	}

	public override void Render(Graphics g, Rectangle bounds)
	{
		base.Render(g, bounds);
		if (this.DefaultValue == null)
		{
			return;
		}
		using (Pen pen = new Pen(this.DefaultValue.RenderStyle.BorderColor))
		{
			// The line sits on the panel's last pixel row, and the selected tab's x positions are
			// offset by the panel's Left.
			int bottom = Bounds.Bottom - 1;
			Point lineStart = new Point(0, bottom);
			Point tabLeft = new Point(Left + this.DefaultValue.Left, bottom);
			Point tabRight = new Point(Left + this.DefaultValue.Bounds.Right, bottom);
			Point lineEnd = new Point(Bounds.Right, bottom);
			g.DrawLine(pen, lineStart, tabLeft);
			g.DrawLine(pen, tabRight, lineEnd);
		}
	}

	// Interface Properties
	Element IAccessibleElement.Element
	{
		get
		{
			return this;
		}
	}

	public AccessibleObject AccessibleObject
	{
		get;
	}

	AccessibleRole IAccessibleElement.Role
	{
		get
		{
			return AccessibleRole.Pane;
		}
	}

	string IAccessibleElement.Name
	{
		get
		{
			return "Tabs panel";
		}
	}

	string IAccessibleElement.Value
	{
		get;
		set;
	}

	AccessibleStates IAccessibleElement.State
	{
		get
		{
			return AccessibleStates.None;
		}
	}

	List<IAccessibleElement> IAccessibleElement.Children
	{
		get
		{
			// Each item must implement IAccessibleElement, or Cast throws when the list is built.
			return this.Items.Cast<IAccessibleElement>().ToList();
		}
	}

	string IAccessibleElement.DefaultAction
	{
		get
		{
			return "";
		}
	}
	// Interface Methods
	void IAccessibleElement.DoDefaultAction()
	{
	}

	void IAccessibleElement.Focus()
	{
	}
}
