using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Framework;
using C1.Framework.Accessibility;
using C1.Win.Themes;

/// <summary>
/// A pressable colour entry of the colour picker's lists and button rows: an inner swatch (a ColorSwatch that takes no
/// hits) and the colour's name, placed at swatchIndex among the item's children. Written from its callers
/// (ComboItemHighlight, ColorSwatchButton, ColorSwatchList).
/// </summary>
internal class ColorItem<TStyle> : PressableButton<TStyle>, IColorValue, IStyleApplicable where TStyle : BaseC1FrameworkStyle
{
	private readonly ColorSwatch swatch;

	public ColorItem(Color color, int swatchIndex)
		: base(true, new CenteredTextElement(color.IsEmpty ? PickerDefaults.EmptyColorLabel : color.Name))
	{
		swatch = new ColorSwatch(color);
		Children.Insert(swatchIndex, swatch);
	}

	public ColorSwatch Swatch => swatch;

	public Color SwatchColor => swatch.SwatchColor;

	// The color a color list reports when this item is picked.
	Color IColorValue.SelectedColor => SwatchColor;
}

/// <summary>
/// A scrolling list of colour items with one selected item (SelectionPanel): SelectColor adds an item for a colour,
/// SelectedColor selects the item of a colour (none when no item has it) and reports the selected item's colour, which
/// is what the colour picker reads from a panel raising Selected. Written from its callers (ColorSwatchList,
/// ColorSwatchPanel, ColorPickerPanel, CustomColorsPanel).
/// </summary>
internal abstract class ColorPanelBase<TItem, TStyle> : SelectionPanel<TItem, TStyle>, IColorValue, IAccessibleElement
	where TItem : PressableButton<TStyle>, IStyleApplicable, IColorValue
	where TStyle : BaseC1FrameworkStyle
{
	protected ColorPanelBase()
	{
		AccessibleObject = new ElementAccessibleObject(this);
	}

	protected abstract TItem CreateColorItem(Color color);

	public void SelectColor(Color color)
	{
		AttachElement22222(CreateColorItem(color));
	}

	public Color SelectedColor
	{
		get
		{
			return DefaultValue != null ? DefaultValue.SelectedColor : Color.Empty;
		}
		set
		{
			TItem match = null;
			foreach (TItem item in Items)
			{
				Color c = item.SelectedColor;
				if (c.IsEmpty == value.IsEmpty && c.ToArgb() == value.ToArgb())
				{
					match = item;
					break;
				}
			}
			SetSelected(match, false);
		}
	}

	// The panel is a pane whose accessible children are its colour items.
	Element IAccessibleElement.Element => this;

	public AccessibleObject AccessibleObject { get; }

	AccessibleRole IAccessibleElement.Role => AccessibleRole.Pane;

	string IAccessibleElement.Name => "Color panel";

	string IAccessibleElement.Value { get; set; }

	AccessibleStates IAccessibleElement.State => AccessibleStates.None;

	List<IAccessibleElement> IAccessibleElement.Children => Items.Cast<IAccessibleElement>().ToList();

	string IAccessibleElement.DefaultAction => "";

	void IAccessibleElement.DoDefaultAction()
	{
	}

	void IAccessibleElement.Focus()
	{
	}
}

/// <summary>
/// A part of the colour picker's drop-down that reports picked colours through SelectedColorChanged.
/// </summary>
internal interface IColorSource
{
	event System.EventHandler SelectedColorChanged;
}
