/*
 * Produces Excel template regions for report items of the banded-list kind. Each CustomReportItem
 * is mapped through a per-generator pool to one cached BandedListWrapper. ProcessBandedList visits
 * the bands in render order: list header, group headers, detail, group footers in reverse, list
 * footer. It turns each band's coordinates into a cell region and merges them into one enclosing
 * region. GenerateTemplate also registers every band region on the page under a dotted name and
 * generates templates for the band's items. GetItemRegion only computes the merged region. Growth
 * and offset requests are passed to the wrapper.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators.BandedListTemplateGenerator
{
    internal sealed class BandedListTemplateGenerator :
        ReportItemTemplateGenerator
    {
        private readonly BandedListWrapperPool _blWrapperPool = new BandedListWrapperPool();

        public override ItemRegion GenerateTemplate(ReportItem item, string namePrefix,
            TemplateGeneratorContext context)
        {
            BandedListWrapper blWrapper = _blWrapperPool[item as CustomReportItem];
            // Naming example: with prefix "P." and wrapper name "List1", bands become
            // "P.List1.Header" or "P.List1.G1.Footer", and the whole list is "P.List1". The band
            // items receive the plain outer prefix.
            Region region = ProcessBandedList(blWrapper, namePrefix + blWrapper.Name + ".", namePrefix,
                context, true);
            context.Page.AddRegion(namePrefix + blWrapper.Name, region);

            return new ItemRegion(item, region);
        }

        public override ItemRegion GetItemRegion(ReportItem item, TemplateGeneratorContext context)
        {
            Region region = ProcessBandedList(_blWrapperPool[item as CustomReportItem], string.Empty, string.Empty,
                context, false);
            return new ItemRegion(item, region);
        }

        /// <summary>
        /// A null band, such as a missing header, adds nothing. usedRegion starts as null in
        /// ProcessBandedList and is combined with each band's region through SumRegion.
        /// </summary>
        private static void ProcessBand(BandedListWrapper bandedList, Band band, string name, string outerPrefix,
            TemplateGeneratorContext context, bool generate, ref Region usedRegion)
        {
            if (band == null)
                return;
            Region region = GetItemRegion(bandedList, band, context);
            if (generate)
            {
                context.Page.AddRegion(name, region);
                // Report items are laid out with the list's outer prefix, not the band name, so
                // their names sit at the same level as the list.
                ProcessItems(band.ReportItems, outerPrefix, context);
            }
            usedRegion = SumRegion(usedRegion, region);
        }

        private static Region ProcessBandedList(BandedListWrapper bandedList, string innerPrefix, string outerPrefix,
            TemplateGeneratorContext context, bool generate)
        {
            Region region = null;
            ProcessBand(bandedList, bandedList.Header, innerPrefix + "Header", outerPrefix, context, generate, ref region);
            foreach (Group group in bandedList.Groups)
                ProcessBand(bandedList, group.Header, innerPrefix + group.Name + ".Header", outerPrefix, context, generate, ref region);
            ProcessBand(bandedList, bandedList.Detail, innerPrefix + "Detail", outerPrefix, context, generate, ref region);
            // Footers run from the innermost group outward. For example, groups [G1, G2] give G1
            // header, G2 header, detail, G2 footer, G1 footer.
            for (int groupIndex = bandedList.Groups.Count - 1; groupIndex >= 0; groupIndex--)
            {
                Group group = bandedList.Groups[groupIndex];
                ProcessBand(bandedList, group.Footer, innerPrefix + group.Name + ".Footer", outerPrefix, context, generate, ref region);
            }
            ProcessBand(bandedList, bandedList.Footer, innerPrefix + "Footer", outerPrefix, context, generate, ref region);
            return region;
        }

        /// <summary>
        /// item is typed as object so a Band can be passed to the wrapper's GetCoordinates. The
        /// rectangle edges are then mapped to a cell region by the processor.
        /// </summary>
        private static Region GetItemRegion(BandedListWrapper bl, object item, TemplateGeneratorContext context)
        {
            RectangleF bounds = bl.GetCoordinates(item);
            return context.Processor.GetItemRegion(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
        }

        private static void ProcessItems(ReportItemCollection reportItems, string namePrefix,
                                         TemplateGeneratorContext context)
        {
            // Cell placement starts from the context's current StartRow and StartColumn.
            context.Processor.GenerateTemplateForCollection(reportItems, namePrefix, context.Page, context.StartRow, context.StartColumn);
        }

        /// <summary>
        /// Layout coordinates come from the cached wrapper, so repeated calls for the same item
        /// reuse one wrapper.
        /// </summary>
        public override IEnumerable<float> GetHorizontalCoordinates(ReportItem item)
        {
            return _blWrapperPool[item as CustomReportItem].GetHorizontalCoordinates();
        }

        public override IEnumerable<float> GetVerticalCoordinates(ReportItem item)
        {
            return _blWrapperPool[item as CustomReportItem].GetVerticalCoordinates();
        }

        internal BandedListWrapperPool WrapperPool { get { return _blWrapperPool; } }

        public override SizeF GrowContainer(ReportItem item, GrowthWrapper growthWrapper)
        {
            BandedListWrapper bandedListWrapper = null;
            var container = item as CustomReportItem;
            // Only items whose Type is "BandedList" are delegated. Any other item reports
            // SizeF.Empty, meaning no growth.
            if (container != null && container.Type == "BandedList")
                bandedListWrapper = WrapperPool[container];

            if (bandedListWrapper != null)
                return bandedListWrapper.GrowContainer(growthWrapper);

            return SizeF.Empty;
        }

        public override void OffsetContainer(ReportItem item, GrowthWrapper growthWrapper, SizeF offset)
        {
            BandedListWrapper bandedListWrapper = null;
            var container = item as CustomReportItem;
            // The same type check applies here. For other items, nothing is moved.
            if (container != null && container.Type == "BandedList")
                bandedListWrapper = WrapperPool[container];

            if (bandedListWrapper != null)
                bandedListWrapper.OffsetContainer(growthWrapper, offset);
        }
    }
}
