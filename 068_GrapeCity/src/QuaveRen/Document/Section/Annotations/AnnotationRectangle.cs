using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
	/// <summary>
	/// Represents a rectangle annotation.
	/// </summary>
	[ToolboxItem(false), ToolboxBitmap(typeof(Resources), "Resources.AnnotationRectangle.bmp")]
	[LocalizedDescription("Desc_AnnotationRectangle")]
	public sealed class AnnotationRectangle : Annotation
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AnnotationRectangle" />
		/// class.
		/// </summary>
		public AnnotationRectangle()
			: base(new BorderRectangle())
		{
		}
	}
}
