/*
 * Chooses between two dictionary syntaxes: BeginEnd, the zero default, and Pdf.
 */
namespace GrapeCity.Documents.Pdf.Text.CMap
{
	internal enum DictSyntaxType
	{
		BeginEnd,
		Pdf
	}
}
