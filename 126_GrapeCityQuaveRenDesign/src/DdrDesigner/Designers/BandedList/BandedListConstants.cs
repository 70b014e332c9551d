/*
 * Collects the fixed string names for a banded list's configuration elements and attributes, plus
 * a default border colour and a selection glyph width. The strings are compile-time constants,
 * while the glyph width is worked out from a 16-point length each time it is read.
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
        /// <summary>
        /// These three names drop the ElementName suffix used by most entries, so they are used
        /// exactly as written here.
        /// </summary>
        internal const string BreakLocation = "BreakLocation";
        internal const string PageBreak = "PageBreak";
        internal const string NewPage = "NewPage";
        internal const string KeepTogetherElementName = "KeepTogether";
        internal const string PreventOrphanedHeaderElementName = "PreventOrphanedHeader";
        internal const string PreventOrphanedFooterElementName = "PreventOrphanedFooter";
        internal const string CanGrowElementName = "CanGrow";
        internal const string CanShrinkElementName = "CanShrink";
        internal const string ReportItemsElementName = "ReportItems";
        internal const string ReportItemReferenceElementName = "ReportItemReference";
        /// <summary>
        /// This is the only entry named as an attribute rather than an element.
        /// </summary>
        internal const string NameAttributeName = "Name";
        internal const string RepeatOnNewPageElementName = "RepeatOnNewPage";
        internal const string PrintAtBottomElementName = "PrintAtBottom";
        internal const string GroupElementName = "Group";
        internal const string VisibilityElementName = "Visibility";
        internal const string HiddenElementName = "Hidden";
        internal const string ToggleItemElementName = "ToggleItem";
        /// <summary>
        /// This holds a namespace URI rather than an element name, unlike the entries around it.
        /// </summary>
        internal const string XmlNameSpace = "http://schemas.datadynamics.com/reporting/2005/02/reportdefinition";
        internal const string NewSectionElementName = "NewSection";
        internal const string FixedWidthElementName = "FixedWidth";
        internal const string FixedHeightElementName = "FixedHeight";
        internal const string OverflowNameElementName = "OverflowName";
        internal const string StyleElementName = "Style";
        internal const string BackgroundColorElementName = "BackgroundColor";
        internal const string ActionElementName = "Action";
        /// <summary>
        /// This is static readonly rather than const because a Color struct cannot be a
        /// compile-time constant.
        /// </summary>
        internal static readonly Color DefaultBorderColor = Color.Silver;

        /// <summary>
        /// This is expression-bodied, so ConversionService.ToDisplayWidthUnscaled runs and a new
        /// 16pt Length is built on every read. Nothing is cached, so the result follows whatever
        /// that conversion returns at the time of the call.
        /// </summary>
        internal static int SelectionGlyphWidth => ConversionService.ToDisplayWidthUnscaled(new Length("16pt"));
    }
}
