/*
 * Acts as the launcher button of a ribbon group. It opts out of the quick access toolbar,
 * dragging, the image property, popups and a label rectangle, and places itself centered near the
 * bottom of its rectangle. Its tooltip comes from the enclosing group's expanded text, and a click
 * is forwarded to the group's dialog launcher. Styling has two layers: ApplyStyleRecursive assigns
 * the outer and inner styles and sizes the inner button from the launcher glyph, then UpdateStyle
 * fills those two dynamic styles with hot or pressed brushes and a glyph coloured for the current
 * state.
 */
using System.ComponentModel;
using System.Drawing;
using C1.Framework;
using C1.Win.Ribbon;

/// <summary>
/// Specifies a launcher button in XRibbonGroup.
/// </summary>
internal class GroupLauncherButton : XRibbonButton
{
	internal GroupLauncherButton(IRibbonItem item) : base(item) { }

	#region layout

	public override bool CanBeAddedToQat => false;

	public override bool IsDraggable => false;

	#endregion

	#region rendering

	public override bool SupportsImageProperty() => false;

	internal override bool IsPopupOpen() => false;

	internal override bool IsMeasureOnly() => false;

	// the launcher button is shifted to the center and downwards how much depends on the button size
	internal override Point ComputeAnchorPoint(Size size, Rectangle ofcRect)
	{
		// Centers horizontally: with ofcRect X=100, Width=40 and a button Width=16, x =
		// (40-16)/2+100 = 112.
		int x = (ofcRect.Width - size.Width) / 2 + ofcRect.X;
		// The top edge sits one third of the button height above the rectangle's bottom, so two
		// thirds hang below it: Bottom=200 and Height=15 give y = 200 - 15/3 = 195, with integer
		// division.
		int y = ofcRect.Bottom - size.Height * 1 / 3;
		return new Point(x, y);
	}

	// the tooltip is the group's expanded text
	internal override string GetToolTipTextInternal()
	{
		// When no XRibbonGroup ancestor is found the tooltip is empty.
		XRibbonGroup group = (XRibbonGroup)GetParentOfType(typeof(XRibbonGroup));
		if (group != null)
			return group.ExpandedText;

		return string.Empty;
	}

	internal override string GetAccessibleTextInternal() => string.Empty;

	protected override bool UpdateStyle(DynamicStyle ds, C1.Framework.Element e)
	{
		RibbonThemeStyle style = ((XStyleSet)ds.Owner).RibbonStyle;
		StyleColorSet colors = style.ColorSet;
		switch (ds.Name)
		{
			case "LauncherInner":
				{
					StyleColor glyphColor;
					// The disabled check comes first, so a disabled button gets only the disabled
					// glyph colour and no hot or pressed background; pressed wins over hot.
					if (!IsEnabled)
					{
						glyphColor = StyleColor.GlyphDisabled;
					}
					else if (IsPressed)
					{
						ds.BackBrushProvider = style.BrushSet.GetBrushProvider(StyleBrush.Pressed);
						glyphColor = StyleColor.GlyphPressed;
					}
					else if (IsHot)
					{
						ds.BackBrushProvider = style.BrushSet.GetBrushProvider(StyleBrush.Hot);
						glyphColor = StyleColor.GlyphHot;
					}
					else
					{
						glyphColor = StyleColor.Glyph;
					}
					// The launcher glyph is recoloured on every update with the chosen colour and
					// mirrored according to the RightToLeft setting.
					ds.BackImage = style.GlyphSet.GetColored(StyleGlyph.DialogLauncher, colors[glyphColor], ds.RightToLeft);
				}
				break;

			case "LauncherOuter":
				// The outer layer only gets a background when pressed or hot; otherwise its brush
				// is left unchanged.
				if (IsPressed)
					ds.BackBrushProvider = style.BrushSet.GetBrushProvider(StyleBrush.Pressed);
				else if (IsHot)
					ds.BackBrushProvider = style.BrushSet.GetBrushProvider(StyleBrush.Hot);
				break;

			default:
				// Any other style name is reported as unhandled.
				return false;
		}
		return true;
	}

	internal override void ApplyStyleRecursive(XStyleSet styles)
	{
		Style = styles[XGroupStyles.LauncherOuter];
		Button.Style = styles[XGroupStyles.LauncherInner];
		Size glyphSize = styles.RibbonStyle.GlyphSet.GetSize(StyleGlyph.DialogLauncher);
		// The inner button is the glyph size inflated by the inner style.
		Button.Size = Button.Style.Inflate(glyphSize);
	}

	#endregion

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override Rectangle GetLabelRect(XView view)
	{
		return Rectangle.Empty;
	}

	internal override void PerformClickAction()
	{
		// The click does nothing unless the underlying item is a RibbonGroup2.
		RibbonGroup2 group = RibbonItem as RibbonGroup2;
		if (group != null)
			group.DoDialogLauncherClick();
	}
}
