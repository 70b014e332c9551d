/*
 * Draws a text annotation as three stacked layers from the base text annotation: background first,
 * then text, then border.
 */
using System.Drawing;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
	[
	DescriptionRes("Desc_AnnotationText"),
	ToolboxItem(false),
	ToolboxBitmap(typeof(Resources), "Resources.AnnotationText.bmp")
	]
	public class AnnotationText : AnnotationBaseText
	{				
		#region Render
		/// <summary>
		/// Order matters: each layer paints over the earlier ones, so the border stays above the
		/// text.
		/// </summary>
		internal override void Render(Graphics graphics, PointF location, bool printing,bool evaluation)
		{
			RenderBackgroundLayer(graphics,location,printing, evaluation);
			
			RenderTextLayer(graphics,location,printing, evaluation);
			
			RenderBorderLayer(graphics,location,printing, evaluation);
		}
		#endregion
	}
}
