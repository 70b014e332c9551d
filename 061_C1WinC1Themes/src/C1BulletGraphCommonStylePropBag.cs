/*
 * Theme item for the shared bullet graph settings. InitChildren registers two children: a
 * BackColor color and an integer GraphOffset.
 */
using System.ComponentModel;
using C1.Win.C1Themes.Serialization;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1BulletGraphCommonStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ColorProp { Name = "BackColor" });
			Children.AddInt(new IntProp { Name = "GraphOffset" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}			
}
