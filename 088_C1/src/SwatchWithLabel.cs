/*
 * Stacks a text label and a non-interactive color swatch vertically and reports the swatch's color
 * as its selected color. The constructor's index is where the swatch is inserted among the
 * children, so 0 places it above the label. ApplyStyle sets both widths to the scaled column
 * width. It removes the swatch's top border at index 0 and its bottom border otherwise.
 */
using C1.Framework;
using C1.Win.Input.Pickers.Styles;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Themes;
using C1.Win.Util;

internal class SwatchWithLabel : PressableButton<PickerButtonStyle>, IColorValue
{
	// Fields
	private ColorSwatch swatch;

	private int swatchIndex;

	// Constructors
	public SwatchWithLabel(string text, int index)
		: base(false, new CenteredTextElement(text, Alignment.Center))
	{
		base.Orientation = Orientation.Vertical;
		this.SwatchIndex = index;
		// The swatch starts out transparent, so it shows the red diagonal until a color is set.
		base.Children.Insert(index, this.swatch = new ColorSwatch(Color.Transparent));
	}

	// Properties
	protected int SwatchIndex
	{
		get
		{
			return swatchIndex;
		}
		private set
		{
			swatchIndex = value;
		}
	}

	public Color SwatchColor
	{
		get
		{
			return this.swatch.SwatchColor;
		}
		set
		{
			this.swatch.SwatchColor = value;
		}
	}
	// Methods

	protected virtual void LayoutSwatch(Graphics g, ColorSwatch item)
	{
		// The swatch takes whatever height the label leaves.
		item.Height = Height - GetTextElement().Height;
		item.Width = Width;
		if (item.IsDirty)
		{
			item.Layout(g);
		}
	}

	protected override void LayoutChildren(Graphics g)
	{
		base.LayoutChildren(g);
		this.LayoutSwatch(g, this.swatch);
	}

	public override void ApplyStyle(BaseStyle style, int dpi)
	{
		base.Style.ChildSpacing = LabelSpacing;
		base.Width = this.swatch.Width = DpiHelper.ScaleToDPI(PickerDefaults.ColumnWidth, dpi);
		this.swatch.ApplyStyle(style, dpi);
		Thickness border = this.swatch.Style.Border;
		if (SwatchIndex == 0)
		{
			border.Top = 0;
		}
		else
		{
			border.Bottom = 0;
		}
		this.swatch.Style.Border = border;
	}

	protected override Style CreateStyle()
	{
		return GetTextElement().Style.Clone();
	}

	// Static fields
	private static Size LabelSpacing = new Size(2, 2);

	Color IColorValue.SelectedColor => SwatchColor;
}
