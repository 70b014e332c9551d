/*
 * Theme item for the data filter caption glyph. It holds padding and margins. It also holds two
 * item-style children, Expanded and Collapsed, one for each state of the glyph.
 */
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1DataFilterCaptionGlyphStylePropBag : ThemeItem
	{

		protected override void InitChildren()
		{
			Children.AddInt(new ThicknessProp { Name = "Padding" });
			Children.AddInt(new ThicknessProp { Name = "Margins" });
			Children.AddInt(new C1DataFilterItemStylePropBag { Name = "Expanded" });
			Children.AddInt(new C1DataFilterItemStylePropBag { Name = "Collapsed" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
