namespace Valtatia.PcsService.Common
{
	/// <summary>
	/// The JSON body the warehouse API returns when it refuses a pack order; callers keep it on an
	/// ApiValidationError and read no member of it.
	/// </summary>
	public class PackOrderValidationErrorResponse
	{
	}
}
