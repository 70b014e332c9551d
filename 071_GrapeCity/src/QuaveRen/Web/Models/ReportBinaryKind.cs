/*
 * Rdf is 0 and Image jumps to 3, so Pdf is 4 and Docx 11.
 */
namespace GrapeCity.QuaveRen.Web.Models
{
	public enum ReportBinaryKind
	{
		Rdf, Image = 3, Pdf, Html, Word, Xls, Xml, Svg, Csv, Docx
	}
}
