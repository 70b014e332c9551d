/*
 * Shared values for the Word export: model enum names as strings for comparing style values,
 * relationship ids for the header and footer parts, and twip conversion factors.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word
{
	internal static class DocxConstants
	{
		static public string	TransparentColor		 = BorderStyle.Transparent.ToString();
		static public string	HeaderId				 = "rIdHeader";
		static public string	FooterId				 = "rIdFooter";
		/// <summary>
		/// One twip is 635 EMU, since there are 914400 EMU and 1440 twips per inch.
		/// </summary>
		static public int		TwipsEmu				 = 635;
		static public int		TwipsInch				 = 1440;
		static public string	Top						 = VerticalAlignment.Top.ToString();
		static public string	Middle					 = VerticalAlignment.Middle.ToString();
		static public string	Bottom					 = VerticalAlignment.Bottom.ToString();
		static public string	Left					 = TextAlign.Left.ToString();
		static public string	Center					 = TextAlign.Center.ToString();
		static public string	Right					 = TextAlign.Right.ToString();
		
		static public string	EmptyStyleValue			 = "=\"\"";
		/// <summary>
		/// DocxTypes.GetTabStop takes this off the available width when it places a
		/// table-of-contents tab stop.
		/// </summary>
		static public Length TocBorder = new Length("5mm");
		static public string	RTL			 = "RTL";
		static public int TwipsPerPoint = 20;
	}
}
