/*
 * Wraps a content renderer. Draw converts the outer bounds to content bounds through the
 * subclass's BoundsComponentToContent and passes them on, drawing nothing when Content is null.
 * Subclasses also supply the reverse mapping.
 */
using System.Drawing;using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
using System.Windows.Forms;
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders{
internal abstract class ContentComponentRender : ComponentRender
{
	public ComponentRender Content;
	public Padding Padding = Padding.Empty;
	public override void Draw(Graphics graphics, Rectangle bounds)
	{
		if (Content != null)
		{
			Content.Draw(graphics, BoundsComponentToContent(bounds));
		}
	}
	public abstract Rectangle BoundsComponentToContent(Rectangle bounds);
	public abstract Rectangle BoundsContentToComponent(Rectangle bounds);
}
}
