/*
 * Turns the ordered sections of a section report into one banded list. Report and page headers and
 * footers become the list's own header and footer, or synthetic groups keyed on the page number.
 * Group headers open nested groups, group footers close them by counting a shared group index back
 * down, and the detail band sits at the innermost level. A ConversionContext carries that index,
 * the list, and a section-to-band map whose heights are summed to trim Page-type bands to a
 * maximum. CreateDataGrouping builds a parallel chain of data groupings, one level per group, and
 * DataGroupingFilling walks the same chain to copy band items into each level.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GrapeCity.QuaveRen.Imports.Rpx;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Section = GrapeCity.QuaveRen.SectionReportModel.Section;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	//This is an internal class and should not be used directly by the adopters
	internal static class SectionBandConverter
	{
		/// <summary>
		/// Fills bandedList from sections and returns each converted section mapped to its band.
		/// For Page reports, sections are trimmed or dropped so that the list never exceeds
		/// maxHeigth. Sections that are skipped or have an unsupported type do not appear in the
		/// map.
		/// </summary>
		internal static Dictionary<Section, ReportBand> ConvertSections(BandedList bandedList, SectionCollection sections, Length maxHeigth, ReportType reportType,bool isXmlDatasource)
		{
			var reportHeader = sections.Cast<Section>().FirstOrDefault(s => s.Type == Document.Section.SectionType.ReportHeader) as ReportHeader;
			var pageHeader = sections.Cast<Section>().FirstOrDefault(s => s.Type == Document.Section.SectionType.PageHeader) as PageHeader;
			// The list's own header and footer are usable only when exactly one of report header
			// and page header exists. For example, both present gives false, and neither present
			// gives false.
			bool allowsBandedListHeaderFooter = reportHeader != null ? pageHeader == null : pageHeader != null;
			// Once the flag is false the loop stops, so it can only go from true to false. Any
			// header or footer holding a chart, a rich text box or a data-bound control forces the
			// group-based layout.
			foreach(Section section in sections)
			{
				if(!allowsBandedListHeaderFooter)
					break;
				if(section.Type == Document.Section.SectionType.ReportHeader || section.Type == Document.Section.SectionType.ReportFooter || section.Type == Document.Section.SectionType.PageHeader || section.Type == Document.Section.SectionType.PageFooter)
					allowsBandedListHeaderFooter = !section.Controls.Cast<ARControl>().Any(c => c is ChartControl || c is RichTextBox || !String.IsNullOrEmpty(c.DataField));
			}
			var context = new ConversionContext(0, bandedList, reportHeader, pageHeader != null, allowsBandedListHeaderFooter, reportType, maxHeigth);
			foreach(Section section in sections)
			{
				// After the running height reaches the maximum, every later section is skipped
				// with a warning and gets no band.
				if((reportType == ReportType.Page) && (context.BandedList.Height >= maxHeigth))
				{
					Trace.TraceWarning(Strings.SectionHasNotBeenConverted, section.Name);
					continue;
				}
				else
				{
					switch(section.Type)
					{
						case Document.Section.SectionType.ReportHeader:
							ConvertReportHeader(section as ReportHeader, context);
							break;
						case Document.Section.SectionType.PageHeader:
							ConvertPageHeader(section as PageHeader, context);
							break;
						case Document.Section.SectionType.GroupHeader:
							ConvertGroupHeader(section as GroupHeader, context, isXmlDatasource);
							break;
						case Document.Section.SectionType.Detail:
							ConvertDetail(section as Detail, context);
							break;
						case Document.Section.SectionType.GroupFooter:
							ConvertGroupFooter(section as GroupFooter, context);
							break;
						case Document.Section.SectionType.PageFooter:
							ConvertPageFooter(section as PageFooter, context);
							break;
						case Document.Section.SectionType.ReportFooter:
							ConvertReportFooter(section as ReportFooter, context);
							break;
						default:
							Trace.TraceWarning(Strings.SectionTypeNotSupported, section.Type);
							break;
					}
					// The running list height uses the section's untrimmed height; for page
					// reports it is capped at the maximum.
					Length newHeight = context.BandedList.Height + ReportConverter.InchesToLength(section.Height);
					if((reportType == ReportType.Page) && (newHeight > maxHeigth))
					{
						context.BandedList.Height = maxHeigth;
					}
					else
						context.BandedList.Height = newHeight;
				}
			}
			// A filled page returns early, so the open-group check below is skipped.
			if(reportType == ReportType.Page)
			{
				if(context.BandedList.Height >= maxHeigth)
					return context.Matches;
			}
			// Each opened group must be closed by a footer; a non-zero index means headers and
			// footers did not pair up, which is logged but still returns the map.
			if(context.NextGroupId != 0)
				Trace.TraceError(Strings.GroupMismatch);

			return context.Matches;
		}

		/// <summary>
		/// Makes the report header either the list header or an outermost group on the page number
		/// at the current index. In the group case the index advances, so later groups nest inside
		/// it.
		/// </summary>
		private static void ConvertReportHeader(ReportHeader reportHeader, ConversionContext context)
		{
			ReportBand band;
			band = CreateBandFromSection(reportHeader, context);
			ConvertNewPage(band, reportHeader.NewPage);
			band.RepeatOnNewPage = false;
			if(context.AllowsBandedListHeaderFooter)
			{
				context.BandedList.Header = band;
			}
			else
			{
				BandedGroup reportHeaderGroup = new BandedGroup();
				reportHeaderGroup.Name = band.Name;
				reportHeaderGroup.Header = band;
				CreateDataGrouping(context.NextGroupId, ExpressionInfo.FromString("=Globals.PageNumber"), reportHeaderGroup.Name, context);
				context.BandedList.Groups.Add(reportHeaderGroup);
				context.NextGroupId++;
			}
		}

		/// <summary>
		/// The page header becomes the list header only when it is the only header. Otherwise it
		/// opens a page-number group. With a report header present, it also opens a hidden
		/// zero-height group named after the report header plus "_2". That adds a second level,
		/// which ConvertPageFooter and ConvertReportFooter count back over.
		/// </summary>
		private static void ConvertPageHeader(PageHeader pageHeader, ConversionContext context)
		{
			ReportBand headerBand;
			ReportBand headerInnerBand;

			headerBand = CreateBandFromSection(pageHeader, context);
			headerBand.PageBreakAtStart = false;
			headerBand.PageBreakAtEnd = false;
			headerBand.RepeatOnNewPage = true;
			headerBand.CanGrow = false;
			if(context.AllowsBandedListHeaderFooter && !context.HasReportHeader)
				context.BandedList.Header = headerBand;
			else
			{
				BandedGroup pageHeaderGroup = new BandedGroup();
				pageHeaderGroup.Name = pageHeader.Name;
				pageHeaderGroup.Header = headerBand;
				CreateDataGrouping(context.NextGroupId, ExpressionInfo.FromString("=Globals.PageNumber"), pageHeaderGroup.Name, context);
				context.BandedList.Groups.Add(pageHeaderGroup);
				context.NextGroupId++;
				if(context.HasReportHeader)
				{
					headerInnerBand = new ReportBand();
					headerInnerBand.Name = context.ReportHeader.Name + "_2";
					headerInnerBand.Height = ReportConverter.InchesToLength(0);
					headerInnerBand.Visibility.Hidden = ExpressionInfo.FromString(true.ToString());
					pageHeaderGroup = new BandedGroup();
					pageHeaderGroup.Name = headerInnerBand.Name;
					pageHeaderGroup.Header = headerInnerBand;
					CreateDataGrouping(context.NextGroupId, ExpressionInfo.FromString("=Globals.PageNumber"), pageHeaderGroup.Name, context);
					context.BandedList.Groups.Add(pageHeaderGroup);
					context.NextGroupId++;
				}
			}
		}

		/// <summary>
		/// A null DataField groups on the constant "=1", so all rows fall into a single group.
		/// </summary>
		private static void ConvertGroupHeader(GroupHeader groupHeader, ConversionContext context,bool isXmlDatasource = false)
		{
			ReportBand band = CreateBandFromSection(groupHeader, context);
			ConvertNewPage(band, groupHeader.NewPage);
			band.KeepTogether = groupHeader.KeepTogether;

			if((groupHeader.RepeatStyle == RepeatStyle.All) || (groupHeader.RepeatStyle == RepeatStyle.OnPage) || (groupHeader.RepeatStyle == RepeatStyle.OnPageIncludeNoDetail))
				band.RepeatOnNewPage = true;

			BandedGroup group = new BandedGroup();
			group.Name = groupHeader.Name;
			if((groupHeader.GroupKeepTogether == GroupKeepTogether.All) || (groupHeader.GroupKeepTogether == GroupKeepTogether.FirstDetail))
				group.KeepTogether = true;
			group.Header = band;
			CreateDataGrouping(context.NextGroupId, groupHeader.DataField == null ? ExpressionInfo.FromString("=1") : ReportConverter.DataFieldToExpression(groupHeader.DataField,group.Name,isXmlDatasource), group.Name, context);
			context.BandedList.Groups.Add(group);
			context.NextGroupId++;
		}

		/// <summary>
		/// The detail grouping is added at the current index without advancing it. With two open
		/// groups, it becomes the third level, which is the level DataGroupingFilling fills from
		/// Details.
		/// </summary>
		private static void ConvertDetail(Detail detail, ConversionContext context)
		{
			ReportBand band;
			band = CreateBandFromSection(detail, context);

			ConvertNewPage(band, detail.NewPage);
			band.KeepTogether = detail.KeepTogether;
			context.BandedList.Details = band;
			CreateDataGrouping(context.NextGroupId, null, null, context);
		}

		/// <summary>
		/// Decrementing first makes the footer land on the most recently opened group that has not
		/// yet been closed.
		/// </summary>
		private static void ConvertGroupFooter(GroupFooter groupFooter, ConversionContext context)
		{
			ReportBand band;
			band = CreateBandFromSection(groupFooter, context);
			ConvertNewPage(band, groupFooter.NewPage);
			band.PrintAtBottom = groupFooter.PrintAtBottom;
			context.NextGroupId--;
			band.KeepTogether = groupFooter.KeepTogether;

			if(context.NextGroupId < 0)
				Trace.TraceError(Strings.GroupMismatch);
			context.BandedList.Groups[context.NextGroupId].Footer = band;
		}

		private static void ConvertPageFooter(PageFooter pageFooter, ConversionContext context)
		{
			ReportBand band;
			band = CreateBandFromSection(pageFooter, context);
			band.PrintAtBottom = true;
			band.RepeatOnNewPage = true;
			band.CanGrow = false;

			if(context.AllowsBandedListHeaderFooter && !context.HasReportHeader)
				context.BandedList.Footer = band;
			else
			{
				// With a report header, the page header used two levels, so the index steps back
				// twice to reach the page header's own group.
				context.NextGroupId--;
				if(context.HasReportHeader)
					context.NextGroupId--;
				context.BandedList.Groups[context.NextGroupId].Footer = band;
			}
			
			if(context.NextGroupId < 0)
				Trace.TraceError(Strings.GroupMismatch);
		}

		private static void ConvertReportFooter(ReportFooter reportFooter, ConversionContext context)
		{
			ReportBand band;
			band = CreateBandFromSection(reportFooter, context);
			ConvertNewPage(band, reportFooter.NewPage);
			band.PrintAtBottom = reportFooter.PrintAtBottom;
			band.KeepTogether = reportFooter.KeepTogether;

			if(context.AllowsBandedListHeaderFooter)
				context.BandedList.Footer = band;
			else
			{
				// Worked case with both headers and the group layout: the report header is at 0,
				// the page header at 1 and the hidden inner group at 2. The page footer leaves the
				// index at 1, and this decrement makes it 0. The report footer then goes on group
				// 2, and group 0 gets a hidden empty band.
				context.NextGroupId--;
				if(context.NextGroupId < 0)
					Trace.TraceError(Strings.GroupMismatch);

				if(context.HasPageHeader)
				{
					context.BandedList.Groups[context.NextGroupId + 2].Footer = band;
					ReportBand footerOrderFix = new ReportBand();
					footerOrderFix.Name = "FooterSequenceFix";
					footerOrderFix.Height = ReportConverter.InchesToLength(0);
					footerOrderFix.Visibility.Hidden = ExpressionInfo.FromString(true.ToString());
					context.BandedList.Groups[context.NextGroupId].Footer = footerOrderFix;
				}
				else
					context.BandedList.Groups[context.NextGroupId].Footer = band;
			}
		}

		/// <summary>
		/// CurrentHeight sums the bands already in Matches, so the trim must be computed before
		/// this band is added. Example: with 8in used, a 3in section and a 10in maximum, the sum is
		/// 11in and the band gets 3 - (11 - 10) = 2in. Matches.Add throws if the same section is
		/// converted twice.
		/// </summary>
		private static ReportBand CreateBandFromSection(Section section, ConversionContext context)
		{
			ReportBand band = new ReportBand();
			band.Name = section.Name;
			if(context.ReportType == ReportType.Rdl)
			{
				band.Height = ReportConverter.InchesToLength(ReportConverter.ProcessValue(section.Height, "Height", section.Name));
			}
			else
			{
				Length sectionHeight = ReportConverter.InchesToLength(ReportConverter.ProcessValue(section.Height, "Height", section.Name));
				Length newHeigth = context.CurrentHeight + sectionHeight;
				if((context.CurrentHeight + sectionHeight) > context.MaxHeight)
				{
					band.Height = sectionHeight - (newHeigth - context.MaxHeight);
				}
				else
					band.Height = sectionHeight;
			}
			band.CanGrow = section.CanGrow;
			band.CanShrink = section.CanShrink;
			// The hidden expression is the text of a bool, so a visible section yields "False".
			band.Visibility.Hidden = ExpressionInfo.FromString((!section.Visible).ToString());
			context.Matches.Add(section, band);
			return band;
		}

		/// <summary>
		/// Only sets flags to true; any other NewPage value leaves the band's flags unchanged.
		/// </summary>
		private static void ConvertNewPage(ReportBand band, NewPage newPage)
		{
			switch(newPage)
			{
				case NewPage.Before:
					band.PageBreakAtStart = true;
					break;
				case NewPage.After:
					band.PageBreakAtEnd = true;
					break;
				case NewPage.BeforeAfter:
					band.PageBreakAtStart = true;
					band.PageBreakAtEnd = true;
					break;
			}
		}

		/// <summary>
		/// Index 0 adds a top-level row grouping. Any other index hangs the grouping under the
		/// grouping at depth index-1, found by following first children. A null expression or name
		/// is left unset, as for the detail level.
		/// </summary>
		private static void CreateDataGrouping(int index, ExpressionInfo groupExpression, string groupingName, ConversionContext context)
		{
			DataGrouping dataGrouping = new DataGrouping();
			
			if(groupExpression != null)
            {
				int dummy = dataGrouping.Grouping.GroupExpressions.Add(groupExpression);
			}
			if(groupingName != null)
				dataGrouping.Grouping.Name = groupingName;

			if(index == 0)
				context.BandedList.CustomData.DataRowGroupings.Add(dataGrouping);
			else
				GetNestedGrouping(index-1, context.BandedList).DataGroupings.Add(dataGrouping);
		}

		/// <summary>
		/// Runs one step past the last group. Each group's header and footer items go to the
		/// grouping at its depth, and the detail items go to the deepest grouping, so the chain
		/// must be Groups.Count + 1 levels deep.
		/// </summary>
		internal static void DataGroupingFilling(BandedList bandedList)
		{
			for(int index = 0; index <= bandedList.Groups.Count; index++)
			{
				if(index == bandedList.Groups.Count)
					AddBandReportItems(bandedList.Details, GetNestedGrouping(index, bandedList).ReportItems);
				else
				{
					var dataGrouping = GetNestedGrouping(index, bandedList);
					AddBandReportItems(bandedList.Groups[index].Header, dataGrouping.ReportItems);
					AddBandReportItems(bandedList.Groups[index].Footer, dataGrouping.ReportItems);
				}
			}
		}

		/// <summary>
		/// Depth n is reached by following DataGroupings[0] n times from the first row grouping.
		/// Depths above Groups.Count throw.
		/// </summary>
		private static DataGrouping GetNestedGrouping(int index, BandedList bandedList)
		{
			if(index >= bandedList.Groups.Count + 1)
				throw new Exception("Group does not exist");
			DataGrouping returnedGrouping = bandedList.CustomData.DataRowGroupings[0];
			for(int i = 0; i < index; i++)
				returnedGrouping = returnedGrouping.DataGroupings[0];
			return returnedGrouping;
		}

		private static void AddBandReportItems(ReportBand currentBand, ReportItemCollection targetContainer)
		{
			// Groups without a footer, or a missing detail band, contribute nothing.
			if(currentBand == null)
				return;
			foreach(ReportItem reportItem in currentBand.ReportItems)
			{
				targetContainer.Add(reportItem);
			}
		}

		/// <summary>
		/// Shared state for one ConvertSections call; the converters read its flags and move
		/// NextGroupId.
		/// </summary>
		private sealed class ConversionContext
		{
			public readonly ReportType ReportType;
			public readonly Length MaxHeight;
			/// <summary>
			/// Index where the next group goes, which is also the count of groups still open;
			/// headers raise it and footers lower it.
			/// </summary>
			public int NextGroupId;
			public readonly BandedList BandedList;
			public readonly bool AllowsBandedListHeaderFooter;
			public readonly ReportHeader ReportHeader;
			public readonly bool HasPageHeader;
			public readonly bool HasReportHeader;
			public readonly Dictionary<Section, ReportBand> Matches;

			public ConversionContext(int nextGroupId, BandedList bandedList, ReportHeader reportHeader, bool hasPageHeader, bool allowsBandedListHeaderFooter, ReportType reportType, Length maxHeight)
			{
				NextGroupId = nextGroupId;
				BandedList = bandedList;
				AllowsBandedListHeaderFooter = allowsBandedListHeaderFooter;
				ReportHeader = reportHeader;
				HasPageHeader = hasPageHeader;
				HasReportHeader = reportHeader != null;
				ReportType = reportType;
				MaxHeight = maxHeight;
				Matches = new Dictionary<Section, ReportBand>();
			}

			public Length CurrentHeight
			{
				get
				{
					// Aggregate without a seed throws on an empty sequence, so the no-band case
					// returns zero explicitly.
					if(Matches.Count != 0)
						return Matches.Select(e => e.Value.Height).Aggregate((x, y) => x + y);
					return new Length("0");
				}
			}
		}
	}
}
