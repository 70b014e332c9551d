using CrystalDecisions.CrystalReports.Engine;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
	/// <summary>
	/// Builds a page header or footer band from Crystal sections.
	/// </summary>
	internal sealed class HeaderFooterBandBuilder : BandBuilder
	{
		/// <summary>
		/// Initializes a new instance of the HeaderFooterBandBuilder class.
		/// </summary>
		/// <param name="messageLogger">A mechanism to log messages.</param>
		/// <param name="formulaFields">Crystal formula definitions needed for finding formula field references.</param>
		public HeaderFooterBandBuilder(IMessageLogger messageLogger, FormulaFieldDefinitions formulaFields)
		{
			_band = new HeaderFooterBand();
			_messageLogger = messageLogger;
			_formulaFields = formulaFields;
		}

		/// <summary>
		/// Converts this object to an QuaveRen page header or footer object.
		/// This is needed because the QuaveRen report model for Header/Footer Sections does not
		/// derive from Section as it does for Crystal, and the functionality needed to convert such a
		/// class is inside a Section whereas as Header/Footer is not.
		/// </summary>
		/// <returns>Converted page header or footer.</returns>
		public PageHeaderFooter ConvertToPageHeaderFooter()
		{
			var newHeaderFooter = new PageHeaderFooter();

			// Height is taken from the built band, so controls must be added to the band before
			// this call.
			newHeaderFooter.Height = _band.Height;
			newHeaderFooter.PrintOnFirstPage = true; //Show Page Header on first page
			newHeaderFooter.PrintOnLastPage = true; //Show Page Header on last page

			// Controls are moved by reference; the band and the page header or footer share the
			// same items.
			foreach (ReportItem control in _band.ReportItems)
				newHeaderFooter.ReportItems.Add(control);

			return newHeaderFooter;
		}
	}
}
