using CrystalDecisions.CrystalReports.Engine;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
	/// <summary>
	/// Only picks the band type; conversion logic is inherited from BandBuilder.
	/// </summary>
	internal sealed class DetailBandBuilder : BandBuilder
	{
		/// <summary>
		/// Initializes a new instance of the DetailBandBuilder class.
		/// </summary>
		/// <param name="messageLogger">A mechanism to log messages.</param>
		/// <param name="formulaFields">Crystal formula definitions needed for finding formula field references.</param>
		public DetailBandBuilder(IMessageLogger messageLogger, FormulaFieldDefinitions formulaFields)
		{
			// Fields are set here because the base class exposes them directly.
			_band = new DetailBand();
			_messageLogger = messageLogger;
			_formulaFields = formulaFields;
		}
	}
}
