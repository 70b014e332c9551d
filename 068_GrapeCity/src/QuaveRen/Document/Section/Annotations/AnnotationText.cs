using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Support;
using GrapeCity.QuaveRen.Core.Drawing;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Document.Section.Annotations;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Page.Annotations;
using GrapeCity.QuaveRen.Rendering.Page.Annotations.Visible;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
    /// <summary>
    ///			This annotation represent a text line.
    /// </summary>
    [ToolboxItem(false)]
	[ToolboxBitmap(typeof(Resources), "Resources.AnnotationText.bmp")]
	[LocalizedDescription("Desc_AnnotationText")]
	public class AnnotationText : AnnotationBaseText
	{
		/// <summary>
        /// Creates a new empty text annotation.
        /// </summary>
		public AnnotationText()
		{
		}
	}
}
