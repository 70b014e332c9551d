using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
	/// <summary>
	/// Defines a rectangle annotation.
	/// </summary>
	[ToolboxItem(false)]
	[LocalizedDescription("Desc_AnnotationRectangle")]
	public sealed class AnnotationRectangle : Annotation
	{
		/// <summary>
		/// Initializes <see cref="AnnotationRectangle"/> instance.
		/// </summary>
		public AnnotationRectangle()
			: base(new BorderRectangle())
		{ }
	}
}
