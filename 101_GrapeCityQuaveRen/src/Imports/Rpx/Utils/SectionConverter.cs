using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;

namespace GrapeCity.QuaveRen.Imports.Rpx.Utils
{
    internal static class SectionConverter
    {
        internal static Dictionary<GrapeCity.QuaveRen.SectionReportModel.Section, Band> ConvertSections(BandedList bandedList, SectionCollection sections,
            Length maxHeigth, ReportType reportType, bool isXmlDatasource)
        {
            var reportHeader = sections.Cast<GrapeCity.QuaveRen.SectionReportModel.Section>().FirstOrDefault(s => s.Type == SectionType.ReportHeader) as ReportHeader;
            var pageHeader = sections.Cast<GrapeCity.QuaveRen.SectionReportModel.Section>().FirstOrDefault(s => s.Type == SectionType.PageHeader) as PageHeader;
            // The list's own header and footer slots are used only when exactly one of report
            // header and page header exists; with both or neither, these sections become
            // page-number groups.
            var allowsBandedListHeaderFooter = (reportHeader == null && pageHeader != null) || (reportHeader != null && pageHeader == null);

            if (allowsBandedListHeaderFooter)
            {
                foreach (var section in sections)
                {
                    // Stops scanning once one section has ruled the header and footer slots out,
                    // so a later section cannot switch it back on.
                    if (!allowsBandedListHeaderFooter) break;
                    if (section.Type == SectionType.ReportHeader || section.Type == SectionType.ReportFooter ||
                        section.Type == SectionType.PageHeader || section.Type == SectionType.PageFooter)
                    {
                        // Chart, rich text or data-bound controls in any report- or page-level
                        // section force the group form instead of the list header or footer.
                        allowsBandedListHeaderFooter = !section.Controls.Cast<ARControl>().Any(c =>
                            c is ChartControl || c is RichTextBox || !string.IsNullOrEmpty(c.DataField));
                    }
                }
            }

            var context = new Context(0, bandedList, reportHeader, pageHeader != null, allowsBandedListHeaderFooter, reportType, maxHeigth);

            foreach (var section in sections)
            {
                // For the QuaveRen type, once the list has reached the height cap, every
                // remaining section is skipped with a warning and never appears in Matches.
                if (reportType == ReportType.Page && context.BandedList.Height >= maxHeigth)
                {
                    Trace.TraceWarning(Strings.SectionHasNotBeenConverted,section.Name);
                    continue;
                }
                
                switch (section.Type)
                {
                    case SectionType.ReportHeader:
                        ConvertReportHeader(section as ReportHeader, context);
                        break;
                    case SectionType.PageHeader:
                        ConvertPageHeader(section as PageHeader, context);
                        break;
                    case SectionType.GroupHeader:
                        ConvertGroupHeader(section as GroupHeader, context,isXmlDatasource);
                        break;
                    case SectionType.Detail:
                        ConvertDetail(section as Detail, context);
                        break;
                    case SectionType.GroupFooter:
                        ConvertGroupFooter(section as GroupFooter, context);
                        break;
                    case SectionType.PageFooter:
                        ConvertPageFooter(section as PageFooter, context);
                        break;
                    case SectionType.ReportFooter:
                        ConvertReportFooter(section as ReportFooter, context);
                        break;
                    default:
                        Trace.TraceWarning(Strings.SectionTypeNotSupported,section.Type);
                        break;
                }
                // The running height adds the section's own height, not the band height, so the
                // cap check on later sections uses the full section size.
                var newHeight = context.BandedList.Height + PropertyConverter.InchesToLength(section.Height);
                if (reportType == ReportType.Page && newHeight > maxHeigth)
                {
                    context.BandedList.Height = maxHeigth;
                }
                else
                {
                    context.BandedList.Height = newHeight;
                }
            }

            // Once the cap was reached, sections were skipped and the group count can be
            // unbalanced, so the mismatch check is not run.
            if (reportType == ReportType.Page && context.BandedList.Height >= maxHeigth)
            {
                return context.Matches;
            }
            // Every group header must be closed by a footer; a nonzero count here means the
            // headers and footers did not pair.
            if (context.NextGroupId != 0)
            {
                Trace.TraceError(Strings.GroupMismatch);
            }
            return context.Matches;
        }

        /// <summary>
        /// State shared by the section converters; NextGroupId is the current nesting depth, raised
        /// by headers and lowered by footers.
        /// </summary>
        private sealed class Context
        {
            public readonly ReportType ReportType;
            public readonly Length MaxHeight;

