
namespace GrapeCity.Documents.Pdf.Layers
{
	/// <summary>
	/// Specifies whether content associated with <see cref="PDFLayer"/> is exported when converting to forms
	/// (for exporting form data).
	/// </summary>
	/// <remarks>
	/// Export actions have effect on whether content is exported when converting to forms (for exporting form data). 
	/// An export action of ExportIfVisible causes the content to be exported only if it is visible when the document is printed or viewed on the screen; 
	/// a Never export action means the content never exported; an Always export action means the content always IS exported.
	/// </remarks>
	public enum LayerExportState
	{
		/// <summary>
		/// Export is dependent on visibility state.
		/// </summary>
		ExportIfVisible,

		/// <summary>
		/// Content associated with a <see cref="PDFLayer"/> is never exported.
		/// </summary>
		Never,

		/// <summary>
		/// Content associated with a <see cref="PDFLayer"/> is always exported.
		/// </summary>
		Always
	}
}
