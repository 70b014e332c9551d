using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
	/// <summary>
	/// Draws an item that has no renderer of its own (a map) as the picture its graphical renderer
	/// gives, the way charts are drawn. Written from its caller (RendererFactory).
	/// </summary>
	internal class GenericRenderer : ChartRenderer
	{
		public override ControlType GetControlType()
		{
			return ControlType.Picture;
		}
	}

	/// <summary>
	/// Draws a custom report item as the picture its graphical renderer gives. Written from its
	/// caller (RendererFactory).
	/// </summary>
	internal sealed class CustomItemRenderer : GenericRenderer
	{
		public override ControlType GetControlType()
		{
			return ControlType.Custom;
		}
	}

	/// <summary>
	/// Draws formatted (HTML) text as the picture its graphical renderer gives, so its markup keeps
	/// its look. Written from its caller (RendererFactory).
	/// </summary>
	internal sealed class FormattedTextRenderer : GenericRenderer
	{
		public override ControlType GetControlType()
		{
			return ControlType.RichText;
		}
	}
}