            public int NextGroupId;
            public readonly BandedList BandedList;
            public readonly bool AllowsBandedListHeaderFooter;
            public readonly ReportHeader ReportHeader;
            public readonly bool HasPageHeader;
            public readonly bool HasReportHeader;
            public readonly Dictionary<GrapeCity.QuaveRen.SectionReportModel.Section, Band> Matches;

            public Context(int nextGroupId, BandedList bandedList, GrapeCity.QuaveRen.SectionReportModel.ReportHeader reportHeader,
                bool hasPageHeader, bool allowsBandedListHeaderFooter,ReportType reportType, Length maxHeight)
            {
                NextGroupId = nextGroupId;
                BandedList = bandedList;
                AllowsBandedListHeaderFooter = allowsBandedListHeaderFooter;
                ReportHeader = reportHeader;
                HasPageHeader = hasPageHeader;
                HasReportHeader = reportHeader != null;
                ReportType = reportType;
                MaxHeight = maxHeight;
                Matches = new Dictionary<GrapeCity.QuaveRen.SectionReportModel.Section, Band>();
            }

            /// <summary>
            /// Sum of the heights of all bands created so far; zero when no band exists yet.
            /// </summary>
            public Length CurrentHeight
            {
                get
                {
                    if (Matches.Count != 0)
                    {
                        return Matches.Select(e => e.Value.Height).Aggregate((x, y) => x + y);
                    }
                    return new Length("0");
                }
                
            }
            
        }
        
        /// <summary>
        /// Either fills the list header slot or opens an outer group keyed on the page number.
        /// </summary>
        private static void ConvertReportHeader(ReportHeader reportHeader, Context context)
        {
            var band = CreateBandFromSection(reportHeader, context);
            ConvertNewPage(band, reportHeader.NewPage);
            band.RepeatOnNewPage = false;

            if (context.AllowsBandedListHeaderFooter)
            {
                context.BandedList.Header = band;
            }
            else
            {
                var bandedListGroup = new BandedListGroup();
                bandedListGroup.Name = band.Name;
                bandedListGroup.Header = band;
                // Grouping by page number is the expression used to stand in for a report- or
                // page-level section as a group.
                CreateDataGrouping(context.NextGroupId, ExpressionInfo.FromString("=Globals.PageNumber"), bandedListGroup.Name, context);

                context.BandedList.Groups.Add(bandedListGroup);
                context.NextGroupId++;
            }
        }

        private static void ConvertPageHeader(PageHeader pageHeader, Context context)
        {
            var band = CreateBandFromSection(pageHeader, context);
            band.PageBreakAtStart = false;
            band.PageBreakAtEnd = false;
            band.RepeatOnNewPage = true;
            band.CanGrow = false;

            // A page header also becomes a group when a report header exists, because the list
            // header slot then holds the report header.
            if (!context.AllowsBandedListHeaderFooter || context.HasReportHeader)
            {
                var bandedListGroup = new BandedListGroup();
                bandedListGroup.Name = pageHeader.Name;
                bandedListGroup.Header = band;
                CreateDataGrouping(context.NextGroupId, ExpressionInfo.FromString("=Globals.PageNumber"), bandedListGroup.Name, context);

                context.BandedList.Groups.Add(bandedListGroup);
                context.NextGroupId++;

                if (context.HasReportHeader)
                {
                    // A hidden zero-height band gets its own page-number group so that group depth
                    // stays balanced against the later report and page footers, which step back by
                    // two.
                    band = new Band
                    {
                        Name = context.ReportHeader.Name + "_2",
                        Height = PropertyConverter.InchesToLength(0),
                        Visibility = { Hidden = ExpressionInfo.FromString(true.ToString())
                        }
                    };

                    bandedListGroup = new BandedListGroup();
                    bandedListGroup.Name = band.Name;
                    bandedListGroup.Header = band;
                    CreateDataGrouping(context.NextGroupId, ExpressionInfo.FromString("=Globals.PageNumber"), bandedListGroup.Name, context);

                    context.BandedList.Groups.Add(bandedListGroup);
                    context.NextGroupId++;
                }
            }
            else
            {
                context.BandedList.Header = band;
            }
        }

