using FluentResults;

namespace Valtatia.PcsService.Common
{
	/// <summary>
	/// An error for a web API answer the plug-in could not use; Response keeps that answer (a
	/// validation body or the API's own response object).
	/// </summary>
	public class ApiError : Error
	{
		public ApiError(string strReason, object objResponse) : base(strReason)
		{
			Response = objResponse;
		}

		public object Response { get; }
	}
}
