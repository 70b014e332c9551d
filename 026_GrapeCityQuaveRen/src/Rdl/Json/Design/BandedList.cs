/*
 * Design-time shapes for a banded list: a list item with an optional header, details band and
 * footer, plus an array of groups, each with its own header and footer band. All three band kinds
 * inherit the shared band settings and item array from one abstract base. They differ only by
 * their fixed Type string and the repeat or bottom-printing flags they add. Group and
 * SortExpression are declared in the tablix file, so banded-list groups reuse the same grouping
 * shape.
 */
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.Rdl.Json.Design
{
	abstract class BandedListBand
	{
		/// <summary>
		/// Starts every band with an empty item array, so a band read with no items can be walked
		/// without a null check; every other band property stays null until set.
		/// </summary>
		public BandedListBand()
		{
			ReportItems = new PageReportModel.ReportItem[0];
		}

		public PageReportModel.ReportItem[] ReportItems { get; set; }
		public PageReportModel.BreakLocation? PageBreak { get; set; }
		public bool? CanShrink { get; set; }
		public bool? CanGrow { get; set; }
		public bool? KeepTogether { get; set; }
		public PageReportModel.Length Height { get; set; }
		public PageReportModel.Visibility Visibility { get; set; }
	}

	sealed class BandedListHeader : BandedListBand
	{
		public string Type => "bandedlistheader";
		public bool? RepeatOnNewPage { get; set; }
	}

	sealed class BandedListDetails : BandedListBand
	{
		public string Type => "bandedlistdetails";
	}

	sealed class BandedListFooter : BandedListBand
	{
		public string Type => "bandedlistfooter";
		public bool? RepeatOnNewPage { get; set; }
		public bool? PrintAtBottom { get; set; }
	}

	/// <summary>
	/// A group is not itself a band: it points to a header band and a footer band and carries its
	/// own grouping, sorting and orphan flags.
	/// </summary>
	sealed class BandedListGroup
	{
		public string Type => "bandedlistgroup";
		public BandedListHeader Header { get; set; }
		public BandedListFooter Footer { get; set; }
		public Group Group { get; set; }
		public SortExpression[] SortExpressions { get; set; }
		public PageReportModel.Visibility Visibility { get; set; }
		public bool? KeepTogether { get; set; }
		public bool? PreventOrphanedHeader { get; set; }
		public bool? PreventOrphanedFooter { get; set; }
	}

	sealed class BandedList : ReportItem
	{
		/// <summary>
		/// Filters, parameters and groups start empty, but Header, Footer and Details start null,
		/// so a list built with no bands has no band objects at all.
		/// </summary>
		public BandedList()
		{
			Filters = new Filter[0];
			DataSetParameters = new PageReportModel.ParameterCollection();
			Groups = new BandedListGroup[0];
		}

		public override string Type => "bandedlist";
		public BandedListHeader Header { get; set; }
		public BandedListFooter Footer { get; set; }
		public BandedListDetails Details { get; set; }
		public BandedListGroup[] Groups { get; set; }
		public string DataSetName { get; set; }
		public PageReportModel.ParameterCollection DataSetParameters { get; set; }
		public Filter[] Filters { get; set; }
		public string OverflowName { get; set; }
		public PageReportModel.Length FixedWidth { get; set; }
		public PageReportModel.Length FixedHeight { get; set; }
		public bool? ConsumeWhiteSpace { get; set; }
		public bool? PreventOrphanedHeader { get; set; }
		public bool? PreventOrphanedFooter { get; set; }
		public PageReportModel.BreakLocation? PageBreak { get; set; }
		public bool? NewSection { get; set; }
	}
}