        /// <summary>
        /// Opens a group one level deeper; its footer is attached later by ConvertGroupFooter at
        /// the same depth.
        /// </summary>
        private static void ConvertGroupHeader(GroupHeader groupHeader, Context context,bool isXmlDatasource = false)
        {
            var band = CreateBandFromSection(groupHeader, context);
            ConvertNewPage(band, groupHeader.NewPage);
            band.KeepTogether = groupHeader.KeepTogether;

            if (groupHeader.RepeatStyle == RepeatStyle.OnPageIncludingFooter ||
                groupHeader.RepeatStyle == RepeatStyle.OnPage ||
                groupHeader.RepeatStyle == RepeatStyle.All)
            {
                band.RepeatOnNewPage = true;
            }

            var bandedListGroup = new BandedListGroup();
            bandedListGroup.Name = groupHeader.Name;
            if (groupHeader.GroupKeepTogether == GroupKeepTogether.All ||
                groupHeader.GroupKeepTogether == GroupKeepTogether.FirstDetail)
            {
                bandedListGroup.KeepTogether = true;
            }
            
            bandedListGroup.Header = band;

            ExpressionInfo groupExpression;
            if (groupHeader.DataField == null)
            {
                // Without a data field, a constant expression puts all rows in one group.
                groupExpression = ExpressionInfo.FromString("=1");
            }
            else
            {
                groupExpression = PropertyConverter.DataFieldToExpression(groupHeader.DataField, bandedListGroup.Name,isXmlDatasource);
            }
            CreateDataGrouping(context.NextGroupId, groupExpression, bandedListGroup.Name,context);

            context.BandedList.Groups.Add(bandedListGroup);
            context.NextGroupId++;
        }

        private static void ConvertDetail(Detail detail, Context context)
        {
            var band = CreateBandFromSection(detail, context);

            ConvertNewPage(band, detail.NewPage);
            band.KeepTogether = detail.KeepTogether;

            context.BandedList.Details = band;
            // The detail grouping takes no expression or name and is nested at the current depth,
            // below every open group.
            CreateDataGrouping(context.NextGroupId,null,null,context);
        }

        /// <summary>
        /// Closes the innermost open group by attaching the footer to it.
        /// </summary>
        private static void ConvertGroupFooter(GroupFooter groupFooter, Context context)
        {
            var band = CreateBandFromSection(groupFooter, context);

            ConvertNewPage(band, groupFooter.NewPage);
            band.KeepTogether = groupFooter.KeepTogether;
            band.PrintAtBottom = groupFooter.PrintAtBottom;

            context.NextGroupId--;
            if (context.NextGroupId < 0)
            {
                Trace.TraceError(Strings.GroupMismatch);
            }
            // When the depth went below zero the error is only traced, and the indexer below is
            // then called with -1.
            context.BandedList.Groups[context.NextGroupId].Footer = band;
        }

        private static void ConvertPageFooter(PageFooter pageFooter, Context context)
        {
            var band = CreateBandFromSection(pageFooter, context);
            band.PrintAtBottom = true;
            band.RepeatOnNewPage = true;
            band.CanGrow = false;

            if (!context.AllowsBandedListHeaderFooter || context.HasReportHeader)
            {
                context.NextGroupId--;
                if (context.HasReportHeader)
                {
                    context.NextGroupId--;
                }
                // With a report header, two groups were pushed after the page header's own (page
                // header, then the hidden "_2" group), so the page footer steps back two levels to
                // land on the page header group.
                context.BandedList.Groups[context.NextGroupId].Footer = band;
            }
            else
            {
                context.BandedList.Footer = band;
            }

            // This check runs after the footer has already been assigned, so a negative index is
            // not reached here.
            if (context.NextGroupId < 0)
            {
                Trace.TraceError(Strings.GroupMismatch);
                return;
            }
        }

        private static void ConvertReportFooter(ReportFooter reportFooter, Context context)
        {
            var band = CreateBandFromSection(reportFooter, context);
            ConvertNewPage(band, reportFooter.NewPage);
            band.KeepTogether = reportFooter.KeepTogether;
            band.PrintAtBottom = reportFooter.PrintAtBottom;

            if (context.AllowsBandedListHeaderFooter)
            {
                context.BandedList.Footer = band;
                return;
            }
            
            context.NextGroupId--;
            if (context.NextGroupId < 0)
            {
                Trace.TraceError(Strings.GroupMismatch);
            }
            
            if (context.HasPageHeader)
            {
                // With a page header, the two page-number groups it added sit above the report
                // header's own group, so the report footer goes two levels out and a hidden empty
                // band fills the inner footer slot.
                context.BandedList.Groups[context.NextGroupId + 2].Footer = band;
                band = new Band
                {
                    Name = "FooterSequenceFix",
                    Height = PropertyConverter.InchesToLength(0),
                    Visibility = {Hidden = ExpressionInfo.FromString(true.ToString())}

                };
                context.BandedList.Groups[context.NextGroupId].Footer = band;
                return;
            }
            context.BandedList.Groups[context.NextGroupId].Footer = band;
        }

