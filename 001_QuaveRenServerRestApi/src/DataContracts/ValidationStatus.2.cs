/*
 * Outcome of a validation: success, warning or error.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
	internal enum ValidationStatus
	{
		Success,
		Warning,
		Error
	}
}
