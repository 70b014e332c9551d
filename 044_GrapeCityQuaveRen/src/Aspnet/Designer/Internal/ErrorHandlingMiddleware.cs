/*
 * OWIN middleware that runs the rest of the pipeline and turns any exception it throws into a JSON
 * error reply. Invoke awaits the next component. If that fails, CatchAsync picks an HTTP status
 * and an error code from the exception type, sets the response headers and writes the serialized
 * ErrorResponse as the body.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Aspnet.Designer.Services;
using Microsoft.Owin;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
	internal class ErrorHandlingMiddleware
	{
		private readonly Func<IDictionary<string, object>, Task> next;

		public ErrorHandlingMiddleware(Func<IDictionary<string, object>, Task> next)
		{
			this.next = next;
		}

		public async Task Invoke(IDictionary<string, object> environment)
		{
			try
			{
				await next(environment);
			}
			catch (AggregateException ex)
			{
				// An AggregateException is unwrapped to its first inner exception so the type
				// checks below see the real error; any further inner exceptions are dropped.
				await CatchAsync(new OwinContext(environment), ex.InnerException);
			}
			catch (Exception ex)
			{
				await CatchAsync(new OwinContext(environment), ex);
			}
		}

		private static Task CatchAsync(IOwinContext context, Exception exc)
		{
			HttpStatusCode statusCode = HttpStatusCode.InternalServerError;
			ErrorCode errorCode = ErrorCode.UnknownError;

			// The checks run in order and the first match wins. The not-found types give 404,
			// while the invalid-content types keep the 500 default. For example,
			// ImageNotFoundException gives 404 with "ImageNotFound", and any unlisted type gives
			// 500 with "UnknownError".
			if (exc as ReportNotFoundException != null)
			{
				statusCode = HttpStatusCode.NotFound;
				errorCode = ErrorCode.ReportNotFound;
			}
			else if (exc is InvalidReportContentException)
			{
				errorCode = ErrorCode.InvalidReportContent;
			}
			else if (exc is ThemeNotFoundException)
			{
				statusCode = HttpStatusCode.NotFound;
				errorCode = ErrorCode.ThemeNotFound;
			}
			else if (exc is InvalidThemeContentException)
			{
				errorCode = ErrorCode.InvalidThemeContent;
			}
			else if (exc is ImageNotFoundException)
			{
				statusCode = HttpStatusCode.NotFound;
				errorCode = ErrorCode.ImageNotFound;
			}


			// The error code is sent as the enum name, so a theme lookup failure carries
			// "ThemeNotFound" rather than 6050.
			var response = JsonSerializer.Serialize(new ErrorResponse<string, string>(exc.Message, errorCode.ToString()));


			// Content type and status must be set before WriteAsync, because writing the body
			// starts the response.
			context.Response.ContentType = "application/json";
			context.Response.StatusCode = (int)statusCode;
			return context.Response.WriteAsync(response);
		}

		private enum ErrorCode
		{
			UnknownError = 5000,
			ReportNotFound = 5050,
			InvalidReportContent = 5100,
			ThemeNotFound = 6050,
			InvalidThemeContent = 6100,
			ImageNotFound = 7050
		}
	}
}
