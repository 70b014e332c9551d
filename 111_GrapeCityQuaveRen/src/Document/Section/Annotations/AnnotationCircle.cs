using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
	/// <summary>
	/// Defines an ellipse annotation.
	/// </summary>
	[ToolboxItem(false)]
	[LocalizedDescription("Desc_AnnotationCircle")]
	public sealed class AnnotationCircle : Annotation
	{
		/// <summary>
		/// Initializes <see cref="AnnotationCircle"/> instance.
		/// </summary>
		public AnnotationCircle()
			: base(new BorderCircle())
		{ }
	}
}
