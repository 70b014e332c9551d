using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Layers
{
	/// <summary>
	/// Specifies the content visibility state to be applied when <see cref="PDFLayer"/> enable state is changing.
	/// </summary>
	public enum LayerContentState
	{
		/// <summary>
		/// Content associated with a <see cref="PDFLayer"/> is visible.
		/// </summary>
		ON,

		/// <summary>
		/// Content associated with a <see cref="PDFLayer"/> is invisible.
		/// </summary>
		OFF
	}
}
