/*
 * Wraps the rest of the pipeline and turns an exception thrown below it into a JSON error
 * response. Invoke awaits the next delegate inside a try, and HandleExceptionAsync picks a status
 * code and an error name from the exception type, then writes a body of the form {"message": ...,
 * "error": ...}.
 */
using System;
using Microsoft.AspNetCore.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer
{
    internal class ErrorHandlingMiddleware
    {
        private readonly RequestDelegate _next;

        public ErrorHandlingMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task Invoke(HttpContext context)
        {
            try
            {
                await _next.Invoke(context);
            }
            catch (Exception exc)
            {
                await HandleExceptionAsync(context, exc);
            }
        }

        /// <summary>
        /// The first matching type wins. Not-found exceptions give 404; invalid report or theme
        /// content and any other exception keep 500, with UnknownError as the default name.
        /// </summary>
        private static Task HandleExceptionAsync(HttpContext context, Exception exc)
        {
            var code  = 500;
            var error = ErrorCode.UnknownError;

            if (exc is ReportNotFoundException)
            {
                code  = 404;
                error = ErrorCode.ReportNotFound;
            }
            else if (exc is InvalidReportContentException)
            {
                error = ErrorCode.InvalidReportContent;
            }
            else if (exc is ThemeNotFoundException)
            {
                code  = 404;
                error = ErrorCode.ThemeNotFound;
            }
            else if (exc is InvalidThemeContentException)
            {
                error = ErrorCode.InvalidThemeContent;
            }
            else if (exc is ImageNotFoundException)
            {
                code  = 404;
                error = ErrorCode.ImageNotFound;
            }

            // The error field carries the enum member name, not its number: a
            // ReportNotFoundException yields "ReportNotFound", not 5050.
            var result = JsonConvert.SerializeObject(new { message = exc.Message, error = error.ToString() });
            context.Response.ContentType = "application/json";
            context.Response.StatusCode = code;
            return context.Response.WriteAsync(result);
        }

        /// <summary>
        /// This class writes only the member names to the response; the numeric values never reach
        /// clients from here.
        /// </summary>
        private enum ErrorCode
        {
            UnknownError         = 5000,
            ReportNotFound       = 5050,
            InvalidReportContent = 5100,
            ThemeNotFound        = 6050,
            InvalidThemeContent  = 6100,
            ImageNotFound        = 7050
        }
    }
}