        /// <summary>
        /// Builds a band for a section and records the section-to-band pair in Matches; a section
        /// added twice would make Dictionary.Add throw.
        /// </summary>
        private static Band CreateBandFromSection(GrapeCity.QuaveRen.SectionReportModel.Section section, Context context)
        {
            var band = new Band
            {
                Name = section.Name
            };

            if (context.ReportType == ReportType.Rdl)
            {
                band.Height = PropertyConverter.InchesToLength(PropertyConverter.ProcessValue(section.Height, "Height",
                    section.Name));
            }
            else
            {
                var height =
                    PropertyConverter.InchesToLength(PropertyConverter.ProcessValue(section.Height, "Height",
                        section.Name));
                // Outside Rdl, the band is trimmed so the total band height stays at MaxHeight:
                // 3in used, 2in section, 4in cap gives a 1in band.
                var newHeight = context.CurrentHeight + height;
                if (context.CurrentHeight + height > context.MaxHeight)
                {
                    band.Height = height - (newHeight - context.MaxHeight);
                }
                else
                {
                    band.Height = height;
                }
            }
            

            band.CanGrow = section.CanGrow;
            band.CanShrink = section.CanShrink;

            // Visibility is written as the text "True" or "False" from bool.ToString.
            band.Visibility.Hidden = ExpressionInfo.FromString((!section.Visible).ToString());

            context.Matches.Add(section,band);
            return band;
        }

        private static void ConvertNewPage(Band band, NewPage newPage)
        {
            switch (newPage)
            {
                case NewPage.None:
                    break;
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
        /// Index 0 adds a top-level row grouping; any other index nests the grouping under the
        /// first child chain at depth index - 1.
        /// </summary>
        private static void CreateDataGrouping(int index, ExpressionInfo groupExpression, string groupingName,Context context)
        {
            var dataGrouping = new DataGrouping();

            if (groupExpression != null)
            {
                dataGrouping.Grouping.GroupExpressions.Add(groupExpression);
            }

            if (groupingName != null)
            {
                dataGrouping.Grouping.Name = groupingName;
            }

            if (index == 0)
            {
                context.BandedList.CustomData.DataRowGroupings.Add(dataGrouping);
                return;
            }
            var targetGrouping = GetNestedGrouping(index - 1, context.BandedList);
            targetGrouping.DataGroupings.Add(dataGrouping);
        }

        /// <summary>
        /// Copies each group's header and footer items into the grouping at the same depth, then
        /// the detail items into the deepest grouping, one level past the last group.
        /// </summary>
        internal static void DataGroupingFilling(BandedList bandedList)
        {
            for (var i = 0; i <= bandedList.Groups.Count; i++)
            {
                if (i == bandedList.Groups.Count)
                {
                    AddBandReportItems(bandedList.Details, GetNestedGrouping(i, bandedList).ReportItems);
                    break;
                }

                var dataGrouping = GetNestedGrouping(i, bandedList);
                AddBandReportItems(bandedList.Groups[i].Header, dataGrouping.ReportItems);
                AddBandReportItems(bandedList.Groups[i].Footer, dataGrouping.ReportItems);
            }
        }

        /// <summary>
        /// Walks the first child at each level; index may be one past the last group, reaching the
        /// detail grouping, and anything beyond throws.
        /// </summary>
        private static DataGrouping GetNestedGrouping(int index, BandedList bandedList)
        {
            if (index >= (bandedList.Groups.Count + 1))
            {
                throw new Exception("Group does not exist");
            }

            var dataGrouping = bandedList.CustomData.DataRowGroupings[0];

            for (var i = 0; i < index; i++)
            {
                dataGrouping = dataGrouping.DataGroupings[0];
            }
            return dataGrouping;
        }

        private static void AddBandReportItems(Band currentBand, ReportItemCollection targetContainer)
        {
            // A missing header or footer band adds nothing.
            if (currentBand == null)
            {
                return;
            }

            foreach (ReportItem reportItem in currentBand.ReportItems)
            {
                targetContainer.Add(reportItem);
            }
        }
    }
}
