/*
 * Template generator for subreports, whose child items are looked up in SubreportMap rather than
 * read from the item. Generating a subreport first generates its children, appending the
 * subreport's name and a dot to the prefix, then registers the subreport's own region on the page.
 * Coordinate queries, growth and offsets all recurse into the children through each child's
 * generator.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators
{
    internal sealed class SubreportTemplateGenerator : ReportItemTemplateGenerator
    {
        private readonly SubreportMap _map = new SubreportMap();

        /// <summary>
        /// Holds two lookups: the child items for each subreport, and the subreport that goes with
        /// a report. This class only reads them, and a subreport missing from Cache is treated as
        /// having no children.
        /// </summary>
        internal class SubreportMap
        {
            private readonly Dictionary<Subreport, ReportItemCollection> _subreportCache = new Dictionary<Subreport, ReportItemCollection>();
            private readonly Dictionary<Report, Subreport> _subreportMap = new Dictionary<Report, Subreport>();

            public Dictionary<Subreport, ReportItemCollection> Cache
            {
                get
                {
                    return _subreportCache;
                }
            }

            public Dictionary<Report, Subreport> Map
            {
                get
                {
                    return _subreportMap;
                }
            }
        }

        internal SubreportMap Map
        {
            get
            {
                return _map;
            }
        }

        public override ItemRegion GenerateTemplate(ReportItem item, string namePrefix, TemplateGeneratorContext context)
        {
            var source = item as Subreport;
            // An item that is not a subreport produces no region at all.
            if (source == null)
                return null;
            var subreportItems = GetSubreportItems(source);
            // Children get the prefix extended by the subreport name and a dot, so with an empty
            // prefix a base-generated child TextBox1 of Sub1 is named Sub1.TextBox1.
            if (subreportItems != null && subreportItems.Count > 0)
                context.Processor.GenerateTemplateForCollection(subreportItems, namePrefix + item.Name + ".", context.Page, context.StartRow, context.StartColumn);
            var region = context.Processor.GetItemRegion(item);
            // The subreport itself gets a named region but, unlike the base generator, no
            // placeholder content or style.
            context.Page.AddRegion(namePrefix + item.Name, region);
            return new ItemRegion(item, region);
        }

        public override IEnumerable<float> GetHorizontalCoordinates(ReportItem item)
        {
            var list = new List<float>();
            // The list starts with the subreport's own two edges, then appends every child's edges
            // as reported by that child's generator, which may recurse further.
            list.AddRange(base.GetHorizontalCoordinates(item));
            var source = item as Subreport;
            if (source == null)
                return list;
            var subreportItems = GetSubreportItems(source);
            if (subreportItems == null || subreportItems.Count <= 0)
                return list;
            foreach (ReportItem reportItem in subreportItems)
            {
                var generator = TemplateGeneratorProcessor.GetGenerator(reportItem);
                list.AddRange(generator.GetHorizontalCoordinates(reportItem));
            }
            return list;
        }

        public override IEnumerable<float> GetVerticalCoordinates(ReportItem item)
        {
            var list = new List<float>();
            list.AddRange(base.GetVerticalCoordinates(item));
            var source = item as Subreport;
            if (source == null)
                return list;
            var subreportItems = GetSubreportItems(source);
            if (subreportItems == null || subreportItems.Count <= 0)
                return list;
            foreach (ReportItem reportItem in subreportItems)
            {
                var generator = TemplateGeneratorProcessor.GetGenerator(reportItem);
                list.AddRange(generator.GetVerticalCoordinates(reportItem));
            }
            return list;
        }

        public override SizeF GrowContainer(ReportItem item, GrowthWrapper growthWrapper)
        {
            var source = item as Subreport;
            if (source == null)
                return SizeF.Empty;
            var subreportItems = GetSubreportItems(source);
            if (subreportItems == null || subreportItems.Count == 0)
                return SizeF.Empty;
            // Because alwaysGrow is on, this gives the children's farthest right and bottom in
            // inches even if none grew. Subtracting the subreport's own right and bottom gives the
            // excess: children reaching 5 inches against a right edge at 4 give 1 inch of extra
            // width. The difference can be negative when the children end inside the subreport,
            // and it is passed unchanged to GrowWidth, GrowHeight and Utils.TrimExcess.
            var sizeF1 = GrowCollection(subreportItems, growthWrapper);
            sizeF1.Width -= CoordinatesResolver.GetItemRightInches(item);
            growthWrapper.GrowWidth(item, sizeF1.Width);
            sizeF1.Height -= CoordinatesResolver.GetItemBottomInches(item);
            growthWrapper.GrowHeight(item, sizeF1.Height);
            return Utils.TrimExcess(sizeF1);
        }

        /// <summary>
        /// The offset is forwarded to each child's generator rather than applied here; the base
        /// generator's OffsetContainer does nothing, so plain child items are left where they are.
        /// </summary>
        public override void OffsetContainer(ReportItem item, GrowthWrapper growthWrapper, SizeF offset)
        {
            var source = item as Subreport;
            if (source == null)
                return;
            var subreportItems = GetSubreportItems(source);
            if (subreportItems == null || subreportItems.Count == 0)
                return;
            foreach (ReportItem child in subreportItems)
                TemplateGeneratorProcessor.GetGenerator(child).OffsetContainer(child, growthWrapper, offset);
        }

        /// <summary>
        /// Returns null when the report has no mapped subreport.
        /// </summary>
        internal Subreport GetMappedSubreport(Report report)
        {
            Subreport subreport;
            if (!_map.Map.TryGetValue(report, out subreport))
                return null;
            return subreport;
        }

        private ReportItemCollection GetSubreportItems(Subreport subreport)
        {
            ReportItemCollection reportItemCollection;
            if (!_map.Cache.TryGetValue(subreport, out reportItemCollection))
                return null;
            return reportItemCollection;
        }
    }
}
