/*
 * Provides the editor view of a color picker's text box, showing the current color beside the
 * text. With no Icon set, ApplyIconColor creates a ColorSwatch in the icon panel once, restyles it
 * on each call and reveals column 1 of the root grid; with an Icon, it tints an existing
 * IconElement instead. Layout keeps the swatch square with the content height, and the editable
 * part is a PlainTextBoxHost.
 */
using System.Drawing;
using C1.Framework;
using C1.Framework.Accessibility;
using C1.Win.Input.Base;
using C1.Win.Input.Base.Views;
using C1.Win.Input.Pickers.ColorPicker.Styles;

internal class ColorPickerEditorView : DropDownEditorViewBase, IDropDownEditorViewBase, IDropDownControlViewBase, IInputEditorViewBase, IAccessibleElementsHolder, ITextBoxBaseView
{
	public ColorPickerEditorView() : base(new C1.Win.Input.ButtonsSettings(false, true, true, false))
	{
	}

	/// <summary>
	/// The root grid is taken as the first child; it is null when the view has no children or that
	/// child is not a GridPanel.
	/// </summary>
	private C1.Framework.GridPanel Panel
	{
		get
		{
			if (!base.HasChildren)
			{
				return null;
			}
			return base.Children[0] as C1.Framework.GridPanel;
		}
	}

	/// <summary>
	/// Null until a swatch or icon has been placed in the icon panel.
	/// </summary>
	private Element IconElement
	{
		get
		{
			if (!IconPanel.HasChildren)
			{
				return null;
			}
			return IconPanel.Children[0];
		}
	}

	public void ApplyIconColor(Color color, ColorPickerStyles styles)
	{
		if (base.Icon == null)
		{
			// The swatch is added only on the first call; later calls reuse it and update its
			// color.
			if (!IconPanel.HasChildren)
			{
				IconPanel.Children.Add(new ColorSwatch(color, false));
			}
			ColorSwatch colorPickerIcon = this.IconElement as ColorSwatch;
			if (colorPickerIcon != null)
			{
				Thickness padding = styles.Padding;
				colorPickerIcon.SwatchColor = color;
				colorPickerIcon.Style.Border = 1;
				colorPickerIcon.Style.BorderColor = styles.Default.ForeColor;
				// Margins are built only from the style's top and bottom padding (Top, Top,
				// Bottom, Bottom); horizontal padding is not used.
				colorPickerIcon.Style.Margins = new Thickness(padding.Top, padding.Top, padding.Bottom, padding.Bottom);
				// Scaling runs after border and margins are set, so all of them are converted to
				// device DPI together.
				this.ScaleToDeviceDPI(colorPickerIcon.Style);
				C1.Framework.GridPanel panel = this.Panel;
				if (panel != null && panel.HasChildren)
				{
					// Column 1 of the root grid is revealed only when the grid exists and has
					// children.
					this.Panel.Columns[1].Visible = true;
					return;
				}
			}
		}
		else if (this.IconElement as IconElement != null)
		{
			(this.IconElement as IconElement).Color = color;
		}
	}

	public override void Layout(Graphics g)
	{
		if (!base.IsDirty)
		{
			return;
		}
		base.Layout(g);
		if (base.Icon == null)
		{
			ColorSwatch colorPickerIcon = this.IconElement as ColorSwatch;
			if (colorPickerIcon != null)
			{
				// The swatch is made square with the content height as its side, e.g. a 20-pixel
				// content height gives a 20×20 swatch.
				int height = base.ContentBounds.Height;
				colorPickerIcon.Size = new Size(height, height);
				// Resizing the swatch may mark the view dirty again; a second layout pass then
				// places the swatch at its new size.
				if (!base.IsDirty)
				{
					return;
				}
				base.Layout(g);
			}
		}
	}

	protected override IInputEditorElement GetEditorElement()
	{
		return new PlainTextBoxHost(this);
	}
}
