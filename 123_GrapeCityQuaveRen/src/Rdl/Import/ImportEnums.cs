namespace GrapeCity.QuaveRen.Rdl.Import
{
	/// <summary>The report definition version an imported report is brought to: 2011 keeps report sections, older ones have one page layout.</summary>
	public enum RdlVersion { Rdl2008, Rdl2011 }

	/// <summary>Whether imported text boxes with rich paragraphs become formatted text.</summary>
	public enum TextBoxConversionType { None, ConvertAll, SmartConvert }

	/// <summary>Whether imported tablixes are converted to simpler report items where they can be.</summary>
	public enum TablixConversionType { None, SmartConvert }
}
