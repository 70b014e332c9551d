/*
 * Lists the border drawing styles an input field can use for PDF.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField
{
	internal enum BorderDrawingStylePDF
	{
		None,
		Solid,
		Dashed,
		Inset,
	}
}
