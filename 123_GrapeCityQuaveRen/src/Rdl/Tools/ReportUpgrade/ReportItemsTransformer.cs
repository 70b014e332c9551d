/*
 * Upgrades the report items of a page report in place. Classic Matrix items become Tablix items
 * and classic charts become DV charts, while containers, lists, tables, tablixes, fixed pages and
 * banded lists have their nested items upgraded recursively. The static Transform entry builds one
 * transformer per report and walks each body through Transform, which dispatches by runtime type,
 * catches any failure, logs type changes or errors and falls back to the unchanged item. All
 * instance methods share one NameProvider, seeded with the names found in the report, and one
 * ReportComponentCopier that clones items, members, rows and cells by serializing and
 * deserializing them and then renames the clones. After items are replaced, container, list,
 * table, tablix and body sizes are recomputed or grown to enclose their contents, and the
 * collected log entries are returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using Axis = GrapeCity.QuaveRen.PageReportModel.Axis;
using Chart = GrapeCity.QuaveRen.PageReportModel.Chart;
using ChartPalette = GrapeCity.QuaveRen.PageReportModel.ChartPalette;
using DV = GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Rdl.Tools.ReportUpgrade
{
    using Border = GrapeCity.QuaveRen.PageReportModel.Border;

    using Chart = GrapeCity.QuaveRen.PageReportModel.Chart;
    using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

    /// <summary>
    /// Holds per-report state, so an instance is made only through the static Transform method and
    /// is used for a single run over one report.
    /// </summary>
    public class ReportItemsTransformer
    {
        #region Fields

        /// <summary>
        /// Maps each DV legend type to the plot chart types that can show it; CreatePlotLegends
        /// emits one legend per entry whose list shares at least one plot type with the converted
        /// chart's plots. Line appears under all three types, so a chart with a line plot gets a
        /// color, a shape and a size legend.
        /// </summary>
        private static readonly Dictionary<LegendType, List<PlotChartType>> supportedPlotTypes =
            new Dictionary<LegendType, List<PlotChartType>>
            {
                {
                    LegendType.Color, new List<PlotChartType>
                    {
                        PlotChartType.Bar, PlotChartType.Column, PlotChartType.Area, PlotChartType.Bubble,
                        PlotChartType.Funnel, PlotChartType.Gantt, PlotChartType.Pie, PlotChartType.Pyramid,
                        PlotChartType.Line, PlotChartType.Scatter, PlotChartType.PolarBar, PlotChartType.PolarColumn
                    }
                },
                {
                    LegendType.Shape, new List<PlotChartType>
                    {
                        PlotChartType.Line, PlotChartType.Scatter
                    }
                },
                {
                    LegendType.Size, new List<PlotChartType>
                    {
                        PlotChartType.Line, PlotChartType.Bubble
                    }
                }
            };

        /// <summary>
        /// The report being upgraded in place; ProcessReport reads its section count to choose
        /// between the single body and the per-section bodies.
        /// </summary>
        private readonly Report report;
        private readonly ReportComponentCopier reportComponentCopier;
        /// <summary>
        /// Supplies the serializer that the copier uses for deep copies; it is built around this
        /// same report.
        /// </summary>
        private readonly IComponentSerializationProvider serializationProvider;
        /// <summary>
        /// Accumulates one entry per item whose type changed or whose transformation failed; it is
        /// returned as an array at the end of the run.
        /// </summary>
        private readonly TransformationInfo transformationInfo;
        /// <summary>
        /// Shared with the copier, so names handed to cloned items and groupings are unique across
        /// the whole run, not only within one copy.
        /// </summary>
        private readonly NameProvider nameProvider;

        #endregion Fields

        #region Public-Methods (1)

        /// <summary>
        /// Upgrades pageReport in place and returns the log entries; an empty array means no item
        /// changed type and none failed. Exceptions inside single items are caught and logged, but
        /// a body whose parent is neither a Report nor a ReportSection still throws out of this
        /// method.
        /// </summary>
        public static TransformationInfoEntry[] Transform(Report pageReport)
        {
            if (pageReport == null)
            {
                throw new ArgumentNullException("pageReport");
            }

            var transformer = new ReportItemsTransformer(pageReport);
            return transformer.TransformReport();
        }

        #endregion Public-Methods

        #region Constructors (1)

        /// <summary>
        /// Name collection happens here, before any item is changed, so the names of all original
        /// items are already reserved when the first clone is renamed.
        /// </summary>
        private ReportItemsTransformer(Report pageReport)
        {
            if (pageReport == null)
            {
                throw new ArgumentNullException("pageReport");
            }

            this.report = pageReport;

            this.nameProvider = new NameProvider(pageReport);

            this.serializationProvider = new DesignerSerializationProvider(() => pageReport);

            // The copier and this transformer share the same NameProvider instance, so both draw
            // from one pool of reserved names.
            this.reportComponentCopier = new ReportComponentCopier(nameProvider, this.serializationProvider);

            this.transformationInfo = new TransformationInfo();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Copies the shared ReportItem settings first and then the data-region settings; used when
        /// a classic Matrix or Chart is replaced by a new object of another type. Filters are
        /// cleared before copying, whereas DataSetParameters are appended to whatever the target
        /// already holds.
        /// </summary>
        private void CopyDataRegionProperties(DataRegion target, DataRegion source)
        {
            CopyReportItemProperties(target, source);

            target.DataSetName = source.DataSetName;
            target.DataSetParameters.AddRange(source.DataSetParameters);

            target.Filters.Clear();
            source.Filters.ForEach(f => target.Filters.Add(f));

            target.FixedHeight = source.FixedHeight;
            target.FixedWidth = source.FixedWidth;
            target.NewSection = source.NewSection;
            target.NoRows = source.NoRows;
            target.OverflowName = source.OverflowName;
            target.PageBreakAtEnd = source.PageBreakAtEnd;
            target.PageBreakAtStart = source.PageBreakAtStart;
        }

        /// <summary>
        /// Name is copied as well, so the replacement item keeps the original's name in the report
        /// and in later lookups.
        /// </summary>
        private void CopyReportItemProperties(ReportItem target, ReportItem source)
        {
            target.Action = source.Action;
            target.Bookmark = source.Bookmark;
            target.Custom = source.Custom;
            target.DataElementName = source.DataElementName;
            target.DataElementOutput = source.DataElementOutput;
            target.Height = source.Height;
            target.KeepTogether = source.KeepTogether;
            target.Label = source.Label;
            target.LayerName = source.LayerName;
            target.Left = source.Left;
            target.LinkToChild = source.LinkToChild;
            target.Name = source.Name;
            target.Style = source.Style;
            target.ToolTip = source.ToolTip;
            target.Top = source.Top;
            target.Visibility = source.Visibility;
            target.Width = source.Width;
            target.ZIndex = source.ZIndex;
        }

        /// <summary>
        /// Treats empty text and the words inherit or inherited, in any letter case, as no value
        /// and returns ExpressionInfo.EmptyString; any other expression is returned as is. Example:
        /// Inherit gives an empty expression, while 2pt is kept. Used for axis format and tick
        /// sizes so inherited values do not become literal settings on the DV axis.
        /// </summary>
        private ExpressionInfo CutInherited(ExpressionInfo expr)
        {
            var text = (string)expr;
            if (string.IsNullOrEmpty(text) ||
                string.Equals(text, "inherit", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(text, "inherited", StringComparison.OrdinalIgnoreCase))
            {
                return ExpressionInfo.EmptyString;
            }

            return expr;
        }

        /// <summary>
        /// Copies only the font and text-layout properties, leaving borders, background and padding
        /// of the target untouched; feeds legend, title and axis text styles from the classic
        /// style.
        /// </summary>
        private void CopyTextStyle(Style target, Style source)
        {
            target.Color = source.Color;
            target.FontFamily = source.FontFamily;
            target.FontSize = source.FontSize;
            target.FontStyle = source.FontStyle;
            target.FontWeight = source.FontWeight;
            target.TextAlign = source.TextAlign;
            target.TextDecoration = source.TextDecoration;
            target.TextIndent = source.TextIndent;
            target.TextJustify = source.TextJustify;
        }

        /// <summary>
        /// Height is the depth of the column header area plus the sum of all body row heights.
        /// Example: a column hierarchy whose first branch has header sizes 0.25in and 0.25in and a
        /// body with two 0.3in rows gives 0.5in + 0.6in = 1.1in. Only the first branch of the
        /// column hierarchy is measured, by SumLevelSizes.
        /// </summary>
        internal static Length CalculateHeight(Tablix tablix)
        {
            if (tablix == null)
            {
                throw new ArgumentNullException("tablix");
            }

            var height = Length.Zero;
            height = Length.Add(height, SumLevelSizes(tablix.TablixColumnHierarchy.TablixMembers));
            tablix.TablixBody.TablixRows.ForEach(r => height = Length.Add(height, r.Height));
            return height;
        }

        /// <summary>
        /// Mirror of CalculateHeight: the row header area width, measured down the first branch of
        /// the row hierarchy, plus the sum of all body column widths.
        /// </summary>
        internal static Length CalculateWidth(Tablix tablix)
        {
            if (tablix == null)
            {
                throw new ArgumentNullException("tablix");
            }

            var width = Length.Zero;
            width = Length.Add(width, SumLevelSizes(tablix.TablixRowHierarchy.TablixMembers));
            tablix.TablixBody.TablixColumns.ForEach(c => width = Length.Add(width, c.Width));
            return width;
        }

        private static void AdjustInternalSizes(Tablix tablix)
        {
            if (tablix == null)
            {
                throw new ArgumentNullException("tablix");
            }
        }

        /// <summary>
        /// Only grows the container: width or height is raised to the bounding size of its children
        /// when the current value is valid and smaller, and is never reduced. An invalid width or
        /// height is left as it is. Example: children reaching a right edge of 4in inside a 3in
        /// wide container raise Width to 4in.
        /// </summary>
        private void AdjustContainerSize<T>(T container)
            where T : ReportItem, IRdlContainer
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            //86 ensure that width/height of container is not less than bounding rectangle sizes
            var boundingSizes = GetBoundingRectangleSizes(container.ReportItems);
            if (container.Width.IsValid && container.Width < boundingSizes.Item1)
            {
                container.Width = boundingSizes.Item1;
            }

            if (container.Height.IsValid && container.Height < boundingSizes.Item2)
            {
                container.Height = boundingSizes.Item2;
            }
        }

        /// <summary>
        /// Deep copy through serialization; the result and all its nested items come back with
        /// fresh unique names.
        /// </summary>
        private ReportItem Copy(ReportItem reportItem)
        {
            return reportComponentCopier.Copy(reportItem);
        }

        /// <summary>
        /// A column carries only its width here, so a new object is built directly instead of going
        /// through the serializer; a null column throws.
        /// </summary>
        private TablixColumn Copy(TablixColumn tablixColumn)
        {
            if (tablixColumn == null)
            {
                throw new ArgumentNullException("tablixColumn");
            }

            return new TablixColumn
            {
                Width = tablixColumn.Width
            };
        }

        private TablixCell Copy(TablixCell tablixCell)
        {
            return reportComponentCopier.Copy(tablixCell);
        }

        /// <summary>
        /// The returned member comes from a discarded copy of a temporary tablix; callers attach it
        /// under a parent with AddChildren.
        /// </summary>
        private TablixMember Copy(TablixMember tablixMember)
        {
            return reportComponentCopier.Copy(tablixMember);
        }

        private TablixRow Copy(TablixRow tablixRow)
        {
            return reportComponentCopier.Copy(tablixRow);
        }

        /// <summary>
        /// Walks upward from the member itself through Parent links while they are TablixMembers
        /// and returns the first one found in possibleAncestors, which can be the member itself.
        /// Returns null when the walk leaves the member chain without a match, for example for a
        /// leaf that sits under a different static branch.
        /// </summary>
        private TablixMember GetAncestor(TablixMember member, IEnumerable<TablixMember> possibleAncestors)
        {
            TablixMember result = member;
            while (result != null && !possibleAncestors.Contains(result))
            {
                result = result.Parent as TablixMember;
            }

            return result;
        }

        /// <summary>
        /// A missing header or footer counts as zero height; otherwise all of its rows are summed.
        /// </summary>
        private static Length GetTableHeaderFooterHeight(HeaderFooter headerFooter)
        {
            var height = Length.Zero;
            (headerFooter?.TableRows ?? Enumerable.Empty<TableRow>()).
                ForEach(row => height = Length.Add(height, row.Height));
            return height;
        }

        /// <summary>
        /// Adds the rows of the table header, footer and details and of every group header and
        /// footer. Example: a 0.25in header, one 0.25in detail row and one group with a 0.25in
        /// header give 0.75in.
        /// </summary>
        private static Length GetTableHeight(Table table)
        {
            var height = Length.Zero;
            height = Length.Add(height, GetTableHeaderFooterHeight(table.Header));
            height = Length.Add(height, GetTableHeaderFooterHeight(table.Footer));
            if (table.Details != null)
            {
                table.Details.TableRows.ForEach(row => height = Length.Add(height, row.Height));
            }

            table.TableGroups.ForEach(tableGroup =>
            {
                height = Length.Add(height, GetTableHeaderFooterHeight(tableGroup.Header));
                height = Length.Add(height, GetTableHeaderFooterHeight(tableGroup.Footer));
            });
            return height;
        }

        /// <summary>
        /// Table width is the plain sum of its column widths.
        /// </summary>
        private static Length GetTableWidth(Table table)
        {
            var width = Length.Zero;
            table.TableColumns.ForEach(column => width = Length.Add(width, column.Width));
            return width;
        }

        private TransformationInfoEntry[] GetTransformationInfo()
        {
            return transformationInfo.GetEntries();
        }

        /// <summary>
        /// Forwards to TransformationInfo.Log, which rejects an empty name, source type or result
        /// type with an ArgumentException.
        /// </summary>
        private void LogTransformationInfo(string name, string sourceType, string resultType, IEnumerable<Exception> errors = null)
        {
            transformationInfo.Log(name, sourceType, resultType, errors);
        }

        /// <summary>
        /// Guarantees a non-null PageBreak on the grouping: a missing one is created with
        /// BreakLocation.None, and an existing one keeps its location. A null grouping stays null,
        /// and the member that receives it then looks static to every later step that tests
        /// Grouping != null.
        /// </summary>
        private Grouping Patch(Grouping grouping)
        {
            if (grouping == null)
            {
                return null;
            }

            var breakLocation = grouping.PageBreak?.BreakLocation ?? BreakLocation.None;
            if (grouping.PageBreak == null)
            {
                grouping.PageBreak = new PageBreak {BreakLocation = breakLocation};
            }
            else
            {
                if (grouping.PageBreak.BreakLocation == BreakLocation.None)
                {
                    grouping.PageBreak.BreakLocation = breakLocation;
                }
            }

            return grouping;
        }

        /// <summary>
        /// Takes a snapshot of the children before clearing the collection, transforms each, and
        /// puts the results back in the same order. A child whose transformation failed comes back
        /// unchanged, so the number of children stays the same.
        /// </summary>
        private void ProcessIRdlContainer(IRdlContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            // The array snapshot is needed because the collection is cleared below and the
            // transformed items replace the originals.
            var oldReportItems = container.ReportItems.ToArray();

            var newReportItems = oldReportItems.Select(ri =>
                {
                    return this.Transform(ri);
                })
                .ToArray();

            container.ReportItems.Clear();
            container.ReportItems.AddRange(newReportItems);
        }

        /// <summary>
        /// A report without sections has its own Body; otherwise each section's Body is processed
        /// in section order.
        /// </summary>
        private void ProcessReport(Report report)
        {
            if (report == null)
            {
                throw new ArgumentNullException("report");
            }

            if (this.report.ReportSections.Count == 0)
            {
                this.ProcessBody(report.Body);
            }
            else
            {
                foreach (var reportSection in report.ReportSections)
                {
                    this.ProcessBody(reportSection.Body);
                }
            }
        }

        private TransformationInfoEntry[] TransformReport()
        {
            ProcessReport(report);
            return GetTransformationInfo();
        }

        /// <summary>
        /// Children are transformed before the bounding box is measured, because converted items
        /// such as a Tablix built from a Matrix get freshly calculated sizes. The width grows on
        /// the owning Report or ReportSection, the height on the Body itself; both only grow, never
        /// shrink.
        /// </summary>
        private void ProcessBody(Body body)
        {
            if (body == null)
            {
                throw new ArgumentNullException("body");
            }

            this.ProcessIRdlContainer(body);

            var boundingSizes = GetBoundingRectangleSizes(body.ReportItems);

            var parentReport = body.Parent as Report;
            var parentReportSection = body.Parent as ReportSection;

            // Such a body has nowhere to store the width; this exception is not caught by
            // Transform and ends the whole run.
            if (parentReport == null && parentReportSection == null)
            {
                throw new Exception("Body parent must be Report or ReportSection");
            }

            //86 ensure that width/height of body is not less than bounding rectangle sizes
            if (parentReport != null)
            {
                if (parentReport.Width < boundingSizes.Item1)
                {
                    parentReport.Width = boundingSizes.Item1;
                }

                if (body.Height < boundingSizes.Item2)
                {
                    body.Height = boundingSizes.Item2;
                }
            }
            else
            {
                if (parentReportSection.Width < boundingSizes.Item1)
                {
                    parentReportSection.Width = boundingSizes.Item1;
                }

                if (body.Height < boundingSizes.Item2)
                {
                    body.Height = boundingSizes.Item2;
                }
            }
        }

        /// <summary>
        /// Wraps TransformReportItem with logging and a fallback. Name and type are captured first
        /// because the result may be a different object. A log entry is written only when the
        /// simple type name or namespace differs, as for Matrix to Tablix, or for Chart to the DV
        /// Chart, whose simple name is also Chart but whose namespace differs. On any exception the
        /// error is logged with identical source and result type and the original item is returned,
        /// so one bad item does not stop the rest of the report.
        /// </summary>
        private ReportItem Transform(ReportItem reportItem)
        {
            if (reportItem == null)
            {
                throw new ArgumentNullException("reportItem");
            }

            var orgRIName = reportItem.Name;
            var orgReportItemType = reportItem.GetType();

            try
            {
                var newReportItem = this.TransformReportItem(reportItem);

                var newReportItemType = newReportItem.GetType();

                if (orgReportItemType.Name != newReportItemType.Name || orgReportItemType.Namespace != newReportItemType.Namespace)
                {
                    LogTransformationInfo(orgRIName, orgReportItemType.Name, newReportItemType.Name);
                }

                return newReportItem;
            }
            catch (Exception e)
            {
                LogTransformationInfo(orgRIName, orgReportItemType.Name, orgReportItemType.Name, new[] { e });
                return reportItem;
            }
        }

        /// <summary>
        /// Dispatches on the runtime type, and the first matching check wins. A CustomReportItem of
        /// any type other than BandedList falls through to the remaining checks, and an item
        /// matching none of them is returned unchanged.
        /// </summary>
        private ReportItem TransformReportItem(ReportItem reportItem)
        {
            if (reportItem == null)
            {
                throw new ArgumentNullException("reportItem");
            }

            var custom = reportItem as CustomReportItem;
            if (custom != null)
            {
                if (custom.Type == "BandedList")
                {
                    return TransformBandedList(custom);
                }
            }

            var container = reportItem as Container;
            if (container != null)
            {
                return this.TransformContainer(container);
            }

            var fixedPage = reportItem as FixedPage;
            if (fixedPage != null)
            {
                return this.TransformFixedPage(fixedPage);
            }

            var list = reportItem as List;
            if (list != null)
            {
                return this.TransformList(list);
            }

            var matrix = reportItem as Matrix;
            if (matrix != null)
            {
                return this.TransformMatrix(matrix);
            }

            var table = reportItem as Table;
            if (table != null)
            {
                return this.TransformTable(table);
            }

            var tablix = reportItem as Tablix;
            if (tablix != null)
            {
                return this.TransformTablix(tablix);
            }

            var chart = reportItem as Chart;
            if (chart != null)
            {
                return TransformChart(chart);
            }

            return reportItem;
        }

        /// <summary>
        /// Children first, then the container is grown to enclose them, so the sizes measured are
        /// those of the already transformed children.
        /// </summary>
        private ReportItem TransformContainer(Container container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            this.ProcessIRdlContainer(container);

            //86 ensure that width/height of container is not less than bounding rectangle sizes

            this.AdjustContainerSize(container);

            return container;
        }

        /// <summary>
        /// Row groupings are visited before column groupings; each is handled recursively, and the
        /// custom item itself is returned unchanged.
        /// </summary>
        private ReportItem TransformBandedList(CustomReportItem bList)
        {
            foreach (var grouping in bList.CustomData.DataRowGroupings.Concat(bList.CustomData.DataColumnGroupings))
            {
                TransformDataGrouping(grouping);
            }

            return bList;
        }

        /// <summary>
        /// Depth first: nested groupings are transformed before this grouping's own items, which
        /// are replaced in place by index so their positions stay the same.
        /// </summary>
        private void TransformDataGrouping(DataGrouping dataGrouping)
        {
            foreach (var g in dataGrouping.DataGroupings)
            {
                TransformDataGrouping(g);
            }

            for (var i = 0; i < dataGrouping.ReportItems.Count; i++)
            {
                dataGrouping.ReportItems[i] = Transform(dataGrouping.ReportItems[i]);
            }
        }

        /// <summary>
        /// Each page is treated as a container, but unlike TransformContainer neither the pages nor
        /// the fixed page are resized afterwards.
        /// </summary>
        private ReportItem TransformFixedPage(FixedPage fixedPage)
        {
            if (fixedPage == null)
            {
                throw new ArgumentNullException("fixedPage");
            }

            fixedPage.Pages.ForEach(page => ProcessIRdlContainer(page));
            return fixedPage;
        }

        private ReportItem TransformList(List list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            this.ProcessIRdlContainer(list);

            //86 ensure that width/height of list is not less than bounding rectangle sizes
            this.AdjustContainerSize(list);

            return list;
        }

        /// <summary>
        /// Builds a new Tablix from the classic matrix in four steps: copy the data-region
        /// settings, build the corner, build the column and then the row hierarchy, then fill the
        /// body by expanding matrix cells to match the leaves of those hierarchies. Any structural
        /// mismatch throws, and Transform then keeps the original matrix and logs the error.
        /// </summary>
        private ReportItem TransformMatrix(Matrix matrix)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException("matrix");
            }

            var tablix = new Tablix();
            CopyDataRegionProperties(tablix, matrix);

            tablix.GroupsBeforeRowHeaders = matrix.GroupsBeforeRowHeaders;
            tablix.LayoutDirection = matrix.LayoutDirection;
            tablix.RepeatColumnHeaders = true;
            tablix.RepeatRowHeaders = true;

            // Corner, hierarchies and body are reset so that only members, rows and columns
            // produced from the matrix remain in the new Tablix.
            tablix.TablixCorner = null;

            var columnHierarchy = tablix.TablixColumnHierarchy;
            columnHierarchy.TablixMembers.Clear();

            var rowHierarchy = tablix.TablixRowHierarchy;
            rowHierarchy.TablixMembers.Clear();

            var body = tablix.TablixBody;
            body.TablixColumns.Clear();
            body.TablixRows.Clear();

            // Inside MakeTablixCorner the first count passed becomes the number of corner rows:
            // column groupings stack header rows above the body, and row groupings add header
            // columns beside it. Example: two row groupings and one column grouping give one
            // corner row of two cells.
            var cornerRowSpan = matrix.RowGroupings.Count;
            var cornerColSpan = matrix.ColumnGroupings.Count;

            tablix.TablixCorner = MakeTablixCorner(matrix.Corner, cornerColSpan, cornerRowSpan);

            IList<TablixMember> columnHierarchyStatics = null;
            // The column hierarchy is built first; the ref argument receives the members of the
            // deepest static level, which together with the returned leaves decides how body
            // columns are copied.
            var columnHierarchyLeaves = ProcessColumnGroupings(matrix.ColumnGroupings, columnHierarchy, ref columnHierarchyStatics);

            IList<TablixMember> rowHierarchyStatics = null;
            var rowHierarchyLeaves = ProcessRowGroupings(matrix.RowGroupings, rowHierarchy, ref rowHierarchyStatics);

            // Cells are placed only after both hierarchies exist, because the column and row
            // schemes are derived from their statics and leaves.
            ProcessMatrixRowsColumns(
                matrix.MatrixRows,
                matrix.MatrixColumns,
                body,
                rowHierarchyStatics,
                rowHierarchyLeaves,
                columnHierarchyStatics,
                columnHierarchyLeaves);

            // The size comes from the new structure, not from the classic matrix.
            AdjustSizes(tablix);
            return tablix;
        }

        /// <summary>
        /// Returns null, meaning no corner, when the matrix has no corner or either count is zero
        /// or less. Otherwise builds a grid of cornerRowSpan rows by cornerColSpan cells in which
        /// only the top-left cell has contents, spanning the whole grid and holding the transformed
        /// first item of the matrix corner; all other cells get null contents. Example: counts 1
        /// and 2 give one row holding a spanning cell and one empty cell.
        /// </summary>
        private TablixCorner MakeTablixCorner(Corner matrixCorner, int cornerRowSpan, int cornerColSpan)
        {
            if ((matrixCorner == null) || (cornerColSpan <= 0) || (cornerRowSpan <= 0))
            {
                return null;
            }

            var corner = new TablixCorner();

            corner.TablixCornerRows.Clear();
            Enumerable.Range(0, cornerRowSpan).ForEach(rowIndex =>
            {
                var row = new TablixCornerRow();
                row.TablixCornerCell.Clear();
                Enumerable.Range(0, cornerColSpan).ForEach(cellIndex =>
                {
                    row.TablixCornerCell.Add(
                        rowIndex == 0 && cellIndex == 0
                            ? new TablixCornerCell
                            {
                                CellContents = new CellContents
                                {
                                    ColSpan = cornerColSpan,
                                    RowSpan = cornerRowSpan,
                                    ReportItem = this.Transform(matrixCorner.ReportItems[0])
                                }
                            }
                            : new TablixCornerCell { CellContents = null });
                });

                corner.TablixCornerRows.Add(row);
            });

            return corner;
        }

        /// <summary>
        /// Splits each column grouping into its dynamic part, its statics and its height, level by
        /// level in order, and passes these parallel lists to the shared builder; heights become
        /// header sizes because column headers stack vertically.
        /// </summary>
        private IList<TablixMember> ProcessColumnGroupings(
            IEnumerable<ColumnGrouping> columnGroupings, TablixHierarchy columnHierarchy,
            ref IList<TablixMember> columnHierarchyStatics)
        {
            var dynamicsList = new List<DynamicColumnsRows>();
            var staticsList = new List<IEnumerable<StaticRowColumn>>();
            var levelSizes = new List<Length>();

            columnGroupings.ForEach(cg =>
            {
                dynamicsList.Add(cg.DynamicColumns);
                staticsList.Add(cg.StaticColumns);
                levelSizes.Add(cg.Height);
            });

            return ProcessColumnRowGroupings(dynamicsList, staticsList, levelSizes,
                columnHierarchy, ref columnHierarchyStatics, true);
        }

        /// <summary>
        /// Same as ProcessColumnGroupings but with widths as sizes, since row headers sit side by
        /// side.
        /// </summary>
        private IList<TablixMember> ProcessRowGroupings(
            IEnumerable<RowGrouping> rowGroupings, TablixHierarchy rowHierarchy,
            ref IList<TablixMember> rowHierarchyStatics)
        {
            var dynamicsList = new List<DynamicColumnsRows>();
            var staticsList = new List<IEnumerable<StaticRowColumn>>();
            var levelSizes = new List<Length>();

            rowGroupings.ForEach(rg =>
            {
                dynamicsList.Add(rg.DynamicRows);
                staticsList.Add(rg.StaticRows);
                levelSizes.Add(rg.Width);
            });

            return ProcessColumnRowGroupings(dynamicsList, staticsList, levelSizes,
                rowHierarchy, ref rowHierarchyStatics, false);
        }

        /// <summary>
        /// Builds the member tree one grouping level at a time, top down, keeping
        /// previousLevelMembers as the current frontier. A dynamic level adds one grouped member,
        /// plus an optional subtotal member before or after it, under each frontier member chosen
        /// for copying; a static level adds its static members under every frontier member. The
        /// first set of children uses the original objects and later sets use clones, since one
        /// member cannot sit under two parents. Returns the final frontier as leaves and reports
        /// the last static level through hierarchyStatics.
        /// </summary>
        private IList<TablixMember> ProcessColumnRowGroupings(
            IList<DynamicColumnsRows> dynamicColumnsRowsList, IList<IEnumerable<StaticRowColumn>> staticRowsColumnsList,
            IList<Length> levelSizes, TablixHierarchy hierarchy,
            ref IList<TablixMember> hierarchyStatics, bool isColumnHierarchy)
        {
            // Stays null when no level is static; the caller then receives an empty statics list,
            // which BuildRowsCellsScheme handles as its single-source case.
            IEnumerable<TablixMember> staticLevelMembers = null;
            var rootMembers = new List<TablixMember>();
            // Starts as the root list itself, so members added at the first level become the roots
            // of the hierarchy.
            var previousLevelMembers = rootMembers;
            // Example: level 0 is dynamic Year with an After subtotal Total, level 1 has statics
            // Sales and Cost. Level 0 gives roots Year, Total. Level 1 puts Sales and Cost under
            // Year and clones of both under Total, so the leaves and the statics are Sales, Cost,
            // Sales copy, Cost copy.
            Enumerable.Range(0, levelSizes.Count()).ForEach(index =>
            {
                // Counts every member of the previous level, with or without a grouping; it is
                // zero only at the first level.
                var dynamicMembersCount = previousLevelMembers.Count;
                var currentLevelMembers = new List<TablixMember>();
                // A level is dynamic when its dynamic part has at least one report item; only the
                // first item becomes the header content.
                var hasDynamic = dynamicColumnsRowsList[index] != null &&
                                 dynamicColumnsRowsList[index].ReportItems.Any();
                var hasStatic = staticRowsColumnsList[index] != null &&
                                staticRowsColumnsList[index].Any();
                if (hasDynamic)
                {
                    var dynamicsColumnRow = dynamicColumnsRowsList[index];
                    var member = new TablixMember
                    {
                        TablixHeader = new TablixHeader
                        {
                            Size = levelSizes[index],
                            CellContents = new CellContents
                            {
                                ReportItem = this.Transform(dynamicsColumnRow.ReportItems[0])
                            }
                        },
                        Grouping = Patch(dynamicsColumnRow.Grouping),
                        Visibility = dynamicsColumnRow.Visibility
                    };

                    // Sorting is replaced, not merged, with the sort expressions of the classic
                    // dynamic part.
                    member.Sorting.Clear();
                    member.Sorting.AddRange(dynamicsColumnRow.Sorting);

                    var subtotal = dynamicsColumnRow.Subtotal;
                    // A subtotal counts only if it has report items; its member has no grouping,
                    // so later steps treat it like a static member.
                    var hasSubtotal = subtotal != null && subtotal.ReportItems.Count > 0;
                    var subtotalPosition = (SubtotalPosition?)null;
                    if (hasSubtotal)
                    {
                        subtotalPosition = subtotal.Position;
                    }

                    var subtotalMember = !hasSubtotal
                        ? null
                           : new TablixMember
                           {
                               TablixHeader = new TablixHeader
                               {
                                   Size = levelSizes[index],
                                   CellContents = new CellContents { ReportItem = this.Transform(subtotal.ReportItems[0]) }
                               },
                               Grouping = null,
                               DataElementName = subtotal.DataElementName,
                               DataElementOutput = subtotal.DataElementOutput
                           };

                    if (dynamicMembersCount == 0)
                    {
                        // On the first level the members go both into the roots and into the
                        // current level; with a Before position the subtotal comes first.
                        IEnumerable<TablixMember> members = GetMembersToAdd(hasSubtotal, subtotalPosition.GetValueOrDefault(), member, subtotalMember);
                        previousLevelMembers.AddRange(members);
                        currentLevelMembers.AddRange(members);
                    }
                    else
                    {
                        //We have to clone the tablix member because it cannot belong to different TablixMembers
                        //Find how many times the member should be copied to put under each cell of the previous level
                        int[] membersToConsider = previousLevelMembers.
                            FindAll(m => m.Grouping != null).
                            Select(m => previousLevelMembers.IndexOf(m)).
                            ToArray();

                        // Parents for the new member are the grouped members of the previous
                        // level. When there are none, members whose parent has a grouping or is
                        // not a member at all are used instead. Example: a previous level Sales,
                        // Cost under Year and their clones under Total gives indices 0 and 1,
                        // because Total has no grouping.
                        int[] copyMemberIndices = membersToConsider.Count() > 0
                            ? membersToConsider
                            : previousLevelMembers.FindAll(m => (m.Parent is TablixMember) ? (m.Parent as TablixMember).Grouping != null : true).
                                Select(m => previousLevelMembers.IndexOf(m)).
                                ToArray();

                        // Sorted so that the lowest index receives the original member and
                        // subtotal, and every later index receives clones.
                        Array.Sort(copyMemberIndices);

                        // Frontier members that are not chosen get no children at this level;
                        // instead their header grows by this level's size so they still span the
                        // full depth, and they stay in the frontier as leaves of their branch.
                        // Example: a 0.25in subtotal header next to a 0.25in level becomes 0.5in.
                        Enumerable.Range(0, dynamicMembersCount).ForEach(d =>
                        {
                            if (copyMemberIndices.Contains(d))
                            {
                                // Clones come from the copier and get fresh names for their items
                                // and groupings.
                                var actualMemberToAdd = d == copyMemberIndices[0] ? member : Copy(member);
                                var subtotalMemberToAdd = GetSubtotalMember(hasSubtotal, d == copyMemberIndices[0], subtotalMember);
                                var members = GetMembersToAdd(hasSubtotal, subtotalPosition.GetValueOrDefault(), actualMemberToAdd, subtotalMemberToAdd);
                                AddChildren(previousLevelMembers[d], members);
                                currentLevelMembers.AddRange(members);
                            }
                            else
                            {
                                //Previous level content is statics
                                previousLevelMembers[d].TablixHeader.Size = Length.Add(
                                previousLevelMembers[d].TablixHeader.Size,
                                levelSizes[index]);
                                currentLevelMembers.Add(previousLevelMembers[d]);
                            }
                        });
                    }
                }
                else
                {
                    // A level with neither an item-bearing dynamic part nor statics cannot be
                    // converted; Transform catches this exception and keeps the matrix.
                    if (!hasStatic)
                    {
                        throw new Exception(
                            String.Format("{0}Grouping must have either Dynamic{0}s or Static{0}s.",
                                isColumnHierarchy ? "Column" : "Row"));
                    }

                    var statics = staticRowsColumnsList[index];
                    var staticMembers = new List<TablixMember>();
                    // Each static becomes an ungrouped member whose header holds the transformed
                    // first report item of that static.
                    statics.ForEach(s => staticMembers.Add(new TablixMember
                      {
                          TablixHeader = new TablixHeader
                          {
                              Size = levelSizes[index],
                              CellContents = new CellContents
                              {
                                  ReportItem = this.Transform(s.ReportItems[0])
                              }
                          },
                          Grouping = null
                      }));

                    if (dynamicMembersCount == 0)
                    {
                        previousLevelMembers.AddRange(staticMembers);
                        currentLevelMembers.AddRange(staticMembers);
                    }
                    else
                    {
                        //Previous level contains dynamic as well
                        int[] dynamicMemberIndices = previousLevelMembers.
                            FindAll(m => m.Grouping != null).
                            Select(m => previousLevelMembers.IndexOf(m)).
                            ToArray();

                        // Statics under an existing hierarchy need exactly one grouped member in
                        // the previous level; that member receives the original static members and
                        // every other previous member, subtotals included, receives clones.
                        if (dynamicMemberIndices.Count() != 1)
                        {
                            throw new Exception("Invalid Matrix structure.");
                        }

                        for (var j = 0; j < dynamicMembersCount; j++)
                        {
                            var membersToAdd = staticMembers.Select(m =>
                                j == dynamicMemberIndices[0] ? m : Copy(m)).ToArray();
                            AddChildren(previousLevelMembers[j], membersToAdd);
                            currentLevelMembers.AddRange(membersToAdd);
                        }
                    }

                    // Only the most recent static level is kept; an earlier static level is
                    // overwritten when a deeper one follows.
                    staticLevelMembers = currentLevelMembers;
                }

                previousLevelMembers = currentLevelMembers;
            });

            // The hierarchy is rebuilt from the roots only; deeper members are reachable through
            // their parents' TablixMembers.
            hierarchy.TablixMembers.Clear();
            hierarchy.TablixMembers.AddRange(rootMembers);
            hierarchyStatics = new List<TablixMember>(staticLevelMembers ?? Enumerable.Empty<TablixMember>());
            return previousLevelMembers;
        }

        /// <summary>
        /// Appends without clearing, so members already under the parent stay in front of the new
        /// ones.
        /// </summary>
        private void AddChildren(TablixMember member, IEnumerable<TablixMember> children)
        {
            if (member == null)
            {
                throw new ArgumentNullException("member");
            }

            if (children == null)
            {
                throw new ArgumentNullException("children");
            }

            member.TablixMembers.AddRange(children);
        }

        /// <summary>
        /// Null when there is no subtotal; otherwise the original for the first copy position and a
        /// clone for every other one, matching how the dynamic member itself is handed out.
        /// </summary>
        private TablixMember GetSubtotalMember(bool hasSubtotal, bool isOriginal, TablixMember original)
        {
            if (!hasSubtotal)
            {
                return null;
            }

            return !isOriginal ? Copy(original) : original;
        }

        /// <summary>
        /// Returns the members in display order: subtotal then member for SubtotalPosition.Before,
        /// member then subtotal for any other position.
        /// </summary>
        private IEnumerable<TablixMember> GetMembersToAdd(
            bool hasSubtotal, SubtotalPosition position, TablixMember tablixMember, TablixMember subtotalMember)
        {
            if (!hasSubtotal) return new[] { tablixMember };
            return position == SubtotalPosition.Before ? new[] { subtotalMember, tablixMember } : new[] { tablixMember, subtotalMember };
        }

        /// <summary>
        /// Expands the classic grid of matrix cells into Tablix body rows and columns. Every matrix
        /// cell is converted once, then columns are laid out by the scheme built from the column
        /// hierarchy, then whole rows by the scheme built from the row hierarchy. Each scheme entry
        /// names a source index and whether the original object may be used; all other entries get
        /// a serializer clone, so no original is placed twice.
        /// </summary>
        private void ProcessMatrixRowsColumns(
            IEnumerable<MatrixRow> matrixRows,
            IEnumerable<MatrixColumn> matrixColumns,
            TablixBody body,
            IList<TablixMember> rowHierarchyStatics,
            IList<TablixMember> rowHierarchyLeaves,
            IList<TablixMember> columnHierarchyStatics,
            IList<TablixMember> columnHierarchyLeaves)
        {
            //---------------------------INPUT VALIDATON------------------------
            if (matrixRows == null || !matrixRows.Any())
                throw new Exception("Matrix has no rows.");

            if (matrixColumns == null || !matrixColumns.Any())
                throw new Exception("Matrix has no columns.");

            // Statics may be empty but not null; leaves must be non-empty because scheme entries
            // are produced per leaf.
            if (rowHierarchyStatics == null)
                throw new ArgumentNullException("rowHierarchyStatics");

            if (rowHierarchyLeaves == null || !rowHierarchyLeaves.Any())
                throw new ArgumentException("rowHierarchyLeaves");

            if (columnHierarchyStatics == null)
                throw new ArgumentNullException("columnHierarchyStatics");

            if (columnHierarchyLeaves == null || !columnHierarchyLeaves.Any())
                throw new ArgumentException("columnHierarchyLeaves");
            //------------------END OF INPUT VALIDATON--------------------------

            // Initialize rows
            var initialRows = new List<TablixRow>();
            matrixRows.ForEach(row =>
            {
                var resultRow = new TablixRow
                {
                    Height = row.Height
                };

                // Every cell spans one row and one column and keeps only the transformed first
                // item of the matrix cell.
                var resultCells = row.MatrixCells.Select(cell => new TablixCell
                {
                    CellContents = new CellContents
                    {
                        ColSpan = 1,
                        RowSpan = 1,
                        ReportItem = this.Transform(cell.ReportItems[0])
                    }
                }).ToArray();
                resultRow.TablixCells.Clear();
                resultRow.TablixCells.AddRange(resultCells);
                initialRows.Add(resultRow);
            });

            // Initialize columns
            var initialColumns = matrixColumns.Select(column => new TablixColumn { Width = column.Width }).ToList();

            // Generate the resulting rows and columns 
            var resultRows = new List<TablixRow>();
            var resultColumns = new List<TablixColumn>();

            // The number of source columns is taken from the first matrix row; a row with fewer
            // cells cannot supply a larger scheme index, and the lookup below then fails.
            var cellsScheme = this.BuildRowsCellsScheme(columnHierarchyStatics, columnHierarchyLeaves, initialRows[0].TablixCells.Count);
            initialRows.ForEach(row =>
            {
                var resultRow = new TablixRow
                {
                    Height = row.Height
                };

                // Example: scheme (0,true), (1,true), (0,false), (1,false) turns cells A, B into
                // A, B, a copy of A, a copy of B.
                var resultCells = cellsScheme.Select(desc => new { desc, initialCell = row.TablixCells[desc.Key] }).Select(a => a.desc.Value
                    ? a.initialCell
                    : Copy(a.initialCell)).ToArray();
                resultRow.TablixCells.Clear();
                resultRow.TablixCells.AddRange(resultCells);
                resultRows.Add(resultRow);
            });

            // Columns follow the same scheme as the cells, so body column i always matches cell i
            // of every row.
            cellsScheme.ForEach(desc => resultColumns.Add(desc.Value ? initialColumns[desc.Key] : Copy(initialColumns[desc.Key])));

            initialRows = resultRows;
            resultRows = new List<TablixRow>();

            // Rows are expanded after columns, so cloned rows already contain the expanded cells.
            this.BuildRowsCellsScheme(rowHierarchyStatics, rowHierarchyLeaves, initialRows.Count)
                //Now recalculate rows
                .ForEach(desc => resultRows.Add(desc.Value ? initialRows[desc.Key] : Copy(initialRows[desc.Key])));

            body.TablixRows.Clear();
            body.TablixRows.AddRange(resultRows);
            body.TablixColumns.Clear();
            body.TablixColumns.AddRange(resultColumns);
        }

        /// <summary>
        /// Produces one entry per resulting column or row: the key is the index of the source
        /// matrix column or row, and the value tells whether that entry may reuse the original
        /// object. Originals are used once per source under grouped branches, while branches under
        /// ungrouped parents, such as subtotals, receive clones only.
        /// </summary>
        private IEnumerable<KeyValuePair<int, bool>> BuildRowsCellsScheme(
            IList<TablixMember> hierarchyStatics, IList<TablixMember> hierarchyLeaves,
            int initialRowsCellsCount)
        {
            var rowsCellsScheme = new List<KeyValuePair<int, bool>>();
            if (!hierarchyStatics.Any())
            {
                // This corresponds to usage of "Fit columns/rows" option in matrix.
                // In this case we need to ignore all initial rows/columns except one - the
                // last because this is dynamic one. 
                if (initialRowsCellsCount != 1)
                {
                    throw new Exception("Invalid Matrix structure.");
                }

                // Example: leaves Year and Total with only Year grouped and one source give
                // (0,true), (0,false).
                var lastLeaveMembers =
                    hierarchyLeaves.Where(m => m.Grouping != null).ToArray();
                if (lastLeaveMembers.Length != 1)
                {
                    throw new Exception("Invalid Matrix structure.");
                }

                var dynamicLeafIndex = hierarchyLeaves.IndexOf(lastLeaveMembers[0]);
                Enumerable.Range(0, hierarchyLeaves.Count).ForEach(i => rowsCellsScheme.Add(new KeyValuePair<int, bool>(0, i == dynamicLeafIndex)));
            }
            else
            {
                // Statics are grouped by parent in order of first appearance, and each group adds
                // its entries in turn.
                var groupedStatics = hierarchyStatics.GroupBy(m => m.Parent);
                var initialRowCellsIndices = Enumerable.Range(0, initialRowsCellsCount);
                groupedStatics.ForEach(groupByParent =>
                {
                    // The following traversing is needed for handling Static cells sticked to Dynamic ones. (bug #14554327)
                    var parentStatic = groupByParent.Key as TablixMember;
                    // Statics whose parent is an ungrouped member, for example statics cloned
                    // under a subtotal, must all be leaves, and they add one clone entry for every
                    // source index. Example: two sources give (0,false), (1,false).
                    if ((parentStatic != null) && (parentStatic.Grouping == null))
                    {
                        if (groupByParent.Any(m => !hierarchyLeaves.Contains(m)))
                        {
                            throw new Exception("Invalid Matrix structure.");
                        }

                        initialRowCellsIndices.ForEach(i => rowsCellsScheme.Add(new KeyValuePair<int, bool>(i, false)));
                    }
                    else
                    {
                        var staticMembersInGroup = groupByParent.ToArray();
                        // Leaves are grouped by the static of this group they descend from, and
                        // leaves below none of those statics are dropped. Every static must end up
                        // with the same number of leaves.
                        var leavesByStatics = hierarchyLeaves.GroupBy(m => GetAncestor(m, staticMembersInGroup)).Where(groupByStatic => groupByStatic.Key != null).ToList();
                        if (!leavesByStatics.All(x => x.Count() == leavesByStatics[0].Count()))
                        {
                            throw new Exception("Invalid Matrix structure.");
                        }

                        // The position of a static within its group is used as the source index,
                        // so statics are expected in the same order as the matrix columns or rows.
                        Enumerable.Range(0, leavesByStatics.Count).ForEach(leafGroupIndex =>
                        {
                            var leafGroup = leavesByStatics[leafGroupIndex];
                            var leafMembers = leafGroup.ToList();
                            var membersWithGrouping = leafMembers.FindAll(l => l.Grouping != null);
                            var membersWithGroupingCount = membersWithGrouping.Count;
                            if (membersWithGroupingCount == 0)
                            {
                                //If only statics, with no dynamic one, so there should be the only item in list equals to grouping key
                                if ((leafMembers.Count != 1) || ((object)leafMembers[0] != (object)leafGroup.Key))
                                {
                                    throw new Exception("Invalid Matrix structure.");
                                }

                                // A static that is itself a leaf maps one to one onto its source
                                // and uses the original.
                                rowsCellsScheme.Add(new KeyValuePair<int, bool>(leafGroupIndex, true));
                            }
                            else if (membersWithGroupingCount == 1)
                            {
                                // A static with one grouped leaf under it contributes one entry
                                // per leaf, all pointing at the same source, and only the grouped
                                // leaf uses the original. Example: static Sales at source 0 with
                                // leaves Month and Total gives (0,true), (0,false).
                                int dynamicLeafIndex = leafMembers.IndexOf(membersWithGrouping[0]);
                                Enumerable.Range(0, leafMembers.Count).ForEach(leafIndex =>
                                    rowsCellsScheme.Add(new KeyValuePair<int, bool>(leafGroupIndex, leafIndex == dynamicLeafIndex)));
                            }
                            else
                            {
                                throw new Exception("Invalid Matrix structure.");
                            }
                        });
                    }
                });
            }

            return rowsCellsScheme;
        }

        /// <summary>
        /// A classic Table keeps its type: only the items inside its cells are transformed, then
        /// width and height are recomputed from its columns and rows. Group headers and footers are
        /// processed after the table header, footer and details.
        /// </summary>
        private ReportItem TransformTable(Table table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            ProcessHeaderFooter(table.Header);

            ProcessHeaderFooter(table.Footer);

            if (table.Details != null)
            {
                table.Details.TableRows.ForEach(row =>
                {
                    row.TableCells.ForEach(cell =>
                    {
                        // Snapshot before clearing; failed items come back unchanged, so each cell
                        // keeps its item count.
                        var reportItems = cell.ReportItems.Select(i =>
                            {
                                return this.Transform(i);
                            }).ToArray();

                        cell.ReportItems.Clear();
                        cell.ReportItems.AddRange(reportItems);
                    });
                });
            }

            table.TableGroups.ForEach(tableGroup =>
            {
                ProcessHeaderFooter(tableGroup.Header);
                ProcessHeaderFooter(tableGroup.Footer);
            });


            table.Width = GetTableWidth(table);

            table.Height = GetTableHeight(table);

            return table;
        }

        /// <summary>
        /// A missing header or footer is skipped; otherwise every cell's items are replaced in
        /// order.
        /// </summary>
        private void ProcessHeaderFooter(HeaderFooter headerFooter)
        {
            if (headerFooter == null)
            {
                return;
            }

            headerFooter.TableRows.ForEach(row =>
            {
                row.TableCells.ForEach(cell =>
                {
                    var reportItems = cell.ReportItems.Select(i =>
                    {
                        return this.Transform(i);
                    }).ToArray();

                    cell.ReportItems.Clear();
                    cell.ReportItems.AddRange(reportItems);
                });
            });

        }
        /// <summary>
        /// An existing Tablix is upgraded in place: corner contents, then header contents of both
        /// hierarchies at every depth, then body cells, each guarded against null contents; finally
        /// width and height are recomputed.
        /// </summary>
        private ReportItem TransformTablix(Tablix tablix)
        {
            if (tablix == null)
            {
                throw new ArgumentNullException("tablix");
            }

            var tablixCorner = tablix.TablixCorner;
            if (tablixCorner != null)
            {
                tablixCorner.TablixCornerRows.ForEach(row =>
                {
                    row.TablixCornerCell.ForEach(cell =>
                    {
                        if (cell.CellContents != null)
                        {
                            cell.CellContents.ReportItem = this.Transform(cell.CellContents.ReportItem);
                        }
                    });
                });
            }

            ProcessHierarchy(tablix.TablixColumnHierarchy);
            ProcessHierarchy(tablix.TablixRowHierarchy);

            tablix.TablixBody.TablixRows.ForEach(row =>
            {
                row.TablixCells.ForEach(cell =>
                {
                    if (cell.CellContents != null)
                    {
                        cell.CellContents.ReportItem = this.Transform(cell.CellContents.ReportItem);
                    }
                });
            });

            AdjustSizes(tablix);

            return tablix;
        }

        private void ProcessHierarchy(TablixHierarchy hierarchy)
        {
            ProcessTablixMembers(hierarchy.TablixMembers);
        }

        /// <summary>
        /// Recursive over the member tree; headers without contents are skipped, but their child
        /// members are still visited.
        /// </summary>
        private void ProcessTablixMembers(IEnumerable<TablixMember> members)
        {
            if (members == null)
            {
                return;
            }

            members.ForEach(m =>
            {
                if (m.TablixHeader != null)
                {
                    if (m.TablixHeader.CellContents != null)
                    {
                        m.TablixHeader.CellContents.ReportItem = this.Transform(m.TablixHeader.CellContents.ReportItem);
                    }
                }

                ProcessTablixMembers(m.TablixMembers);
            });
        }

        /// <summary>
        /// Overwrites the tablix size with the sums derived from its structure, so any previously
        /// stored width or height is discarded.
        /// </summary>
        private static void AdjustSizes(Tablix tablix)
        {
            if (tablix == null)
                throw new ArgumentNullException("tablix");

            AdjustInternalSizes(tablix);

            tablix.Width = CalculateWidth(tablix);
            tablix.Height = CalculateHeight(tablix);
        }

        /// <summary>
        /// Follows only the first member at each depth and adds its header size, counting a missing
        /// header as zero. Example: a first member with a 1in header whose first child has a 0.5in
        /// header and no children gives 1.5in; sibling branches are not inspected.
        /// </summary>
        private static Length SumLevelSizes(IEnumerable<TablixMember> members)
        {
            if (members == null || !members.Any())
                return Length.Zero;

            var first = members.ElementAt(0);
            return Length.Add((first.TablixHeader != null ? first.TablixHeader.Size : Length.Zero), SumLevelSizes(first.TablixMembers));
        }

        #endregion Methods

        /// <summary>
        /// Returns the largest right edge (Left + Width) and bottom edge (Top + Height) over all
        /// items, measured from the container origin; an empty sequence gives zero for both.
        /// Example: items at Left 1in Width 2in and Left 0.5in Width 3in give a width of 3.5in.
        /// </summary>
        private Tuple<Length, Length> GetBoundingRectangleSizes(IEnumerable<ReportItem> reportItems)
        {
            var resultWidth = Length.Zero;
            var resultHeight = Length.Zero;

            reportItems.ForEach(ri =>
            {
                var right = ri.Left + ri.Width;
                var bottom = ri.Top + ri.Height;
                if (resultWidth < right)
                {
                    resultWidth = right;
                }

                if (resultHeight < bottom)
                {
                    resultHeight = bottom;
                }
            });

            return new Tuple<Length, Length>(resultWidth, resultHeight);
        }

        #region NameProvider Private Class

        /// <summary>
        /// Tracks names used in the report case-insensitively, by lowering them, in two separate
        /// pools: report items and groupings. A new name is a template plus the smallest positive
        /// number not yet taken, and each generated name is reserved at once.
        /// </summary>
        private class NameProvider
        {
            #region Fields (2)

            private readonly HashSet<string> groupNames;
            private readonly HashSet<string> reportItemNames;

            #endregion Fields

            #region Constructors (1)

            public NameProvider(Report report)
            {
                if (report == null)
                {
                    throw new ArgumentNullException("report");
                }

                this.reportItemNames = new HashSet<string>();
                this.groupNames = new HashSet<string>();
                // Names are collected once, at construction; afterwards only names generated
                // through SetName are added to the pools.
                CollectNames(report);
            }

            #endregion Constructors

            #region Methods

            // Public-Methods (2)

            public void SetName(ReportItem reportItem, string template = null)
            {
                if (reportItem == null)
                {
                    return;
                }

                // Without a template the runtime type name is the prefix, so a cloned Tablix is
                // named Tablix followed by a number.
                var name = this.GenerateName(reportItemNames, string.IsNullOrEmpty(template) ? reportItem.GetType().Name : template);
                reportItem.Name = name;
                Add(reportItemNames, name);
            }

            public void SetName(Grouping grouping, string template = null)
            {
                if (grouping == null)
                {
                    return;
                }

                // Groupings default to the prefix Group.
                var name = this.GenerateName(groupNames, string.IsNullOrEmpty(template) ? "Group" : template);
                grouping.Name = name;
                Add(groupNames, name);
            }

            // Private-Methods
            private string GenerateName(ICollection<string> existingNames, string template = null)
            {
                // Numbering starts at 1, and the bare template is never returned. Example: with
                // textbox1 and textbox2 already reserved, template TextBox gives TextBox3, because
                // the lookup lowers each candidate first.
                var t = string.IsNullOrEmpty(template) ? "Item" : template;
                var index = 0;
                var name = t;
                do
                {
                    ++index;
                    name = string.Format("{0}{1}", t, index);
                }
                while (Contains(existingNames, name));

                return name;
            }

            private void CollectNames(IReportComponent component)
            {
                // Visits every component and reads its Name and its Grouping through GetProperty;
                // a null or non-string Name and an unnamed grouping are ignored by Add.
                component.Traverse(c =>
                {
                    if (c == null)
                    {
                        return;
                    }

                    var name = c.GetProperty("Name") as string;
                    Add(this.reportItemNames, name);

                    var grouping = c.GetProperty("Grouping") as Grouping;
                    if (grouping != null)
                    {
                        Add(this.groupNames, grouping.Name);
                    }
                });
            }

            private bool Contains(ICollection<string> existingNames, string name)
            {
                // Empty or null names are looked up as they are, all others in lower case,
                // matching how Add stores them.
                return existingNames.Contains(string.IsNullOrEmpty(name) ? name : name.ToLower());
            }

            private void Add(ICollection<string> existingNames, string name)
            {
                // Empty names are never stored.
                if (!string.IsNullOrEmpty(name))
                {
                    existingNames.Add(name.ToLower());
                }
            }

            #endregion Methods
        }

        #endregion NameProvider Private Class

        #region ReportComponentCopier Private Class

        /// <summary>
        /// Deep-copies report components by serializing them and reading them back, then gives
        /// every copied item and named grouping a fresh unique name. Tablix members, rows and cells
        /// are copied by wrapping them in a temporary Tablix, which is serialized as a whole.
        /// </summary>
        private class ReportComponentCopier
        {
            #region Fields (2)

            private readonly NameProvider nameProvider;
            private readonly IComponentSerializationProvider serializationProvider;

            #endregion Fields

            #region Constructors (1)

            public ReportComponentCopier(NameProvider _nameProvider, IComponentSerializationProvider serializationProvider)
            {
                if (_nameProvider == null)
                {
                    throw new ArgumentNullException("_nameProvider");
                }

                if (serializationProvider == null)
                {
                    throw new ArgumentNullException("serializationProvider");
                }

                this.nameProvider = _nameProvider;
                this.serializationProvider = serializationProvider;
            }

            #endregion Constructors

            #region Methods

            // Public-Methods

            public ReportItem Copy(ReportItem reportItem)
            {
                // A null item gives null, but a missing serializer, an empty serialization or a
                // failed read-back throws.
                if (reportItem == null)
                {
                    return null;
                }

                var type = reportItem.GetType();
                var serializationService = serializationProvider.GetSerializer(type) as IComponentSerializationService;
                if (serializationService == null)
                {
                    throw new Exception(string.Format("Cannot get serializer for {0}.", type.FullName));
                }

                var xamlText = string.Empty;
                using (var stream = new MemoryStream())
                {
                    serializationService.Serialize(reportItem, stream);
                    // The text round trip through UTF-8 lets an empty result be detected before
                    // deserializing.
                    xamlText = System.Text.Encoding.UTF8.GetString(stream.ToArray());
                }

                if (string.IsNullOrEmpty(xamlText))
                {
                    throw new Exception(string.Format("Cannot serialize {0}.", type.FullName));
                }

                var result =
                    serializationService.Deserialize(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xamlText))) as ReportItem;
                if (result == null)
                {
                    throw new Exception(string.Format("Cannot deserialize {0}.", type.FullName));
                }

                // Every report item in the copy is renamed, the top item included; a grouping is
                // renamed only when it had a name, so unnamed groupings stay unnamed. This keeps
                // copies from clashing with the originals they were cloned from.
                result.Traverse(c =>
                {
                    if (c == null)
                    {
                        return;
                    }

                    var item = c as ReportItem;
                    if (item != null)
                    {
                        this.SetName(item);
                    }

                    var grouping = c.GetProperty("Grouping") as Grouping;
                    if (grouping != null && !string.IsNullOrEmpty(grouping.Name))
                    {
                        this.SetName(grouping);
                    }
                });

                return result;
            }

            public TablixMember Copy(TablixMember member)
            {
                if (member == null)
                {
                    throw new ArgumentNullException("member");
                }

                // The parent is saved before the member is placed into the temporary tablix and
                // restored after copying, so the original member keeps its real Parent.
                var actualParent = member.Parent;

                // The column hierarchy is cleared first so the temporary tablix holds exactly this
                // member, which the check below relies on.
                var dummy = new Tablix {Name = "DummyForCopyingTablixMember"};
                dummy.TablixColumnHierarchy.TablixMembers.Clear();
                dummy.TablixColumnHierarchy.TablixMembers.Add(member);

                var dummyCopy = Copy(dummy) as Tablix;
                // Anything other than exactly one non-null member in the copied hierarchy means
                // the round trip failed.
                if (dummyCopy == null || dummyCopy.TablixColumnHierarchy == null ||
                    dummyCopy.TablixColumnHierarchy.TablixMembers == null ||
                    dummyCopy.TablixColumnHierarchy.TablixMembers.Count != 1 ||
                    dummyCopy.TablixColumnHierarchy.TablixMembers[0] == null)
                {

                    throw new Exception(string.Format("Cannot copy {0}.", dummy.GetType().FullName));
                }

                member.Parent = actualParent;

                return dummyCopy.TablixColumnHierarchy.TablixMembers[0];
            }

            /// <summary>
            /// Same temporary-tablix technique as for members, with the row placed in the body; the
            /// original row's Parent is restored afterwards.
            /// </summary>
            public TablixRow Copy(TablixRow row)
            {
                if (row == null)
                {
                    throw new ArgumentNullException("row");
                }

                var actualParent = row.Parent;

                var dummy = new Tablix
                {
                    Name = "DummyForCopyingTablixRow"
                };
                dummy.TablixBody.TablixRows.Clear();
                dummy.TablixBody.TablixRows.Add(row);

                var dummyCopy = Copy(dummy) as Tablix;
                if (dummyCopy == null || dummyCopy.TablixBody == null ||
                    dummyCopy.TablixBody.TablixRows == null ||
                    dummyCopy.TablixBody.TablixRows.Count != 1 ||
                    dummyCopy.TablixBody.TablixRows[0] == null)
                {
                    throw new Exception(string.Format("Cannot copy {0}.", dummy.GetType().FullName));
                }

                row.Parent = actualParent;

                return dummyCopy.TablixBody.TablixRows[0];
            }

            public TablixCell Copy(TablixCell cell)
            {
                if (cell == null)
                {
                    throw new ArgumentNullException("cell");
                }

                var actualParent = cell.Parent;

                var dummy = new Tablix
                {
                    Name = "DummyForCopyingTablixCell"
                };
                // A temporary row carries the cell into the body; the copied row is discarded, and
                // only its single cell is returned.
                var row = new TablixRow
                {
                    Height = "0.25in"
                };
                row.TablixCells.Clear();
                row.TablixCells.Add(cell);

                dummy.TablixBody.TablixRows.Clear();
                dummy.TablixBody.TablixRows.Add(row);

                var dummyCopy = Copy(dummy) as Tablix;
                if (dummyCopy == null || dummyCopy.TablixBody == null ||
                    dummyCopy.TablixBody.TablixRows == null ||
                    dummyCopy.TablixBody.TablixRows.Count != 1 ||
                    dummyCopy.TablixBody.TablixRows[0] == null ||
                    dummyCopy.TablixBody.TablixRows[0].TablixCells == null ||
                    dummyCopy.TablixBody.TablixRows[0].TablixCells.Count != 1 ||
                    dummyCopy.TablixBody.TablixRows[0].TablixCells[0] == null)
                {
                    throw new Exception(string.Format("Cannot copy {0}.", dummy.GetType().FullName));
                }

                cell.Parent = actualParent;

                return dummyCopy.TablixBody.TablixRows[0].TablixCells[0];
            }

            // Private-Methods
            private void SetName(ReportItem reportItem, string template = null)
            {
                this.nameProvider.SetName(reportItem, template);
            }

            private void SetName(Grouping grouping, string template = null)
            {
                this.nameProvider.SetName(grouping, template);
            }

            #endregion Methods
        }

        #endregion ReportComponentCopier Private Class

        #region TransformationInfo Private Class

        /// <summary>
        /// Append-only log kept in the order of logging; GetEntries returns a new array, so later
        /// logging does not change an array already handed out.
        /// </summary>
        private class TransformationInfo
        {
            #region Fields (1)

            private readonly List<TransformationInfoEntry> info;

            #endregion Fields

            #region Constructors (1)

            public TransformationInfo()
            {
                this.info = new List<TransformationInfoEntry>();
            }

            #endregion Constructors

            #region Methods (2)

            // Public-Methods (2)

            public TransformationInfoEntry[] GetEntries()
            {
                return this.info.ToArray();
            }

            public void Log(string name, string sourceType, string resultType, IEnumerable<Exception> errors)
            {
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentException("name");
                }

                if (string.IsNullOrEmpty(sourceType))
                {
                    throw new ArgumentException("sourceType");
                }

                if (string.IsNullOrEmpty(resultType))
                {
                    throw new ArgumentException("resultType");
                }

                // Errors become null rather than an empty array when none are given, which is how
                // successful type changes are recorded.
                var transformationErrors = errors != null && errors.Any()
                    ? errors.Select(e => new TransformationError(e))
                    : null;

                this.info.Add(new TransformationInfoEntry
                {
                    Name = name,
                    SourceType = sourceType,
                    ResultType = resultType,
                    Errors = transformationErrors != null ? transformationErrors.ToArray() : null
                });
            }

            #endregion Methods
        }

        #endregion TransformationInfo Private Class

        #region TransformChart(Chart chart).cs
        /// <summary>
        /// Replaces a classic chart with a new DV chart: palette, data-region settings, header and
        /// bar settings first, then one plot per series named Plot0, Plot1 and so on, then the plot
        /// area with axes, then legends. plotMapping pairs each plot name with its series' value
        /// axis name so CreatePlotArea can attach plots to the right Y axis.
        /// </summary>
        private ReportItem TransformChart(Chart chart)
        {
            CheckPreconditions(chart);
            var dvChart = new DV.Chart();
            // Only a custom palette is carried over; for any other palette dvChart.Palette is left
            // as the DV chart sets it.
            if (chart.Palette == ChartPalette.Custom)
            {
                dvChart.Palette = ChartPalette.Custom;
                dvChart.CustomPalette = new ExpressionInfoCollection().AddRange(chart.ChartCustomPaletteColors);
            }
            CopyDataRegionProperties(dvChart, chart);
            dvChart.Header = CreateChartTitle(dvChart, chart);
            SetDefaultBarSettings(dvChart, chart);

            var plotMapping = new List<Tuple<string, string>>();
            foreach (ChartSeries field in chart.ChartData)
            {
                var plot = CreatePlot(chart, field, plotMapping.Count);
                dvChart.Plots.Add(plot);
                plotMapping.Add(Tuple.Create(plot.Name, field.ValueAxisName));
            }

            dvChart.PlotArea = CreatePlotArea(dvChart, chart, plotMapping);

            // Per-type legends go into the plot area, while the chart-wide legend options are
            // filled separately from the same classic legend.
            dvChart.PlotArea.Legends.AddRange(CreatePlotLegends(dvChart, chart.Legend));
            dvChart.Legend = CreateGlobalLegend(chart.Legend);
            return dvChart;
        }

        /// <summary>
        /// Rejects charts with no DV counterpart: a stock chart whose subtype has no entry in the
        /// stock map, and gauge, funnel, pyramid and kagi charts. The exception is caught by
        /// Transform, which logs it and keeps the classic chart.
        /// </summary>
        private void CheckPreconditions(Chart chart)
        {
            if (chart == null)
                throw new ArgumentNullException("chart");

            if (chart.Type == ChartType.Stock && !ChartTypeMapper.StockPlotChartTypeMap.ContainsKey(chart.Subtype))
            {
                throw new Exception(string.Format("Chart type '{0}' and subtype '{1}' are incompatible.", chart.Type, chart.Subtype));
            }

            if (chart.Type == ChartType.Gauge || chart.Type == ChartType.Funnel || chart.Type == ChartType.Pyramid || chart.Type == ChartType.Kagi)
            {
                throw new Exception(String.Format(Resources.UnsupportedChartType, chart.Type));
            }
        }

        /// <summary>
        /// Pie and doughnut charts get a full bar width of 1. For other types a positive
        /// PointWidth, given in percent, becomes a fraction capped at 1, and zero or a missing
        /// value leaves the DV defaults. Example: PointWidth 80 gives 0.8 for Width and
        /// BottomWidth, and 150 gives 1.
        /// </summary>
        private void SetDefaultBarSettings(DV.Chart dvChart, Chart chart)
        {
            if (chart.Type != ChartType.Pie)
            {
                if (chart.Type == ChartType.Pyramid)
                {
                    dvChart.Bar.BottomWidth = .9;
                    dvChart.Bar.NeckHeight = 0;
                    dvChart.Bar.Overlap = 0;
                    dvChart.Bar.TopWidth = 0;
                    dvChart.Bar.Width = 0;
                }
                else if (chart.Type == ChartType.Funnel)
                {
                    dvChart.Bar.BottomWidth = .3;
                    dvChart.Bar.NeckHeight = 0;
                    dvChart.Bar.Overlap = 0;
                    dvChart.Bar.TopWidth = .9;
                    dvChart.Bar.Width = .9;
                }
                else if (chart.Type != ChartType.Doughnut)
                {
                    if (chart.PointWidth.HasValue && chart.PointWidth.Value > 0)
                    {
                        var res = Math.Min(chart.PointWidth.Value / 100.0, 1);
                        dvChart.Bar.Width = res;
                        dvChart.Bar.BottomWidth = res;
                    }
                }
                else
                {
                    dvChart.Bar.Width = 1;
                }
            }
            else
            {
                dvChart.Bar.Width = 1;
            }
        }

        /// <summary>
        /// Hidden is the inverse of the classic Visible flag; position and orientation go through
        /// ChartTypeMapper lookups, and both text and title take their font settings from the
        /// classic legend style.
        /// </summary>
        private GlobalLegendOption CreateGlobalLegend(Legend classicLegend)
        {
            var globalLegendOption = new GlobalLegendOption { Hidden = !classicLegend.Visible, Style = classicLegend.Style };
            var position = ChartTypeMapper.LegendPositionMap[classicLegend.Position];
            globalLegendOption.Position = position;
            globalLegendOption.Orientation = ChartTypeMapper.LegendOrientationMap[classicLegend.Layout];
            CopyTextStyle(globalLegendOption.TextStyle, classicLegend.Style);
            CopyTextStyle(globalLegendOption.TitleStyle, classicLegend.Style);
            return globalLegendOption;
        }

        /// <summary>
        /// Caption, style and alignment come from the classic title; the header object is created
        /// by the DV chart and returned for the caller to assign.
        /// </summary>
        private HeaderFooterOption CreateChartTitle(DV.Chart dvChart, Chart chart)
        {
            var header = dvChart.CreateHeader();
            header.Title = chart.Title.Caption;
            header.Style = chart.Title.Style;
            header.HAlign = ChartTypeMapper.TitleAlignMap[chart.Title.Position];
            CopyTextStyle(header.TextStyle, chart.Title.Style);
            return header;
        }

        /// <summary>
        /// When IsSubtypeSupported holds for the chart, each series keeps its own type and subtype;
        /// otherwise every plot uses the chart type with the Plain subtype. The mapped DV type
        /// decides which of category, details and color encodings the plot gets. count is the
        /// plot's position and only forms its name.
        /// </summary>
        private Plot CreatePlot(Chart chart, ChartSeries field, int count)
        {
            var isSeries = ChartExtensions.IsSubtypeSupported(chart);
            var plotMatchPair = ChartTypeMapper.ConvertToDvChartProperties(isSeries ? field.Type : chart.Type, isSeries ? field.Subtype : ChartSubtype.Plain);
            var plot = new Plot
            {
                Config = CreatePlotConfig(chart, field),
                Encodings =
                    {
                        Values = CreateValueEncodings(chart, field),
                        Category = plotMatchPair.SupportsCategoryEncoding() ? CreateCategoryEncoding(chart) : null,
                        Details = plotMatchPair.SupportsDetailsEncoding() ? CreateDetailsEncoding(chart, plotMatchPair) : null,
                    },
                Name = string.Format("Plot{0}", count),
                Type = plotMatchPair.Type,
                PlotChartType = plotMatchPair.PlotChartType,
                PlotChartSubtype = plotMatchPair.PlotChartSubType
            };
            if (plotMatchPair.SupportsColorEncoding())
            {
                // Color defaults to the VALUESNAME field with no aggregate; when the plot has a
                // details encoding with a field, the first detail field is used with the List
                // aggregate instead.
                var fieldName = "VALUESNAME";
                var aggregateType = AggregateType.None;
                if (plot.Encodings.Details.Any() && plot.Encodings.Details[0].Field.Items.Any())
                {
                    fieldName = (string)plot.Encodings.Details[0].Field.Items[0].Value;
                    aggregateType = AggregateType.List;
                }
                plot.Encodings.Color = new ValueAggregateEncoding.AggregateEncoding
                {
                    Aggregate = aggregateType,
                    Field = new SimpleField { Items = new Collection<FieldItem> { new FieldItem(ExpressionInfo.Parse(fieldName)) } }
                };
            }

            // Bubble size comes from the third data value of the series, or an empty expression if
            // there is none; the check uses the chart type, not the series type.
            if (chart.Type == ChartType.Bubble)
            {
                plot.Encodings.Size = new ValueAggregateEncoding.AggregateEncoding
                {
                    Field = new SimpleField { Items = new Collection<FieldItem> { GetDataValue(field, 2) } }
                };
            }
            return plot;
        }

        /// <summary>
        /// Always returns exactly one value encoding. A series without data points gets an empty
        /// expression; otherwise the field layout depends on the effective type, which is the
        /// series type when subtypes are supported and the chart type otherwise.
        /// </summary>
        private Collection<ValueAggregateEncoding> CreateValueEncodings(Chart chart, ChartSeries field)
        {
            if (field.DataPoints.Count == 0)
            {
                return new Collection<ValueAggregateEncoding>
                           {
                               new ValueAggregateEncoding
                                  {
                                      Field = new SimpleField
                                                   {
                                                       Items = new Collection<FieldItem>
                                                                   {
                                                                       new FieldItem((ExpressionInfo)string.Empty)
                                                                   }
                                                   }
                                  }
                           };
            }

            var result = new Collection<ValueAggregateEncoding>();
            var valueEncoding = new ValueAggregateEncoding();
            var chartType = ChartExtensions.IsSubtypeSupported(chart) ? field.Type : chart.Type;
            // Scatter and bubble take the first two data values as two items of one simple field.
            if (chartType == ChartType.Scatter || chartType == ChartType.Bubble)
            {
                valueEncoding.Field = new SimpleField
                {
                    Items = new Collection<FieldItem> { GetDataValue(field, 0), GetDataValue(field, 1) }
                };
            }
            else if (chartType == ChartType.Gantt)
            {
                // Gantt uses the named parts lower and upper, filled from the first two data
                // values.
                valueEncoding.Field = new ComplexField
                {
                    Items =
                        {
                            { "lower", GetDataValue(field, 0) },
                            { "upper", GetDataValue(field, 1) }
                        }
                };
            }
            else if (chartType == ChartType.Stock)
            {
                Dictionary<string, FieldItem> items;
                // Open-high-low-close and candlestick read four values in the order low, high,
                // open, close; other stock subtypes read three, as high, low, close. Example:
                // candlestick values at positions 0 to 3 map to low, high, open and close.
                if (field.Subtype == ChartSubtype.OpenHighLowClose || field.Subtype == ChartSubtype.Candlestick)
                {
                    items = new Dictionary<string, FieldItem>
                    {
                        { "low", GetDataValue(field, 0) },
                        { "high", GetDataValue(field, 1) },
                        { "open", GetDataValue(field, 2) },
                        { "close", GetDataValue(field, 3) }
                    };
                }
                else
                {
                    items = new Dictionary<string, FieldItem>
                    {
                        { "high", GetDataValue(field, 0) },
                        { "low", GetDataValue(field, 1) },
                        { "close", GetDataValue(field, 2) }
                    };
                }

                valueEncoding.Field = new ComplexField { Items = items };
            }
            else
            {
                valueEncoding.Field = new SimpleField
                {
                    Items = new Collection<FieldItem> { GetDataValue(field, 0) }
                };
            }

            result.Add(valueEncoding);
            return result;
        }

        /// <summary>
        /// Category fields are all group expressions of all category groupings, flattened in order.
        /// Sorting is taken from the first category grouping that has any sorting, and only its
        /// first sort expression and direction are used; with none, no sort is set here.
        /// </summary>
        private ValueAggregateEncoding.CategoryEncoding CreateCategoryEncoding(Chart chart)
        {
            var categoryEncoding = new ValueAggregateEncoding.CategoryEncoding { Field = new SimpleField { Items = new Collection<FieldItem>().AddRange(chart.CategoryGroupings.SelectMany(c => c.DynamicCategories.Grouping.GroupExpressions.Select(x => new FieldItem(x)))) } };
            var sortedGrouping = chart.CategoryGroupings.FirstOrDefault(c => c.DynamicCategories.Sorting != null && c.DynamicCategories.Sorting.Count > 0);
            if (sortedGrouping != null)
            {
                categoryEncoding.SortingField = sortedGrouping.DynamicCategories.Sorting[0].SortExpression;
                categoryEncoding.Sort = ChartTypeMapper.SortDirectionMap[sortedGrouping.DynamicCategories.Sorting[0].Direction];
            }

            return categoryEncoding;
        }

        /// <summary>
        /// Radial charts get one detail encoding holding the series group expressions followed by
        /// the category group expressions; its sort is the first sort found among series and then
        /// category groupings, or the type's default sort when there is none. Other charts get one
        /// detail encoding per series group expression, each sorted by the first sort of its own
        /// series grouping, or unsorted.
        /// </summary>
        private Collection<ValueAggregateEncoding.DetailEncoding> CreateDetailsEncoding(Chart chart, ChartTypeInfo dvChartType)
        {
            if (ChartExtensions.IsRadial(chart))
            {
                return new Collection<ValueAggregateEncoding.DetailEncoding>
                    {
                        new ValueAggregateEncoding.DetailEncoding
                            {
                                Field =
                                    new SimpleField
                                        {
                                            Items =
                                                new Collection<FieldItem>().AddRange(
                                                    chart.SeriesGroupings.SelectMany(
                                                        s => s.DynamicSeries.Grouping.GroupExpressions.Select(x => new FieldItem(x)))
                                                    .Concat(
                                                        chart.CategoryGroupings.SelectMany(
                                                            s => s.DynamicCategories.Grouping.GroupExpressions.Select(x => new FieldItem(x)))))
                                        },
                                Group = dvChartType.DetailGroupType,
                                SortingField =
                                    (chart.SeriesGroupings.SelectMany(s => s.DynamicSeries.Sorting).Concat(chart.CategoryGroupings.SelectMany(s => s.DynamicCategories.Sorting)).Any()
                                         ? chart.SeriesGroupings.SelectMany(s => s.DynamicSeries.Sorting).Concat(
                                             chart.CategoryGroupings.SelectMany(s => s.DynamicCategories.Sorting)).
                                               First().
                                               SortExpression
                                         : ExpressionInfo.EmptyString),
                                Sort =
                                    (chart.SeriesGroupings.SelectMany(s => s.DynamicSeries.Sorting).Concat(chart.CategoryGroupings.SelectMany(s => s.DynamicCategories.Sorting)).Any()
                                         ? ChartTypeMapper.SortDirectionMap[
                                             chart.SeriesGroupings.SelectMany(s => s.DynamicSeries.Sorting).Concat(
                                                 chart.CategoryGroupings.SelectMany(s => s.DynamicCategories.Sorting)).First(
                                                     ).Direction]
                                         : dvChartType.DefaultSortType),
                                SortingAggregate = AggregateType.None
                            }
                    };
            }


            var result = new Collection<ValueAggregateEncoding.DetailEncoding>();
            chart.SeriesGroupings.ForEach(seriesGrouping =>
                {
                    var sorting = seriesGrouping.DynamicSeries.Sorting.FirstOrDefault();
                    seriesGrouping.DynamicSeries.Grouping.GroupExpressions.ForEach(groupExpression =>
                        result.Add(
                            new ValueAggregateEncoding.DetailEncoding
                            {
                                Field =
                                    new SimpleField
                                    {
                                        Items =
                                            new Collection<FieldItem>().AddRange
                                            (new[] { new FieldItem(groupExpression) })
                                    },
                                Group = dvChartType.DetailGroupType,
                                SortingField = sorting?.SortExpression ?? ExpressionInfo.EmptyString,
                                Sort =
                                    (sorting == null
                                         ? SortType.None
                                         : ChartTypeMapper.SortDirectionMap[sorting.Direction])
                            }));
                });
            return result;
        }

        /// <summary>
        /// Reads position i of the first data point only; missing data points or a too-short value
        /// list give an empty expression. Example: i = 2 on a point with two values returns an
        /// empty expression.
        /// </summary>
        private FieldItem GetDataValue(ChartSeries field, int i)
        {
            return field.DataPoints.Count == 0 || field.DataPoints[0].DataValues.Count <= i ? new FieldItem((ExpressionInfo)string.Empty) : new FieldItem(field.DataPoints[0].DataValues[i].Value);
        }

        /// <summary>
        /// Fixed defaults are set first: clipping, gaps for nulls, a 0.2 offset for exploded
        /// charts, an inner radius of 0.5 for doughnuts, swapped axes for bar and gantt, and bar
        /// lines only when the series line border style is neither Inherit nor None. Action, style,
        /// markers, line aspect, tooltip and labels then come from the first data point, if there
        /// is one.
        /// </summary>
        private PlotConfig CreatePlotConfig(Chart chart, ChartSeries field)
        {
            var chartType = ChartExtensions.IsSubtypeSupported(chart) ? field.Type : chart.Type;
            var subType = ChartExtensions.IsSubtypeSupported(chart) ? field.Subtype : ChartSubtype.Plain;
            var plotConfig = new PlotConfig
            {
                ClippingMode = ClippingMode.Clip,
                Offset = chart.Subtype == ChartSubtype.Exploded ? .2 : 0,
                InnerRadius = chart.Type == ChartType.Doughnut ? .5 : 0,
                AxisMode = ChartExtensions.IsPieOrDoughnut(chart) ? AxisMode.Quantitative : AxisMode.Ordinal,
                ShowNulls = ShowNulls.Gaps,
                StartAngle = 0, //For Pie Style patching, forcing the value to 0
                SwapAxes = ChartExtensions.IsBarOrGantt(chart),
                Sweep = 360, //For Pie Style patching, forcing the value to 360
                BarLines = chart.PlotArea.SeriesLineStyle.BorderStyle.Default != "Inherit" && chart.PlotArea.SeriesLineStyle.BorderStyle.Default != "None"
            };

            if (field.DataPoints.Count > 0)
            {
                plotConfig.Action = field.DataPoints[0].Action;
                plotConfig.Style = field.DataPoints[0].Style;
                var border = new Style().Border;
                // For stock and line plots, a border style still equal to that of a new Style gets
                // Solid as its default.
                if ((chartType == ChartType.Stock) || (chartType == ChartType.Line))
                {
                    if (plotConfig.Style.Border.Style == border.Style)
                    {
                        plotConfig.Style.BorderStyle.Default = "Solid";
                    }
                }

                var marker = field.DataPoints[0].Marker;
                // The shape is mapped in every case, but symbols are turned on only for a marker
                // type other than None.
                plotConfig.SymbolShape = ChartTypeMapper.MarkerShapeMap[field.DataPoints[0].Marker.Type];
                if (marker.Type != MarkerType.None)
                {
                    plotConfig.Symbols = true;
                }

                // Smoothing needs both a smooth subtype and the Line type.
                bool isLineSmoothed = (subType == ChartSubtype.Smooth || subType == ChartSubtype.SmoothLine) &&
                                       chartType == ChartType.Line;
                plotConfig.LineAspect = isLineSmoothed ? LineAspect.Smoothed : LineAspect.Linear;

                // Any non-empty tooltip expression is replaced by a template showing the value;
                // the classic tooltip text itself is not carried over.
                if (field.DataPoints[0].ToolTip != ExpressionInfo.EmptyString)
                {
                    plotConfig.Tooltip = new TooltipConfig
                    {
                        Template = "{valueField.value}"
                    };
                }

                // A hidden label keeps its style and position but gets an empty template; the
                // connecting line is a solid 1pt black line for pie and doughnut, and has style
                // None otherwise.
                if (field.DataPoints[0].DataLabel != null)
                {
                    plotConfig.Text = new TextConfig
                    {
                        Style = field.DataPoints[0].DataLabel.Style,
                        Template = field.DataPoints[0].DataLabel.Visible ? "{valueField.value}" : "",
                        TextPosition = ChartTypeMapper.LabelPositionMap[field.DataPoints[0].DataLabel.Position],
                        ConnectingLine = new Style
                        {
                            Border = new Border
                            {
                                Color = ExpressionInfo.Parse("Black"),
                                Width = ExpressionInfo.Parse("1pt"),
                                Style = ((chartType == ChartType.Pie) || (chartType == ChartType.Doughnut))
                                            ? ExpressionInfo.Parse("Solid")
                                            : ExpressionInfo.Parse("None")
                            }
                        }
                    };
                }
            }

            return plotConfig;
        }

        /// <summary>
        /// One X axis built from the category axis carries every plot. Then one Y axis per classic
        /// value axis carries the plots whose series named that axis. Example: series on axes
        /// Primary and Secondary put Plot0 on the first Y axis and Plot1 on the second; a series
        /// naming no existing axis lands on no Y axis.
        /// </summary>
        private DV.PlotArea CreatePlotArea(DV.Chart dvChart, Chart chart, List<Tuple<string, string>> plotMapping)
        {
            var dvPlotArea = new DV.PlotArea();
            dvPlotArea.SetDefault();

            var dvXAxis = CreateChartAxis(dvChart, chart, chart.CategoryAxis.Axis, true);
            dvXAxis.Plots.AddRange(plotMapping.Select(x => x.Item1));
            dvPlotArea.Axes.Add(dvXAxis);

            for (var j = 0; j < chart.ChartValueAxes.Count(); j++)
            {
                var plotNames = plotMapping.FindAll(r => r.Item2 == chart.ChartValueAxes[j].Axis.Name).Select(s => s.Item1);

                var dvYAxis = CreateChartAxis(dvChart, chart, chart.ChartValueAxes[j].Axis, false);
                dvYAxis.Plots.AddRange(plotNames);
                dvPlotArea.Axes.Add(dvYAxis);
            }
            dvPlotArea.Style = chart.PlotArea.Style;
            // The background is set to Inherit after the classic style is assigned, overriding its
            // background color.
            dvPlotArea.Style.BackgroundColor = (ExpressionInfo)"Inherit";
            return dvPlotArea;
        }

        /// <summary>
        /// Copies a classic axis to a DV axis. Format drops inherited values, and a Y axis of a
        /// percentage-based chart with no format gets p0. A numeric Angle in the style wins over
        /// the orientation map. Position is None for radial charts; otherwise the X axis sits Far
        /// when the first value axis is reversed, and a Y axis follows GetYAxisPosition.
        /// </summary>
        private DV.Axis CreateChartAxis(DV.Chart dvChart, Chart chart, Axis axis, bool isAxisX)
        {
            var format = CutInherited(axis.Style.Format);
            var retFormat = (ChartExtensions.IsPercentageBased(chart) && !isAxisX && format.IsEmptyString ? ExpressionInfo.Parse("p0") : format);
            var dvAxis = dvChart.CreateAxis();

            dvAxis.Type = isAxisX ? AxisType.X : AxisType.Y;
            dvAxis.AxisLine = axis.Visible;
            dvAxis.Format = retFormat;
            dvAxis.LabelStyle = new Style();
            dvAxis.Labels = axis.Visible;

            int theResult;
            // Example: Angle 45 gives 45, while an empty or non-numeric angle falls back to
            // LabelAngleMap for the text orientation.
            dvAxis.LabelAngle = Int32.TryParse((string)axis.Style.Angle, out theResult) ? theResult : ChartTypeMapper.LabelAngleMap[axis.LabelsTextOrientation];

            dvAxis.MajorGrid = axis.MajorGridLines.ShowGridLines;
            dvAxis.MajorGridStyle = axis.MajorGridLines.Style;
            dvAxis.MajorTickSize = CutInherited(axis.MajorGridLines.Style.Border.Width);
            dvAxis.MajorTickStyle = axis.MajorGridLines.Style;
            dvAxis.MajorUnit = axis.MajorInterval;
            dvAxis.Max = axis.Max;
            dvAxis.MinorGrid = axis.MinorGridLines.ShowGridLines;
            dvAxis.MinorGridStyle = axis.MinorGridLines.Style;
            dvAxis.MinorTickSize = CutInherited(axis.MinorGridLines.Style.Border.Width);
            dvAxis.MinorTickStyle = axis.MinorGridLines.Style;
            dvAxis.MinorUnit = axis.MinorInterval;
            dvAxis.Min = axis.Min;
            dvAxis.Origin = axis.CrossAt;
            dvAxis.Reversed = axis.Reverse;
            if (ChartExtensions.IsRadial(chart))
            {
                dvAxis.Position = AxisPosition.None;
            }
            else
            {
                if (isAxisX)
                {
                    dvAxis.Position = GetXAxisPosition(chart.ChartValueAxes[0].Axis.Reverse);

                }
                else
                {
                    dvAxis.Position = GetYAxisPosition(chart.CategoryAxis.Axis.Reverse, axis.Location);
                }
            }
            dvAxis.Style = axis.Style;
            dvAxis.Title = axis.Title.Caption;
            dvAxis.TitleStyle = axis.Title.Style;
            dvAxis.LineStyle.Border = axis.Style.Border;
            TickMark ret;
            // Tick marks are matched by enum member name; a classic value with no DV member of the
            // same name leaves the DV default.
            if (Enum.TryParse<TickMark>(axis.MajorTickMarks.ToString(), out ret))
            {
                dvAxis.MajorTicks = ret;
            }
            if (Enum.TryParse<TickMark>(axis.MinorTickMarks.ToString(), out ret))
            {
                dvAxis.MinorTicks = ret;
            }

            // Scale priority: logarithmic first, then ordinal for a scalar X axis, then percentage
            // for a Y axis of a percentage-based chart; otherwise the default scale stays.
            if (axis.LogScale)
            {
                dvAxis.Scale = ValueScaleType.Logarithmic;
            }
            else if (axis.Scalar && isAxisX)
            {
                dvAxis.Scale = ValueScaleType.Ordinal;
            }
            else if (!isAxisX && ChartExtensions.IsPercentageBased(chart))
            {
                dvAxis.Scale = ValueScaleType.Percentage;
            }

            CopyTextStyle(dvAxis.TextStyle, axis.Style);
            CopyTextStyle(dvAxis.LabelStyle, axis.Style);
            return dvAxis;
        }

        /// <summary>
        /// Near normally, Far when the first value axis is reversed.
        /// </summary>
        private AxisPosition GetXAxisPosition(bool isFirstYAxisfromClassicReversed)
        {
            return isFirstYAxisfromClassicReversed ? AxisPosition.Far : AxisPosition.Near;
        }
        /// <summary>
        /// A left axis goes Near and any other location Far, swapped when the category axis is
        /// reversed. Example: Left with XReversed gives Far.
        /// </summary>
        private AxisPosition GetYAxisPosition(bool XReversed, Axis.AxisLocation YLocation)
        {
            if (XReversed)
            {
                return YLocation == Axis.AxisLocation.Left ? AxisPosition.Far : AxisPosition.Near;
            }
            return YLocation == Axis.AxisLocation.Left ? AxisPosition.Near : AxisPosition.Far;
        }

        /// <summary>
        /// Creates one legend per entry of supportedPlotTypes whose plot types include at least one
        /// plot of the converted chart, numbered Legend1, Legend2 and so on in the order the
        /// matching entries are enumerated. Example: a chart with only a Column plot matches just
        /// the Color entry and gets Legend1, while a Line plot matches all three entries. Each
        /// legend copies the classic style, orientation, position and visibility.
        /// </summary>
        private IEnumerable<LegendOption> CreatePlotLegends(DV.Chart dvChart, Legend classicLegend)
        {
            var layout = ChartTypeMapper.LegendOrientationMap[classicLegend.Layout];
            var position = ChartTypeMapper.LegendPositionMap[classicLegend.Position];
            var legendOptions = supportedPlotTypes.Where
                (x => x.Value.Intersect(dvChart.Plots.Select(y => y.PlotChartType).ToList()).Any()).Select((z, i) =>
                                                                {
                                                                    var legendOption =
                                                                        dvChart.CreateLegend("Legend" + (i + 1));
                                                                    legendOption.Type = z.Key;
                                                                    legendOption.Style = classicLegend.Style;
                                                                    legendOption.Orientation = layout;
                                                                    legendOption.Position =
                                                                        position;
                                                                    legendOption.Hidden = !classicLegend.Visible;
                                                                    return legendOption; }).ToList();
            // Text and title styles are filled after ToList, so they apply to the materialised
            // legend objects that are returned.
            foreach (var dvLegend in legendOptions)
            {
                CopyTextStyle(dvLegend.TextStyle, classicLegend.Style);
                CopyTextStyle(dvLegend.TitleStyle, classicLegend.Style);
            }
            return legendOptions;
        }

        #endregion TransformChart
    }
}
