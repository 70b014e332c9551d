/*
 * Data filter caption style. It keeps the text style children (the element style plus font and
 * fore color) and appends the nested Glyph bag.
 */
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1DataFilterCaptionStylePropBag : C1DataFilterTextStylePropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();

			Children.AddInt(new C1DataFilterCaptionGlyphStylePropBag { Name = "Glyph" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
