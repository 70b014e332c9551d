using System.ComponentModel;
using System.Drawing;

namespace C1.Win.C1Themes
{
	/// <summary>
	/// Theme item for a DorviRo style. InitChildren registers background settings, namely two
	/// colors, gradient and hatch styles, and opacity. It also registers a fore color, a nested
	/// border bag and a font, followed by text alignment, rotation, wrapping and vertical-text
	/// switches. Unlike the bullet graph bags, most children carry Description text.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DorviRoStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ColorProp { Name = "BackColor", Description = "Background color." });
			Children.AddInt(new ColorProp { Name = "BackColor2", Description = "Gradient or hatch background color." });
			Children.AddInt(new EnumProp<Chart_GradientStyleEnum> { Name = "GradientStyle", Description = "Style of the background gradient filling." });
			Children.AddInt(new EnumProp<Chart_HatchStyleEnum> { Name = "HatchStyle", Description = "Style of the background hatch filling." });
			Children.AddInt(new BoolProp { Name = "Opaque", Description = "Opaqueness of the background." });
			Children.AddInt(new ColorProp { Name = "ForeColor", Description = "Foreground color." });
			// Border is a nested DorviRoBorderPropBag, so its style, color, rounding and thickness
			// sit one level down rather than directly on this item.
			Children.AddInt(new DorviRoBorderPropBag { Name = "Border" });
			// Font is the only child here given no Description.
			Children.AddInt(new FontProp { Name = "Font" });
			Children.AddInt(new EnumProp<AlignHorzEnum> { Name = "HorizontalAlignment", Description = "Horizontal text alignment." });
			Children.AddInt(new EnumProp<AlignVertEnum> { Name = "VerticalAlignment", Description = "Vertical text alignment." });
			Children.AddInt(new EnumProp<Chart_RotationEnum> { Name = "Rotation", Description = "Text orientation." });
			Children.AddInt(new BoolProp { Name = "Autowrap", Description = "Indicates whether the text is automatically wrapped." });
			Children.AddInt(new BoolProp { Name = "VerticalText", Description = "Indicates whether the text is displayed vertically." });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
