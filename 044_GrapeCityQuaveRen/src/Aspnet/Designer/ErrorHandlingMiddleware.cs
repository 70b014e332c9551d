/*
 * Wraps the rest of the OWIN pipeline and turns any exception into a JSON body with message and
 * code fields. Not-found exceptions for reports, themes and images give status 404. Invalid report
 * or theme content gives 500 with its own code, and anything else gives 500 with UnknownError.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Web.Designer;
using Microsoft.Owin;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.Aspnet.Designer
{
	internal class ErrorHandlingMiddleware
	{
		readonly Func<IDictionary<string, object>, Task> _next;

		public ErrorHandlingMiddleware(Func<IDictionary<string, object>, Task> next)
		{
			_next = next;
		}

		public async Task Invoke(IDictionary<string, object> environment)
		{
			try
			{
				await _next(environment);
			}
			catch (AggregateException ex)
			{
				// Only the first inner exception is reported, so a faulted task still maps to its
				// specific code.
				await HandleExceptionAsync(new OwinContext(environment), ex.InnerException);
			}
			catch (Exception ex)
			{
				await HandleExceptionAsync(new OwinContext(environment), ex);
			}
		}

		/// <summary>
		/// The client receives the member name via ToString, e.g. "ReportNotFound", never the
		/// numeric value.
		/// </summary>
		enum ErrorCode
		{
			UnknownError = 5000,

			ReportNotFound = 5050,
			InvalidReportContent = 5100,

			ThemeNotFound = 6050,
			InvalidThemeContent = 6100,

			ImageNotFound = 7050
		}

		private static Task HandleExceptionAsync(IOwinContext context, Exception exc)
		{
			var code = HttpStatusCode.InternalServerError;
			var error = ErrorCode.UnknownError;
			if (exc is ReportNotFoundException)
			{
				code = HttpStatusCode.NotFound;
				error = ErrorCode.ReportNotFound;
			}
			else if (exc is InvalidReportContentException)
			{
				error = ErrorCode.InvalidReportContent;
			}
			else if (exc is ThemeNotFoundException)
			{
				code = HttpStatusCode.NotFound;
				error = ErrorCode.ThemeNotFound;
			}
			else if (exc is InvalidThemeContentException)
			{
				error = ErrorCode.InvalidThemeContent;
			}
			else if (exc is ImageNotFoundException)
			{
				code = HttpStatusCode.NotFound;
				error = ErrorCode.ImageNotFound;
			}
			var result = JsonConvert.SerializeObject(new
			{
				message = exc.Message,
				code = error.ToString()
			});
			context.Response.ContentType = "application/json";
			context.Response.StatusCode = (int)code;
			return context.Response.WriteAsync(result);
		}
	}
}
