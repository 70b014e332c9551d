/*
 * Holds, as constants, the XML element and attribute names of a banded-list configuration and its
 * namespace, plus BandType to tell header bands from footer bands.
 */
namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators.BandedListTemplateGenerator
{
	/// <summary>
	/// Only header and footer have members; details and groups appear only as element names below.
	/// </summary>
	internal enum BandType
	{
		HeaderBand = 0,
		FooterBand = 1,
	}

	internal static class BandedListConstants
	{
		internal const string BandedListConfigElementName = "BandedListConfig";
		internal const string HeaderBandElementName = "HeaderBand";
		internal const string FooterBandElementName = "FooterBand";
		internal const string DetailsBandElementName = "Details";
		internal const string GroupsElementName = "Groups";
		internal const string HeightElementName = "Height";
		internal const string PageBreakAtStartElementName = "PageBreakAtStart";
		internal const string PageBreakAtEndElementName = "PageBreakAtEnd";
		internal const string KeepTogetherElementName = "KeepTogether";
		internal const string CanGrowElementName = "CanGrow";
		internal const string CanShrinkElementName = "CanShrink";
		internal const string ReportItemsElementName = "ReportItems";
		internal const string ReportItemReferenceElementName = "ReportItemReference";
		/// <summary>
		/// NameAttributeName is the one attribute name here; the other names are elements.
		/// </summary>
		internal const string NameAttributeName = "Name";
		internal const string RepeatOnNewPageElementName = "RepeatOnNewPage";
		internal const string GroupElementName = "Group";
		internal const string VisibilityElementName = "Visibility";
		internal const string HiddenElementName = "Hidden";
		internal const string ToggleItemElementName = "ToggleItem";
		/// <summary>
		/// XML namespaces compare as exact strings, so this value, trailing slash included, must
		/// match the documents character for character.
		/// </summary>
		internal const string XmlNameSpace = "http://schemas.datadynamics.com/reporting/2005/02/reportdefinition/";
		internal const string NewSectionElementName = "NewSection";
	}
}
