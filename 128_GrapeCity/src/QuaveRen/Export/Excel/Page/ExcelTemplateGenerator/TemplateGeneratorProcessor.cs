/*
 * Builds an Excel page template from report items by picking a template generator for each item
 * type and placing the items on a grid of rows and columns. The collection GenerateTemplate first
 * resets the coordinate sets and then resolves and maps subreports recursively. It then grows the
 * items through a growth wrapper and gathers each item's rounded edge positions into sorted
 * horizontal and vertical sets. The gaps between those edges become row heights and column widths,
 * the template is generated from cell (1,1), and the growth is reverted. Region lookups map item
 * edges to grid indices through the same sets, so they rely on that pass having run. Generator
 * instances and the subreport map are static and shared by all processors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators.BandedListTemplateGenerator;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using ContainerTemplateGenerator = GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators.ContainerTemplateGenerator;
using MatrixTemplateGenerator = GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators.MatrixTemplateGenerator;
using SubreportTemplateGenerator = GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators.SubreportTemplateGenerator;
using TableOfContentsTemplateGenerator = GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators.TableOfContentsTemplateGenerator;
using TableTemplateGenerator = GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators.TableTemplateGenerator;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator
{
    internal sealed class TemplateGeneratorProcessor
    {
        /// <summary>
        /// Maps an exact runtime type to its generator. The static constructor fills it once, and
        /// GetGenerator reads it without walking base types.
        /// </summary>
        private static readonly Dictionary<Type, ReportItemTemplateGenerator> _generators = new Dictionary<Type, ReportItemTemplateGenerator>();

        /// <summary>
        /// Fallback for any item whose exact type is not registered and that is not a recognised
        /// custom item.
        /// </summary>
        private static readonly ReportItemTemplateGenerator DefaultGenerator = new ReportItemTemplateGenerator();
        private static readonly ContainerTemplateGenerator ContainerGenerator = new ContainerTemplateGenerator();
        private static readonly TableOfContentsTemplateGenerator TableOfContentsGenerator = new TableOfContentsTemplateGenerator();
        /// <summary>
        /// Also holds the wrapper pool that PopulateSubreports reads to reach a banded list's inner
        /// items.
        /// </summary>
        private static readonly BandedListTemplateGenerator BandedListGenerator = new BandedListTemplateGenerator();

        private static readonly TableTemplateGenerator TableGenerator = new TableTemplateGenerator();
        private static readonly MatrixTemplateGenerator MatrixGenerator = new MatrixTemplateGenerator();

        /// <summary>
        /// PopulateSubreports writes its Map and MapSubreport reads it; because it is static,
        /// entries persist across processors.
        /// </summary>
        private static readonly SubreportTemplateGenerator SubreportGenerator = new SubreportTemplateGenerator();

        /// <summary>
        /// Sorted sets of rounded edge positions whose values are unused. They stay null until the
        /// collection GenerateTemplate runs and are rebuilt on each run. A key's index plus one is
        /// its grid line number.
        /// </summary>
        private SortedList<float, object> _horizontalCoordinates;
        private SortedList<float, object> _verticalCoordinates;

        /// <summary>
        /// Records the growth applied by GrowCollection so that RevertGrowth can undo it at the end
        /// of a run.
        /// </summary>
        private readonly GrowthWrapper _growthWrapper = new GrowthWrapper();

        private readonly ResourceLocator _resourceLocator;
        private readonly IStyleSheetService _styleSheetService;

        internal IStyleSheetService StyleSheetService =>
            _styleSheetService;

        /// <summary>
        /// Per-instance cache keyed by table reference. It is never cleared, so each table's region
        /// is computed once per processor.
        /// </summary>
        private readonly Dictionary<Table, Region> _cachedTableRegions = new Dictionary<Table, Region>();

        public TemplateGeneratorProcessor(ResourceLocator resourceLocator, IStyleSheetService styleSheetService)
        {
            _resourceLocator = resourceLocator;
            _styleSheetService = styleSheetService;
        }

        static TemplateGeneratorProcessor()
        {
            // Container and List share one generator. Each type is added once, because
            // Dictionary.Add throws on a duplicate key.
            _generators.Add(typeof(Table), TableGenerator);
            _generators.Add(typeof(Matrix), MatrixGenerator);
            _generators.Add(typeof(Container), ContainerGenerator);
            _generators.Add(typeof(List), ContainerGenerator);
            _generators.Add(typeof(TableOfContents), TableOfContentsGenerator);
            _generators.Add(typeof(Subreport), SubreportGenerator);
        }

        public static ReportItemTemplateGenerator GetGenerator(ReportItem item)
        {
            // Null is rejected with InvalidOperationException, not ArgumentNullException.
            if (item == null) throw new InvalidOperationException("Trying to obtain the generator for null reference!!!");

            Type type = item.GetType();

            Type generatorType = type;

            // Only the exact type is matched, so a subclass of a registered type falls through to
            // the custom-item checks and then the default generator. For example, a
            // CustomReportItem whose Type is "BandedList" gets BandedListGenerator, and any other
            // unregistered item gets DefaultGenerator.
            while (!_generators.ContainsKey(generatorType))
            {
                if (item is CustomReportItem customItem && customItem.Type == "ContentPlaceHolder")
                {
                    return ContainerGenerator;
                }
                if (item is CustomReportItem && (item as CustomReportItem).Type == "BandedList")
                {
                    return BandedListGenerator;
                }

                return DefaultGenerator;
            }

            return _generators[generatorType];
        }

        /// <summary>
        /// Builds a fresh context at the given start cell on every call; nothing is kept between
        /// calls.
        /// </summary>
        public ItemRegion GetItemRegion(ReportItem item, TemplatePage page, int startRow, int startColumn)
        {
            ReportItemTemplateGenerator generator = GetGenerator(item);
            TemplateGeneratorContext context = new TemplateGeneratorContext(startRow, startColumn, page, this);

            return generator.GetItemRegion(item, context);
        }

        public ItemRegion GetItemCollectionRegion(ReportItemCollection items, TemplatePage targetPage, int startRow, int startColumn)
        {
            TemplateGeneratorContext context = new TemplateGeneratorContext(startRow, startColumn, targetPage, this);

            return ReportItemCollectionTemplateGenerator.GetItemCollectionRegion(items, context);
        }

        public ItemRegion GenerateTemplateForCollection(ReportItemCollection items, string namePrefix, TemplatePage targetPage, int startRow, int startColumn)
        {
            var context = new TemplateGeneratorContext(startRow, startColumn, targetPage, this);

            return ReportItemCollectionTemplateGenerator.GenerateTemplateForCollection(items, namePrefix, context);
        }

        /// <summary>
        /// Unlike the other entry points, places the item into a known region instead of at a start
        /// cell.
        /// </summary>
        public ItemRegion GenerateTemplate(ReportItem item, string namePrefix, TemplatePage targetPage, Region region)
        {
            ReportItemTemplateGenerator generator = GetGenerator(item);

            TemplateGeneratorContext context = new TemplateGeneratorContext(region, targetPage, this);

            return generator.GenerateTemplate(item, namePrefix, context);
        }

        public void GenerateTemplate(ReportItemCollection items, string namePrefix, TemplatePage targetPage, int startRow, int startColumn)
        {
            // Position 0 is seeded so the grid always starts at the origin, and UpdateTemplatePage
            // treats that key only as the starting edge.
            _horizontalCoordinates = new SortedList<float, object>(new CoordinateComparer());
            _horizontalCoordinates.Add(0, null);

            _verticalCoordinates = new SortedList<float, object>(new CoordinateComparer());
            _verticalCoordinates.Add(0, null);

            IReportComponent[] components = items.ToArray();
            // Subreports are resolved and mapped before growth, measurement and generation, so
            // each later step runs with the shared subreport map filled.
            PopulateSubreports(new ReportComponentCollection(components));

            // Growth is applied before coordinates are read, so the measured edges reflect grown
            // sizes. The returned size is not used here.
            SizeF size = ReportItemTemplateGenerator.GrowCollection(items, _growthWrapper);

            RetrieveCoordinates(items);

            UpdateTemplatePage(targetPage);

            GenerateTemplateForCollection(items, string.Empty, targetPage, 1, 1);

            // Undoes the growth recorded during this run so the report items return to their
            // earlier sizes.
            _growthWrapper.RevertGrowth();
        }

        private void RetrieveCoordinates(ReportItemCollection items)
        {
            foreach (ReportItem item in items)
            {
                ReportItemTemplateGenerator generator = GetGenerator(item);

                InsertCoordinates(generator.GetHorizontalCoordinates(item), _horizontalCoordinates);
                InsertCoordinates(generator.GetVerticalCoordinates(item), _verticalCoordinates);
            }
        }

        /// <summary>
        /// Rounding with Utils.RoundPoints merges edges that round to the same value into one grid
        /// line. The ContainsKey check is needed because SortedList.Add throws on a duplicate key.
        /// </summary>
        private static void InsertCoordinates(IEnumerable<float> coordinates, IDictionary<float, object> coordinatesCollection)
        {
            foreach (var coordinate in coordinates)
            {
                var roundCoordinate = Utils.RoundPoints(coordinate);

                if (coordinatesCollection.ContainsKey(roundCoordinate))
                {
                    continue;
                }

                coordinatesCollection.Add(roundCoordinate, null);
            }
        }

        /// <summary>
        /// Each non-zero key closes a band that started at the previous key. For example, vertical
        /// keys 0, 10 and 25 give row 1 a height of 10 and row 2 a height of 15.
        /// </summary>
        private void UpdateTemplatePage(TemplatePage targetPage)
        {
            int row = 1;
            float previousPos = 0f;

            foreach (float currentPos in _verticalCoordinates.Keys)
            {
                if (currentPos != 0)
                {
                    targetPage.SetHeight(row, currentPos - previousPos);

                    previousPos = currentPos;
                    row++;
                }
            }

            // Columns follow the same rule, applied to the horizontal keys.
            int column = 1;
            previousPos = 0f;

            foreach (float currentPos in _horizontalCoordinates.Keys)
            {
                if (currentPos != 0)
                {
                    targetPage.SetWidth(column, currentPos - previousPos);

                    previousPos = currentPos;
                    column++;
                }
            }
        }

        /// <summary>
        /// A table cell takes its rectangle from its table's map, a whole table uses its
        /// generator's outer coordinates and is cached, and any other item uses resolved offsets
        /// and far edges. All three end in the float overload, so the coordinate sets must already
        /// hold those edges.
        /// </summary>
        public Region GetItemRegion(ReportItem item)
        {
            if (item.Parent is TableCell cell)
            {
                return GetCellRegion(cell);
            }

            if (item as Table != null)
            {
                return GetTableRegion(item);
            }

            float left = CoordinatesResolver.GetItemLeftOffset(item);
            float top = CoordinatesResolver.GetItemTopOffset(item);

            float right = CoordinatesResolver.GetItemRight(item);
            float bottom = CoordinatesResolver.GetItemBottom(item);

            return GetItemRegion(left, top, right, bottom);
        }

        /// <summary>
        /// The outer edges are the first and last entries of the generator's coordinate lists,
        /// which must be non-empty. The result is cached per table.
        /// </summary>
        private Region GetTableRegion(ReportItem item)
        {
            Table table = item as Table;

            if (table == null)
            {
                return null;
            }

            if (CachedTableRegions.TryGetValue(table, out Region region))
            {
                return region;
            }

            ReportItemTemplateGenerator generator = GetGenerator(item);

            var horizontalCoordinates = new List<float>(generator.GetHorizontalCoordinates(item));
            int cellCount = horizontalCoordinates.Count;

            float left = horizontalCoordinates[0];
            float right = horizontalCoordinates[cellCount - 1];

            var verticalCoordinates = new List<float>(generator.GetVerticalCoordinates(item));
            int rowCount = verticalCoordinates.Count;

            float top = verticalCoordinates[0];
            float bottom = verticalCoordinates[rowCount - 1];

            Region result = GetItemRegion(left, top, right, bottom);

            CachedTableRegions.Add(table, result);

            return result;
        }

        /// <summary>
        /// Walks up the parents to the nearest enclosing Table, since a cell can sit inside
        /// intermediate components. If no table lies above it, returns Region(0, 0).
        /// </summary>
        private Region GetCellRegion(TableCell cell)
        {
            IReportComponent container = cell.Parent;

            while (container as Table == null)
            {
                if (container == null)
                {
                    return new Region(0, 0);
                }

                container = container.Parent;
            }

            Table table = container as Table;

            if (table == null)
            {
                return new Region(0, 0);
            }

            var tableMap = TableGenerator.GetTableMap(table);
            // Indexer lookup: the cell must be present in the map built for its table.
            RectangleF cellRect = tableMap[cell];

            return GetItemRegion(cellRect.Left, cellRect.Top, cellRect.Left + cellRect.Width, cellRect.Top + cellRect.Height);
        }

        /// <summary>
        /// Each edge is rounded the same way as on insertion and then located with IndexOfKey,
        /// which returns -1 for a missing key. Adding one turns a missing edge into 0 and a found
        /// edge into its 1-based grid line. For example, horizontal keys 0, 10 and 25 with a left
        /// edge of 10 give 2.
        /// </summary>
        public Region GetItemRegion(float left, float top, float right, float bottom)
        {
            int startRow = _horizontalCoordinates.IndexOfKey(Utils.RoundPoints(left)) + 1;
            int startColumn = _horizontalCoordinates.IndexOfKey(Utils.RoundPoints(right)) + 1;

            int endRow = _verticalCoordinates.IndexOfKey(Utils.RoundPoints(top)) + 1;
            int endColumn = _verticalCoordinates.IndexOfKey(Utils.RoundPoints(bottom)) + 1;

            // Any edge not found on the grid ends in an InvalidOperationException.
            if (startRow != 0)
            {
                if (startColumn != 0)
                {
                    if (endRow != 0)
                    {
                        if (endColumn != 0)
                        {
                            return new Region(startRow, endRow, startColumn - startRow, endColumn - endRow);
                        }
                    }
                }
            }

            throw new InvalidOperationException("Unable to locate the table cell!");
        }

        private Dictionary<Table, Region> CachedTableRegions => _cachedTableRegions;

        /// <summary>
        /// Reads the static subreport map filled by PopulateSubreports, so it only finds reports
        /// that were mapped during an earlier collection run.
        /// </summary>
        internal static Subreport MapSubreport(Report report)
        {
            return SubreportGenerator.GetMappedSubreport(report);
        }


        private static Resource LocateSubreportResource(string subreportName, ResourceLocator resourceLocator)
        {
            ResourceInfo info = new ResourceInfo(subreportName);

            return resourceLocator.GetResource(info);
        }

        /// <summary>
        /// Tries the name as given, then with ".rdl", then with ".rdlx", and stops at the first
        /// resource that has a value. An empty name or no match yields null.
        /// </summary>
        private static PageReport ResolveSubreport(Subreport subreportItem, ResourceLocator resourceLocator)
        {
            string subreportName = subreportItem.ReportName;

            if (string.IsNullOrEmpty(subreportName))
            {
                return null;
            }

            PageReport result = null;

            Resource subreportResource = LocateSubreportResource(subreportName, resourceLocator);

            if (subreportResource.Value == null)
            {
                subreportResource = LocateSubreportResource(subreportName + ".rdl", resourceLocator);
            }

            if (subreportResource.Value == null)
            {
                subreportResource = LocateSubreportResource(subreportName + ".rdlx", resourceLocator);
            }

            if (subreportResource.Value != null)
            {
                // The new report shares the locator object that was passed in, so setting its
                // BaseUri also changes the caller's locator. A resource with a parent URI makes
                // that URI the base for references inside the subreport.
                result = new PageReport { ResourceLocator = resourceLocator };

                if (subreportResource.ParentUri == null)
                {
                    result.ResourceLocator.BaseUri = resourceLocator.BaseUri;
                }
                else
                {
                    result.ResourceLocator.BaseUri = subreportResource.ParentUri;
                }

                result.Load(new StreamReader(subreportResource.Value));
            }

            return result;
        }

        /// <summary>
        /// Flattens a column or row grouping's dynamic and static items into one collection for
        /// PopulateSubreports to search. Any other object yields an empty collection.
        /// </summary>
        private static ReportComponentCollection GetComponentsFromGrouping(object grouping)
        {
            ReportItemCollection components = new ReportItemCollection();

            if (grouping is ColumnGrouping columnGrouping)
            {
                DynamicColumnsRows dynamicColumns = columnGrouping.DynamicColumns;

                if (dynamicColumns != null)
                {
                    components.AddRange(dynamicColumns.ReportItems);
                }

                if (columnGrouping.StaticColumns != null && columnGrouping.StaticColumns.Count > 0)
                {
                    foreach (StaticRowColumn column in columnGrouping.StaticColumns)
                    {
                        components.AddRange(column.ReportItems);
                    }
                }
            }
            else if (grouping is RowGrouping rowGrouping)
            {
                if (rowGrouping.DynamicRows != null)
                {
                    components.AddRange(rowGrouping.DynamicRows.ReportItems);
                }

                if (rowGrouping.StaticRows != null && rowGrouping.StaticRows.Count > 0)
                {
                    foreach (StaticRowColumn column in rowGrouping.StaticRows)
                    {
                        components.AddRange(column.ReportItems);
                    }
                }
            }

            return new ReportComponentCollection(components.ToArray());
        }

        /// <summary>
        /// Depth-first search for subreports, so subreports nested at any depth get mapped. Banded
        /// lists are searched through their pooled wrapper, groupings through their flattened
        /// items, containers through their components, and resolved subreport bodies recursively.
        /// </summary>
        private void PopulateSubreports(ReportComponentCollection components)
        {
            foreach (ReportComponent reportComponent in components)
            {
                if (reportComponent is CustomReportItem && (reportComponent as CustomReportItem).Type == "BandedList")
                {
                    // The indexer expects a wrapper already pooled for this item.
                    BandedListWrapper bandedList = BandedListGenerator.WrapperPool[reportComponent as CustomReportItem];
                    PopulateSubreports(new ReportComponentCollection(bandedList.ReportItems.ToArray()));
                }
                else
                {
                    if (reportComponent is ColumnGrouping || reportComponent is RowGrouping)
                    {
                        PopulateSubreports(GetComponentsFromGrouping(reportComponent));
                    }
                    else if (reportComponent is IReportComponentContainer)
                    {
                        PopulateSubreports((reportComponent as IReportComponentContainer).Components);
                    }
                }

                Subreport subreport = reportComponent as Subreport;

                if (subreport != null)
                {
                    // The shared locator's base is put back once the subreport and the subreports
                    // nested in it are resolved, so later subreports resolve against the caller's.
                    var callerBaseUri = _resourceLocator.BaseUri;
                    PageReport subreportObj = ResolveSubreport(subreport, _resourceLocator);

                    if (subreportObj != null && subreportObj.Report != null && subreportObj.Report.Body != null)
                    {
                        // Links in both directions: the loaded report maps back to its Subreport
                        // item, and the item caches the body items to use in its place. Indexer
                        // assignment overwrites an existing entry instead of throwing.
                        SubreportGenerator.Map.Map[subreportObj.Report] = subreport;
                        SubreportGenerator.Map.Cache[subreport] = subreportObj.Report.Body.ReportItems;

                        PopulateSubreports(subreportObj.Report.Body.Components);
                    }
                    _resourceLocator.BaseUri = callerBaseUri;
                }
            }
        }

        /// <summary>
        /// Orders keys ascending with float.CompareTo, which fixes the order of rows and columns.
        /// </summary>
        private sealed class CoordinateComparer : IComparer<float>
        {
            public int Compare(float x, float y)
            {
                return x.CompareTo(y);
            }
        }
    }
}
