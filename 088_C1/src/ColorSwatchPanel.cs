/*
 * Shows a palette as interactive swatches in a horizontal flow panel sized to wrap into rows, and
 * tracks a keyboard position as a row and a column. The default constructor takes its colors from
 * PaletteStore.Instance and passes each one to SelectColor. The four Move methods clamp the
 * position and focus the swatch at row times columnCount plus column; hovering a swatch moves the
 * position to it through HotStateChanged. ApplyStyle must run before Layout, because the width
 * that Layout computes uses swatchSize.
 */
using C1.Framework;
using C1.Win.Input.Pickers.ColorPicker.Styles;
using C1.Win.Input.Pickers.Styles;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Themes;
using C1.Win.Util;

internal class ColorSwatchPanel : ColorPanelBase<ColorSwatch, PickerButtonStyle>
{
	// Fields
	private const int VerticalPadding = 2;

	private int swatchSize;

	private int currentRow;

	private int currentColumn;

	private int rowCount;

	private int columnCount;

	// Methods
	public ColorSwatchPanel()
		: this(PaletteStore.Instance.PaletteColors)
	{
	}

	protected ColorSwatchPanel(IList<Color> colors)
	{
		rowCount = 10;
		columnCount = PickerDefaults.ItemHeight;
		base.ScrollBars = ScrollBars.None;
		base.ContentElement = new FlowPanel
		{
			Style = new Style(),
			Orientation = Orientation.Horizontal
		};
		EnumerableExtensions.ForEach<Color>(colors, this.SelectColor);
	}

	public override void OnGotFocus(EventArgs e)
	{
		base.OnGotFocus(e);
		// Gaining focus always restarts at the top-left swatch.
		currentRow = 0;
		currentColumn = 0;
		FocusCurrent();
	}

	public override void ApplyStyle(BaseStyle style, int dpi)
	{
		swatchSize = DpiHelper.ScaleToDPI(PickerDefaults.ItemHeightCompact, dpi);
		base.ContentElement.Style.ChildSpacing = SwatchSpacing;
		base.ContentElement.Style.Padding = new Thickness(0, 2, 0, 2);
		DpiHelper.ScaleToDPI(base.ContentElement.Style, dpi);
		base.ApplyStyle(style, dpi);
	}

	protected override PickerButtonStyle GetStyle(BaseStyle style)
	{
		return ((style as ColorPickerStyles)?.DropDown.Button) ?? base.GetStyle(style);
	}

	protected override ColorSwatch CreateColorItem(Color color)
	{
		return new ColorSwatch(color, true);
	}

	public override void Layout(Graphics g)
	{
		if (base.IsDirty)
		{
			Style style = base.ContentElement.Style;
			// Width fits PickerDefaults.ItemHeight swatches and the gaps between them: with size
			// 20, spacing 1 and 10 per row, (20+1)*10-1 = 209, and then border, margins and
			// padding are added.
			base.ContentElement.Width = (swatchSize + style.ChildSpacing.Width) * PickerDefaults.ItemHeight - style.ChildSpacing.Width;
			Element content = base.ContentElement;
			content.Width += style.Border.Width + style.Margins.Width + style.Padding.Width;
			base.Layout(g);
		}
	}

	public void MoveUp()
	{
		currentRow = Math.Max(currentRow - 1, 0);
		FocusCurrent();
	}

	public void MoveDown()
	{
		currentRow = Math.Min(currentRow + 1, rowCount - 1);
		FocusCurrent();
	}

	public void MoveLeft()
	{
		currentColumn = Math.Max(currentColumn - 1, 0);
		FocusCurrent();
	}

	public void MoveRight()
	{
		currentColumn = Math.Min(currentColumn + 1, columnCount - 1);
		FocusCurrent();
	}

	public void FocusCurrent()
	{
		// Row 2, column 3 maps to index 2*columnCount+3.
		int index = currentRow * columnCount + currentColumn;
		this.FocusItem(index);
	}

	public void FocusItem(int index)
	{
		// index must be a valid child index.
		base.RaiseGotFocus(EventArgs.Empty);
		base.ContentElement.Children[index].Focus();
	}

	public void OnItemFocused(object sender, EventArgs e)
	{
		int index = base.ContentElement.Children.IndexOf(sender);
		if (index != -1)
		{
			// Inverse of FocusCurrent: index 2*columnCount+3 gives row 2 and column 3.
			currentRow = (int)Math.Floor((double)index / (double)columnCount);
			currentColumn = index - currentRow * columnCount;
			this.FocusItem(index);
		}
	}

	protected override void Subscribe222(ColorSwatch swatch)
	{
		base.Subscribe222(swatch);
		swatch.HotStateChanged += this.OnItemFocused;
	}

	protected override void Unsubscribe222(ColorSwatch swatch)
	{
		base.Unsubscribe222(swatch);
		swatch.HotStateChanged -= this.OnItemFocused;
	}
	// Static Fields

	private static Size SwatchSpacing = new Size(1, 1);
}
