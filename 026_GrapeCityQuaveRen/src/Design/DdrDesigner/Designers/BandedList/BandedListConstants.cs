/*
 * Holds the element and attribute names for the BandedListConfig XML that BandedListComponent
 * writes into and reads from a report item's InnerXml, plus a few drawing defaults for the
 * designer.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList
{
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
		internal const string PreventOrphanedHeaderElementName = "PreventOrphanedHeader";
		internal const string PreventOrphanedFooterElementName = "PreventOrphanedFooter";
		internal const string CanGrowElementName = "CanGrow";
		internal const string CanShrinkElementName = "CanShrink";
		internal const string ReportItemsElementName = "ReportItems";
		internal const string ReportItemReferenceElementName = "ReportItemReference";
		/// <summary>
		/// Attribute carrying a group's name on each Group element; it is read both when loading
		/// groups and when listing group names.
		/// </summary>
		internal const string NameAttributeName = "Name";
		internal const string RepeatOnNewPageElementName = "RepeatOnNewPage";
		internal const string PrintAtBottomElementName = "PrintAtBottom";
		internal const string GroupElementName = "Group";
		internal const string VisibilityElementName = "Visibility";
		internal const string HiddenElementName = "Hidden";
		internal const string ToggleItemElementName = "ToggleItem";
		/// <summary>
		/// Namespace given to the root config element; child elements written without a namespace
		/// fall under it as the default.
		/// </summary>
		internal const string XmlNameSpace = "http://schemas.datadynamics.com/reporting/2005/02/reportdefinition/";

		internal static readonly Color DefaultBorderColor = Color.Silver;
		internal const string NewSectionElementName = "NewSection";
	    internal const string FixedWidthElementName = "FixedWidth";
	    internal const string FixedHeightElementName = "FixedHeight";
		internal const string OverflowNameElementName = "OverflowName";
		internal const string StyleElementName = "Style";
		internal const string BackgroundColorElementName = "BackgroundColor";

		/// <summary>
		/// Width of the selection glyph: 16 points converted to display units by ConversionService,
		/// recomputed on every read.
		/// </summary>
		internal static int SelectionGlyphWidth
		{
			get {
				return ConversionService.ToDisplayWidthUnscaled(new Length("16pt"));
			}
		}
	}
}
