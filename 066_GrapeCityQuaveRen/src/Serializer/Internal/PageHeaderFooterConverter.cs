/*
 * Turns the HeaderFooterBand created in the constructor into a PageHeaderFooter model object.
 * ConvertToPageHeaderFooter reads the band's height and items at the moment it is called, so its
 * output reflects whatever was placed in the band beforehand. The logger and formula fields are
 * only stored here.
 */
namespace GrapeCity.QuaveRen.Serializer.Internal
{
    using GrapeCity.QuaveRen.Imports.Crystal.CustomControls;
    using GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources;
    using GrapeCity.QuaveRen.PageReportModel;

    internal sealed class PageHeaderFooterConverter
        : BandConverter
    {
        public PageHeaderFooterConverter(IImportMessageLogger messageLogger, CrystalDecisions.CrystalReports.Engine.FormulaFieldDefinitions formulaFields)
        {
            _band = new HeaderFooterBand();
            _messageLogger = messageLogger;
            _formulaFields = formulaFields;
        }

        public PageHeaderFooter ConvertToPageHeaderFooter()
        {
            PageHeaderFooter headerFooter = new PageHeaderFooter();

            headerFooter.Height = _band.Height;

            // This is the default in this convertion
            headerFooter.PrintOnFirstPage = true;
            headerFooter.PrintOnLastPage = true;

            // The same ReportItem instances are added, not copies, so the band and the result
            // share them.
            foreach (ReportItem reportItem in _band.ReportItems)
            {
                headerFooter.ReportItems.Add(reportItem);
            }

            return headerFooter;
        }
    }
}
