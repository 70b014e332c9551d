/*
 * Web error codes count up from InvalidCulture at 0, so NoValidLicenseFound is 13; inserting a
 * value shifts every later one.
 */
namespace GrapeCity.QuaveRen.Web.Models
{
  public enum ErrorCodes
  {
		InvalidCulture = 0, 
		InvalidVersion,  
		UnknownReportType,
		NoSuchReport, 
		ParametersNotSet, 
		RuntimeIsBusy, 
		InternalError,
		ParameterNotExists,
		NoAcceptableFormats,
		InvalidToken, 
		UnsupportedFormat, 
		InvalidSetOfParameters,
		MethodNotSupported,
		NoValidLicenseFound
	};
}
