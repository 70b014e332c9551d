/*
 * Data filter text style. It builds the element style children through the base class first. It
 * then adds a font and a fore color on top of them.
 */
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1DataFilterTextStylePropBag : C1DataFilterElementStylePropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();

			Children.AddInt(new FontProp { Name = "Font" });
			Children.AddInt(new ColorProp { Name = "ForeColor" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
