using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
	/// <summary>
	/// The body of an error reply: the exception's message and the designer's error code, under the names the
	/// designer client reads (as the ASP.NET Core designer writes them).
	/// </summary>
	internal class ErrorResponse<TMessage, TCode>
	{
		public ErrorResponse(TMessage message, TCode errorCode)
		{
			Message = message;
			ErrorCode = errorCode;
		}

		[JsonPropertyName("message")]
		public TMessage Message { get; }

		[JsonPropertyName("errorCode")]
		public TCode ErrorCode { get; }
	}
}
