/*
 * Declares a settable report item that holds the result of an import conversion.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Import.Surrogates
{
	internal interface IImportSurrogate
	{
		ReportItem ConvertedItem { get; set; }
	}
}
