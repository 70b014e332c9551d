/*
 * Two BandBuilder subclasses each create their own band and keep the logger and formula
 * definitions in inherited fields. Each exposes the band under its concrete type through a hiding
 * Band property. The header/footer builder can also copy its band's height and items into a page
 * header/footer that prints on every page.
 */
using CrystalDecisions.CrystalReports.Engine;

using AssemblyResources = GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
    internal sealed class DetailBandBuilder : BandBuilder
    {
        public DetailBandBuilder(IMessageLogger messageLogger, FormulaFieldDefinitions formulaFields)
        {
            _band = new DetailBand();
            _messageLogger = messageLogger;
            _formulaFields = formulaFields;
        }

        /// <summary>
        /// This hides the base Band member and casts _band, which the constructor always sets to a
        /// DetailBand.
        /// </summary>
        public new DetailBand Band => (DetailBand)_band;
    }

    internal sealed class HeaderFooterBandBuilder : BandBuilder
    {
        public HeaderFooterBandBuilder(IMessageLogger messageLogger, FormulaFieldDefinitions formulaFields)
        {
            _band = new HeaderFooterBand();
            _messageLogger = messageLogger;
            _formulaFields = formulaFields;
        }

        public new HeaderFooterBand Band => (HeaderFooterBand)_band;

        /// <summary>
        /// The same ReportItem instances from the band are added to the page header/footer, and it
        /// is marked to print on both the first and last pages.
        /// </summary>
        public PageReportModel.PageHeaderFooter ConvertToPageHeaderFooter()
        {
            PageReportModel.PageHeaderFooter phf = new PageReportModel.PageHeaderFooter();
            phf.Height = _band.Height;
            phf.PrintOnFirstPage = true;
            phf.PrintOnLastPage = true;
            foreach (PageReportModel.ReportItem reportItem in _band.ReportItems)
                phf.ReportItems.Add(reportItem);
            return phf;
        }
    }
}
