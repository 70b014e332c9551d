using System.Drawing;

namespace GrapeCity.Viewer.Common.Model.Annotations
{
	/// <summary>
	/// Kind of annotation.
	/// </summary>
	public enum AnnotationKind
	{
		/// <summary>
		/// No annotation.
		/// </summary>
		None,
		/// <summary>
		/// Text annotation.
		/// </summary>
		Text,
		/// <summary>
		/// Circle annotation.
		/// </summary>
		Circle,
		/// <summary>
		/// Square annotation.
		/// </summary>
		Square,
		/// <summary>
		/// Arrow annotation.
		/// </summary>
		Arrow,
		/// <summary>
		/// Balloon annotation.
		/// </summary>
		Balloon,
		/// <summary>
		/// Line annotation.
		/// </summary>
		Line,
		/// <summary>
		/// Image annotation.
		/// </summary>
		Image
	}
}
